/*
 * Loads the current shop's active, audited member coupon strategies and their child rows from the
 * database, groups them into one MemCouponDTO per strategy, and keeps that list in the BaseBiz
 * cache. The singleton builds the cache in its constructor, ListMemCoupons rebuilds it when a read
 * finds nothing, and ClearCache drops it and rebuilds it. GetMemberPriceSchemeModel reads the
 * cached list and passes it through the static ConverToMemberCouponStrategyModel overloads to
 * produce MemberPriceSchemeModel objects, resolving business timespans through
 * BusinessTimeSpanBiz. Each Find* method runs one SQL query filtered by
 * ShopConfig.Instance.ShopOrg.
 */
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DbUtil = DALLALIN.RMS.Business.Infrastructure.DbUtil;
using System.Linq;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business.Member
{
    /// <summary>
    /// Singleton business object whose cached value is a List of MemCouponDTO, one per strategy
    /// returned by FindCouponStrategy.
    /// </summary>
    public class MemCouponStrategyBiz : BaseBiz
    {
        /// <summary>
        /// Null until Instance is first read, then holds the single instance.
        /// </summary>
        private static MemCouponStrategyBiz _instance = null;
        /// <summary>
        /// Private so that instances come only from Instance.
        /// </summary>
        private MemCouponStrategyBiz()
        {
            // Filling the cache here means the first read of Instance runs all eight Find*
            // queries.
            InitPriceSchemes();
        }
        public static MemCouponStrategyBiz Instance
        {
            get
            {
                // The first read creates the instance (and so loads the cache); later reads return
                // that same object.
                return _instance == null ? (_instance = new MemCouponStrategyBiz()) : _instance;
            }
        }

        /// <summary>
        /// The name this class reports to BaseBiz as its cache table.
        /// </summary>
        public override string CacheTableName
        {
            get
            {
                return "mem_coupon_strategy";
            }
        }

        /// <summary>
        /// 清理缓存，并将最新数据放入缓存
        /// </summary>
        public void ClearCache()
        {
            // Removal comes first so that the value set by InitPriceSchemes is the list the next
            // GetFromCache call sees.
            RemoveCache();
            InitPriceSchemes();
        }

        /// <summary>
        /// 初始化优惠方案
        /// </summary>
        private void InitPriceSchemes()
        {
            // Each query returns rows for every active, audited strategy of the shop's brand; the
            // child lists are matched to parents in memory below.
            var couponStrategies = FindCouponStrategy();
            var couponStrategyDetails = FindCouponStrategyDetail();
            var cardtypeMaps = FindStrategyCardtypeMap();
            var diningTableMaps = FindStrategyDiningTableTypeMap();
            var paymentPatterns = FindStrategyPaymentPattern();
            var strategyWeeks = FindStrategyWeek();
            var strategyDays = FindStrategyDay();
            var couponStrategyTimespans = FindMemCouponTimespanMap();

            // FindAll returns an empty list when nothing matches, so a strategy with no child rows
            // still gets non-null lists, and child rows whose strategy id is not among
            // couponStrategies are attached to nothing. Example: strategy 10 with two detail rows
            // and one week row gets a details list of two and a weeks list of one. Timespan maps
            // are attached only when ValidTimeType equals EnumValidTimeType.Timespan; any other
            // type gets an empty list.
            var newMemberPriceScheme = couponStrategies.Select(cs => new MemCouponDTO
            {
                MemCouponStrategy = cs,
                MemCouponStrategyDetails = couponStrategyDetails.FindAll(o => o.CouponStrategyId == cs.CouponStrategyId),
                MemStrategyCardtypeMaps = cardtypeMaps.FindAll(o => o.StrategyId == cs.CouponStrategyId),
                MemStrategyDiningTableTypeMaps = diningTableMaps.FindAll(o => o.StrategyId == cs.CouponStrategyId),
                MemStrategyPaymentPatterns = paymentPatterns.FindAll(o => o.StrategyId == cs.CouponStrategyId),
                MemStrategyWeeks = strategyWeeks.FindAll(o => o.StrategyId == cs.CouponStrategyId),
                MemStrategyDays = strategyDays.FindAll(o => o.StrategyId == cs.CouponStrategyId),
                MemCouponStrategyTimespan = cs.ValidTimeType == (int)EnumValidTimeType.Timespan ? couponStrategyTimespans.FindAll(o => o.CouponStrategyId == cs.CouponStrategyId) : new List<MemCouponStrategyTimespanMapInfo>(),
            }).ToList();

            // Replaces the cached value with the rebuilt list.
            SetCacheValue(newMemberPriceScheme);
        }
        /// <summary>
        /// 获取所有线上会员优惠券
        /// </summary>
        public List<MemCouponDTO> ListMemCoupons()
        {
            // Returns the cached list built by InitPriceSchemes.
            var datas = GetFromCache<List<MemCouponDTO>>();
            if (datas == null)
            {
                // On a cache miss the list is rebuilt from the database and read back once.
                InitPriceSchemes();
                datas = GetFromCache<List<MemCouponDTO>>();
            }
            // If the cache is still empty after the rebuild, callers get a new empty list rather
            // than null.
            return datas == null ? new List<MemCouponDTO>() : datas;
        }
        /// <summary>
        /// 通过优惠方案ID获取优惠方案(线上)
        /// </summary>
        public MemCouponDTO GetMemCoupon(int couponStrategyId)
        {
            // Returns null when no cached strategy has this id, since List.Find yields the default
            // on no match.
            return ListMemCoupons().Find(o => o.MemCouponStrategy.CouponStrategyId == couponStrategyId);
        }

        /// <summary>
        /// Converts each cached MemCouponDTO into a MemberPriceSchemeModel, turning each child list
        /// into its model list through the matching converter overload.
        /// </summary>
        public List<MemberPriceSchemeModel> GetMemberPriceSchemeModel()
        {
            var sourceList = ListMemCoupons();

            var returnList = new List<MemberPriceSchemeModel>();
            // Output order matches the cached list, which follows the order of
            // FindCouponStrategy's rows.
            sourceList.ForEach(o =>
            {
                var memberPriceScheme = new MemberPriceSchemeModel
                {
                    PriceScheme = ConverToMemberCouponStrategyModel(o.MemCouponStrategy, o.MemCouponStrategyTimespan),
                    PriceSchemeDetails = new List<MemberCouponStrategyDetailModel>(),
                    PriceSchemeMemberTypeMappings = new List<MemberCouponCardTypeMapModel>(),
                    PriceSchemeDiningTableTypes = new List<MemberCouponDiningTableTypeMapModel>(),
                    PriceSchemeWeeks = new List<MemberCouponWeekMapModel>(),
                    PriceSchemeDays = new List<MemberCouponDayMapModel>(),
                };
                o.MemCouponStrategyDetails.ForEach(t =>
                {
                    memberPriceScheme.PriceSchemeDetails.Add(ConverToMemberCouponStrategyModel(t));
                });

                o.MemStrategyCardtypeMaps.ForEach(t =>
                {
                    memberPriceScheme.PriceSchemeMemberTypeMappings.Add(ConverToMemberCouponStrategyModel(t));
                });

                o.MemStrategyDiningTableTypeMaps.ForEach(t =>
                {
                    memberPriceScheme.PriceSchemeDiningTableTypes.Add(ConverToMemberCouponStrategyModel(t));
                });

                o.MemStrategyWeeks.ForEach(t =>
                {
                    memberPriceScheme.PriceSchemeWeeks.Add(ConverToMemberCouponStrategyModel(t));

                });
                o.MemStrategyDays.ForEach(t =>
                {
                    memberPriceScheme.PriceSchemeDays.Add(ConverToMemberCouponStrategyModel(t));

                });

                // Payment patterns are copied field by field with CopyFrom instead of a
                // hand-written converter.
                memberPriceScheme.PaymentPatterns = o.MemStrategyPaymentPatterns.Select(t => t.CopyFrom<MemStrategyPaymentPatternInfo, MemStrategyPaymentPatternModel>()).ToList();

                // The detail converter does not set CouponType, so each converted detail takes it
                // from its parent strategy here.
                memberPriceScheme.PriceSchemeDetails.ForEach(t =>
                {
                    t.CouponType = o.MemCouponStrategy.CouponType;
                });

                returnList.Add(memberPriceScheme);
            });
            return returnList;
        }

        /// <summary>
        /// Maps one strategy detail row; UnitId becomes PortionsId and MemberPrice becomes Price.
        /// </summary>
        public static MemberCouponStrategyDetailModel ConverToMemberCouponStrategyModel(MemCouponStrategyDetailInfo info)
        {
            return new MemberCouponStrategyDetailModel
            {
                CouponStrategyDetailId = info.CouponStrategyDetailId,
                CouponStrategyId = info.CouponStrategyId,
                DiscountRate = info.DiscountRate,
                ItemId = info.ItemId,
                PortionsId = info.UnitId,
                Price = info.MemberPrice,
                RoomPrice1 = info.RoomPrice1,
                RoomPrice2 = info.RoomPrice2,

            };
        }
        /// <summary>
        /// Builds the strategy model and its list of valid time windows; timespans is used only
        /// when ValidTimeType is not 1.
        /// </summary>
        public static MemberCouponStrategyModel ConverToMemberCouponStrategyModel(MemCouponStrategyInfo info, List<MemCouponStrategyTimespanMapInfo> timespans)
        {
            // The Is* flags become true only when the stored int equals YesOrNo.Yes, so any other
            // value reads as false; IsHolidayEnable is true only for
            // EnumValidHolidayType.AllEnable.
            var roomCardModel = new MemberCouponStrategyModel
            {
                AssignDiscount = info.AssignDiscount,
                AuditTime = info.AuditTime,
                CouponDetailType = info.CouponDetailType,
                CouponStrategyId = info.CouponStrategyId,
                CouponType = info.CouponType,
                DiscountType = info.DiscountType,
                IsAllMemberType = info.IsAllCardtype == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                IsAllDiningTableType = info.IsAllDiningTableType == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                IsDoubleDiscount = info.IsDoubleDiscount == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                IsHolidayEnable = info.IsHolidays == (int)EnumValidHolidayType.AllEnable,
                IsLimitPayway = info.IsLimitPayway == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                SerialNumber = info.SerialNumber,
                ValidBeginDate = info.ValidBeginDate,
                ValidEndDate = info.ValidEndDate,
                CouponName = info.CouponStrategyName,
                MemberType = info.ApplyMemberType,
            };

            roomCardModel.ValidTimes = new List<MemberCouponValidTimeSpan>();
            // Type 1 gives exactly one window taken from the strategy's own ValidBeginTime and
            // ValidEndTime.
            if (info.ValidTimeType == 1)
            {
                roomCardModel.ValidTimes.Add(new MemberCouponValidTimeSpan { BeingTime = info.ValidBeginTime, EndTime = info.ValidEndTime });
            }
            else
            {
                // Otherwise each mapped business timespan id is looked up and its begin and end
                // times added as one window, in the map order.
                timespans.ForEach(o =>
                {
                    var timespanInfo = BusinessTimeSpanBiz.Instance.FindBusinessTimespanById(o.BusinessTimespanId);
                    // A missing business timespan is logged and skipped, so ValidTimes can be
                    // shorter than timespans. Example: maps to ids 3 and 5 where only 3 exists
                    // give one window and one warning.
                    if (timespanInfo == null)
                    {
                        LogUtil.Warn("设置的会员优惠方案市别不存在！");
                        return;
                    }
                    roomCardModel.ValidTimes.Add(new MemberCouponValidTimeSpan { BeingTime = timespanInfo.BeginTime, EndTime = timespanInfo.EndTime });
                });
            }
            return roomCardModel;
        }

        /// <summary>
        /// Maps one weekday row of a strategy.
        /// </summary>
        public static MemberCouponWeekMapModel ConverToMemberCouponStrategyModel(MemStrategyWeekInfo info)
        {
            return new MemberCouponWeekMapModel
            {
                StrategyId = info.StrategyId,
                StrategyType = info.StrategyType,
                StrategyWeekId = info.StrategyWeekId,
                WeekDay = info.WeekDay,
            };
        }
        /// <summary>
        /// Maps one day-of-month row of a strategy.
        /// </summary>
        public static MemberCouponDayMapModel ConverToMemberCouponStrategyModel(MemStrategyDayInfo info)
        {
            return new MemberCouponDayMapModel
            {
                StrategyId = info.StrategyId,
                StrategyType = info.StrategyType,
                StrategyDayId = info.StrategyDayId,
                MonthDay = info.MonthDay,
            };
        }
        /// <summary>
        /// Maps one card type row; CardTypeId becomes MemberTypeId.
        /// </summary>
        public static MemberCouponCardTypeMapModel ConverToMemberCouponStrategyModel(MemStrategyCardtypeMapInfo info)
        {
            return new MemberCouponCardTypeMapModel
            {
                MemberTypeId = info.CardTypeId,
                StrategyCardtypeMapId = info.StrategyCardtypeMapId,
                StrategyId = info.StrategyId,
                StrategyType = info.StrategyType,
            };
        }
        /// <summary>
        /// Maps one dining table type row of a strategy.
        /// </summary>
        public static MemberCouponDiningTableTypeMapModel ConverToMemberCouponStrategyModel(MemStrategyDiningTableTypeMapInfo info)
        {
            return new MemberCouponDiningTableTypeMapModel
            {
                DiningTableTypeId = info.DiningTableTypeId,
                StrategyDiningTableTypeId = info.StrategyDiningTableTypeId,
                StrategyId = info.StrategyId,
                StrategyType = info.StrategyType,
            };
        }


        /// <summary>
        /// 查找有效的优惠存方案
        /// </summary>
        public List<MemCouponStrategyInfo> FindCouponStrategy()
        {
            // The shop organization id is written directly into the SQL text below.
            var org = ShopConfig.Instance.ShopOrg;
            // A strategy qualifies when status_code is 1, audit_status is 2, its brand is the
            // brand of the shop's organization, and either is_all_organization is 1 or an active
            // mem_strategy_organization row with strategy_type 1 or 2 names this organization.
            var sql = $@"
        SELECT mcs.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org})
         AND (mcs.is_all_organization = 1 OR (mcs.is_all_organization = 0 
AND EXISTS(SELECT 1 FROM mem_strategy_organization o WHERE o.coupon_strategy_id = mcs.coupon_strategy_id AND o.status_code=1
AND o.strategy_type IN(1,2) AND o.organization_id = {org})));";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            // Maps each row of the returned DataTable to a MemCouponStrategyInfo through the
            // repository.
            return GetRepository<MemCouponStrategyInfo>().ListModel(dt);
        }
        /// <summary>
        /// 查找有效的优惠方案明细
        /// </summary>
        public List<MemCouponStrategyDetailInfo> FindCouponStrategyDetail()
        {
            // Unlike FindCouponStrategy, this query has no organization assignment check, so it
            // can return details of strategies that InitPriceSchemes then leaves unattached.
            var org = ShopConfig.Instance.ShopOrg;
            var sql = $@"SELECT mcsd.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_coupon_strategy_detail` mcsd ON mcs.`coupon_strategy_id` = mcsd.`coupon_strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND mcsd.`status_code` = 1 ";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemCouponStrategyDetailInfo>().ListModel(dt);
        }
        /// <summary>
        /// 查找有效的优惠方案会员类型关系
        /// </summary>
        public List<MemStrategyCardtypeMapInfo> FindStrategyCardtypeMap()
        {
            var org = ShopConfig.Instance.ShopOrg;
            // Keeps only active card type rows whose strategy_type is
            // EnumServerStrategyType.Member.
            var sql = $@"SELECT mscm.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_cardtype_map` mscm ON mcs.`coupon_strategy_id` = mscm.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND mscm.`status_code` = 1 AND mscm.`strategy_type` = {(int)EnumServerStrategyType.Member}";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemStrategyCardtypeMapInfo>().ListModel(dt);
        }

        /// <summary>
        /// 查找有效的优惠方案台位类型关系
        /// </summary>
        public List<MemStrategyDiningTableTypeMapInfo> FindStrategyDiningTableTypeMap()
        {
            var org = ShopConfig.Instance.ShopOrg;
            // Keeps only active dining table type rows whose strategy_type is
            // EnumServerStrategyType.Member.
            var sql = $@"SELECT msdt.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_dining_table_type` msdt ON mcs.`coupon_strategy_id` = msdt.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND msdt.`status_code` = 1 AND msdt.`strategy_type` = {(int)EnumServerStrategyType.Member}";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemStrategyDiningTableTypeMapInfo>().ListModel(dt);
        }
        /// <summary>
        /// Returns active timespan map rows for the brand's active, audited strategies; it has no
        /// strategy_type filter.
        /// </summary>
        public List<MemCouponStrategyTimespanMapInfo> FindMemCouponTimespanMap()
        {
            var org = ShopConfig.Instance.ShopOrg;
            var sql = $@"SELECT mscm.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_coupon_strategy_timespan_map` mscm ON mcs.`coupon_strategy_id` = mscm.coupon_strategy_id
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org})
        AND mscm.`status_code` = 1";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemCouponStrategyTimespanMapInfo>().ListModel(dt);
        }
        /// <summary>
        /// 查找有效的优惠方案结账方式关系
        /// </summary>
        public List<MemStrategyPaymentPatternInfo> FindStrategyPaymentPattern()
        {
            var org = ShopConfig.Instance.ShopOrg;
            // Keeps only active payment pattern rows whose strategy_type is
            // EnumServerStrategyType.Member.
            var sql = $@"SELECT mspp.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_payment_pattern` mspp ON mcs.`coupon_strategy_id` = mspp.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND mspp.`status_code` = 1 AND mspp.`strategy_type` = {(int)EnumServerStrategyType.Member}
        ";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemStrategyPaymentPatternInfo>().ListModel(dt);
        }
        /// <summary>
        /// 查找星期
        /// </summary>
        public List<MemStrategyWeekInfo> FindStrategyWeek()
        {
            var org = ShopConfig.Instance.ShopOrg;
            // Keeps only active weekday rows whose strategy_type is EnumServerStrategyType.Member.
            var sql = $@"SELECT msw.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_week` msw ON mcs.`coupon_strategy_id` = msw.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND msw.`status_code` = 1 AND msw.`strategy_type` = {(int)EnumServerStrategyType.Member}";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemStrategyWeekInfo>().ListModel(dt);
        }
        /// <summary>
        /// 查找天数
        /// </summary>
        public List<MemStrategyDayInfo> FindStrategyDay()
        {
            var org = ShopConfig.Instance.ShopOrg;
            // Keeps only active day rows whose strategy_type is EnumServerStrategyType.Member; the
            // msw alias here refers to mem_strategy_day.
            var sql = $@"SELECT msw.*
        FROM `mem_coupon_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_day` msw ON mcs.`coupon_strategy_id` = msw.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` ={org} )
        AND msw.`status_code` = 1 AND msw.`strategy_type` = {(int)EnumServerStrategyType.Member}";

            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<MemStrategyDayInfo>().ListModel(dt);
        }
    }
}
