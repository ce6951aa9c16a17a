/*
 * Collects one day's log files written by log4net rolling file appenders, zips them and posts the
 * archive to the shop's ROM URL. Start launches a background task. A self-service client uploads
 * once for the date given to the constructor. Other clients poll every minute for a pending upload
 * task for their terminal, take the log date from it, upload, and mark the task done. Files are
 * staged in a temporary folder under the application's upload_log_file directory, and the zip is
 * deleted whether or not the upload succeeds.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using log4net.Repository;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.DTO;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 上传日志文件服务。
    /// </summary>
    public class UploadLogService
    {
        /// <summary>
        /// Level names matched against the suffix of log file names, as in name_error.txt; the
        /// incoming level list is lower-cased before comparison.
        /// </summary>
        public const string ErrorLevel = "error";
        public const string DebugLevel = "debug";
        public const string InfoLevel = "info";
        public const string WarnLevel = "warn";
        public const string BizLevel = "biz";
        int _terminalId = 0;
        private string _shopCode = string.Empty;
        private ClientType _clientType = ClientType.API;
        /// <summary>
        /// The date whose files are collected, compared with each file's creation date; for clients
        /// other than self-service it is replaced by the date of each upload task.
        /// </summary>
        private DateTime _logDate = DateTime.Now.Date;
        public UploadLogService(ClientType clientType, DateTime logDate,int terminalId)
        {
            _shopCode = ShopConfig.Instance.ShopCode;
            _clientType = clientType;
            _logDate = logDate;
            _terminalId = terminalId;
        }



        private void CompressTodayLogFileToZip(string levels, string fileName)
        {
            List<string> sourceDirs = new List<string>();
            // Gathers the distinct, existing folders of every rolling file appender across all
            // log4net repositories; appenders of other types are ignored.
            foreach (ILoggerRepository repository in LogManager.GetAllRepositories())
            {
                foreach (Logger logger in repository.GetCurrentLoggers().OfType<Logger>())
                {
                    foreach (var app in logger.Appenders)
                    {
                        RollingFileAppender rollingFileAppender = app as RollingFileAppender;
                        if (rollingFileAppender != null)
                        {
                            FileInfo fileInfo = new FileInfo(rollingFileAppender.File);
                            var dir = fileInfo.Directory.FullName;
                            if (Directory.Exists(dir) && !sourceDirs.Contains(dir))
                            {
                                sourceDirs.Add(dir);
                            }
                        }
                    }
                }
            }
            string asDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload_log_file");
            if (!System.IO.Directory.Exists(asDir))
            {
                System.IO.Directory.CreateDirectory(asDir);
            }

            // TickCount gives each run its own staging folder name.
            string tempLogDir = System.IO.Path.Combine(asDir, Environment.TickCount.ToString());
            Directory.CreateDirectory(tempLogDir);
            bool hasFile = false;
            var fileLevels = levels.ToLower().Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
            if (fileLevels == null || fileLevels.Length == 0)
            {
                return;
            }
            // Requires at least one of error, warn, info or debug; a list holding only biz or
            // unknown names stops here.
            if (!fileLevels.Contains(ErrorLevel)
               && !fileLevels.Contains(WarnLevel)
               && !fileLevels.Contains(InfoLevel)
               && !fileLevels.Contains(DebugLevel))
            {
                return;
            }

            foreach (string sourceDir in sourceDirs)
            {
                DirectoryInfo sourceDirectory = new DirectoryInfo(sourceDir);
                // Files from each source folder go into a subfolder named after that folder's last
                // path segment, so same-named folders share one subfolder and later copies
                // overwrite earlier ones.
                string copyToDir = System.IO.Path.Combine(tempLogDir, sourceDirectory.Name);
                if (!Directory.Exists(copyToDir))
                {
                    Directory.CreateDirectory(copyToDir);
                }
                foreach (var fileLevel in fileLevels)
                {
                    sourceDirectory.GetFiles($"*_{fileLevel}.txt").ToList().ForEach(o =>
                        {
                            // Only files created on the calendar day of _logDate are copied; the
                            // test uses the file creation time, not a date in the file name.
                            if (o.CreationTime.Date == _logDate.Date)
                            {
                                hasFile = true;
                                o.CopyTo(System.IO.Path.Combine(copyToDir, o.Name), true);
                            }
                        });
                }
            }

            string zipPath = System.IO.Path.Combine(asDir, fileName);
            if (hasFile)
            {
                DALLALIN.RMS.Infrastructure.ZipHelper.ZipFileDirectory(tempLogDir, zipPath);
                Directory.Delete(tempLogDir, true);
                FileInfo zipFileInfo = new FileInfo(zipPath);
                // Size is compared in whole kilobytes against 5120, so a 5,242,880-byte zip (5120
                // KB) is uploaded, while a 5,243,904-byte zip (5121 KB) is deleted without upload.
                if (zipFileInfo.Length / 1024 <= 5 * 1024)
                {
                    try
                    {
                        string url = ROMShopProxy.Instance.GetShopInfo(true, 15).ROMUrl;
                        url += $"/app_posapi/api/UploadLogs";

                        UriBuilder uriBuilder = new UriBuilder(url);

                        // The query carries the result of ConvertToMD5 on the shop key, a
                        // TickCount value, the zip file name and the shop code.
                        uriBuilder.Query = string.Format("shopKey={0}&_time_={1}&fn={2}&sc={3}", ShopConfig.Instance.ShopKey.ConvertToMD5(), Environment.TickCount, fileName, ShopConfig.Instance.ShopCode);
                        url = uriBuilder.ToString();

                        HttpClientUtil.Instance.SendRequestWithHttpContent(url, File.ReadAllBytes(zipPath),false,CompressedType.Zip,300);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("上传日志文件错误！", ex);
                    }
                    finally
                    {
                        // The zip is removed even when the upload throws, so a failed upload is
                        // not retried from this file.
                        File.Delete(zipPath);
                    }
                }
                else
                {
                    File.Delete(zipPath);
                }
            }
            else
            {
                Directory.Delete(tempLogDir,true);
            }
        }

        public void Start()
        {
            if (string.IsNullOrWhiteSpace(_shopCode))//没有登录，则不启动。
            {
                return;
            }
            // Runs the loop on a task so Start returns at once; exceptions inside the loop are
            // caught there.
            Task.Factory.StartNew(StartCreateMissionOrder);
        }

        private void StartCreateMissionOrder()
        {
            do
            {
                try
                {
                    if (_clientType == ClientType.SelfService)
                    {
                        //自助机只有一个日志边上传，故不更新时间点
                        CompressTodayLogFileToZip(ConvertToLevelName(), CreateFileName());
                    }
                    else
                    {
                        //先取时间，当取到时间在打包日志文件上传日志文件，再更新已上传的时间点。
                        var fileInfo = UploadLogBiz.Instance.GetNeedUpload(_terminalId);
                        // Null means no pending task, and the loop simply sleeps and asks again.
                        if (fileInfo != null)
                        {
                            //说明：因一个终端每天只上传一个日志文件，故在上传时将时间设置为获取的时间，使压缩包仅包含时间内日志。
                            _logDate = fileInfo.Item2;
                            try
                            {
                                CompressTodayLogFileToZip(ConvertToLevelName(), CreateFileName());
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("上传日志错误！", ex);
                            }
                            finally
                            {
                                // The task is marked as uploaded in finally, so a task whose
                                // packing or upload failed is not fetched again.
                                UploadLogBiz.Instance.UpdateHasUploaded(fileInfo.Item1);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Errors from fetching or marking a task are logged, and the loop continues
                    // with the next round.
                    LogUtil.Error("获取日志任务单出错！", ex);
                }

                if (_clientType == ClientType.SelfService)
                {
                    break;
                }
                // Waits 60,000 ms between polls; for client types other than self-service the loop
                // has no exit.
                Thread.Sleep(1 * 60 * 1000);
            } while (true);
        }

        private string CreateFileName()
        {
            // The date in the name is the current date, not _logDate, and the TickCount suffix
            // helps runs on the same machine and day get different names.
            return $"{_shopCode}_{System.DateTime.Now.ToString("yyyyMMdd")}_{_clientType}_{Environment.MachineName}_{Environment.TickCount}.zip";
        }

        private string ConvertToLevelName()
        {
            // Always yields all five levels, error,warn,info,debug,biz, so the level check in
            // CompressTodayLogFileToZip passes for both callers.
            List<string> levels = new List<string>();
            levels.Add(UploadLogService.ErrorLevel);
            levels.Add(UploadLogService.WarnLevel);
            levels.Add(UploadLogService.InfoLevel);
            levels.Add(UploadLogService.DebugLevel);
            levels.Add(UploadLogService.BizLevel);
            return string.Join(",", levels);
        }
    }
}
