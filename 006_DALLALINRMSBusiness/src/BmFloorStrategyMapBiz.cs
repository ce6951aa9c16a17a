/*
 * Loads the active floor-strategy map rows created by the current shop organization and keeps them
 * in the cache under CacheTableName, so later calls get the cached list without a query.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;
namespace DALLALIN.RMS.Business
{
    public class BmFloorStrategyMapBiz : BaseBiz
    {
        private static BmFloorStrategyMapBiz _instance;
        public static BmFloorStrategyMapBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BmFloorStrategyMapBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private BmFloorStrategyMapBiz() { }

        /// <summary>
        /// 当前实例对象锁
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// The same key is used to read and to store the list, so removing this cache entry makes
        /// the next FindAll query again.
        /// </summary>
        public override string CacheTableName
        {
            get { return "BmFloorStrategyMapInfo"; }
        }


        public List<BmFloorStrategyMapInfo> FindAll(bool fromCache = true)
        {
            var cacheData = GetFromCache<List<BmFloorStrategyMapInfo>>(CacheTableName);
            if (cacheData == null)
            {
                // Only rows with status_code 1 whose created_org is the organization from
                // ShopConfig at load time are read.
                var sql = $@"SELECT * FROM `bm_floor_strategy_map` WHERE created_org={ShopConfig.Instance.ShopOrg} AND status_code=1";
                cacheData = GetRepository<BmFloorStrategyMapInfo>().ListModelBySql(sql); 
                SetCacheValue(CacheTableName, cacheData);
            }

            return cacheData;
        }
    }
}
