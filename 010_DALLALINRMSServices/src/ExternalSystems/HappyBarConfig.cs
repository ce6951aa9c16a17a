/*
 * Holds one lazily loaded set of HappyBar settings, read by XML deserialization from a file under
 * the application's base directory. The Intance getter loads on first access. LoadSetting
 * substitutes an empty object when the file is missing or deserializes to null, and logs only in
 * the second case. As a result, the getter hands back an object even when no usable file exists.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class HappyBarConfig
    {
        private const string SETTING_FILE_NAME = "HappyBar.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        private static HappyBarConfig _intance;

        public static HappyBarConfig Intance
        {
            get
            {
                // Once an object has been assigned, the file is not read again, so a file added
                // later is not picked up until the process restarts.
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        public bool isenable { get; set; }
        public string storecode { get; set; }
        public string tillid { get; set; }
        public string itemcode { get; set; }
        public string ftpuserid { get; set; }
        public string ftppassword { get; set; }
        public string ftpservice { get; set; }
        public string ftpdir { get; set; }


        public static bool ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        private static void LoadSetting()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(path))
            {
                // With no file, the defaults leave isenable false and every string property null,
                // and nothing is logged.
                _intance = new HappyBarConfig();
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<HappyBarConfig>(path);
            if (_intance == null)
            {
                _intance = new HappyBarConfig();
                LogUtil.Error("[欢乐海岸]未找到配置文件!配置");
                return;
            }
        }



    }


}
