// Replacement for the maker's Garlavex.Framework.Common (built on Evt.Framework.Common, so handlers of either catch it).
using System;

namespace Garlavex.Framework.Common
{
    /// <summary>
    /// 业务异常，Message为错误码（见ErrorMessages.xml）或错误描述
    /// </summary>
    [Serializable]
    public class BusinessException : Evt.Framework.Common.BusinessException
    {
        public BusinessException(string message) : base(message)
        {
        }
    }
}
