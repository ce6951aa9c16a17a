/*
 * Maps each displayed order row to the discounts that reached it, drawn from consumption promos
 * that carry extra data and from third-party group-buy coupon payments, and returns a dictionary
 * keyed by the row's Id. GetShowItemPromoMaps calls GetItemsId to turn a row (or the original rows
 * merged into it) into item ids including sub-items, and matches those ids against the item ids
 * recorded on each promo or payment. The same partial class also checks whether a promo may be
 * used by consulting promoEngine, which CheckIsAllowUsePromo builds through CalcConsumptionAmount
 * when it is missing. It also sums invoiceable amounts over successful payments by each payment's
 * invoice rule, and sets static logging callbacks.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;


namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class ConsumptionLogic
{
    #region 菜品优惠关系
    /// <summary>
    /// 获取菜品优惠关联关系
    /// </summary>
    /// <param name="dishes">归属菜品，如果适用于方案，则传渲染后的菜品列表</param>
    public Dictionary<string, List<OrderItemPromoInfoVModel>> GetShowItemPromoMaps(List<ShowOrderItemVModel> dishes)
    {
        /*--------------------准备准备工作------------------------*/
        if ((ConsumptionPromos == null || ConsumptionPromos.Count == 0) && !ExistsPay) //木有优惠和支付
        {
            // The caller always gets an empty dictionary rather than null, so it can index or
            // enumerate the result without a null check.
            return new Dictionary<string, List<OrderItemPromoInfoVModel>>();
        }
        // The key is the displayed row's own Id (itemShow.Id), so a merged row gets one entry
        // covering all of its original items.
        Dictionary<string, List<OrderItemPromoInfoVModel>> itemIdPromoMaps = new();  //最终结果 k = 菜品Id  v = 对此菜品使用的优惠情况

        // This is a deferred query, so the filter runs again for every dish in the loop below;
        // only promos with ExtraVm can name the items they discounted.
        var existsPromos = (ConsumptionPromos ?? []).Where(m => m.ExtraVm != null);  //有效果的优惠
        var existsThirdCouponPayments = Pays.Where(m => m.Pay is { ThirdCouponExtraVm: not null });//有使用第三方券支付的支付方式
        // Even when ExistsPay let the first check pass, the method still returns empty here if no
        // payment used a third-party coupon.
        if (!existsPromos.Any() && !existsThirdCouponPayments.Any())   //没有任何优惠
        {
            return new Dictionary<string, List<OrderItemPromoInfoVModel>>();
        }
        /*--------------------准备准备工作------------------------*/

        foreach (var itemShow in dishes.Where(m => m.Item.PackageFlag != OrderDishPackageFlag.Child).OrderByDescending(m => m.Item.CreatedOn)) //便历菜品
        {
            List<OrderItemPromoInfoVModel> resultPromos = new();

            foreach (var promo in existsPromos) //便利优惠方式
            {
                var itemPromos = promo.ExtraVm?.PromoItems;  //当前优惠生效的菜品结构
                IEnumerable<long> itemIds = [];
                // A promo whose PromoItems is null or empty contributes nothing to any row.
                if (itemPromos != null && itemPromos.Count > 0)
                {
                    itemIds = GetItemsId(itemShow); //当前渲染方案下的菜品Id，如果是未合并，只包含当前菜品，如果合并了则包含所有原始菜品
                    // ep may include entries for sub-items returned by GetItemsId, not only the
                    // row itself, which is why the branches below filter again by mainDishIds.
                    var ep = itemPromos.Where(m => itemIds.Contains(m.Id));
                    if (ep.Any())  //如果当前优惠在当前菜品上优惠了任意数量的价格
                    {
                        // For a main row, both ItemNum and PromoAmount count only the row's own
                        // ids. Example: row 10 with sub-item 11, entries {10: num 1, amount 5} and
                        // {11: num 1, amount 2}, give ItemNum 1 and PromoAmount 5.
                        if (itemShow.Item.PackageFlag == OrderDishPackageFlag.Main)   //主菜才会发生的事
                        {
                            // A merged row stands for several original rows, so their ids are
                            // used; otherwise only the row's own item id is used.
                            var mainDishIds = itemShow.IsMerge ?  //合并的菜品，实际包含的原始菜品这里计算
                                itemShow.OriginItems.Select(m => m.Id).ToHashSet() :
                                [itemShow.Item.Id];
                            var itemNum = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.Num);  //菜品份数
                            // Coupons sharing a PromoCode are folded into one entry per row.
                            // Example: two coupons of the same code, each worth 3 on this row,
                            // give CouponNum 2 and PromoAmount 6. ItemNum keeps the value from the
                            // first coupon.
                            if (promo.PromoType == OrderPromoType.Coupon)  //是券
                            {
                                var cp = resultPromos.FirstOrDefault(m => m.PromoCode == promo.PromoCode);  //是否已将券添加到结果中
                                if (cp != null)   //已添加，直接合并
                                {
                                    cp.CouponNum += 1;
                                    cp.PromoAmount += ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.PromoAmount);
                                    continue;
                                }
                            }
                            // PromoValue is read from the first matched entry; ep is known to be
                            // non-empty here.
                            resultPromos.Add(new OrderItemPromoInfoVModel()   //添加优惠份数
                            {
                                IsEquitiesCard = promo.EquitiesCardId > 0,
                                ActivityName = promo.ActivityName,
                                PromoCode = promo.PromoCode,
                                PromoType = promo.PromoType,
                                CouponGroupId = promo.ExtraVm?.CouponGroupId ?? 0,
                                CouponNum = promo.PromoType == OrderPromoType.Coupon ? 1 : 0,
                                ItemNum = itemNum,
                                PromoAmount = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.PromoAmount),
                                PromoValue = ep.FirstOrDefault().PromoValue,
                                CouponType = promo.CouponType,
                            });
                        }
                        else//非主菜的优惠
                        {
                            // Same id choice as the main branch: merged rows use their originals,
                            // others use the row's own item id.
                            var mainDishIds = itemShow.IsMerge ?  //合并的菜品，实际包含的原始菜品这里计算
                                 itemShow.OriginItems.Select(m => m.Id).ToHashSet() :
                                 new HashSet<long> { itemShow.Item.Id };
                            // ItemNum still counts only the row's own ids, while PromoAmount in
                            // this branch sums every entry in ep.
                            var itemNum = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.Num);  //菜品份数
                            if (promo.PromoType == OrderPromoType.Coupon)  //是券
                            {
                                var cp = resultPromos.FirstOrDefault(m => m.PromoCode == promo.PromoCode);  //是否已将券添加到结果中
                                if (cp != null)   //已添加，直接合并
                                {
                                    cp.CouponNum += 1;
                                    // Unlike the main branch, the added amount is the whole ep
                                    // sum, so amounts on any extra ids returned by GetItemsId are
                                    // included.
                                    cp.PromoAmount += ep.Sum(m => m.PromoAmount);
                                    continue;
                                }
                            }

                            resultPromos.Add(new OrderItemPromoInfoVModel()   //添加优惠份数
                            {
                                IsEquitiesCard = promo.EquitiesCardId > 0,
                                ActivityName = promo.ActivityName,
                                PromoCode = promo.PromoCode,
                                PromoType = promo.PromoType,
                                CouponGroupId = promo.ExtraVm?.CouponGroupId ?? 0,
                                CouponNum = promo.PromoType == OrderPromoType.Coupon ? 1 : 0,
                                ItemNum = itemNum,
                                PromoAmount = ep.Sum(m => m.PromoAmount),
                                PromoValue = ep.FirstOrDefault().PromoValue,
                                CouponType = promo.CouponType,
                            });
                        }
                    }
                }
            }
            //处理第三方券支付的结果
            if (existsThirdCouponPayments.Any())
            {
                // Each coupon payment adds its own entry with no merging by code, so two payments
                // from the same platform produce two entries for one row.
                foreach (var pay in existsThirdCouponPayments)  //循环每一个支付方案
                {
                    var itemPromos = pay.Pay?.ThirdCouponExtraVm?.DeductionItems;  //支付方案中第三方券优惠的菜品信息
                    IEnumerable<long> itemIds = [];
                    if (itemPromos != null && itemPromos.Count > 0)  //支付方案中第三方券优惠了菜品
                    {
                        //下了下面这个判断，正好处理了隐藏菜品的情况
                        itemIds = GetItemsId(itemShow);
                        var ep = itemPromos.Where(m => itemIds.Contains(m.Id));
                        if (ep.Any())  //优惠的菜品Id和当前渲染方案菜品Id有交集 存在优惠
                        {
                            if (itemShow.Item.PackageFlag == OrderDishPackageFlag.Main)//主菜才会发生的事
                            {
                                var mainDishIds = itemShow.IsMerge ?  //合并的菜品，实际包含的原始菜品这里计算
                                    itemShow.OriginItems.Select(m => m.Id).ToHashSet() :
                                    [itemShow.Item.Id];
                                // The payment platform decides the promotion code. Any other
                                // pattern type throws, which aborts the whole mapping, not just
                                // this row.
                                var promoName = pay.Pay.PaymentPatternType switch
                                {
                                    PaymentPatternType.MeiTuanCoupon => PromotionCode.PAY_GROUP_MeiTuan_COUPON_PROMO,
                                    PaymentPatternType.DouYinCoupon => PromotionCode.PAY_GROUP_DouYin_COUPON_PROMO,
                                    PaymentPatternType.TaobaoCoupon => PromotionCode.PAY_GROUP_TaoBao_COUPON_PROMO,
                                    PaymentPatternType.JingDongCoupon => PromotionCode.PAY_GROUP_JingDong_COUPON_PROMO,
                                    _ => throw new Exception("不支持的团购券类型")
                                };

                                // IsEquitiesCard, CouponNum and CouponGroupId are left at their
                                // defaults for group-buy coupon entries.
                                resultPromos.Add(new OrderItemPromoInfoVModel()
                                {
                                    ActivityName = "团购券",
                                    PromoCode = promoName,
                                    PromoType = OrderPromoType.PayGroupCoupon,
                                    ItemNum = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.Num),
                                    PromoAmount = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.PromoAmount),
                                    PromoValue = ep.FirstOrDefault().PromoValue,
                                });
                            }
                            else
                            {
                                var mainDishIds = itemShow.IsMerge ?  //合并的菜品，实际包含的原始菜品这里计算
                                    itemShow.OriginItems.Select(m => m.Id).ToHashSet() :
                                    [itemShow.Item.Id];
                                var promoName = pay.Pay.PaymentPatternType switch
                                {
                                    PaymentPatternType.MeiTuanCoupon => PromotionCode.PAY_GROUP_MeiTuan_COUPON_PROMO,
                                    PaymentPatternType.DouYinCoupon => PromotionCode.PAY_GROUP_DouYin_COUPON_PROMO,
                                    PaymentPatternType.TaobaoCoupon => PromotionCode.PAY_GROUP_TaoBao_COUPON_PROMO,
                                    PaymentPatternType.JingDongCoupon => PromotionCode.PAY_GROUP_JingDong_COUPON_PROMO,
                                    _ => throw new Exception("不支持的团购券类型")
                                };

                                resultPromos.Add(new OrderItemPromoInfoVModel()
                                {
                                    ActivityName = "团购券",
                                    PromoCode = promoName,
                                    PromoType = OrderPromoType.PayGroupCoupon,
                                    ItemNum = ep.Where(m => mainDishIds.Contains(m.Id)).Sum(m => m.Num),
                                    PromoAmount = ep.Sum(m => m.PromoAmount),
                                    PromoValue = ep.FirstOrDefault().PromoValue,
                                });
                            }
                        }
                    }
                }
            }


            // Rows that matched nothing get no key, so callers must expect missing keys rather
            // than empty lists.
            if (resultPromos.Count > 0)
                itemIdPromoMaps[itemShow.Id] = resultPromos;
        }


        return itemIdPromoMaps;
    }
    /// <summary>
    /// Returns the ids of the row's item plus whatever OrderModel.GetItemAllSubItems adds to the
    /// list. A merged row repeats this for each original item and concatenates the results.
    /// </summary>
    private static IEnumerable<long> GetItemsId(ShowOrderItemVModel item)
    {
        IEnumerable<long> result;
        if (item.IsMerge)
        {
            var ret = new List<long>();
            foreach (var originMainItem in item.OriginItems)
            {
                // A fresh list is used for each original item, so ids are collected per original
                // and then appended to ret.
                List<OrderItemData> list = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(list, originMainItem, false,false);
                ret.AddRange(list.Select(m => m.Id));
            }
            result = ret;
        }
        else
        {
            List<OrderItemData> list = new List<OrderItemData>();
            OrderModel.GetItemAllSubItems(list, item.Item, false,false);
            // A deferred Select over a local list; it is enumerated again each time the caller
            // runs Contains on it.
            result = list.Select(m => m.Id);
        }
        return result;
    }

    #endregion

    #region 优惠相关
    /// <summary>
    /// 校验是否和已使用的优惠存在冲突
    /// </summary>
    public bool CheckPromoConflict(PromoBaseVModel promo)
    {
        return false;
    }
    public bool CheckIsAllowUsePromo(PromoBaseVModel promo, out string notUseReason)
    {
        // The out parameter has to be set before the early false return, so callers get an empty
        // reason in that case.
        notUseReason = string.Empty;

        // promoEngine is only created as a side effect of CalcConsumptionAmount, so it is run once
        // here with all four flags false when the engine is missing.
        if (this.promoEngine == null) this.CalcConsumptionAmount(false, false, false, false);
        if (promoEngine == null)
            return false;

        return promoEngine.Test(promo, out notUseReason);
    }
    #endregion

    #region 发票开具金额计算
    /// <summary>
    /// Sums, over successful payments, the amount each payment's invoice rule allows. Example: a
    /// RealPay cash payment of 100, a MemberPrincipa member-card payment with principal 60, and a
    /// failed payment of 50 give 160.
    /// </summary>
    public decimal GetInvoiceAmount(PaymentPatternType payType = PaymentPatternType.All, bool isExclude = false)
    {
        decimal result = 0;
        var pays = Pays;
        // Filtering applies only when the cast value is above zero. isExclude switches between
        // keeping only payType and keeping every other type.
        if ((int)payType > 0)
        {
            pays = isExclude ?
                pays.Where(m => m.Pay.PaymentPatternType != payType).ToList()
                : pays.Where(m => m.Pay.PaymentPatternType == payType).ToList();
        }
        foreach (var item in pays)
        {
            // Payments that did not succeed never count toward the invoice amount.
            if (!item.Pay.IsSuccessPay) continue;
            // InvoiceRule is an int compared against casted enum values; a value matching no case
            // adds nothing.
            switch (item.Pay.PaymentPatternExtraVm.InvoiceRule)
            {
                case (int)RomPaymentInvoiceRule.None: //不允许开具
                case (int)RomPaymentInvoiceRule.MemberRecharge: //金额不固定
                    {
                        continue;
                    }
                case (int)RomPaymentInvoiceRule.RealPay:  //实际支付的金额
                    {
                        result += item.Pay.PaidAmount;
                        break;
                    }
                case (int)RomPaymentInvoiceRule.RealIncomeRule:  //实收
                    {
                        result += item.Pay.PaidIncomeAmount;
                        break;
                    }
                case (int)RomPaymentInvoiceRule.MemberPrincipa: //会员储值本金
                    {
                        // The principal rule only counts member-card payments; other payment types
                        // under this rule add nothing.
                        if (item.Pay.PaymentPatternType == PaymentPatternType.MemberCard)
                        {
                            result += item.Pay.PrincipalPaidAmount;
                        }
                        break;
                    }
                case (int)RomPaymentInvoiceRule.CreditAmount: //挂账，餐后再开票的
                    {
                        // The credit rule adds PaidAmount only for credit payments.
                        if (item.Pay.PaymentPatternType == PaymentPatternType.Credit)
                        {
                            result += item.Pay.PaidAmount;
                        }
                        break;
                    }
            }
        }
        return result;
    }
    #endregion

    #region 设置日志
    /// <summary>
    /// Stored in a static field, so the callback applies to every ConsumptionLogic instance, not
    /// just the current one.
    /// </summary>
    public static void SetLogInfo(Action<string> logInfo)
    {
        LogInfo = logInfo;
    }

    public static void SetLogError(Action<string, Exception> logError)
    {
        LogError = logError;
    }
    #endregion

}
