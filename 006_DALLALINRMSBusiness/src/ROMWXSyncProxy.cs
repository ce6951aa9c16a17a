/*
 * Talks to the remote reservation service for the shop set in ShopConfig. Download fetches the
 * pre-order data as a compressed byte array, and DownloadCallBack then posts the downloaded rows
 * back through the inherited RemoteCall. Both methods identify the shop the same way: the shop key
 * goes through SecurityUtil.ConvertToMD5 and then into the query string. Callers reach the class
 * only through the lazily created Instance.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using System.Net.Http;
using System.Net;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Business
{
    public class ROMWXSyncProxy : ROMBase
    {
        /// <summary>
        /// Guards the first creation of _instance; it is checked once before the lock and once
        /// inside it, so that concurrent first calls build only one proxy.
        /// </summary>
        static Object _instanceLock = new object();
        static ROMWXSyncProxy _instance = null;

        ROMWXSyncProxy()
        {

        }
        public static ROMWXSyncProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMWXSyncProxy();
                        }
                    }
                }

                return _instance;
            }
        }
        #region 预售/预点菜相关

        /// <summary>
        /// 下载预订业务数据
        /// </summary>
        /// <returns>下载的数据</returns>
        public byte[] Download()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            // The shop key is sent only after SecurityUtil.ConvertToMD5 has been applied to it,
            // never as stored in ShopConfig.
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string requestUrl = GetRequestUrl("Download", SignUtil.GetQueryString(dic));
            // The "compressed" header matches the CommonUtil.UnCompressed call below: the body is
            // read as bytes and expanded before it is returned.
            var customHeaders = new Dictionary<string, string>() { { "compressed", "1" } };
            using (var response = HttpClientUtil.Instance.SendRequest(requestUrl, null, 15, false, customHeaders))
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Blocks on the async read through .Result, so Download runs synchronously on
                    // the calling thread.
                    return CommonUtil.UnCompressed(response.Content.ReadAsByteArrayAsync().Result);
                }
                else
                {
                    LogUtil.Error("下载预订业务数据错误，未正常响应。");
                    return null;
                }
            }
        }

        /// <summary>
        /// 确认下载
        /// </summary>
        public void DownloadCallBack(List<ReservationSyncDataRow> datas)
        {
            // A null or empty list logs a warning and returns without any request.
            if (datas == null || datas.Count == 0)
            {
                LogUtil.Warn("警告：通知线上砍价或扫单处理结果为空！");
                return;
            }

            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string requestUrl = GetRequestUrl("DownloadedCallback", SignUtil.GetQueryString(dic));
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            // The rows travel as JSON in a "data" request header rather than in a body.
            customHeaders.Add("data", Newtonsoft.Json.JsonConvert.SerializeObject(datas));

            RemoteCall(requestUrl, customHeaders, 15, true);
        }

        #endregion
    }
}
