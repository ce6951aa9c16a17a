/*
 * Holds WeChat Pay request or response parameters in a name-sorted map, writes them as the flat
 * XML the API exchanges, and verifies an incoming sign field with an MD5 over the sorted
 * name=value string plus a merchant key. Callers fill the map through SetValue, then read it with
 * GetValue or IsSet, serialize it with ToXml, or call CheckSign, which recomputes the hash through
 * the private MakeSign and compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    /// <summary>
    /// 微信支付的请求、应答数据：参数按名称排序，XML 格式收发，MD5 签名
    /// </summary>
    public class WxPayData
    {
        /// <summary>
        /// Ordinal comparison sorts keys by character code, e.g. "appid" before "body" and "Z"
        /// before "a". MakeSign joins in this order, so changing the comparer changes every
        /// signature.
        /// </summary>
        private readonly SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        /// <summary>
        /// 取参数值，没有时为 null
        /// </summary>
        public object GetValue(string key)
        {
            object value;
            m_values.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// 参数是否已设置
        /// </summary>
        public bool IsSet(string key)
        {
            object value;
            // A key stored with a null value counts as not set, though GetValue still returns it
            // as null and ToXml throws on it.
            return m_values.TryGetValue(key, out value) && value != null;
        }

        /// <summary>
        /// 转为微信接口的 XML；有空值时抛出 WxPayException
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段:" + pair.Key);
                }
                // Only boxed int values go out bare; every other type, long and decimal included,
                // is written inside CDATA through its ToString.
                if (pair.Value is int)
                {
                    sb.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                }
                else
                {
                    sb.Append("<" + pair.Key + "><![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
                }
            }
            sb.Append("</xml>");
            return sb.ToString();
        }

        /// <summary>
        /// 签名：除 sign 外的非空参数按名称排序拼成 a=1&amp;b=2，加 &amp;key=商户密钥 后取 MD5（大写）
        /// </summary>
        private string MakeSign(string key)
        {
            // With {sign=X, b="2", a="1", c=""} this yields "a=1&b=2". The sign field, nulls and
            // empty strings are left out, and the order comes from the sorted map.
            string text = string.Join("&", m_values
                .Where(p => p.Key != "sign" && p.Value != null && p.Value.ToString() != string.Empty)
                .Select(p => p.Key + "=" + p.Value));
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text + "&key=" + key));
                // Each byte becomes two uppercase hex digits, giving a 32-character string.
                return string.Concat(hash.Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// 校验应答的签名，不正确时抛出 WxPayException
        /// </summary>
        public bool CheckSign(string key)
        {
            if (!IsSet("sign"))
            {
                throw new WxPayException("WxPayData签名不存在!");
            }
            // The comparison is ordinal and case-sensitive. A mismatch throws rather than
            // returning false, so true is the only value ever returned.
            if (GetValue("sign").ToString() != MakeSign(key))
            {
                throw new WxPayException("WxPayData签名验证错误!");
            }
            return true;
        }
    }
}
