/*
 * Builds two handover report sections from pre-aggregated rows: exception rows are sorted into a
 * dish-related group and an order-related group with fixed labels and descriptions, and promo rows
 * are totalled and split into order promo, payment promo and order cost types through
 * GetTypePromo. Both methods call handoverBusiness.GetDb() first and only read their input lists.
 * The group order in each result is fixed by the order of the statements, not by the input data.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business.Services.Handover;

public partial class HandoverService
{
    private async Task<List<HandoverBusinessException>> GetBusinessExceptionListAsync(List<HandoverExceptionViewModel> exceptionSum)
    {
        // Both groups are created and added before the loop, so the result always has exactly two
        // entries in this order, even for an empty input list, which yields two groups with no
        // details.
        handoverBusiness.GetDb();
        var results = new List<HandoverBusinessException>();
        var giveType = new HandoverBusinessException
        {
            TypeName = "菜品相关"
        };

        var orderType = new HandoverBusinessException()
        {
            TypeName = "订单相关"
        };

        results.Add(giveType);
        results.Add(orderType);

        // Details keep input order, and nothing merges repeated types: two rows with the same
        // ExceptionType produce two details in the same group.
        foreach (var item in exceptionSum)
        {
            // This placeholder is replaced in every handled case; for an unhandled type it is
            // discarded and nothing is added.
            var detail = new HandoverBusinessExceptionDetail();
            // Amount and dish count are computed once per item. Each case then chooses whether
            // Count comes from the dish count or from BillCount.
            var amount = item.ExceptionAmount.ToFixed(2);
            var count = item.DishCount.ToFixed(2);
            var bill = item.BillCount;
            switch (item.ExceptionType)
            {
                // The five dish-level cases (Present, Refund, SingleDiscount, SingleModifyPrice,
                // SingleReduce) all use DishCount with the 金额 and 数量 prefixes. For example, a
                // Refund row with DishCount 2 and BillCount 1 shows Count 2 under the dish group.
                case OrderExceptionType.Present:

                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "数量",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中手动赠送的菜品数量，金额为菜品原价",
                        Count = count
                    };
                    giveType.Details.Add(detail);

                    break;

                case OrderExceptionType.Refund:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "数量",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计反结账操作的退菜、作废订单的退菜、小程序下单后的退菜；退菜金额为菜品原价",
                        Count = count
                    };
                    giveType.Details.Add(detail);

                    break;

                case OrderExceptionType.SingleDiscount:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "数量",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中操作单品折扣的次数与优惠金额",
                        Count = count
                    };
                    giveType.Details.Add(detail);
                    break;

                case OrderExceptionType.SingleModifyPrice:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "数量",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中操作单品改价的次数，差额为菜品原价与菜品改价后的差价",
                        Count = count
                    };
                    giveType.Details.Add(detail);
                    break;

                case OrderExceptionType.SingleReduce:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "数量",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中操作单品减免的次数与优惠金额",
                        Count = count
                    };
                    giveType.Details.Add(detail);
                    break;

                // From here on, the cases go to the order group and take Count from BillCount,
                // with the count prefix 单数. The amount prefix is 差额 for AntiSettlement,
                // TotalReduce, TotalDiscount and CancelOrder, and 金额 for FreeOrder and CleanOrder.
                case OrderExceptionType.AntiSettlement:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "差额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计操作反结账的订单笔数。金额为反结账后新订单与原订单的营业收入差额",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                case OrderExceptionType.TotalReduce:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "差额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中操作整单减免的次数与优惠金额",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                case OrderExceptionType.TotalDiscount:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "差额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中操作整单折扣的次数与优惠金额",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                case OrderExceptionType.FreeOrder:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计已结账订单中进行免单操作的订单笔数和免单金额，免单金额为订单的营业收入",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                case OrderExceptionType.CancelOrder:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "差额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计订单作废的笔数",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                case OrderExceptionType.CleanOrder:
                    detail = new HandoverBusinessExceptionDetail
                    {
                        Amount = amount,
                        AmountPrefix = "金额",
                        CountPrefix = "单数",
                        ExceptionTypeName = item.ExceptionType.GetDescription(),
                        Desc = "统计手动抹零的订单笔数和抹零金额",
                        Count = bill
                    };
                    orderType.Details.Add(detail);
                    break;

                // Any other ExceptionType adds no detail, so that row does not appear in either
                // group.
                default:
                    break;

            }
        }

        return results;
    }

    /// <summary>
    /// Builds the promo summary. The total is the sum of every row, while the breakdown comes only
    /// from rows whose ExceptionType matches one of the nine predicates below.
    /// </summary>
    private async Task<HandoverBusinessPromo> GetBusinessPromoAsync(List<HandoverPromoViewModel> promoSum)
    {
        handoverBusiness.GetDb();
        // TotalPromoAmount sums all rows, including commission rows and rows whose type matches no
        // predicate, so it can differ from the sum of the listed groups. An empty list gives 0.
        var results = new HandoverBusinessPromo()
        {
            TotalPromoAmount = promoSum.Sum(a => a.Amount),
            PromoTypeList = new()
        };
        // PromoType codes 0, 1 and 2 identify order promo, payment promo and order cost. These
        // types are only added to the result after the filtering calls below.
        var promoType = new HandoverBusinessPromoType()
        {
            PromoType = 0,
            PromoTypeName = "订单优惠",
            PromoTypeDesc = "营销活动或手动打折给到顾客的优惠"
        };

        var payType = new HandoverBusinessPromoType()
        {
            PromoType = 1,
            PromoTypeName = "支付优惠",
            PromoTypeDesc = "使用抵用券或团购券等支付时的优惠"
        };

        var costType = new HandoverBusinessPromoType()
        {
            PromoType = 2,
            PromoTypeName = "订单支出",
            PromoTypeDesc = "外卖带来的抽佣、配送费等支出"
        };

        //订单优惠
        GetTypePromo(promoType, promoSum, "手动折扣", a => a.ExceptionType == ExceptionTypeEnum.Discount);
        // Each call passes the target type, the full list, a display label and a predicate on
        // ExceptionType. The call order here is the order of the labels for each type.
        GetTypePromo(promoType, promoSum, "抹零免单", a => a.ExceptionType == ExceptionTypeEnum.Free);
        GetTypePromo(promoType, promoSum, "营销活动", a => a.ExceptionType == ExceptionTypeEnum.Marketing);
        GetTypePromo(promoType, promoSum, "会员权益", a => a.ExceptionType == ExceptionTypeEnum.Member);
        GetTypePromo(promoType, promoSum, "优惠券", a => a.ExceptionType == ExceptionTypeEnum.Coupon);
        GetTypePromo(promoType, promoSum, "第三方平台优惠", a => a.ExceptionType == ExceptionTypeEnum.ThreePartyDiscount);

        //支付优惠
        GetTypePromo(payType, promoSum, "商家优惠", a => a.ExceptionType == ExceptionTypeEnum.StoreGrant);

        //支出优惠
        GetTypePromo(costType, promoSum, "团购抽佣", a => a.ExceptionType == ExceptionTypeEnum.GroupPurchaseCommission);
        GetTypePromo(costType, promoSum, "外卖抽佣", a => a.ExceptionType == ExceptionTypeEnum.TakeoutCommission);

        // A type is added only if its GroupList is non-empty after the calls, and types are added
        // in the order 0, 1, 2. For example, if only the order promo and cost types got groups,
        // the list holds those two and the payment type is left out.
        if (promoType.GroupList.Count > 0)
        {
            results.PromoTypeList.Add(promoType);
        }

        if (payType.GroupList.Count > 0)
        {
            results.PromoTypeList.Add(payType);
        }

        if (costType.GroupList.Count > 0)
        {
            results.PromoTypeList.Add(costType);
        }

        // With an empty input list, the result has a zero total and an empty PromoTypeList.
        return results;
    }
}
