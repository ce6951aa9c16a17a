// Replacement for the maker's Evt.Framework.Common (business rule failure; Message is an error code or text).
using System;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 业务异常，Message为错误码（见ErrorMessages.xml）或错误描述
    /// </summary>
    [Serializable]
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message)
        {
        }

        /// <summary>
        /// 只需提示信息
        /// </summary>
        public bool IsMessageException { get; set; }

        /// <summary>
        /// 需客户端确认后再提交
        /// </summary>
        public bool IsForeProcessException { get; set; }
    }
}
