/*
 * Loads the settings for a second external POS interface from an XML file in the application's
 * Data\ExternalSystem folder and exposes them through one lazily created static instance. Intance
 * triggers LoadSetting on first access and returns the cached object afterwards. ExistsConfigFile
 * tests the same path without loading.
 */
using System;

using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class ESPOSV62Config
    {
        private const string SETTING_FILE_NAME = "ESPOSV62.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
         
        private static ESPOSV62Config _intance;

        public string apiKey { get; set; }
        
        /// <summary>
        /// serialprefix is the only string here with a non-null default; the other strings stay
        /// null unless the file supplies them.
        /// </summary>
        public string serialprefix { get; set; } = string.Empty;
        
        public string tillId { get; set; }

        public string storeCode { get; set; }

        public string cashier { get; set; }

        public string itemCode { get; set; }

        public string itemOrgID { get; set; }

        public string tenderCode { get; set; }

        public string otherTender { get; set; }

        public string baseCurrencyCode { get; set; }

        public bool isenable { get; set; }

        public bool isallowoneday { get; set; }

        public bool isRealIncome { get; set; }

        public string url { get; set; }

        public static ESPOSV62Config Intance
        {
            get
            {
                // Loading happens only while the cached instance is null, and every path through
                // LoadSetting assigns it.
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
            // With no file, an all-default instance is used with isenable false, and nothing is
            // logged.
            if (!File.Exists(fileName))
            {
                _intance = new ESPOSV62Config();
                return;
            }

            _intance = Infrastructure.SerializerUtil.DeserializeFormFileWithXML<ESPOSV62Config>(fileName);
            // A null deserialization result is handled like a missing file, but it is recorded as
            // an error.
            if (null == _intance)
            {
                _intance = new ESPOSV62Config();
                Infrastructure.LogUtil.Error("[ESPOS]未找到配置文件!配置");
            }
        }
    }
}
