/*
 * Loads settings from Data\ExternalSystem\TongYi.config under the application base directory by
 * XML deserialization, using the same lazy, statically cached pattern as the other mall configs. A
 * missing file or a null deserialization result caches a default instance whose isenable is false
 * and whose strings are null. The cached instance is never reloaded, and ExistsConfigFile checks
 * the disk on every read.
 */
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 通驿高速数据采集配置
    /// </summary>
    [System.Serializable]
    public class TongYiConfig
    {
        #region 配置文件信息

        /// <summary>
        /// 通驿高速配置文件名
        /// </summary>
        private const string SETTING_FILE_NAME = "TongYi.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        #endregion

        #region 数据定义

        private static TongYiConfig _intance = null;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string psncode { get; set; }
        /// <summary>
        /// These string settings are copied from the file as they stand; nothing in this class
        /// checks or combines them.
        /// </summary>
        public string sqlserver { get; set; }
        public string databasename { get; set; }
        public string tablehname { get; set; }
        public string tabledname { get; set; }
        public string tablepname { get; set; }
        public string databaseport { get; set; }
        public string user { get; set; }
        public string password { get; set; }

        #endregion

        #region 业务操作

        /// <summary>
        /// 获取配置信息实例(获取配置文件中的元素对象实例)
        /// </summary>
        public static TongYiConfig Intance
        {
            get
            {
                // With no lock, simultaneous first reads may each call LoadSetting; the later
                // result is kept.
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        /// <summary>
        /// 读取设置文件，如果不存在，则返回false
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingFilePath))
            {
                // A missing file gives defaults without a log entry; only a failed deserialization
                // is logged.
                _intance = new TongYiConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<TongYiConfig>(settingFilePath);
            if (_intance == null)
            {
                _intance = new TongYiConfig();
                LogUtil.Error($"通驿高速数据采集[TongYi]未找到配置文件!");
                return;
            }
        }
        #endregion

    }
}
