/*
 * Keeps an in-memory copy of point-of-sale base data (dishes, portions, tables, floors, staff,
 * pricing schemes and configuration) and refreshes it on a background loop. The singleton's
 * constructor starts a background thread running InitData, which calls RefreshBaseData and then
 * sleeps a configured number of seconds. Each pass sends the last version applied for every
 * LocalDataType to BatchRequestCacheData and replaces only the lists that were never loaded or
 * whose version changed. After each pass the dish view list is rebuilt from the dish, type and
 * portion lists, and the config collections are recreated. The other methods are lookups and
 * filters over the cached lists, and some pricing queries delegate to BusinessLogicBiz.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Singleton holding the cached lists; the list properties return the cached list objects
    /// themselves, and only DishViewList hands out copies.
    /// </summary>
    public class POSLocalDataCache
    {
        /// <summary>
        /// When this is API, each refresh pass reads SecurityUtil.ClientId and uses it to narrow
        /// the floor list to floors bound to that terminal; for any other value the id stays empty
        /// and all floors are kept.
        /// </summary>
        public static DTO.ClientType ClientType = DTO.ClientType.API;
        /// <summary>
        /// Maps each LocalDataType value to the UpdatedKey last applied for it. A missing entry
        /// counts as version 0, which makes the next pass take whatever the server returns for that
        /// type.
        /// </summary>
        private Dictionary<int, int> CacheRefreshFlag = new Dictionary<int, int>();
        /// <summary>
        /// Created lazily by Instance; creating it starts the refresh thread.
        /// </summary>
        private static POSLocalDataCache _instance = null;
        /// <summary>
        /// Held while RefreshBaseData swaps a cached field for newly downloaded data.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Seconds the refresh loop sleeps between passes, also after a failed pass; the
        /// constructor overrides it from app settings.
        /// </summary>
        private static int BasicaDataCacheTimeOut = 30;

        /// <summary>
        /// Set to true at the end of the first RefreshBaseData pass that runs to completion and
        /// never reset; it stays false while the lists still hold their empty initial values, or if
        /// every pass throws before the end.
        /// </summary>
        public bool IsLoaded;
        private POSLocalDataCache()
        {
            // A missing setting falls back to the string "30", and 30 is also passed to
            // TryConvertUtil.ToInt as its fallback value. With a setting of 60, each pass is
            // followed by a 60-second sleep.
            BasicaDataCacheTimeOut = TryConvertUtil.ToInt(ConfigurationManager.AppSettings["BasicaDataCacheTimeOut"] ?? "30", 30);

            //保证当前主进程初始化数据不会因为锁线程而停止
            threader = new Thread(InitData);
            // A background thread does not keep the process alive, so the endless loop in InitData
            // ends when the application exits.
            threader.IsBackground = true;
            threader.Start();
        }

        /// <summary>
        /// Creates the cache on first access, which also starts loading in the background; the
        /// lists stay empty until the first pass completes, so check IsLoaded when full data is
        /// needed.
        /// </summary>
        public static POSLocalDataCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new POSLocalDataCache();
                }

                return _instance;
            }
        }

        #region 基础数据

        /// <summary>
        /// 菜品配置信息，通过Key
        /// </summary>
        private ConfigKeyValueCollect _orderDishConfig = new OrderDishConfigKeyValueCollect();
        /// <summary>
        /// Replaced by a new OrderDishConfigKeyValueCollect at the end of every refresh pass; read
        /// the property each time instead of keeping the instance.
        /// </summary>
        public ConfigKeyValueCollect OrderDishConfig
        {
            get
            {
                return _orderDishConfig;
            }
        }

        /// <summary>
        /// 作用：是否隐藏菜品的原价
        /// </summary>
        public bool IsHideDishPrice
        {
            get
            {
                // True only when the configured value equals "1"; a null collection gives false
                // through the null-conditional and ?? operators.
                return OrderDishConfig?["IS_HIDE_DISH_PRICE"].Equals("1") ?? false;
            }
        }

        /// <summary>
        /// 作用：是否隐藏菜品的编码
        /// </summary>
        public bool IsHideDishCode
        {
            get
            {
                // Same rule as IsHideDishPrice, applied to the IS_HIDE_DISH_CODE key.
                return OrderDishConfig?["IS_HIDE_DISH_CODE"].Equals("1") ?? false;
            }
        }

        /// <summary>
        /// 系统配置信息，通过Key
        /// </summary>
        private ConfigKeyValueCollect _systemConfig = new SystemKeyValueCollect();
        /// <summary>
        /// Like OrderDishConfig, recreated as a new SystemKeyValueCollect on every refresh pass.
        /// </summary>
        public ConfigKeyValueCollect SystemConfig
        {
            get
            {
                return _systemConfig;
            }
        }

        /// <summary>
        /// 菜品类型
        /// </summary>
        private List<DishTypeInfo> _dishTypes = new List<DishTypeInfo>();
        /// <summary>
        /// Like the other list properties, returns the cached list itself, not a copy; a refresh
        /// assigns the downloaded list to the field instead of editing the current one, so a
        /// reference kept by a caller keeps showing the older data.
        /// </summary>
        public List<DishTypeInfo> DishTypes
        {
            get
            {
                return _dishTypes;
            }
            private set
            {
                _dishTypes = value;
            }
        }

        /// <summary>
        /// 菜品
        /// </summary>
        private List<DishInfo> _dishes = new List<DishInfo>();
        public List<DishInfo> Dishes
        {
            get
            {
                return _dishes;
            }
            private set
            {
                _dishes = value;
            }
        }

        /// <summary>
        /// 菜品字典
        /// </summary>
        public Dictionary<int, DishInfo> DishDic { get; set; } =
            new Dictionary<int, DishInfo>();

        /// <summary>
        /// 楼层设置
        /// </summary>
        private List<FloorSettingInfo> _floors = new List<FloorSettingInfo>();
        public List<FloorSettingInfo> Floors
        {
            get
            {
                return _floors;
            }
            private set
            {
                _floors = value;
            }
        }

        /// <summary>
        /// 餐桌类型
        /// </summary>
        private List<DiningTableTypeInfo> _tableTypes = new List<DiningTableTypeInfo>();
        public List<DiningTableTypeInfo> TableTypes
        {
            get
            {
                return _tableTypes;
            }
            private set
            {
                _tableTypes = value;
            }
        }

        /// <summary>
        /// 餐桌
        /// </summary>
        private List<DiningTableInfo> _tables = new List<DiningTableInfo>();
        public List<DiningTableInfo> Tables
        {
            get
            {
                return _tables;
            }
            private set
            {
                _tables = value;
            }
        }

        /// <summary>
        /// 假日设置
        /// </summary>
        private List<HolidaysSettingInfo> _holidays = new List<HolidaysSettingInfo>();
        public List<HolidaysSettingInfo> Holidays
        {
            get
            {
                return _holidays;
            }
            private set
            {
                _holidays = value;
            }
        }

        /// <summary>
        /// 原因
        /// </summary>
        private List<ReasonInfo> _reason = new List<ReasonInfo>();
        public List<ReasonInfo> Reason
        {
            get
            {
                return _reason;
            }
            private set
            {
                _reason = value;
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        private List<UserInfo> _users = new List<UserInfo>();
        public List<UserInfo> Users
        {
            get
            {
                return _users;
            }
            private set
            {
                _users = value;
            }
        }

        /// <summary>
        /// 员工
        /// </summary>
        private List<StaffInfo> _staffes = new List<StaffInfo>();
        public List<StaffInfo> Staffes
        {
            get
            {
                return _staffes;
            }
            private set
            {
                _staffes = value;
            }
        }

        /// <summary>
        /// 要求分类
        /// </summary>
        private List<RequestTypeInfo> _cookingTypes = new List<RequestTypeInfo>();
        public List<RequestTypeInfo> CookingTypes
        {
            get
            {
                return _cookingTypes;
            }
            private set
            {
                _cookingTypes = value;
            }
        }

        /// <summary>
        /// 要求
        /// </summary>
        private List<RequestInfo> _cookings = new List<RequestInfo>();
        public List<RequestInfo> Cookings
        {
            get
            {
                return _cookings;
            }
            private set
            {
                _cookings = value;
            }
        }

        /// <summary>
        /// 菜品规格定义
        /// </summary>
        private List<DishPortionsInfo> _dishPortions = new List<DishPortionsInfo>();
        public List<DishPortionsInfo> DishPortions
        {
            get
            {
                return _dishPortions;
            }
            private set
            {
                _dishPortions = value;
            }
        }

        /// <summary>
        /// 菜品规格映射
        /// </summary>
        private List<DishPortionsMappingInfo> _dishPortionsMapping = new List<DishPortionsMappingInfo>();
        public List<DishPortionsMappingInfo> DishPortionsMapping
        {
            get
            {
                return _dishPortionsMapping;
            }
            private set
            {
                _dishPortionsMapping = value;
            }
        }

        /// <summary>
        /// 菜品类型对应可选做法
        /// </summary>
        private List<DishTypeCookieMappingInfo> _dishTypeCookieMapping = new List<DishTypeCookieMappingInfo>();
        public List<DishTypeCookieMappingInfo> DishTypeCookieMapping
        {
            get
            {
                return _dishTypeCookieMapping;
            }
            private set
            {
                _dishTypeCookieMapping = value;
            }
        }

        /// <summary>
        /// 用餐配置
        /// </summary>
        private DiningConfigInfo _diningConfig = new DiningConfigInfo();
        public DiningConfigInfo DiningConfig
        {
            get
            {
                return _diningConfig;
            }
            private set
            {
                _diningConfig = value;
            }
        }

        public void ResetDiningConfig()
        {
            // Loads the dining config directly from BusinessSettingBiz, outside locker and without
            // touching CacheRefreshFlag, so a later refresh only overwrites it when the server
            // reports a DiningConfig version different from the one last applied.
            _diningConfig = BusinessSettingBiz.Instance.GetDiningConfig();
        }

        /// <summary>
        /// 菜品可选做法
        /// </summary>
        private List<DishCookieMappingInfo> _dishCookieMapping = new List<DishCookieMappingInfo>();
        public List<DishCookieMappingInfo> DishCookieMapping
        {
            get
            {
                return _dishCookieMapping;
            }
            private set
            {
                _dishCookieMapping = value;
            }
        }

        /// <summary>
        /// 通用字典数据
        /// </summary>
        private List<DictionaryDataInfo> _dictionaryList;
        /// <summary>
        /// Unlike the other lists, the backing field starts as null and stays null until a pass
        /// delivers DictionaryData; FindDictionaryList checks for that.
        /// </summary>
        public List<DictionaryDataInfo> DictionaryList
        {
            get
            {
                return _dictionaryList;
            }
            private set
            {
                _dictionaryList = value;
            }
        }

        /// <summary>
        /// 茶位费
        /// </summary>
        private List<TeaFeeInfo> _teaFees = new List<TeaFeeInfo>();
        public List<TeaFeeInfo> TeaFees
        {
            get
            {
                return _teaFees;
            }
            private set
            {
                _teaFees = value;
            }
        }

        /// <summary>
        /// 餐段设置
        /// </summary>
        private List<BusinessTimespanInfo> _businessTimespans = new List<BusinessTimespanInfo>();
        public List<BusinessTimespanInfo> BusinessTimespans
        {
            get
            {
                return _businessTimespans;
            }
            private set
            {
                _businessTimespans = value;
            }
        }

        /// <summary>
        /// 付款方式
        /// </summary>
        private List<PaymentPatternInfo> _paymentTypes = new List<PaymentPatternInfo>();
        public List<PaymentPatternInfo> PaymentTypes
        {
            get
            {
                return _paymentTypes;
            }
            private set
            {
                _paymentTypes = value;
            }
        }

        /// <summary>
        /// 特价方案
        /// </summary>
        private List<SpecialPriceSchemeModel> _specialPriceSchemes = new List<SpecialPriceSchemeModel>();
        public List<SpecialPriceSchemeModel> SpecialPriceSchemes
        {
            get
            {
                return _specialPriceSchemes;
            }
            private set
            {
                _specialPriceSchemes = value;
            }
        }

        /// <summary>
        /// 优惠方案
        /// </summary>
        private List<DiscountPriceSchemeViewModel> _discountPriceSchemes = new List<DiscountPriceSchemeViewModel>();
        public List<DiscountPriceSchemeViewModel> DiscountPriceSchemes
        {
            get
            {
                return _discountPriceSchemes;
            }
            private set
            {
                _discountPriceSchemes = value;
            }
        }

        /// <summary>
        /// 会员价方案
        /// </summary>
        private List<MemberPriceSchemeModel> _memberPriceSchemes = new List<MemberPriceSchemeModel>();
        public List<MemberPriceSchemeModel> MemberPriceSchemes
        {
            get
            {
                return _memberPriceSchemes;
            }
            private set
            {
                _memberPriceSchemes = value;
            }
        }

        /// <summary>
        /// 售价方案
        /// </summary>
        private List<SalePriceSchemeModel> _salePriceSchemes = new List<SalePriceSchemeModel>();
        public List<SalePriceSchemeModel> SalePriceSchemes
        {
            get
            {
                return _salePriceSchemes;
            }
            private set
            {
                _salePriceSchemes = value;
            }
        }

        #endregion

        /// <summary>
        /// Plain cast of a downloaded result to the expected type; null gives default(T), and a
        /// result of another type throws InvalidCastException, which InitData catches and logs,
        /// ending that pass early.
        /// </summary>
        public T ConvertObject<T>(object obj)
        {
            if (obj == null)
            {
                return default(T);
            }

            return (T)obj;
        }

        /// <summary>
        /// The thread running InitData, started by the constructor.
        /// </summary>
        Thread threader = null;
        /// <summary>
        /// 自动初始化
        /// </summary>
        public void InitData()
        {
            // Runs for the life of the process: each pass refreshes, then sleeps
            // BasicaDataCacheTimeOut seconds (30 gives 30 * 1000 = 30000 ms); a failed pass is
            // logged and waits the same interval before retrying.
            while (true)
            {
                try
                {
                    string target = string.Empty;
                    // The client id is only looked up for API clients; if SecurityUtil.ClientId
                    // throws, the empty target is kept and floors are not filtered in this pass.
                    if (ClientType == DTO.ClientType.API)
                    {
                        try
                        {
                            target = SecurityUtil.ClientId;
                        }
                        catch { }
                    }
                    RefreshBaseData(target);
                    System.Threading.Thread.Sleep(POSLocalDataCache.BasicaDataCacheTimeOut * 1000);
                }
                catch (Exception exp)
                {
                    LogUtil.Error("下载数据出错", exp);

                    System.Threading.Thread.Sleep(POSLocalDataCache.BasicaDataCacheTimeOut * 1000);
                }
            }
        }

        /// <summary>
        /// 获取当前 终端机器码
        /// </summary>
        /// <returns></returns>
        public PosComputerInfo GetCurrentTerminal()
        {
            // Returns null without any lookup when the MAC address is null or empty; otherwise
            // returns what PosComputerBiz finds using the address as the code.
            PosComputerInfo info = null;

            //Mac地址
            string mac = AppRuntimes.CurrentMacAddress;
            if (!string.IsNullOrEmpty(mac))
            {
                info = PosComputerBiz.Instance.GetPosComputerInfoByCode(mac);
            }
            return info;
        }

        /// <summary>
        /// Held while the dish view list is replaced after each pass.
        /// </summary>
        private static object lockDishView = new object();

        /// <summary>
        /// 刷新基础数据
        /// </summary>
        public void RefreshBaseData(string clientId)
        {
            //取回没一项数据的版本，根据版本号进行对比
            Dictionary<int, int> requestCacheDataType = new Dictionary<int, int>();
            // Every LocalDataType value is requested on every pass, each paired with the
            // UpdatedKey last applied for it, or 0 if none, so the reply can be compared per type.
            foreach (LocalDataType datatype in Enum.GetValues(typeof(LocalDataType)))
            {
                int version = CacheRefreshFlag.ContainsKey((int)datatype) ? CacheRefreshFlag[(int)datatype] : 0;
                requestCacheDataType.Add((int)datatype, version);
            }

            // The reply is keyed by the same int data type values; a key that was not requested
            // would make the indexer below throw KeyNotFoundException.
            Dictionary<int, CacheDataResult> result = BatchRequestCacheData(requestCacheDataType);

            foreach (int dataKey in result.Keys)
            {
                CacheDataResult cacheData = result[dataKey];
                // Example: with version 5 recorded, a reply with UpdatedKey 5 is skipped, while
                // UpdatedKey 6 replaces the list and records 6; a recorded 0 always takes the
                // reply, even when its UpdatedKey is also 0.
                int currentVersion = requestCacheDataType[dataKey];
                // A null entry, or one whose Result is null, leaves both the cached data and its
                // recorded version unchanged, so that type is requested again with the old version
                // on the next pass.
                if (cacheData != null)
                {
                    //原来的版本不一致，才重新下载
                    if (currentVersion == 0 || cacheData.UpdatedKey != currentVersion)
                    {
                        if (cacheData.Result != null)
                        {
                            // Each replacement is a single field assignment under locker; the
                            // property getters do not take this lock, and a reader gets either the
                            // old or the new list reference.
                            lock (locker)
                            {
                                switch (dataKey)
                                {
                                    case (int)LocalDataType.Cooking:
                                        _cookings = ConvertObject<List<RequestInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.CookingType:
                                        _cookingTypes = ConvertObject<List<RequestTypeInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DishTypeCookieMapping:
                                        _dishTypeCookieMapping = ConvertObject<List<DishTypeCookieMappingInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DiningTable:
                                        _tables = ConvertObject<List<DiningTableInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DiningTableType:
                                        _tableTypes = ConvertObject<List<DiningTableTypeInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.Dish:
                                        _dishes = ConvertObject<List<DishInfo>>(cacheData.Result);
                                        // DishDic is rebuilt together with the dish list so id
                                        // lookups match it; ToDictionary throws ArgumentException
                                        // if two dishes share a DishId, ending the pass after
                                        // _dishes was already replaced and before its version is
                                        // recorded.
                                        DishDic = _dishes.ToDictionary(k => k.DishId, v => v);
                                        break;
                                    case (int)LocalDataType.DishDeal:
                                        _dishPortions = ConvertObject<List<DishPortionsInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DishPortionsMapping:
                                        _dishPortionsMapping = ConvertObject<List<DishPortionsMappingInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DishType:
                                        _dishTypes = ConvertObject<List<DishTypeInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.Floor:
                                        _floors = ConvertObject<List<FloorSettingInfo>>(cacheData.Result);
                                        // When a client id is known and the terminal has at least
                                        // one bound floor, only those floors are kept; a null or
                                        // empty binding list keeps every downloaded floor.
                                        // Example: floors 1, 2 and 3 with bound ids [2] leave only
                                        // floor 2.
                                        if (!string.IsNullOrWhiteSpace(clientId))
                                        {
                                            var listFloorIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(clientId, (int)TerminalsBindType.FloorSetting, TerminalsType.POS);
                                            if (listFloorIds != null && listFloorIds.Count > 0)
                                            {
                                                _floors = _floors.FindAll(l => listFloorIds.Contains(l.FloorSettingId));
                                            }
                                        }
                                        break;
                                    case (int)LocalDataType.Reason:
                                        _reason = ConvertObject<List<ReasonInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.User:
                                        _users = ConvertObject<List<UserInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.Staff:
                                        _staffes = ConvertObject<List<StaffInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DiningConfig:
                                        _diningConfig = ConvertObject<DiningConfigInfo>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DishCookieMappping:
                                        _dishCookieMapping = ConvertObject<List<DishCookieMappingInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DictionaryData:
                                        _dictionaryList = ConvertObject<List<DictionaryDataInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.TeaFee:
                                        _teaFees = ConvertObject<List<TeaFeeInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.BusinessTimespan:
                                        _businessTimespans = ConvertObject<List<BusinessTimespanInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.PaymentType:
                                        _paymentTypes = ConvertObject<List<PaymentPatternInfo>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.SalePriceScheme:
                                        _salePriceSchemes = ConvertObject<List<SalePriceSchemeModel>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.SpecialPriceScheme:
                                        _specialPriceSchemes = ConvertObject<List<SpecialPriceSchemeModel>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.DiscountPriceScheme:
                                        _discountPriceSchemes = ConvertObject<List<DiscountPriceSchemeViewModel>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.MemberPriceScheme:
                                        _memberPriceSchemes = ConvertObject<List<MemberPriceSchemeModel>>(cacheData.Result);
                                        break;
                                    case (int)LocalDataType.Holidays:
                                        _holidays = ConvertObject<List<HolidaysSettingInfo>>(cacheData.Result);
                                        break;
                                    // Data types with no case here are ignored, though their
                                    // version is still recorded below.
                                    default:
                                        break;
                                }
                            }

                            // Recorded only after the data was applied, so a pass that throws
                            // before this line asks for the same type again with its previous
                            // version.
                            CacheRefreshFlag[dataKey] = cacheData.UpdatedKey;
                        }
                    }
                }
            }

            // The dish view list is rebuilt on every pass, whether or not any dish data changed,
            // and after the switch so it reflects the lists replaced in this same pass.
            lock (lockDishView)
            {
                _dishViewList = FindDishViewList();
            }

            //配置Key
            _systemConfig = new SystemKeyValueCollect();
            // Both config collections are replaced with fresh instances on every pass.
            _orderDishConfig = new OrderDishConfigKeyValueCollect();

            // Reached only when the whole pass ran without an exception.
            if (!IsLoaded)
            {
                IsLoaded = true;
            }
        }

        #region 通用字典数据取得

        /// <summary>
        /// 取得通用字典数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public List<DictionaryDataInfo> FindDictionaryList(DictionaryDataTypeEnums dataType)
        {
            // Returns an empty list while DictionaryList is still null; otherwise matches DataType
            // against the int value of the enum.
            var list = DictionaryList;
            if (list == null)
                return new List<DictionaryDataInfo>();
            return list.FindAll(o => o.DataType == (int)dataType);
        }
        #endregion

        #region 取得茶位费

        /// <summary>
        ///  取得茶位费
        /// </summary>
        /// <param name="tableTypeId"></param>
        /// <param name="bizTimeSpanId"></param>
        /// <returns></returns>
        public List<TeaFeeInfo> FindTeaFee(int tableTypeId, int bizTimeSpanId)
        {
            var list = TeaFees;
            if (list == null)
                return new List<TeaFeeInfo>();
            // A TableTypeId or BusinessTimespanId of zero or less acts as a wildcard. Example: for
            // table type 3 and timespan 2, rows (3,2), (0,2), (3,0) and (0,0) match, while (4,2)
            // and (3,5) do not.
            list = list.FindAll(o => (o.TableTypeId == tableTypeId || o.TableTypeId <= 0) && (o.BusinessTimespanId == bizTimeSpanId || o.BusinessTimespanId <= 0));
            return list == null ? new List<TeaFeeInfo>() : list;
        }
        #endregion

        #region 取得当前餐段

        /// <summary>
        /// 通过时间取得  当前的餐段，如果没有，返回null
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns> 
        public BusinessTimespanInfo GetCurrentBusinessTimespan(DateTime time)
        {
            var list = BusinessTimespans;
            // Formatting to minutes and parsing back drops seconds and milliseconds, so 11:00:45
            // compares as 11:00 and still matches a span ending at 11:00.
            DateTime now = DateTime.Parse(time.ToString("yyyy-MM-dd HH:mm"));
            foreach (BusinessTimespanInfo item in list)
            {
                // BeginTime and EndTime are time-of-day text appended to the date of the given
                // time, so both ends fall on the same calendar day.
                DateTime begin = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + item.BeginTime);
                DateTime end = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + item.EndTime);
                // End before begin means the span crosses midnight. Example: 22:00 to 02:00
                // matches 23:30 and 01:00 but not 12:00. Both ends are inclusive, and the first
                // matching span in list order wins.
                if (end < begin)
                {//夸天处理： 00：00～11：00
                    if (now <= end || now >= begin)
                    {
                        return item;
                    }
                }
                else if (now >= begin && now <= end)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 通过餐段标识取得  餐段名称
        /// </summary>
        /// <returns></returns>
        public string GetBusinessTimespanNameById(int id)
        {
            // Empty string when no span has the id; GetBusinessTimespanById below returns null
            // instead.
            var businessTimespan = BusinessTimespans.Find(o => o.BusinessTimespanId == id);
            if (businessTimespan != null)
            {
                return businessTimespan.Name;
            }
            return string.Empty;
        }

        public BusinessTimespanInfo GetBusinessTimespanById(int id)
        {
            return BusinessTimespans.Find(o => o.BusinessTimespanId == id);
        }
        #endregion

        #region 菜品及其规格获取

        private List<DishViewModel> _dishViewList = new List<DishViewModel>();

        /// <summary>
        /// Returns a fresh copy on each read: every cached view is rebuilt with cloned SaleOutInfo,
        /// Dish and DishType and cloned portions, so callers can change prices or state without
        /// touching the shared list. Each access costs one pass over all dishes and their portions.
        /// </summary>
        public List<DishViewModel> DishViewList
        {
            get
            {
                var result = new List<DishViewModel>();
                _dishViewList.ForEach(o =>
                {
                    var model = new DishViewModel()
                    {
                        SaleOutInfo = o.SaleOutInfo == null ? null : o.SaleOutInfo.Clone(),
                        Portions = new List<DishPortionsMappingViewModel>(),
                        Dish = o.Dish == null ? null : o.Dish.Clone(),
                        DishFetchPriceType = o.DishFetchPriceType,
                        DishType = o.DishType == null ? null : o.DishType.Clone()
                    };
                    // Portions is not null here because FindDishViewList only adds a view after
                    // assigning it.
                    o.Portions.ForEach(t =>
                    {
                        model.Portions.Add(t.Clone());
                    });
                    result.Add(model);
                });

                return result;
            }
        }

        /// <summary>
        /// Joins the cached dishes with their types and portion mappings into view models;
        /// RefreshBaseData stores the result, which is normally read through DishViewList.
        /// </summary>
        public List<DishViewModel> FindDishViewList()
        {
            var dishes = Dishes;

            // Distinct followed by GroupBy keeps one entry per id, the first, so duplicate ids do
            // not make ToDictionary throw.
            var dishTypeDic = DishTypes.Distinct().GroupBy(k => k.DishTypeId).ToDictionary(k => k.Key, v => v.FirstOrDefault());

            // Mappings are grouped into one list per dish, keeping every portion mapped to that
            // dish.
            var portionsMappingDic = DishPortionsMapping.Distinct().GroupBy(k => k.DishId).ToDictionary(k => k.Key, v => v.ToList());

            var listPortions = DishPortions.Distinct().GroupBy(k => k.DishPortionsId).ToDictionary(k => k.Key, v => v.FirstOrDefault());

            var result = new List<DishViewModel>();
            foreach (var item in dishes)
            {
                DishViewModel model = new DishViewModel();
                model.Dish = item.CopyToDishModel();

                // A dish whose type is not cached is left out of the result entirely.
                if (!dishTypeDic.ContainsKey(item.DishTypeId))
                    continue;
                model.DishType = dishTypeDic[item.DishTypeId].CopyToDishTypeModel();

                model.Portions = new List<DishPortionsMappingViewModel>();
                // A dish with no portion mapping is also left out, so only dishes with a known
                // type and at least one mapping reach the result.
                if (!portionsMappingDic.ContainsKey(item.DishId))
                    continue;
                portionsMappingDic[item.DishId].ForEach(o =>
                  {
                      DishPortionsInfo dishPortionsInfo = null;
                      // A mapping whose portion definition is missing still yields an entry, with
                      // empty name and serial and sort index 0.
                      if (listPortions.ContainsKey(o.DishPortionsId))
                      {
                          dishPortionsInfo = listPortions[o.DishPortionsId];
                      }
                      // Price0 takes the same value as Price, and each entry starts with Discount
                      // and MemberDiscount at 100 and DiscountType None.
                      var DishPortionsMappingViewModel = new DishPortionsMappingViewModel()
                      {
                          IsDefault = o.IsDefault == 1,
                          PortionsId = o.DishPortionsId,
                          PortionsName = dishPortionsInfo == null ? string.Empty : dishPortionsInfo.DishPortionsName,
                          PortionsSerial = dishPortionsInfo == null ? string.Empty : dishPortionsInfo.SerialNumber,
                          SortIndex = dishPortionsInfo == null ? 0 : dishPortionsInfo.SortIndex,
                          Price = o.Price,
                          VipPrice = o.VipPrice,
                          Price1 = o.Price1,
                          Price2 = o.Price2,
                          Price0 = o.Price,
                          VipPrice1 = o.VipPrice1,
                          VipPrice2 = o.VipPrice2,
                          Discount = 100,
                          MemberDiscount = 100,
                          DiscountType = OrderDishDiscountType.None,
                      };
                      model.Portions.Add(DishPortionsMappingViewModel);
                  });

                result.Add(model);
            }

            // Sorted by dish SortIndex with ties broken by DishSerial; OrderBy is stable, so equal
            // keys keep their list order.
            result = result.OrderBy(l => l.Dish.SortIndex).ThenBy(l => l.Dish.DishSerial).ToList();
            return result;
        }

        public List<DishPriceModel> FindDishViewList(DateTime orderBeginTime)
        {
            // Uses no member card, table type 0 and floor 0.
            return FindDishViewList(orderBeginTime, null, 0, 0);
        }

        public List<DishPriceModel> FindDishViewList(DateTime orderBeginTime, MemberCardViewModel memberCard, int diningTableTypeId, int floorId)
        {
            // The table type is looked up once to pick the price type, then passed along with the
            // floor; the fifth argument is 0 here where the single-dish overload passes a dish id.
            TableTypeDishPriceType TableTypeDishPriceType = OrderBiz.Instance.GetTableTypeDishPriceType(diningTableTypeId);
            return BusinessLogicBiz.FindDishPriceViewList(memberCard, TableTypeDishPriceType, orderBeginTime, true, 0, diningTableTypeId, floorId);
        }

        public DishPriceModel FindPackageSubDishViewList(int portionsId, int dishId, DateTime orderBeginTime
        , MemberCardViewModel memberCard, int diningTableTypeId)
        {
            // Builds the whole dish view list and takes the first entry for the dish id, converted
            // to a price model; null when none matches, which includes dishes left out for lacking
            // a cached type or portion mapping.
            var result = FindDishViewList().FindAll(o => o.Dish.DishId == dishId);
            DishViewModel viewModel = result.Count == 0 ? null : result[0];
            return viewModel?.ToDishPriceModel();
        }

        public List<DishPriceModel> FindDishViewList(int dishId, DateTime orderBeginTime, MemberCardViewModel memberCard, int diningTableTypeId, int floorId)
        {
            // Passes the dish id, with 0 in the position where the list overload passes the table
            // type id; the table type still decides the price type.
            TableTypeDishPriceType TableTypeDishPriceType = OrderBiz.Instance.GetTableTypeDishPriceType(diningTableTypeId);
            return BusinessLogicBiz.FindDishPriceViewList(memberCard, TableTypeDishPriceType, orderBeginTime, true, dishId, 0, floorId);
        }

        public decimal FindDishViewList(int dishId, int portionsId, DateTime orderBeginTime, MemberCardViewModel memberCard, int diningTableTypeId, int floorId)
        {
            // Prices the dish and returns CurrentPrice of the unit with the given portion id; 0.00
            // when either the dish or that portion is not found, so a zero result cannot tell a
            // free item from a missing one.
            var result = FindDishViewList(dishId, orderBeginTime, memberCard, diningTableTypeId, floorId);
            var resultModel = result.FirstOrDefault();
            if (resultModel == null)
            {
                return 0.00M;
            }
            var unitModal = resultModel.Units.Find(o => o.PortionsId == portionsId);
            if (unitModal != null)
            {
                return unitModal.CurrentPrice.CurrentPrice;
            }
            return 0.00M;
        }

        public string GetReasonTextById(int reasonId)
        {
            // Empty string when no reason has the id.
            var reason = Reason.Find(o => o.ReasonId == reasonId);
            if (reason != null)
            {
                return reason.Reason;
            }

            return string.Empty;
        }

        public DishInfo GetBaseDishById(int dishId)
        {
            // Never returns null: an unknown id gives a new DishInfo with default values, so
            // callers cannot detect a missing dish with a null check.
            DishInfo dish = DishDic.ContainsKey(dishId) ? DishDic[dishId] : null;
            if (dish == null)
                dish = new DishInfo();
            return dish;
        }

        public DishInfo GetBaseDishByCode(string dishCode)
        {
            // Linear search by DishSerial where the first match wins; an unknown code gives an
            // empty DishInfo, as in GetBaseDishById.
            var dish = Dishes.Find(o => o.DishSerial == dishCode);
            if (dish == null)
            {
                dish = new DishInfo();
            }
            return dish;
        }

        public DishTypeInfo GetBaseDishTypeById(int dishTypeId)
        {
            // Same empty-object rule, applied to dish types.
            var dishType = DishTypes.Find(o => o.DishTypeId == dishTypeId);
            if (dishType == null)
            {
                dishType = new DishTypeInfo();
            }
            return dishType;
        }

        public List<DiscountPriceSchemeViewModel> FindDiscountSchemes(DateTime time)
        {
            // Holiday dates are passed on as yyyy-MM-dd strings, and
            // BusinessLogicBiz.FindManualDiscountSchemes chooses the schemes for the time; a null
            // result becomes an empty list.
            var holidays = Instance.Holidays.Select(o => o.HolidayDate.ToString("yyyy-MM-dd")).ToList();

            var result = BusinessLogicBiz.FindManualDiscountSchemes(DiscountPriceSchemes, time, holidays);
            if (result != null)
            {
                return result;
            }

            return new List<DiscountPriceSchemeViewModel>();
        }
        #endregion

        public UserInfo GetUserInfoByUserId(int userId)
        {
            // Users are matched on their StaffId field; null when none matches.
            return Users.Find(o => o.StaffId == userId);
        }

        public StaffInfo GetStaffInfoByUserId(int userId)
        {
            // The staff lookups below search Staffes by StaffId, or by StaffSerial, and take the
            // first match.
            return Staffes.Find(o => o.StaffId == userId);
        }

        public string GetLoginNameByUserId(int userId)
        {
            var user = Staffes.Find(o => o.StaffId == userId);
            if (user != null)
            {
                // StaffSerial is the value returned as the login name.
                return user.StaffSerial;
            }
            return string.Empty;
        }

        public string GetLoginNameAndRealNameByUserId(int userId)
        {
            var user = Staffes.Find(o => o.StaffId == userId);
            if (user != null)
            {
                return user.StaffDisplayName;
            }
            return string.Empty;
        }

        public string GetRealNameByUserId(int userId)
        {
            var user = Staffes.Find(o => o.StaffId == userId);
            if (user != null)
            {
                return user.StaffName;
            }
            return "";
        }

        public int GetUserIdByLoginName(string loginName)
        {
            // Reverse of GetLoginNameByUserId; 0 when no staff member has that serial.
            var user = Staffes.Find(o => o.StaffSerial == loginName);

            if (user != null)
            {
                return user.StaffId;
            }

            return 0;
        }

        public List<DishCookieMappingInfo> FindDishCookieMappingList(int dishId)
        {
            // Ids of zero or less return an empty list without scanning.
            if (dishId <= 0)
            {
                return new List<DishCookieMappingInfo>();
            }

            return DishCookieMapping.FindAll(l => l.DishId.Equals(dishId));
        }

        public List<RequestInfo> FindCookieByDishTypeIdList(int dishTypeId = 0)
        {
            // The default id 0 selects mappings stored with dish type id 0.
            var currentTypeMapping = DishTypeCookieMapping.FindAll(o => o.DishTypeId == dishTypeId);

            var cookings = Cookings;
            // Inner join: mappings whose cooking id has no matching request are dropped, and a
            // request mapped twice appears twice. Results are ordered by the request's CreatedOn.
            return currentTypeMapping.Join(cookings,
                    Mapping => Mapping.DishCookieId, cooking => cooking.RequestId,
                    (Mapping, cooking) => new { Mapping, cooking }).OrderBy(a => a.cooking.CreatedOn).Select(a => a.cooking).ToList() ?? new List<RequestInfo>();
        }

        #region 统一下载基础数据
        /// <summary>
        /// Called by RefreshBaseData with data-type-to-version pairs; the request goes straight to
        /// SystemBiz.
        /// </summary>
        public Dictionary<int, CacheDataResult> BatchRequestCacheData(Dictionary<int, int> requestCacheDataType)
        {
            return SystemBiz.Instance.BatchRequestCacheData(requestCacheDataType);
        }
        #endregion
    }
}
