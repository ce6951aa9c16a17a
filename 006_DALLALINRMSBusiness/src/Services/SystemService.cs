/*
 * Gives each device and client type a worker id for the snowflake id generator, kept in the
 * snowflake_config table. Both claiming and releasing an id take a database lock inside a
 * transaction. The class also keeps the in-memory RMSDateTime clock in line with the database
 * clock through a loop that runs once a minute and starts only once. It writes shop registration
 * settings, finds the web API host by pinging the configured addresses, and registers this
 * terminal with the online shop API. After a successful bind it stores the returned terminal row
 * and, for Windows POS, the decompressed local configuration.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.Common;
using System.Net.NetworkInformation;
using BindTerminalRequestModel = DALLALIN.RMS.Models.ViewModels.Sys.BindTerminalRequestModel;
using System.Reflection;
using CompressUtil = DALLALIN.RMS.Common.CompressUtil;
using Newtonsoft.Json;
using SqlSugar;

using TerminalType = DALLALIN.RMS.BusinessLogicCommon.Enums.TerminalType;

namespace DALLALIN.RMS.Business.Services;

public class SystemService : BaseService
{
    /// <summary>
    /// InitSnowFlake refuses to run while the local clock reads earlier than this fixed minimum, so
    /// a clock set far back is caught before an id worker is set up.
    /// </summary>
    private static readonly DateTime MinDateTime = DateTime.Parse("2025-01-01");
    /// <summary>
    /// Pool of the worker ids that may be handed out. Table rows whose id is outside this set are
    /// never matched or reused by InitSnowFlake.
    /// </summary>
    private static readonly HashSet<int> SnowFlakeIdMapping = [];

    static SystemService()
    {
        // The upper bound is exclusive and the loop starts at 1, so the pool holds 1 through 998;
        // neither 0 nor 999 is included.
        for (var i = 1; i < 999; i++)
        {
            SnowFlakeIdMapping.Add(i);
        }
    }

    public SystemService()
    {
    }

    /// <summary>
    /// Picks a worker id in this order: the existing row for this device and client type, then the
    /// first pool id with no row, then the row with the oldest time_stamp. The chosen id is passed
    /// to SnowFlakeUtil.InitIdWorker and returned.
    /// </summary>
    public int InitSnowFlake(ClientType clientType, string deviceId)
    {
        if (RMSDateTime.Now < MinDateTime)
        {
            throw new MessageException("您的电脑时间不正确，请纠正！");
        }

        var workId = 0;
        var sn = deviceId;
        if (string.IsNullOrWhiteSpace(sn))
        {
            throw new MessageException("无法获取设备号");
        }

        var dal = new CommonBusiness();
        var db = dal.GetDb();
        // A transaction is opened only when the connection is not already inside one. Because of
        // the lock taken next, concurrent callers run this method one after another until the
        // commit.
        using var tran = db.CreateContext(db.Ado.IsNoTran());
        try
        {
            // The lock is taken before the table is read, so two devices cannot both see the same
            // id as free and claim it.
            LockBusiness.LockForSnowFlake(db);
            var list = dal.AdoGetDataTable("SELECT * FROM snowflake_config").AsEnumerable()
                .Select(p => new
                {
                    sn = p["device_sn"].ToString(),
                    workId = TryConvertUtil.ToInt(p["app_device_id"]),
                    appType = TryConvertUtil.ToInt(p["app_type"]),
                    lastUpdate = TryConvertUtil.ToDateTime(p["time_stamp"])
                }).ToList();
            // Counts rows per worker id. Every row of an id held more than once is deleted, which
            // frees that id. For example, two rows with id 5 are both removed, and 5 may then be
            // handed out by the loop below.
            var groups = list.GroupBy(p => p.workId).ToDictionary(p => p.Key, p => p.Count());
            foreach (var key in groups.Keys)
            {
                if (groups[key] > 1)
                {
                    dal.AdoExecuteNone($"DELETE FROM `snowflake_config` WHERE `app_device_id`='{key}'");
                    list.RemoveAll(p => p.workId == key);
                }
            }

            var has = false;
            // A match needs the same device, the same client type and an id inside the pool.
            var current = list.Find(p => p.sn == sn && p.appType == (int)clientType
                                                    && SnowFlakeIdMapping.Contains(p.workId));
            if (current != null)
            {
                // Refreshing time_stamp marks the id as recently used, so the oldest-row fallback
                // picks it last.
                dal.AdoExecuteNone($"UPDATE `snowflake_config` SET `time_stamp`=NOW() WHERE app_device_id={current.workId}");
                SnowFlakeUtil.InitIdWorker(current.workId);
                workId = current.workId;
                has = true;
            }
            else
            {
                // Walks the pool for the first id that no row uses.
                foreach (var index in SnowFlakeIdMapping)
                {
                    if (!list.Exists(p => p.workId == index))
                    {
                        // Any earlier row for this device and client type is deleted first, so a
                        // device keeps at most one id per client type.
                        db.Ado.ExecuteCommand($"DELETE FROM `snowflake_config` WHERE `device_sn`=@sn AND `app_type`='{(int)clientType}'", new SugarParameter("@sn", sn));
                        db.Ado.ExecuteCommand($"INSERT INTO `snowflake_config` (`app_type`, `device_sn`, `app_device_id`) VALUES('{(int)clientType}',@sn, '{index}')", new SugarParameter("@sn", sn));
                        SnowFlakeUtil.InitIdWorker(index);
                        workId = index;
                        has = true;
                        break;
                    }
                }

                if (!has)
                {
                    // With all 998 ids taken, the row with the oldest time_stamp is reassigned to
                    // this device; its previous owner then shares the id until it calls this
                    // method again.
                    current = list.OrderBy(p => p.lastUpdate).FirstOrDefault();
                    // If the oldest row's id is outside the pool, workId stays 0 and no worker is
                    // initialised, but has is still set and the transaction commits.
                    if (current != null && SnowFlakeIdMapping.Contains(current.workId))
                    {
                        db.Ado.ExecuteCommand($"UPDATE `snowflake_config` SET `device_sn`=@sn,`app_type`='{(int)clientType}' WHERE app_device_id={current.workId}", new SugarParameter("@sn", sn));
                        SnowFlakeUtil.InitIdWorker(current.workId);
                        workId = current.workId;
                    }

                    has = true;
                }
            }

            if (!has)
            {
                throw new MessageException("没有初始化ID算法");
            }

            tran.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("初始化ID法错误！", ex);
            throw;
        }

        return workId;
    }

    /// <summary>
    /// Deletes every row for this device and client type, which frees its id for other devices. It
    /// takes the same lock as InitSnowFlake.
    /// </summary>
    public async Task UnInitSnowFlake(ClientType clientType, string deviceId)
    {
        var sn = deviceId;
        if (string.IsNullOrWhiteSpace(sn))
        {
            throw new MessageException("无法获取设备号");
        }

        var dal = new CommonBusiness();
        var db = dal.GetDb();
        using var tran = db.CreateContext(db.Ado.IsNoTran());
        try
        {
            LockBusiness.LockForSnowFlake(db);
            await db.Ado.ExecuteCommandAsync($"DELETE FROM `snowflake_config` WHERE `app_type` = '{(int)clientType}' AND device_sn=@sn", new SugarParameter("@sn", sn)).ConfigureAwait(false);
            tran.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("删除化雪花算法错误！", ex);
            throw;
        }
    }

    public void SaveSystemConfig(SystemConfigInfo info)
    {
        ShopConfig.Instance.SaveSystemConfig(info);
    }

    private static bool hasStart = false;
    /// <summary>
    /// Loops forever, and the static hasStart flag makes every later call return at once. The first
    /// call's task never completes, so awaiting it blocks the caller for good.
    /// </summary>
    public static async Task StartSync()
    {
        if(hasStart) return;

        hasStart = true;

        var service = new SystemService();
        while (true)
        {
            try
            {
                // Errors are logged inside the loop so one failed database read does not stop
                // later checks. The delay of 60000 ms repeats the check once a minute.
                service.CheckAndSetInitDateTime();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化RMSDateTime时出错", ex);
            }

            await Task.Delay(60000);
        }
    }

    /// <summary>
    /// Writes each registration key as its own config entry, marks base data as not initialised and
    /// sets db_version to 1. Reset runs only after every key is written. A shop that is already
    /// registered gets a MessageException and nothing is written.
    /// </summary>
    public string SaveRegisterShopInfo(ShopVModel model)
    {
        if (!ShopConfig.Instance.IsRegistered)
        {
            SaveSystemConfig(new SystemConfigInfo { Key = "shop_org", Value = model.OrgId.ToString() });
            SaveSystemConfig(new SystemConfigInfo { Key = "is_registered", Value = (1).ToString() });
            SaveSystemConfig(new SystemConfigInfo { Key = "base_data_is_initialized", Value = ((int)BaseDataInitializedType.NotInitialized).ToString() });
            SaveSystemConfig(new SystemConfigInfo { Key = "shop_code", Value = model.Code });
            SaveSystemConfig(new SystemConfigInfo { Key = "shop_key", Value = model.Key });
            SaveSystemConfig(new SystemConfigInfo { Key = "brand_id", Value = model.BrandId.ToString() });
            SaveSystemConfig(new SystemConfigInfo { Key = "shop_name", Value = model.ShopName });
            SaveSystemConfig(new SystemConfigInfo { Key = "db_version", Value = "1" });
            ShopConfig.Instance.Reset();
            return string.Empty;
        }

        throw new MessageException("您已经注册过店铺信息！");
    }

    //返回api地址
    public string GetWebAPIUrl()
    {
        // GetServiceIP throws when no address answers. An empty string comes back only when the
        // resolved IP or the configured WebAPIPort is blank.
        var ip = GetServiceIP();
        var port = DataCache.Instance.OfflineConfig.WebAPIPort;
        if (string.IsNullOrWhiteSpace(ip) || string.IsNullOrWhiteSpace(port))
        {
            return string.Empty;
        }
        return $"http://{ip}:{port}";
    }

    /// <summary>
    /// Pings each configured address in list order with a 120 ms timeout and returns the first that
    /// replies. An exception on one address is logged and the next is tried. An empty list, or no
    /// reply at all, ends in a MessageException.
    /// </summary>
    private string GetServiceIP()
    {
        var config = DataCache.Instance.OfflineConfig;
        var result = string.Empty;
        var serIPList = config.ServiceIPList;
        var isPinged = false;
        foreach (var ip in serIPList)
        {
            try
            {
                var ping = new Ping();
                var reply = ping.Send(ip, 120);
                if (reply.Status == IPStatus.Success)
                {
                    isPinged = true;
                    result = ip;
                    break;
                }
                LogUtil.Warn($"Ping IP 失败{ip}");
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取weiapi地址异常：", ex);
            }
        }

        if (!isPinged)
        {
            throw new MessageException("无法找到服务，请检查服务是否启动！");
        }

        LogUtil.Info($"IP地址： {result}");
        return result;
    }

    public void BaseDataInitializedState(BaseDataInitializedType state)
    {
        SaveSystemConfig(new SystemConfigInfo { Key = "base_data_is_initialized", Value = ((int)state).ToString() });
    }


    public void CheckAndSetInitDateTime()
    {
        // Resets the memory clock only when it differs from database time by 2 seconds or more.
        // For example, memory 10:00:00 against database 10:00:01 is left alone, while database
        // 10:00:03 triggers InitDateTime.
        var memStr = RMSDateTime.Now;
        var getStr = GetSystemDateTime();
        if(Math.Abs((getStr - memStr).TotalSeconds) >= 2)
        {
            RMSDateTime.InitDateTime(getStr);
        }
    }

    /// <summary>
    /// 获取数据库时间
    /// </summary>
    public DateTime GetSystemDateTime()
    {
        var dal = new CommonBusiness();
        // The database NOW() is formatted down to whole seconds, so fractions of a second never
        // reach the comparison above.
        var date = TryConvertUtil.ToDateTime(dal.AdoGetScalar("SELECT DATE_FORMAT(NOW(),'%Y-%m-%d %H:%i:%S')"));
        return date;
    }

    /// <summary>
    /// Returns without contacting the bind API only when the online check reports the code enabled
    /// and a cached terminal of this type and unique code passes CheckTerminalInfo. Otherwise it
    /// binds online, saves the terminal, and runs afterRegister.
    /// </summary>
    public async Task CheckAndRegisterTerminal(string clientId, TerminalType termType, Func<Task> afterRegister)
    {
        var shopApi = new ShopApi();
        var isRegistered = await shopApi.CheckTerminalCodeIsEnable(clientId, termType);
        var items = DataCache.Instance.Terminals;
        var listChecked = new List<BiTerminalInfo>();
        // Cached terminals whose check code does not match are left out, so such a row alone
        // cannot skip registration.
        items.ForEach(p =>
        {
            if (CheckTerminalInfo(p))
            {
                listChecked.Add(p);
            }
        });
        var info = listChecked.Find(p => p.TerminalType == (int)termType && p.UniqueCode == clientId);
        if (info != null && isRegistered)
        {
            return;
        }

        LogUtil.Debug("开始线上注册");
        var requestModel = GetTerminalInfo(clientId, termType);
        BindTerminalResultVModel vmodel = await shopApi.BindTerminalCode(requestModel);
        if (vmodel != null && vmodel.Terminal != null)
        {
            try
            {
                var terminalInfo = vmodel.Terminal;
                // The returned terminal is stamped with the requested type before it is stored.
                terminalInfo.TerminalType = (int)termType;
                //如果没有Terminal则先创建 需要使用插入方法来插入 
                await new CommonBusiness().CreateOrUpdateAsync(terminalInfo);
                // The cached terminal list is dropped after the save, so it does not keep the rows
                // from before registration.
                DataCache.Instance.RemoveCache<BiTerminalInfo>(false);
                // afterRegister runs only once the terminal row has been written.
                if (afterRegister != null) await afterRegister();

                if (termType == TerminalType.PosWindows && vmodel.PosLocalConfig != null)
                {
                    try
                    {
                        var posLocalConfigInfo = vmodel.PosLocalConfig;
                        // ConfigJson is decoded in this order: Base64, then Zstd decompression,
                        // then UTF-8 text, then JSON. Any failure is logged here and does not undo
                        // the registration.
                        var posLocalConfigVModel = JsonConvert.DeserializeObject<PosLocalConfigVModel>(
                           System.Text.Encoding.UTF8.GetString(
                           CompressUtil.UnCompressByZstd(
                           Convert.FromBase64String(posLocalConfigInfo.ConfigJson))));
                        if (posLocalConfigVModel != null)
                        {
                            await new PosConfigService().SavePosConfigAsync(clientId, posLocalConfigVModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("保存本机配置错误！", ex);
                    }
                }
            }
            catch { }
        }
        else
        {
            // Thrown when the bind call returns nothing or returns no Terminal.
            throw new MessageException("注册终端失败！");
        }
    }


    /// <summary>
    /// 获取本机终端资源用于注册请求时传入的数据
    /// </summary>
    /// <param name="clientId">本机的唯一码</param>
    /// <param name="termType">本机的终端类型</param>
    /// <returns>终端的资源信息</returns>
    private BindTerminalRequestModel GetTerminalInfo(string clientId, TerminalType termType)
    {
        var info = new BindTerminalRequestModel();
        info.DeviceId = clientId;
        info.TerminalType = termType;
        try
        {
            // If reading any device detail fails, every field except DeviceId and TerminalType
            // falls back to the defaults in the catch block, and the request can still be sent.
            info.TerminalVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            info.TerminalName = WindowsHelper.GetDeviceName();
            // The name is marked as the host machine when the configured API run flag equals this
            // client's id.
            if (DataCache.Instance.OfflineConfig.ApiRunFlag == SecurityUtil.ClientId)
            {
                info.TerminalName += "【主机】";
            }
            info.TerminalIp = WindowsHelper.GetIPAddress();
            info.TerminalMac = WindowsHelper.GetMacAddress();
            info.TerminaOsType = 0;
            info.TerminalOsName = $"{Environment.OSVersion} {Environment.Version} {(Environment.Is64BitProcess ? "x64" : "x86")}";
            var drive = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(AppContext.BaseDirectory));
            // Free bytes are divided by 1024 three times to give GiB, then rounded to two places.
            // For example, 53687091200 bytes gives 50.00.
            info.DiskRemainingCapacity = (decimal)drive.AvailableFreeSpace / 1024 / 1024 / 1024;
            info.DiskRemainingCapacity = info.DiskRemainingCapacity.ToFixed(2);
            info.InstallPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }
        catch(Exception ex)
        {
            LogUtil.Error("获取设备信息失败", ex);
            info.TerminalVersion = string.Empty;
            info.TerminalName = string.Empty;
            info.TerminalIp = string.Empty;
            info.TerminalMac = string.Empty;
            info.TerminaOsType = 0;
            info.TerminalOsName = "Windows";
            info.DiskRemainingCapacity = 0;
            info.InstallPath = string.Empty;
        }
        return info;
    }

    /// <summary>
    /// 线上更新设备信息
    /// </summary>
    /// <param name="info"></param>
    public async Task UploadTerminalInformation(BindTerminalRequestModel info)
    {
        if(info != null)
        {
            await new ShopApi().UploadTerminalInfo(info);
        }
    }

    /// <summary>
    /// 线上更新设备信息
    /// </summary>
    /// <param name="clientId"></param>
    /// <param name="termType"></param>
    public async Task UploadWindowsTerminalInformation(string clientId, TerminalType termType)
    {
        var info = this.GetTerminalInfo(clientId, termType);
        if (info != null)
        {
            await new ShopApi().UploadTerminalInfo(info);
        }
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the unit reaches GB. For example, 1536
    /// gives "1.5 KB" and 0 gives "0 B". Larger sizes stay in GB, so 1 TiB shows as "1024 GB".
    /// </summary>
    private static string ConvertToFileSize(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB" };
        var order = 0;
        double len = bytes;

        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len /= 1024;
        }

        return $"{len:0.##} {sizes[order]}";
    }

    private bool CheckTerminalInfo(BiTerminalInfo terminalInfo)
    {
        // Hashes the four fields joined with no separator and compares the result with EncryptCode
        // using exact string equality, so a difference in letter case counts as a mismatch.
        var code = SecurityUtil.ConvertToMD5($"{terminalInfo.TerminalId}{terminalInfo.OrgId}{terminalInfo.StatusCode}{terminalInfo.UniqueCode}");
        return terminalInfo.EncryptCode == code;
    }
}
