/*
 * Turns successful coupon payments into pay-promo models, spreads promo allocations onto order
 * items and fees, records coupon payments, and tests whether a coupon, activity or member-equity
 * activity can be applied. GetPayPromos reads the Pays list, and the two TryUse methods append a
 * successful pay record to that list and then recalculate the order through CalcConsumptionAmount.
 * SetOrderItemPromoAmounts rebuilds item and fee promo amounts from ConsumptionPromos, grouping
 * allocations by item or fee id. CheckCanUseTimesCouponPromo and the instance
 * CheckCanUsePlusActivityPromo run their trial on a DeepClone, while CheckCanUseCouponPromo calls
 * CreateOrderPromo on the live instance.
 */
using KellermanSoftware.CompareNetObjects;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class ConsumptionLogic
{
    /// <summary>
    /// Builds one pay-promo model per successful coupon payment, newest first, and numbers them
    /// through ApplySortIndex. For example, three such pays created first, second and third get
    /// indexes 3, 2 and 1, so the most recent one gets 1.
    /// </summary>
    private List<BasePayPromoVModel> GetPayPromos()
    {
        List<BasePayPromoVModel> payPromos = new();
        var activePays = Pays.Where(c => c.Pay.IsSuccessPay).OrderByDescending(c=>c.Pay.CreatedOn);
        if (activePays.Any())
        {
            // The counter only advances when a model is added, so skipped pays leave no gaps in
            // the numbering.
            int applyIndex = 1;
            foreach (var payConsump in activePays)
            {
                switch ((PaymentAccountType)payConsump.Pay.PaymentAccountType)
                {
                    //抵扣券
                    case PaymentAccountType.CustomerGoodsCoupon:
                        payPromos.Add(new CustomerGoodsCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        break;
                    case PaymentAccountType.CustomerVoucherCoupon:
                        payPromos.Add(new CustomerVoucherCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        break;

                    //第三方票券
                    case PaymentAccountType.MeiTuanNiangJian:
                        // For third-party coupons the coupon type picks the voucher or the goods
                        // model; a pay whose type is neither Voucher nor Package adds nothing and
                        // uses no index.
                        if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Voucher)
                        {
                            payPromos.Add(new MeiTuanVoucherCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        else if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Package)
                        {
                            payPromos.Add(new MeiTuanGoodsCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        break;
                    case PaymentAccountType.DouYin:
                        if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Voucher)
                        {
                            payPromos.Add(new DouYinVoucherCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        else if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Package)
                        {
                            payPromos.Add(new DouYinGoodsCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        break;
                    case PaymentAccountType.JingDong:
                        if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Voucher)
                        {
                            payPromos.Add(new JingDongVoucherCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        else if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Package)
                        {
                            payPromos.Add(new JingDongGoodsCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        break;
                    case PaymentAccountType.TaoBao:
                        if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Voucher)
                        {
                            payPromos.Add(new TaoBaoVoucherCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        else if (payConsump.Pay.ThirdCouponExtraVm.CouponInfo.ThirdCouponType == (int)ThirdCouponType.Package)
                        {
                            payPromos.Add(new TaoBaoGoodsCouponPayVModel() { PayData = payConsump.Pay, ApplySortIndex = applyIndex++ });
                        }
                        break;
                    default:
                        // Any other account type is not a coupon payment and yields no pay promo;
                        // continue and break have the same effect here.
                        continue;
                }
            }
        }

        return payPromos;
    }

    /// <summary>
    /// With promos present, each order item gets the sum of its allocations, and each fee that has
    /// allocations gets its extras and sum. Fees with no allocation keep their existing values.
    /// With no promos at all, every item is zeroed, and so is every fee except the delivery fee.
    /// </summary>
    private void SetOrderItemPromoAmounts()
    {
        if (ConsumptionPromos.Count > 0)
        {
            //计算订单菜品实收金额，只支持部分优惠作用于订单实收佣金
            Dictionary<long, List<ItemPromoExtraVModel>> itemPromoMaps = new();
            Dictionary<long, List<ItemPromoExtraVModel>> feePromoMaps = new();
            foreach (var promo in ConsumptionPromos)
            {
                if (promo.ExtraVm == null || promo.ExtraVm.PromoItems == null)
                {
                    continue;
                }
                // Payment coupon promos are skipped here: their discount reaches the lines as a
                // payment promo, not as a dish or fee promo.
                if (promo.PromoType is OrderPromoType.PayCashCoupon or OrderPromoType.PayGroupCoupon)
                {
                    continue;
                }
                // Allocations are grouped per order item so that several rows for the same item in
                // one promo end up in one list; fee entries (item type None) are left to the fee
                // pass below.
                foreach (var (itemId, itemPromos) in promo.ExtraVm.PromoItems.Where(c => c.ItemType != OrderDishItemType.None).GroupBy(c => c.Id).ToDictionary(c => c.Key, c => c.Select(u => CastToPromoExtraVM(promo, u))))
                {
                    // An item already seen under an earlier promo gets the new rows appended. If
                    // promo A gives item 7 rows of 3 and 2 and promo B gives it 1, the list holds
                    // three entries summing to 6.
                    if (itemPromoMaps.TryGetValue(itemId, out var itemExtras))
                    {
                        itemExtras.AddRange(itemPromos);
                    }
                    else
                    {
                        // ToList materialises the lazy Select, so CastToPromoExtraVM runs once
                        // here and later AddRange calls extend this same list.
                        itemPromoMaps[itemId] = itemPromos.ToList();
                    }
                }
                foreach (var (feeId, feePromos) in promo.ExtraVm.PromoItems.Where(c => c.ItemType == OrderDishItemType.None).GroupBy(c => c.Id).ToDictionary(c => c.Key, c => c.Select(u => CastToPromoExtraVM(promo, u))))
                {
                    if (feePromoMaps.TryGetValue(feeId, out var feeExtras))
                    {
                        feeExtras.AddRange(feePromos);
                    }
                    else
                    {
                        feePromoMaps[feeId] = feePromos.ToList();
                    }
                }
            }
            // Items without any qualifying promo are reset, so they carry no promo amount or
            // promo extras.
            foreach (var orderItem in OrderItems)
            {
                if (itemPromoMaps.TryGetValue(orderItem.Id, out var promoExtras))
                {
                    // Both the item promo amount and the total promo amount take the same sum of
                    // all allocations gathered for the item.
                    orderItem.ItemPromoAmount = orderItem.TotalPromoAmount = promoExtras.Sum(c => c.Amount);
                    orderItem.RefreshPromoExtra(promoExtras);
                }
                else
                {
                    orderItem.ItemPromoAmount = orderItem.TotalPromoAmount = 0;
                    orderItem.RefreshPromoExtra(new List<ItemPromoExtraVModel>());
                }
            }
            foreach (var orderFee in OrderFees)
            {
                if (feePromoMaps.TryGetValue(orderFee.Id, out var promoExtras))
                {
                    orderFee.RefreshPromoExtra(promoExtras);
                    //配送费金额在RefreshPromoExtra已重算 在最后设置配送费才能生效
                    orderFee.PromoAmount = promoExtras.Sum(c => c.Amount);
                }
            }
        }
        else
        {
            foreach (var orderItem in OrderItems)
            {
                orderItem.ItemPromoAmount = orderItem.TotalPromoAmount = 0;
                orderItem.RefreshPromoExtra(new List<ItemPromoExtraVModel>());
            }
            foreach (var orderFee in OrderFees)
            {
                // The delivery fee is left out of the reset, so it keeps whatever promo amount and
                // extras it already had.
                if (orderFee.FeeType != OrderFeeType.DeliveryFee)
                {
                    orderFee.PromoAmount = 0;
                    orderFee.RefreshPromoExtra(new List<ItemPromoExtraVModel>());
                }
            }
        }
    }

    /// <summary>
    /// Attaches the dish configuration list that matches the kind of promo, keyed by activity id,
    /// coupon template record id, or deduction coupon id. The type checks run in order and the
    /// first match wins. A missing key yields an empty list, and any other promo kind is left
    /// unchanged.
    /// </summary>
    public void SetActivityDetails(PromoBaseVModel activity)
    {
        if (activity is PromoBaseActivityDataVModel a)
        {
            a.DishConfigs = promoActivityDetailMaps.GetValueOrDefault(a.Activity.ActivityId) ?? new();
        }
        else if (activity is BaseCouponVModel c)
        {
            c.DishConfigs = couponDishMaps.GetValueOrDefault(c.TemplateRecordId) ?? new();
        }
        else if (activity is BaseCustomerCouponPayVModel d)
        {
            d.DishConfigs = deductionCouponDishMaps.GetValueOrDefault(d.PayData.CouponExtraVm.CouponInfo.DeductionCouponId) ?? new();
        }
    }

    /// <summary>
    /// 客户优惠券直接支付
    /// </summary>
    public ConsumptionPayData TryUseDeductionCoupon(DeductionCouponVModel coupon, int usedNum = 100_0000)
    {
        // The fresh id is the only key used to find this pay again after the recalculation below.
        var payId = GetSnowFlakeId();
        // The record is created already marked PaySuccess with status code 1, and the coupon
        // itself is serialised into BusinessExtra. A goods-type coupon maps to CustomerGoodsCoupon
        // and any other type to CustomerVoucherCoupon, the two deduction cases GetPayPromos
        // handles.
        Pays.Add(new ConsumptionPayVModel()
        {
            Refunds = new List<ConsumptionPayRefundData>(),
            Pay = new ConsumptionPayData()
            {
                Id = payId,
                CouponId = coupon.DeductionCouponId,
                CouponCounts = usedNum,
                CouponName = coupon.CouponName,
                StatusCode = 1,
                PayStatus = PayStatus.PaySuccess,
                BusinessExtra = SystemJsonConvert.Serialize(new PayBizExtraVModel()
                {
                    CouponExtraInfo = new CouponPayExtraVModel()
                    {
                        CouponInfo = coupon
                    }
                }),
                PaymentPatternType = PaymentPatternType.CashCoupon,
                PaymentAccountType = coupon.CouponType == (int)DeductionCouponType.Goods ? (int)PaymentAccountType.CustomerGoodsCoupon : (int)PaymentAccountType.CustomerVoucherCoupon,
                PaymentName = "抵扣券",
                PaymentSubName = coupon.CouponName,
                CreatedOn = DateTime.Now,
            },
        });
        // Recalculates the whole order with the new pay in the list, so amounts reflect the coupon
        // before the record is returned.
        CalcConsumptionAmount(false, false, false, false);

        return Pays.FirstOrDefault(c => c.Pay.Id == payId).Pay;
    }


    /// <summary>
    /// Adds a third-party group-buying coupon as a successful pay. PaymentAccountType is the
    /// numeric value of paymentPatternType, so GetPayPromos only recognises the pay when that
    /// number equals one of its third-party account types.
    /// </summary>
    public ConsumptionPayData TryUseThirdGroupCoupon(ThirdCouponTemplateVModel coupon, PaymentPatternType paymentPatternType, int usedNum = 100)
    {
        var payId = GetSnowFlakeId();
        Pays.Add(new ConsumptionPayVModel()
        {
            Refunds = new List<ConsumptionPayRefundData>(),
            Pay = new ConsumptionPayData()
            {
                Id = payId,
                CouponId = coupon.ThirdCouponTemplateId,
                CouponCounts = usedNum,
                CouponName = coupon.ThirdCouponItemName,
                StatusCode = 1,
                PayStatus = PayStatus.PaySuccess,
                BusinessExtra = SystemJsonConvert.Serialize(new PayBizExtraVModel()
                {
                    ThridGroupCouponExtraInfo = new ThirdGroupCouponPayExtraVModel()
                    {
                        CouponInfo = coupon
                    }
                }),
                PaymentPatternType = paymentPatternType,
                PaymentAccountType = (int)paymentPatternType,
                PaymentName = "团购券支付",
                PaymentSubName = "团购券支付",
                CreatedOn = DateTime.Now,
            },
        });
        // Same recalculation as for deduction coupons, run after the pay is in the list.
        CalcConsumptionAmount(false, false, false, false);

        return Pays.FirstOrDefault(c => c.Pay.Id == payId).Pay;
    }

    /// <summary>
    /// 判断优惠券是否可用
    /// </summary>
    public bool CheckCanUseCouponPromo(long couponId, bool onlyCalPromo, out string notUseReason)
    {
        notUseReason = string.Empty;
        var couponObj = MemberCoupons.FirstOrDefault(c => c.Id == couponId) as BaseCouponVModel;
        if (couponObj == null)
        {
            notUseReason = "不在可用范围内或已过期";
            return false;
        }

        // Cleared first so a reason left from an earlier check cannot carry over; CreateOrderPromo
        // may set a new one.
        couponObj.NotUseReason = string.Empty;
        if (ConsumptionPromos.Any(c => c.ActivityId == couponId))
        {
            return true;
        }
        CreateOrderPromo(couponObj);

        notUseReason = couponObj.NotUseReason;
        return CheckIsAllowUsePromo(couponObj, out notUseReason);
    }

    /// <summary>
    /// 判断次数票券一张是否可使用
    /// </summary>
    /// <param name="couponId">优惠券id</param>
    /// <param name="notUseReason">不可使用原因</param>
    /// <param name="maxUseNum">最大可用数量，观察limitGoodsNum与活动收费项收费数量</param>
    public bool CheckCanUseTimesCouponPromo(long couponId, out string notUseReason, out int maxUseNum)
    {
        notUseReason = string.Empty;
        maxUseNum = 0;
        var newLogic = DeepClone();
        var couponObj = newLogic.MemberCoupons.FirstOrDefault(c => c.Id == couponId) as GoodsCouponVModel;
        if (couponObj == null)
        {
            notUseReason = "票券不存在";
            return false;
        }
        // Any existing use of the coupon is removed from the copy so it is evaluated from scratch
        // rather than short-circuited.
        if (newLogic.ConsumptionPromos.Any(c => c.ActivityId == couponId))
        {
            newLogic.ConsumptionPromos.RemoveAll(c => c.ActivityId == couponId);
        }

        // Requests the largest possible count, so CreateOrderPromo caps it and RealUsedNum reports
        // how many can actually be applied.
        couponObj.CurrentUsedNum = int.MaxValue;
        newLogic.CreateOrderPromo(couponObj);         //限制最大使用数
        bool isAllowUse = newLogic.CheckIsAllowUsePromo(couponObj, out notUseReason);
        if (isAllowUse)
        {
            // The maximum is only reported when the promo is allowed; otherwise it stays 0.
            maxUseNum = couponObj.RealUsedNum;
        }

        return isAllowUse;
    }

    /// <summary>
    /// 判断优惠活动是否可用
    /// </summary>
    public bool CheckCanUseActivityPromo(long activityId, out string notUseReason)
    {
        notUseReason = string.Empty;
        var activity = totalPromoActivites.FirstOrDefault(c => c.Id == activityId);
        if (activity == null)
        {
            notUseReason = "活动不存在";
            return false;
        }

        return CheckCanUseActivityPromo(this, activity, out notUseReason);
    }

    /// <summary>
    /// 判断优惠活动是否可用
    /// </summary>
    public static bool CheckCanUseActivityPromo(ConsumptionLogic logic, PromoBaseVModel activity, out string notUseReason)
    {
        return logic.CheckIsAllowUsePromo(activity, out notUseReason);
    }

    /// <summary>
    /// 判断会员权益是否可用
    /// </summary>
    public bool CheckCanUsePlusActivityPromo(long activityId, MemberEquitiesCardVModel equitiesCard, out string notUseReason)
    {
        notUseReason = string.Empty;
        // The activity is looked up in the copy, so the card and promo applied next change only
        // the copy.
        var newLogic = DeepClone();
        var activity = newLogic.totalPromoActivites.FirstOrDefault(c => c.Id == activityId);
        if (activity == null)
        {
            notUseReason = "活动不存在";
            return false;
        }

        return CheckCanUsePlusActivityPromo(newLogic, equitiesCard, activity, out notUseReason);
    }

    /// <summary>
    /// 判断会员权益是否可用
    /// </summary>
    public static bool CheckCanUsePlusActivityPromo(ConsumptionLogic logic, MemberEquitiesCardVModel equitiesCard, PromoBaseVModel activity, out string notUseReason)
    {
        notUseReason = string.Empty;
        if (logic.ConsumptionPromos.Any(c => c.ActivityId == activity.Id))
        {
            return true;
        }

        logic.UseEquitiesCard(equitiesCard);
        logic.CreateOrderPromo(activity);
        return logic.CheckIsAllowUsePromo(activity, out notUseReason);
    }
}
