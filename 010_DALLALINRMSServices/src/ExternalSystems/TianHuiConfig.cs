/*
 * Loads the TianHui upload settings from Data\ExternalSystem\TianHui.config under the application
 * base directory by XML deserialization. Loading happens on the first Intance read, and the result
 * is cached statically for the rest of the process. A missing file or a null deserialization
 * result caches a default instance with both flags false and null strings. That makes isenable
 * false and puts PostConsumption4TianHui in file mode, because isServiceUpload is false.
 * ExistsConfigFile checks the disk on every read.
 */
using System;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 天汇广场配置文件
    /// </summary>
    [Serializable]
    public class TianHuiConfig
    {
        #region 配置文件信息

        /// <summary>
        /// 天汇广场配置文件名
        /// </summary>
        private const string SETTING_FILE_NAME = "TianHui.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        #endregion

        #region 数据定义

        /// <summary>
        /// Assigned only by LoadSetting and never reset, so changes to the file need a restart.
        /// </summary>
        private static TianHuiConfig _intance = null;

        /// <summary>
        /// 是否在RMS Service服务上传
        /// </summary>
        public bool isServiceUpload { get; set; }
        /// <summary>
        /// 楼层
        /// </summary>
        public string Floor { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string ShopNo { get; set; }

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }
        #endregion

        #region 业务操作

        /// <summary>
        /// 获取配置信息实例(获取配置文件中的元素对象实例)
        /// </summary>
        public static TianHuiConfig Intance
        {
            get
            {
                // There is no lock, so concurrent first reads may each load the file; the later
                // assignment is the one kept.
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
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingFilePath))
            {
                // A missing file gives defaults without logging anything.
                _intance = new TianHuiConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<TianHuiConfig>(settingFilePath);

            if (_intance == null)
            {
                _intance = new TianHuiConfig();
                LogUtil.Error($"[科传V61接口]未找到配置文件!配置");
                return;
            }
        }

        #endregion

    }
}
