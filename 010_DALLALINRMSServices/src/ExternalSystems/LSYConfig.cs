/*
 * Loads the LSY settings from an XML file under the application's base directory and shares one
 * cached instance through Intance. The first read of Intance calls LoadSetting, which deserializes
 * the file when it exists. A missing file, or a deserialization that returns null, leaves a
 * default instance with isenable false and null strings instead, so Intance does not return null
 * once loaded. ExistsConfigFile checks the same path without loading anything, which lets callers
 * tell a real file from the defaults.
 */
using System;
using System.IO;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 联锁云配置项
    /// </summary>
    [Serializable]
    public class LSYConfig
    {
        #region Singleton
        /// <summary>
        /// Joined with SETTING_FILE_DIR under the base directory, giving
        /// &lt;base&gt;\Data\ExternalSystem\LSY.config.
        /// </summary>
        private const string SETTING_FILE_NAME = "LSY.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";
        /// <summary>
        /// Null until the first read of Intance. Nothing in this class sets it back to null, so
        /// later edits to the file are not reloaded.
        /// </summary>
        private static LSYConfig _intance;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// 上传地址
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 集团ID
        /// </summary>
        public string groupid { get; set; }

        /// <summary>
        /// 数据通信密钥
        /// </summary>
        public string secret { get; set; }


        /// <summary>
        /// 获取系统设置项;若系统设置项不存在，返回默认系统设置项
        /// </summary>
        public static LSYConfig Intance
        {
            get
            {
                /// 未初始化时，载入配置
                if (_intance == null)
                {
                    // LoadSetting assigns a non-null instance on every path, so the return below
                    // is always set.
                    LoadSetting();
                }

                return _intance;
            }
        }
        /// <summary>
        /// 判断是否存在配置文件
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                // Only tests for the file. It neither loads nor refreshes the cached instance.
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 载入配置
        /// </summary>
        private static void LoadSetting()
        {
            String settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            // 配置文件不存在
            if (!File.Exists(settingFilePath))
            {
                // A missing file yields defaults silently. No error is logged on this path.
                _intance = new LSYConfig();
                return;
            }

            // 配置文件存在
            _intance = SerializerUtil.DeserializeFormFileWithXML<LSYConfig>(settingFilePath);

            // A file that exists but deserializes to null falls back to defaults and logs an
            // error.
            if (_intance == null)
            {
                _intance = new LSYConfig();
                LogUtil.Error("[联锁云]未找到配置文件!配置");
            }


        }
        #endregion
    }
}
