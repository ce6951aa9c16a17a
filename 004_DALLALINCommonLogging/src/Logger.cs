/*
 * Writes log records through one log4net logger, turning each message into a single pipe-delimited
 * line that carries the system name, a timestamp, the message, request addresses and headers when
 * inside an HTTP request, and optionally exception text. Call one of the SetConfig overloads first
 * to load the log4net configuration. The level methods check whether their level is enabled, then
 * hand the text to FormatMessage. SystemName and IsRecordOneLine are shared static settings read
 * on every call.
 */
using System;
using System.IO;
using log4net;

namespace DALLALIN.Common.Logging {
    public static class Logger {
        /// <summary>
        /// The single logger behind every level method, created once in the static constructor
        /// under the Logger type's name.
        /// </summary>
        private static ILog _log;
        public static string SystemName { get; set; }
        /// <summary>
        /// When true, the exception text is put into the record's last field. When false, the
        /// exception goes to log4net as its own argument and that field stays empty.
        /// </summary>
        public static bool IsRecordOneLine { get; set; }

        static Logger() {
            _log = LogManager.GetLogger(typeof(Logger));
            IsRecordOneLine = true;
        }

        public static void SetConfig() {
            log4net.Config.XmlConfigurator.Configure();
        }

        public static void SetConfig(FileInfo configFile) {
            log4net.Config.XmlConfigurator.Configure(configFile);
        }

        public static void SetConfig(String fileName) {
            log4net.Config.XmlConfigurator.Configure(new FileInfo(fileName));
        }

        #region Debug
        public static void Debug(string message) {
            // The level is checked first so that no formatted string is built when Debug output is
            // turned off.
            if(_log.IsDebugEnabled) {
                _log.Debug(FormatMessage(message));
            }
        }
        #endregion

        #region Info
        public static void Info(string message) {
            if(_log.IsInfoEnabled) {
                _log.Info(FormatMessage(message));
            }
        }
        #endregion

        #region Warn
        public static void Warn(string message) {
            if(_log.IsWarnEnabled) {
                _log.Warn(FormatMessage(message));
            }
        }
        public static void Warn(string message, Exception ex) {
            if(_log.IsWarnEnabled) {
                // Decides whether the exception is merged into this line or left for the log4net
                // layout to render.
                if(IsRecordOneLine) {
                    _log.Warn(FormatMessage(message, ex));
                } else {
                    _log.Warn(FormatMessage(message), ex);
                }
            }
        }
        #endregion

        #region Error
        public static void Error(string message) {
            if(_log.IsErrorEnabled) {
                _log.Error(FormatMessage(message));
            }
        }
        public static void Error(string message, Exception ex) {
            if(_log.IsErrorEnabled) {
                if(IsRecordOneLine) {
                    _log.Error(FormatMessage(message, ex));
                } else {
                    _log.Error(FormatMessage(message), ex);
                }
            }
        }
        #endregion
        
        
        #region Format Message
        private static String FormatMessage(String message) {
            return FormatMessage(message, null);
        }

        /// <summary>
        /// Fills each placeholder in turn. For example, SystemName "Sys" and message "Start" with
        /// no request and no exception give "Sys|2024-01-01 10:00:00.000|Start|||||", which is
        /// eight fields. A null SystemName removes its placeholder.
        /// </summary>
        private static String FormatMessage(String message, Exception ex) {
            String format = "$SysName$|$DateTime$|$Msg$|$LoginUser$|$ClientIP$|$ServerIP$|$HTTP$|$StackTrace$";
                        
            format = format.Replace("$SysName$", SystemName);
            format = format.Replace("$DateTime$", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            format = format.Replace("$Msg$", message);

            format = format.Replace("$LoginUser$", "");

            // With no current request, the HTTP placeholders are filled with empty text below.
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context != null && context.Request != null)
            {
                format = format.Replace("$ClientIP$", context.Request.UserHostAddress);

                format = format.Replace("$ServerIP$", context.Request.ServerVariables.Get("Local_Addr").ToString());

                // An empty parsed query string gives a collection whose ToString prints its pairs
                // as key=value joined by &.
                System.Collections.Specialized.NameValueCollection headers = System.Web.HttpUtility.ParseQueryString(string.Empty);
                headers.Add(context.Request.Headers);
                // The Authorization and Cookie headers are removed before the headers are written
                // into the record.
                headers.Remove("Authorization");
                headers.Remove("Cookie");
                format = format.Replace("$HTTP$", headers.ToString().Replace(Environment.NewLine, "ê"));
            }
            else
            {
                format = format.Replace("$ClientIP$", "");
                format = format.Replace("$ServerIP$", "");
                format = format.Replace("$HTTP$", "");
            }
            
            if(ex != null) {
                // Newlines in the exception text are replaced with a single character so the
                // record stays on one line.
                format = format.Replace("$StackTrace$", ex.ToString().Replace(Environment.NewLine, "ê"));
            } else {
                format = format.Replace("$StackTrace$", "");
            }
            
            return format;
        }
        #endregion

    }
}
