using System.IO;
using System.Net;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 简单的 GET 请求
    /// </summary>
    public class HttpRequestUtility
    {
        private static readonly HttpRequestUtility _instance = new HttpRequestUtility();

        public static HttpRequestUtility Instance
        {
            get { return _instance; }
        }

        private HttpRequestUtility()
        {
        }

        /// <summary>
        /// GET 请求，返回应答文本（UTF8）
        /// </summary>
        public string GetUrl(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = 60000;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
