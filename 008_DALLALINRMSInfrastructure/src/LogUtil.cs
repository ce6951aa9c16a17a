/*
 * Sets up log4net output and offers static logging calls. The static constructor and every
 * SystemType change run Configure. Configure either loads a log4net.config beside the program or
 * builds date-rolled file appenders in code: four level-filtered ones on the log4net logger named
 * after Logger, and one each for the separate business and print loggers. Debug, Info and Warn
 * pass through flags set by ReloadLogConfig before reaching Logger, while Error is never filtered.
 * StartDeleteLogFiles prunes old .txt files under the Log folder on a background task.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Logger = DALLALIN.Common.Logging.Logger;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 打印日志分类
    /// </summary>
    public enum PrintLogEnum
    {
        Std,
        Record,
        PrintRecord,
        Book,
        Printer,
        WriteLog,
        Error,
    }

    /// <summary>
    /// 日志工具。系统日志经 Logger 按级别各写一个文件，业务日志和打印日志各写一个文件，都在程序目录的 Log 文件夹下；
    /// 文件名以级别结尾（*_error.txt、*_warn.txt、*_info.txt、*_debug.txt、*_biz.txt），日志收集按此查找。
    /// </summary>
    public static class LogUtil
    {
        /// <summary>
        /// 写日志的程序
        /// </summary>
        public enum LogSystemType
        {
            API,
            Updater,
        }

        private const string LOG_DIR = "Log";
        private const string SYSTEM_APPENDER = "SystemLog";
        private const string BIZ_LOGGER = "BizLog";
        private const string PRINT_LOGGER = "PrintLog";
        /// <summary>
        /// Serializes Configure so concurrent SystemType changes cannot rebuild the appenders at
        /// the same time.
        /// </summary>
        private static readonly object _lockObject = new object();
        private static LogSystemType _systemType = LogSystemType.API;
        /// <summary>
        /// These flags are read and written without the lock, so a message logged during
        /// ReloadLogConfig may see either the old or the new value.
        /// </summary>
        private static bool _debugEnabled = true;
        private static bool _infoEnabled = true;
        private static bool _warnEnabled = true;

        static LogUtil()
        {
            Configure();
        }

        /// <summary>
        /// 程序类型，决定日志文件名；设置后按新名称重新配置
        /// </summary>
        public static LogSystemType SystemType
        {
            get { return _systemType; }
            set
            {
                _systemType = value;
                // Rebuilding puts the new program type into every DatePattern, so later entries go
                // to files such as Updater_yyyyMMdd_info.txt.
                Configure();
            }
        }

        /// <summary>
        /// 日志目录
        /// </summary>
        public static string LogPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LOG_DIR); }
        }

        private static void Configure()
        {
            lock (_lockObject)
            {
                // Set before either branch, so SystemName stays current even when an external
                // config file is used.
                Logger.SystemName = _systemType.ToString();
                // A log4net.config beside the program takes precedence over the built-in layout.
                string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config");
                if (File.Exists(configFile))
                {
                    Logger.SetConfig(configFile);
                    return;
                }
                // Only the appenders added here are replaced, so logging set up elsewhere in the
                // process stays in place.
                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
                var systemLogger = (log4net.Repository.Hierarchy.Logger)hierarchy.GetLogger(typeof(Logger).FullName);
                // Level.All lets every event reach the appenders; the filters on each appender
                // then choose the level.
                systemLogger.Level = Level.All;
                foreach (Level level in new[] { Level.Error, Level.Warn, Level.Info, Level.Debug })
                {
                    // An empty subfolder places the four level files directly in the Log folder.
                    RollingFileAppender appender = CreateAppender(SYSTEM_APPENDER + level.Name, string.Empty, level.Name, "%message%newline");
                    // LevelMatchFilter accepts only its exact level and DenyAllFilter rejects
                    // everything passed on, so each file holds one level: a Warn event lands only
                    // in the warn file.
                    appender.AddFilter(new LevelMatchFilter { LevelToMatch = level });
                    appender.AddFilter(new DenyAllFilter());
                    ReplaceAppender(systemLogger, appender);
                }

                var bizLogger = (log4net.Repository.Hierarchy.Logger)hierarchy.GetLogger(BIZ_LOGGER);
                // Additivity false keeps business entries out of parent and root appenders, so
                // they appear only in the Biz file; the print logger below does the same.
                bizLogger.Additivity = false;
                ReplaceAppender(bizLogger, CreateAppender(BIZ_LOGGER, "Biz", "biz", "%date{yyyy-MM-dd HH:mm:ss.fff} [%thread] %message%newline"));

                var printLogger = (log4net.Repository.Hierarchy.Logger)hierarchy.GetLogger(PRINT_LOGGER);
                printLogger.Additivity = false;
                ReplaceAppender(printLogger, CreateAppender(PRINT_LOGGER, "Print", "print", "%date{yyyy-MM-dd HH:mm:ss.fff} [%thread] %-5level %message%newline"));

                // Marks the repository as set up even though no XML configuration was loaded.
                hierarchy.Configured = true;
            }
        }

        private static void ReplaceAppender(log4net.Repository.Hierarchy.Logger logger, IAppender appender)
        {
            // Removing by name first stops repeated Configure calls from stacking duplicate
            // appenders that would write each message twice; the old one is closed to release its
            // file.
            IAppender old = logger.RemoveAppender(appender.Name);
            if (old != null)
            {
                old.Close();
            }
            logger.AddAppender(appender);
        }

        /// <summary>
        /// 按日期滚动的文件，如 Log\API_20240101_error.txt（只记该级别）、Log\Biz\API_20240101_biz.txt
        /// </summary>
        private static RollingFileAppender CreateAppender(string name, string subDir, string fileLevel, string pattern)
        {
            PatternLayout layout = new PatternLayout(pattern);
            layout.ActivateOptions();
            RollingFileAppender appender = new RollingFileAppender();
            appender.Name = name;
            // File is only a folder ending in a separator; with StaticLogFileName false the date
            // pattern supplies the whole name, e.g. Log\Biz\ plus API_yyyyMMdd_biz.txt.
            appender.File = Path.Combine(LogPath, subDir) + Path.DirectorySeparatorChar;
            appender.AppendToFile = true;
            appender.StaticLogFileName = false;
            appender.RollingStyle = RollingFileAppender.RollingMode.Date;
            // Quoted parts are literal and only yyyyMMdd is a date format, so the name changes
            // once a day and the file rolls at midnight.
            appender.DatePattern = "'" + _systemType.ToString() + "_'yyyyMMdd'_" + fileLevel.ToLower() + ".txt'";
            // UTF-8 without a byte order mark.
            appender.Encoding = new UTF8Encoding(false);
            // MinimalLock opens the file only while writing an entry, so other processes can use
            // the same log file between writes.
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.Layout = layout;
            appender.ActivateOptions();
            return appender;
        }

        #region 系统日志
        public static void Debug(string message)
        {
            if (_debugEnabled)
            {
                Logger.Debug(message);
            }
        }

        public static void Info(string message)
        {
            if (_infoEnabled)
            {
                Logger.Info(message);
            }
        }

        public static void Warn(string message)
        {
            if (_warnEnabled)
            {
                Logger.Warn(message);
            }
        }

        public static void Error(string message)
        {
            Logger.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            Logger.Error(message, ex);
        }

        public static void Error(Exception ex)
        {
            // ex must not be null, because its Message is read before logging.
            Logger.Error(ex.Message, ex);
        }
        #endregion

        #region 业务日志、打印日志
        /// <summary>
        /// 写业务日志
        /// </summary>
        public static void WriteBizLog(string message)
        {
            LogManager.GetLogger(BIZ_LOGGER).Info(message);
        }

        /// <summary>
        /// 写打印日志
        /// </summary>
        public static void WritePrintLog(string message)
        {
            WritePrintLog(message, PrintLogEnum.Std);
        }

        /// <summary>
        /// 写打印日志，按分类标记；Error 类记为错误级别
        /// </summary>
        public static void WritePrintLog(string message, PrintLogEnum logType)
        {
            ILog log = LogManager.GetLogger(PRINT_LOGGER);
            // Example: WritePrintLog("x", PrintLogEnum.Printer) writes "[Printer] x" at Info
            // level; only PrintLogEnum.Error becomes an Error entry.
            string text = "[" + logType.ToString() + "] " + message;
            if (logType == PrintLogEnum.Error)
            {
                log.Error(text);
            }
            else
            {
                log.Info(text);
            }
        }
        #endregion

        #region 日志级别、日志清理
        /// <summary>
        /// 重新设置调试、信息、警告日志是否记录（错误日志总是记录）
        /// </summary>
        public static void ReloadLogConfig(bool enabledDebug, bool enabledInfo, bool enabledWarn)
        {
            _debugEnabled = enabledDebug;
            _infoEnabled = enabledInfo;
            _warnEnabled = enabledWarn;
        }

        /// <summary>
        /// 打开所有日志记录
        /// </summary>
        public static void OpenAllLogFile()
        {
            ReloadLogConfig(true, true, true);
        }

        /// <summary>
        /// 后台删除日志目录下超过保留天数的日志文件
        /// </summary>
        public static void StartDeleteLogFiles(int reserveDays)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (!Directory.Exists(LogPath))
                    {
                        return;
                    }
                    // Cutoff is midnight reserveDays days back: with 7, files last written before
                    // midnight seven days ago are deleted; with 0, anything before today goes; a
                    // negative value puts the cutoff in the future and matches every file.
                    DateTime deadline = DateTime.Now.Date.AddDays(-reserveDays);
                    // AllDirectories also covers the Biz and Print subfolders; a failure on one
                    // file is only warned about and the loop continues.
                    foreach (string file in Directory.GetFiles(LogPath, "*.txt", SearchOption.AllDirectories))
                    {
                        try
                        {
                            if (File.GetLastWriteTime(file) < deadline)
                            {
                                File.Delete(file);
                            }
                        }
                        catch (Exception ex)
                        {
                            Warn("删除日志文件失败：" + file + "，" + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Caught here because an exception escaping the task would otherwise go
                    // unobserved.
                    Error("清理日志文件出错", ex);
                }
            });
        }
        #endregion
    }
}
