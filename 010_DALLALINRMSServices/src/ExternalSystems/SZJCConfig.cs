/*
 * Holds the takeaway upload settings, loaded lazily from Data\ExternalSystem\SZJC.config under the
 * base directory. The first Intance read deserialises the XML, and a missing file or one that
 * yields null leaves a default instance with isenable false and null accessId and url.
 */
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{

    [Serializable]
    public class SZJCConfig
    {
        private const string SETTING_FILE_NAME = "SZJC.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        /// <summary>
        /// Used as the accessId value inside the MD5 signature string.
        /// </summary>
        public string accessId { get; set; }

        /// <summary>
        /// Base address to which the upload path is appended.
        /// </summary>
        public string url { get; set; }

        public bool isenable { get; set; }
        private static SZJCConfig _intance;
        public static SZJCConfig Intance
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
                var filespath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                // Unlike Intance, this checks the file on each call, so IsEnabled turns false if
                // the file is removed after loading.
                return System.IO.File.Exists(filespath);
            }
        }

        private static void LoadSetting()
        {
            var filespath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!System.IO.File.Exists(filespath))
            {
                _intance = new SZJCConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<SZJCConfig>(filespath);
            if (_intance == null)
            {
                _intance = new SZJCConfig();
                LogUtil.Error("[深圳机场]未找到配置文件!配置");
                return;
            }
        }
    }
}
