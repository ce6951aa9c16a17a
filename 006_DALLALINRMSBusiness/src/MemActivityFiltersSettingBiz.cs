/*
 * Provides the enabled (status_code 1) activity filter settings from a cache keyed by
 * CacheTableName, and picks the full-cut setting out of that list. The repository is read only
 * when the cache has no entry.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataMode;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// 满赠活动过滤设置
    public class MemActivityFiltersSettingBiz : BaseBiz
    {
        #region 构造方法
        private static readonly object obj = new object();
        private static MemActivityFiltersSettingBiz _instance;
        public static MemActivityFiltersSettingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new MemActivityFiltersSettingBiz();
                        }
                    }
                }
                return _instance;
            }

        }
        private MemActivityFiltersSettingBiz() { }
        #endregion

        /// <summary>
        /// FindAll passes this key explicitly to GetFromCache and SetCacheValue.
        /// </summary>
        private string _cacheKey = "mem_activity_filters_setting";
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }
        /// 获取所有可用的满赠过滤规则 2017-07-03采用缓存，对于已经开启的参与规则，需要手动修改或保存一次活动流程设置，以刷新缓存
        public List<MemActivityFiltersSettingInfo> FindAll()
        {
            // The cache is filled only on a miss, so a setting changed in storage is not seen here
            // until this entry is replaced.
            var data = GetFromCache<List<MemActivityFiltersSettingInfo>>(CacheTableName);
            if (data == null)
            {
                ConditionCollection conditionCollection = new ConditionCollection();
                conditionCollection.Add(new Condition("status_code", 1));
                data = GetRepository<MemActivityFiltersSettingInfo>().ListModel(conditionCollection);
                SetCacheValue(CacheTableName, data);
            }
            return data;
        }

        /// 获取满减单品活动的设置
        public MemActivityFiltersSettingInfo GetFullCutFilterSetting()
        {
            // Returns the first cached setting whose SettingType is 2, or null when no setting has
            // that type.
            return FindAll().Find(t => t.SettingType == 2);
        }
    }
}
