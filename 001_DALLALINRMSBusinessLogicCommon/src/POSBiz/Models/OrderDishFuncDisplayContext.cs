/*
 * Bundles the inputs for deciding how dish-operation buttons appear. These are the selected items
 * and all shown items, both of which start as empty lists rather than null, the consumption logic,
 * the shop config, and flags for service fee, fixed cooking container and commission staff.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class OrderDishFuncDisplayContext
{
    public List<ShowOrderItemVModel> SelectedItems { get; set; } = new();

    public List<ShowOrderItemVModel> AllItems { get; set; } = new();

    public ConsumptionLogic OrderLogic { get; set; }

    public ShopSystemConfigVModel OnlineConfig { get; set; }

    public Boolean ExistsServiceFee { get; set; }

    public Boolean IsFixedCookingContainter { get; set; }

    public Boolean HasCommissionStaff { get; set; }

    /// <summary>
    /// 是否多规格：由调用方提供（避免依赖 Caches）
    /// </summary>
    public Func<long, bool> HasMultipleSpecsFunc { get; set; }
}
