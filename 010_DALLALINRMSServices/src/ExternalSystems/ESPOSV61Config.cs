/*
 * Holds the settings for one external reporting link and loads them lazily from an XML file under
 * the application base directory. The first read of Intance calls LoadSetting, which deserializes
 * Data\ExternalSystem\ESPOSV61.config. If the file is absent, or deserialization yields null, it
 * falls back to a default-constructed object. Later reads return the cached object. Intance never
 * returns null, so it cannot show whether a file was found; ExistsConfigFile lets callers check
 * for the file separately.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 第三方系统配置文件(商场:领汇-湘江)
    /// </summary>
    [System.Serializable]
    public class ESPOSV61Config
    {
        #region Singleton
        private const string SETTING_FILE_NAME = "ESPOSV61.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        /// <summary>
        /// Stays null until the first Intance read. Only LoadSetting assigns it, and only while it
        /// is null, so later edits to the file are not picked up through Intance.
        /// </summary>
        private static ESPOSV61Config _intance = null;
        public static ESPOSV61Config Intance
        {
            get
            {
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        public static bool ExistsConfigFile
        {
            get
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                return File.Exists(path);
            }
        }

        /// <summary>
        /// Starts as an empty string, so a default-constructed instance returns empty rather than
        /// null for serialprefix, unlike the other string properties.
        /// </summary>
        private string m_serialprefix = string.Empty;

        public string serialprefix { get { return m_serialprefix; } set { m_serialprefix = value; } }

        /// <summary>
        /// API信息
        /// </summary>
        public string apiKey { get; set; }

        /// <summary>
        /// 收款Id
        /// </summary>
        public string tillId { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string storeCode { get; set; }

        /// <summary>
        /// 操作收银人
        /// </summary>
        public string cashier { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string itemCode { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public string itemOrgID { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string tenderCode { get; set; }

        /// <summary>
        /// 基础货币
        /// </summary>
        public string baseCurrencyCode { get; set; }

        /// <summary>
        /// 是否开启对接
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// 是否需要上送前一天数据
        /// </summary>
        public bool isallowoneday { get; set; }

        /// <summary>
        /// 否实收
        /// </summary>
        public bool isRealIncome { get; set; }

        /// <summary>
        /// 接口url
        /// </summary>
        public string url { get; set; }

        /// <summary>
        ///  加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingFile))
            {
                // A missing file gives an all-default object with isenable false and no error
                // logged.
                _intance = new ESPOSV61Config();
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<ESPOSV61Config>(settingFile);
            // Covers deserialization returning null; the default object is cached, so later reads
            // do not try the file again.
            if (_intance == null)
            {
                _intance = new ESPOSV61Config();
                LogUtil.Error("[ESPOS]未找到配置文件!配置");
            }
        }
        #endregion
    }
}
