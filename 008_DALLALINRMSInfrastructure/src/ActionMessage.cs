/*
 * Wraps the outcome of an operation: a success flag, a message, a failure reason and, in the
 * generic form, a returned value. Constructors chain into the three-argument one, so Message and
 * Reason are empty strings, not null, when omitted.
 */
namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 操作结果：是否成功、提示信息、失败原因（如 offline、fault）
    /// </summary>
    public class ActionMessage
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Reason { get; set; }

        public ActionMessage(bool success)
            : this(success, string.Empty, string.Empty)
        {
        }

        public ActionMessage(bool success, string message)
            : this(success, message, string.Empty)
        {
        }

        public ActionMessage(bool success, string message, string reason)
        {
            Success = success;
            Message = message;
            Reason = reason;
        }
    }

    /// <summary>
    /// 带返回值的操作结果
    /// </summary>
    public class ActionMessage<T> : ActionMessage
    {
        public T Value { get; set; }

        public ActionMessage(bool success, T value)
            : this(success, value, string.Empty)
        {
        }

        /// <summary>
        /// Goes through the base two-argument constructor, so Reason is always empty for this
        /// generic form; to carry a reason, set the property after construction.
        /// </summary>
        public ActionMessage(bool success, T value, string message)
            : base(success, message)
        {
            Value = value;
        }
    }
}
