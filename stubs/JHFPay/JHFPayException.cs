// Stand-in for JHFPayException: the gateway's rejection of a call (see JHFPayApi).
namespace JHFPay
{
    public class JHFPayException : Exception
    {
        public JHFPayException(string message) : base(message)
        {
        }
    }
}
