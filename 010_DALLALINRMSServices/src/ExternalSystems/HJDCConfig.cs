/*
 * Holds the settings for an FTP-based data export, loaded lazily from an XML file under the
 * application's base directory and cached in a static field. The first read of Intance calls
 * LoadSetting. When the file is missing, or deserialization yields null, a default instance is
 * cached instead of null; that instance has isenable false and null strings. ExistsConfigFile
 * checks for the file on each call, so callers can tell real settings from that default.
 */
using System;
using DALLALIN.RMS.DTO;
using System.Xml.Serialization;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 和记地产集团对接配置
    /// </summary>
    [System.Serializable()]
    public class HJDCConfig
    {
        /// <summary>
        /// Together with SETTING_FILE_DIR this gives the path Data\ExternalSystem\HJDC.config under
        /// AppDomain.CurrentDomain.BaseDirectory.
        /// </summary>
        private const string SETTING_FILE_NAME = "HJDC.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        public enum PostType
        {
            CurrData,
            HistoryData
        }

        private static HJDCConfig _intance;
        public bool isenable { get; set; }
        public string storecode { get; set; }
        public string tillid { get; set; }
        public string itemcode { get; set; }
        public string ftpuserid { get; set; }
        public string ftppassword { get; set; }
        public string ftpservice { get; set; }

        public string ftpdir { get; set; }

        /// <summary>
        /// Loads only while nothing is cached, so later edits to the file are not seen during this
        /// process.
        /// </summary>
        public static HJDCConfig Intance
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

        private static void LoadSetting()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(file))
            {
                _intance = new HJDCConfig();
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<HJDCConfig>(file);
            if (_intance == null)
            {
                _intance = new HJDCConfig();
                LogUtil.Error("[世纪汇商场]未找到配置文件!配置");
                
            }
        }
    }
}
