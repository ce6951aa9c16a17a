/*
 * Hosts the API as a Windows service, with OnStart handing all startup to a background thread.
 * That thread retries the MySQL connection every second and initialises the clock. Unless
 * ShopConfig.IsTranmc is set, it also checks the single-run flag and exits the process when
 * another machine owns it. It then deletes stale update-file rows, initialises ID generation,
 * starts a ten-second recheck of the flag, calls PrintBiz.PreheatKitPrint and starts the HTTP
 * host. The time spent waiting and the time for the rest of startup are logged separately, and
 * OnStop stops the host if it was created.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Infrastructure;
using System;
using System.ServiceProcess;
using System.Threading;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using System.Threading.Tasks;

namespace DALLALIN.RMS.API
{
    public class HostService : ServiceBase
    {
        /// <summary>
        /// Null until startup reaches the HTTP step; OnStop checks for that before stopping it.
        /// </summary>
        private HttpServerHost _httpServer;
        private Thread _checkDbThread = null;

        public HostService()
        {
            InitializeComponent();
        }
        private static string GetSafeConnectionString(string connectionString)
        {
            try
            {
                var builder = new MySqlConnectionStringBuilder(connectionString);
                builder.Password = "******";
                return builder.ConnectionString;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// The stopwatch first times the connection wait, then is restarted to time the remaining
        /// startup on its own. Any exception outside the inner handlers is logged and ends startup
        /// at that point.
        /// </summary>
        private void CheckDbAndStartServer()
        {
            try
            {
                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();
                while (true)
                {
                    try
                    {
                        MySqlConnection mySqlConnection = new MySqlConnection(Settings.Intance.DBConnectionString);
                        mySqlConnection.Open();
                        mySqlConnection.Close();
                        mySqlConnection.Dispose();
                        // Unlike the window host, a clock failure here is only logged and does not
                        // restart the connection loop.
                        try
                        {
                            RMSDateTime.InitDateTime(SystemService.Instance.GetSystemDateTime());
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error($"获取系统时间错误!", ex);
                        }


                        try
                        {
                            // needWriteFlag is true, so an empty database flag is claimed by this
                            // machine. A lookup error is logged and startup carries on as though
                            // the check had passed.
                            if (!ShopConfig.Instance.IsTranmc && !SingleRun.CheckSingleRun(true))
                            {
                                StopSerivce();
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error($"检查API仅运行一个错误!", ex);
                        }

                        LogUtil.Info(GetSafeConnectionString(Settings.Intance.DBConnectionString) + "数据库已成功连接，正在启动服务。");
                        break;
                    }
                    catch
                    {
                        // Any failure to open the connection lands here; the loop waits a second
                        // and tries again with no limit on attempts.
                        LogUtil.Info(GetSafeConnectionString(Settings.Intance.DBConnectionString) + "数据库尝试连接失败，稍后重试。");
                        Thread.Sleep(1000);
                        continue;
                    }
                }
                try
                {
                    var deleteSql = $"DELETE FROM sys_update_file WHERE created_on<='{RMSDateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss")}'";
                    DbUtil.DataManager.IData.ExecuteNonQuery(deleteSql);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("执行删除升级文件错误！", ex);
                }
                stopWatch.Stop();//停止监测
                LogUtil.Info("服务启动，等待数据库连接耗时:" + stopWatch.ElapsedMilliseconds.ToString() + "毫秒");
                stopWatch.Restart();
                SnowFlakeBiz.Instance.InitSnowFlake(DTO.ClientType.API);
                StartCheckSingleRun();
                PrintBiz.Instance.PreheatKitPrint();
                try
                {
                    _httpServer = new HttpServerHost();
                    _httpServer.Start();
                    LogUtil.Info("HttpServerHost服务启动成功，端口" + ServerHostService.WebAPIPort.ToString() + "。");
                }
                catch (Exception ex)
                {
                    LogUtil.Error("HttpServerHost服务启动失败，端口" + ServerHostService.WebAPIPort.ToString() + "。", ex);
                }
                stopWatch.Stop();//停止监测
                LogUtil.Info("启动所有服务耗时:" + stopWatch.ElapsedMilliseconds.ToString() + "毫秒");
            }
            catch (Exception ex)
            {
                LogUtil.Error("启动服务异常！", ex);
            }
        }
        /// <summary>
        /// Polls for the life of the process on a task, rechecking every ten seconds without
        /// writing the flag. A machine that takes the flag after this one started therefore makes
        /// this one exit. Exceptions are swallowed, so one failed check does not stop the polling.
        /// </summary>
        private void StartCheckSingleRun()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        if (!ShopConfig.Instance.IsTranmc && !SingleRun.CheckSingleRun(false))
                        {
                            StopSerivce();
                            break;
                        }
                    }
                    catch
                    {
                    }
                    Thread.Sleep(10000);
                }
            });
        }
        /// <summary>
        /// OnStart must return promptly to the service controller, so the database wait runs on a
        /// background thread instead.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _checkDbThread = new Thread(() =>
            {
                CheckDbAndStartServer();
            });
            _checkDbThread.IsBackground = true;
            _checkDbThread.Start();
        }

        protected override void OnStop()
        {
            try
            {
                LogUtil.Info("停止服务：_httpServer");
                if (_httpServer != null)
                {
                    _httpServer.Stop();
                }
                LogUtil.Info("停止服务完成：_httpServer");

                // Disposing the service also disposes the designer container through the override
                // below.
                this.Dispose();
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Environment.Exit(1) ends the whole process with exit code 1 at once, so OnStop does not
        /// run and the HTTP host is not stopped first.
        /// </summary>
        public static void StopSerivce()
        {
            LogUtil.WriteBizLog($"服务已被其它电脑启动，准备停止服务！");
            Environment.Exit(1);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
        #endregion
    }
}
