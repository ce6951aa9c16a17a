/*
 * Provides the enabled (status_code 1) dish entries of the activity filter settings from a cache
 * keyed by CacheTableName. The repository is read only when the cache is empty, and the entries
 * can be filtered by the setting they belong to.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// 满赠活动过滤设置单品
    public class MemActivityFiltersSettingDishesBiz : BaseBiz
    {
        #region 构造方法
        private static readonly object obj = new object();
        private static MemActivityFiltersSettingDishesBiz _instance;
        public static MemActivityFiltersSettingDishesBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new MemActivityFiltersSettingDishesBiz();
                        }
                    }
                }
                return _instance;
            }

        }
        private MemActivityFiltersSettingDishesBiz() { }
        #endregion

        /// <summary>
        /// FindAll stores and reads its list under this key.
        /// </summary>
        private string _cacheKey = "mem_activity_filters_setting_dishes";
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }
        /// 查找所有满送单品设置项  新增_cacheKey的缓存
        public List<MemActivityFiltersSettingDishesInfo> FindAll()
        {
            // On a cache hit the repository is not queried, so rows changed afterwards stay unseen
            // until this cache entry is replaced.
            var data = GetFromCache<List<MemActivityFiltersSettingDishesInfo>>(CacheTableName);
            if (data == null)
            {

                ConditionCollection conditionCollection = new ConditionCollection();
                conditionCollection.Add(new Condition("status_code", 1));
                data = GetRepository<MemActivityFiltersSettingDishesInfo>().ListModel(conditionCollection);

                SetCacheValue(CacheTableName, data);
            }
            return data;
        }

        /// 获取满减活动过滤的菜品
        public List<MemActivityFiltersSettingDishesInfo> FindFullCutFilter(int settingId)
        {
            // Filters the whole cached list in memory. A setting id that has no dishes yields an
            // empty list, not null.
            return FindAll().FindAll(o => o.ActivityFiltersSettingId == settingId);
        }
    }
}
