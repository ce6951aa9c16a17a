// Stand-in for Aop.Api.IAopRequest and its request classes' common part: the API name and biz_content.
namespace Aop.Api
{
    public interface IAopRequest<T> where T : AopResponse
    {
        string BizContent { get; set; }

        string GetApiName();

        IDictionary<string, string> GetParameters();
    }

    public abstract class AopRequest<T> : IAopRequest<T> where T : AopResponse
    {
        public string BizContent { get; set; }

        public abstract string GetApiName();

        public IDictionary<string, string> GetParameters()
        {
            return new Dictionary<string, string> { ["biz_content"] = BizContent };
        }
    }
}
