/*
 * Holds the settings for the HKPlaza connection, loaded lazily from
 * Data\ExternalSystem\HKPlaza.config under the application base directory by XML deserialization.
 * If the file is missing or cannot be read, an error is logged and a default instance is used:
 * isenable false and all codes null.
 */
using System;
using DALLALIN.RMS.Infrastructure;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class HKPlazaConfig
    {
        const string SETTING_FILE_NAME = "HKPlaza.config";
        const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        private static HKPlazaConfig _intance;
        //是否启用
        public bool isenable { get; set; }
        //门店编码
        public string storecode { get; set; }
        //设备号
        public string tillid { get; set; }

        //商品编码
        public string itemcode { get; set; }


        #region 静态方法

        /// <summary>
        /// After a failed load, _intance is a default object rather than null, so the file is not
        /// read again while the process runs.
        /// </summary>
        public static HKPlazaConfig Intance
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

        private static void LoadSetting()
        {
            string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(file))
            {
                _intance = new HKPlazaConfig();
                LogUtil.Error($"商场webservice[香港广场]未找到配置文件!期望文件路径为:{file}");
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<HKPlazaConfig>(file);
            // A null deserialization result is handled the same way as a missing file.
            if (_intance == null)
            {
                _intance = new HKPlazaConfig();
                LogUtil.Error("商场webservice[香港广场]未找到配置文件!配置");
                return;
            }
        }

        #endregion

    }
}
