/*
 * Loads the active rows of the bi_dish_unit_special_map table for the current shop organisation
 * and caches them under the class's table name, so later calls reuse the list instead of querying
 * again. One lazily created instance serves all callers.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class BiDishUnitSpecialMapBiz : BaseBiz
    {
        static private BiDishUnitSpecialMapBiz _instance;

        static private object obj = new object();

        static public BiDishUnitSpecialMapBiz Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids locking once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BiDishUnitSpecialMapBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private BiDishUnitSpecialMapBiz()
        {

        }

        public override string CacheTableName { get { return "BiDishUnitSpecialMapInfo"; } }

        public List<BiDishUnitSpecialMapInfo> FindAll(bool fromCache = true)
        {
            var key = CacheTableName;
            var lstDataList = GetFromCache<List<BiDishUnitSpecialMapInfo>>(key);
            // A null cache result means nothing is stored yet, so the query runs and its list is
            // cached under the same key for later calls.
            if (lstDataList == null)
            {
                string sql = $@"SELECT * FROM `bi_dish_unit_special_map` WHERE created_org={ShopConfig.Instance.ShopOrg} AND status_code=1";
                lstDataList = GetRepository<BiDishUnitSpecialMapInfo>().ListModelBySql(sql);
                SetCacheValue(CacheTableName, lstDataList);
            }
            return lstDataList;
        }
    }
}
