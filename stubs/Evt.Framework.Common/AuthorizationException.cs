// Replacement for the maker's Evt.Framework.Common (operation not permitted for the user).
using System;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 权限异常，Detail为提示给用户的说明
    /// </summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message, string detail) : base(message)
        {
            Detail = detail;
        }

        public string Detail { get; private set; }
    }
}
