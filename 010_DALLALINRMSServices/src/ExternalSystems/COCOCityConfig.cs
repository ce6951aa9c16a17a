/*
 * Holds the store code, till number, item code and on/off switch read from
 * Data\ExternalSystem\COCOCity.config under the application base folder. Intance loads the XML
 * file on its first read and then returns the cached object for the rest of the process, so
 * changes to the file are seen only after a restart.
 */
using DALLALIN.RMS.Infrastructure;

using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// COCOCity的配置
    /// </summary>
    [Serializable]
    public class COCOCityConfig
    {
        private const string SETTING_FILE_NAME = "COCOCity.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        private static COCOCityConfig _intance;

        /// <summary>
        /// 是否开启COCOCity对接
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// 商场分配的门店代码
        /// </summary>
        public string storecode { get; set; }

        /// <summary>
        /// POS机机号
        /// </summary>
        public string tillid { get; set; }

        /// <summary>
        /// 营运项目代码
        /// </summary>
        public string itemcode { get; set; }

        /// <summary>
        /// 取得实例
        /// </summary>
        public static COCOCityConfig Intance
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
        /// 加载配置
        /// </summary>
        private static void LoadSetting()
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(filePath))
            {
                _intance = new COCOCityConfig();
                // A missing file is logged with the full expected path, and the default instance
                // keeps isenable false, which turns the bill export off.
                LogUtil.Error("商场webservice[COCOCity]未找到配置文件!期望文件路径为:" + filePath);
            }
            else
            {
                _intance = SerializerUtil.DeserializeFormFileWithXML<COCOCityConfig>(filePath);
                // A null result from the XML reader also falls back to defaults, so whenever
                // LoadSetting finishes, _intance is set.
                if (_intance == null)
                {
                    _intance = new COCOCityConfig();
                    LogUtil.Error("商场webservice[COCOCity]未找到配置文件!配置");
                }
            }
        }
    }
}
