/*
 * Loads the settings for the 凭证通 system from Data\ExternalSystem\PZT.config under the base
 * directory into one lazily created, cached instance. The first read of Intance calls LoadSetting.
 * When the file is missing, or deserializes to null, LoadSetting logs an error and installs a
 * default instance with isenable false and null token and domain. ExistsConfigFile lets callers
 * test for the file without loading it.
 */
using System;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 凭证通系统配置项
    /// </summary>
    public class PZTConfig
    {
        #region Singleton
        private const string SETTING_FILE_NAME = "PZT.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";
        /// <summary>
        /// Null until the first read of Intance. This class never clears it, so the file is read at
        /// most once unless two first reads race.
        /// </summary>
        private static PZTConfig _intance;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }

        public string domain { get; set; }


        /// <summary>
        /// 获取系统设置项;若系统设置项不存在，返回默认系统设置项
        /// </summary>
        public static PZTConfig Intance
        {
            get
            {
                /// 未初始化时，载入配置
                if (_intance == null)
                {
                    // After this call _intance is non-null on every path through LoadSetting.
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
                // Checks the same path LoadSetting uses, without reading or caching it.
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
                _intance = new PZTConfig();
                // Logs the expected full path so a misplaced file can be found.
                LogUtil.Error("[凭证通]未找到配置文件!期望文件路径为:" + settingFilePath);
                return;
            }

            // 配置文件存在
            _intance = SerializerUtil.DeserializeFormFileWithXML<PZTConfig>(settingFilePath);

            // The file exists but produced no object. The defaults keep Intance non-null.
            if (_intance == null)
            {
                _intance = new PZTConfig();
                LogUtil.Error("[凭证通]未找到配置文件!");
            }


        }
        #endregion
    }
}
