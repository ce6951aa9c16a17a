// Replacement for the maker's Evt.Framework.Common (message shown to the user as it is).
using System;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 提示信息异常，Message直接提示给用户
    /// </summary>
    [Serializable]
    public class MessageException : Exception
    {
        public MessageException(string message) : base(message)
        {
        }

        public MessageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
