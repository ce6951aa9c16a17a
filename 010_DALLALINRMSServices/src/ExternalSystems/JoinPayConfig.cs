/*
 * Holds the JoinPay integration settings, read from an XML file under the application's base
 * directory and cached in a static field. The Intance getter loads the file once, on first access,
 * through LoadSetting. When the file is absent, or deserialization returns null, a default
 * instance is kept instead, with both flags false and every string null. ExistsConfigFile checks
 * the disk afresh on each call and does not touch the cache.
 */
using System;
using DALLALIN.RMS.DTO;
using System.Xml.Serialization;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// JoinPay对接配置
    /// </summary>
    [System.Serializable()]
    public class JoinPayConfig
    {
        private const string SETTING_FILE_NAME = "JoinPay.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        /// <summary>
        /// Once set, this cached object is returned for every later Intance read; nothing here
        /// reloads it.
        /// </summary>
        private static JoinPayConfig _intance;
        public bool isenable { get; set; }
        public bool uploadIncomeAmt { get; set; }
        public string merchant_no { get; set; }
        public string merchant_key { get; set; }
        public string importTradeUrl { get; set; }
        public string importRefundUrl { get; set; }
        public string version { get; set; }
        public string operator_name { get; set; }
        public string goodsname { get; set; }
        public string goodsdesc { get; set; }

        public static JoinPayConfig Intance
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
                string intanceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                return File.Exists(intanceFile);
            }
        }

        /// <summary>
        /// A missing file is not logged, but a file that deserializes to null is, and both cases
        /// fall back to an empty instance.
        /// </summary>
        private static void LoadSetting()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(file))
            {
                _intance = new JoinPayConfig();
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<JoinPayConfig>(file);
            if (_intance == null)
            {
                _intance = new JoinPayConfig();
                LogUtil.Error("[鹰云]未找到配置文件!配置");
                
            }
        }
    }

}
