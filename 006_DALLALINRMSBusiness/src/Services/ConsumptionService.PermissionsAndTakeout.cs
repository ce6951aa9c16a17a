/*
 * Checks a staff member's amount limits for presents, coupon-priced dishes, manual round-off,
 * whole-order free, reductions and discounts. It also rewrites packaging-fee settings when dishes
 * are switched to takeout, reconciles third-party coupon write-offs, and turns a third-party
 * takeout order into a priced, saved consumption record. The permission checks compare the current
 * amount with a per-operation limit and with daily or monthly limits, adding what has already been
 * used that day or month. They return a message string for the caller. The takeout import builds
 * order items, prices them through a ConsumptionService instance and ConsumptionLogic, then
 * cancels any earlier record for the same id before saving the new one.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Models;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    #region 订单特殊权限相关功能

    /// <summary>
    /// 检测菜特殊权限
    /// </summary>
    /// <param name="consumption"></param>
    /// <param name="allPresentPromos"></param>
    /// <param name="allItems"></param>
    /// <param name="presentItems">需要全量提交</param>
    /// <param name="user"></param>
    /// <returns></returns>
    public static async Task<string> CheckPresentItemsSpecialPermission(ConsumptionData consumption,
        List<ConsumptionPromoData> allPresentPromos, List<OrderItemData> allItems, Dictionary<long, decimal> presentItems, LoginInfo user)
    {
        // Yields once, so the caller gets its task back before the checks below run on a later
        // continuation.
        await Task.Yield();
        // Collects the message text. Several branches return it at once; the present-cost checks
        // at the end only append to it and let control reach the final return.
        var sbError = new StringBuilder();
        // Ids of the order items that caused a failure. The list is handed to the daily and
        // monthly present helpers, which may add to it.
        var errorOrderIds = new List<long>();

        // Only these three coupon promo types take part in the coupon-amount limit below; all
        // other promos are skipped in this region.
        var callPermitionFreeSvrCodePromos = allPresentPromos.Where(x =>
                        x.PromoType == RomPromotionType.FreeWXCouponReceive
                        || x.PromoType == RomPromotionType.FreeWXTestCouponReceive
                        || x.PromoType == RomPromotionType.FreeWxCoupon3)
            .ToList();

        #region 优惠活动优惠菜需要特殊权限
        if (callPermitionFreeSvrCodePromos.Any())
        {
            // An item counts when its promo is one of the coupon promos found above and it still
            // has a positive quantity and a positive remaining unit amount.
            var callPermitionFreeSvrCodeOrders = allItems.Where(x =>
                x.PromoId > 0
                && callPermitionFreeSvrCodePromos.Select(xx => xx.PromoId).Contains(x.PromoId)
                && x.ItemNum > 0
                && x.OrderItemUnitRemainingAmount > 0).ToList();

            if (callPermitionFreeSvrCodeOrders.Any())
            {
                // The amount checked is the total remaining amount of those items, passed through
                // To2. For example, items with 30 and 45.5 remaining give 75.5.
                var waitSub = callPermitionFreeSvrCodeOrders.Select(x => x.ItemTotalRemainingAmount).Sum().To2();
                // A negative per-operation limit turns this check off, and a zero limit rejects
                // any positive total. Because this is an else-if chain, the daily limit is checked
                // only after the per-operation check passes, and the monthly limit only when no
                // positive daily limit is set.
                if (user.WxCouponMaxPresentPayAmount >= 0m && user.WxCouponMaxPresentPayAmount < waitSub)
                {
                    errorOrderIds = callPermitionFreeSvrCodeOrders.Select(x => x.Id).ToList();
                    sbError.Append($"当前原价的总金额为{waitSub},");
                    sbError.Append($"超过了您每次可操作的{user.WxCouponMaxPresentPayAmount}元上限，请调整份数或重新操作授权！");
                    return sbError.ToStr();
                }
                else if (user.WxCouponDayMaxPresentPayAmount > 0m)
                {
                    // Adds what this staff member has already used today under the coupon-amount
                    // limit type. The check then compares the sum with the daily cap.
                    var userWithUsedWxAmount = new OrderBusiness().GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Wx_Coupon_Amount);

                    // For example, a daily cap of 500, 420 already used and 100 now gives 520 >
                    // 500, so the items are rejected.
                    if (user.WxCouponDayMaxPresentPayAmount < waitSub + userWithUsedWxAmount)
                    {
                        errorOrderIds = callPermitionFreeSvrCodeOrders.Select(x => x.Id).ToList();
                        sbError.Append($"今日已使用的优惠券金额为{userWithUsedWxAmount}，加上本次支付原价的总金额为{waitSub},");
                        sbError.Append($"超过了今日累积可操作的{user.WxCouponDayMaxPresentPayAmount}元上限，请减少份数或重新操作授权！");
                        return sbError.ToStr();
                    }
                }
                else if (user.WxCouponMonthMaxPresentPayAmount > 0m)
                {
                    // This is reached only when the daily cap is zero or negative. The month's
                    // usage under the same limit type is added to the current total.
                    var userWithUsedWxAmount = new OrderBusiness().GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Wx_Coupon_Amount);
                    if (user.WxCouponMonthMaxPresentPayAmount < waitSub + userWithUsedWxAmount)
                    {
                        errorOrderIds = callPermitionFreeSvrCodeOrders.Select(x => x.Id).ToList();
                        sbError.Append($"本月已使用的优惠券金额为{userWithUsedWxAmount}，加上本次支付原价的总金额为{waitSub},");
                        sbError.Append($"超过了本月累积可操作的{user.WxCouponMonthMaxPresentPayAmount}元上限，请减少份数或重新操作授权！");
                        return sbError.ToStr();
                    }
                }
            }
        }
        #endregion

        #region 普通优惠菜 优惠菜特殊权限
        // Reads the order password configuration. When the key is missing or its value is empty,
        // specialPresent stays null and the free-order shortcut in the loop never applies.
        var pwdDictionary = DataCache.Instance.GetEnumDictionary(ConfigEnumGroup.Order_Time_UsedPwd_Config);
        var orderUsedPwdConfig = pwdDictionary.FirstOrDefault(item => item.Key == "order_used_pwd_config").Value;
        HotPwdValuesConfig specialPresent = null;
        if (!string.IsNullOrEmpty(orderUsedPwdConfig)) specialPresent = orderUsedPwdConfig.ToJsonModel<HotPwdValuesConfig>();

        // Only custom-free and same-dish-free promos are checked here against the present limits.
        foreach (var promo in allPresentPromos.Where(promo =>
                     promo.PromoType == RomPromotionType.FreeCustom
                     || promo.PromoType == RomPromotionType.FreeSameDish))
        {
            // AffectedFoods is keyed by order item id. Only the entries submitted in presentItems
            // are checked, and a promo with none of them is skipped.
            var waitConfirmItems = promo.AffectedFoods.Where(item => presentItems.Keys.Contains(item.Key)).ToList();
            if (!waitConfirmItems.Any()) continue;

            //有免单配置的流程优先走免单的提示
            if (specialPresent != null && specialPresent.IsEnablePwdConfig && specialPresent.EnableCustomFree && presentItems.Any(pair => pair.Key == promo.AffectedFoods?.FirstOrDefault().Key))
                continue;

            // Adds up the remaining unit amounts, not quantity times price. Two items at 30 and 50
            // give 80 whatever their counts.
            var itemOriginAmount = waitConfirmItems.Select(xx => xx.Value.OrderItemUnitRemainingAmount).Sum(); //单价
            // A negative PresentMaxAmount means no per-operation limit. Otherwise the first promo
            // that exceeds it ends the method with its item ids in errorOrderIds.
            if (user.PresentMaxAmount >= 0 && user.PresentMaxAmount < itemOriginAmount)
            {
                errorOrderIds = waitConfirmItems.Select(x => x.Key).ToList();
                sbError.Append($"本次使用【{promo.Name}】优惠中的【{waitConfirmItems.Select(x => x.Value.ItemName).ToStr(",")}】单次金额：{itemOriginAmount}元");
                sbError.Append($"<br />已超过您当前权限每次可操作的{user.PresentMaxAmount}元上限，请调整份数或重新操作授权！");
                return sbError.ToStr();
            }

            // The daily helper is awaited, but its outcome does not stop this loop. Anything it
            // appends to sbError stays there and becomes part of any message returned later.
            if (user.DayMaxPresentAmount > 0)
                await CheckPresentItemsDayMaxAmount(waitConfirmItems, user, errorOrderIds, sbError, presentItems);

            // The monthly helper is called on its own, not as an else-branch, so both daily and
            // monthly checks run when both limits are positive.
            if (user.MonthMaxPresentAmount > 0)
                await CheckPresentItemsMonthMaxAmount(waitConfirmItems, user, errorOrderIds, sbError, presentItems);
        }

        #endregion

        #region 赠送菜权限

        // The department list is used only to prefix dish names in the messages.
        var departments = DataCache.Instance.AllDepartments;
        // Holds the present items whose cost is below the minimum present fee, keyed by order item
        // id, together with the cost and the item.
        var minPresentAmountDataDic = new Dictionary<long, (decimal PresentCmpAmount, OrderItemData OrderItem)>();
        //优惠菜转赠送菜 不能小于执行价
        foreach (var item in presentItems)
        {
            // presentItems maps an order item id to the quantity being presented. Ids with no
            // matching order item are skipped.
            OrderItemData? targetOrderItem = allItems?.FirstOrDefault(m => m.Id == item.Key);
            if (targetOrderItem == null)
                continue;
            // An unknown department gives an empty name rather than a failure.
            string departmentName = departments.FirstOrDefault(m => m.DepartmentId == targetOrderItem.DepartmentId)?.DepartmentName ?? "";
            // The present cost is the actual meal fee times the quantity presented. For example,
            // 12.5 × 2 = 25.
            decimal presentCmpAmount = targetOrderItem.ItemActualMealFee * item.Value;
            // This line is appended for every present item found, whether or not it passes. So the
            // final string is not empty whenever such an item exists.
            sbError.Append($" <br /><br />菜品[{departmentName}-{targetOrderItem.ItemName}]所要赠送金额{presentCmpAmount}元");
            // A negative PresentMinFee disables the minimum check, and the item is reported
            // without a verdict.
            if (!(user.PresentMinFee >= 0))
                continue;
            // A cost equal to the minimum counts as within permission. With a minimum of 20, a
            // cost of 20 passes and 19.9 fails.
            if (user.PresentMinFee <= presentCmpAmount)
            {
                sbError.Append($"权限范围内");
                continue;
            }
            sbError.Append($"权限范围外");
            minPresentAmountDataDic.Add(targetOrderItem.Id, (presentCmpAmount, targetOrderItem));
        }
        // Entries are added only when their cost is below PresentMinFee, so this condition holds
        // exactly when the dictionary has any entry.
        if (minPresentAmountDataDic.Any(w => w.Value.PresentCmpAmount < user.PresentMinFee))
        {
            var overPresentAmountDic = minPresentAmountDataDic.Where(w => w.Value.PresentCmpAmount < user.PresentMinFee).ToDictionary();
            sbError.Append($"<br /><br />未授权菜品金额低于以下赠送的执行价<br />");
            foreach (var (key, value) in overPresentAmountDic)
            {
                var strDeptName = departments.FirstOrDefault(m => m.DepartmentId == value.OrderItem.DepartmentId);
                sbError.Append($"{strDeptName?.DepartmentName}-{value.OrderItem.ItemName}{value.OrderItem.ItemNum}份<br />");
            }

            // The below-minimum items are added to errorOrderIds without clearing ids already
            // collected by the promo helpers.
            errorOrderIds.AddRange(overPresentAmountDic.Select(w => w.Value.OrderItem.Id));
            return sbError.ToStr();
        }


        // The total present cost sums meal fee times presented quantity over the order items whose
        // id appears in presentItems. For example, 2 × 10 + 1 × 35 = 55.
        var affectMealFee = allItems
            .Where(item => presentItems.Select(pair => pair.Key).Contains(item.Id)) //排除不能使用菜品
            .Sum(item => item.ItemActualMealFee * presentItems[item.Id]);

        // A single OrderBusiness instance serves both the daily and the monthly usage lookups
        // below.
        var orderBusiness = new OrderBusiness();
        // The present cost is checked against the same coupon limit fields as the coupon promos
        // above. Unlike those checks, these branches append their message and fall through to the
        // final return.
        if (user.WxCouponMaxPresentPayAmount >= 0m && user.WxCouponMaxPresentPayAmount < affectMealFee)
        {
            errorOrderIds = presentItems.Select(pair => pair.Key).ToList();
            sbError.Append($"本次赠送成本金额为{affectMealFee},");
            sbError.Append($"超过了您当前权限每次可赠送的{user.WxCouponMaxPresentPayAmount}元上限，请调整份数或重新操作授权！");
        }
        else if (user.WxCouponDayMaxPresentPayAmount > 0m)
        {
            // Today's usage is read under the coupon-amount limit type, so coupon dishes and
            // presents share one daily total.
            var userWithUsedWxAmount = orderBusiness.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Wx_Coupon_Amount);
            if (user.WxCouponDayMaxPresentPayAmount < affectMealFee + userWithUsedWxAmount)
            {
                errorOrderIds = presentItems.Select(pair => pair.Key).ToList();
                sbError.Append($"今日已使用的赠送菜执行价金额为{userWithUsedWxAmount}，加上本次赠送菜执行价为{affectMealFee},");
                sbError.Append($"超过了今日俩计可操作的{user.WxCouponDayMaxPresentPayAmount}元上限，请减少份数或重新操作授权！");
            }
        }
        else if (user.WxCouponMonthMaxPresentPayAmount > 0m)
        {
            // The monthly limit is consulted only when the per-operation check passed and no
            // positive daily limit is set.
            var userWithUsedWxAmount = orderBusiness.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Wx_Coupon_Amount);
            if (user.WxCouponMonthMaxPresentPayAmount < affectMealFee + userWithUsedWxAmount)
            {
                errorOrderIds = presentItems.Select(pair => pair.Key).ToList();
                sbError.Append($"本月已使用的赠送菜执行价金额为{userWithUsedWxAmount}，加上本次赠送菜执行价为{affectMealFee},");
                sbError.Append($"超过了本月累积可操作的{user.WxCouponMonthMaxPresentPayAmount}元上限，请减少份数或重新操作授权！");
            }
        }
        #endregion

        // The returned text can hold the per-item cost lines even when no limit was crossed.
        // Callers get descriptive text as well as any errors.
        var end = sbError.ToStr();
        return end;
    }

    /// <summary>
    /// 检测手抹零特殊权限
    /// </summary>
    /// <param name="consumptionId"></param>
    /// <param name="roundOffAmount"></param>
    /// <param name="user"></param>
    /// <returns></returns>
    public static async Task<string> CheckManualRoundOffSpecialPermission(long consumptionId, decimal roundOffAmount, LoginInfo user)
    {
        // Yields once before the synchronous checks, the same way as the present check.
        await Task.Yield();
        var sb = new StringBuilder();
        //手工整单抹零
        if (user.RoundOffMaxAmount > -1 && user.RoundOffMaxAmount < Math.Abs(roundOffAmount))
        {
            // Round-off is compared by absolute value, so positive and negative adjustments count
            // alike. A limit of -1 or below disables the check. With a limit of 5, a round-off of
            // -6.3 fails.
            sb.Append($"已超过您当前权限每次可抹零的{user.RoundOffMaxAmount}元上限，请联系主管输入授权口令！");
            return sb.ToStr();
        }

        // The daily and monthly checks here are separate ifs, so both run when both limits are
        // positive.
        if (user.DayMaxRoundOffAmount > 0)
        {
            // Today's round-off already used by this staff member, read under the manual round-off
            // limit type.
            var userWithUsedMoney = new OrderBusiness()
                .GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Manual_Round_Off_Amount);

            // For example, a daily cap of 20, 18 already used and a round-off of -3 give 3 + 18 =
            // 21 > 20, so it is refused.
            if (user.DayMaxRoundOffAmount < Math.Abs(roundOffAmount) + userWithUsedMoney)
            {
                sb.Append($"您今日已抹零金额为：{userWithUsedMoney}元");
                sb.Append($"<br />超过您当前权限每日可抹零的{user.DayMaxRoundOffAmount}元上限，请联系主管输入授权口令！");
                return sb.ToStr();
            }
        }

        // The monthly check works the same way over the month's usage under the same limit type.
        if (user.MonthMaxRoundOffAmount > 0)
        {
            var userWithUsedMoney = new OrderBusiness()
                .GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Manual_Round_Off_Amount);

            if (user.MonthMaxRoundOffAmount < Math.Abs(roundOffAmount) + userWithUsedMoney)
            {
                sb.Append($"您本月已抹零金额为：{userWithUsedMoney}元");
                sb.Append($"<br />超过您当前权限每月可抹零的{user.MonthMaxRoundOffAmount}元上限，请联系主管输入授权口令！");
                return sb.ToStr();
            }
        }

        // When no limit is crossed, nothing has been appended to sb before this return.
        return sb.ToStr();
    }

    /// <summary>
    /// 检查免单特殊权限
    /// </summary>
    /// <param name="consumptionId"></param>
    /// <param name="freeAmount"></param>
    /// <param name="user"></param>
    /// <returns></returns>
    public static string CheckFreeOrderSpecialPermission(long consumptionId, decimal freeAmount, LoginInfo user)
    {
        // A super administrator skips every free-order limit and gets string.Empty.
        if (user.IsSupperAdmin)
            return string.Empty;

        var sb = new StringBuilder();
        //整单免单
        if (user.OrderMaxOrderFreeAmount >= 0 && user.OrderMaxOrderFreeAmount < freeAmount)
        {
            // A negative per-order limit disables this check, and a limit of 0 rejects any
            // positive free amount.
            sb.Append($"免单失败");
            sb.Append($"<br />本次免单金额为：{freeAmount}元");
            sb.Append($"<br />超过您当前权限每单可免单的金额：{user.OrderMaxOrderFreeAmount} 元");
            return sb.ToStr();
        }

        // The daily and monthly free-order checks are independent ifs, each reading its own usage
        // total under the free-order limit type.
        if (user.DayMaxOrderFreeAmount > 0)
        {
            var userWithUsedMoney = new OrderBusiness().GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Order_Free_Amount);

            // For example, a daily cap of 300, 250 used and 80 now give 330 > 300, so it fails.
            if (user.DayMaxOrderFreeAmount < freeAmount + userWithUsedMoney)
            {
                sb.Append($"您今日已免单金额为：{userWithUsedMoney}元");
                sb.Append($"<br />本次免单金额为：{freeAmount}元");
                sb.Append($"<br />超过您当前权限每日可免单的金额：{user.DayMaxOrderFreeAmount} 元");
                return sb.ToStr();
            }
        }

        // The monthly check is reached only after the per-order and daily checks pass.
        if (user.MonthMaxOrderFreeAmount > 0)
        {
            var userWithUsedMoney = new OrderBusiness().GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Order_Free_Amount);

            if (user.MonthMaxOrderFreeAmount < freeAmount + userWithUsedMoney)
            {
                sb.Append($"您本月已免单金额为：{userWithUsedMoney}元");
                sb.Append($"<br />本次免单金额为：{freeAmount}元");
                sb.Append($"<br />超过您当前权限每月可免单的金额：{user.MonthMaxOrderFreeAmount} 元");
                return sb.ToStr();
            }
        }

        return sb.ToStr();
    }

    /// <summary>
    /// 检查 减免额 特殊权限
    /// </summary>
    /// <param name="consumptionId"></param>
    /// <param name="allPromos"></param>
    /// <param name="currentRedcuePromos">需要全量提交</param>
    /// <param name="user"></param>
    /// <returns></returns>
    public static async Task<string> CheckReduceSpecialPermission(long consumptionId, List<ConsumptionPromoData> allPromos, List<ConsumptionPromoData> currentRedcuePromos, LoginInfo user)
    {
        // Yields once before the checks, like the other async permission methods.
        await Task.Yield();
        var sbError = new StringBuilder();

        //需要授权的减免额优惠
        #region 优惠活动优惠菜需要特殊权限
        var callPermitionReducePurePromoData = allPromos.Where(x => // 纯减额优惠类型
                       x.IsCustomize == true && x.PromoType == RomPromotionType.SelectSpecialDish).ToList();

        // The check runs only when the order's promos include a customized SelectSpecialDish
        // promo. The submitted promos are then filtered by type alone, without the IsCustomize
        // condition.
        if (callPermitionReducePurePromoData.Any())
        {
            var callReduceSvrCodeReducePurePromoData = currentRedcuePromos.Where(x =>
               x.PromoType == RomPromotionType.SelectSpecialDish).ToList();

            if (callReduceSvrCodeReducePurePromoData.Any())
            {
                // Sums the reduced amount of every submitted SelectSpecialDish promo and passes
                // the result through To2.
                var waitSubAmount = callReduceSvrCodeReducePurePromoData.Select(x => x.PromoActualCoupon.ReducedAmount).Sum().To2();
                // A negative per-order limit disables it. Then only one of the daily or monthly
                // checks runs, and the monthly one only when the daily limit is not positive.
                if (user.OrderMaxOrderDerateAmount >= 0m && user.OrderMaxOrderDerateAmount < waitSubAmount)
                {
                    sbError.Append($"当前减免额的总金额为{waitSubAmount},");
                    sbError.Append($"超过了您当前权限每次可操作的{user.OrderMaxOrderDerateAmount}元上限，请调整份数或重新操作授权！");
                    return sbError.ToStr();
                }
                else if (user.DerateDayMaxCouponAmount > 0m)
                {
                    // Despite its name, this variable holds a money total from GetTodayUsedMoney
                    // under the derate limit type.
                    var userWithUsedQty = new OrderBusiness()
                                                .GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Order_Derate_Coupon_Amount);

                    if (user.DerateDayMaxCouponAmount < waitSubAmount + userWithUsedQty)
                    {
                        sbError.Append($"您今日已减免额减免金额为：{userWithUsedQty}元");
                        sbError.Append($"<br />本次减免额减免金额为：{waitSubAmount}元");
                        sbError.Append($"<br />超过您当前权限每日可减免额减免的金额：{user.DerateDayMaxCouponAmount} 元");
                        return sbError.ToStr();
                    }
                }
                else if (user.DerateMonthMaxCouponAmount > 0m)
                {
                    var userWithUsedQty = new OrderBusiness()
                        .GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Order_Derate_Coupon_Amount);

                    if (user.DerateMonthMaxCouponAmount < waitSubAmount + userWithUsedQty)
                    {
                        sbError.Append($"您本月已减免额减免金额为：{userWithUsedQty}元");
                        sbError.Append($"<br />本次减免额减免金额为：{waitSubAmount}元");
                        sbError.Append($"<br />超过您当前权限每月可减免额减免的金额：{user.DerateMonthMaxCouponAmount} 元");
                        return sbError.ToStr();
                    }
                }
            }
        }
        #endregion

        // Empty of text when the gate fails or no limit is crossed.
        var end = sbError.ToStr();
        return end;
    }

    /// <summary>
    /// 检查 打折额 特殊权限
    /// </summary>
    /// <param name="consumptionId"></param>
    /// <param name="allPromos"></param>
    /// <param name="currentDiscountPromo">需要全量提交</param>
    /// <param name="user"></param>
    /// <returns></returns>
    public static async Task<string> CheckDiscountSpecialPermission(long consumptionId, List<ConsumptionPromoData> allPromos, List<ConsumptionPromoData> currentDiscountPromo, LoginInfo user)
    {
        // Yields once before the checks.
        await Task.Yield();
        var sbError = new StringBuilder();

        //需要授权的打折优惠
        #region 优惠活动优惠菜需要特殊权限
        var callPermitionDiscountPromoData = allPromos.Where(x => //打折优惠类别
                       x.IsCustomize == true && x.PromoType == RomPromotionType.SelectSpecialDish).ToList();

        // Gated by the same customized SelectSpecialDish predicate as the reduction check. Only
        // the summed field and the limit fields differ.
        if (callPermitionDiscountPromoData.Any())
        {
            var callDiscountSvrCodeDiscountPromoData = currentDiscountPromo.Where(x =>
               x.PromoType == RomPromotionType.SelectSpecialDish).ToList();

            if (callDiscountSvrCodeDiscountPromoData.Any())
            {
                // Sums the discount amount of the submitted SelectSpecialDish promos, passed
                // through To2.
                var waitSubAmount = callDiscountSvrCodeDiscountPromoData.Select(x => x.PromoActualCoupon.DiscountAmount).Sum().To2();
                // The same chain as the reduction check: per-order first, then daily, and monthly
                // only when no positive daily limit exists.
                if (user.OrderMaxOrderDiscountAmount >= 0m && user.OrderMaxOrderDiscountAmount < waitSubAmount)
                {
                    sbError.Append($"当前打折额的总金额为{waitSubAmount},");
                    sbError.Append($"超过了您当前权限每次可操作的{user.OrderMaxOrderDiscountAmount}元上限，请调整份数或重新操作授权！");
                    return sbError.ToStr();
                }
                else if (user.DiscountDayMaxCouponAmount > 0m)
                {
                    // Today's usage is read under the discount-coupon limit type and added to the
                    // current total.
                    var userWithUsedQty = new OrderBusiness()
                        .GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Order_Discount_Coupon_Amount);

                    if (user.DiscountDayMaxCouponAmount < waitSubAmount + userWithUsedQty)
                    {
                        sbError.Append($"您今日已打折额打折金额为：{userWithUsedQty}元");
                        sbError.Append($"<br />本次打折额打折金额为：{waitSubAmount}元");
                        sbError.Append($"<br />超过您当前权限每日可打折额打折的金额：{user.DiscountDayMaxCouponAmount} 元");
                        return sbError.ToStr();
                    }
                }
                else if (user.DiscountMonthMaxCouponAmount > 0m)
                {
                    // This month's usage is read under the same discount-coupon limit type.
                    var userWithUsedQty = new OrderBusiness()
                        .GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Order_Discount_Coupon_Amount);

                    if (user.DiscountMonthMaxCouponAmount < waitSubAmount + userWithUsedQty)
                    {
                        sbError.Append($"您本月已打折额打折金额为：{userWithUsedQty}元");
                        sbError.Append($"<br />本次打折额打折金额为：{waitSubAmount}元");
                        sbError.Append($"<br />超过您当前权限每月可打折额打折的金额：{user.DiscountMonthMaxCouponAmount} 元");
                        return sbError.ToStr();
                    }
                }
            }
        }
        #endregion

        // Empty of text when nothing was appended by the checks above.
        var end = sbError.ToStr();
        return end;
    }
    #endregion

    #region 特殊方法菜品外卖化

    /// <summary>
    /// 菜品转外卖模式
    /// </summary>
    /// <param name="service"></param>
    /// <param name="dishes"></param>
    /// <returns></returns>
    public static async Task SetDishTakeout(ConsumptionService service, List<ShowOrderItemVModel> dishes)
    {
        // Packaging fee records from AddFeeData, indexed by Id below. A null result becomes an
        // empty list, so every chosen fee id is then reported as missing.
        var allServiceFeeDatas = service.AddFeeData(FeeTypeEnum.PackagingFee) ?? new List<ConsumptionFeeData>();
        // ToDictionary throws if two fee records share an Id.
        var allFees = allServiceFeeDatas.ToDictionary(xx => xx.Id, xx => xx);


        // Errors are gathered for all dishes and thrown together at the end, so valid dishes in
        // the same call are still changed.
        var sbError = new StringBuilder();
        foreach (var item in dishes)
        {
            // Dishes whose OrderItemId matches no order item are skipped without a message.
            var orginItem = service.OrderItems.FirstOrDefault(xx => xx.Id == item.OrderItemId);
            if (orginItem == null) continue;
            // The dish's current append fees; their first entry and their FeeType values decide
            // how the new list is built.
            var oldFees = orginItem.ItemTransfroAppendFees;
            // A PackingFeeItemId of 0 means no new fee was chosen, so a missing fee is an error
            // only for a positive id.
            allFees.TryGetValue(item.PackingFeeItemId, out ConsumptionFeeData fee);
            if (fee == null && item.PackingFeeItemId > 0)
            {
                sbError.Append($"生成序号{item.ItemIdx}，品名：{item.ItemName}，更换的打包费【ID:{item.PackingFeeItemId}】{item.PackingFeeItemName}不存在;");
                continue;
            }

            //关闭外卖明细
            if (!item.IsDishWarp)
            {
                // Unwrapping resets the dish through OrderOneDishNotWrap and then writes the
                // requested quantity into both ItemNum and ItemNumRow.
                orginItem.OrderOneDishNotWrap();
                orginItem.ItemNum = item.ItemNum;
                orginItem.ItemNumRow = item.ItemNum;
                continue;
            }

            var newFees = new List<OrderDishAppendConfig>();
            // Units per fee come from the existing first fee if it is positive. Otherwise they are
            // the smallest positive packing count among wrapped dishes in this request, and
            // otherwise 1. Counts 3 and 2 give 2.
            var rateNum = 0;
            if (oldFees.Count > 0 && oldFees[0].FeeRateItem > 0)
                rateNum = oldFees[0].FeeRateItem;
            else if (dishes.Any(xx => xx.IsDishWarp && xx.PackingFeeItemNum > 0)) rateNum = dishes.Where(xx => xx.IsDishWarp && xx.PackingFeeItemNum > 0).Min(xx => xx.PackingFeeItemNum);
            else rateNum = 1;

            // No new fee chosen: either keep the dish as it is or change only the count on its
            // existing first fee.
            if (item.PackingFeeItemId == 0)
            {
                //没选打包数据并且之前没有换过打包费，不处理
                if (oldFees.Count == 0)
                {
                    // With no old fees there is nothing to rewrite, so the dish is only
                    // re-ordered. ItemNumRow is marked dirty with ItemNum so both columns are
                    // saved.
                    orginItem.OrderOneDish(rateNum);
                    if (orginItem.DirtyColumns.Contains(nameof(OrderItemData.ItemNum))) orginItem.AddDirtyColumns(nameof(OrderItemData.ItemNumRow));
                    continue;
                }
                // A zero packing count also leaves the fee list untouched.
                if (item.PackingFeeItemNum == 0)
                {
                    orginItem.OrderOneDish(rateNum);
                    if (orginItem.DirtyColumns.Contains(nameof(OrderItemData.ItemNum))) orginItem.AddDirtyColumns(nameof(OrderItemData.ItemNumRow));
                    continue;
                }

                // Only the first old fee is rebuilt, with the new count. The fee list is replaced
                // below, so any other old fees are dropped in this branch.
                var oldFee = oldFees[0];
                var appendConfig = OrderDishConfigExtends.FormatAppendConfig(oldFee);
                appendConfig.FeeRateType = oldFee.FeeRateType;
                appendConfig.FeeRatePerNum = oldFee.FeeRatePerNum;
                appendConfig.FeeRateItemNum = oldFee.FeeRateItemNum;
                appendConfig.FeeRateNumType = oldFee.FeeRateNumType;
                appendConfig.FeeRateItem = item.PackingFeeItemNum;

                newFees.Add(appendConfig);
            }
            else
            {
                // Old FeeType 2 fees are carried over with the new count, except one with the same
                // id as the chosen fee.
                var maiOldFees = oldFees.Where(xx => xx.FeeType == 2).ToList();
                foreach (var ii in maiOldFees)
                {
                    if (ii.FeeId == item.PackingFeeItemId) continue;
                    var appendConfig = OrderDishConfigExtends.FormatAppendConfig(ii);

                    appendConfig.FeeRateItem = item.PackingFeeItemNum;
                    newFees.Add(appendConfig);
                }

                // An old FeeType 1 fee supplies the rate settings for the newly chosen fee, so
                // only the fee itself and its count change.
                var oldFee = oldFees.FirstOrDefault(xx => xx.FeeType == 1);
                if (oldFee != null)
                {
                    // Built from the new fee record, with type, per-number, item number and number
                    // type copied from the old fee.
                    var appendConfig = OrderDishConfigExtends.FormatAppendConfig(fee);
                    appendConfig.FeeRateType = oldFee.FeeRateType;
                    appendConfig.FeeRatePerNum = oldFee.FeeRatePerNum;
                    appendConfig.FeeRateItemNum = oldFee.FeeRateItemNum;
                    appendConfig.FeeRateNumType = oldFee.FeeRateNumType;
                    appendConfig.FeeRateItem = item.PackingFeeItemNum;

                    newFees.Add(appendConfig);
                }
                else if (fee.FeeType == FeeTypeEnum.PackagingFee)
                {
                    var appendConfig = OrderDishConfigExtends.FormatAppendConfig(fee);
                    appendConfig.FeeRateType = FeeRateTypeEnum.FixedFee;
                    appendConfig.FeeRatePerNum = orginItem.ItemNum;
                    appendConfig.FeeRateItemNum = 1;
                    appendConfig.FeeRateNumType = FeeRateNumTypeEnum.ByDishNumType;
                    appendConfig.FeeRateItem = item.PackingFeeItemNum;

                    newFees.Add(appendConfig);
                }
                else
                {
                    // Any other fee type becomes a fixed fee charged per request, with one unit
                    // per dish.
                    var appendConfig = OrderDishConfigExtends.FormatAppendConfig(fee);
                    appendConfig.FeeRateType = FeeRateTypeEnum.FixedFee;
                    appendConfig.FeeRatePerNum = 1;
                    appendConfig.FeeRateItemNum = 1;
                    appendConfig.FeeRateNumType = FeeRateNumTypeEnum.ByRequestType;
                    appendConfig.FeeRateItem = item.PackingFeeItemNum;

                    newFees.Add(appendConfig);
                }
            }

            // The new list replaces DishTransfroAppendFees in the dish config. The dish is then
            // re-ordered with rateNum, and ItemNumRow is marked dirty alongside ItemNum.
            var orderItemExConfig = orginItem.DishConfig ?? new OrderDishExtraConfig();
            orderItemExConfig.DishTransfroAppendFees = newFees;
            orginItem.RefreshDishConfig(orderItemExConfig);
            orginItem.OrderOneDish(rateNum);
            if (orginItem.DirtyColumns.Contains(nameof(OrderItemData.ItemNum))) orginItem.AddDirtyColumns(nameof(OrderItemData.ItemNumRow));
        }

        // Raised once after the loop, with the messages of every dish whose chosen fee was not
        // found.
        if (sbError.Length > 0)
            throw new MessageException(sbError.ToString());
    }
    #endregion

    #region 第三方优惠券 核销

    /// <summary>
    /// 第三方优惠券对账
    /// </summary>
    /// <returns></returns>
    public static async Task ThirdCouponReconciliation()
    {
        // Every failure in the batch is logged here and not rethrown, so callers never see an
        // exception from this overload.
        try
        {
            // Fetches verify records from the third-party coupon platform. With no response or no
            // records there is nothing to do.
            var res = await new ConsumptionThirdCouponBiz().ThirdCouponPlatformReconciliation();
            if (res == null || res.VerifyRecords == null)
                return;

            // Records are handled concurrently. Each one loads the payment rows whose trade number
            // equals the record's OutTradeNo.
            await Task.WhenAll(res.VerifyRecords.Select(async record =>
            {
                var tradeInfos = await new PosConsumptionInfoDal().FindConsumptionPayByTradeNo(record.OutTradeNo);
                if (tradeInfos == null)
                    return;

                // For each matched payment, sales-site handling finishes before mini-program state
                // handling starts. Different payments run at the same time.
                var waitProcesses = tradeInfos.Select(async payInfo =>
                {
                    await ProcessSalesSite(payInfo, record);
                    await ProcessMiniProState(payInfo, record);
                });
                await Task.WhenAll(waitProcesses);

            })).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            // A marker line is logged before the exception so the failure can be found in the log.
            LogUtil.Error("==========ThirdCouponReconciliation  =========");
            LogUtil.Error(ex);
        }
    }

    /// <summary>
    /// 第三方优惠券对账
    /// </summary>
    /// <param name="tradeNo"></param>
    /// <returns></returns>
    public static async Task ThirdCouponReconciliation(string tradeNo)
    {
        // Reconciles a single trade number. Unlike the batch overload there is no try/catch, so
        // errors reach the caller.
        var res = await new ConsumptionThirdCouponBiz().ThirdCouponPlatformReconciliation(tradeNo);
        if (res == null || res.VerifyRecords == null)
            return;

        // Each verify record goes to MessageProcess, and all of them run concurrently.
        await Task.WhenAll(res.VerifyRecords.Select(record => MessageProcess(record)));
    }

    /// <summary>
    /// 处理销售地
    /// </summary>
    /// <param name="record"></param>
    /// <param name="payments"></param>
    private static async Task ProcessSalesSite(ThirdCouponReconciledResponseModel.VerifyRecord record, IEnumerable<PosConsumptionPayInfo> payments)
    {
        // Only payments whose TradeNo equals the record's VerifyId and whose code is one of the
        // two write-off codes are changed. Every other payment is left untouched.
        var tasks = payments.Select(async payment =>
        {
            // A write-off payment gets sales site 1030 and the matching name, then only that
            // payment's sales site is saved.
            if (payment.PaymentCode == "WxWriteOffPayment" && payment.TradeNo == record.VerifyId)
            {
                payment.SalesSiteBid = 1030;
                payment.SalesSiteName = "核销";
                await new PosConsumptionPayInfoDal().UpdateSalesSite(payment);
            }
            else if (payment.PaymentCode == "WxWriteOffBusiness" && payment.TradeNo == record.VerifyId)
            {
                payment.SalesSiteBid = 1029;
                payment.SalesSiteName = "核销-商品";
                await new PosConsumptionPayInfoDal().UpdateSalesSite(payment);
            }
        });
        // Waits for all the per-payment updates to finish.
        await Task.WhenAll(tasks);
    }

    /// <summary>
    /// 处理支付
    /// </summary>
    /// <param name="consumption"></param>
    /// <param name="payment"></param>
    private static async Task ProcessMiniProState(PosConsumptionInfo consumption, PosConsumptionPayInfo payment)
    {
        // Loads the main order whose Id, converted to long, equals JyOrderId. When the lookup
        // yields null, nothing is changed.
        var consumptionData = OrmConfig.SugarClient.Queryable<OrderMain>().First(x => x.Id.To<long>() == consumption.JyOrderId);
        if (consumptionData == null)
            return;

        // When less was paid than the trade money, the difference is stored as return money. For
        // example, 50 − 38 = 12. Otherwise ReturnMoney keeps its value.
        if (payment.PayAmount < payment.TradeMoney && payment.TradeMoney > 0)
        {
            consumption.ReturnMoney = payment.TradeMoney - payment.PayAmount;
        }

        // Order of writes: the state is saved first, then the order is sent with
        // DishChangeType.New, then the return money is saved.
        consumption.MiniProState = 1;
        await new PosConsumptionInfoDal().UpdateMipProStateAsync(consumption);
        await new MaiCaiEGaoOrderBiz().MaiCaiEGaoOrderSend(consumption.JyOrderId.To<long>(), DishChangeType.New);
        await new PosConsumptionInfoDal().UpdateOrderReturnMoneyAsync(consumption);
    }

    #endregion

    #region 三方外卖订单
    /// <summary>
    /// 获取外卖平台
    /// </summary>
    /// <param name="orderSourceType"></param>
    public static string GetThirdTakeoutPlaftorm(OrderSourceType orderSourceType)
    {
        // Source types outside these three get the generic takeout label.
        return orderSourceType switch
        {
            OrderSourceType.Meituan => "美团外卖",
            OrderSourceType.TaoBao => "淘宝闪购外卖",
            OrderSourceType.JingDong => "京东外卖",
            _ => "外卖",
        };
    }

    /// <summary>
    /// 添加/同步第三方外卖订单
    /// </summary>
    /// <param name="thirdTakeoutOrderInfo"></param>
    public static async Task<long> SaveThirdTakeoutOrder(TpThirdTakeoutOrderInfo thirdTakeoutOrderInfo, SqlSugarClient dbTran = null)
    {
        // A fresh ConsumptionService instance assembles the order. Its OrderLogic is the pay
        // notice created from InitMainId.
        var blFormat = new ConsumptionService();
        var takeoutOrder = new ConsumptionLogic().CreateMxPayNotice(thirdTakeoutOrderInfo.InitMainId);
        var iteminfosOfTakeout = thirdTakeoutOrderInfo.Order.OrderItems;

        //从内存中获取菜品信息
        var takeoutDishPriceModels = new ThirdTakeoutDal().FindDishPriceViewList(thirdTakeoutOrderInfo.InitMainId);
        // The price lookup above has already run by the time an order without items is rejected
        // here.
        if (iteminfosOfTakeout.IsNullOrEmpty()) throw new MessageException("订单没有商品数据");

        //第三方外卖订单转化三方一订单数据（菜品部分）
        var (newOrders, newPreferOrders, newFees) = GetThridTakeoutOrderItem(iteminfosOfTakeout, takeoutDishPriceModels);

        // The header is filled with fixed takeout values. The reservation start time is derived
        // from the snowflake id InitMainId.
        takeoutOrder.AccountType = AccountTypeEnum.Pending;
        takeoutOrder.TradingArea = 70010;
        takeoutOrder.MainList = ChannelType.TakeOut.GetDescription();
        takeoutOrder.SaleTypes = 1;
        takeoutOrder.DinnerType = 2000;
        takeoutOrder.PosDeskNo = thirdTakeoutOrderInfo.Order.Tsid;
        takeoutOrder.IsReservation = false;
        takeoutOrder.ReservationGuest = 1;
        takeoutOrder.ReservationaStartTime = thirdTakeoutOrderInfo.InitMainId.GetDateTimeFromSnowflakeId();

        // The seller is the staff number of the POS user whose Id equals the order's OpenId, or
        // null when there is none.
        takeoutOrder.Sellers = DataCache.Instance.PosUser.FirstOrDefault(x => x.Id == thirdTakeoutOrderInfo.Order.OpenId)?.StaffNo;

        //保存当前账目范围
        blFormat.OrderLogic = takeoutOrder;

        //更新订单主表
        blFormat.UpdateMainOrder();

        //订单菜品
        blFormat.InitOrderDish(newOrders, newPreferOrders, newFees);

        //优惠信息
        blFormat.InitPromos();

        //支付信息
        blFormat.InitPayment(new List<BiPaymentPatternInfo> { GetTakeoutPaymentPattern() });

        //尝试计算订单金额
        await blFormat.OrderLogic.CalculatePrice(thirdTakeoutOrderInfo.InitMainId + 10000000, 0);

        //自动选择结账折扣优惠
        await blFormat.OrderLogic.GetAndSelectFinishDiscountPromos();

        // Runs after the header, dishes, promos and takeout payment are set up, after pricing, and
        // after automatic selection of finish discounts. It produces the payment result that is
        // saved below.
        var realPay = await blFormat.OrderLogic.MxPayNotice(RestaurantUtil.GetShopInfo(), DataCache.Instance.LoginUser);

        // Setting Db2 to dbTran makes these writes use the caller's client when one is passed.
        var consumptionDal = new PosConsumptionInfoDal() { Db2 = dbTran };
        var oldConsumptionData = consumptionDal.FindConsumptionByJyId(thirdTakeoutOrderInfo.InitMainId);
        // Re-syncing an order that already exists cancels the old one and marks its record Cancel
        // before the new record is created.
        if (oldConsumptionData != null)
        {
            await new ConsumptionLogic() { Db2 = dbTran }.CancelOrder(thirdTakeoutOrderInfo.InitMainId);
            //作废原订单
            consumptionDal.UpdateConsumptionStatus(oldConsumptionData.Id.To<long>(), OrderMainStatus.Cancel, thirdTakeoutOrderInfo.InitMainId);
        }

        //同步版账单
        var consumentSaved = consumptionDal.CreateMxPayNotice(thirdTakeoutOrderInfo.InitMainId, realPay);

        //创建菜单途径
        if (consumentSaved != null)
        {
            {
                // The table link and the takeaway step use the same dbTran client as the record
                // just created.
                new ConsumptionLogic() { Db2 = dbTran }.SaveConsumptionTable(thirdTakeoutOrderInfo.InitMainId, consumentSaved, false);
                await new ConsumptionLogic() { Db2 = dbTran }.Takeaway(thirdTakeoutOrderInfo.InitMainId);
            }

            // A scene with its own channel description wins. Otherwise the description is taken
            // from the order's source type.
            consumentSaved.SalesSiteName = orderChannelDesMaps.TryGetValue(thirdTakeoutOrderInfo.Order.Scene, out string orderChannelDes) ? orderChannelDes : difMaps[thirdTakeoutOrderInfo.OrderSourceType];

            long salesSiteBid = 0;
            // Scenes 7 and 9 have fixed sales-site ids. Other scenes use the source type, and
            // unknown types fall back to the Meituan id.
            var orderChannelBidMaps = new Dictionary<int, long> { { 7, 1005 }, { 9, 1031 } };
            if (orderChannelBidMaps.ContainsKey(thirdTakeoutOrderInfo.Order.Scene)) salesSiteBid = orderChannelBidMaps[thirdTakeoutOrderInfo.Order.Scene];
            else salesSiteBid = thirdTakeoutOrderInfo.OrderSourceType switch
            {
                OrderSourceType.Meituan => 1006,
                OrderSourceType.TaoBao => 1018,
                OrderSourceType.JingDong => 1030,
                _ => 1006
            };

            consumentSaved.SalesSiteBid = salesSiteBid;

            // Saves the record first. It then maps and updates the consumption_status column, then
            // the status column, so each status update targets its own column.
            consumptionDal.Update(consumentSaved);
            consumptionDal.MapPropertyToColumn("consumption_status");
            consumptionDal.UpdateConsumptionStatus(thirdTakeoutOrderInfo.InitMainId, (OrderMainStatus)consumentSaved.ConsumptionStatus);
            consumptionDal.MapPropertyToColumn("status");
            consumptionDal.UpdateStatus(consumentSaved.Id.To<long>());
        }

        // Only scene 7 orders whose order-level OrderSourceType is 0 trigger the pick
        // notification. A non-zero error number is only logged as a warning.
        if (thirdTakeoutOrderInfo.Order.Scene == 7 && thirdTakeoutOrderInfo.Order.OrderSourceType == 0)
        {
            var res = await TicketMasterOpenApi3.NotifyTakeoutOrderPick(thirdTakeoutOrderInfo.AuthorizeCode, thirdTakeoutOrderInfo.Order.OrderSn, thirdTakeoutOrderInfo.Order.Tsid);
            if (res.ErrNo != 0) LogUtil.Warning($"【美团第三方设备推送异常】{res.ErrNoString}");
        }

        // Returns the translated id of the new record, or 0 when nothing was saved.
        if (consumentSaved != null) return TPhotenTranslateHelper.T2XJyOrderIdTranslate(consumentSaved.Id.To<long>());
        return 0;
    }

    /// <summary>
    /// 转化外卖订单商品数据
    /// </summary>
    /// <param name="iteminfosOfTakeout"></param>
    /// <param name="dishPriceModels"></param>
    private static (List<OrderItemData>, List<OrderItemData>, List<OrderItemData>) GetThridTakeoutOrderItem(List<ThirdTakeoutOrderInfoModel.OrderItemModel> iteminfosOfTakeout, List<DishPriceModel> dishPriceModels)
    {
        // Collects main items, property requests and topping fees separately, in the same order as
        // the platform's items.
        List<OrderItemData> orderItems = new();
        List<OrderItemData> preferOrderItems = new();
        List<OrderItemData> fees = new();

        foreach (var takeoutOrderItem in iteminfosOfTakeout)
        {
            var (resOrderItem, preferOrderItem, fee) = GetThridTakeoutOrderItem(takeoutOrderItem, dishPriceModels);
            // A null item means its spec could not be matched. The whole conversion then fails
            // with the dish name.
            if (resOrderItem == null)
                throw new MessageException($"外卖商品[{takeoutOrderItem.DishName}]下单失败");

            orderItems.Add(resOrderItem);

            if (!preferOrderItem.IsNullOrEmpty())
                preferOrderItems.AddRange(preferOrderItem);
            if (!fee.IsNullOrEmpty())
                fees.AddRange(fee);

            // Items with sub-items become combination parents, and the sub-items are converted by
            // calling this overload recursively.
            if (!takeoutOrderItem.SubItems.IsNullOrEmpty())
            {
                resOrderItem.DishProperty = OrderDishProperty.CombinationFather;
                resOrderItem.PackageFlag = OrderDishPackageFlag.YES;
                resOrderItem.PackageType = OrderDishPackageType.Ontology;
                var (conbinationItem, conbinationpreferOrderItems, conbinationfees) = GetThridTakeoutOrderItem(takeoutOrderItem.SubItems, dishPriceModels);

                foreach (var child in conbinationItem)
                {
                    // Each child is linked to its parent. Its own count becomes the per-parent
                    // multiple and ItemNum becomes parent count times that multiple. A parent of 2
                    // with a child of 3 gives 6.
                    child.ParentItemId = resOrderItem.Id;
                    child.DishProperty = OrderDishProperty.CombinationChild;
                    child.PackageFlag = OrderDishPackageFlag.CombinationChildNotPrint;
                    child.PackageType = OrderDishPackageType.Ontology;
                    child.MultipleNum = child.ItemNum;
                    child.ItemNum = resOrderItem.ItemNum * child.MultipleNum;
                    child.PackageId = resOrderItem.ItemId;
                    child.PackageName = resOrderItem.ItemName;
                    var childOrderDishExtraConfig = child.DishConfig ?? new OrderDishExtraConfig();
                    // Stores the child's origin price in its dish config before the config is
                    // refreshed.
                    childOrderDishExtraConfig.PackageChildOriginPrice = child.ItemOriginPrice;
                    child.RefreshDishConfig(childOrderDishExtraConfig);
                }
                // Children follow their parent in the list, and their requests and fees join the
                // shared lists.
                orderItems.AddRange(conbinationItem);
                if (!conbinationpreferOrderItems.IsNullOrEmpty())
                    preferOrderItems.AddRange(conbinationpreferOrderItems);
                if (!conbinationfees.IsNullOrEmpty())
                    fees.AddRange(conbinationfees);
            }
        }

        return (orderItems, preferOrderItems, fees);
    }
    /// <summary>
    /// 转化外卖订单商品数据
    /// </summary>
    /// <param name="takeoutOrderItem"></param>
    /// <param name="dishPriceModels"></param>
    private static (OrderItemData orderitems, List<OrderItemData> preferOrderItems, List<OrderItemData> fees) GetThridTakeoutOrderItem(ThirdTakeoutOrderInfoModel.OrderItemModel takeoutOrderItem, List<DishPriceModel> dishPriceModels)
    {
        //商品默认价格
        var dishPriceModelOut = dishPriceModels.FirstOrDefault(x => takeoutOrderItem.DishId == x.Dish.ThirdDishId && takeoutOrderItem.SpecId == x.Spec.ThirdSpecId);
        //自定义处理
        if (dishPriceModelOut == null)
            dishPriceModelOut = new ThirdTakeoutDishPriceModel { DishName = takeoutOrderItem.DishName, SpecName = takeoutOrderItem.SpecName, Price = takeoutOrderItem.Price }.GetDefaultPriceModel(takeoutOrderItem.DishId, takeoutOrderItem.SpecId); //菜价

        // Dish and spec names from the platform are written onto the object returned by
        // DeepCloneByEmit.
        var dishPriceModel = ObjectCopyUtil.DeepCloneByEmit(dishPriceModelOut);
        dishPriceModel.Dish.DishName = takeoutOrderItem.DishName;

        // The spec is found by the platform's spec id. Without one the method logs and returns
        // three nulls, which the list overload turns into an error.
        var spec = dishPriceModel.Specs.FirstOrDefault(w => w.ThirdSpecId == takeoutOrderItem.SpecId); //默认规格
        if (spec == null)
        {
            LogUtil.Error($"GetThridTakeoutOrderItem:外卖商品转化规格数据有误,dishId：{dishPriceModel.Dish}");
            return (null, null, null);
        }

        spec.SpecName = takeoutOrderItem.SpecName;

        //上架规格获取
        var resSaleInfo = dishPriceModel.GetSaleInfo(spec);
        //生成一份价格快照
        var resOrderItem = BusinessLogicBiz.OrderOneThirdTakeoutDish(dishPriceModel, resSaleInfo, takeoutOrderItem.Quantity);
        // The platform price replaces the local price. Origin and actual amount are quantity times
        // price with ToFixed(2), so 2 × 18.5 gives 37.00.
        resOrderItem.ItemOriginPrice = takeoutOrderItem.Price;
        resOrderItem.ItemOriginAmount = resOrderItem.ItemActualAmount = (resOrderItem.ItemNum * resOrderItem.ItemOriginPrice).ToFixed(2);

        //设置部分外卖数据
        var bizExtra = resOrderItem.BizExtraVm;
        // The platform dish and spec ids are written to the extra data and then stored with
        // RefreshBizExtra.
        bizExtra.ThirdDishId = takeoutOrderItem.ThirdDishId;
        bizExtra.ThirdSpecId = takeoutOrderItem.ThirdSpecId;
        resOrderItem.RefreshBizExtra(bizExtra);

        //属性转外卖做法
        List<OrderItemData> preferOrderItems = null;
        // Each property becomes a one-off cooking-method request on the item, priced by the
        // property's price.
        if (!takeoutOrderItem.ItemProperties.IsNullOrEmpty())
        {
            preferOrderItems = new List<OrderItemData>();
            foreach (var requestItem in takeoutOrderItem.ItemProperties)
            {
                //状态判断
                BiRequestInfo reqInfo = null;
                // Both request variables start as null, so the null checks below pass for every
                // property and each one gets a fresh request.
                BiRequestTypeInfo reqDetailInfo = null;

                if (reqInfo == null)
                    reqInfo = BuildOnceUseRequest(requestItem.PropertyValue, requestItem.Price, RomRequestType.WrapDish);

                if (reqDetailInfo == null)
                    reqDetailInfo = new BiRequestTypeInfo { RequestTypeName = "网络菜做法", RequestTypeId = 90000010, RequestType = 0 };

                // The request item is attached to resOrderItem through OrderOneRequest on the
                // takeout channel.
                var preferOrderItem = BusinessLogicBiz.OrderOneRequest(resOrderItem, reqInfo, reqDetailInfo, ChannelType.TakeOut);
                preferOrderItems.Add(preferOrderItem);
            }
        }

        //属性转外卖加料
        List<OrderItemData> fees = null;
        // Each topping becomes a one-off add-on fee item under the main item. Toppings that yield
        // no fee are skipped.
        if (!takeoutOrderItem.ToppingItems.IsNullOrEmpty())
        {
            fees = new List<OrderItemData>();

            foreach (var item in takeoutOrderItem.ToppingItems)
            {
                // The request is built from the clone with quantity set to 1. The topping's real
                // quantity is applied after the fee item exists.
                var tempItem = ObjectCopyUtil.DeepCloneByEmit(item);
                tempItem.Quantity = 1M;
                //状态判断
                var reqInfo = BuildOnceUseRequest(tempItem.DishName, tempItem.Price, RomRequestType.OrderAppendDish);
                var reqDetailInfo = new BiRequestTypeInfo { RequestTypeName = "网络菜加料", RequestTypeId = 90000008, RequestType = 1 };


                var saleInfoTemp = new ThirdTakeoutDishPriceModel { DishName = tempItem.DishName, SpecName = tempItem.SpecName, Price = tempItem.Price };
                var priceModelSaleTemp = saleInfoTemp.GetDefaultFeedingPriceModel();
                var fee = BusinessLogicBiz.OrderOneFeeding(resOrderItem, priceModelSaleTemp, reqInfo, reqDetailInfo, ChannelType.TakeOut);
                if (fee == null) continue;
                fee.ItemType = OrderDishItemType.DishWithRomRequest;
                fee.ParentItemId = resOrderItem.Id;
                // A quantity above 1 becomes the multiple, and ItemNum is scaled by it. For
                // example, 1 × 3 gives 3.
                if (item.Quantity > 1)
                {
                    fee.MultipleNum = item.Quantity;
                    fee.ItemNum = fee.ItemNum * item.Quantity;
                }

                // Toppings with a positive origin price are marked with the Coefficient price
                // type.
                if (fee.ItemOriginPrice > 0)
                    fee.RequestPriceType = RomRequestPriceType.Coefficient;
                fees.Add(fee);
            }
        }

        // Properties and toppings stay null when the item has none. The list overload checks for
        // that before adding them.
        return (resOrderItem, preferOrderItems, fees);
    }

    /// <summary>
    /// 转化外卖订单商品数据
    /// </summary>
    /// <param name="consumptionLogic"></param>
    /// <param name="takeoutOrder"></param>
    private static (List<OrderItemData>, List<OrderItemData>, List<OrderItemData>) GetThridTakeoutOrderItem(ConsumptionLogic consumptionLogic, ThirdTakeoutOrderInfoModel takeoutOrder)
    {
        // This overload reads prices for the consumption's main table on the dine-in channel, then
        // converts with the list overload.
        var dishPriceModels = BusinessLogicBiz.FindDishPriceViewList(consumptionLogic.MainTableId, null, ChannelType.DineIn);
        var iteminfosOfTakeout = takeoutOrder.OrderItems;
        if (iteminfosOfTakeout.IsNullOrEmpty()) throw new MessageException("订单没有商品数据");

        return GetThridTakeoutOrderItem(iteminfosOfTakeout, dishPriceModels);
    }

    /// <summary>
    /// Each call gets a new snowflake Id. RequestId is fixed per type, and the feeding dish and
    /// spec ids are set only for add-on requests.
    /// </summary>
    private static BiRequestInfo BuildOnceUseRequest(string reqName, decimal price, RomRequestType type)
    {
        var tempReq = new BiRequestInfo
        {
            Id = SnowFlakeUtil.GetId(),
            RequestType = (int)type,
            RequestName = reqName,
            RequestId = (long)(type == RomRequestType.WrapDish ? 90000009 : 90000011)
        };

        if (type == RomRequestType.OrderAppendDish)
        {
            tempReq.FeedingSpecId = 90000007;
            tempReq.FeedingDishId = 90000006;
        }

        // Only a positive price is stored, together with price type 2. Free requests keep the
        // defaults.
        if (price > 0)
        {
            tempReq.RequestPrice = price;
            tempReq.RequestPriceType = 2;
        }

        return tempReq;
    }

    /// <summary>
    /// Returns the first configured payment type with PayType "TakeoutOnlinePayment", or null when
    /// none is configured.
    /// </summary>
    private static BiPaymentPatternInfo GetTakeoutPaymentPattern()
    {
        var pays = DataCache.Instance.PaymentTypes;
        return pays.FirstOrDefault(p => p.PayType == "TakeoutOnlinePayment");
    }

    #endregion
}
