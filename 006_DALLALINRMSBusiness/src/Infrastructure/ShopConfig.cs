/*
 * Caches the local system_config key-value table as a lazily created singleton. The first read of
 * Instance runs one SELECT and fills the typed properties from the rows, and Reset reruns that
 * load into the same instance. A missing key reads as an empty string, so numeric settings fall
 * back to 0 and flags to false. MerchantCode and EnableOnlinePayLog are not cached; every read
 * goes to the shop proxy or to the dictionary data. ShopCode, ShopKey and ShopName are set on the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// 门店配置：本地库 system_config 表的键值（注册信息、门店编码、版本标志）。
    /// 第一次读取时加载，Reset 后下次读取重新加载。
    /// </summary>
    [Serializable]
    public class ShopConfig : BaseShop
    {
        private static ShopConfig _instance;
        private static readonly object locker = new object();

        public static ShopConfig Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once an instance exists,
                // and the inner check stops two threads that both saw null from loading twice.
                // _instance is assigned only after Load returns, so a failed load throws to the
                // caller and the next read tries again.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            var config = new ShopConfig();
                            config.Load();
                            _instance = config;
                        }
                    }
                }
                return _instance;
            }
        }

        private ShopConfig() { }

        /// <summary>
        /// system_config 的全部配置
        /// </summary>
        public List<SystemConfigInfo> ListConfig { get; private set; }

        /// <summary>
        /// 门店组织Id（shop_org）
        /// </summary>
        public int ShopOrg { get; private set; }

        /// <summary>
        /// 是否已注册（is_registered=1）
        /// </summary>
        public bool IsRegistered { get; private set; }

        /// <summary>
        /// 是否启用餐厅码（tranmc=1）
        /// </summary>
        public bool IsTranmc { get; private set; }

        /// <summary>
        /// 本地库版本（db_version）
        /// </summary>
        public int DBVersion { get; private set; }

        /// <summary>
        /// 基础数据初始化状态（base_data_is_initialized）
        /// </summary>
        public BaseDataInitializedType BaseDataInitialized { get; private set; }

        /// <summary>
        /// 客户端升级标志（upgrade_flag），由升级程序写入
        /// </summary>
        public string UpgradeFlag { get; private set; }

        /// <summary>
        /// 商户编码，取自服务端返回的门店信息，总部库的库名以它为前缀
        /// </summary>
        public string MerchantCode
        {
            get
            {
                var shop = ROMShopProxy.Instance.GetShopInfo(true);
                // Calls the proxy on every read. A missing shop or missing merchant gives an empty
                // string.
                return shop == null || shop.Merchant == null ? string.Empty : shop.Merchant.Code;
            }
        }

        /// <summary>
        /// 是否启用在线支付对账记录（字典 enable_online_pay_log=1）
        /// </summary>
        public bool EnableOnlinePayLog
        {
            get
            {
                return DictionaryDataBiz.Instance.EnableOnlinePayLog() == "1";
            }
        }

        /// <summary>
        /// 重新加载配置
        /// </summary>
        public void Reset()
        {
            // Uses the same lock as first creation, so a reload and the first load never run at
            // the same time.
            lock (locker)
            {
                Load();
            }
        }

        private void Load()
        {
            var table = DbUtil.DataManager.IData.ExecuteDataTable("SELECT `key`,`value` FROM system_config", false);
            var list = table.AsEnumerable().Select(dr => new SystemConfigInfo
            {
                Key = TryConvertUtil.ToString(dr["key"], string.Empty),
                Value = TryConvertUtil.ToString(dr["value"], string.Empty)
            }).ToList();
            // Example: with no shop_org row, get returns "" and ToInt turns it into 0. If a key
            // appears more than once, the first row returned wins.
            Func<string, string> get = key => list.Where(o => o.Key == key).Select(o => o.Value).FirstOrDefault() ?? string.Empty;

            ListConfig = list;
            ShopOrg = TryConvertUtil.ToInt(get("shop_org"), 0);
            ShopCode = get("shop_code");
            ShopKey = get("shop_key");
            ShopName = get("shop_name");
            // Only the exact text "1" counts as true; "true" or " 1" give false.
            IsRegistered = get("is_registered") == "1";
            IsTranmc = get("tranmc") == "1";
            DBVersion = TryConvertUtil.ToInt(get("db_version"), 0);
            // The number is cast to the enum without checking that a member with that value is
            // declared.
            BaseDataInitialized = (BaseDataInitializedType)TryConvertUtil.ToInt(get("base_data_is_initialized"), 0);
            UpgradeFlag = get("upgrade_flag");
        }
    }
}
