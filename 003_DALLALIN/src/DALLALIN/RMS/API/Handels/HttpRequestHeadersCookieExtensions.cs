/*
 * Adds a GetCookies overload that takes a cookie name. The extern alias selects CookieHeaderValue
 * from the System.Net.Http.Formatting assembly.
 */
extern alias formatting;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http.Headers;
using CookieHeaderValue = formatting::System.Net.Http.Headers.CookieHeaderValue;

namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    /// 按名称读取请求的Cookie（Mono 的 System.Net.Http.Formatting 只有不带名称的 GetCookies）
    /// </summary>
    public static class HttpRequestHeadersCookieExtensions
    {
        /// <summary>
        /// 含有名为 name 的Cookie的 Cookie 请求头
        /// </summary>
        public static Collection<CookieHeaderValue> GetCookies(this HttpRequestHeaders headers, string name)
        {
            // Keeps each Cookie header value whose indexer finds the name; if none match, the
            // collection is empty.
            var cookies = formatting::System.Net.Http.HttpRequestHeadersExtensions.GetCookies(headers).Where(c => c[name] != null).ToList();
            return new Collection<CookieHeaderValue>(cookies);
        }
    }
}
