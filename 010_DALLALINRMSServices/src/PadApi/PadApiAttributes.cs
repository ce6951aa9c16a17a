/*
 * Declares attributes for tagging Pad API methods. SkipAuthorizeAttribute and SkipVerifyAttribute
 * are bare markers with no data. VerifyOperationAttribute carries an Operation plus an optional
 * name, and ActionApiAttribute carries a request model name and version.
 */
using System;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// Has no AttributeUsage, so the defaults apply: it can go on any target, is inherited, and is
    /// single-use.
    /// </summary>
    public class SkipAuthorizeAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class SkipVerifyAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class VerifyOperationAttribute : Attribute
    {
        public Operation OperatorType { get; set; }

        public string OperationName { get; set; }

        public VerifyOperationAttribute(Operation operationType)
        {
            OperatorType = operationType;
            // The one-argument form stores an empty name rather than null.
            OperationName = string.Empty;
        }

        public VerifyOperationAttribute(Operation operationType, string operationName)
        {
            OperatorType = operationType;
            OperationName = operationName;
        }
    }

    /// <summary>
    /// 标记接口对应的请求模型名称及版本
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ActionApiAttribute : Attribute
    {
        public string qmName { get; set; }

        public int qmVersion { get; set; }
    }
}
