/*
 * Serves the shop's business time periods from the business_timespan table.
 * FindBusinessTimespanList loads the active rows for the current shop org, ordered by begin time,
 * and keeps them in the base-class cache. The id lookups, the name lookup, the paged view
 * projection and GetCurrentBusinessTimespan all read through that list. GetCurrentBusinessTimespan
 * and IsCrossDay put each period's begin and end time strings onto one calendar date and treat an
 * end earlier than the begin as a period that runs past midnight. FindBusinessTimespanAllInfo
 * works on a caller-supplied list and fills each view model's end time from the next period's
 * start.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// A lazily created singleton; the private constructor means Instance is the only way to obtain
    /// it.
    /// </summary>
    public class BusinessTimeSpanBiz : BaseBiz
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        private static BusinessTimeSpanBiz _instance;

        public static BusinessTimeSpanBiz Instance
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists. The inner check
                // stops two threads that both passed the outer check from building two instances.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BusinessTimeSpanBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        BusinessTimeSpanBiz()
        {

        }

        /// <summary>
        /// Returned by CacheTableName, which this class overrides for the base class's cache
        /// members.
        /// </summary>
        private string _cacheKey = "business_timespan";

        public string _cacheZBBusinessTimespanKey = "cacheZBBusinessTimespanKey";

        public override string CacheTableName
        {
            get
            {
                return _cacheKey;
            }
        }

        /// <summary>
        /// 根据营业时刻Id查询实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BusinessTimespanInfo FindBusinessTimespanById(int id)
        {
            // Searches the cached list and returns null when no period has this id.
            return this.FindBusinessTimespanList().Find(o => (o.BusinessTimespanId == id));
        }

        #region 描述：根据上架时间和营业时刻实体得到结束时间

        /// <summary>
        /// Returns null or an empty input as it is. Otherwise it returns a new list sorted by
        /// BeginTime, with EndTime set on the same view model objects.
        /// </summary>
        public List<BusinessTimespanViewModel> FindBusinessTimespanAllInfo(List<BusinessTimespanViewModel> businessTimespanList)
        {
            if (businessTimespanList == null || businessTimespanList.Count <= 0)
            {
                return businessTimespanList;
            }
            // First and last are taken before sorting, so they are the caller's first and last
            // elements, not the earliest and latest begin times.
            var beginInfo = businessTimespanList.First();
            var endInfo = businessTimespanList.Last();
            businessTimespanList = businessTimespanList.OrderBy(d => d.BeginTime).ToList();
            foreach (BusinessTimespanViewModel timespan in businessTimespanList)
            {
                // The element matching the caller's last id wraps around: it ends one second
                // before the caller's first element begins.
                if (timespan.BusinessTimespanId.ToString().Equals(endInfo.BusinessTimespanId.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    // Example, with the input in begin order 06:00, 11:00, 17:00: 06:00 ends
                    // 10:59:59, 11:00 ends 16:59:59, and 17:00 ends at 06:00 minus one second,
                    // which is 05:59:59.
                    timespan.EndTime = TryConvertUtil.ToDateTime(beginInfo.BeginTime).AddSeconds(-1).ToString("HH:mm:ss");
                }
                else
                {
                    var index = businessTimespanList.IndexOf(timespan);
                    // The last element in sorted order has no successor, so if it is not the
                    // wrap-around element its EndTime stays as passed in.
                    if (index < businessTimespanList.Count - 1)
                    {
                        var nextbusinessTimespanInfo = businessTimespanList[index + 1];
                        if (nextbusinessTimespanInfo != null)
                        {
                            timespan.EndTime = TryConvertUtil.ToDateTime(nextbusinessTimespanInfo.BeginTime).AddSeconds(-1).ToString("HH:mm:ss");
                        }
                    }
                }
            }
            return businessTimespanList;
        }

        #endregion

        #region 查询营业时刻列表

        /// <summary>
        /// 查询营业时刻列表
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public List<BusinessTimespanViewModel> FindBusinessTimespan(PagerQueryModel page)
        {
            // Projects every cached period into a view model, mapping Name to BusinessTimespanName
            // and copying the time strings as they are.
            var timeSpans = FindBusinessTimespanList();
            return
                timeSpans == null
                ? new List<BusinessTimespanViewModel>()
                : timeSpans.Select(c => new BusinessTimespanViewModel
                {
                    BusinessTimespanId = c.BusinessTimespanId,
                    BusinessTimespanSerial = c.BusinessTimespanSerial,
                    BusinessTimespanName = c.Name,
                    MnemonicCode = c.MnemonicCode,
                    BeginTime = c.BeginTime,
                    EndTime = c.EndTime
                }).ToList();
        }


        public List<BusinessTimespanInfo> FindBusinessTimespanList()
        {
            // On a cache hit no query runs; the database is read only when the cache returns null.
            List<BusinessTimespanInfo> list = this.GetFromCache<List<BusinessTimespanInfo>>();
            if (list == null)
            {
                int shopOrg = ShopConfig.Instance.ShopOrg;
                // Only active rows (status_code=1) created by this shop's org are loaded.
                // Ascending begin_time sets the order that GetCurrentBusinessTimespan scans in.
                string sql = $"SELECT * FROM `business_timespan` WHERE status_code=1 AND created_org = {shopOrg} ORDER BY begin_time ASC";
                DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                list = GetRepository<BusinessTimespanInfo>().ListModel(dt);
                // Stores the loaded list so later calls skip the query.
                SetCacheValue(list);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 返回一个营业时刻
        /// </summary>
        /// <param name="time">时间</param>
        /// <returns>BusinessTimespanInfo</returns>
        public BusinessTimespanInfo GetCurrentBusinessTimespan(DateTime time)
        {
            var timeSpans = FindBusinessTimespanList();
            DateTime now = time;
            // Scans in begin-time order and returns the first period containing the time, so
            // overlapping periods resolve to the earliest begin.
            foreach (var item in timeSpans)
            {
                // Joins the date part of the given time with the stored time-of-day string, so
                // both bounds fall on the same calendar day as the time being tested.
                DateTime beginTime = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + item.BeginTime);
                DateTime endTime = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + item.EndTime);
                //跨天说明
                if (endTime < beginTime)
                {
                    // For a period running past midnight, such as 22:00 to 02:00, the time matches
                    // if it is at or after 22:00 or at or before 02:00. So 23:30 and 01:30 both
                    // match, and 12:00 does not.
                    if (now <= endTime || now >= beginTime)
                    {
                        return item;
                    }
                }
                else
                {
                    // Same-day period: both bounds are inclusive, so a time exactly at the end
                    // second still matches.
                    if (now >= beginTime && now <= endTime)
                    {
                        return item;
                    }
                }
            }
            // Null when no period contains the time, including when the list is empty.
            return null;
        }


        /// <summary>
        /// 是否跨天
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool IsCrossDay(BusinessTimespanInfo info)
        {
            // Today's date only carries the two time strings, so the result depends only on
            // whether EndTime is earlier than BeginTime.
            var now = DateTime.Now;
            DateTime beginTime = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + info.BeginTime);
            DateTime endTime = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + info.EndTime);
            //跨天说明
            if (endTime < beginTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据Id得到实体
        /// </summary>
        /// <param name="businessTimespanId"></param>
        /// <returns></returns>
        public BusinessTimespanInfo GetBusinessTimespan(int businessTimespanId)
        {
            // Same cached lookup as FindBusinessTimespanById; null when the id is absent.
            return this.FindBusinessTimespanList().Find(o => (o.BusinessTimespanId == businessTimespanId));
        }

        /// <summary>
        /// 根据营业时刻Id查询名称
        /// </summary>
        /// <param name="businessTimespanId"></param>
        /// <returns></returns>
        public string GetBusinessTimespanName(int businessTimespanId)
        {
            BusinessTimespanInfo info = GetBusinessTimespan(businessTimespanId);
            // An unknown id gives an empty string rather than null.
            return info != null ? info.Name : string.Empty;
        }
    }
}
