/*
 * Holds the EnjoyIT connection settings and loads them once, lazily, from
 * Data\ExternalSystem\EnjoyIT.config under the base directory. token and key are also written at
 * run time: CheckToken in PostDataForSettledEnjoyIT sets them on the cached Intance and saves them
 * back into the same XML file. The file therefore also stores the last token obtained.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 第三方系统配置文件(商场:领汇-昂捷)
    /// </summary>
    [System.Serializable]
    public class EnjoyITConfig
    {
        #region Singleton
        private const string SETTING_FILE_NAME = "EnjoyIT.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        /// <summary>
        /// Null until the first Intance read. After that only property setters change the cached
        /// values, so changes made to the file by other means are not reloaded.
        /// </summary>
        private static EnjoyITConfig _intance = null;
        public static EnjoyITConfig Intance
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
        /// AppId
        /// </summary>
        public string appid { get; set; }

        /// <summary>
        /// 对接密钥
        /// </summary>
        public string appkey { get; set; }

        /// <summary>
        /// 昂捷商场编码
        /// </summary>
        public string mallid { get; set; }

        /// <summary>
        /// 店铺编号
        /// </summary>
        public string storecode { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string itemcode { get; set; }

        /// <summary>
        /// 接口url
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// sessionKey
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 是否开启对接
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        ///  加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // Without a file every field keeps its default, with strings null and isenable false;
            // IsEnabled checks ExistsConfigFile before reading Intance.
            if (!File.Exists(settingFile))
            {
                _intance = new EnjoyITConfig();
                return;
            }
            // A null result is replaced by a default object and logged, so Intance never returns
            // null.
            _intance = SerializerUtil.DeserializeFormFileWithXML<EnjoyITConfig>(settingFile);
            if (_intance == null)
            {
                _intance = new EnjoyITConfig();
                LogUtil.Error("[昂捷接口]未找到配置文件!配置");
            }
        }
        #endregion
    }
}
