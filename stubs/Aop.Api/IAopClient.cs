// Stand-in for the Alipay open platform SDK (Aop.Api): the client interface requests are executed through.
namespace Aop.Api
{
    public interface IAopClient
    {
        T Execute<T>(IAopRequest<T> request) where T : AopResponse, new();
    }
}
