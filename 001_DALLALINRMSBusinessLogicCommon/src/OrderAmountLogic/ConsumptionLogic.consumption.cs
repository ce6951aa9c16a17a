/*
 * Runs member and coupon actions against the order's consumption state. It answers whether member
 * activities or coupons can be used and whether paying with member assets needs verification. It
 * also adds or removes coupon promos in ConsumptionPromos and calls CalcConsumptionAmount after
 * each change so totals follow. Conflict previews deep-clone the logic, apply coupons to the clone
 * with onlyCalPromo set, and compare the current promos against the promo keys the clone's engine
 * applied. The score methods convert points to cash at the rule's UseScore-to-CashOffsetAmount
 * ratio, limited by the upper limit minus points already paid.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class ConsumptionLogic
{
    /// <summary>
    /// 会员可用活动判断
    /// </summary>
    /// <returns>0-没有活动  1-不可用  2-可用 </returns>
    public int HasCanUsedMemberDayActivity()
    {
        // Without a member card there is nothing to check, so the result is 0, the same as having
        // no activities.
        if (CardInfo == null)
            return 0;
        var activityList = totalPromoActivites?.Where(it => it.PType == OrderPromoType.MemberActivity);
        if (activityList == null || !activityList.Any())
            return 0;
        // Returns 2 at the first activity that CheckCanUseActivityPromo accepts, and 1 only when
        // every member activity is rejected.
        foreach (var item in activityList)
        {
            if (CheckCanUseActivityPromo(item.Id, out var _))
                return 2;
        }
        return 1;
    }
    /// <summary>
    /// 已经使用的优惠券数量
    /// </summary>
    /// <returns></returns>
    public int HasUsedCouponPromo()
    {
        return ConsumptionPromos.Count(it => it.PromoType == OrderPromoType.Coupon);
    }

    /// <summary>
    /// 是否有可用优惠券
    /// </summary>
    /// <returns></returns>
    public bool HasCanUseCouponPromo()
    {
        if (MemberCoupons == null)
            return false;

        // Holds the TemplateRecordId of each coupon that has already failed, so later coupons from
        // the same template are skipped without being checked again.
        var checkedTemplateRecordId = new HashSet<long>();
        foreach (var x in MemberCoupons)
        {
            var coupon = x as BaseCouponVModel;
            if (checkedTemplateRecordId.Contains(coupon.TemplateRecordId))
                continue;
            // Goods coupons with more than one use are tried with the times check first. If that
            // fails, the same coupon still falls through to the single-use check below.
            if (x is GoodsCouponVModel goodsCoupon && goodsCoupon.TotalNum > 1)
            {
                if (CheckCanUseTimesCouponPromo(x.Id, out _, out _))
                    return true;
                checkedTemplateRecordId.Add(coupon.TemplateRecordId);
            }

            if (CheckCanUseCouponPromo(x.Id, true, out _))
                return true;
            checkedTemplateRecordId.Add(coupon.TemplateRecordId);
        }
        return false;
    }
    /// <summary>
    /// 享受会员支付资产是否需要密码
    /// </summary>
    /// <param name="logic"></param>
    /// <param name="memberConfig"></param>
    public static bool UseMemberAssetNeedPassword(ConsumptionLogic logic,BusinessSettingConfig memberConfig)
    {
        // No verification is needed when there is no card, when the card password was already
        // checked for this order, when there is no config, when POS verification is off, or when
        // neither password nor SMS verification is enabled.
        if (logic?.CardInfo == null)
            return false;
        if (logic.MainOrder?.Order?.BusinessExtraVm?.HasCheckCardPwd == true)
            return false;
        if (memberConfig == null)
            return false;
        if (memberConfig.IsPosConsumeVerify == false)
            //门店或者账单未配置POS消费验证
            return false;
        if(!memberConfig.IsPosConsumeVerifyPwd && !memberConfig.IsPosConsumeSMSVerify)
            //未开启密码验证或者短信验证
            return false;
        // Exemptions apply only when the exclusion switch is on. They cover a member whose
        // password is empty, a member carrying any excluded tag id, and an order whose MemberFrom
        // is one of the excluded login types.
        if (memberConfig.IsPosConsumeExcludeVerifyPwd)
        {
            //会员消费例外验证开关判断
            if (memberConfig.IsPosConsumeExcludeAllNotPwdMember == true && logic.CardInfo.IsEmptyPwd)
                return false;
            if (memberConfig.IsPosConsumeExcludeByMemberTags && memberConfig.PosConsumeExcludeMemberTagIds?.Any(it => logic.CardInfo.TagIds?.Contains(it) == true) == true)
                return false;
            if (memberConfig.IsExcludeSpecifiedLoginType && memberConfig.ExcludeVerifyMemberLoginTypes?.Any(it => it == logic.MainOrder.Order.BusinessExtraVm?.MemberFrom) == true)
                return false;
        }
        // No exemption matched, so using member assets requires verification.
        return true;
    }

    /// <summary>
    /// 尝试使用优惠券
    /// </summary>
    /// <param name="coupons"></param>
    public void TryUseCoupon(List<BaseCouponVModel> coupons,bool onlyCalPromo = false)
    {
        foreach (var tryUseCoupon in coupons)
        {
            // Coupons whose Id is not among MemberCoupons are skipped silently.
            var availableCoupon = MemberCoupons.FirstOrDefault(it => it.Id == tryUseCoupon.Id) as BaseCouponVModel;
            if (availableCoupon == null)
                continue;
            // Each coupon gets a promo for one use at SortIndex 0 while existing promos shift down
            // one place. For example, indexes 0 and 1 become 1 and 2. Amounts are recalculated
            // after every coupon, not once at the end.
            var promo = CreateCouponPromo(availableCoupon, 1);
            promo.SortIndex = 0;
            promo.IsManual = 1;//手动确认的优惠
            foreach (var item in ConsumptionPromos)
                item.SortIndex++;
            this.ConsumptionPromos.Add(promo);
            CalcConsumptionAmount(onlyCalPromo);
        }
    }
    /// <summary>
    /// 取消使用优惠券
    /// </summary>
    /// <param name="coupons"></param>
    public void TryRemoveUsedCoupons(List<BaseCouponVModel> coupons)
    {
        foreach (var coupon in coupons)
        {
            // Clears the used counts on the passed objects and drops every coupon promo whose
            // ActivityId matches. Amounts are recalculated once after all removals.
            coupon.CurrentUsedNum = 0;
            coupon.RealUsedNum = 0;
            ConsumptionPromos.RemoveAll(it => it.PromoType == OrderPromoType.Coupon && it.ActivityId == coupon.Id);
        }
        CalcConsumptionAmount();
    }

    /// <summary>
    /// 使用优惠券冲突校验
    /// </summary>
    /// <param name="coupons"></param>
    /// <returns></returns>
    public List<string> CheckConflictTryUseCoupon(List<BaseCouponVModel> coupons)
    {
        // The coupons are applied to a deep copy with onlyCalPromo set, so this instance's promos
        // stay unchanged. The result is the PromoName of each entry ComparePromoData returns, or
        // an empty list.
        var testLogic = this.DeepClone();
        testLogic.TryUseCoupon(coupons, true);
        return ComparePromoData(this.ConsumptionPromos ?? [],
            testLogic.PromoEngine?.PromoOfItems?.Keys.ToList() ?? [])?.Select(r => r.PromoName).ToList() ?? [];
    }

    /// <summary>
    /// 按次数使用某张优惠券
    /// </summary>
    /// <param name="coupon"></param>
    /// <param name="useNum"></param>
    /// <param name="onlyCalPromo"></param>
    public void TryUseTimesCoupon(BaseCouponVModel coupon, int useNum, bool onlyCalPromo = false)
    {
        // Only goods coupons present in MemberCoupons are handled; anything else returns without
        // changes.
        var availableCoupon = MemberCoupons.FirstOrDefault(it => it.Id == coupon.Id) as GoodsCouponVModel;
        if (availableCoupon == null)
            return;
        // Coupons with TotalNum of 1 or less are not changed here; only the count copy at the end
        // runs.
        if (availableCoupon.TotalNum > 1)
        {   //有0和负数可以将优惠券取消使用
            availableCoupon.CurrentUsedNum = useNum;
            var promo = CreateCouponPromo(availableCoupon, useNum);
            promo.SortIndex = 0;
            promo.IsManual = 1;//手动确认的优惠
            // Any earlier promo from this coupon is dropped first, so a coupon never holds two
            // entries and a new count replaces the old one; a count of zero or less only drops it.
            this.ConsumptionPromos.RemoveAll(it => it.PromoType == OrderPromoType.Coupon && it.ActivityId == coupon.Id);
            if (useNum > 0)
            {
                foreach (var item in ConsumptionPromos)
                    item.SortIndex++;
                this.ConsumptionPromos.Add(promo);
            }
            CalcConsumptionAmount(onlyCalPromo);
        }
        // Copies the member coupon's count back to the caller's object, even when TotalNum kept
        // the promo list unchanged.
        coupon.CurrentUsedNum = availableCoupon.CurrentUsedNum;
    }

    /// <summary>
    /// 某张优惠券冲突校验
    /// </summary>
    /// <param name="coupon"></param>
    /// <param name="useNum"></param>
    /// <returns></returns>
    public List<string> CheckConflictTryUseTimesCoupon(BaseCouponVModel coupon, int useNum)
    {
        // TryUseTimesCoupon on the clone writes CurrentUsedNum back into this same coupon object.
        // The three counts are therefore saved here and restored afterwards, so the preview leaves
        // the caller's coupon unchanged.
        int currentUsedNum = coupon.CurrentUsedNum;
        int realUsedNum = coupon.RealUsedNum;
        int unUsedNum = coupon.UnusedNum;
        var testLogic = this.DeepClone();

        testLogic.TryUseTimesCoupon(coupon, useNum, true);
        coupon.CurrentUsedNum = currentUsedNum;
        coupon.RealUsedNum = realUsedNum;
        coupon.UnusedNum = unUsedNum;

        return ComparePromoData(this.ConsumptionPromos ?? [],
            testLogic.PromoEngine?.PromoOfItems?.Keys.ToList() ?? [])?.Select(r => r.PromoName).ToList() ?? [];
    }
    /// <summary>
    /// 获取实际使用的优惠券
    /// </summary>
    /// <returns></returns>
    public List<UseCouponParamVModel> GetUsedCoupons() 
    {
        // A promo with CurrentUseNum of 0 or less is reported as one use. For example,
        // CurrentUseNum 0 gives UsedNum 1.
        return this.ConsumptionPromos.Where(it => it.PromoType == OrderPromoType.Coupon)
            .Select(r => new UseCouponParamVModel() { CouponId = r.ActivityId, UsedNum = r.CurrentUseNum < 1 ? 1 : r.CurrentUseNum }).ToList();
    }
    /// <summary>
    /// 获取积分使用的抵扣金额
    /// </summary>
    /// <param name="card"></param>
    /// <param name="leftScore"></param>
    /// <param name="scoreUseRule"></param>
    /// <returns></returns>
    public decimal GetScoreDeductAmount(CardDetailVModel card,decimal leftScore, CardLevelScoreCashOffsetConfig scoreUseRule)
    {
        if (scoreUseRule == null)
            return decimal.Zero;
        // UseScore points are worth CashOffsetAmount in cash. A zero on either side means no
        // deduction and also avoids dividing by zero below.
        if (!scoreUseRule.IsCashOffset || scoreUseRule.UseScore == 0 ||  scoreUseRule.CashOffsetAmount==decimal.Zero)//开关关闭或者比例为0
            return decimal.Zero;
        // Points already spent in successful score payments on this order count against the upper
        // limit.
        var usedScoreAmount = this.Pays.Where(it => it.Pay.PaymentPatternType == PaymentPatternType.MemberScorePay && it.Pay.IsSuccessPay).Sum(c => c.Pay.UsedScore);
        var maxUsableScoreByUpperLimit = leftScore;
        if (scoreUseRule.IsCashOffsetUpperLimit)
        {
            // Example: a limit of 500 with 200 already used leaves 300. With leftScore at 1000,
            // 300 is usable.
            maxUsableScoreByUpperLimit = scoreUseRule.ScoreUpperLimit - usedScoreAmount;
            if (maxUsableScoreByUpperLimit <= decimal.Zero)
                return decimal.Zero;
        }
        var maxUsedScore = Math.Min(maxUsableScoreByUpperLimit, leftScore);//积分
        // Example: 300 points with UseScore 100 and CashOffsetAmount 1 gives 3. The rounded value
        // is then capped at the amount still owed after PrepareAmount.
        var maxUsableAmount = maxUsedScore / scoreUseRule.UseScore * scoreUseRule.CashOffsetAmount;
        return Math.Min(maxUsableAmount.ToFixed(), TotalObligationAmount - PrepareAmount); //不能超过优惠后的应收 
    }
    /// <summary>
    /// 按金额获取积分使用的
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="scoreUseRule"></param>
    /// <returns></returns>
    public int GetUsedScoreByAmount(decimal amount, CardLevelScoreCashOffsetConfig scoreUseRule)
    {
        // This inverts the cash ratio, and the int cast truncates. For example, amount 2.555 with
        // CashOffsetAmount 1 and UseScore 100 gives 255.5, which becomes 255.
        if (amount==decimal.Zero || scoreUseRule.CashOffsetAmount == decimal.Zero || scoreUseRule.UseScore == 0)
            return 0;
        return (int)(amount / scoreUseRule.CashOffsetAmount * scoreUseRule.UseScore);
    }

    /// <summary>
    /// 获取最大可用积分
    /// </summary>
    /// <param name="card"></param>
    /// <param name="scoreUseRule"></param>
    /// <returns></returns>
    public decimal MaxCanUseScore(CardDetailVModel card, CardLevelScoreCashOffsetConfig scoreUseRule)
    {
        if (scoreUseRule == null) return 0;
        if (!scoreUseRule.IsCashOffset || scoreUseRule.UseScore == 0 || scoreUseRule.CashOffsetAmount == decimal.Zero)//开关关闭或者比例为0
            return decimal.Zero;
        var usedScoreAmount = this.Pays.Where(it => it.Pay.PaymentPatternType == PaymentPatternType.MemberScorePay && it.Pay.IsSuccessPay).Sum(c => c.Pay.UsedScore);
        // Uses the same limit logic as GetScoreDeductAmount, but starts from card.Score and
        // returns points instead of cash.
        var maxUsableScoreByUpperLimit = card.Score;
        if (scoreUseRule.IsCashOffsetUpperLimit)
        {
            maxUsableScoreByUpperLimit = scoreUseRule.ScoreUpperLimit - usedScoreAmount;
            if (maxUsableScoreByUpperLimit <= decimal.Zero)
                return decimal.Zero;
        }
        return Math.Min(maxUsableScoreByUpperLimit, card.Score); //最大可用积分
    }

    /// <summary>
    /// 创建第三方优惠
    /// </summary>
    /// <param name="param"></param>
    public void CreateThirdTakeoutPromo(BusinessParams.ThirdTakeoutPromoParamVModel param)
    {
        // Any existing whole-order Meituan or Eleme promo is removed and totals are recalculated
        // before the new one is built, so the order keeps at most one such promo.
        this.ConsumptionPromos.RemoveAll(it => it.PromoDimension == PromoDimensionType.WholeOrder
            && (it.PromoCode == PromotionCode.MEITUAN_MERCHANT_PROMO||it.PromoCode == PromotionCode.ELEME_PROMO));
        CalcConsumptionAmount();
        //计算整单优惠
        PromoBaseVModel promo;
        // Any code other than the Meituan merchant code produces an Eleme promo.
        if (param.PromoCode == PromotionCode.MEITUAN_MERCHANT_PROMO)
        {
            promo = new MeituanTakeoutPromoVModel()
            {
                PromoValue = param.Amount
            };
        }
        else
        {
            promo = new ElemeTakeoutPromoVModel()
            {
                PromoValue = param.Amount
            };
        }
        var promoData = CreateOrderPromo(promo);
        promoData.RefreshExtraVm(new PromoExtraInfoVModel()
        {
            PromoInfo = ConsumptionPromoData.SerializePromoInfo(promo)
        });
        // The platform amount is taken as given for both total and item promo amounts and marked
        // manual, then totals are recalculated with it included.
        promoData.TotalPromoAmount = promoData.ItemPromoAmount = param.Amount;
        promoData.IsManual = 1;
        this.ConsumptionPromos.Add(promoData);
        CalcConsumptionAmount();
    }
}
