/*
 * Builds URL query strings and MD5 request signatures from string parameter dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 云端接口的请求参数与签名
    /// </summary>
    public static class SignUtil
    {
        /// <summary>
        /// 参数拼成查询字符串 k1=v1&amp;k2=v2，值做URL编码，顺序同字典
        /// </summary>
        public static string GetQueryString(IDictionary<string, string> parameters)
        {
            // Only values are URL-encoded, and a null value becomes an empty one, giving "k=".
            return string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value ?? string.Empty)));
        }

        /// <summary>
        /// 签名：非空参数按键排序拼成 k1=v1&amp;k2=v2&amp;key=密钥，取MD5大写
        /// </summary>
        public static string QueryOrderGetStrByDic(IDictionary<string, string> parameters, string key)
        {
            // Null or empty values are left out. Keys are sorted ordinally, so "B" comes before
            // "a", and values are not URL-encoded.
            var text = string.Join("&", parameters.Where(p => !string.IsNullOrEmpty(p.Value)).OrderBy(p => p.Key, System.StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            // For example, {b:2, a:1} with key K hashes "a=1&b=2&key=K", uppercased.
            return SecurityUtil.ConvertToMD5(text + "&key=" + key).ToUpper();
        }
    }
}
