/*
 * Holds the TaldeNix mall link settings and loads them once, lazily, from
 * Data\ExternalSystem\TaldeNix.config under the base directory. PostConsumption4TaldeNix reads
 * isenable to decide whether bills are written. It copies storecode, poscode, productcode and
 * productname into every bill line and uses url as the SOAP endpoint address.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 第三方系统配置文件(商场:东海)
    /// </summary>
    [System.Serializable]
    public class TaldeNixConfig
    {
        #region Singleton
        private const string SETTING_FILE_NAME = "TaldeNix.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        /// <summary>
        /// Null until the first Intance read and never reloaded, so a changed file takes effect
        /// only in a new process.
        /// </summary>
        private static TaldeNixConfig _intance = null;
        public static TaldeNixConfig Intance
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
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// 服务器URL 
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 商场编码
        /// </summary>
        public string storecode { get; set; }

        /// <summary>
        /// POS机编号
        /// </summary>
        public string poscode { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string productcode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productname { get; set; }

        /// <summary>
        ///  加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // A missing file yields isenable false and null strings. PostConsumption then returns
            // before Write2File, because Enabled reads false.
            if (!File.Exists(settingFile))
            {
                _intance = new TaldeNixConfig();
                return;
            }
            // A null deserialization result is replaced by a default object and logged, so Intance
            // never returns null.
            _intance = SerializerUtil.DeserializeFormFileWithXML<TaldeNixConfig>(settingFile);
            if (_intance == null)
            {
                _intance = new TaldeNixConfig();
                LogUtil.Error("商场[东海商场]未找到配置文件!配置");
            }
        }
        #endregion
    }
}
