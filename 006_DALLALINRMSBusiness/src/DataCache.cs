/*
 * Gives the rest of the program one shared access point for locally cached base data: dishes,
 * tables, staff, payments, promotions, must-order plans, service fees, tickets and member
 * settings. Each list property reads CacheManager on every access and returns a new empty list
 * when the cache yields null. A static constructor reads settings/appconfig.json once per process,
 * and Instance hands out a single lazily created object that holds the refresh counters.
 * StartCacheMonitor starts a 500 ms polling timer. On a pending clear request, or about every 120
 * ticks, the timer drops caches whose table key has vanished, reloads the dish-related group with
 * its derived view models, and raises a dish refresh event. HotReLoad rebuilds every cache in two
 * parallel passes, table entities first, then starts at most one background warmup at a time.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.BaseDataCache;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.Business
{
    #region 实体基础数据缓存

    /// <summary>
    /// The class stores no entity data of its own. Every property and lookup asks CacheManager at
    /// the moment it is called, so each read shows whatever the cache holds then. A caller that
    /// needs several steps to see the same list should keep the returned reference rather than
    /// reading the property again.
    /// </summary>
    public class DataCache
    {
        /// <summary>
        /// Static flag checked by StartCacheMonitor so the polling timer is created only on the
        /// first call.
        /// </summary>
        private static bool CacheMonitorStarted = false;
        /// <summary>
        /// Set only by LoadAppConfig. It stays null when the file is missing or cannot be read or
        /// parsed, so readers of AppConfig must allow for null.
        /// </summary>
        private static LocalAppConfigVModel _appConfig = null;
        /// <summary>
        /// Backing field for Instance; created on the first read of that property and reused
        /// afterwards.
        /// </summary>
        private static DataCache _instance = null;
        /// <summary>
        /// Static so the timer callback can pause and restart its own timer through it. Holding the
        /// timer in a field also keeps it reachable while it runs. The callback treats null as no
        /// timer.
        /// </summary>
        private static System.Threading.Timer refreshBaseDataTimer = null;
        //更新基础数据时间(ms)
        private const int refreshBaseDataInterval = 500;
        // 记录清除缓存次数(减1)
        private int cacheNoteClearTimes = 0;
        // 记录刷新缓存次数
        private int refreshCount = 0;
        /// <summary>
        /// Serialises the increment in AddClearCacheTimes with the decrement and clamp in the timer
        /// callback, so no pending clear request is lost when both run at once.
        /// </summary>
        private static readonly object golabCacheLock = new object();
        /// <summary>
        /// Makes the completion check and the replacement of runtimeWarmupTask in
        /// StartRuntimeWarmup a single step, so two callers cannot both start a warmup.
        /// </summary>
        private static readonly object runtimeWarmupLock = new object();
        /// <summary>
        /// Starts as an already completed task so that the first StartRuntimeWarmup call is allowed
        /// to run. Afterwards it holds the most recent warmup, and a new warmup starts only once
        /// that one has completed.
        /// </summary>
        private static Task runtimeWarmupTask = Task.CompletedTask;

        /// <summary>
        /// Runs once per process, before the first use of DataCache, so AppConfig is already loaded
        /// when Instance is first read. LoadAppConfig catches read and parse errors, so a bad file
        /// is logged and does not fail type initialisation.
        /// </summary>
        static DataCache()
        {
            LoadAppConfig();
        }

        /// <summary>
        /// 加载appconfig配置文件
        /// </summary>
        private static void LoadAppConfig()
        {
            // The path is built from the application base directory rather than the current
            // working directory, so it resolves the same way however the process is started.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings", "appconfig.json");
            // A missing file is not treated as an error: nothing is logged and _appConfig simply
            // stays null.
            if (File.Exists(path))
            {
                try
                {
                    var config = File.ReadAllText(path, System.Text.Encoding.UTF8);
                    // Json.NET leaves properties that are absent from the file at the defaults of
                    // LocalAppConfigVModel.
                    _appConfig = JsonConvert.DeserializeObject<LocalAppConfigVModel>(config);
                }
                catch (Exception ex)
                {
                    // The failure is logged and _appConfig stays null. Because this runs only from
                    // the static constructor, there is no later retry in this process.
                    LogUtil.Error("加载appconfig错误", ex);
                }
            }
        }

        /// <summary>
        /// Private, so the only instance is the one built by Instance.
        /// </summary>
        private DataCache()
        {
        }

        /// <summary>
        /// The first read creates the object; later reads return the same one. The refresh counters
        /// live on this single instance, so every caller shares them.
        /// </summary>
        public static DataCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataCache();
                }
                return _instance;
            }
        }

        /// <summary>
        /// appconfig配置
        /// </summary>
        public LocalAppConfigVModel AppConfig => _appConfig;

        /// <summary>
        /// 启动数据缓存定时器，加载最新数据
        /// </summary>
        public void StartCacheMonitor()
        {
            // Repeated calls return here, so at most one polling timer is created per process.
            if (CacheMonitorStarted)
            {
                return;
            }
            if (!CacheMonitorStarted)
            {
                CacheMonitorStarted = true;
            }
            // 更新基础数据
            ListenBaseDataChanged();
        }

        /// <summary>
        /// 累计清理次数
        /// </summary>
        public void AddClearCacheTimes()
        {
            // Taken so that concurrent calls each count. Each call asks the timer for one extra
            // cleanup pass, even if the periodic countdown has not run out.
            lock (golabCacheLock)
            {
                // Example: three calls before the next tick leave the count at 3. Each pass
                // subtracts one, so three consecutive passes run, each about 500 ms after the
                // previous one finishes.
                cacheNoteClearTimes++;
            }
        }

        /// <summary>
        /// 监听清单数据改变
        /// </summary>
        private void ListenBaseDataChanged()
        {
            // The callback is an async lambda, so the timer thread is released at the first await.
            // Without the pause at the start of a pass, further ticks could start the same
            // database read and rebuild while one is still running. The timer is first due 500 ms
            // after creation and repeats every 500 ms.
            refreshBaseDataTimer = new System.Threading.Timer(async obj =>
            {
                try
                {
                    // The field is assigned only after the Timer constructor returns; this check
                    // skips a tick that would arrive before that assignment.
                    if (refreshBaseDataTimer != null)
                    {
                        // The post-increment compares the old value. Ticks one to 120 see 0 to 119
                        // and do nothing, and the 121st sees 120 and runs a pass, which is about
                        // once a minute at 500 ms. A non-zero clear count runs a pass on the next
                        // tick whatever the counter shows.
                        if (refreshCount++ >= 120 || cacheNoteClearTimes != 0)
                        {
                            // Passing -1 for both the due time and the period stops all callbacks
                            // while the async work runs. The finally block sets both back to 500
                            // ms.
                            refreshBaseDataTimer.Change(-1, -1);
                            // Reads every PosTableDataCacheInfo row; each row pairs a TableName
                            // with the CacheKey suffix used for that table's entry below.
                            var posTableDataCacheInfos = await new DALLALIN.RMS.Business.Dals.CommonBusiness().ListAllAsync<PosTableDataCacheInfo>();
                            List<string> typeList = new();
                            if (!posTableDataCacheInfos.IsNullOrEmpty())
                            {
                                foreach (var item in posTableDataCacheInfos)
                                {
                                    var type = item.TableName;
                                    // The key is the table's prefix followed by the row's
                                    // CacheKey. When CacheManager no longer has that key, the
                                    // table's caches are dropped and the table name is remembered
                                    // for the dish check further down.
                                    var cacheKey = CacheManager.TableKeyPreFix(type) + item.CacheKey;
                                    if (!CacheManager.ExistsKey(cacheKey))
                                    {
                                        // A null table name is passed as an empty string here,
                                        // while typeList still receives the name unchanged.
                                        CacheManager.RemoveCacheByCacheKey(type ?? "");
                                        typeList.Add(type);
                                    }
                                }
                            }
                            // Reset only after the table rows have been read. If the database read
                            // throws, neither the counter nor the clear count changes, so the next
                            // tick, 500 ms after the finally block, tries the pass again.
                            refreshCount = 0;
                            lock (golabCacheLock)
                            {
                                // One pending clear request is consumed per pass. The clamp keeps
                                // the count at zero when the pass came from the 120-tick rule with
                                // nothing pending: 0 minus 1 would give -1, which is set back to
                                // 0.
                                cacheNoteClearTimes--;
                                if (cacheNoteClearTimes < 0)
                                    cacheNoteClearTimes = 0;
                            }
                            // When no table key had vanished, nothing else happens in this pass
                            // and no refresh event is raised.
                            if (typeList.Count > 0)
                            {
                                // Handles for the sixteen dish-related caches; their CacheKey
                                // values are compared below with the table names collected above.
                                var dishCache = CacheManager.GetBaseDefaultCache<BiDishInfo>();
                                var dishMultiMapCache = CacheManager.GetBaseDefaultCache<BiDishMultiMapInfo>();
                                var dishPackageCache = CacheManager.GetBaseDefaultCache<BiDishPackageInfo>();
                                var dishPackageGroupCache = CacheManager.GetBaseDefaultCache<BiDishPackageGroupInfo>();
                                var packageViewCache = CacheManager.GetBaseDefaultCache<PackageView>();
                                var dishPackageReplaceCache = CacheManager.GetBaseDefaultCache<BiDishPackageReplaceInfo>();
                                var dishRequestMapCache = CacheManager.GetBaseDefaultCache<BiDishRequestMapInfo>();
                                var dishRequestTypeMapCache = CacheManager.GetBaseDefaultCache<BiDishRequestTypeMapInfo>();
                                var specCache = CacheManager.GetBaseDefaultCache<BiSpecInfo>();
                                var unitCache = CacheManager.GetBaseDefaultCache<BiUnitInfo>();
                                var dishSpecMapCache = CacheManager.GetBaseDefaultCache<BiDishSpecMapInfo>();
                                var dishTimeMenuDetailCache = CacheManager.GetBaseDefaultCache<BmDishTimeMenuDetailPublishedInfo>();
                                var dishTimeMenuVModelCache = CacheManager.GetBaseDefaultCache<DishTimeMenuVModel>();
                                var dishTimeMenuCache = CacheManager.GetBaseDefaultCache<BmDishTimeMenuPublishedInfo>();
                                var dishTypeCache = CacheManager.GetBaseDefaultCache<BiDishTypeInfo>();
                                var dishViewModelCache = CacheManager.GetBaseDefaultCache<DishViewModel>();

                                // One matching table name is enough to reload the whole dish
                                // group, not only the cache whose table changed.
                                if (typeList.Contains(dishCache.CacheKey) ||
                                typeList.Contains(dishMultiMapCache.CacheKey) ||
                                typeList.Contains(dishPackageCache.CacheKey) ||
                                typeList.Contains(dishPackageGroupCache.CacheKey) ||
                                typeList.Contains(packageViewCache.CacheKey) ||
                                typeList.Contains(dishPackageReplaceCache.CacheKey) ||
                                typeList.Contains(dishRequestMapCache.CacheKey) ||
                                typeList.Contains(dishRequestTypeMapCache.CacheKey) ||
                                typeList.Contains(dishViewModelCache.CacheKey) ||
                                typeList.Contains(specCache.CacheKey) ||
                                typeList.Contains(dishSpecMapCache.CacheKey) ||
                                typeList.Contains(dishTimeMenuDetailCache.CacheKey) ||
                                typeList.Contains(dishTimeMenuVModelCache.CacheKey) ||
                                typeList.Contains(dishTimeMenuCache.CacheKey) ||
                                typeList.Contains(dishTypeCache.CacheKey) ||
                                typeList.Contains(unitCache.CacheKey))
                                {
                                    // The base caches are read first and the three derived caches
                                    // after them, so the derived ones are rebuilt once the base
                                    // lists have been read.
                                    dishCache.GetCacheData();
                                    dishMultiMapCache.GetCacheData();
                                    dishPackageCache.GetCacheData();
                                    dishPackageGroupCache.GetCacheData();
                                    dishPackageReplaceCache.GetCacheData();
                                    dishRequestMapCache.GetCacheData();
                                    dishRequestTypeMapCache.GetCacheData();
                                    specCache.GetCacheData();
                                    dishSpecMapCache.GetCacheData();
                                    dishTimeMenuDetailCache.GetCacheData();
                                    dishTimeMenuCache.GetCacheData();
                                    dishTypeCache.GetCacheData();
                                    unitCache.GetCacheData();

                                    // Each derived cache is removed and then read again, so it is
                                    // rebuilt even when its own key was not among the invalidated
                                    // tables.
                                    dishViewModelCache.RemoveCache();
                                    dishViewModelCache.GetCacheData();
                                    packageViewCache.RemoveCache();
                                    packageViewCache.GetCacheData();
                                    dishTimeMenuVModelCache.RemoveCache();
                                    dishTimeMenuVModelCache.GetCacheData();

                                    // Sends DISH_REFRESH_EVENT with true. Because the send is
                                    // awaited inside the try, the timer stays paused until it
                                    // completes, and a failure here is logged like any other
                                    // failure in the pass.
                                    await EventsManager.MsgEvent.Send("DISH_REFRESH_EVENT", true, null);
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // An exception escaping this async lambda would surface as an unhandled
                    // exception on the thread pool, so every failure in a pass is caught and
                    // logged here.
                    LogUtil.Error("刷新基础数据错误", exception);
                }
                finally
                {
                    // Runs on every tick, including ticks that did no work, and restarts the timer
                    // after the pause set at the start of a pass. Each call also resets the due
                    // time to 500 ms from now.
                    if (refreshBaseDataTimer != null)
                    {
                        try
                        {
                            refreshBaseDataTimer.Change(refreshBaseDataInterval, refreshBaseDataInterval);
                        }
                        catch
                        {
                            // The timer may have been disposed during shutdown or tests.
                        }
                    }
                }
            }, new System.Threading.AutoResetEvent(false), refreshBaseDataInterval, refreshBaseDataInterval);
        }

        /// <summary>
        /// 当前营业日
        /// </summary>
        public DateTime CurrentBusinessDate
        {
            // The business day begins at BusinessBeginTime rather than at midnight. Example: with
            // a begin time of 05:00, a time of 02:30 on the 10th returns the 9th, and 05:00
            // exactly returns the 10th because the comparison is >=.
            get
            {
                // The midnight default makes the business date equal the calendar date whenever no
                // begin time is configured.
                var bizBeginTime = new TimeSpan(0, 0, 0);
                // OnlineConfig comes from FirstOrDefault and can be null; midnight is then kept.
                var onlineConfig = OnlineConfig;
                if (onlineConfig?.BusinessBeginTime != null)
                {
                    bizBeginTime = onlineConfig.BusinessBeginTime.Value;
                }
                // Uses RMSDateTime.Now, the same clock as the other time-based checks in this
                // class.
                var now = RMSDateTime.Now;
                if (now.TimeOfDay >= bizBeginTime)
                {
                    return now.Date;
                }
                else
                {
                    return now.Date.AddDays(-1);
                }
            }
        }

        /// <summary>
        /// 指定日期是否在当前营运日范围内
        /// </summary>
        /// <param name="bizDate">指定日期</param>
        /// <returns></returns>
        public bool IsCurBizDate(DateTime bizDate)
        {
            // DateTime.MinValue and DateTime.MaxValue always count as the current business date,
            // so a default DateTime passes. Any other value is compared by its date part only, and
            // its time of day is ignored.
            return bizDate == DateTime.MinValue
                || bizDate == DateTime.MaxValue
                || bizDate.Date == CurrentBusinessDate;
        }

        /// <summary>
        /// 系统参数配置表
        /// </summary>
        public List<SystemConfigInfo> SystemConfigs => CacheManager.GetCacheData<SystemConfigInfo>() ?? new List<SystemConfigInfo>();

        /// <summary>
        /// 菜品分组
        /// </summary>
        public List<BiDishPackageGroupInfo> DishPackageGroups => CacheManager.GetCacheData<BiDishPackageGroupInfo>() ?? new List<BiDishPackageGroupInfo>();

        /// <summary>
        /// 菜品套餐
        /// </summary>
        public List<BiDishPackageInfo> DishPackages => CacheManager.GetCacheData<BiDishPackageInfo>() ?? new List<BiDishPackageInfo>();

        /// <summary>
        /// 菜品套餐子项的替换品
        /// </summary>
        public List<BiDishPackageReplaceInfo> DishPackageReplaces => CacheManager.GetCacheData<BiDishPackageReplaceInfo>() ?? new List<BiDishPackageReplaceInfo>();

        /// <summary>
        /// 包装后的套餐列表
        /// </summary>
        public List<PackageView> PackageView => CacheManager.GetCacheData<PackageView>() ?? new List<PackageView>();


        /// <summary>
        /// 在线优惠配置
        /// </summary>
        public List<BiShopConfigInfo> OnlineShopConfigs => CacheManager.GetCacheData<BiShopConfigInfo>() ?? new List<BiShopConfigInfo>();

        /// <summary>
        /// 在线优惠配置
        /// </summary>
        public ShopSystemConfigVModel OnlineConfig => CacheManager.GetCacheData<ShopSystemConfigVModel>().FirstOrDefault();

        /// <summary>
        /// 外部对接平台配置
        /// </summary>
        public WctConfigVModel WctConfig => CacheManager.GetCacheData<WctConfigVModel>().FirstOrDefault();

        /// <summary>
        /// 餐厅菜品显示相关配置
        /// </summary>
        public DishShowConfig ShowConfig => CacheManager.GetCacheData<DishShowConfig>().FirstOrDefault();

        /// <summary>
        /// The first cached BusinessSettingConfig, or null when that cache holds no entry.
        /// </summary>
        public BusinessSettingConfig MemberConfig => CacheManager.GetCacheData<BusinessSettingConfig>().FirstOrDefault();

        /// <summary>
        /// True only when ShowConfig exists and its PosDishShowPlanId is above zero. A null
        /// ShowConfig makes the lifted comparison false.
        /// </summary>
        public static bool EnabledDishShowPlan => Instance.ShowConfig?.PosDishShowPlanId > 0;

        /// <summary>
        /// 离线优惠配置
        /// </summary>
        public List<PosLocalConfigInfo> OfflineShopConfigs => CacheManager.GetCacheData<PosLocalConfigInfo>() ?? new List<PosLocalConfigInfo>();

        /// <summary>
        /// ApiPos全局配置实体
        /// </summary>
        public PosGlobalConfigVModel OfflineConfig => CacheManager.GetCacheData<PosGlobalConfigVModel>().FirstOrDefault();

        /// <summary>
        /// ApiPos全局配置实体 深拷贝
        /// </summary>
        public PosGlobalConfigVModel OfflineConfigClone => OfflineConfig.DeepCloneByEmit();

        /// <summary>
        /// ApiPos本地配置实体
        /// </summary>
        public PosLocalConfigVModel GetLocalConfig(string deviceSn)
        {
            // When the database is reported unavailable, a new default config is returned without
            // consulting the cache.
            if (!DbConnectHelper.IsDbOk)
            {
                return new PosLocalConfigVModel();
            }

            // Takes the first entry whose DeviceSn equals the argument. No match, or a match with
            // a null Config, yields a new default object, so this method never returns null.
            return CacheManager.GetCacheData<PosLocalConfigVModelList>()
                .Where(x => x.DeviceSn == deviceSn)
                .FirstOrDefault()?.Config ?? new PosLocalConfigVModel();
        }

        /// <summary>
        /// ApiPos本地配置实体 深拷贝
        /// </summary>
        public PosLocalConfigVModel GetLocalConfigClone(string deviceSn)
        {
            // Goes through GetLocalConfig, so the database check and the default fallback apply
            // here too before DeepCloneByEmit is applied.
            return GetLocalConfig(deviceSn).DeepCloneByEmit();
        }

        /// <summary>
        /// 桌台实体
        /// </summary>
        public List<BiDiningTableInfo> Tables => CacheManager.GetCacheData<BiDiningTableInfo>() ?? new List<BiDiningTableInfo>();

        /// <summary>
        /// 桌台 By TableId 字典
        /// </summary>
        public BiDiningTableInfo GetTableById(long tableId)
        {
            // Uses the TablesDic dictionary of the table cache instead of scanning Tables. The
            // cast expects the registered cache to be a DiningTableCache, and any other cache type
            // throws InvalidCastException. Returns null when there is no cache or the id is
            // absent.
            var cache = CacheManager.GetCache<BiDiningTableInfo>();
            if (cache != null && ((DiningTableCache)cache).TablesDic.TryGetValue(tableId, out var table))
            {
                return table;
            }
            return null;
        }

        /// <summary>
        /// 桌台 By TableSerial
        /// </summary>
        public BiDiningTableInfo GetTableBySerial(string tableSerial)
        {
            // A linear search through the table list that returns the first table with that
            // serial, or null when none has it.
            return Tables.Find(m => m.TableSerial == tableSerial);
        }

        /// <summary>
        /// 员工实体
        /// </summary>
        public List<BiStaffInfo> Staffs => CacheManager.GetCacheData<BiStaffInfo>() ?? new List<BiStaffInfo>();

        /// <summary>
        /// 员工实体信息，通过staffId获取
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        public BiStaffInfo GetStaffInfoById(long staffId)
        {
            // Ids of zero or below return null at once, before the cache is touched.
            if (staffId <= 0)
            {
                return null;
            }
            var cache = CacheManager.GetCache<BiStaffInfo>();
            // A dictionary lookup in StaffCache.StaffDic; as with tables, the cast expects that
            // exact cache type.
            if (cache != null && ((StaffCache)cache).StaffDic.TryGetValue(staffId, out var staff))
            {
                return staff;
            }
            return null;
        }

        /// <summary>
        /// 员工实体信息，通过staffId获取（别名方法）
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        public BiStaffInfo GetStaffById(long staffId)
        {
            // Same result as GetStaffInfoById, including null for ids of zero or below.
            return GetStaffInfoById(staffId);
        }

        /// <summary>
        /// 员工显示名称，通过staffId获取
        /// </summary>
        /// <param name="staffId">员工ID</param>
        /// <returns>员工显示名称</returns>
        public string GetStaffDisplayNameById(long staffId)
        {
            // Returns an empty string rather than null for an unknown or non-positive id, so the
            // result can be shown directly.
            var staffInfo = GetStaffInfoById(staffId);
            return staffInfo?.StaffDisplayName ?? "";
        }

        /// <summary>
        /// 员工名称，通过staffId获取
        /// </summary>
        /// <param name="staffId">员工ID</param>
        /// <returns>员工名称</returns>
        public string GetStaffNameById(long staffId)
        {
            // Same fallback as the display-name lookup, but reads StaffName.
            var staffInfo = GetStaffInfoById(staffId);
            return staffInfo?.StaffName ?? "";
        }

        /// <summary>
        /// 根据serial获取StaffId
        /// </summary>
        /// <param name="staffSerial"></param>
        /// <returns></returns>
        public long GetStaffIdBySerial(string staffSerial)
        {
            // Returns 0 when no staff member has that serial, which matches the id value that
            // GetStaffInfoById rejects.
            var staff = Staffs?.Find(m => m.StaffSerial == staffSerial);
            if (staff != null)
                return staff.StaffId;
            else
                return 0;
        }

        /// <summary>
        /// 员工实体信息，通过cardId获取
        /// </summary>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public BiStaffInfo GetStaffByCardId(string cardId)
        {
            // A linear search that returns the first staff member whose StaffCard equals cardId,
            // or null.
            var staff = Staffs?.Find(m => m.StaffCard == cardId);
            if (staff != null)
                return staff;
            else
                return null;
        }

        /// <summary>
        /// 员工实体信息，通过STAFFSERIAL获取
        /// </summary>
        /// <param name="staffSerial"></param>
        /// <returns></returns>
        public BiStaffInfo GetStaffBySerial(string staffSerial)
        {
            // Returns the same staff member as GetStaffIdBySerial would find, as an object rather
            // than an id.
            var staff = Staffs?.Find(m => m.StaffSerial == staffSerial);
            if (staff != null)
                return staff;
            else
                return null;
        }

        /// <summary>
        /// 营业时段实体
        /// </summary>
        public List<BiBusinessTimespanInfo> BusinessTimespans => CacheManager.GetCacheData<BiBusinessTimespanInfo>() ?? new List<BiBusinessTimespanInfo>();

        /// <summary>
        /// 当前业务时间对应的营业时段
        /// </summary>
        public BiBusinessTimespanInfo GetCurrentBusinessTimespan()
        {
            // Reads the list once, so the loop works on a single snapshot of the cache.
            List<BiBusinessTimespanInfo> biBusinessTimespans = BusinessTimespans;
            // The format and parse round-trip truncates the time to whole minutes. A span ending
            // at 14:00 therefore still matches at 14:00:45.
            DateTime now = DateTime.Parse(RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            foreach (BiBusinessTimespanInfo biBusinessTimespanInfo in biBusinessTimespans)
            {
                // StartTime and EndTime are parsed as time-of-day text placed on today's date.
                DateTime start = DateTime.Parse($"{now.ToString("yyyy-MM-dd")} {biBusinessTimespanInfo.StartTime}");
                DateTime end = DateTime.Parse($"{now.ToString("yyyy-MM-dd")} {biBusinessTimespanInfo.EndTime}");
                // An end before the start means the span crosses midnight. Example: 22:00 to 02:00
                // matches at 23:10 (after the start) and at 01:30 (before the end), but not at
                // 12:00.
                if (end < start)
                {
                    if (now <= end || now >= start)
                    {
                        return biBusinessTimespanInfo;
                    }
                    continue;
                }
                // Both ends are inclusive. When spans overlap, the first one in list order wins.
                if (now >= start && now <= end)
                {
                    return biBusinessTimespanInfo;
                }
            }
            // With no match, an empty object is returned instead of null, so callers have to
            // inspect its fields to tell that nothing was found.
            return new BiBusinessTimespanInfo();
        }

        /// <summary>
        /// 营业时段描述，通过id获取
        /// </summary>
        /// <param name="id">营业时段ID</param>
        /// <returns>营业时段描述</returns>
        public string GetBusinessTimespanNameById(long id)
        {
            // Returns an empty string when the id is unknown.
            var timespan = BusinessTimespans?.Find(m => m.BusinessTimespanId == id);
            return timespan?.DisplayName ?? string.Empty;
        }

        /// <summary>
        /// 营业时段，通过id获取
        /// </summary>
        /// <param name="id">营业时段ID</param>
        /// <returns>营业时段描述</returns>
        public BiBusinessTimespanInfo GetBusinessTimespanById(long id)
        {
            // Returns null when the id is unknown, unlike the name lookup above.
            return BusinessTimespans?.Find(m => m.BusinessTimespanId == id);
        }

        /// <summary>
        /// 门店档案实体
        /// </summary>
        public List<BiShopArchiveInfo> ShopArchives => CacheManager.GetCacheData<BiShopArchiveInfo>() ?? new List<BiShopArchiveInfo>();

        /// <summary>
        /// 部门实体
        /// </summary>
        public List<BiDepartmentInfo> Departments => CacheManager.GetCacheData<BiDepartmentInfo>() ?? new List<BiDepartmentInfo>();

        /// <summary>
        /// 菜品关联实体表
        /// </summary>
        public List<BiDishMultiMapInfo> DishMultiMaps => CacheManager.GetCacheData<BiDishMultiMapInfo>() ?? new List<BiDishMultiMapInfo>();

        /// <summary>
        /// 假期实体
        /// </summary>
        public List<BiHolidaysInfo> Holidays => CacheManager.GetCacheData<BiHolidaysInfo>() ?? new List<BiHolidaysInfo>();

        /// <summary>
        /// 组织机构实体
        /// </summary>
        public List<BiOrganizationInfo> Organizations => CacheManager.GetCacheData<BiOrganizationInfo>() ?? new List<BiOrganizationInfo>();

        /// <summary>
        /// 付款方式实体
        /// </summary>
        public List<BiPaymentPatternInfo> PaymentTypes => CacheManager.GetCacheData<BiPaymentPatternInfo>() ?? new List<BiPaymentPatternInfo>();

        /// <summary>
        /// 付款方式实体
        /// </summary>
        public BiPaymentPatternInfo GetPaymentTypById(long paymentPatternId)
        {
            // The first payment pattern with that id, or null.
            return PaymentTypes?.Find(m => m.PaymentPatternId == paymentPatternId);
        }

        /// <summary>
        /// 付款收款账户实体
        /// </summary>
        public List<BiPaymentAccountInfo> PaymentAccounts => CacheManager.GetCacheData<BiPaymentAccountInfo>() ?? new List<BiPaymentAccountInfo>();

        /// <summary>
        /// 付款方设备绑定桌台配置关联表
        /// </summary>
        public List<BiPaymentAccountOrgSettingInfo> PaymentAccountSettings => CacheManager.GetCacheData<BiPaymentAccountOrgSettingInfo>() ?? new List<BiPaymentAccountOrgSettingInfo>();

        /// <summary>
        /// POS收款账户支持的楼面
        /// </summary>
        public List<BiPaymentAccountOrgSettingFloorInfo> PaymentAccountSettingFloors => CacheManager.GetCacheData<BiPaymentAccountOrgSettingFloorInfo>() ?? new List<BiPaymentAccountOrgSettingFloorInfo>();

        /// <summary>
        /// POS收款账户支持的设备
        /// </summary>
        public List<BiPaymentAccountOrgSettingTerminalInfo> PaymentAccountSettingDevices => CacheManager.GetCacheData<BiPaymentAccountOrgSettingTerminalInfo>() ?? new List<BiPaymentAccountOrgSettingTerminalInfo>();

        /// <summary>
        /// 终端设备实体
        /// </summary>
        public List<BiTerminalInfo> Terminals => CacheManager.GetCacheData<BiTerminalInfo>() ?? new List<BiTerminalInfo>();

        /// <summary>
        /// 设备名称，通过terminalId获取
        /// </summary>
        public string GetTerminalNameById(long terminalId)
        {
            // Returns an empty string when no terminal has that id.
            var terminalInfo = Terminals?.FirstOrDefault(m => m.TerminalId == terminalId);
            return terminalInfo?.TerminalName ?? "";
        }

        /// <summary>
        /// 获取终端绑定的楼面Id
        /// </summary>
        /// <param name="terminalSerial"></param>
        /// <returns></returns>
        public bool FindBinderFloorIdsBySerial(string terminalSerial, out List<long> floorIds)
        {
            // The out list is assigned before any return, so callers always receive a non-null
            // list, empty whenever the method returns false.
            floorIds = new List<long>();
            var currentTerminal = GetBiTerminalByDeviceId(terminalSerial);
            if (currentTerminal == null)
            {
                // An unknown serial and a terminal with IsAllFloor equal to 1 both return false
                // with an empty list, so callers cannot tell the two cases apart from the result.
                return false;
            }
            if (currentTerminal.IsAllFloor == 1)
            {
                return false;
            }

            // Splits FloorIdList on commas and converts each piece with ToLong. Example: "3,7"
            // gives [3, 7].
            floorIds = currentTerminal.FloorIdList.Split(',').Select(z => z.ToLong()).ToList();
            return true;
        }

        /// <summary>
        /// 获取终端绑定的菜品分类Id
        /// </summary>
        /// <param name="terminalSerial"></param>
        /// <returns></returns>
        public bool FindBinderDishTypeIdsBySerial(string terminalSerial, out List<long> dishTypeIds)
        {
            // Same contract as the floor lookup: a fresh empty list is assigned first.
            dishTypeIds = new List<long>();
            var currentTerminal = GetBiTerminalByDeviceId(terminalSerial);
            if (currentTerminal == null)
            {
                return false;
            }
            // A ShowDishType of 0 returns false; any other value goes on to read the id list.
            if (currentTerminal.ShowDishType == 0)
            {
                return false;
            }

            // A null DishTypeIdList becomes an empty collection, so the method still returns true,
            // with no ids.
            dishTypeIds = (currentTerminal.DishTypeIdList?.Split(',')?.Select(z => z.ToLong()) ?? []).ToList();
            return true;
        }

        /// <summary>
        /// Compares the argument with UniqueCode; both callers above pass their terminal serial
        /// here. Returns the first match, or null.
        /// </summary>
        public BiTerminalInfo GetBiTerminalByDeviceId(string deviceId)
        {
            var terminalInfo = Terminals?.Find(m => m.UniqueCode == deviceId);
            if (terminalInfo == null)
            {
                return null;
            }
            return terminalInfo;
        }

        /// <summary>
        /// 原因实体
        /// </summary>
        public List<BiReasonInfo> Reasons => CacheManager.GetCacheData<BiReasonInfo>() ?? new List<BiReasonInfo>();

        /// <summary>
        /// 原因名称，通过reasonId获取
        /// </summary>
        public string GetReasonTextById(long reasonId)
        {
            // An id of 0 returns an empty string without searching the list.
            if (reasonId == 0)
            {
                return string.Empty;
            }
            var reasonInfo = Reasons?.Find(m => m.ReasonId == reasonId);
            if (reasonInfo != null)
            {
                return reasonInfo.ReasonName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取原因详情
        /// </summary>
        public BiReasonInfo GetReasonById(long reasonId)
        {
            // Unlike GetReasonTextById, this searches even for an id of 0, and returns null when
            // nothing matches.
            return Reasons?.Find(m => m.ReasonId == reasonId);
        }

        /// <summary>
        /// 顾客特殊要求分类标识实体
        /// </summary>
        public List<BiRequestTypeInfo> RequestTypes => CacheManager.GetCacheData<BiRequestTypeInfo>() ?? new List<BiRequestTypeInfo>();

        /// <summary>
        /// 顾客特殊要求实体
        /// </summary>
        public List<BiRequestInfo> Cookings => CacheManager.GetCacheData<BiRequestInfo>() ?? new List<BiRequestInfo>();

        /// <summary>
        /// 优惠券表对象
        /// </summary>
        public List<DeductionCouponVModel> GetDeductionCoupons()
        {
            // DeductionCoupons is read from the DeductionCouponCache object, not from the plain
            // list that the DeductionCoupons property returns. A missing cache or a null list both
            // end in an empty list.
            var cache = CacheManager.GetCache<MemDeductionCouponInfo>();
            List<DeductionCouponVModel> deductionCoupons = null;
            if (cache != null)
            {
                deductionCoupons = ((DeductionCouponCache)cache).DeductionCoupons;
            }
            deductionCoupons ??= new List<DeductionCouponVModel>();
            return deductionCoupons;
        }

        /// <summary>
        ///  优惠券表
        /// </summary>
        public List<MemDeductionCouponInfo> DeductionCoupons => CacheManager.GetCacheData<MemDeductionCouponInfo>() ?? new List<MemDeductionCouponInfo>();

        /// <summary>
        /// 优惠券菜品对象
        /// </summary>
        public List<MemDeductionCouponDishMapInfo> DeductionCouponDishes => CacheManager.GetCacheData<MemDeductionCouponDishMapInfo>() ?? new List<MemDeductionCouponDishMapInfo>();

        /// <summary>
        /// 优惠券菜品对象
        /// </summary>
        public Dictionary<long, List<DeductionCouponDishVModel>> DeductionCoupDishMaps
        {
            get
            {
                // Returns the dictionary held by DeductionCouponDishMapCache, or a new empty
                // dictionary when there is no cache.
                var cache = CacheManager.GetCache<MemDeductionCouponDishMapInfo>();
                if (cache != null)
                {
                    return ((DeductionCouponDishMapCache)cache).DeductionCoupDishMaps;
                }
                return new Dictionary<long, List<DeductionCouponDishVModel>>();
            }
        }

        /// <summary>
        /// 获取优惠券菜品实体
        /// </summary>
        public List<DeductionCouponDishVModel> GetDeductionCouponDishesById(long deductionCouponId)
        {
            // An unknown coupon id gives a new empty list, never null.
            if (DeductionCoupDishMaps.TryGetValue(deductionCouponId, out var deductionCouponDishVModel))
            {
                return deductionCouponDishVModel;
            }
            return new List<DeductionCouponDishVModel>();
        }

        /// <summary>
        /// 菜品实体
        /// </summary>
        public List<BiDishInfo> Dishes => CacheManager.GetCacheData<BiDishInfo>() ?? new List<BiDishInfo>();

        /// <summary>
        /// 菜品标签实体
        /// </summary>
        public List<BiDishLabelInfo> DishLabels => CacheManager.GetCacheData<BiDishLabelInfo>() ?? new List<BiDishLabelInfo>();

        /// <summary>
        /// 菜品标签关联实体
        /// </summary>
        public List<BiDishLabelMapInfo> DishLabelMaps => CacheManager.GetCacheData<BiDishLabelMapInfo>() ?? new List<BiDishLabelMapInfo>();

        /// <summary>
        /// 菜品套餐组成单品列表
        /// </summary>
        public DishPriceModel FindPackageSubDishViewList(long dishId)
        {
            // Looks the dish up in the DishViewModel cache and converts it with ToDishPriceModel.
            // Returns null when the dish is not in that cache.
            var dish = GetDishViewById(dishId);
            if (dish != null)
            {
                return dish.ToDishPriceModel();
            }
            return null;
        }

        /// <summary>
        /// 菜品实体
        /// </summary>
        public BiDishInfo GetBaseDishById(long dishId)
        {
            // A dictionary lookup in DishCache.DishDic; returns null when the cache or the id is
            // missing.
            var cache = CacheManager.GetCache<BiDishInfo>();
            if (cache != null && ((DishCache)cache).DishDic.TryGetValue(dishId, out var Dish))
            {
                return Dish;
            }
            return null;
        }

        /// <summary>
        /// 直接菜品视图实体
        /// </summary>
        public DishViewModel GetDishViewById(long dishId)
        {
            // Reads the view-model cache that the refresh timer rebuilds, so the result changes
            // after a dish refresh.
            var cache = CacheManager.GetCache<DishViewModel>();
            if (cache != null && ((DishViewModelCache)cache).DishDic.TryGetValue(dishId, out var Dish))
            {
                return Dish;
            }
            return null;
        }

        /// <summary>
        /// 菜品实体类
        /// </summary>
        public BiDishInfo GetBaseDishByCode(string dishCode)
        {
            // When no dish has that serial, a new BiDishInfo is returned instead of null, so
            // callers must check its fields rather than test for null.
            return Dishes?.Find(m => m.DishSerial == dishCode) ?? new BiDishInfo();
        }

        /// <summary>
        /// 菜品分类实体
        /// </summary>
        public BiDishTypeInfo GetBaseDishTypeById(long dishTypeId)
        {
            // Same empty-object fallback as GetBaseDishByCode.
            return DishTypes?.Find(m => m.DishTypeId == dishTypeId) ?? new BiDishTypeInfo();
        }

        /// <summary>
        /// 菜品视图
        /// </summary>
        public List<DishViewModel> DishViewList => CacheManager.GetCacheData<DishViewModel>() ?? new List<DishViewModel>();

        /// <summary>
        /// 菜品规格关联实体表
        /// </summary>
        public List<BiDishSpecMapInfo> DishSpecMaps => CacheManager.GetCacheData<BiDishSpecMapInfo>() ?? new List<BiDishSpecMapInfo>();

        /// <summary>
        /// 菜品特殊要求分类关联实体表
        /// </summary>
        public List<BiDishRequestTypeMapInfo> DishRequestTypeMaps => CacheManager.GetCacheData<BiDishRequestTypeMapInfo>() ?? new List<BiDishRequestTypeMapInfo>();

        /// <summary>
        /// 顾客特殊要求关联实体表
        /// </summary>
        public List<BiDishRequestMapInfo> DishRequestMaps => CacheManager.GetCacheData<BiDishRequestMapInfo>() ?? new List<BiDishRequestMapInfo>();

        /// <summary>
        /// 规格实体
        /// </summary>
        public List<BiSpecInfo> Specs => CacheManager.GetCacheData<BiSpecInfo>() ?? new List<BiSpecInfo>();

        /// <summary>
        /// 规格实体
        /// </summary>
        public BiSpecInfo GetSpecById(long specId)
        {
            // Returns null when no spec has that id.
            return Specs.FirstOrDefault(m => m.SpecId == specId);
        }

        /// <summary>
        /// 菜品分类实体
        /// </summary>
        public List<BiDishTypeInfo> DishTypes => CacheManager.GetCacheData<BiDishTypeInfo>() ?? new List<BiDishTypeInfo>();

        /// <summary>
        /// 角色实体
        /// </summary>
        public List<BiRoleInfo> Roles => CacheManager.GetCacheData<BiRoleInfo>() ?? new List<BiRoleInfo>();

        /// <summary>
        /// 员工角色关联实体
        /// </summary>
        public List<BiStaffRoleMapInfo> StaffRoleMaps => CacheManager.GetCacheData<BiStaffRoleMapInfo>() ?? new List<BiStaffRoleMapInfo>();
        /// <summary>
        /// 楼面实体
        /// </summary>
        public List<BiFloorInfo> Floors => CacheManager.GetCacheData<BiFloorInfo>() ?? new List<BiFloorInfo>();

        /// <summary>
        /// 项目实体
        /// </summary>
        public List<EmProjectInfo> EmProjects => CacheManager.GetCacheData<EmProjectInfo>() ?? new List<EmProjectInfo>();

        /// <summary>
        /// 收支小类
        /// </summary>
        public List<BiIncomeSubjectInfo> IncomeSubjects => CacheManager.GetCacheData<BiIncomeSubjectInfo>() ?? new List<BiIncomeSubjectInfo>();

        /// <summary>
        /// 促销活动菜品详情字典
        /// </summary>
        public Dictionary<long, List<PromoActivityDetailModel>> PromoActivityDetailMaps
        {
            get
            {
                // Returns the PromoActivityDetailMaps dictionary held by
                // MemPromotionActivityDishMapCache, or a new empty dictionary when there is no
                // cache.
                var cache = CacheManager.GetCache<MemPromotionActivityDishMapInfo>();
                if (cache != null)
                {
                    return ((MemPromotionActivityDishMapCache)cache).PromoActivityDetailMaps;
                }
                return new Dictionary<long, List<PromoActivityDetailModel>>();
            }
        }

        /// <summary>
        /// 促销活动单据表
        /// </summary>
        public List<MemPromotionActivityInfo> MemPromoActivities => CacheManager.GetCacheData<MemPromotionActivityInfo>() ?? new List<MemPromotionActivityInfo>();
        /// <summary>
        /// 订单优惠活动实体
        /// </summary>
        public List<PromoActivityOrderDiscountVModel> OrderDiscountActivities => CacheManager.GetCacheData<PromoActivityOrderDiscountVModel>() ?? new List<PromoActivityOrderDiscountVModel>();
        /// <summary>
        /// 分类优惠活动实体
        /// </summary>
        public List<PromoActivityCategoryDiscountVModel> CategoryDiscountActivities => CacheManager.GetCacheData<PromoActivityCategoryDiscountVModel>() ?? new List<PromoActivityCategoryDiscountVModel>();
        /// <summary>
        /// 商品优惠活动实体
        /// </summary>
        public List<PromoActivityItemDiscountVModel> ItemDiscountActivities => CacheManager.GetCacheData<PromoActivityItemDiscountVModel>() ?? new List<PromoActivityItemDiscountVModel>();
        /// <summary>
        /// 批量商品优惠活动实体
        /// </summary>
        public List<PromoActivitySpecialVModel> SpecialActivities => CacheManager.GetCacheData<PromoActivitySpecialVModel>() ?? new List<PromoActivitySpecialVModel>();
        /// <summary>
        /// 满赠服务费实体
        /// </summary>
        public List<PromoActivityFullReduceVModel> FullReduceActivites => CacheManager.GetCacheData<PromoActivityFullReduceVModel>() ?? new List<PromoActivityFullReduceVModel>();
        /// <summary>
        /// 会员日实体
        /// </summary>
        public List<PromoActivityMemberDayVModel> MemberDayActivities => CacheManager.GetCacheData<PromoActivityMemberDayVModel>() ?? new List<PromoActivityMemberDayVModel>();
        /// <summary>
        /// 会员价实体
        /// </summary>
        public List<PromoActivityMemberPriceVModel> MemberPriceActivities => CacheManager.GetCacheData<PromoActivityMemberPriceVModel>() ?? new List<PromoActivityMemberPriceVModel>();
        /// <summary>
        /// 单品促销明细表
        /// </summary>
        public List<MemPromotionActivityDishMapInfo> MemPromoActivityDishes => CacheManager.GetCacheData<MemPromotionActivityDishMapInfo>() ?? new List<MemPromotionActivityDishMapInfo>();


        /// <summary>
        /// 必带单实体
        /// </summary>
        public List<BmMustOrderPlanPublishedInfo> MustOrderPlans => CacheManager.GetCacheData<BmMustOrderPlanPublishedInfo>() ?? new List<BmMustOrderPlanPublishedInfo>();

        /// <summary>
        /// The source list for both must-order plan filters below.
        /// </summary>
        public List<MustOrderPlanVModel> MustOrderPlanModels => CacheManager.GetCacheData<MustOrderPlanVModel>() ?? new List<MustOrderPlanVModel>();


        /// <summary>
        /// Plans that apply when an order is created: enabled, with trigger OfferCreation, and
        /// matching the floor, weekday (0 is Sunday), time span, day of month, channel and date
        /// range at this moment. The floor, day and channel lists are compared by whole
        /// comma-separated entries.
        /// </summary>
        public List<MustOrderPlanVModel> GetCreateOrderMustOrderPlans(long floorId, ChannelType channelType)
        {
            // Read once, so every condition in the filter uses the same moment.
            var now = RMSDateTime.Now;
            // A flag equal to Y accepts the plan outright. N requires the matching check, and any
            // other flag value rejects the plan. ValidWeeks is tested with string Contains, which
            // works for single-digit weekday numbers from 0 to 6. Time spans are inclusive at both
            // ends. The date range compares the full current date and time, so an end date stored
            // at 00:00 excludes the rest of that day.
            return Instance.MustOrderPlanModels?.Where(m =>
            m.MustOrderPlan.IsEnable == (int)YesOrNo.Y &&
            m.MustOrderPlan.TriggerRule == (int)BusinessLogicCommon.Enums.MustOrderTriggerRule.OfferCreation &&
            (m.MustOrderPlan.IsAllFloor == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllFloor == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidFloorIdList, floorId.ToStr()))) &&
            m.MustOrderPlan.ValidWeeks.Contains(((int)now.DayOfWeek).ToStr()) &&
            (m.MustOrderPlan.IsAllTimespans == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllTimespans == (int)YesOrNo.N && m.MustOrderPlan.ValidTimespansList.Any(m => m.BeginTime <= now.TimeOfDay && m.EndTime >= now.TimeOfDay))) &&
            (m.MustOrderPlan.IsAllDays == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllDays == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidDays, now.Day.ToStr()))) &&
            (m.MustOrderPlan.IsAllChannel == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllChannel == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidSaleChannels, ((int)channelType).ToStr()))) &&
            (m.MustOrderPlan.IsAllDate == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllDate == (int)YesOrNo.N && m.MustOrderPlan.ValidBeginDate <= now && m.MustOrderPlan.ValidEndDate >= now))).ToList() ?? new List<MustOrderPlanVModel>();
        }

        /// <summary>
        /// Uses the same filters as the creation variant, except that it takes every trigger rule
        /// above OfferCreation. Because one uses == and the other &gt;, no plan is returned by both
        /// methods.
        /// </summary>
        public List<MustOrderPlanVModel> GetSaveOrderMustOrderPlans(long floorId, ChannelType channelType)
        {
            var now = RMSDateTime.Now;
            return Instance.MustOrderPlanModels?.Where(m =>
            m.MustOrderPlan.IsEnable == (int)YesOrNo.Y &&
            m.MustOrderPlan.TriggerRule > (int)BusinessLogicCommon.Enums.MustOrderTriggerRule.OfferCreation &&
            (m.MustOrderPlan.IsAllFloor == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllFloor == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidFloorIdList, floorId.ToStr()))) &&
            m.MustOrderPlan.ValidWeeks.Contains(((int)now.DayOfWeek).ToStr()) &&
            (m.MustOrderPlan.IsAllTimespans == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllTimespans == (int)YesOrNo.N && m.MustOrderPlan.ValidTimespansList.Any(m => m.BeginTime <= now.TimeOfDay && m.EndTime >= now.TimeOfDay))) &&
            (m.MustOrderPlan.IsAllDays == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllDays == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidDays, now.Day.ToStr()))) &&
            (m.MustOrderPlan.IsAllChannel == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllChannel == (int)YesOrNo.N && ListHasEntry(m.MustOrderPlan.ValidSaleChannels, ((int)channelType).ToStr()))) &&
            (m.MustOrderPlan.IsAllDate == (int)YesOrNo.Y || (m.MustOrderPlan.IsAllDate == (int)YesOrNo.N && m.MustOrderPlan.ValidBeginDate <= now && m.MustOrderPlan.ValidEndDate >= now))).ToList() ?? new List<MustOrderPlanVModel>();
        }

        /// <summary>
        /// 逗号分隔列表中是否包含完整的项
        /// </summary>
        private static bool ListHasEntry(string list, string entry)
        {
            // A null list gives false. Empty pieces are skipped and each piece is trimmed before
            // comparison, but the entry itself is not. Example: "12, 5" contains entry "5" but not
            // "1".
            return list?.Split(',', StringSplitOptions.RemoveEmptyEntries).Any(x => x.Trim() == entry) == true;
        }

        /// <summary>
        /// 必带单详情
        /// </summary>
        public List<BmMustOrderPlanDetailPublishedInfo> MustOrderPlanDetails => CacheManager.GetCacheData<BmMustOrderPlanDetailPublishedInfo>() ?? new List<BmMustOrderPlanDetailPublishedInfo>();

        /// <summary>
        /// 服务费方案计划
        /// </summary>
        public List<BmServiceFeePlanPublishedInfo> ServiceFeePlans => CacheManager.GetCacheData<BmServiceFeePlanPublishedInfo>() ?? new List<BmServiceFeePlanPublishedInfo>();

        /// <summary>
        /// Read by GetServiceFeePlans, which passes it on to BusinessHelper.GetServiceFeePlans.
        /// </summary>
        public List<ServiceFeePlanVModel> ServiceFeePlanModels => CacheManager.GetCacheData<ServiceFeePlanVModel>() ?? new List<ServiceFeePlanVModel>();

        /// <summary>
        /// 服务费方案计划详情
        /// </summary>
        public List<BmServiceFeePlanDetailPublishedInfo> ServiceFeePlanDetails => CacheManager.GetCacheData<BmServiceFeePlanDetailPublishedInfo>() ?? new List<BmServiceFeePlanDetailPublishedInfo>();

        /// <summary>
        /// 客显方案
        /// </summary>
        public List<BmDishShowPlanInfo> DishShowPlans => CacheManager.GetCacheData<BmDishShowPlanInfo>() ?? new List<BmDishShowPlanInfo>();


        public List<DishShowPlanVModel> DishShowPlanModels => CacheManager.GetCacheData<DishShowPlanVModel>() ?? new List<DishShowPlanVModel>();

        /// <summary>
        /// 客显方案详情
        /// </summary>
        public List<BmDishShowPlanDetailInfo> DishShowPlanDetails => CacheManager.GetCacheData<BmDishShowPlanDetailInfo>() ?? new List<BmDishShowPlanDetailInfo>();

        /// <summary>
        /// 客显方案详情关联表
        /// </summary>
        public List<BmDishShowPlanDetailMapInfo> DishShowPlanDetailMaps => CacheManager.GetCacheData<BmDishShowPlanDetailMapInfo>() ?? new List<BmDishShowPlanDetailMapInfo>();

        /// <summary>
        /// 快捷交班
        /// </summary>
        public List<BiHandoverShiftInfo> HandoverShifts => CacheManager.GetCacheData<BiHandoverShiftInfo>() ?? new List<BiHandoverShiftInfo>();

        /// <summary>
        /// 出票/打单样式实体
        /// </summary>
        public List<BmTicketStyleInfo> TicketStyles => CacheManager.GetCacheData<BmTicketStyleInfo>() ?? new List<BmTicketStyleInfo>();

        /// <summary>
        /// 出票/打单设置
        /// </summary>
        public List<BiTicketOutInfo> TicketOuts => CacheManager.GetCacheData<BiTicketOutInfo>() ?? new List<BiTicketOutInfo>();

        public List<TicketOutVModel> TicketOutModels => CacheManager.GetCacheData<TicketOutVModel>() ?? new List<TicketOutVModel>();

        /// <summary>
        /// 出票/打单行
        /// </summary>
        public List<BiTicketOutDetailInfo> TicketOutDetails => CacheManager.GetCacheData<BiTicketOutDetailInfo>() ?? new List<BiTicketOutDetailInfo>();
        /// <summary>
        /// 出票/堂食外卖外带设置
        /// </summary>
        public List<BiTicketOutDetailTakeoutInfo> TicketOutTakeoutDetails => CacheManager.GetCacheData<BiTicketOutDetailTakeoutInfo>() ?? new List<BiTicketOutDetailTakeoutInfo>();

        /// <summary>
        /// 打印机设置
        /// </summary>
        public List<BiPrinterInfo> PrinterInfos => CacheManager.GetCacheData<BiPrinterInfo>() ?? new List<BiPrinterInfo>();

        public List<BiPrinterTicketOutMapInfo> PrinterTicketOutMaps => CacheManager.GetCacheData<BiPrinterTicketOutMapInfo>() ?? new List<BiPrinterTicketOutMapInfo>();

        /// <summary>
        /// 优惠活动、码值优惠券实体
        /// </summary>
        public List<MemPromotionRuleInfo> PromoRules => CacheManager.GetCacheData<MemPromotionRuleInfo>() ?? new List<MemPromotionRuleInfo>();

        public List<PromoRuleVModel> PromoRuleModels => CacheManager.GetCacheData<PromoRuleVModel>() ?? new List<PromoRuleVModel>();

        /// <summary>
        /// 优惠券优惠券记录实体类
        /// </summary>
        public List<MemCouponTemplateRecordInfo> CouponTemplateRecord => CacheManager.GetCacheData<MemCouponTemplateRecordInfo>() ?? new List<MemCouponTemplateRecordInfo>();

        /// <summary>
        /// 优惠券模版记录菜品关系实体类
        /// </summary>
        public List<MemCouponTemplateDishMapInfo> CuponTemplateDishMaps => CacheManager.GetCacheData<MemCouponTemplateDishMapInfo>() ?? new List<MemCouponTemplateDishMapInfo>();

        /// <summary>
        /// 会员预定宴会类型实体
        /// </summary>
        public List<BoBookingBanquetTypeInfo> BookingBanquetTypes => CacheManager.GetCacheData<BoBookingBanquetTypeInfo>() ?? new List<BoBookingBanquetTypeInfo>();

        /// <summary>
        /// 会员等级表
        /// </summary>
        public List<MemCardLevelInfo> CardLevels => CacheManager.GetCacheData<MemCardLevelInfo>() ?? new List<MemCardLevelInfo>();

        /// <summary>
        /// 卡等级积分实体
        /// </summary>
        public List<MemCardLevelScoreDishMapInfo> CardLevelScoreDishes => CacheManager.GetCacheData<MemCardLevelScoreDishMapInfo>() ?? new List<MemCardLevelScoreDishMapInfo>();

        /// <summary>
        /// 门店适用等级设置
        /// </summary>
        public List<MemCardTypeConsumeRuleInfo> CardTypeConsumeRules => CacheManager.GetCacheData<MemCardTypeConsumeRuleInfo>() ?? new List<MemCardTypeConsumeRuleInfo>();

        /// <summary>
        /// 会员卡可用消费规则 实体
        /// </summary>
        public List<MemCardTypeConsumeRuleDishMapInfo> CardTypeConsumeRuleDishes => CacheManager.GetCacheData<MemCardTypeConsumeRuleDishMapInfo>() ?? new List<MemCardTypeConsumeRuleDishMapInfo>();

        /// <summary>
        /// 员工提成方案实体
        /// </summary>
        public List<BmStaffCommissionPlanInfo> StaffCommissionPlans => CacheManager.GetCacheData<BmStaffCommissionPlanInfo>() ?? new List<BmStaffCommissionPlanInfo>();

        /// <summary>
        /// 单位实体
        /// </summary>
        public List<BiUnitInfo> Units => CacheManager.GetCacheData<BiUnitInfo>() ?? new List<BiUnitInfo>();

        /// <summary>
        /// 多时段菜单表
        /// </summary>
        public List<BmDishTimeMenuPublishedInfo> TimeMenus => CacheManager.GetCacheData<BmDishTimeMenuPublishedInfo>() ?? new List<BmDishTimeMenuPublishedInfo>();

        /// <summary>
        /// 多时段菜单详情表
        /// </summary>
        public List<BmDishTimeMenuDetailPublishedInfo> TimeMenuDetails => CacheManager.GetCacheData<BmDishTimeMenuDetailPublishedInfo>() ?? new List<BmDishTimeMenuDetailPublishedInfo>();

        /// <summary>
        ///多时段菜单详情表列表
        /// </summary>
        public List<DishTimeMenuVModel> TimeMenuModels => CacheManager.GetCacheData<DishTimeMenuVModel>() ?? new List<DishTimeMenuVModel>();

        /// <summary>
        /// 线上预订-菜单实体
        /// </summary>
        public List<PreOrderMenuVModel> PreOrderMenus => CacheManager.GetCacheData<PreOrderMenuVModel>() ?? new List<PreOrderMenuVModel>();

        /// <summary>
        /// 餐厅第二屏幕设置方案
        /// </summary>
        public List<BiSecondScreenSettingPlanInfo> SecondScreenSettingPlans => CacheManager.GetCacheData<BiSecondScreenSettingPlanInfo>() ?? new List<BiSecondScreenSettingPlanInfo>();

        public SecondScreenConfig CurrentSecondScreenConfig
        {
            get
            {
                // Only the first plan is used; any further plans in the cache are ignored.
                var secondScreenSettingPlan = SecondScreenSettingPlans.FirstOrDefault();
                if (secondScreenSettingPlan != null)
                {
                    // The integer show types are cast to their enums. A C# enum cast accepts any
                    // integer, so values outside the enum pass through unchanged.
                    return new SecondScreenConfig()
                    {
                        Id = secondScreenSettingPlan.Id,
                        IsEnable = secondScreenSettingPlan.IsEnable,
                        OrderingConfig = secondScreenSettingPlan.OrderingConfig,
                        OrderingShowType = (SecondScreenOrderingShowType)secondScreenSettingPlan.OrderingShowType,
                        OrgId = secondScreenSettingPlan.OrgId,
                        SettingPlanId = secondScreenSettingPlan.SettingPlanId,
                        SettingPlanName = secondScreenSettingPlan.SettingPlanName,
                        WhitoutOrderConfig = secondScreenSettingPlan.WhitoutOrderConfig,
                        WhitoutOrderShowType = (SecondScreenWithoutOrderShowType)secondScreenSettingPlan.WhitoutOrderShowType
                    };
                }
                // This default needs ServiceContext.Current.Shop for OrgId. Both config members
                // are stored as JSON strings serialised with Json.NET.
                return new SecondScreenConfig()
                {
                    OrgId = ServiceContext.Current.Shop.OrgId,
                    SettingPlanName = "默认方案",
                    IsEnable = (int)YesOrNo.Y,
                    OrderingConfig = JsonConvert.SerializeObject(new SecondScreenOrderingConfig()
                    {
                        IsShowAssets = true,
                        IsShowDishPrice = true,
                        IsShowBalanceAtCheckout = true,
                        IsShowLoginGuide = true,
                        IsShowNameLevel = true,
                        IsShowQRCode = true,
                        IsShowStoredDiscount = true,
                        IsShowWeight = true,
                        ImageConfig = new SecondScreenCarouselImageConfig()
                        {
                            // 间隔时间类型(1：持续时间，2：单张时间)
                            IntervalType = 1,
                            CarouselImageUrl = "https://static.example/assets/login/login_ele.png,https://images.example/Images/bg.png",
                            IntervalSeconds = 3,
                            SwiperOptionsJson = "{\"effect\":\"fade\"}",
                        }
                    }),
                    OrderingShowType = SecondScreenOrderingShowType.NameLevel,
                    WhitoutOrderConfig = JsonConvert.SerializeObject(new SecondScreenCarouselImageConfig()
                    {
                        // 间隔时间类型(1：持续时间，2：单张时间)
                        IntervalType = 1,
                        CarouselImageUrl = "",
                        IntervalSeconds = 3,
                        SwiperOptionsJson = "{\"loop\":false}",
                    }),
                    WhitoutOrderShowType = SecondScreenWithoutOrderShowType.BusinessInfo
                };
            }
        }

        /// <summary>
        /// 移除指定类型的缓存
        /// </summary>
        public void RemoveCache<T>(bool onlyLocal = false) where T : new()
        {
            // Passes onlyLocal straight through to CacheManager.RemoveCache.
            CacheManager.RemoveCache<T>(onlyLocal);
        }

        /// <summary>
        /// 默认会员支付方式
        /// </summary>
        public BiPaymentPatternInfo GetDefaultMemberPay()
        {
            // The first entry with type code 20 and IsSystem equal to 1. Unlike the cash and scan
            // lookups below, this returns null rather than throwing when none exists.
            return PaymentTypes?.Find(m => m.PaymentPatternType == 20 && m.IsSystem == 1);
        }

        /// <summary>
        /// 挂账付款方式
        /// </summary>
        public List<BiPaymentPatternInfo> GetCreditPaymentType()
        {
            // FindAll returns an empty list when no active entry with type code 50 exists.
            return PaymentTypes?.FindAll(m => m.StatusCode == 1 && m.PaymentPatternType == 50);
        }

        /// <summary>
        /// 默认扫码付款方式
        /// </summary>
        public BiPaymentPatternInfo GetDefaultScanPayment()
        {
            // Needs an entry with type code 60 and IsSystem equal to 1, with no fallback, and
            // throws MessageException when none is found.
            var payment = PaymentTypes?.Find(m => m.PaymentPatternType == 60 && m.IsSystem == 1);
            if (payment == null)
            {
                throw new MessageException("未找到有效的现金付款方式！");
            }
            return payment;
        }

        /// <summary>
        /// 默认现金付款方式
        /// </summary>
        public BiPaymentPatternInfo GetDefaultCashPayment()
        {
            // The list is read once, so both searches below run against the same snapshot.
            var paymentTypes = PaymentTypes;
            var payment = paymentTypes?.Find(m => m.PaymentPatternType == 10 && m.IsSystem == 1);
            // Falls back to any entry with type code 10 when no system one exists. Example: a
            // single non-system type-10 entry is returned instead of an exception.
            payment ??= paymentTypes?.Find(m => m.PaymentPatternType == 10);
            if (payment == null)
            {
                throw new MessageException("未找到有效的现金付款方式！");
            }
            return payment;
        }

        /// <summary>
        /// 结账可用的团购券付款方式
        /// </summary>
        public List<BiPaymentPatternInfo> GetCheckoutGroupCouponPayments()
        {
            // PayScene and PayTerminal are matched as substrings of their text, not as separate
            // list entries. Only type codes 100, 101 and 103 pass the final check.
            return PaymentTypes.Where(m => m.PaymentPatternType != 200
                && m.PayScene.Contains(100.ToStr())
                && m.PayTerminal.Contains(100.ToStr())
                && (m.PaymentPatternType == 100 || m.PaymentPatternType == 101 || m.PaymentPatternType == 103)).ToList();
        }

        /// <summary>
        /// Reads PaymentPatternType from pay, which must not be null, and uses the integer
        /// overload.
        /// </summary>
        public ThirdPlatformType GetGroupPlatformTypeByPayment(BiPaymentPatternInfo pay)
        {
            return GetGroupPlatformTypeByPayment(pay.PaymentPatternType);
        }

        /// <summary>
        /// Delegates the mapping to BusinessHelper.GetGroupPlatformTypeByPayment.
        /// </summary>
        public ThirdPlatformType GetGroupPlatformTypeByPayment(int paymentPatternType)
        {
            return BusinessHelper.GetGroupPlatformTypeByPayment(paymentPatternType);
        }

        /// <summary>
        /// Static helper that delegates to BusinessHelper.IsGroupPay.
        /// </summary>
        public static bool IsGroupPay(PaymentPatternType pay)
        {
            return BusinessHelper.IsGroupPay(pay);
        }

        /// <summary>
        /// Passes the type code of pay to BusinessHelper; pay must not be null.
        /// </summary>
        public string GetGroupPlatformTypeNameByPayment(BiPaymentPatternInfo pay)
        {
            return BusinessHelper.GetGroupPlatformTypeNameByPayment(pay.PaymentPatternType);
        }

        /// <summary>
        /// 楼面实体，通过floorId获取
        /// </summary>
        public BiFloorInfo GetFloorById(long floorId)
        {
            // Returns null when the floor id is unknown.
            return Floors?.Find(m => m.FloorId == floorId);
        }

        public async Task HotReLoad()
        {
            // First pass: only table entities are initialised, up to twice the processor count at
            // a time, for example 16 at once on 8 cores. Every other item leaves its loop at once
            // through the break.
            await Parallel.ForEachAsync(CacheManager.AllCacheData, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount * 2 }, async (o, _) =>
            {
                // Up to six attempts per item. The break runs after a success or when the item is
                // skipped by the type check, and a sixth failure ends the loop silently.
                for (var i = 0; i < 6; i++)
                {
                    try
                    {
                        if (o.IsTableEntity())
                        {
                            o.InitCacheData();
                        }
                        break;
                    }
                    catch
                    {
                        // No delay follows the last failed attempt, so at most five 100 ms waits
                        // occur per item.
                        if (i < 5)
                        {
                            await Task.Delay(100, _);
                        }
                    }
                }
            });
            // Second pass: every cache that is not a table entity, started only after the first
            // pass has finished, with the same retry rules.
            await Parallel.ForEachAsync(CacheManager.AllCacheData, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount * 2 }, async (o, _) =>
            {
                for (var i = 0; i < 6; i++)
                {
                    try
                    {
                        if (!o.IsTableEntity())
                        {
                            o.InitCacheData();
                        }
                        break;
                    }
                    catch
                    {
                        if (i < 5)
                        {
                            await Task.Delay(100, _);
                        }
                    }
                }
            });
            // PackageView is removed locally after both passes. The next line reads the property
            // and discards the result, which calls GetCacheData for PackageView right after the
            // removal.
            CacheManager.RemoveCache<PackageView>(true);
            _ = Instance.PackageView;
            // Not awaited, so HotReLoad completes while the warmup may still be running.
            StartRuntimeWarmup();
        }

        /// <summary>
        /// 启动后台预热(同一时间只运行一个)
        /// </summary>
        private void StartRuntimeWarmup()
        {
            lock (runtimeWarmupLock)
            {
                // A request made while a warmup is still running is dropped, not queued.
                if (!runtimeWarmupTask.IsCompleted)
                {
                    return;
                }
                // Runs on the thread pool. WarmupRuntime catches its own exceptions, so the stored
                // task does not fault from them.
                runtimeWarmupTask = Task.Run(WarmupRuntime);
            }
        }

        /// <summary>
        /// 后台预热计算逻辑与实体拷贝
        /// </summary>
        private void WarmupRuntime()
        {
            // Makes throwaway calls into pricing, amount-logic serialisation and DeepCloneByEmit
            // on new objects; every result is discarded.
            try
            {
                try
                {
                    // Uses the first table's id, or 0 when there are no tables. Failures here are
                    // ignored so that the remaining steps still run.
                    BusinessLogicBiz.FindDishPriceViewList(Tables.FirstOrDefault()?.DiningTableId ?? 0, channelType: ChannelType.Unknown);
                }
                catch
                {
                }
                // Builds a minimal ConsumptionLogic input: one empty pay with no refunds, one
                // empty promo, no deposits, and one order with one fee and one item.
                var consumption = new ConsumptionData();
                var pays = new List<ConsumptionPayVModel>
                {
                    new()
                    {
                        Pay = new ConsumptionPayData(),
                        Refunds = []
                    }
                };
                var promos = new List<ConsumptionPromoData>
                {
                   new()
                };
                var deposits = new List<ConsumptionDepositData>();
                var orders = new List<OrderModel>
                {
                    new(new OrderData(),[new OrderFeeData()],[new OrderItemData()])
                };
                // The serialised result is passed straight back to DeserializeAmountLogic, so both
                // directions run once.
                var json = ConsumptionLogic.SerializeAmountLogic(new ConsumptionLogic(consumption, pays, promos, deposits, orders));
                json.Clone();
                ConsumptionLogic.DeserializeAmountLogic(json);

                // DeepCloneByEmit is called on a one-row ticket list and on a default instance of
                // each entity type listed, and every result is discarded.
                new List<TicketRow>
                {
                    new TicketRow()
                }.DeepCloneByEmit();
                new BiRequestInfo().DeepCloneByEmit();
                new PosDaySettlementInfo().DeepCloneByEmit();
                new PosOrderDishInfo().DeepCloneByEmit();
                new BiFloorInfo().DeepCloneByEmit();
                new BiStaffInfo().DeepCloneByEmit();
                new BiDiningTableInfo().DeepCloneByEmit();
                new PosOrderInfo().DeepCloneByEmit();
                new BiDishInfo().DeepCloneByEmit();
                new BiPaymentPatternInfo().DeepCloneByEmit();
                new PosConsumptionInfo().DeepCloneByEmit();
                new PosConsumptionPayInfo().DeepCloneByEmit();
                new PosHandoverInfo().DeepCloneByEmit();
                new BiDishTypeInfo().DeepCloneByEmit();
                new BiReasonInfo().DeepCloneByEmit();
                new BiDepartmentInfo().DeepCloneByEmit();
                new PosDishSaleOutInfo().DeepCloneByEmit();
                new BiRequestTypeInfo().DeepCloneByEmit();

                // The promotion and order amount models are handled in their own method, after the
                // entity types above.
                WarmupAmountModels();
            }
            catch (Exception exception)
            {
                // An exception from any step after the pricing call ends the warmup early; it is
                // logged and the rest is skipped.
                LogUtil.Error("后台预热实体失败", exception);
            }
        }

        /// <summary>
        /// 预热优惠及订单金额相关模型的拷贝
        /// </summary>
        private static void WarmupAmountModels()
        {
            // Calls DeepCloneByEmit on single-element lists of each promotion activity type and of
            // the order and consumption data types, and discards the results.
            new List<PromoActivityFullReduceVModel>
            {
                new PromoActivityFullReduceVModel()
            }.DeepCloneByEmit();
            new List<PromoActivityOrderDiscountVModel>
            {
                new PromoActivityOrderDiscountVModel()
            }.DeepCloneByEmit();
            new List<PromoActivityCategoryDiscountVModel>
            {
                new PromoActivityCategoryDiscountVModel()
            }.DeepCloneByEmit();
            new List<PromoActivityItemDiscountVModel>
            {
                new PromoActivityItemDiscountVModel()
            }.DeepCloneByEmit();
            new List<PromoActivitySpecialVModel>
            {
                new PromoActivitySpecialVModel()
            }.DeepCloneByEmit();
            new List<PromoActivityMemberDayVModel>
            {
                new PromoActivityMemberDayVModel()
            }.DeepCloneByEmit();
            new List<PromoActivityMemberPriceVModel>
            {
                new PromoActivityMemberPriceVModel()
            }.DeepCloneByEmit();
            new List<OrderItemData>
            {
                new OrderItemData()
            }.DeepCloneByEmit();
            new List<OrderFeeData>
            {
                new OrderFeeData()
            }.DeepCloneByEmit();
            new List<ConsumptionPromoData>
            {
                new ConsumptionPromoData()
            }.DeepCloneByEmit();
            new List<ConsumptionPayVModel>
            {
                // Mirrors the pay built in WarmupRuntime: an empty pay record with an empty refund
                // list.
                new ConsumptionPayVModel()
                {
                    Pay = new ConsumptionPayData(),
                    Refunds = []
                }
            }.DeepCloneByEmit();
        }

        /// <summary>
        /// The same as GetServiceFeePlans with autoPlanType fixed at 1.
        /// </summary>
        public static List<ServiceFeePlanVModel> GetCurrentAutoServiceFees(long floorId)
        {
            return GetServiceFeePlans(floorId, 1);
        }


        /// <summary>
        /// Static, so it reads the plan models through Instance and leaves the filtering to
        /// BusinessHelper.GetServiceFeePlans.
        /// </summary>
        public static List<ServiceFeePlanVModel> GetServiceFeePlans(long floorId, int autoPlanType = 0)
        {
            return BusinessHelper.GetServiceFeePlans(floorId, Instance.ServiceFeePlanModels, autoPlanType);
        }

        /// <summary>
        /// 默认会员卡消费规则(平台默认的条件宽松的)
        /// </summary>
        public MemCardTypeConsumeRuleInfo GetCardTypeConsumeRuleByCardTypeId(long cardTypeId)
        {
            // Returns the first rule for the card type whose BasicConfigVm.OrgIds contains the
            // current shop's OrgId. A missing config or org list makes the null-safe chain false,
            // and the method then returns null when no rule matches.
            return CardTypeConsumeRules?.FirstOrDefault(m => m.CardTypeId == cardTypeId && m.BasicConfigVm?.OrgIds?.Contains(ShopConfig.Instance.OrgId) == true);
        }

        /// <summary>
        /// 积分抵扣配置 通过会员卡等级Id
        /// </summary>
        public CardLevelScoreCashOffsetConfig GetScoreUseRuleByLevelId(long levelId)
        {
            // The null-conditional chain returns null if the level, its ScoreConfigVm or the
            // offset config is missing.
            return CardLevels?.FirstOrDefault(m => m.CardLevelId == levelId)?.ScoreConfigVm?.CardLevelScoreCashOffsetConfig;
        }

        /// <summary>
        /// 获取门店提成会员列表
        /// </summary>
        public List<BiStaffInfo> GetConsumptionCommissionSaffs()
        {
            // The org id is converted to a string once, so it can be compared with the
            // comma-separated ValidOrgIds entries.
            var currentOrgId = ShopConfig.Instance.OrgId.ToStr();
            // Keeps enabled, normal, order-type plans that are valid now, with both date bounds
            // strict, and that list the current org. The ValidOrgIds entries are compared without
            // trimming, so "12,34" matches org 34 but "12, 34" does not.
            var commissionCards = StaffCommissionPlans.Where(m => m.IsEnable == (int)YesOrNo.Y && m.StatusCode == (int)PublicDataStatus.Normal && m.CommissionType == (int)PlanType.OrderPlan && (m.IsAllDate == (int)YesOrNo.Y || (m.IsAllDate == (int)YesOrNo.N && m.ValidBeginDate < RMSDateTime.Now && m.ValidEndDate > RMSDateTime.Now)) && (m.ValidOrgIds?.Split(",", StringSplitOptions.RemoveEmptyEntries)?.Any(m => m == currentOrgId) == true));
            // Any stops at the first matching plan. When one exists, every enabled non-system
            // staff member is returned, whatever the plan's contents.
            if (commissionCards.Any())
            {
                return Staffs?.Where(m => m.IsSystem == 0 && m.IsEnable == 1)?.ToList() ?? new();
            }
            return new();
        }


        public static async Task<bool> IsHost()
        {
            // Reads the global config from the database through PosConfigService, not from the
            // cache. Returns true only when ApiRunFlag equals this device's id under ordinal
            // string comparison.
            var config = await new PosConfigService().GetGlobalConfigFromDb();
            if ((config?.ApiRunFlag ?? "").Equals(WindowsHelper.GetDeviceId())) return true;

            return false;
        }

        /// <summary>
        /// 优惠券模板优惠券记录菜品关系实体类 根据优惠券记录模板Id
        /// </summary>
        public static List<CouponDishMapVModel> GetCouponDishMapsByTemplateRecordIds(long templateRecordId)
        {
            // Static lookup in the coupon template dish dictionary; an unknown template record id
            // gives a new empty list.
            var cache = CacheManager.GetCache<MemCouponTemplateDishMapInfo>();
            return cache != null && ((MemCouponTemplateDishMapCache)cache).CouponTemplateDishMapDic.TryGetValue(templateRecordId, out var CouponTemplateDishMapDic)
                ? CouponTemplateDishMapDic
                : new List<CouponDishMapVModel>();
        }

        /// <summary>
        /// 优惠券模板优惠券记录菜品关系实体类 根据优惠券记录模板
        /// </summary>
        public static Dictionary<long, List<CouponDishMapVModel>> GetCouponTemplateDishMapDic()
        {
            // Returns the dictionary held by MemCouponTemplateDishMapCache, or a new empty
            // dictionary when there is no cache.
            var cache = CacheManager.GetCache<MemCouponTemplateDishMapInfo>();
            return cache != null ? ((MemCouponTemplateDishMapCache)cache).CouponTemplateDishMapDic : new Dictionary<long, List<CouponDishMapVModel>>();
        }

        /// <summary>
        /// 所有促销根据促销Id获取促销详情
        /// </summary>
        /// <param name="promoActivityId">促销id</param>
        /// <returns></returns>
        public List<PromoActivityDetailModel> GetPromoActivityDetailsByPromoActivityId(long promoActivityId)
        {
            // Returns a new empty list when the activity has no detail entry.
            return PromoActivityDetailMaps.TryGetValue(promoActivityId, out var details) ? details : new List<PromoActivityDetailModel>();
        }

        /// <summary>
        /// 获取整单自动舍零规则
        /// </summary>
        /// <returns></returns>
        public static AutoRoundOffRule GetAutoRoundOffRule()
        {
            // Falls back to NoRound when there is no online config or its rule is null.
            return Instance.OnlineConfig?.AutoRoundDownRule ?? AutoRoundOffRule.NoRound;
        }
    }

    #endregion
}
