/*
 * Fetches two setting strings from a remote service through one shared proxy instance. Each method
 * builds a BusinessRequest naming the remote method, adds the MD5 of ShopConfig.Instance.ShopKey
 * under "shopKey", passes it to the inherited RemoteCall with the argument 8, and turns a blank
 * reply into null.
 */
using System.Collections.Generic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;


namespace DALLALIN.RMS.Business.ROM
{
    public class ROMYdBookProxy : ROMBase
    {
        #region 单例模式

        private ROMYdBookProxy() { }

        public static ROMYdBookProxy Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMYdBookProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        private static object _instanceLock = new object();
        private static ROMYdBookProxy _instance = null;

        #endregion

        /// <summary>
        /// 获取易订配置
        /// </summary>
        /// <returns></returns>
        public string GetYidingSetting()
        {
            BusinessRequest businessRequest = new BusinessRequest();
            businessRequest.MethodName = "GetYidingSetting";
            businessRequest.Parameters = new Dictionary<string, object>();
            businessRequest.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
       
            string yidingSetting = RemoteCall(businessRequest, 8);

            // Null, empty and whitespace-only replies all come back as null, so callers only need
            // a null check; GetKingdeeStarsSetting follows the same rule.
            if (!string.IsNullOrWhiteSpace(yidingSetting))
            {
                return yidingSetting;
            }
            return null;

        }

        /// <summary>
        /// 获取金蝶星环配置
        /// </summary>
        /// <returns></returns>
        public string GetKingdeeStarsSetting()
        {
            BusinessRequest businessRequest = new BusinessRequest();
            businessRequest.MethodName = "GetKingdeeStarsSetting";
            businessRequest.Parameters = new Dictionary<string, object>();
            businessRequest.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string setting = RemoteCall(businessRequest, 8);

            if (!string.IsNullOrWhiteSpace(setting))
            {
                return setting;
            }
            return null;

        }
    }
}
