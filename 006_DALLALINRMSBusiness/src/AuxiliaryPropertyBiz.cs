/*
 * Serves the active auxiliary property rows through a lazily created singleton. It loads from the
 * repository only when the cache under the "bi_auxiliary_property" key holds nothing. Before
 * caching, it keeps only rows whose type id matches a value defined in AuxiliaryPropertyType.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Linq;
using System.Collections.Generic;
using System;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 辅助类属-业务类
    /// </summary>
    public class AuxiliaryPropertyBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static AuxiliaryPropertyBiz _instance;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating one.
        /// </summary>
        public static AuxiliaryPropertyBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new AuxiliaryPropertyBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private string _cacheKey = "bi_auxiliary_property";
        private AuxiliaryPropertyBiz()
        {
        }

        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        /// <summary>
        /// 查找辅助属性列表
        /// </summary>
        /// <returns></returns>
        public List<BiAuxiliaryPropertyInfo> FindAuxiliaryPropertyList()
        {
            // A cached list, even an empty one, is returned as is; only null triggers the database
            // load below.
            var list = GetFromCache<List<BiAuxiliaryPropertyInfo>>();

            if (list == null)
            {
                var conditons = new ConditionCollection();
                conditons.Add(new Condition("status_code", 1));
                // Rows with status_code 1, newest CreatedOn first; FindAll below keeps this order.
                list = this.GetRepository<BiAuxiliaryPropertyInfo>().ListModel(conditons).OrderByDescending(o => o.CreatedOn).ToList();
                //只获取现有的辅助属性类型
                List<int> auxiliaryPropertyTypes = new List<int>();
                foreach (var item in Enum.GetValues(typeof(AuxiliaryPropertyType)))
                {
                    auxiliaryPropertyTypes.Add((int)item);
                }
                // If the enum defined only 1 and 2, a row with type id 5 would be dropped here and
                // stay out of every result until the cache is rebuilt.
                list = list.FindAll(o => auxiliaryPropertyTypes.Exists(t => t == o.AuxiliaryPropertyTypeId));
                this.SetCacheValue(list);
            }

            return list;
        }
    }
}
