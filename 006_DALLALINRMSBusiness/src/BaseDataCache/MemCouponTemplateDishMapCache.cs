/*
 * Holds a lookup from coupon template record id to that template's dish mappings as view models.
 * The lookup is built on the first read of the property and kept until RemoveRelatedCache sets it
 * to null, so the next read rebuilds it from current data.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemCouponTemplateDishMapCache : BaseDefaultTableCache<MemCouponTemplateDishMapInfo>
    {
        private Dictionary<long, List<CouponDishMapVModel>> couponTemplateDishMapDic;
        public Dictionary<long, List<CouponDishMapVModel>> CouponTemplateDishMapDic
        {
            get
            {
                // Rows are grouped by CouponTemplateRecordId, so a template with no map rows has
                // no key, and indexing the dictionary with its id throws KeyNotFoundException.
                couponTemplateDishMapDic ??= DataCache.Instance.CuponTemplateDishMaps.GroupBy(c => c.CouponTemplateRecordId)
                                                    .ToDictionary(c => c.Key, c => c.Select(d => new CouponDishMapVModel()
                                                    {
                                                        Type = (BusinessLogicCommon.Enums.MemberActivity.DishDataType)d.DataType,
                                                        ItemId = d.DataId,
                                                        SpecId = d.SpecId,
                                                    }).ToList());
            return couponTemplateDishMapDic;
            }
        }

        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            couponTemplateDishMapDic = null;
        }
    }
}
