/*
 * Holds the settings read from the XML file Data\ExternalSystem\BAHYBFC.config under the
 * application base directory, and shares one instance of them. The first read of Intance loads
 * that file. ExistsConfigFile checks the same path without loading it.
 */
using System;
using System.IO;
using DALLALIN.RMS.Infrastructure;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class BAHYBFCConfig
    {
        /// <summary>
        /// 配置文件
        /// </summary>
        private const string SETTING_FILE_NAME = "BAHYBFC.config";

        /// <summary>
        /// 配置文件目录
        /// </summary>
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        /// <summary>
        /// Cached shared instance. It stays null until Intance is first read, and LoadSetting
        /// always replaces it with a non-null object.
        /// </summary>
        private static BAHYBFCConfig _intance = null;

        public string sktno { set; get; }

        public string hth { set; get; }

        public string appid { set; get; }

        public string secret { set; get; }

        public bool isallowoneday { set; get; }

        /// <summary>
        /// Starts as an empty string rather than null on any newly constructed instance, including
        /// the fallback one.
        /// </summary>
        public string serialprefix { set; get; } = string.Empty;

        /// <summary>
        /// GetDataByDate接口上传的消费数据是否剔除“不计入公司总公司实收金额、交易净额”的消费数据
        /// </summary>
        public bool isRealIncome { set; get; } = false;

        public string url { set; get; }

        /// <summary>
        /// Loads only on first access. Later reads return the cached object and do not read the
        /// file again, so later edits to the file are not picked up here.
        /// </summary>
        public static BAHYBFCConfig Intance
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

        /// <summary>
        /// 是否存在配置文件
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                var settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                return File.Exists(settingPath);
            }
        }

        /// <summary>
        /// Falls back to a default-constructed instance in both failure cases, so Intance never
        /// returns null. A missing file is silent, while a null deserialization result is logged as
        /// an error.
        /// </summary>
        private static void LoadSetting()
        {
            var settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            if (!File.Exists(settingPath))
            {
                _intance = new BAHYBFCConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<BAHYBFCConfig>(settingPath);
            if (_intance == null)
            {
                _intance = new BAHYBFCConfig();
                LogUtil.Error("[BAHYBFC]未找到配置文件!配置");
                return;
            }
        }


    }
}
