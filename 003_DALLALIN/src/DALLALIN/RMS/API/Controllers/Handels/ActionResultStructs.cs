/*
 * Defines numeric result codes for API actions and two marker attributes for methods. The codes
 * are explicit integers: 0 to 4 run in sequence, while RepeatSubmit (99) and UnVerified (98) sit
 * apart. Neither attribute carries data, and each may be applied once per method and is not
 * inherited.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Services;
using System;
using System.Web.SessionState;

namespace DALLALIN.RMS.API.Controllers.Handels
{
    public enum ActionResultCode
    {
        Failed = 0,
        Success = 1,
        Error = 2,
        Relogin = 3,
        WaitForClientConfirm = 4,
        RepeatSubmit = 99,
        UnVerified = 98,
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class SkipVerifyAttribute : Attribute
    {

    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class SkipAuthorizeAttribute : Attribute
    {

    }
}
