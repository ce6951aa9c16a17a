/*
 * Holds the settings for one external sales interface, read lazily from an XML file under the
 * application base directory. The first read of Intance calls LoadSetting, which deserializes the
 * file into a shared static instance. Later reads return that cached object, so edits to the file
 * are not seen until the process restarts. ExistsConfigFile checks the same path without loading
 * anything.
 */
using System;

using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class BFMALLSalesConfig
    {
        private const string SETTING_FILE_NAME = "BFMALLSales.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        /// <summary>
        /// Shared instance filled by LoadSetting; it stays null until Intance is first read.
        /// </summary>
        private static BFMALLSalesConfig _intance;

        public string url { get; set; }

        public bool isenable { get; set; }

        public bool isallowoneday { get; set; }

        public bool isRealIncome { get; set; }

        public string proxyname { get; set; }

        public string tendercode { get; set; }

        /// <summary>
        /// These strings default to empty on a fresh instance, unlike url, proxyname and
        /// tendercode, which stay null when the file omits them.
        /// </summary>
        public string serialprefix { get; set; } = string.Empty;

        public string id { get; set; } = string.Empty;

        public string executeId { get; set; } = string.Empty;

        public string loginType { get; set; } = string.Empty;
        public string token { get; set; } = string.Empty;
        public string LX { get; set; } = string.Empty;

        public string FDBH { get; set; } = string.Empty;

        public string DJR { get; set; } = string.Empty;

        public string DJRMC { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to "1" when the file omits it or when a default instance is built.
        /// </summary>
        public string STATUS { get; set; } = "1";

        public string POSNO { get; set; } = string.Empty;

        public string SPCODE { get; set; } = string.Empty;

        public static BFMALLSalesConfig Intance
        {
            get
            {
                // This null check triggers the one-time load; afterwards _intance is never null
                // again, because LoadSetting assigns a value on every path.
                if (null == _intance)
                    LoadSetting();

                return _intance;
            }
        }

        public static bool ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        private static void LoadSetting()
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // A missing file silently yields a default instance, so isenable is false and callers
            // see a disabled integration rather than an error.
            if (!File.Exists(fileName))
            {
                _intance = new BFMALLSalesConfig();
                return;
            }

            _intance = Infrastructure.SerializerUtil.DeserializeFormFileWithXML<BFMALLSalesConfig>(fileName);
            // A null deserialization result also falls back to defaults, but unlike a missing file
            // it is logged as an error.
            if (null == _intance)
            {
                _intance = new BFMALLSalesConfig();
                Infrastructure.LogUtil.Error("[示例广场商户数据接口对接文档]未找到配置文件!配置");
            }
        }
    }
}
