/*
 * Keeps one process-wide copy of an external system's settings, loaded on first use from an XML
 * file under the application base directory. The Intance getter calls LoadSetting only while no
 * copy is held. A missing file, or a file that deserializes to null, yields default settings, and
 * only the null case logs an error. ExistsConfigFile checks for the file without loading it.
 */
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class ShanYiConfig
    {
        const string SETTING_FILE_NAME = "ShanYi.config";
        const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        private static ShanYiConfig _intance = null;

        public bool isenable { get; set; }
        public string url { get; set; }
        public string storecode { get; set; }
        public string shopcode { get; set; }
        public string valcode { get; set; }

        public static ShanYiConfig Intance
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
                return System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        private static void LoadSetting()
        {
            string configfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            if (System.IO.File.Exists(configfile))
            {
                // Replaces the whole object with the deserialized copy, so every field, isenable
                // included, comes from the file.
                _intance = SerializerUtil.DeserializeFormFileWithXML<ShanYiConfig>(configfile);

                if (_intance == null)
                {
                    _intance = new ShanYiConfig();
                    LogUtil.Error(@"[膳易食品]未找到配置文件!配置");
                }
            }
            else
            {
                // Without a file, isenable stays false and every string stays null.
                _intance = new ShanYiConfig();
            }
           
        }
    }
}
