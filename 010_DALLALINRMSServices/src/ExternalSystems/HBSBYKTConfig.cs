/*
 * Holds the settings for one external system, read from an XML file under the application's base
 * directory and shared through the lazily created Intance property. A missing file, or a read that
 * yields null, gives a blank instance and an error log entry instead of null.
 */
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class HBSBYKTConfig
    {
        private const string SETTING_FILE_NAME = "HBSBYKT.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        #region 属性
        public bool isenable { get; set; }
        public string domain { get; set; }
        public string appKey { get; set; }
        public string scene { get; set; }
        public string regNo { get; set; }
        public string systemName { get; set; }
        public string channelNo { get; set; }
        public string userArea { get; set; }
        public string userCase { get; set; }
        public string address { get; set; }
        public string operatorId { get; set; }
        public string operatorName { get; set; }
        public string orgCode { get; set; }
        public string orgName { get; set; }
        public string phone { get; set; }
        public string regionCode { get; set; }
        #endregion

        #region 单例
        /// <summary>
        /// 配置信息实例
        /// </summary>
        private static HBSBYKTConfig _intance;
        public static HBSBYKTConfig Intance
        {
            get
            {
                // The file is read only while _intance is null. Each branch of LoadSetting that
                // returns leaves it non-null, so the file is normally read once per process.
                if (_intance == null) LoadSetting();
                return _intance;
            }
        }

        public static bool ExistsConfigFile
        {
            get
            {
                // This is the same path LoadSetting uses, checked without loading or logging, so
                // callers can test for the file before touching Intance.
                var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                return System.IO.File.Exists(filePath);
            }
        }
        /// <summary>
        /// 加载配置信息
        /// </summary>
        private static void LoadSetting()
        {
            var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            if (!System.IO.File.Exists(filePath))
            {
                // A default instance (isenable false, all strings null) keeps Intance from
                // returning null; the error log records the expected path.
                _intance = new HBSBYKTConfig();
                LogUtil.Error("[湖北社保一卡通]未找到配置文件!期望文件路径为:" + filePath);
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<HBSBYKTConfig>(filePath);

            if (_intance == null)
            {

                // A null from the deserializer is handled like a missing file, so callers never
                // see null here either.
                _intance = new HBSBYKTConfig();
                LogUtil.Error("[湖北社保一卡通]未找到配置文件!");
                return;
            }
        }
        #endregion
    }

}
