/*
 * Carries the outcome of applying a promotion: a success flag, a reason text for when it is not
 * used, the per-item promo entries it produced and any dishes it added.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

public class PromoApplicatorResult
{
    public bool Success { get; set; }

    public String NotUseReason { get; set; }

    public List<ItemPromoVModel> PromoItems { get; set; } = new List<ItemPromoVModel>();

    public List<OrderItemData> AddedDishes { get; set; } = new List<OrderItemData>();
}
