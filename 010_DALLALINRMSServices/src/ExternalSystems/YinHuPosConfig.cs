/*
 * Holds the external sync settings (enable flag, API token, base domain, shop code and center
 * code), created lazily on first access to Intance by XML-deserializing
 * Data\ExternalSystem\YinHuPos.config under the application base directory, and falling back to a
 * default instance when that fails.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class YinHuPosConfig
    {
        private static YinHuPosConfig _intance;

        public bool isenable { get; set; }

        public string apiToken { get; set; }

        public string domain { get; set; }

        public string shopCode { get; set; }

        public string centerCode { get; set; }

        private const string SETTING_FILE_NAME = "YinHuPos.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        public static YinHuPosConfig Intance
        {
            get
            {
                // Loaded once and cached for the life of the process, so later edits to the file
                // are not seen.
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
                string settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

                return File.Exists(settingFilePath);
            }
        }

        private static void LoadSetting()
        {
            string settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // With no file, a default instance is used, so isenable is false and the string
            // settings are null.
            if (!File.Exists(settingFilePath))
            {
                _intance = new YinHuPosConfig();
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<YinHuPosConfig>(settingFilePath);
            // A null result from the deserializer also falls back to a default instance, and this
            // case is logged.
            if (_intance == null)
            {
                _intance = new YinHuPosConfig();
                LogUtil.Error("[银狐POS]未找到配置文件!配置");
                return;
            }
        }

    }
}
