// Stand-in for Aop.Api.AopException: a failure to talk to the Alipay gateway.
namespace Aop.Api
{
    public class AopException : Exception
    {
        public AopException(string message) : base(message)
        {
        }
    }
}
