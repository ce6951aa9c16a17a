/*
 * Settings for the sales web service used by PostDataForSettledAlneTo: store and POS codes, the
 * service URL and an enable flag, read from an XML file under the application base directory.
 * Intance loads the file on its first read and keeps that object for the life of the process, so
 * later edits to the file take effect only after a restart. ExistsConfigFile looks at the disk
 * again on every call.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class AlneToConfig
    {
        #region 配置文件
        /// <summary>
        /// 配置文件名称
        /// </summary>
        private const string SETTING_FILE_NAME = "AlneTo.config";

        /// <summary>
        /// 文件路径
        /// </summary>
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        /// <summary>
        /// 单例
        /// </summary>
        private static AlneToConfig _intance;
        #endregion


        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreCode { get; set; }
        /// <summary>
        /// 收银机编码
        /// </summary>
        public string PosCode { get; set; }
        /// <summary>
        /// webservice 的URL
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 是否启用深圳机场
        /// </summary>
        public bool isenable { get; set; }

        #region 单例
        /// <summary>
        /// Never returns null: a missing or unreadable file leaves a default object whose isenable
        /// is false.
        /// </summary>
        public static AlneToConfig Intance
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
        #endregion

        public static bool ExistsConfigFile
        {
            get { return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME)); }
        }
        /// <summary>
        /// 加载配置
        /// </summary>
        private static void LoadSetting()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // A missing file falls back to the default without logging; only a null
            // deserialization result is logged.
            if (!File.Exists(file))
            {
                _intance=new AlneToConfig();
                return;
            }
            
            _intance = SerializerUtil.DeserializeFormFileWithXML<AlneToConfig>(file);
            if (_intance == null)
            {
                _intance = new AlneToConfig();
                LogUtil.Error("[深圳机场]未找到配置文件!配置");
                return;
            }
        }
    }
}
