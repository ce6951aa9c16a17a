/*
 * Holds the settings for the order-upload platform used by PostDataForDaySettlementMCISAAS. They
 * are read lazily from Data\ExternalSystem\MCISAAS.config under the base directory and cached in
 * one shared instance. The first read of Intance triggers LoadSetting. A missing file logs the
 * expected path and yields a default instance with isenable false and null strings. A null
 * deserialization result also yields defaults and logs an error, so Intance is non-null after
 * loading. ExistsConfigFile checks the same path without touching the cache.
 */
using System;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 滴灌通开发平台配置项
    /// </summary>
    public class MCISAASConfig
    {
        #region Singleton
        private const string SETTING_FILE_NAME = "MCISAAS.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";
        /// <summary>
        /// Set once by LoadSetting and not reset in this class, so file changes after the first
        /// load are not seen.
        /// </summary>
        private static MCISAASConfig _intance;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// 域名，正式环境/脱敏环境上传数据后在滴灌通系统可查看与银行交易的原始数据。测试环境那边是保留运营数据的隐私信息的 联系测试环境那边配置明脱敏
        /// </summary>
        public string domain { get; set; }

        /// <summary>
        /// Sent unchanged as the appKey HTTP header on each upload.
        /// </summary>
        public string appKey { get; set; }

        /// <summary>
        /// Used twice when signing an upload: appended as key=&lt;value&gt; to the signed text, and
        /// used as the HMAC-MD5 key. It is not sent as a header.
        /// </summary>
        public string appSecret { get; set; }

        /// <summary>
        /// 滴灌通平台的商户号
        /// </summary>
        public string mchId { get; set; }

        /// <summary>
        /// 监管报送的门店编码
        /// </summary>
        public string storeId { get; set; }


        /// <summary>
        /// 获取系统设置项;若系统设置项不存在，返回默认系统设置项
        /// </summary>
        public static MCISAASConfig Intance
        {
            get
            {
                /// 未初始化时，载入配置
                if (_intance == null)
                {
                    // LoadSetting always leaves _intance non-null, so callers can read fields
                    // without a null check.
                    LoadSetting();
                }

                return _intance;
            }
        }

        /// <summary>
        /// 判断是否存在配置文件
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                // Reports only whether the file exists. It does not load or refresh the cached
                // instance.
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 载入配置
        /// </summary>
        private static void LoadSetting()
        {
            String settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            // 配置文件不存在
            if (!File.Exists(settingFilePath))
            {
                _intance = new MCISAASConfig();
                // The full expected path is logged, which helps locate a misplaced file.
                LogUtil.Error("[滴灌通]未找到配置文件!期望文件路径为:" + settingFilePath);
                return;
            }

            // 配置文件存在
            _intance = SerializerUtil.DeserializeFormFileWithXML<MCISAASConfig>(settingFilePath);

            // The file was present but deserialized to null. Defaults are used so callers still
            // get an object.
            if (_intance == null)
            {
                _intance = new MCISAASConfig();
                LogUtil.Error("[滴灌通]未找到配置文件!");
            }


        }
        #endregion
    }
}
