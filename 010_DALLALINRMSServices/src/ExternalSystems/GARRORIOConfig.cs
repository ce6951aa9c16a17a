/*
 * Provides one lazily loaded settings object read from an XML file in Data\ExternalSystem under
 * the application's base directory. The first read of Intance calls LoadSetting, which
 * deserializes the file. When the file is missing or deserializes to null, it logs an error and
 * stores a default instance with every property at its default, so Intance returns a non-null
 * object. ExistsConfigFile lets callers test for the file without triggering a load.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class GARRORIOConfig
    {
        private const string SETTING_FILE_NAME = "GARRORIO.config";
        private const string SETTING_FILE_DIR = @"Data" + "\\" + "ExternalSystem";
        private static GARRORIOConfig _intance;


        public bool isenable { get; set; }
        public string storecode { get; set; }
        public string tillid { get; set; }
        public string itemcode { get; set; }
        public string ftpuserid { get; set; }
        public string ftppassword { get; set; }
        public string ftpservice { get; set; }
        public string ftpdir { get; set; }
        public string unionpay { get; set; }
        public string wxpay { get; set; }
        public string alipay { get; set; }
        public bool uploadIncomeAmt { get; set; }

        public static GARRORIOConfig Intance
        {
            get
            {
                // The first loaded instance is kept for the process, so later edits to the file
                // are not re-read.
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        public static bool ExistsConfigFile => File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));

        private static void LoadSetting()
        {
            var configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(configFilePath))
            {
                // A default instance has isenable and uploadIncomeAmt false and all strings null,
                // which lets callers keep running without the file.
                _intance = new GARRORIOConfig();
                LogUtil.Error("商场[示例城]未找到配置文件!期望文件路径为:" + configFilePath);
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<GARRORIOConfig>(configFilePath);
            if (_intance == null)
            {
                _intance = new GARRORIOConfig();
                LogUtil.Error("商场[示例城]未找到配置文件!配置");
                return;
            }
        }
    }

}
