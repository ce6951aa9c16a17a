// Stand-in for LeShuaException: the gateway's rejection of a call (see LeShuaPayApi).
namespace LeShuaPay
{
    public class LeShuaException : Exception
    {
        public LeShuaException(string message) : base(message)
        {
        }
    }
}
