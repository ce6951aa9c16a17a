/*
 * Keeps per-machine sale report settings in an XML file named Local.config in a Data folder under
 * the application base directory. Default lazily loads one shared instance; Load falls back to
 * defaults when the file is missing, unreadable or yields null; Save overwrites the file with the
 * instance's current values. Errors in reading or writing are logged, not thrown.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 本机配置
    /// </summary>
    public class LocalConfig
    {
        #region 变量定义
        private const string SETTING_FILE_NAME = "Local.config";
        private const string SETTING_FILE_DIR = "Data";
        private static object _lockObject = new object();
        /// <summary>
        /// This field is public, so other code can replace or reset it; Default reloads from the
        /// file only while it is null.
        /// </summary>
        public static LocalConfig _instanse = null;
        #endregion

        #region 属性
        /// <summary>
        /// 配置
        /// </summary>
        public static LocalConfig Default
        {
            get
            {
                if (_instanse == null)
                {
                    lock (_lockObject)
                    {
                        // The second null check inside the lock stops two threads that both saw
                        // null from each loading the file.
                        if (_instanse == null)
                        {
                            _instanse = LocalConfig.Load();
                        }
                    }
                }
                return _instanse;
            }
        }
        public int SaleReportDishQueryTypeValue { get; set; }
        public int SaleReportStatisTypeValue { get; set; }
        public int SaleReportStaticId { get; set; }
        #endregion

        #region 构造函数
        public LocalConfig()
        {
            // These defaults apply when no file exists or reading fails; XmlSerializer also calls
            // this constructor before filling values, so elements absent from the file keep them.
            this.SaleReportDishQueryTypeValue = 1;
            this.SaleReportStatisTypeValue = 1;
            this.SaleReportStaticId = 0;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 加载
        /// </summary>
        public static LocalConfig Load()
        {
            string configPath = GetConfigFilePath();
            LocalConfig model = null;
            // A missing file returns defaults without writing one; the file only appears after
            // Save.
            if (!File.Exists(configPath))
            {
                model = new LocalConfig();
                return model;
            }
            try
            {
                XmlSerializer ser = XmlSerializer.FromTypes(new Type[] { typeof(LocalConfig) }).FirstOrDefault();
                using (StreamReader reader = new StreamReader(configPath))
                {
                    model = ser.Deserialize(reader) as LocalConfig;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取本机配置发生异常", ex);
            }
            // Reached with null after any exception above, so a corrupt file produces defaults
            // plus a logged error.
            if (model is null)
            {
                model = new LocalConfig();
                LogUtil.Error("本机配置丢失,初始化为默认值");
            }

            return model;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            string configPath = GetConfigFilePath();
            try
            {
                // FileMode.Create truncates an existing file, so it ends up holding only this
                // serialization.
                using (FileStream sw = new FileStream(configPath, FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(sw))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(LocalConfig));
                        ser.Serialize(writer, this);
                        writer.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存本机配置发生异常", ex);
            }
        }

        /// <summary>
        /// 获得本地配置文件存储目录
        /// </summary>
        /// <returns></returns>
        private static string GetConfigFilePath()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR);
            // Because the folder is created here, Load also creates the Data directory even when
            // it only reads.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Path.Combine(dir, SETTING_FILE_NAME);
        }

        #endregion
    }
}
