/*
 * Settings for the mall file export in PostConsumption4ViCity: the enable flag, the store code
 * used in each sales line and in the day file name, the till id and item code written into each
 * line, and the FTP service, folder and credentials used for upload. Intance reads them from an
 * XML file under the application base directory on first use and keeps that object for the rest of
 * the process.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class ViCityConfig
    {
        private const string SETTING_FILE_NAME = "ViCity.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";
        private static ViCityConfig _intance;
        public bool isenable { get; set; }
        /// <summary>
        /// 电视盒POS机通讯文件打包编号
        /// </summary>
        public string storecode { get; set; }
        /// <summary>
        /// 电视盒POS机收银机编号
        /// </summary>
        public string tillid { get; set; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string itemcode { get; set; }
        public string ftpuserid { get; set; }
        public string ftppassword { get; set; }
        public string ftpservice { get; set; }
        public string ftpdir { get; set; }
        public static ViCityConfig Intance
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
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // A missing file is logged with its expected path and replaced by a default whose
            // isenable is false.
            if (!File.Exists(file))
            {
                _intance = new ViCityConfig();
                LogUtil.Error("商场[喜荟城]未找到配置文件!期望文件路径为:" + file);
                return;
            }
            _intance = SerializerUtil.DeserializeFormFileWithXML<ViCityConfig>(file);
            if (_intance == null)
            {
                _intance = new ViCityConfig();
                LogUtil.Error("商场[喜荟城]未找到配置文件!配置");
                return;
            }
        }
    }
}
