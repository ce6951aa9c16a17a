/*
 * Loads the current shop's approved, active price schemes and their child rows (dish prices,
 * weekdays, member-type mappings, discount rates) from the database, keeps each table's rows under
 * its own cache key, and assembles them into per-type scheme models on demand. Each Find method
 * fills its cache entry on a miss by querying with the shop organization id, and later calls
 * return the stored list until ClearCache removes the keys. The SpecialPriceSchemes,
 * DiscountPriceSchemes and SalePriceSchemes properties rebuild their lists on every read: they
 * filter the scheme rows by type and attach the child rows that share the PriceSchemeId. Member
 * price schemes come from the member coupon strategy logic, and GetOnlyOneMemberPriceScheme
 * decides whether the sole such scheme applies at the current time.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Process-wide singleton reached through Instance; the private constructor stops other code
    /// from creating more instances.
    /// </summary>
    public class SpecialPriceSchemeBiz : BaseBiz
    {
        /// <summary>
        /// Created lazily on the first read of Instance and then reused for the life of the
        /// process.
        /// </summary>
        private static SpecialPriceSchemeBiz _instance;
        /// <summary>
        /// Lock object that serializes the first creation of _instance, so two threads reading
        /// Instance together do not each build one.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// Each key holds one table's rows for the current shop; ClearCache removes all five
        /// together so the lists stay consistent with each other.
        /// </summary>
        private const string BiPriceSchemeCacheKey = "bi_price_scheme";
        private const string BiPriceSchemeDishCahceKey = "bi_price_scheme_dish_detail";
        private const string BiPriceSchemeWeekCahceKey = "bi_price_scheme_week";
        private const string BiPriceSchemeMemberTypeMappingCahceKey = "bi_price_scheme_member_type_mapping";
        private const string BiPriceSchemeDiscountDetailCahceKey = "bi_price_scheme_discount_detail";

        private SpecialPriceSchemeBiz()
        {

        }

        #region Utility
        public static SpecialPriceSchemeBiz Instance
        {
            get
            {
                // The first null check lets later reads skip the lock once the instance exists.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new SpecialPriceSchemeBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Removes all five cached lists, so the next call to each Find method queries the database
        /// again with the shop organization id current at that moment.
        /// </summary>
        public void ClearCache()
        {
            RemoveCache(BiPriceSchemeCacheKey);
            RemoveCache(BiPriceSchemeDishCahceKey);
            RemoveCache(BiPriceSchemeWeekCahceKey);
            RemoveCache(BiPriceSchemeMemberTypeMappingCahceKey);
            RemoveCache(BiPriceSchemeDiscountDetailCahceKey);
        }

        /// <summary>
        /// 获取起作用的会员价方案
        /// </summary>
        public MemberPriceSchemeModel GetOnlyOneMemberPriceScheme()
        {
            // With zero schemes, or with two or more, no single scheme is chosen and the caller
            // gets null.
            if (MemberPriceSchemes.Count != 1)
            {
                return null;
            }

            // Holiday dates are turned into "yyyy-MM-dd" strings so the check below compares
            // calendar days only and ignores time of day.
            List<string> holidays = HolidaysSettingBiz.Instance.FindHolidaysSettingList().Select(o => o.HolidayDate.Date.ToString("yyyy-MM-dd")).ToList();

            MemberPriceSchemeModel memberPriceScheme = MemberPriceSchemes[0];
            // The current time is read once here, and every check below uses this same instant.
            DateTime date = RMSDateTime.Now;
            // Midnight of today, used for the validity-date comparison; the full timestamp is kept
            // in date for the time-of-day check.
            DateTime dateTime = date.Date;

            // WeekDay is compared with the DayOfWeek cast to int, where Sunday is 0 and Saturday
            // is 6. This line also requires that a null or empty day list, or one containing
            // today's day of the month, is configured; an empty list means every day applies.
            if (memberPriceScheme.PriceScheme.IsAllMemberType && memberPriceScheme.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)date.DayOfWeek)
                && (memberPriceScheme.PriceSchemeDays == null || memberPriceScheme.PriceSchemeDays.Count <= 0 || memberPriceScheme.PriceSchemeDays.Exists(t => t.MonthDay == date.Day)))
            {
                // Both ends of the range are truncated to dates and compared inclusively, so a
                // scheme whose end date is today still applies for all of today.
                if (memberPriceScheme.PriceScheme.ValidBeginDate.Date <= dateTime && dateTime <= memberPriceScheme.PriceScheme.ValidEndDate.Date)
                {
                    // Checks the current time of day against the scheme's configured time spans.
                    if (DishPriceLogicBiz.ContainTimeSpan(date, memberPriceScheme.PriceScheme.ValidTimes))
                    {
                        // With IsHolidayEnable set the scheme applies on any day; without it, the
                        // scheme is skipped whenever today's "yyyy-MM-dd" string is in the holiday
                        // list.
                        if (memberPriceScheme.PriceScheme.IsHolidayEnable || (!memberPriceScheme.PriceScheme.IsHolidayEnable && !holidays.Contains(date.ToString("yyyy-MM-dd"))))//节假日不起作用
                        {
                            return memberPriceScheme;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取特价方案
        /// </summary>
        public SpecialPriceSchemeModel GetSpecialPriceSchemeById(int schemeId)
        {
            // Builds the whole SpecialPriceSchemes list on each call and returns the first scheme
            // whose id matches, or null when none matches.
            return SpecialPriceSchemes.Find(o => o.PriceScheme.PriceSchemeId == schemeId);
        }

        /// <summary>
        /// 最特价方案
        /// </summary>
        public List<SpecialPriceSchemeModel> SpecialPriceSchemes
        {
            get
            {
                // All four lists come from the cached Find methods, so this getter hits the
                // database only on a cache miss; the model objects it returns are built fresh on
                // each read.
                List<BiPriceSchemeInfo> schemes = FindValidPriceScheme();
                List<BiPriceSchemeDishDetailInfo> priceSchemeDishDetails = FindValidPriceSchemeDishDetail();
                List<BiPriceSchemeWeekInfo> priceSchemeWeeks = FindValidPriceSchemeWeek();
                List<BiPriceSchemeMemberTypeMappingInfo> priceCardTypeMaps = FindCardTypeMaps();
                // Keeps only schemes with AuditStatus 2 and the SpecialPrice type; for each one,
                // the dish details, weekdays and member-type mappings with the same PriceSchemeId
                // are copied into model objects with CopyFrom.
                return schemes.Where(s => s.AuditStatus == 2 && s.PriceSchemeType == (int)PriceSchemeType.SpecialPrice)
                               .Select(s => new SpecialPriceSchemeModel
                               {
                                   PriceScheme = s.CopyFrom<BiPriceSchemeInfo, BiPriceSchemeModel>(),
                                   PriceSchemeDetails = priceSchemeDishDetails.FindAll(o => o.PriceSchemeId == s.PriceSchemeId)
                                                                               .Select(o => o.CopyFrom<BiPriceSchemeDishDetailInfo, BiPriceSchemeDishDetailModel>())
                                                                               .ToList(),
                                   PriceSchemeWeeks = priceSchemeWeeks.FindAll(o => o.PriceSchemeId == s.PriceSchemeId)
                                                                               .Select(o => o.CopyFrom<BiPriceSchemeWeekInfo, BiPriceSchemeWeekModel>())
                                                                               .ToList(),
                                   CardTypeMaps = priceCardTypeMaps.FindAll(o => o.PriceSchemeId == s.PriceSchemeId)
                                                                               .Select(o => o.CopyFrom<BiPriceSchemeMemberTypeMappingInfo, BiPriceSchemeMemberTypeMapModel>())
                                                                               .ToList()
                               }).ToList();
            }
        }

        /// <summary>
        /// 折扣方案
        /// </summary>
        public List<DiscountPriceSchemeViewModel> DiscountPriceSchemes
        {
            get
            {
                // Unlike the other builders, this one puts the Info rows themselves, not CopyFrom
                // copies, into the view model, and it attaches no dish details or member-type
                // mappings.
                List<BiPriceSchemeInfo> schemes = FindValidPriceScheme();
                List<BiPriceSchemeWeekInfo> priceSchemeWeeks = FindValidPriceSchemeWeek();
                List<BiPriceSchemeDiscountDetailInfo> priceSchemeDiscountDetails = FindValidPriceSchemeDiscountDetail();
                // Keeps only schemes with AuditStatus 2 and the Discount type; a scheme with no
                // matching discount or week rows gets empty lists.
                return schemes.Where(s => s.AuditStatus == 2 && s.PriceSchemeType == (int)PriceSchemeType.Discount)
                               .Select(s => new DiscountPriceSchemeViewModel
                               {
                                   PriceScheme = s,
                                   PriceSchemeDiscountDetails = priceSchemeDiscountDetails.FindAll(o => o.PriceSchemeId == s.PriceSchemeId),
                                   PriceSchemeWeeks = priceSchemeWeeks.FindAll(o => o.PriceSchemeId == s.PriceSchemeId),
                               }).ToList();
            }
        }

        /// <summary>
        /// 会员价方案
        /// </summary>
        public List<MemberPriceSchemeModel> MemberPriceSchemes
        {
            get
            {
                // Not built from this class's cached tables: the member price schemes are supplied
                // entirely by MemCouponStrategyBiz.
                return Member.MemCouponStrategyBiz.Instance.GetMemberPriceSchemeModel();
            }
        }

        /// <summary>
        /// 打折方案
        /// </summary>
        public List<SalePriceSchemeModel> SalePriceSchemes
        {
            get
            {
                // Same cached sources as the other builders, plus the discount-detail rows that
                // the Sale models also carry.
                List<BiPriceSchemeInfo> schemes = FindValidPriceScheme();
                List<BiPriceSchemeDishDetailInfo> priceSchemeDishDetails = FindValidPriceSchemeDishDetail();
                List<BiPriceSchemeWeekInfo> priceSchemeWeeks = FindValidPriceSchemeWeek();
                List<BiPriceSchemeDiscountDetailInfo> discountDetails = FindValidPriceSchemeDiscountDetail();
                // A Discount-type scheme with IsDishAutoUse equal to 1 is included here as well as
                // in DiscountPriceSchemes, so it is applied per dish as well as to the whole
                // order.
                return schemes.Where(s => s.AuditStatus == 2 && (s.PriceSchemeType == (int)PriceSchemeType.Sale || ((s.PriceSchemeType == (int)PriceSchemeType.Discount) && s.IsDishAutoUse == 1))/*整单折扣方案同步到菜品打折方案一起使用*/)
                               .Select(s => new SalePriceSchemeModel
                               {
                                   PriceScheme = s.CopyFrom<BiPriceSchemeInfo, BiPriceSchemeModel>(),
                                   PriceSchemeDetails = priceSchemeDishDetails.FindAll(o => o.PriceSchemeId == s.PriceSchemeId)
                                                                               .Select(o => o.CopyFrom<BiPriceSchemeDishDetailInfo, BiPriceSchemeDishDetailModel>())
                                                                               .ToList(),
                                   PriceSchemeWeeks = priceSchemeWeeks.FindAll(o => o.PriceSchemeId == s.PriceSchemeId)
                                                                               .Select(o => o.CopyFrom<BiPriceSchemeWeekInfo, BiPriceSchemeWeekModel>())
                                                                               .ToList(),
                                   DiscountSchemeDetails = discountDetails.FindAll(o => o.PriceSchemeId == s.PriceSchemeId).Select(o => new BiDiscountSchemeDishDetailModel()
                                   {
                                       Discount = o.DiscountRate
                                       ,
                                       PriceSchemeId = o.PriceSchemeId
                                       ,
                                       DiscountSchemeDishDetailId = o.PriceSchemeDiscountId
                                       ,
                                       DishId = o.DishId
                                       ,
                                       DishTypeId = o.DishTypeId
                                       ,
                                       PortionsId = o.PortionsId

                                   }).ToList()
                               }).ToList();
            }
        }

        /// <summary>
        /// The three list overloads apply the matching single-row overload to each item in order,
        /// so the output has the same count and order as the input.
        /// </summary>
        private List<MemberCouponStrategyDetailModel> ConverToMemberCouponStrategyModel(List<BiPriceSchemeDishDetailInfo> infos)
        {
            List<MemberCouponStrategyDetailModel> list = new List<MemberCouponStrategyDetailModel>();
            infos.ForEach(o => list.Add(ConverToMemberCouponStrategyModel(o)));
            return list;
        }

        private List<MemberCouponCardTypeMapModel> ConverToMemberCouponStrategyModel(List<BiPriceSchemeMemberTypeMappingInfo> infos)
        {
            List<MemberCouponCardTypeMapModel> list = new List<MemberCouponCardTypeMapModel>();
            infos.ForEach(o => list.Add(ConverToMemberCouponStrategyModel(o)));
            return list;
        }

        private List<MemberCouponWeekMapModel> ConverToMemberCouponStrategyModel(List<BiPriceSchemeWeekInfo> infos)
        {
            List<MemberCouponWeekMapModel> list = new List<MemberCouponWeekMapModel>();
            infos.ForEach(o => list.Add(ConverToMemberCouponStrategyModel(o)));
            return list;
        }

        /// <summary>
        /// Turns a price-scheme dish row into a member coupon strategy detail of the VipPrice
        /// coupon type; the scheme id becomes the strategy id, and DiscountRate is fixed at 100
        /// because this row carries fixed prices rather than a rate.
        /// </summary>
        private MemberCouponStrategyDetailModel ConverToMemberCouponStrategyModel(BiPriceSchemeDishDetailInfo info)
        {
            return new MemberCouponStrategyDetailModel()
            {
                CouponStrategyDetailId = info.PriceSchemeDishDetailId
                                                    ,
                CouponStrategyId = info.PriceSchemeId
                                                    ,
                DiscountRate = 100
                                                    ,
                ItemId = info.DishId
                                                    ,
                PortionsId = info.PortionsId
                                                    ,
                Price = info.Price
                                                    ,
                RoomPrice1 = info.RoomPrice1
                                                    ,
                RoomPrice2 = info.RoomPrice2
                                                    ,
                CouponType = (int)DALLALIN.RMS.DTO.Member.MemberCouponType.VipPrice
            };
        }

        /// <summary>
        /// Turns a weekday row into a coupon week mapping, tagging it with the Discount coupon type
        /// and keeping the scheme id as the strategy id.
        /// </summary>
        private MemberCouponWeekMapModel ConverToMemberCouponStrategyModel(BiPriceSchemeWeekInfo info)
        {
            return new MemberCouponWeekMapModel()
            {
                StrategyId = info.PriceSchemeId
                                        ,
                StrategyType = (int)DALLALIN.RMS.DTO.Member.MemberCouponType.Discount
                                        ,
                StrategyWeekId = info.PriceSchemeWeekId
                                        ,
                WeekDay = info.WeekDay
            };
        }

        /// <summary>
        /// Turns a member-type mapping row into a coupon card-type mapping, with the Discount
        /// strategy type and the scheme id as the strategy id.
        /// </summary>
        private MemberCouponCardTypeMapModel ConverToMemberCouponStrategyModel(BiPriceSchemeMemberTypeMappingInfo info)
        {
            return new MemberCouponCardTypeMapModel()
            {
                MemberTypeId = info.MemberTypeId
                                                   ,
                StrategyCardtypeMapId = info.PriceSchemeMemberTypeId
                                                   ,
                StrategyId = info.PriceSchemeId
                                                   ,
                StrategyType = (int)DALLALIN.RMS.DTO.Member.MemberCouponType.Discount
            };
        }


        /// <summary>
        /// Returns the scheme rows visible to this shop, from cache when present; the child-row
        /// Find methods below reuse this same query as a subquery, so the five lists cover the same
        /// set of schemes.
        /// </summary>
        public List<BiPriceSchemeInfo> FindValidPriceScheme()
        {
            List<BiPriceSchemeInfo> priceSchemes = GetFromCache<List<BiPriceSchemeInfo>>(BiPriceSchemeCacheKey);
            // A null cache result means the key is empty, so the rows are loaded and stored; an
            // empty list that was stored is not null, so it is returned without querying again.
            if (priceSchemes == null)
            {
                // The organization id is read only on a cache miss, so cached rows keep the
                // organization that was current when they were loaded.
                int orgId = ShopConfig.Instance.ShopOrg;

                // The inner join limits schemes to the shop organization's enterprise brand; the
                // left join on active organization-map rows lets a scheme pass either by being
                // marked for all shops or by having a mapping to this organization, and DISTINCT
                // keeps one row per scheme when the joins yield several.
                string selectSql = @"SELECT
DISTINCT bp.*
FROM `bi_price_scheme` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_price_scheme_organization_map` m ON 
                    (   bp.`price_scheme_id` = m.price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})
";

                // The integer id fills both {0} placeholders, the one in the organization join and
                // the one in the final filter.
                selectSql = string.Format(selectSql, orgId);
                DataTable dataTable = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(selectSql, false);
                // Each DataTable row becomes one typed Info object, and the list is cached under
                // its key before being returned.
                priceSchemes = GetRepository<BiPriceSchemeInfo>().ListModel(dataTable);
                SetCacheValue(BiPriceSchemeCacheKey, priceSchemes);
            }
            return priceSchemes;
        }

        /// <summary>
        /// Returns active dish-detail rows (status_code 1) that belong to the schemes selected by
        /// the same query FindValidPriceScheme uses.
        /// </summary>
        public List<BiPriceSchemeDishDetailInfo> FindValidPriceSchemeDishDetail()
        {
            List<BiPriceSchemeDishDetailInfo> priceSchemes = GetFromCache<List<BiPriceSchemeDishDetailInfo>>(BiPriceSchemeDishCahceKey);
            if (priceSchemes == null)
            {
                int orgId = ShopConfig.Instance.ShopOrg;

                // The subquery gives one row per visible scheme because of DISTINCT, so joining on
                // price_scheme_id does not duplicate detail rows.
                string selectSql = @"SELECT dd.* FROM bi_price_scheme_dish_detail dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_price_scheme` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_price_scheme_organization_map` m ON 
                    (   bp.`price_scheme_id` = m.price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.price_scheme_id=ps.price_scheme_id WHERE dd.status_code=1 
";
                selectSql = string.Format(selectSql, orgId);
                DataTable dataTable = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(selectSql, false);
                priceSchemes = GetRepository<BiPriceSchemeDishDetailInfo>().ListModel(dataTable);
                SetCacheValue(BiPriceSchemeDishCahceKey, priceSchemes);
            }
            return priceSchemes;
        }

        /// <summary>
        /// Returns active member-type mapping rows for the visible schemes; SpecialPriceSchemes
        /// attaches them to each scheme as CardTypeMaps.
        /// </summary>
        public List<BiPriceSchemeMemberTypeMappingInfo> FindCardTypeMaps()
        {
            List<BiPriceSchemeMemberTypeMappingInfo> priceSchemes = GetFromCache<List<BiPriceSchemeMemberTypeMappingInfo>>(BiPriceSchemeMemberTypeMappingCahceKey);
            if (priceSchemes == null)
            {
                int orgId = ShopConfig.Instance.ShopOrg;

                // The outer WHERE repeats the subquery's audit and status filters on ps, and adds
                // status_code 1 on the mapping rows themselves.
                string selectSql = @"
SELECT dd.* FROM `bi_price_scheme_member_type_mapping` dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_price_scheme` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_price_scheme_organization_map` m ON 
                    (   bp.`price_scheme_id` = m.price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.price_scheme_id=ps.price_scheme_id
                             WHERE ps.audit_status = 2 AND dd.status_code=1 AND ps.status_code=1";
                selectSql = string.Format(selectSql, orgId);
                DataTable dataTable = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(selectSql, false);
                priceSchemes = GetRepository<BiPriceSchemeMemberTypeMappingInfo>().ListModel(dataTable);
                SetCacheValue(BiPriceSchemeMemberTypeMappingCahceKey, priceSchemes);
            }
            return priceSchemes;
        }

        /// <summary>
        /// Returns active weekday rows for the visible schemes; each row's WeekDay is what the
        /// day-of-week checks compare against.
        /// </summary>
        public List<BiPriceSchemeWeekInfo> FindValidPriceSchemeWeek()
        {
            List<BiPriceSchemeWeekInfo> priceSchemes = GetFromCache<List<BiPriceSchemeWeekInfo>>(BiPriceSchemeWeekCahceKey);
            if (priceSchemes == null)
            {
                int orgId = ShopConfig.Instance.ShopOrg;

                // Same subquery and filter pattern as the member-type mapping query, applied to
                // bi_price_scheme_week.
                string selectSql = @"SELECT dd.* FROM `bi_price_scheme_week` dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_price_scheme` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_price_scheme_organization_map` m ON 
                    (   bp.`price_scheme_id` = m.price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.price_scheme_id=ps.price_scheme_id
                             WHERE ps.audit_status = 2 AND dd.status_code=1 AND ps.status_code=1";
                selectSql = string.Format(selectSql, orgId);
                DataTable dataTable = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(selectSql, false);
                priceSchemes = GetRepository<BiPriceSchemeWeekInfo>().ListModel(dataTable);
                SetCacheValue(BiPriceSchemeWeekCahceKey, priceSchemes);
            }
            return priceSchemes;
        }

        /// <summary>
        /// Returns active per-dish discount rows for the visible schemes; both DiscountPriceSchemes
        /// and SalePriceSchemes read from this list.
        /// </summary>
        public List<BiPriceSchemeDiscountDetailInfo> FindValidPriceSchemeDiscountDetail()
        {
            List<BiPriceSchemeDiscountDetailInfo> priceSchemes = GetFromCache<List<BiPriceSchemeDiscountDetailInfo>>(BiPriceSchemeDiscountDetailCahceKey);
            if (priceSchemes == null)
            {
                int orgId = ShopConfig.Instance.ShopOrg;

                // Same subquery and filter pattern as the other child-row queries, applied to
                // bi_price_scheme_discount_detail.
                string selectSql = @"SELECT dd.* FROM `bi_price_scheme_discount_detail` dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_price_scheme` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_price_scheme_organization_map` m ON 
                    (   bp.`price_scheme_id` = m.price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.price_scheme_id=ps.price_scheme_id
                             WHERE ps.audit_status = 2 AND dd.status_code=1 AND ps.status_code=1";
                selectSql = string.Format(selectSql, orgId);
                DataTable dataTable = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(selectSql, false);
                priceSchemes = GetRepository<BiPriceSchemeDiscountDetailInfo>().ListModel(dataTable);
                SetCacheValue(BiPriceSchemeDiscountDetailCahceKey, priceSchemes);
            }
            return priceSchemes;
        }
        #endregion
    }
}
