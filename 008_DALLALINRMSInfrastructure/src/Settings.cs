/*
 * Holds the connection strings and shop ID as one lazily loaded process-wide instance. That
 * instance is read from and written to Data\Settings.config under the application base folder with
 * XmlSerializer. Intance loads on first access under a lock, and Save writes the same instance
 * back, so changes to its properties reach the file only when Save is called.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 程序设置，保存在程序目录的 Data\Settings.config（XML）
    /// </summary>
    public class Settings
    {
        #region 变量定义
        private const string SETTING_FILE_NAME = "Settings.config";
        private const string SETTING_FILE_DIR = "Data";
        /// <summary>
        /// Guards the first load in Intance and each Save. Monitor is reentrant, so Save can read
        /// Intance inside the lock on the same thread.
        /// </summary>
        private static object _lockObject = new object();
        private static Settings _intance = null;
        #endregion

        #region 属性
        /// <summary>
        /// 当前程序的设置，首次读取时从 Data\Settings.config 加载
        /// </summary>
        public static Settings Intance
        {
            get
            {
                // Double-checked so that the lock is taken only until the first load completes.
                if (_intance == null)
                {
                    lock (_lockObject)
                    {
                        if (_intance == null)
                        {
                            // A file that cannot be read is logged and replaced by empty settings.
                            try
                            {
                                _intance = LoadSetting(GetConfigFilePath());
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("读取Data\\Settings.config出错", ex);
                                // These empty settings stay the instance for the rest of the
                                // process, and the file is not read again.
                                _intance = new Settings();
                            }
                        }
                    }
                }
                return _intance;
            }
        }

        /// <summary>
        /// 本店数据库连接字符串
        /// </summary>
        public string DBConnectionString { get; set; }

        /// <summary>
        /// 总部数据库连接字符串
        /// </summary>
        public string HQDBConnectionString { get; set; }

        /// <summary>
        /// 店铺ID，配置后只发现该店铺的服务
        /// </summary>
        public string ShopID { get; set; }
        #endregion

        #region 构造函数
        public Settings()
        {
            // Properties start empty rather than null. XmlSerializer calls this constructor and
            // then sets only the elements present, so missing elements stay empty.
            this.DBConnectionString = string.Empty;
            this.HQDBConnectionString = string.Empty;
            this.ShopID = string.Empty;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 从指定文件加载设置；文件不存在时返回默认设置，文件内容有误时抛出异常
        /// </summary>
        public static Settings LoadSetting(string path)
        {
            if (!File.Exists(path))
            {
                return new Settings();
            }
            XmlSerializer ser = new XmlSerializer(typeof(Settings));
            using (StreamReader reader = new StreamReader(path))
            {
                Settings model = ser.Deserialize(reader) as Settings;
                // Content that does not deserialize throws from Deserialize, and a null result is
                // replaced by defaults.
                return model ?? new Settings();
            }
        }

        /// <summary>
        /// 保存当前设置到 Data\Settings.config
        /// </summary>
        public static void Save()
        {
            string configPath = GetConfigFilePath();
            lock (_lockObject)
            {
                // FileMode.Create truncates any existing file, so the whole file is rewritten each
                // time.
                using (FileStream fs = new FileStream(configPath, FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(Settings));
                        ser.Serialize(writer, Intance);
                        writer.Flush();
                    }
                }
            }
        }

        private static string GetConfigFilePath()
        {
            // For example, base folder C:\App gives C:\App\Data\Settings.config. The Data folder
            // is created on demand, even when only reading.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Path.Combine(dir, SETTING_FILE_NAME);
        }
        #endregion
    }
}
