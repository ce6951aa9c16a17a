/*
 * Pairs coupon template records in Masters with their detail rows in DishDetails; either list may
 * be null.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncCouponTemplateVModel
{
    public List<SyncCouponTemplateRecordDataModel>? Masters { get; set; }
    public List<SyncCouponTemplateDetailDataModel>? DishDetails { get; set; }
}
