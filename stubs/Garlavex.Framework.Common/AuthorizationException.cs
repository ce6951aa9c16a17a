// Replacement for the maker's Garlavex.Framework.Common (built on Evt.Framework.Common, so handlers of either catch it).
using System;

namespace Garlavex.Framework.Common
{
    /// <summary>
    /// 权限异常，Detail为提示给用户的说明
    /// </summary>
    [Serializable]
    public class AuthorizationException : Evt.Framework.Common.AuthorizationException
    {
        public AuthorizationException(string message, string detail) : base(message, detail)
        {
        }
    }
}
