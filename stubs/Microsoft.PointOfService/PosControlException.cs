// Stand-in for Microsoft.PointOfService.PosControlException and ErrorCode: the error a POS device call raises.
namespace Microsoft.PointOfService
{
    /// <summary>
    /// Four codes only; the library also has Success, Timeout and more.
    /// </summary>
    public enum ErrorCode
    {
        Illegal = 106,
        NoHardware = 107,
        Offline = 108,
        Failure = 111
    }

    public class PosControlException : Exception
    {
        public PosControlException(string message, ErrorCode errorCode) : this(message, errorCode, 0)
        {
        }

        public PosControlException(string message, ErrorCode errorCode, int errorCodeExtended) : base(message)
        {
            ErrorCode = errorCode;
            ErrorCodeExtended = errorCodeExtended;
        }

        public ErrorCode ErrorCode { get; }

        public int ErrorCodeExtended { get; }
    }
}
