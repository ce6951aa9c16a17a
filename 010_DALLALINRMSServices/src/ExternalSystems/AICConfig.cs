/*
 * Holds the settings for the AIC upload. They are read from Data\ExternalSystem\AIC.config under
 * the application base directory by XML deserialization and kept in one static instance. The first
 * read of Intance runs LoadSetting. A missing file, or one the deserializer returns null for,
 * gives a default object whose flags are false and whose strings are null.
 */
using System;
using System.IO;
using DALLALIN.RMS.Services.AICService;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    [Serializable]
    public class AICConfig
    {
        /// <summary>
        /// 配置文件名
        /// </summary>
        private const string SETTING_FILE_NAME = "AIC.config";
        /// <summary>
        /// 配置文件所在目录路径
        /// </summary>
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        public enum PostType
        {
            /// <summary>
            /// 当前账单
            /// </summary>
            CurrData,
            /// <summary>
            /// 历史账单
            /// </summary>
            HistoryData
        }
        private static AICConfig _intance;
        
        /// <summary>
        /// Defaults to false, so a default instance from a missing or unreadable file leaves
        /// uploading switched off.
        /// </summary>
        public bool isenable { get; set; }

        public string storecode { get; set; }

        public string poscode { get; set; }

        public string itemname { get; set; }

        public string itemcode { get; set; }

        public string url { get; set; }

        public bool isallowoneday { get; set; }

        /// <summary>
        /// 配置文件实例
        /// </summary>
        public static AICConfig Intance
        {
            get
            {
                // Loads lazily with no lock and keeps the result, so edits to the file after the
                // first read are not picked up by this process.
                if (_intance == null)
                    LoadSetting();
                return _intance;
            }
        }

        /// <summary>
        /// 是否存在配置文件
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                // Checked against the disk on every call rather than cached like Intance.
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置信息
        /// </summary>
        private static void LoadSetting()
        {
            string settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingPath))
            {
                _intance = new AICConfig();
                return;
            }
            // 从文件反序列化创建对象
            _intance = SerializerUtil.DeserializeFormFileWithXML<AICConfig>(settingPath);
            
            // A null result from the deserializer is replaced by a default instance, so Intance
            // does not hand back null on this path.
            if (_intance == null)
            {
                _intance = new AICConfig();
                LogUtil.Error("[星河购物中心]未找到配置文件!配置");
                return;
            }
        }
    }
}
