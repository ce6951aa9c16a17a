/*
 * Supplies the dining table types usable in this shop: one query loads them, the result is cached,
 * and lookups then search it in memory. FindDiningTableTypeList fills the cache on a miss, and
 * FindDiningTableTypeById searches that list for one type.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class TableTypeBiz : BaseBiz
    {
        private static TableTypeBiz _instance;
        private static readonly object obj = new object();

        public static TableTypeBiz Instance
        {
            get
            {
                // The second null check inside the lock keeps concurrent first calls from creating
                // two instances.
                if (_instance == null)
                    lock (obj)
                        if (_instance == null)
                            _instance = new TableTypeBiz();

                return _instance;
            }
        }
        private string _cacheKey = "dining_table_type";
        private TableTypeBiz()
        {
        }

        #region ICacheManager

        //配置数据需要重写该属性
        public override string CacheTableName
        {
            get
            {
                return _cacheKey;
            }
        }
        #endregion

        /// <summary>
        /// 查询桌台类型
        /// </summary>
        /// <returns></returns>
        public List<DiningTableTypeInfo> FindDiningTableTypeList()
        {
            var result = GetFromCache<List<DiningTableTypeInfo>>();
            if (result == null)
            {
                // Selects active types that are either open to all organizations or mapped to this
                // shop by an active map row. The LEFT JOIN can give one row per map entry, so
                // DISTINCT collapses a type that is mapped several times into one row. Rows are
                // ordered by type_serial descending.
                var sql = @"
SELECT
DISTINCT dt.*
FROM dining_table_type dt  
LEFT JOIN `bm_dining_table_type_org_map` m ON 
                    (   dt.`dining_table_type_id` = m.dining_table_type_id 
                        AND m.status_code=1 
                     )
WHERE dt.status_code=1  
AND (dt.is_all_organization = 1 OR m.organization_id={0})
ORDER BY dt.type_serial DESC
";
                // The single {0} receives the shop organization.
                sql = string.Format(sql, ShopConfig.Instance.ShopOrg);
                var dt = DataManager.IData.ExecuteDataTable(sql, false);
                result = GetRepository<DiningTableTypeInfo>().ListModel(dt);
                SetCacheValue(result);
            }
            return result;
        }

        /// <summary>
        /// 桌台类型Id查询桌台类型
        /// </summary>
        /// <param name="diningTableTypeId"></param>
        /// <returns></returns>
        public DiningTableTypeInfo FindDiningTableTypeById(int diningTableTypeId)
        {
            var tableTypes = FindDiningTableTypeList();
            // A missing or empty list gives null, and so does an id with no match.
            if (tableTypes == null || tableTypes.Count == 0) return null;
            return tableTypes.Find(o => o.DiningTableTypeId.Equals(diningTableTypeId));
        }
    }
}
