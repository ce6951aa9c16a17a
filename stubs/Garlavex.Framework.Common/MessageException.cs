// Replacement for the maker's Garlavex.Framework.Common (built on Evt.Framework.Common, so handlers of either catch it).
using System;

namespace Garlavex.Framework.Common
{
    /// <summary>
    /// 提示信息异常，Message直接提示给用户
    /// </summary>
    [Serializable]
    public class MessageException : Evt.Framework.Common.MessageException
    {
        public MessageException(string message) : base(message)
        {
        }
    }
}
