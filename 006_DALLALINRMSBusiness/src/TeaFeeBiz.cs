/*
 * Serves the shop's tea fee rules. They are read once by status and creating organization, cached,
 * and then filtered in memory by table type and business time span.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class TeaFeeBiz : BaseBiz
    {
        private static TeaFeeBiz _instance;
        private static readonly object obj = new object();

        public static TeaFeeBiz Instance
        {
            get
            {
                if (_instance == null)
                    lock (obj)
                        if (_instance == null)
                            _instance = new TeaFeeBiz();

                return _instance;
            }
        }

        private string _cacheKey = "tea_fee";
        private TeaFeeBiz()
        {
        }

        #region ICacheManager

        //配置数据需要重写该属性
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }
        #endregion

        public List<TeaFeeInfo> FindTeaFee(int tableTypeId, int bizTimeSpanId)
        {
            var result = FindTeaFee();
            // A null load gives an empty list, so callers never receive null.
            if (result == null) { return new List<TeaFeeInfo>(); }
            // A 0 in TableTypeId or BusinessTimespanId matches any value. For example, rules (type
            // 3, span 0), (type 0, span 2) and (type 4, span 2), queried with type 3 and span 2,
            // return the first two. FindAll builds a new list, so the cached list stays as it was.
            result = result.FindAll(o => (o.TableTypeId == tableTypeId || o.TableTypeId == 0) && (o.BusinessTimespanId == bizTimeSpanId ||
                                                                                                  o.BusinessTimespanId == 0));
            return result ?? new List<TeaFeeInfo>();
        }
        /// <summary>
        /// 查询茶位费
        /// </summary>
        /// <returns></returns>
        public List<TeaFeeInfo> FindTeaFee()
        {
            var result = GetFromCache<List<TeaFeeInfo>>();
            if (result == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                // Keeps rules with normal status created by this shop, oldest created_on first.
                // The resulting list is then stored in the cache.
                result = GetRepository<TeaFeeInfo>().ListModel(conditions, "", new OrderBy() { FieldName = "created_on", SortType = SortTypeEnum.Ascending });

                SetCacheValue(result);
            }

            return result;
        }

    }
}
