/*
 * Serves the active holiday dates through one shared instance. It reads rows with status_code 1
 * from the repository once and then answers from the cache until that cache entry is cleared. The
 * list is sorted newest date first before it is cached.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    /// 节假日设置
    public class HolidaysSettingBiz : BaseBiz
    {
        #region 构造方法
        private static readonly object obj = new object();
        private static HolidaysSettingBiz _instance;
        /// <summary>
        /// The outer null test skips the lock once the instance exists. The inner test stops two
        /// threads that both passed the outer test from each building an instance.
        /// </summary>
        public static HolidaysSettingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new HolidaysSettingBiz();
                        }
                    }
                }
                return _instance;
            }

        }
        private HolidaysSettingBiz() { }
        #endregion

        private string _cacheKey = "holidays_setting";
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        /// 获取节假日设置所有日期列表，2016-12-09采用缓存，对于修改节假日日期，需要在缓存清理功能时手动点击一下。
        public List<HolidaysSettingInfo> FindHolidaysSettingList()
        {
            var data = GetFromCache<List<HolidaysSettingInfo>>();
            if (data == null)
            {
                ConditionCollection conditionCollection = new ConditionCollection();
                conditionCollection.Add(new Condition("status_code", 1));
                data = GetRepository<HolidaysSettingInfo>().ListModel(conditionCollection);
                if (data != null)
                {
                    // Sorting runs only on a fresh load, so the cached list keeps its descending
                    // order for every later call.
                    data = data.OrderByDescending(o => o.HolidayDate).ToList();
                }
                SetCacheValue(data);
            }

            return data;
        }
    }
}
