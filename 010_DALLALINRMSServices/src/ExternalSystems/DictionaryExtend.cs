/*
 * Joins a string dictionary into a query-style string, URL-encoding each value but not the keys.
 */
using System.Collections.Generic;
using System.Web;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 字典扩展
    /// </summary>
    public static class DictionaryExtend
    {
        /// <summary>
        /// 拼接成 key1=value1&amp;key2=value2 形式的参数串
        /// </summary>
        public static string ToParamString(this IDictionary<string, string> self)
        {
            if (self == null)
                return string.Empty;

            List<string> list = new List<string>();
            foreach (KeyValuePair<string, string> current in self)
            {
                // Only the value is encoded, so a key containing & or = passes through unchanged;
                // for example, {a: "x y"} gives a=x+y.
                list.Add(string.Format("{0}={1}", current.Key, HttpUtility.UrlEncode(current.Value)));
            }
            return string.Join("&", list);
        }
    }
}
