/*
 * Runs the local service host. Start prepares the HTTP helper, log settings and server IP, then
 * StartService opens a self-hosted Web API server on the calling thread while a background startup
 * task waits for shop registration and initialized base data before it upgrades the database and
 * starts the polling jobs. Most jobs are System.Threading.Timer callbacks that disarm their own
 * timer on entry and re-arm it when done, so a slow run is not overlapped by the next tick. The
 * static MqttBusinessHandler.UseMqtt flag is set from shop info before the jobs start, and several
 * pollers read it to skip or stop their work. When ShopConfig.Instance.IsTranmc is true,
 * discovery, network checks and most jobs are skipped and only a smaller set runs beside the
 * server.
 */
extern alias formatting;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using formatting::System.Net.Http.Formatting;
using System.Text;
using System.Threading;
using System.IO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.DataSyncServiceClient.Services;
using DALLALIN.RMS.API.Handels;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.SelfHost;
using DALLALIN.RMS.API.Infrastructure.Dispatcher;
using System.Security.Cryptography;
using Evt.Framework.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DALLALIN.RMS.API.Upgrade;
using AppRuntimes = DALLALIN.RMS.Infrastructure.Runtimes.AppRuntimes;
using System.Net;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.Book;
using System.Timers;

namespace DALLALIN.RMS.API
{
    /// <summary>
    /// Each timer field keeps its timer referenced for the life of the host and is read back inside
    /// that timer's own callback to disarm and re-arm it.
    /// </summary>
    public class HttpServerHost
    {
        /// <summary>
        /// Backing field for SystemConfig, filled on first read.
        /// </summary>
        SystemKeyValueCollect systemConfig;
        /// <summary>
        /// 系统配置
        /// </summary>
        public SystemKeyValueCollect SystemConfig
        {
            get
            {
                // Created on first access and then reused by the interval and batch-size lookups
                // in this class.
                if (systemConfig == null)
                {
                    systemConfig = new SystemKeyValueCollect();
                }
                return systemConfig;
            }
        }
        /// <summary>
        /// UPD监听服务
        /// </summary>
        UDPListener udpListener = new UDPListener();
        /// <summary>
        /// HTTP服务端
        /// </summary>
        HttpListenerServer _server;
        /// <summary>
        /// 微信业务线程
        /// </summary>
        Thread _wxBusinessThread;
        /// <summary>
        /// 最后访问时间
        /// </summary>
        public DateTime _lastAccessWxBusinessTime = DateTime.MinValue;

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            // The request helper is set up before any job starts; SetLogLevel's timer fires at
            // once on a pool thread, so its first run overlaps the rest of startup.
            SystemService.Instance.SetHttpRequestUtil();
            SetLogLevel();
            SetServiceIPToDataBase();
            // StartService returns once the HTTP server has been opened; the remaining startup
            // work continues in a background task.
            StartService();
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        private void StartService()
        {
            //清理exe目录的临时文件根目录客户端更新的临时日志文件
            ClientUpdater.ClearLocalUpdateTempFile();
            // IsTranmc mode skips UDP discovery and network-status polling.
            if (!ShopConfig.Instance.IsTranmc)
            {
                // Discovery runs unless DisableBroadcasta has a non-blank value; a missing key
                // counts as blank through the ?? fallback.
                if (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["DisableBroadcasta"] ?? ""))
                {
                    StartDiscoveryService(); //修改前台测试是否联通时使用
                }
                StartCheckNetStatusTask();//修改前台测试网 
            }
            // Nothing after this task waits for it, so the HTTP server below opens while the task
            // is still polling.
            Task.Factory.StartNew(() =>
            {
                // Reloads shop config every 2 seconds until the shop is registered and base data
                // is Initialized; while either stays unmet, none of the jobs below start.
                for (;;)
                {
                    ShopConfig.Instance.Reset();
                    if (ShopConfig.Instance.IsRegistered && ShopConfig.Instance.BaseDataInitialized == BaseDataInitializedType.Initialized)
                    {
                        break;
                    }
                    Thread.Sleep(2000);
                }
                //首先查看并执行数据库升级
                //数据库升级前线下必须是同一版本
                //做法名称问题做法名称太长，本期设置为150字后，上升了数据库版本，之前的数据库版本会出数据升级失败。现在数据库升级没法跳过一个版本
                Services.SqlUpgradeManger.ExeUpgrade();
                //检查使用云打印
                PrintService.Instance.CheckUseCloudPrintConfig();
                
                //维护本地数据库版本
                SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo() { Key = "service_version", Value = "11" });

                // Time sync and the data-sync timers start right after the upgrade and outside the
                // IsTranmc checks, so they run in both modes.
                StartTimeSync();
                InitDataSyncTimerAndStart();
                LogUtil.Info("准备启动其它任务");
                //确保可以获取shopconfig信息
                while (true)
                {
                    // Retries every 10 seconds until shop info arrives; UseMqtt must be settled
                    // before the pollers below start, since several of them read it on each tick.
                    try
                    {
                        var shop = ROMShopProxy.Instance.GetShopInfo(true);
                        if (shop.UseMqtt)
                        {
                            MqttBusinessHandler.UseMqtt = true;
                        }
                        else
                        {
                            MqttBusinessHandler.UseMqtt = false;
                        }
                        break;
                    }
                    catch (Exception error)
                    {
                        LogUtil.Error("无法获取到配置信息", error);
                        Thread.Sleep(10000);
                    }
                }
                LogUtil.Info("开始启动其它任务");
                // Consumption upload is also started in both modes.
                StartDeamonSyncConsumptinData();
                // Only the exact value "1" for CloseZkongTag turns the price-tag pusher off; a
                // missing key leaves it on.
                if (ConfigurationManager.AppSettings["CloseZkongTag"] != "1")
                {
                    Task.Factory.StartNew(StartZkongTagStatusPush);
                }
                if (!ShopConfig.Instance.IsTranmc)
                {
                    StartTimerBusiness();
                    StartDownBookAndTakeout();
                    StartDownloadBaseData();
                    // The Wx supervisor loops forever, so it gets its own pool task.
                    Task.Factory.StartNew(StartWxDeamonBusiness);
                    // The message handler is attached before Startup is called, so the client has
                    // a receiver from the moment it connects.
                    Task.Factory.StartNew(() =>
                    {     
                        MqttBusinessHandler.StartBusiness();
                        MqttClientUtils.Instance.OnMessageReceived += new MqttClientUtils.EventHandler(MqttBusinessHandler.MsgReceive);
                        MqttClientUtils.Instance.Startup(ShopConfig.Instance.ShopCode, ShopConfig.Instance.ShopCode);
                    });
                    
                    // UseMqtt was fixed by the shop-info loop above; this check does not wait for
                    // the MQTT client task.
                    if (MqttBusinessHandler.UseMqtt)
                    {
                        LogUtil.Info("MQTT已启用");
                        MqttBusinessHandler.SetShopOnline();
                    }
                    StartUpdateMessageQueue();
                    StartSyncFixData();
                    StartTakeoutBusiness();
                    // Needs both the config value "1" and EnableIMS in a freshly fetched shop
                    // info.
                    if(ROMConfig.IntoStockIsSupplyDishNumber=="1" && ROMShopProxy.Instance.GetShopInfo(true).EnableIMS)
                    {
                        Task.Factory.StartNew(StartIntoStockIsSupplyDishNumber);
                    }
                    WineStoreSendSmsAndAutoDaySettle();
                }
                if (!ShopConfig.Instance.IsTranmc)
                {
                    // The async upload loop ends at once when the canteen upload setting is off.
                    Task.Factory.StartNew(async () => await CommunityCanteenDataUpload());
                    // StartYiDingTask and StartKBDTask return without creating a timer when their
                    // service is disabled.
                    StartYiDingTask();
                    Task.Run(() => StartKBDTask());
                    // This pool thread needs its own context user for logging; when the service is
                    // disabled the task simply ends.
                    Task.Factory.StartNew(() => {
                        SetThreadServiceContextUser();
                        var ymsService = YmsService.Instance;
                       
                        if (ymsService.IsEnable)
                        {
                            // Basic data is synced once; bookings are then synced and uploaded
                            // every 30 seconds without end, and a failed pass is logged and tried
                            // again on the next one.
                            ymsService.SyncBasicData();
                            while (true)
                            {
                                try
                                {
                                    LogUtil.Debug("开始同步宴秘书订单");
                                    ymsService.SyncYmsBookOrder();
                                    ymsService.UploadYms();
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("宴秘书同步失败", ex);
                                }
                                Thread.Sleep(30000);
                            }
                        }
                    });
                    // Same shape as the loop above: context user first, and nothing runs unless
                    // the service is enabled.
                    Task.Factory.StartNew(() =>
                    {
                        SetThreadServiceContextUser();
                        var wklService = WklService.Instance;
                        if(wklService.IsEnable)
                        {
                            // Tables and dishes are synced once before the 30-second order loop
                            // begins.
                            wklService.SyncTable();
                            wklService.SyncDish();
                            while(true)
                            {
                                try
                                {
                                   
                                    LogUtil.Debug("开始同步旺客来订单");
                                    wklService.SyncOrder();
                                    wklService.UploadWkl();
                                }
                                catch(Exception ex)
                                {
                                    LogUtil.Error("旺客来同步失败", ex);
                                }
                                Thread.Sleep(30000);
                            }
                        }
                    });
                    StartCheckBarcodePayResult();
                }

                // The version is uploaded once per start, after all jobs have been launched; a
                // failure is only logged.
                try
                {
                    // 获取服务程序当前版本号
                    string serviceVersion = GetServiceVersion();
                    // 上传Pos
                    LogUtil.Info("当前线下服务版本:" + serviceVersion);

                    // An empty string from GetServiceVersion is still uploaded.
                    ROMShopProxy.Instance.UploadShopPosVersion(AppRuntimes.CurrentMacAddress, serviceVersion, 2);
                }
                catch(Exception ex)
                {
                  LogUtil.Error("检测和上传版本error",ex);
                }
            });
            //异步补齐图片
            if (!ShopConfig.Instance.IsTranmc)
            {
                // A one-off image fill in the background, in addition to the repeated image
                // download on the data-sync download timer.
                Task.Factory.StartNew(() =>
                {
                    DALLALIN.RMS.Services.FileService.Instance.DownLoadAllDishImage();
                });
            }
            if (ShopConfig.Instance.IsTranmc)
            {
                // Only IsTranmc mode polls the run flag.
                StartCheckMacTask();
            }

            // StartHttpServer is async void and runs synchronously up to its first await, so the
            // server is already open when the next line runs; its own catch is its only error
            // handling.
            StartHttpServer();

            //强制升级标记为完成
            RMSDbUtil.UpdateForceUpgradeProcess(Decimal.Zero);
        }


        System.Threading.Timer _checkMacTaskTimer;
        /// <summary>
        /// Every 120 seconds copies the api_run_flag config value, when it is non-empty, into the
        /// System dictionary item and HttpClientUtil.ServiceSigleFlag; an empty value leaves both
        /// as they were.
        /// </summary>
        private void StartCheckMacTask()
        {
            int interval = 120 * 1000;//120秒检查
            // The timer is created disarmed (due time Infinite) and armed by Change afterwards,
            // because the callback reads _checkMacTaskTimer and would find it still null if it
            // fired before the assignment finished.
            _checkMacTaskTimer = new System.Threading.Timer(_ =>
            {
                // Disarming first keeps a slow run from overlapping the next; the finally re-arms
                // even after an exception.
                _checkMacTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    
                    var configFlag = DALLALIN.RMS.Infrastructure.ConfigUtil.GetConfig("api_run_flag");
                    if(!string.IsNullOrEmpty(configFlag))
                    {
                        DictionaryDataBiz.Instance.SetDictionaryItemByKey("api_run_flag", configFlag, DictionaryDataTypeEnums.System);
                        HttpClientUtil.ServiceSigleFlag = configFlag;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("监测数据安全商家当前MAC地址错误", ex);
                }
                finally
                {
                    _checkMacTaskTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            // Due time 0 makes the first check run immediately.
            _checkMacTaskTimer.Change(0, interval);
        }

   
        /// <summary>
        /// 客必得相关的接口
        /// </summary>
        System.Threading.Timer _kbdTaskTimer;
        /// <summary>
        /// 启动客必得任务
        /// </summary>
        private void StartKBDTask()
        {
            // A disabled service creates neither the MQ client nor the timer.
            if (!KbdService.Instance.IsEnable)
            {
                return;
            }
            try
            {
                // If the MQ sync client fails to start, the error is logged and the 5-second
                // upload timer still starts.
                KbdService.Instance.InitMQSyncClient();
                LogUtil.Info("客必得服务启动成功");
            }
            catch (Exception ex)
            {
                LogUtil.Error("客必得监听服务error", ex);
            }
            int interval = 5000;
            _kbdTaskTimer = new System.Threading.Timer((_) =>
            {
                _kbdTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    // Set on every tick, since timer callbacks can run on a different pool thread
                    // each time.
                    SetThreadServiceContextUser();
                    KbdService.Instance.UploadTask();
                }
                catch(Exception ex)
                {
                    LogUtil.Error("客必得上传任务失败", ex);
                }
                finally
                {
                    _kbdTaskTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _kbdTaskTimer.Change(0, interval);

        }

        /// <summary>
        /// 易订相关接口
        /// </summary>
        System.Threading.Timer _yiDingTaskTimer;
        /// <summary>
        /// 启动易订同步
        /// </summary>
        private void StartYiDingTask()
        {
            int interval = 10 * 1000;
            // A disabled service gets no timer.
            if(!YidingService.Instance.IsEnable)
            {
                return;
            }
            _yiDingTaskTimer = new System.Threading.Timer((_) =>
            {
                _yiDingTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    SetThreadServiceContextUser();
                    LogUtil.Debug("开始同步易订订单");
                    // Bookings are pulled before the upload, every 10 seconds.
                    YidingService.Instance.SyncYidingBookOrder();
                    YidingService.Instance.UploadYiding();

                }
                catch(Exception ex)
                {
                    LogUtil.Error("易订同步失败", ex);
                }
                finally
                {
                    _yiDingTaskTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _yiDingTaskTimer.Change(0, interval);
        }

        /// <summary>
        /// 获取服务当前版本
        /// </summary>
        /// <returns></returns>
        private string GetServiceVersion()
        {
            string version = "";
            try
            {
               
                // Loads the RMSAPI assembly by name and reads the file version stamped on its
                // file; any load or read failure is logged and leaves the result empty.
                var assemblies = new System.Reflection.Assembly[] { AppDomain.CurrentDomain.Load("RMSAPI") };
                if (assemblies != null && assemblies.Length > 0)
                {
                    version = FileVersionInfo.GetVersionInfo(assemblies[0].Location).FileVersion;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取线下服务版本错误", ex);
            }
            return version;
        }

        /// <summary>
        /// 为线程创建上下文，供日志记录使用
        /// </summary>
        private void SetThreadServiceContextUser()
        {
            ServiceContext.Current.ContextUser = new DefaultServiceContextUser();
            // Uses the staff record with serial "0000"; if none is found, LoginInfo keeps its
            // default values.
            StaffInfo staff = StaffBiz.Instance.GetStaffByStaffSerial("0000");
            LoginInfo user = new LoginInfo();
            if (staff != null)
            {
                user.StaffId = staff.StaffId;
                user.LoginName = staff.StaffSerial;
                user.UserName = staff.StaffName;
            }
            ServiceContext.Current.User = user;

            // Every call goes through InitTerminal, which calls PosComputerBiz again.
            ServiceContext.Current.RequestTerminal = InitTerminal();
        }

        /// <summary>
        /// 获取终端
        /// </summary>
        /// <returns></returns>
        private static IRequestTerminal InitTerminal()
        {
            var terminal = new DefaultRequestTerminal();
            terminal.TerminalType = TerminalsType.POS;
            try
            {
                // If the host name lookup fails, Name stays unset and the terminal is still built.
                terminal.Name = Dns.GetHostName();
            }
            catch (Exception e)
            {
                
            }
            terminal.IP = AppRuntimes.CurrentIP; //
            terminal.Code = AppRuntimes.CurrentMacAddress;//
            var computer = PosComputerBiz.Instance.GetPosComputerInfoByCode(terminal.Code);
            // TerminalId is whatever CreatePosComputerInfo returns for the terminal filled in
            // above, with the MAC address as its Code.
            terminal.TerminalId = PosComputerBiz.Instance.CreatePosComputerInfo(terminal);
            return terminal;
        }

        System.Threading.Timer _downBookAndTakeout;
        /// <summary>
        /// 启动预定和外卖下载
        /// </summary>
        private void StartDownBookAndTakeout()
        {
            // Ticks every 20 seconds; downLoadOnlineOrderCount decides on each tick whether to
            // download.
            int interval = 20 * 1000;
            this._downBookAndTakeout = new System.Threading.Timer((_) =>
            {
                _downBookAndTakeout.Change(Timeout.Infinite, Timeout.Infinite);
                // This return sits outside the try, so the finally re-arm is skipped: once UseMqtt
                // is true at a tick, the timer stays disarmed and this poller does not run again.
                if(MqttBusinessHandler.UseMqtt)
                {
                    return;
                }
                try
                {
                    // -1 means download on every tick, 0 means re-read shop info, and a positive
                    // value counts down. Example: the first tick sees 0; if IsWMBook is false the
                    // count becomes 100, ticks 2 to 101 bring it back to 0, and tick 102 (about 34
                    // minutes later at 20 seconds) checks shop info again. If IsWMBook is true it
                    // becomes -1 and every later tick downloads, with no path back.
                    if (downLoadOnlineOrderCount == -1)
                    {
                        this._dataSyncService.DownloadOnlineOrder(RomServerUrl);
                    }
                    else if (downLoadOnlineOrderCount == 0)
                    {
                        var shopInfo = ROMShopProxy.Instance.GetShopInfo(false);
                        if(shopInfo.IsWMBook)
                        {
                            downLoadOnlineOrderCount = -1; //每一轮下载一次账单，防止线上被更新
                            //没有预订功能就不进行下载
                        }
                        else
                        {
                            downLoadOnlineOrderCount = 100;
                        }
                        
                    }
                    else
                    {
                        downLoadOnlineOrderCount--;//每次减1，
                    }
                }
                catch (Exception ex)//记录执行中发生的错误
                {
                    LogUtil.Error("下载预订和外卖数据出错！", ex);
                }
                finally
                {
                    _downBookAndTakeout.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            this._downBookAndTakeout.Change(0, interval);
        }

        System.Threading.Timer _timeSyncTimer;
        /// <summary>
        /// 开始进行时间同步服务
        /// </summary>
        private void StartTimeSync()
        {
            int interval = 600 * 1000; //十分钟自动同步
            _timeSyncTimer = new System.Threading.Timer((_) =>
            {
                _timeSyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    // MinValue means no server time was obtained; this return still passes through
                    // finally, so the timer is re-armed.
                    var dateTime = ROMBaseDataProxy.Instance.GetROMDateTime();
                    if (dateTime == DateTime.MinValue)
                    {
                        return;
                    }
                    var timeZone = ConfigUtil.TimeZone;
                    // A TimeZone of 1 to 24 only converts the server time to UTC plus that many
                    // hours and sets no clock; 0, negative or larger values take the correction
                    // path.
                    if (timeZone > 0 && timeZone <= 24)
                    {
                        _timeSyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        dateTime = dateTime.ToUniversalTime().AddHours(timeZone);
                    }
                    else
                    {
                        var now = DateTime.Now;
                        // Example: server 10:00:45 against local 10:00:00 is 45 seconds apart,
                        // over the 30-second limit, so the system clock is set and RMSDateTime
                        // reset; a 20-second gap changes nothing. Each step swallows its own
                        // failure so the other still runs.
                        if (Math.Abs((dateTime - now).TotalSeconds) > 30)
                        {
                            try{ DateTimeUtil.SetLocalTime(dateTime); }catch{ }
                            LogUtil.Info("开始纠正时间-1，当前时间：" + now.ToString() + ",服务器时间：" + dateTime.ToString());
                            try{  RMSDateTime.InitDateTime(dateTime); } catch { }
                        }
                        // RMSDateTime.Now is checked separately, since it can be more than 30
                        // seconds off even when the system clock was close enough to skip the
                        // first correction.
                        if (Math.Abs((dateTime - RMSDateTime.Now).TotalSeconds) > 30)
                        {
                            try
                            {
                                LogUtil.Info("开始纠正时间-2，当前时间：" + RMSDateTime.Now.ToString() + ",服务器时间：" + dateTime.ToString());
                                RMSDateTime.InitDateTime(dateTime);
                            }
                            catch { }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("时间同步出错", ex);
                }
                finally
                {
                    _timeSyncTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _timeSyncTimer.Change(0, interval);
        }

        /// <summary>
        /// 判断程序是否已在运行
        /// </summary>
        private static bool IsAppRuning(string appName)
        {
            // Compares process name plus ".exe" with appName, case-sensitive, skipping the current
            // process; returns true at the first other match.
            var currentProcess = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcesses())
            {
                if (process.ProcessName + ".exe" == appName && process.Id != currentProcess.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Static list of the moments a backup ran; the code here only adds to it, and a slot is
        /// skipped when an entry with the same yyyy-MM-dd HH:mm already exists.
        /// </summary>
        static List<DateTime> _hasBackTimes = new List<DateTime>();
        /// <summary>
        /// 数据库自动备份任务
        /// </summary>
        private void StartDBBackupTask()
        {
            // Waits 10 seconds and then checks the four timer slots; after a full pass it waits 30
            // more, so passes come about every 40 seconds, or every 10 while IsBaking is true.
            while (true)
            {
                Thread.Sleep(10 * 1000); //休眠10秒
                try
                {
                    if (SystemBiz.Instance.IsBaking)
                    {
                        continue;
                    }
                    DataBaseBackupKeyValueCollect cfg = new DataBaseBackupKeyValueCollect();
                    DatabaseBackTimerViewModel model = new DatabaseBackTimerViewModel();
                    // A missing, unreadable or null backup_timer_setting falls back to a default
                    // model.
                    try
                    {
                        //反序列化配置的实体对象
                        model = SerializerUtil.DeserializeWithJSON<DatabaseBackTimerViewModel>(cfg["backup_timer_setting"]);
                        if (model == null)
                        {
                            model = new DatabaseBackTimerViewModel();
                        }
                    }
                    catch
                    {
                        model = new DatabaseBackTimerViewModel();
                    }
                    List<Tuple<bool, string>> timeList = new List<Tuple<bool, string>>();
                    timeList.Add(new Tuple<bool, string>(model.Timer1_Enabled, model.Timer1_Time));
                    timeList.Add(new Tuple<bool, string>(model.Timer2_Enabled, model.Timer2_Time));
                    timeList.Add(new Tuple<bool, string>(model.Timer3_Enabled, model.Timer3_Time));
                    timeList.Add(new Tuple<bool, string>(model.Timer4_Enabled, model.Timer4_Time));
                    foreach (Tuple<bool, string> item in timeList)
                    {
                        // IsBaking is read again for each slot, so a backup already in progress
                        // skips the remaining slots.
                        if (!SystemBiz.Instance.IsBaking)
                        {
                            // Example: slot 2 enabled at "02:30"; a pass at 02:30:12 matches
                            // HH:mm, finds no backup recorded for that minute, backs up and
                            // records it, and a later pass still in 02:30 skips it. Times are
                            // compared as text, so the slot must be written in HH:mm form.
                            DateTime dt = DateTime.Now;
                            //判断是否已经备份
                            if (!_hasBackTimes.Exists(o => o.ToString("yyyy-MM-dd HH:mm") == dt.ToString("yyyy-MM-dd HH:mm")) && item.Item1 && !string.IsNullOrWhiteSpace(item.Item2) && dt.ToString("HH:mm") == item.Item2)
                            {
                                SystemBiz.Instance.BackUpDataBase(true);
                                _hasBackTimes.Add(dt);
                            }
                        }
                    }
                    //每30秒检测一次
                    Thread.Sleep(30 * 1000);
                    continue;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("自动备份数据出错", ex);
                }
            }
        }

        /// <summary>
        /// 0 means not yet read: the getter reads DealAlipayOrderInterval from system config with 5
        /// as the default, and reads again on each access while the result is 0.
        /// </summary>
        int _dealAlipayOrderInterval = 0;
        //扫码支付处理时间间隔
        public int DealAlipayOrderInterval
        {
            get
            {
                if (_dealAlipayOrderInterval == 0)
                {
                    _dealAlipayOrderInterval = TryConvertUtil.ToInt(SystemConfig["DealAlipayOrderInterval"], 5);
                }
                return _dealAlipayOrderInterval;
            }
        }


        System.Threading.Timer _checkBarcodePayResultTimer;
        /// <summary>
        /// 检查扫码支付结果
        /// </summary>
        private void StartCheckBarcodePayResult()
        {
            int interval = 180000;//3分钟
            _checkBarcodePayResultTimer = new System.Threading.Timer((_) =>
            {
                _checkBarcodePayResultTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    LogUtil.Debug("开始检查支付异常...");
                    // Each pending scan-to-pay record returned by GetNeedCheckScanbarPay is
                    // queried with its platform.
                    var list = ConsumptionOnlinePayBiz.Instance.GetNeedCheckScanbarPay(60);
                    foreach (var item in list)
                    {
                        AbstactOnLinePay onlinePayService = null;
                        // Only ALLIN, SAOMIAO and UM get a query service; records on any other
                        // platform are left untouched.
                        if (item.PayPlatform == (int)BarcodePayType.ALLIN)
                        {
                            onlinePayService = OnlinePayFactory.CreatOnlinePay(BarcodePayType.ALLIN, item.MainTableId);
                        }
                        else if (item.PayPlatform == (int)BarcodePayType.SAOMIAO)
                        {
                            onlinePayService = OnlinePayFactory.CreatOnlinePay(BarcodePayType.SAOMIAO, item.MainTableId);
                        }
                        else if (item.PayPlatform == (int)BarcodePayType.UM)
                        {
                            onlinePayService = OnlinePayFactory.CreatOnlinePay(BarcodePayType.UM, item.MainTableId);
                        }
                        if (onlinePayService != null)
                        {
                            // Each record has its own catch, so one failing query does not stop
                            // the rest of the list.
                            try
                            {
                                var result = onlinePayService.QueryOnlinePay(item);
                                bool needUpdate = false;
                                // Success stores the platform's transaction id; Closed and
                                // NotSupport change nothing; any other status becomes ForceSuccess
                                // once the record is at least an hour old. Example: created 10:00
                                // and still pending at 11:02 (1.03 hours) gives ForceSuccess; at
                                // 10:45 it is left for a later run.
                                if (result.Status == OnlinePayResultStatus.Success)
                                {
                                    item.CheckStatus = BarcodePayCheckStatus.Success; //支付成功
                                    item.TradeOrderNo = result.TransactionId;
                                    needUpdate = true;
                                }
                                else if (result.Status == OnlinePayResultStatus.Closed || result.Status == OnlinePayResultStatus.NotSupport)
                                {
                                    //已经关闭或不支持的
                                }
                                else
                                {
                                    //超过1小时还未处理默认成功
                                    if ((RMSDateTime.Now - item.CreatedOn).TotalHours >= 1)
                                    {
                                        item.CheckStatus = BarcodePayCheckStatus.ForceSuccess; //强制成功
                                        needUpdate = true;
                                    }
                                }
                                if (needUpdate)
                                {
                                    // Only CheckStatus and TradeOrderNo are written, and a
                                    // ForceSuccess record keeps its earlier TradeOrderNo.
                                    ConsumptionOnlinePayBiz.Instance.Update(item, "CheckStatus,TradeOrderNo");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("获取支付结果错误", ex);
                            }
                        }
                    }

                    // After the list is handled, the OnlinePay business state is set to "1" when
                    // CheckExsistsImportScanbarPay finds records and to "0" when it does not.
                    var exsistsImport = ConsumptionOnlinePayBiz.Instance.CheckExsistsImportScanbarPay();
                    //保存系统业务状态
                    SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.OnlinePay, exsistsImport ? "1" : "0");

                    LogUtil.Debug("检查支付异常完成");
                }
                catch (Exception ex)
                {
                    LogUtil.Error("处理支付错误！", ex);
                }
                finally
                {
                    _checkBarcodePayResultTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _checkBarcodePayResultTimer.Change(0, interval);
        }



        System.Threading.Timer _takeoutBusinessTimer;
        /// <summary>
        /// 启动自动接单任务
        /// </summary>
        private void StartTakeoutBusiness()
        {  
            // Stays at 60 seconds if reading GetTakeoutBusinessInterval throws.
            int sleepTime = 60000;
            try
            {
                sleepTime = SystemConfig.GetTakeoutBusinessInterval();
            }
            catch
            {

            }
            // The three steps each have their own try, so one failure does not skip the others and
            // the re-arm at the end is reached.
            _takeoutBusinessTimer = new System.Threading.Timer((_) =>
            {
                _takeoutBusinessTimer.Change(Timeout.Infinite, Timeout.Infinite);
                //处理自动接单，自动结算
                try
                {
                    MqttBusinessHandler.SetThreadServiceContextUser();
                    // Auto-accept runs only with MQTT off; auto-settle and voice clean-up run in
                    // either case.
                    if (!MqttBusinessHandler.UseMqtt)
                    {
                        Services.TakeOutOrder.AutoAccept();
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("自动执行外卖业务异常！", ex);
                }
                try
                {
                    Services.TakeOutOrder.AutoSettle();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("自动执行外卖业务异常！", ex);
                }
                //清理声音提醒数据
                try
                {
                    VoiceMessageBiz.Instance.AutoClear();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("清理声音提醒数据错误！", ex);
                }
                _takeoutBusinessTimer.Change(sleepTime, sleepTime);
            }, null, Timeout.Infinite, sleepTime);
            _takeoutBusinessTimer.Change(0, sleepTime);
        }
        /// <summary>
        /// 微信业务守护线程
        /// </summary>
        private void StartWxDeamonBusiness()
        {
            try
            {
                // The worker thread is started first, then this thread checks on it every 2
                // seconds.
                _wxBusinessThread = new Thread(new ThreadStart(StartWxBusiness));
                _wxBusinessThread.IsBackground = true;
                _wxBusinessThread.Start();
            }
            catch (Exception ex)
            {
                LogUtil.Error("启动微信业务线程错误", ex);
            }
            while (true)
            {
                // Once MQTT is in use this supervisor ends, while the worker goes on with its own
                // MQTT branch.
                try
                {
                    //守护
                    if(MqttBusinessHandler.UseMqtt)
                    {
                        break;
                    }
                    // MinValue means the worker has not yet reached its polling step, so there is
                    // nothing to judge.
                    if (_lastAccessWxBusinessTime != DateTime.MinValue)
                    {
                        // Example: last access at 12:00:00 and now 12:01:45 gives 105 seconds,
                        // over 100, so the worker is aborted and a new one started.
                        if ((RMSDateTime.Now - _lastAccessWxBusinessTime).TotalSeconds > 100)
                        {
                            try
                            {
                                // On .NET Framework, Abort raises ThreadAbortException inside
                                // StartWxBusiness, whose catch ends the loop.
                                _wxBusinessThread.Abort();
                                _wxBusinessThread = null;
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("结束微信业务线程", ex);
                            }
                            try
                            {
                                // The timestamp is reset before the new worker starts, so it gets
                                // a full 100 seconds before it can be judged stalled.
                                _lastAccessWxBusinessTime = RMSDateTime.Now;
                                Thread.Sleep(2000);
                                _wxBusinessThread = new Thread(new ThreadStart(StartWxBusiness));
                                _wxBusinessThread.IsBackground = true;
                                _wxBusinessThread.Start();
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("启动微信业务线程错误", ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("守护微信业务错误", ex);
                }
                finally
                {
                    Thread.Sleep(2000);
                }
            }
        }
        /// <summary>
        /// 启动微信业务守护线程
        /// </summary>
        public void StartWxBusiness()
        {
            int sleepTime = 2000;
            //创建上下文用于构造日志内容
            MqttBusinessHandler.SetThreadServiceContextUser();
            bool wxOpenJudge = false;
            while (true)
            {
                try
                {
                    // With MQTT on, only the pay-result check runs, every 4 seconds; continue
                    // skips the sleep at the end of the loop.
                    if(MqttBusinessHandler.UseMqtt)
                    {
                        Thread.Sleep(4000);
                        ROMWeiXinService.Instance.ExistsWXPayResult();
                        continue;
                    }
                    //先判断是否拉取微信支付订单
                    try
                    {
                        // IsWxOpen is asked until it first returns true and never again after
                        // that. The Wxopen state gets "0" while it is closed and is cleared once
                        // it opens; while closed the loop waits 30 minutes before asking again,
                        // and an exception while asking waits 10 minutes.
                        if (!wxOpenJudge)
                        { 
                            wxOpenJudge = ROMService.IsWxOpen;
                            //将是否开启微信业务保存数据库
                            SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.Wxopen, !wxOpenJudge ? "0" : "");
                            
                            if (!wxOpenJudge)
                            {
                                //如果微信正常未授权,30分钟拉取一次
                                Thread.Sleep(1000*60*30);
                                continue;
                            }
                        }
                    }
                    catch
                    {
                        Thread.Sleep(1000 * 60 * 10);
                        continue;
                    }
                    if (wxOpenJudge)
                    {
                        // The supervisor watches this timestamp; a poll that runs more than 100
                        // seconds past it gets the thread restarted.
                        _lastAccessWxBusinessTime = RMSDateTime.Now;
                        BusinessService.Instance.StartWXBusinesss(false);//轮询微信订单
                        ROMWeiXinService.Instance.ExistsWXPayResult();//查询微信订单
                    }
                    else
                    {
                        LogUtil.Info("微信扫描【未开启】");
                        Thread.Sleep(1000 * 60 * 10);
                    }
                }
                catch (Exception ex)
                {
                    DbUtil.ClearPools(ex);
                    LogUtil.Error("获取微信业务出错", ex);
                    DbUtil.ClearPools(ex);
                    Thread.Sleep(2000);
                    // An abort from the supervisor ends the loop; other errors are retried after 2
                    // seconds plus the normal 2-second wait.
                    if (ex is ThreadAbortException)
                    {
                        break;
                    }
                }
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Starts at 0, so the first book-and-takeout tick reads shop info to pick a mode.
        /// </summary>
        int downLoadOnlineOrderCount = 0;//在线订单下载次数
        System.Threading.Timer _logLevelTimer;
        /// <summary>
        /// 设置日志级别
        /// </summary>
        private void SetLogLevel()
        {
            int interval = 30 * 60 * 1000; //每半个钟读取一次
            _logLevelTimer = new System.Threading.Timer((_) =>
            {
                _logLevelTimer.Change(Timeout.Infinite, Timeout.Infinite);
                //尝试从总部获取配置
                try
                {
                    // HQ config is fetched before the local log settings are read; a failure there
                    // does not stop them from being applied.
                    ROMService.Instance.InitHQConfig();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("从线上获取配置出错！", ex);
                }

                try
                {
                    // When openApiDebugLog is "1", the first log flag is forced on whatever
                    // APILogLevel says; the other two flags come from APILogLevel either way.
                    Tuple<bool, bool, bool> logLevel = new APISettingKeyValueCollect().GetLogLevel("APILogLevel");
                    //调试模式优先
                    if (ConfigurationManager.AppSettings["openApiDebugLog"] == "1")
                    {
                        LogUtil.ReloadLogConfig(true, logLevel.Item2, logLevel.Item3);
                    }
                    else
                    {
                        LogUtil.ReloadLogConfig(logLevel.Item1, logLevel.Item2, logLevel.Item3);
                    }
                    // Log-file clean-up is started again on every tick with the current retention
                    // days.
                    LogUtil.StartDeleteLogFiles(new SystemKeyValueCollect().GetLogFilesReserveDay());

                }
                catch (Exception ex)
                {
                    LogUtil.Error("设置日志级别失败！", ex);
                }
                finally
                {
                    _logLevelTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _logLevelTimer.Change(0, interval);
        }

        /// <summary>
        /// 发现服务
        /// </summary>
        private void StartDiscoveryService()
        {
            // Tries ports 5670 to 5679 in order and listens on the first one not in use; a port
            // whose listener throws is logged and the next is tried, and if all ten are busy no
            // listener starts.
            Task.Factory.StartNew(() =>
            {
                //尝试5670-5680端口
                for (int port = 5670; port < 5680; port++)
                {
                    try
                    {
                        if (!ServerHostService.PortInUse(port))
                        {
                            udpListener.StartListener(port);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("监听广播失败", ex);
                    }
                }
            });
        }

        /// <summary>
        /// 检测网络状态
        /// </summary>
        System.Threading.Timer _netCheckTimer;
        /// <summary>
        /// 检测网络状态任务
        /// </summary>
        private void StartCheckNetStatusTask()
        {
            int interval = 8 * 1000; //8秒钟
            _netCheckTimer = new System.Threading.Timer((_) =>
            {
                _netCheckTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    // Both checks run in one tick, true first, and an exception in the first skips
                    // the second.
                    NetStatusService.CheckNetStatus(true);
                    NetStatusService.CheckNetStatus(false);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("检测网络出错！", ex);
                }
                finally
                {
                    _netCheckTimer.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _netCheckTimer.Change(0, interval);
        }


        System.Threading.Timer _updateMessageQueueTimer;
        /// <summary>
        /// 启动消息处理任务
        /// </summary>
        private void StartUpdateMessageQueue()
        {
            // Every 30 seconds, with the first run immediate.
            _updateMessageQueueTimer = new System.Threading.Timer((_) =>
            {
                _updateMessageQueueTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    UploadMessageQueueService.DisposeMessageQueue();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("处理发送通知出错", ex);
                }
                finally
                {
                    _updateMessageQueueTimer.Change(30000, 30000);
                }
            }, null, Timeout.Infinite, 30000);
            _updateMessageQueueTimer.Change(0, 30000);
        }

        /// <summary>
        /// 入库后补充估清商品
        /// </summary>
        private void StartIntoStockIsSupplyDishNumber()
        {
            try
            {
                // The context user is set once because the whole loop runs on this one thread;
                // each failed pass is logged and retried 30 seconds later.
                MqttBusinessHandler.SetThreadServiceContextUser();
                while (true)
                {
                    try
                    {
                        DataSyncService.IntoStockIsSupplyDishNumber();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("入库后补充估清商品轮询处理：", ex);
                    }
                    Thread.Sleep(30 * 1000);

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("入库后补充估清商品轮询终止：", ex);

            }
        }

        /// <summary>
        /// 解决异步http请求的第一次请求阻塞info 页面1分钟的问题
        /// </summary>
        /// <returns></returns>
        public void CallWebApiFirst()
        {
          
            // Requests the root URL on the local Web API port once; the result is not used, the
            // request only gets the server through its first call.
            var uploadResult=DALLALIN.RMS.Infrastructure.Util.HttpRequestUtility.Instance.GetUrl(string.Format("http://localhost:{0}", this.GetWebAPIPort()));

        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void Stop()
        {
            LogUtil.Info("停止服务：udpListener");
          
            //停止服务
            StopDataSyncTimer();
            // The UDP listener is stopped after the data-sync timers, and a ThreadAbortException
            // from it is ignored.
            try
            {
                udpListener.StopService();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
            }
            LogUtil.Info("停止服务完成：udpListener");


            LogUtil.Info("停止服务：_RMSHost");
            // Waits while a backup runs, at most 41 sleeps of 50 ms (about 2 seconds), then
            // returns whether or not it finished.
            int i = 0;
            while (SystemBiz.Instance.IsBaking)
            {
                Thread.Sleep(50);
                i++;
                if (i > 40)
                    break;
            }
        }
        #region 启动HttpServer
        /// <summary>
        /// 启动HttpServer
        /// </summary>
        private async void StartHttpServer()
        {
            try
            {
                //使用高性能得秒表来计算绑定端口所花得时间。
                Stopwatch sw = new Stopwatch();
                // The stopwatch covers only configuration and Open.
                sw.Start();
                HttpSelfHostConfiguration config = new HttpSelfHostConfiguration(string.Format("http://localhost:{0}", this.GetWebAPIPort()));
                // Routes are matched in the order added, so a path of three or four segments fits
                // this app_sign route first, even one starting with mpos; other shapes fall to the
                // later routes, and an empty path gets Base/index from the last one.
                config.Routes.MapHttpRoute("WebAPI", "{app_sign}/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
                config.Routes.MapHttpRoute("MPOS", "mpos/{*pathInfo}");
                config.Routes.MapHttpRoute("API Default", "{controller}/{action}/{id}", new { controller = "Base", action = "index", id = RouteParameter.Optional });
                // int.MaxValue lifts the message size limit, and Buffered mode reads each request
                // body fully into memory.
                config.MaxReceivedMessageSize = int.MaxValue;
                //文件流
                config.TransferMode = TransferMode.Buffered;

                // Controller selection goes through AppSignHttpControllerSelector, built over this
                // same config.
                config.Services.Replace(typeof(IHttpControllerSelector), new AppSignHttpControllerSelector(config));
                
                ConfigureApi(config);
                // The listener uses the same port as the base address above.
                _server = new HttpListenerServer(config, this.GetWebAPIPort());
                _server.Open();
                sw.Stop();
                LogUtil.Info("启动HttpServer 耗时:" + sw.ElapsedMilliseconds.ToString()+"毫秒");

                // Half a second after opening, CallWebApiFirst starts on a pool thread through
                // BeginInvoke, and its result is never collected.
                await Task.Delay(500);
                 new AsyncCallWebApi(CallWebApiFirst).BeginInvoke(null, null);  
            }
            catch (Exception ex)
            {
                LogUtil.Error("启动http服务时报错：" + ex.Message,ex);
            }

        }

        /// <summary>
        /// WebApi全局配置
        /// </summary>
        /// <param name="config"></param>
        public static void ConfigureApi(HttpConfiguration config)
        {
            //*******全局默认JSON格式化器特殊时间处理***************//
            var formatter = new NewtonsoftJsonMediaTypeFormatter();
            // Dates are written as yyyy-MM-dd HH:mm:ss and long values pass through
            // LongJsonConverter; the content negotiator is then replaced with a
            // JsonContentNegotiator built on this formatter.
            var json = formatter.SerializerSettings;
            var timeCon = new IsoDateTimeConverter();
            timeCon.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            json.Converters.Add(timeCon);
            json.Converters.Add(new LongJsonConverter());
            config.Services.Replace(typeof(IContentNegotiator), new JsonContentNegotiator(formatter));
        }

        /// <summary>
        /// 获取WebAPI端口
        /// </summary>
        /// <returns></returns>
        int GetWebAPIPort()
        {
            // Read from ServerHostService on each call.
            return DALLALIN.RMS.Services.ServerHostService.GetWebAPIPort();
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 将服务器IP存储到数据库
        /// </summary>
        private void SetServiceIPToDataBase()
        {
            try
            {
                 // A failure is logged and does not stop startup.
                 DALLALIN.RMS.Services.ServerHostService.SetServiceIPToDataBase();
            }
            catch (Exception ex)
            {
                LogUtil.Error("写入服务器IP失败！", ex);
            }
        }
        #endregion 静态方法

        #region 同步数据
        /// <summary>
        /// 获取API URL
        /// </summary>
        public string RomServerUrl
        {
            get
            {
                // Read on each access, so a changed ApiUrl is used by the next sync run.
                return ROMBaseDataProxy.Instance.ApiUrl;
            }
        }

        /// <summary>
        /// These timers use AutoReset false and restart themselves at the end of each Elapsed
        /// handler, so a run does not overlap the next.
        /// </summary>
        System.Timers.Timer _dataSyncUploadTimer;
        System.Timers.Timer _dataSyncDownloadTimer;
        System.Timers.Timer _dataSyncClearDownloadTimer;
        /// <summary>
        /// Clear-download period in ms: 480000 is 8 minutes.
        /// </summary>
        public int _dataSyncClearDownloadInterval = 480000;
        /// <summary>
        /// Shared by the upload and clean-up handlers and the book-and-takeout poller.
        /// </summary>
        DataSyncService _dataSyncService = new DataSyncService();

        /// <summary>
        /// 初始化定时器开启同步
        /// </summary>
        private void InitDataSyncTimerAndStart()
        {
            // The configured intervals are in seconds and turned into ms, e.g. 30 becomes 30000.
            DataSyncService.UploadPerDataCount = SystemConfig.GetUploadPerDataCount();
            _dataSyncDownloadInterval = SystemConfig.GetDownloadTimerInterval() * 1000;
            _dataSyncUploadInterval = SystemConfig.GetUploadTimerInterval() * 1000;

            // System.Timers.Timer rejects an Interval that is zero, negative or above
            // Int32.MaxValue, so such values fall back to 20000 ms; a configured 0 gives 20
            // seconds.
            if (_dataSyncDownloadInterval <= 0 || _dataSyncDownloadInterval > Int32.MaxValue)
            {
                _dataSyncDownloadInterval = 20000;
            }
            if (_dataSyncUploadInterval <= 0 || _dataSyncUploadInterval > Int32.MaxValue)
            {
                _dataSyncUploadInterval = 20000;
            }
            // The null checks let this method run again without attaching the handlers twice; a
            // second call only re-enables the timers.
            if (_dataSyncDownloadTimer == null)
            {
                _dataSyncDownloadTimer = new System.Timers.Timer();
                _dataSyncDownloadTimer.AutoReset = false;
                _dataSyncDownloadTimer.Interval = _dataSyncDownloadInterval;
                _dataSyncDownloadTimer.Elapsed += new System.Timers.ElapsedEventHandler(_dataSyncDownloadTimer_Elapsed);
            }

            _dataSyncDownloadTimer.Enabled = true;

            if (_dataSyncUploadTimer == null)
            {
                _dataSyncUploadTimer = new System.Timers.Timer();
                _dataSyncUploadTimer.AutoReset = false;
                _dataSyncUploadTimer.Interval = _dataSyncUploadInterval;
                _dataSyncUploadTimer.Elapsed += new System.Timers.ElapsedEventHandler(_dataSyncUploadTimer_Elapsed);
            }

            _dataSyncUploadTimer.Enabled = true;

            if (_dataSyncClearDownloadTimer == null)
            {
                _dataSyncClearDownloadTimer = new System.Timers.Timer();
                _dataSyncClearDownloadTimer.AutoReset = false;
                _dataSyncClearDownloadTimer.Interval = _dataSyncClearDownloadInterval;
                _dataSyncClearDownloadTimer.Elapsed += new System.Timers.ElapsedEventHandler(_dataSyncClearDownloadTimer_Elapsed);
            }

            _dataSyncClearDownloadTimer.Enabled = true;
        }

        private void _dataSyncClearDownloadTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Both clean-ups run on every tick, each in its own try, and the timer is restarted
            // afterwards.
            try
            {
                //清理下载数据
                _dataSyncService.CleanDownloadData(24);
            }
            catch (Exception err)
            {
                LogUtil.Error("清理下载数据时出错", err);
            }
            try
            {
                _dataSyncService.CleanUploadDataDelete();
            }
            catch (Exception err)
            {
                LogUtil.Error("清理物理删除表的数据出错", err);
            }
            _dataSyncClearDownloadTimer.Start();
        }

        private void _dataSyncUploadTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Consumption data goes up before single-table data; a failure in either is logged and
            // the other still runs.
            try
            {
                _dataSyncService.UploadConsumptionData(RomServerUrl);
            }
            catch (Evt.Framework.Common.BusinessException exp)
            {
                LogUtil.Error("上传消费数据出错", exp);
            }
            catch (Exception exp)
            {
                LogUtil.Error("在处理上传消费数据的时候发生异常", exp);
            }

            try
            {
                _dataSyncService.UploadSingleTableData(RomServerUrl);
            }
            catch (Evt.Framework.Common.BusinessException exp)
            {
                LogUtil.Error("上传单个表数据出错", exp);
            }
            catch (Exception exp)
            {
                LogUtil.Error("在处理上传单个表数据的时候发生异常", exp);
            }
            _dataSyncUploadTimer.Start();
        }

        private void _dataSyncDownloadTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //处理下载菜品图片
            try
            {
                // This handler's only work is FileBiz.DownLoadAllDishImage(null).
                FileBiz.Instance.DownLoadAllDishImage(null);
            }
            catch (Exception exp)
            {
                LogUtil.Error("在处理下载图片的时候发生异常", exp);
            }
            _dataSyncDownloadTimer.Start();
        }
        #endregion

        /// <summary>
        /// Kept as double to match Timer.Interval.
        /// </summary>
        double _dataSyncDownloadInterval;
        double _dataSyncUploadInterval;

        private void StopDataSyncTimer()
        {
            // Only the download and upload timers are disabled here.
            if (_dataSyncDownloadTimer != null)
            {
                _dataSyncDownloadTimer.Enabled = false;
            }

            if (_dataSyncUploadTimer != null)
            {
                _dataSyncUploadTimer.Enabled = false;
            }
        }

        System.Threading.Timer _syncConsumptionTimer;

        private void StartSyncConsumptionData()
        {
            try
            {
                // If reading the batch size throws, UploadPerDataCount keeps its earlier value.
                DataSyncService.UploadPerDataCount = SystemConfig.GetUploadPerDataCount();
            }
            catch
            {

            }
            // Runs every second, first run immediate, uploading consumption data for the current
            // business date.
            int sleepTime = 1000;
            _syncConsumptionTimer = new System.Threading.Timer((_) =>
            {
                _syncConsumptionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    //同步营业日数据
                    _dataSyncService.UploadConsumptionDataForCurrentBusinessDate();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("同步消费数据出错！", ex);
                }
                finally
                {
                    _syncConsumptionTimer.Change(sleepTime, sleepTime);
                }
            }, null, Timeout.Infinite, sleepTime);
            _syncConsumptionTimer.Change(0, sleepTime);
        }

        /// <summary>
        /// Called once by the startup task; it only starts the consumption timer.
        /// </summary>
        void StartDeamonSyncConsumptinData()
        {
            StartSyncConsumptionData();
        }

        System.Threading.Timer _timerBusinessTimer;
        /// <summary>
        /// 0 means refunds are fetched on this tick; after a fetch it is set to 100 and counts down
        /// one per tick, so refunds are fetched once every 101 ticks.
        /// </summary>
        int syncOnlineRefundTradeCount = 0;//同步退款交易次数控制变量
        /// <summary>
        /// 启动定时执行的业务
        /// </summary>
        private void StartTimerBusiness()
        {
            // Stays at 20 seconds if reading GetDownloadOnlineOrderInterval throws.
            int sleepTime = 20000;
            try
            {
                sleepTime = SystemConfig.GetDownloadOnlineOrderInterval();
            }
            catch
            {

            }
            // Captured by the callback, so the report table is created at most once per call of
            // this method; if creation throws it stays false and is tried again next tick.
            bool hasCreatedPayTradeTable = false;
            
            _timerBusinessTimer = new System.Threading.Timer((_) =>
            {
                _timerBusinessTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    // MT orders needing settlement data are fetched, their settlement rows saved,
                    // then each order's income is recalculated in its own transaction so one
                    // failing order does not undo the others.
                    var orderIdList= TakeoutDeliveryBiz.Instance.GetMTNeedSettmentId();

                    if (orderIdList.Count > 0)
                    {
                       var mtList= ROMMtTakeoutProxy.Instance.DownLoadMeituanSettleData(orderIdList);
                        MeituanSettlementBiz.Instance.Create(mtList);
                        foreach (var item in mtList)
                        {
                            try
                            {
                                DbUtil.DataManager.BeginTransaction();
                                LogUtil.Debug("更新美团的营收/非营收");
                                //更新消费账单参与营收状态
                                var payment = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(x => x.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay&&x.ThirdPaymentType==(int)ThirdPaymentType.MTTakeoutPay);
                             
                                // When GetByThirdId finds no mapping the id is 0, and only the
                                // order check and the commit run.
                                var consumptionId = TakeoutDeliveryBiz.Instance.GetByThirdId(3,item.OrderId)?.RmsOrderId ?? 0;
                                // The MT order row is read for update inside the transaction; a
                                // missing or cancelled order is rolled back and skipped.
                                var mtOrder=MtTakeoutOrderBiz.Instance.GetByMtOrderIdForUpdate(long.Parse(item.OrderId));
                                if(mtOrder==null||mtOrder.OrderStatus==(int)TakeoutOrderStatus.Cancelled)
                                {
                                    LogUtil.Debug($"更新美团的营收/非营收,订单[{item.OrderId}]不存在或已退单，不需要更新");
                                    DbUtil.DataManager.RollbackTransaction();
                                    continue;
                                }
                                
                                if (consumptionId > 0)
                                {
                                    //计算营收金额
                                    var settle = new Services.ConsumptionSettle(consumptionId);
                                    // Income follows the MT pay pattern's PaymentProperty:
                                    // CommissionSettlement takes SettleAmount, NormalSettlement
                                    // the absolute NeedPayAmount, FreeOfSettlement zero, and any
                                    // other property leaves SaleIncome as loaded. Example:
                                    // NeedPayAmount -58 under NormalSettlement gives 58.
                                    if(payment.PaymentProperty==(int)PaymentPropertyEnum.CommissionSettlement)
                                    {
                                        settle.Consumption.SaleIncome = item.SettleAmount;
                                    }
                                    else if(payment.PaymentProperty==(int)PaymentPropertyEnum.NormalSettlement)
                                    {
                                        settle.Consumption.SaleIncome = Math.Abs(settle.Consumption.NeedPayAmount);
                                    }
                                    else if(payment.PaymentProperty==(int)PaymentPropertyEnum.FreeOfSettlement)
                                    {
                                        settle.Consumption.SaleIncome = 0;
                                    }
                                    LogUtil.Debug($"更新美团的营收/非营收，营收模式:{payment.PaymentProperty},订单营收金额:{settle.Consumption.SaleIncome}");
                                    // Dish-level income is recalculated from the new total before
                                    // the consumption is saved.
                                    settle.CalcDishSaleIncome(settle.Consumption);
                                    ConsumptionBiz.Instance.UpdateConsumption(settle.Consumption);


                                    if (settle.ConsumptionPayments != null && settle.ConsumptionPayments.Count > 0)
                                    {
                                        settle.ConsumptionPayments.ForEach(pay =>
                                        {

                                            // Each payment gets the order income with the sign of
                                            // its current SaleIncome: with order income 35.5, a
                                            // payment at -10 becomes -35.5 and one at 0 or above
                                            // becomes 35.5.
                                            if (pay.SaleIncome>=0)
                                            {
                                                pay.SaleIncome = settle.Consumption.SaleIncome;
                                            }
                                            else
                                            {
                                                pay.SaleIncome = settle.Consumption.SaleIncome*-1;
                                            }

                                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(pay);
                                            LogUtil.Debug($"更新美团营收金额,{pay.PaymentId},更新营收金额:{pay.SaleIncome}");
   
                                        });
                                    }
                                 
                                }
                                // The commit also runs when no consumption id was found.
                                DbUtil.DataManager.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error($"美团订单计算营收金额error", ex);
                                DbUtil.DataManager.RollbackTransaction();

                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("下载美团对账错误", ex);
                }
                #region 下载交易数据
                // With EnableOnlinePayLog on, payment details for the ids returned by
                // GetSyncOnlineTradePayIds are downloaded and each is logged as a non-refund trade
                // awaiting upload.
                if (ShopConfig.Instance.EnableOnlinePayLog)
                {
                    try
                    {
                        var ids = OnlineOrderMappingBiz.Instance.GetSyncOnlineTradePayIds(30);
                        if (ids.Count > 0)
                        {
                            // The map's values are sent to the server, and its keys are marked as
                            // downloaded afterwards.
                            var list = ROMWeiXinProxy.Instance.GetOnlinePaymentInfo(ids.Values.ToList());
                            foreach (var item in list)
                            {
                                OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo()
                                {
                                    created_by = 0,
                                    created_on = RMSDateTime.Now,
                                    is_refund = 0,
                                    order_no = item.order_no,
                                    pay_platform = 2,//线上支付
                                    pay_trade_no = item.pay_trade_no,
                                    pay_type = item.pay_type,
                                    refund_pay_trade_no = string.Empty,
                                    shop_code = ShopConfig.Instance.ShopCode,
                                    status_code = 1,
                                    sync_status = SyncUploadStatus.NotUploaded,
                                    trade_amount = item.trade_amount,
                                    trade_time = item.trade_time
                                });
                            }
                            // Reached only after every record was created; an exception earlier
                            // leaves the mappings unmarked for the next tick.
                            OnlineOrderMappingBiz.Instance.UpdateOnlinePaymentDownLoadStatus(ids.Keys.ToList());
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("下载交易数据错误", ex);
                    }
                }
                #endregion

                #region 下载交易退款数据
                if (ShopConfig.Instance.EnableOnlinePayLog)
                {
                    // Refunds are fetched without ids; the reset to 100 sits in finally, so a
                    // failed fetch also waits the full countdown, about 34 minutes at the
                    // 20-second default.
                    if (syncOnlineRefundTradeCount == 0)
                    {
                        try
                        {
                            var list = ROMWeiXinProxy.Instance.GetOnlinePaymentRefundInfo();
                            foreach (var item in list)
                            {
                                OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo()
                                {
                                    created_by = 0,
                                    created_on = RMSDateTime.Now,
                                    is_refund = 1,
                                    order_no = item.order_no,
                                    pay_platform = 2,//线上支付
                                    pay_trade_no = item.pay_trade_no,
                                    pay_type = item.pay_type,
                                    refund_pay_trade_no = item.refund_pay_trade_no,
                                    shop_code = ShopConfig.Instance.ShopCode,
                                    status_code = 1,
                                    sync_status = SyncUploadStatus.NotUploaded,
                                    trade_amount = item.trade_amount,
                                    trade_time = item.trade_time
                                });
                            }
                           

                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("同步交易退款错误", ex);
                        }
                        finally
                        {
                            syncOnlineRefundTradeCount = 100;
                        }
                    }
                    else
                    {
                        syncOnlineRefundTradeCount--;
                    }
                }
                #endregion

                #region 同步交易数据
                if (ShopConfig.Instance.EnableOnlinePayLog)
                {
                    try
                    {
                        // Copies unsynced trade logs to the MySQL database named by
                        // PayTransferDataBase; with no connection string this step does nothing.
                        string rptDbConnection = ConfigurationManager.AppSettings["PayTransferDataBase"] ?? "";
                        if (!string.IsNullOrWhiteSpace(rptDbConnection))
                        {
                            string createTableSql = string.Empty;
                            // CREATE TABLE IF NOT EXISTS also makes the first run after a restart
                            // harmless when the table already exists.
                            if (!hasCreatedPayTradeTable)
                            {
                                createTableSql = @"
    CREATE TABLE IF NOT EXISTS `online_pay_trade_data` (
      `trade_log_id` INT(10) UNSIGNED NOT NULL COMMENT '主键ID',
      `shop_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '店铺编号',
      `order_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '第三方订单号',
      `pay_trade_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '支付平台流水号',
      `trade_time` DATETIME DEFAULT NULL COMMENT '支付时间',
      `pay_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '支付类型，1-支付宝，2-微信',
      `created_by` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
      `trade_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '交易金额',
      `pay_platform` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '支付渠道，1-线下扫码支付，2-扫码点餐支付，3-线下充值支付',
      `is_refund` TINYINT(4) NOT NULL DEFAULT '10' COMMENT '是否为退款，1-是',
      `refund_pay_trade_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '退款对应的单号',
      `sync_status` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
      `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
      `status_code` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
      PRIMARY KEY (`trade_log_id`,shop_code),
      KEY `idx_sync_status` (`sync_status`),
      KEY `idx_pay_trade_no`(pay_trade_no)
    ) ENGINE=INNODB AUTO_INCREMENT=1 DEFAULT CHARSET=utf8 COMMENT='在线支付记录表,对账专用';";
                                MySql.Data.MySqlClient.MySqlHelper.ExecuteNonQuery(rptDbConnection,createTableSql);
                                hasCreatedPayTradeTable = true;
                            }
                            var logList=OnlinePayTradeLogBiz.Instance.FindSyncData();
                            StringBuilder replaceSql = new StringBuilder();
                            var parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
                            int rowIndex = 0;
                            foreach(var item in logList)
                            {
                                // Every row adds one REPLACE to a single command, so each row's
                                // parameters carry its index to stay distinct: row 0 uses
                                // @trade_log_id0, row 1 @trade_log_id1. REPLACE overwrites a row
                                // with the same (trade_log_id, shop_code) key, so sending a row
                                // twice does not duplicate it; sync_status and status_code are
                                // written as fixed '0' and '1'.
                                replaceSql.Append($@"
REPLACE INTO `online_pay_trade_data` (`trade_log_id`, `shop_code`, `order_no`, `pay_trade_no`, `trade_time`, `pay_type`, `created_by`, `trade_amount`, `pay_platform`, `is_refund`, `refund_pay_trade_no`, `sync_status`, `created_on`, `status_code`) 
VALUES (@trade_log_id{rowIndex}, @shop_code{rowIndex}, @order_no{rowIndex}, @pay_trade_no{rowIndex}, @trade_time{rowIndex}, @pay_type{rowIndex}, @created_by{rowIndex}, @trade_amount{rowIndex}, @pay_platform{rowIndex}, @is_refund{rowIndex}, @refund_pay_trade_no{rowIndex}, '0', @created_on{rowIndex}, '1');");
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@trade_log_id" + rowIndex, item.trade_log_id));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@shop_code" + rowIndex, item.shop_code));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@order_no" + rowIndex, item.order_no));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@pay_trade_no" + rowIndex, item.pay_trade_no));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@trade_time" + rowIndex, item.trade_time));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@pay_type" + rowIndex, item.pay_type));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@created_by" + rowIndex, item.created_by));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@trade_amount" + rowIndex, item.trade_amount));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@pay_platform" + rowIndex, item.pay_platform));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@is_refund" + rowIndex, item.is_refund));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@refund_pay_trade_no" + rowIndex, item.refund_pay_trade_no));
                                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@created_on" + rowIndex, item.created_on));
                                rowIndex++;
                            }
                            // An empty list builds no SQL and marks nothing.
                            if (replaceSql.Length > 0)
                            {
                                MySql.Data.MySqlClient.MySqlHelper.ExecuteNonQuery(rptDbConnection, replaceSql.ToString(), parameters.ToArray());
                                // Local rows are marked Uploaded only after the batch ran without
                                // throwing.
                                OnlinePayTradeLogBiz.Instance.UpdateSyncStatus(SyncUploadStatus.Uploaded, logList.Select(t => t.trade_log_id).ToList());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("同步交易数据错误！", ex);
                    }
                }
                #endregion

                #region 同步积分
                try
                {
                    // Score records returned by FindNeedSyncData(20) are uploaded when there are
                    // any.
                    var scoreList = ConsumptionScoreBiz.Instance.FindNeedSyncData(20);
                    if(scoreList.Count>0)
                    {
                        Services.RMSPayApiService.UploadMemberScore(scoreList);
                    }
                }
                catch(Exception ex)
                {
                    LogUtil.Error("同步积分错误", ex);
                }
              
                #endregion
                // Each step's work has its own catch, so a failed step does not keep this re-arm
                // from running.
                _timerBusinessTimer.Change(sleepTime, sleepTime);
            }, null, Timeout.Infinite, sleepTime);
            _timerBusinessTimer.Change(0, sleepTime);
        }



        System.Threading.Timer _downloadBaseTimer;

        /// <summary>
        /// 下载基础数据
        /// </summary>
        private void StartDownloadBaseData()
        {
            // Every 2 minutes, first run immediate, with a new DataSyncService on each tick.
            int interval = 120000;
            _downloadBaseTimer = new System.Threading.Timer((_) =>
            {
                _downloadBaseTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    var romUrl = ROMBaseDataProxy.Instance.ApiUrl;
                    var dataSyncService = new DataSyncService();
                    dataSyncService.DownloadBaseData(romUrl);
                    // Once MQTT is in use, the timer is disposed after a successful download and
                    // the null-conditional call in finally leaves it disarmed; a failed download
                    // keeps it polling.
                    if(MqttBusinessHandler.UseMqtt)
                    {
                        _downloadBaseTimer.Dispose();
                        _downloadBaseTimer = null;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("同步基础数据失败！", ex);
                }
                finally
                {
                    _downloadBaseTimer?.Change(interval, interval);
                }
            }, null, Timeout.Infinite, interval);
            _downloadBaseTimer.Change(0, interval);

        }

        private void StartZkongTagStatusPush()
        {
            // With no account or tags disabled, the method returns and nothing is pushed for the
            // rest of the run.
            var account = ZkongElectronicPriceTagService.Instance.GetAccount();
            if(account==null||!account.EnableTag)
            {
                LogUtil.Info("智控电子价签未开启");
                return;
            }
            LogUtil.Info("智控电子价签推送模块已运行");
            while(true)
            {
               try
                {
                    // Takes one tag per second; RemoveQueue is reached only after TagUpdate
                    // returns, so a failing update skips it.
                    var tag = ZkongThread.Instance.Pop();
                    if (tag != null)
                    {

                        ZkongElectronicPriceTagService.Instance.TagUpdate(tag.ConsumptionId, tag.TableIdList, tag.TagStatus);
                        ZkongThread.Instance.RemoveQueue(tag);
                    }
                   
                }
                catch(Exception ex)
                {
                    LogUtil.Error("智控电子价签推送error", ex);
                }
                Thread.Sleep(1000);
            }
        }

        System.Threading.Timer _wineStoreSendSmsAndAutoDaySettleTimer;
        /// <summary>
        /// 存酒短信提醒、自动日结
        /// </summary>
        private void WineStoreSendSmsAndAutoDaySettle()
        {
            // counter counts ticks, and each job runs on a multiple of it.
            Int64 counter = 0;
            int interval = 1000;
            _wineStoreSendSmsAndAutoDaySettleTimer = new System.Threading.Timer((_) =>
            {
                 // The wait goes back to 1 second on every tick; only a failed day settle raises
                 // it for the next wait.
                 interval = 1000;
                _wineStoreSendSmsAndAutoDaySettleTimer.Change(Timeout.Infinite, Timeout.Infinite);
                counter++;
                // Every 120th tick, about every 2 minutes at 1-second ticks, expiry reminders go
                // out. Only mobiles of 11 characters starting with "1" get an SMS, and a record is
                // marked only after the send reports success.
                if(counter%120==0)
                {
                    try
                    {
                        WineStoreBiz.Instance.WineStoreExpiredRemain().ForEach(x => {
                            if (string.IsNullOrWhiteSpace(x.Mobile) || x.Mobile.Length != 11 || !x.Mobile.StartsWith("1"))
                            {
                                return;
                            }
                            if(ROMStoreWineProxy.Instance.SendStoreWineExpiredRemindSms(x.CustomerName,x.Mobile,x.SaveNo,x.WineNum,x.CreatedOn,x.ExpiredTime))
                            {
                                //发送成功，更新为已发送
                                WineStoreBiz.Instance.UpdateExpiredRemindStatus(x.SaveId);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("存酒到期提醒短信error", ex);
                    }
                }
                // Every 2nd tick, pending store-wine SMS are sent.
                if (counter % 2 == 0)
                {
                   try
                   {
                       Services.PadApi.WineStoreSmsHandle.Send();
                   }
                   catch (Exception ex)
                   {
                       LogUtil.Error("存酒短信发送error", ex);
                   }
                }

                // Every 10th tick, auto day settle. Example: at counter 10 a failure whose message
                // contains the text checked below sets the next wait to 5 minutes, any other
                // failure to 5 seconds; either way the counter next reaches only 11, so the SMS
                // jobs wait too.
                if(counter%10==0)
                {
                    try
                    {
                        SetThreadServiceContextUser();
                        DaySettlementService.Instance.AutoDaySettle();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("自动日结错误！", ex);
                        if(ex.Message.Contains("由于MAC与上次不一致"))
                        {
                            interval = 5 * 60 * 1000;
                        }
                        else
                        {
                            interval = 5000;
                        }
                    }
                }
                _wineStoreSendSmsAndAutoDaySettleTimer.Change(interval, interval);

            }, null, Timeout.Infinite, interval);
            _wineStoreSendSmsAndAutoDaySettleTimer.Change(0, interval);
        }

        /// <summary>
        /// 太原市社区食堂数据上传
        /// </summary>
        private async Task CommunityCanteenDataUpload()
        {
            // When the setting is on, consumption is posted every 30 minutes, first at once, with
            // no end; when it is off the task completes at once.
            if (ConfigUtil.IsOpenCommunityCanteenDataUpload)
            {
                LogUtil.Debug("太原社区食堂数据上传，服务已经开启，准备开始上传数据");
                while (true)
                {
                    try
                    {
                        LogUtil.Debug("太原社区食堂数据上传，开始数据上传");
                        Services.ExternalSystems.TYSQYH.CYVERIAService.Instance.PostConsumption();
                        LogUtil.Debug("太原社区食堂数据上传，数据上传完成，等待下次上传");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("太原市社区食堂数据上传error", ex);
                    }
                    await Task.Delay(30 * 60 * 1000);
                }
            }
        }

        /// <summary>
        /// Static hash of the last uploaded cooking sale-out id set, shared by every host instance
        /// in the process.
        /// </summary>
        static string lastCookingSaleoutMd5 = string.Empty;
        System.Threading.Timer syncFixDataTimer;
        /// <summary>
        /// Back-off multiplier for the tick wait; set to 0 after a clean tick.
        /// </summary>
        private int syncFixDataErrorTimes = 1;
        /// <summary>
        /// 同步固定类型数据
        /// </summary>
        private void StartSyncFixData()
        {
            // This local DataSyncService shadows the class field for this job.
            DataSyncService _dataSyncService = new DataSyncService();
            int sleepTime = 2000;
            syncFixDataTimer = new System.Threading.Timer((_) =>
            {
                bool isError = false;
                syncFixDataTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    _dataSyncService.UploadDishSaleoutData();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传沽清数据错误！", ex);
                    syncFixDataErrorTimes++;
                    isError = true;
                }

                try
                {
                    var curSaleoutCookingIds = CookingSaleOutBiz.Instance.FindAllSaleoutCookingIds();
                    string curStr = string.Empty;
                    if (curSaleoutCookingIds != null && curSaleoutCookingIds.Count > 0)
                    {
                        // Ids are sorted before joining so the same set gives the same string and
                        // hash in any query order; the set is uploaded only when its hash differs
                        // from the last one stored.
                        curStr = string.Join(",", curSaleoutCookingIds.OrderBy(t => t));
                    }
                    var curMd5 = SecurityUtil.ConvertToMD5(curStr);
                    if (lastCookingSaleoutMd5 != curMd5)
                    {
                        ROMShopProxy.Instance.UploadCookingSaleoutData(curSaleoutCookingIds);
                        // The hash is stored only after the upload succeeds, so a failed upload is
                        // tried again next tick.
                        lastCookingSaleoutMd5 = curMd5;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传做法沽清数据错误！", ex);
                    syncFixDataErrorTimes++;
                    isError = true;
                }

                // Example: the multiplier starts at 1, so an error on the first tick makes it 2
                // and waits 4 seconds, another makes it 3 and waits 6; after a clean tick it is 0,
                // so the next error gives 1 and 2 seconds. Both uploads failing in one tick add 2.
                if (isError)
                {
                    syncFixDataTimer.Change(sleepTime * syncFixDataErrorTimes, sleepTime * syncFixDataErrorTimes);
                }
                else
                {
                    syncFixDataErrorTimes = 0;
                    syncFixDataTimer.Change(sleepTime, sleepTime);
                }
            }, null, Timeout.Infinite, sleepTime);
            syncFixDataTimer.Change(0, sleepTime);
        }
    }
}
