/*
 * Holds a lookup from promotion activity id to that activity's detail models. Each model is copied
 * from a dish map row and given a Setting parsed from the row's ConfigJson. The lookup is built on
 * the first read and stays in place until RemoveRelatedCache sets it to null.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Common;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemPromotionActivityDishMapCache : BaseDefaultTableCache<MemPromotionActivityDishMapInfo>
    {
        private Dictionary<long, List<PromoActivityDetailModel>> promoActivityDetailMaps;

        /// 促销活动对应明细集合
        public Dictionary<long, List<PromoActivityDetailModel>> PromoActivityDetailMaps
        {
            get
            {
                // Grouping by ActivityId means an activity with no dish rows has no key in the
                // dictionary.
                promoActivityDetailMaps ??= DataCache.Instance.MemPromoActivityDishes.GroupBy(p => p.ActivityId)
                                                .ToDictionary(p => p.Key, p => p.Select(pd =>
                                                {
                                                    var model = pd.CopyFrom<MemPromotionActivityDishMapInfo, PromoActivityDetailModel>();
                                                    // If ConfigJson is the JSON literal null, Setting is
                                                    // null. A null ConfigJson makes DeserializeObject
                                                    // throw ArgumentNullException, which leaves the
                                                    // getter with the field still unset.
                                                    model.Setting = JsonConvert.DeserializeObject<PromoActivityDetailSettingModel>(pd.ConfigJson);
                                                    return model;
                                                }).ToList());
                return promoActivityDetailMaps;
            }
        }
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            promoActivityDetailMaps = null;
        }
    }
}
