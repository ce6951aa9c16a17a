/*
 * Decides whether a staff member may authorise discounts, dish returns or free dishes by comparing
 * the requested amount with the limits of their role, and looks up dining-table bills for a table
 * or an order. Each check builds a result that starts as allowed, reads the role limits from
 * RoleBiz, and returns at the first limit exceeded with a message showing the amount already used,
 * the amount requested now and the cap. Used amounts come from RoleBiz lookups scoped to one
 * order, the current business day or the current month, and the caller-supplied earlier amounts
 * are added to them. The table lookups all delegate to FindDiningTableList with different filter
 * arguments.
 */
using DALLALIN.RMS.Business.User;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// 检查有没有折扣的权限
        /// </summary>
        /// <param name="dishList"></param>
        /// <param name="discountDishes"></param>
        /// <param name="authorizer"></param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckDishDiscountRole(List<OrderDishViewModel> dishList, List<OrderDishViewModel> discountDishes, int authorizer)
        {
            // The authoriser must exist and be in the OK status; these two checks run before the
            // empty-input early return below, so an unknown or locked account fails even when
            // nothing is being discounted.
            var authorUser = UserBiz.Instance.GetUserByStaffId(authorizer);
            if (authorUser == null) return new CheckUserRightResultDTO() { flag = false, Message = "此账号不存在或者密码错误！" };
            if (authorUser.UserStatus != (int)UserStatusType.OK) return new CheckUserRightResultDTO() { flag = false, Message = "此账号已停用或被锁定！" };

            var hasDiscountMoney = 0m;//任意商品组合套餐已有总优惠金额
            // totalHasDiscountMoney gathers earlier discounts across all orders for the daily and
            // monthly checks; usedDiscountMoney is reused to hold whichever stored used amount was
            // looked up last.
            var totalHasDiscountMoney = 0m;
            var discountMoney = 0m;
            var usedDiscountMoney = 0m;
            var result = new CheckUserRightResultDTO() { flag = true, Message = string.Empty };
            if (dishList == null || discountDishes == null || discountDishes.Count == 0) return result;
            // RemoveAll works in place on the caller's list, dropping any dish that is also in
            // this request (same OrderDishId and IsDoneOrder) so it is not counted twice. The
            // reassignment that follows then keeps only dishes this authoriser has already
            // discounted and whose IsDoneOrder is false.
            dishList.RemoveAll(t => discountDishes.Exists(o => o.OrderDishId == t.OrderDishId && o.IsDoneOrder == t.IsDoneOrder));
            //折扣操作人操作过的，未结账的所有商品订单明细
            dishList = dishList.FindAll(o => o.OperationAuthorizers.Exists(t => t.OperationType == (int)OperationAuthoredType.Discount && t.Authorizer == authorizer && !o.IsDoneOrder));

            // These role limits drive every check below: the minimum discount rate and the
            // per-order, daily and monthly amount caps.
            var rolePermission = RoleBiz.Instance.FindRolePermissionLimitByLoginName(authorizer);

            //查询员工按照菜品类型折扣设置
            List<EmployeeDiscountSettingVModel> settings = User.EmployeeDiscountSettingBiz.Instance.GetEmployeeDiscountSetting(authorizer);
            // With no per-dish-type settings, one role-wide floor applies. The list cannot be
            // empty here because of the early return above. For example, with a limit of 80, a
            // request holding discounts of 90 and 75 fails because the minimum is 75.
            if (settings == null || settings.Count <= 0)
            {
                //最低折扣校验
                if (discountDishes.Min(o => o.Discount) < rolePermission.DiscountLimit)
                {
                    result.flag = false;
                    result.Message = "折扣率不能小于最低折扣：" + rolePermission.DiscountLimit + "%";
                    return result;
                }
            }
            else
            {
                string errorMsg = "";
                #region 按菜品类型设置
                // Each dish is checked against the settings for its dish type. A return inside the
                // lambda only ends that dish's turn, so later dishes are still checked and
                // errorMsg keeps the text of the last dish that failed.
                discountDishes.ForEach(dish =>
                {
                    // Dishes whose type has no setting fall back to the role-wide minimum
                    // discount.
                    List<EmployeeDiscountSettingVModel> existSettings = settings.FindAll(x => x.DishTypeId == dish.DishTypeId);
                    if (existSettings == null || existSettings.Count <= 0)
                    {
                        //最低折扣校验
                        if (dish.Discount < rolePermission.DiscountLimit)
                        {
                            errorMsg = string.Format("商品[{0}]超出折扣率！最低折扣:{1}%", dish.DishName, rolePermission.DiscountLimit);
                            return;
                        }
                    }
                    else
                    {
                        bool isPermission = false;
                        foreach (var item in existSettings)
                        {
                            // Both bounds are inclusive, and matching any one setting is enough.
                            // For example, with ranges 70–90 and 95–100, a discount of 92 fails
                            // and 95 passes.
                            if (dish.Discount >= item.MinDiscountRate && dish.Discount <= item.MaxDiscountRate)
                            {
                                isPermission = true;
                            }
                        }
                        if (!isPermission)
                        {
                            errorMsg = "商品[" + dish.DishName + "]超出允许的折扣率！";
                            return;
                        }
                    }
                });
                #endregion

                // Any failing dish stops the whole request here, before any amount is summed.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    result.flag = false;
                    result.Message = errorMsg;
                    return result;
                }
            }

            // orderDishIds collects the done-order dishes in this request and is passed to the
            // daily and monthly used-amount lookups.
            List<long> orderDishIds = new List<long>();
            usedDiscountMoney = 0;

            //有折扣关系的菜品不能包括套餐子菜品
            discountDishes.FindAll(o => o.IsPackageDishChild == false).ForEach(o =>
            {
                // Only non-package-child dishes add to the requested amount. If the total is zero
                // or less, the method returns success without checking any amount cap.
                discountMoney += o.DiscountAmount;
                if (o.IsDoneOrder) orderDishIds.Add(o.OrderDishId);
            });

            //折扣金额等于零代表折扣未生效
            if (discountMoney <= 0) return result;

            /*单菜折扣下的总折扣金责检测,仅以订单为单位*/
            if (rolePermission.SingleDiscountLimit > -1 && rolePermission.SingleDiscountLimit < 999999)
            {
                // Collects the order ids of earlier discounted dishes and then adds the ids from
                // this request. An order in both lists is checked once.
                var totalOrderIds = dishList.GroupBy(o => o.DiningOrderId).ToDictionary(k => k.Key, k => k.ToList()).Keys.ToList();//查看哪些单是之前就折扣过的
                // The earlier dishes were already narrowed to this authoriser's discounts, so
                // these order ids cover every order touched earlier or now.
                totalOrderIds.AddRange(discountDishes.GroupBy(o => o.DiningOrderId).ToDictionary(k => k.Key, k => k.ToList()).Keys.ToList());//计算本次折扣中否包含折扣过的单
                foreach (var orderId in totalOrderIds.Distinct())
                {
                    // orderDiscountMoney and listOrderDishIds are rebuilt for each order, while
                    // hasDiscountMoney is reset only after the check below.
                    var orderDiscountMoney = 0m;
                    List<long> listOrderDishIds = new List<long>();
                    dishList.FindAll(o => o.DiningOrderId == orderId).FindAll(o => o.IsPackageDishChild == false).ForEach(o =>
                    {
                        // This sums the earlier discounts on this order, excluding package
                        // children, the same way the current request is summed.
                        hasDiscountMoney += o.DiscountAmount;
                    });
                    discountDishes.FindAll(o => o.DiningOrderId == orderId).FindAll(o => o.IsPackageDishChild == false).ForEach(o =>
                    {
                        orderDiscountMoney += o.DiscountAmount;
                        if (o.IsDoneOrder) listOrderDishIds.Add(o.OrderDishId);
                    });

                    // The stored used amount is fetched per order, and this order's done-order
                    // dish ids are passed along with it.
                    usedDiscountMoney = RoleBiz.Instance.GetOrderDishDiscountUsedUsedMoney(authorizer, orderId, listOrderDishIds);
                    // Worked example: stored 50, earlier 40 and this request 30 give 120, which is
                    // above a limit of 100, so the check fails. The message then shows 90 already
                    // discounted and 30 now.
                    if (usedDiscountMoney + orderDiscountMoney + hasDiscountMoney > rolePermission.SingleDiscountLimit)
                    {
                        result.flag = false;
                        result.Message = "您本单已折扣金额为：" + (usedDiscountMoney + hasDiscountMoney).ToFixedStr() + "元";
                        result.Message += "\n本次折扣金额为：" + orderDiscountMoney.ToFixedStr() + "元";
                        result.Message += "\n超过您当前权限可折扣的金额为：" + rolePermission.SingleDiscountLimit.ToFixedStr() + "元，";
                        result.Message += "折扣失败！";
                        return result;
                    }
                    // The order's earlier discounts are added to the running total for the daily
                    // and monthly checks, and then zeroed so the next order starts clean.
                    totalHasDiscountMoney += hasDiscountMoney;
                    hasDiscountMoney = 0;
                }
            }
            else
            {
                // With no per-order limit the earlier discounts are summed here for the daily and
                // monthly checks.
                dishList.FindAll(o => o.IsPackageDishChild == false).ForEach(o =>
                {
                    // This gives the same total that the per-order loop builds, but without any
                    // per-order check.
                    totalHasDiscountMoney += o.DiscountAmount;
                });
            }
            /*单菜折扣下的总折扣金责检测, End*/

            if (rolePermission.DailyDiscountLimit > -1 && rolePermission.DailyDiscountLimit < 999999)
            {
                // Daily check: the stored used amount for today plus this request plus the earlier
                // discounts, compared with the daily cap. The date in the message is the business
                // date from BusinessSettingBiz, not the clock date.
                usedDiscountMoney = RoleBiz.Instance.GeTodaytDishDiscountUsedMoney(authorizer, orderDishIds);
                // The daily total is the stored used amount, plus this request, plus the earlier
                // discounts gathered above.
                if (usedDiscountMoney + discountMoney + totalHasDiscountMoney > rolePermission.DailyDiscountLimit)
                {
                    result.flag = false;
                    result.Message = "您今天[" + BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd") + "日]已折扣金额为：" + (usedDiscountMoney + totalHasDiscountMoney).ToFixedStr() + "元";
                    result.Message += "\n本次折扣金额为：" + discountMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可折扣的金额为：" + rolePermission.DailyDiscountLimit.ToFixedStr() + "元，";
                    result.Message += "折扣失败！";
                    return result;
                }
            }
            // The monthly check mirrors the daily one, with the month's stored used amount. As
            // with the other caps, a limit of -1 or below, or 999999 or above, skips it.
            if (rolePermission.MonthlyDiscountLimit > -1 && rolePermission.MonthlyDiscountLimit < 999999)
            {
                usedDiscountMoney = RoleBiz.Instance.GetMonthDishDiscountUsedMoney(authorizer, orderDishIds);
                if (usedDiscountMoney + discountMoney + totalHasDiscountMoney > rolePermission.MonthlyDiscountLimit)
                {
                    result.flag = false;
                    result.Message = "您本月[" + BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy年MM月") + "]已折扣金额为：" + (usedDiscountMoney + totalHasDiscountMoney).ToFixedStr() + "元";
                    result.Message += "\n本次折扣金额为：" + discountMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可折扣的金额为：" + rolePermission.MonthlyDiscountLimit.ToFixedStr() + "元，";
                    result.Message += "折扣失败！";
                    return result;
                }
            }
            // Reaching here means every enabled check passed, and flag is still true.
            return result;
        }
        
        /// <summary>
        /// 判断退菜的权限是否足够
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="returnAmount">退菜金额</param>
        /// <param name="author">授权人</param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckDishReturnRole(long orderId, decimal returnAmount, int author)
        {
            // The result starts as allowed; a non-positive amount or authoriser id returns it
            // without any lookup.
            var result = new CheckUserRightResultDTO() { flag = true, Message = string.Empty };
            if (returnAmount <= 0 || author <= 0) return result;

            //先用账号找到角色
            var rolePermission = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            decimal usedMoney = 0;
            // Only the -1 sentinel disables this cap and the daily one, so a limit of 999999 is
            // still compared here, unlike the monthly check below. Example: 80 already returned on
            // this order plus 30 now, with a limit of 100, gives 110 and fails.
            if (rolePermission.SingleReturnLimit > -1)
            {
                usedMoney = RoleBiz.Instance.GetOrderUsedMoney(author, orderId, RolePermissionLimitType.Return);
                if (usedMoney + returnAmount > rolePermission.SingleReturnLimit)
                {
                    result.flag = false;
                    // ROMConfig.ReturnDishDescption supplies the wording for the operation, so
                    // every line of the message reads with the same configured term.
                    result.Message = "您本单已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                    result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + returnAmount.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolePermission.SingleReturnLimit.ToFixedStr() + "元，";
                    result.Message += ROMConfig.ReturnDishDescption + "失败！";
                    return result;
                }
            }

            // The business date is read once and used only in the text of the daily and monthly
            // messages.
            var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            if (rolePermission.DailyReturnLimit > -1)
            {
                // The daily used amount is for the authoriser across all orders, so orderId plays
                // no part from here on.
                usedMoney = RoleBiz.Instance.GetTodayUsedMoney(author, RolePermissionLimitType.Return);
                if (usedMoney + returnAmount > rolePermission.DailyReturnLimit)
                {
                    result.flag = false;
                    result.Message = "您今天[" + currentBusinessDate.ToString("yyyy-MM-dd") + "日]已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                    result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + returnAmount.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolePermission.DailyReturnLimit.ToFixedStr() + "元，";
                    result.Message += ROMConfig.ReturnDishDescption + "失败！";
                    return result;
                }
            }
            // The monthly cap uses both sentinels: -1 or below, or 999999 or above, turns it off.
            if (rolePermission.MonthlyReturnLimit > -1 && rolePermission.MonthlyReturnLimit < 999999)
            {
                usedMoney = RoleBiz.Instance.GetMonthUsedMoney(author, RolePermissionLimitType.Return);
                if (usedMoney + returnAmount > rolePermission.MonthlyReturnLimit)
                {
                    result.flag = false;
                    result.Message = "您本月[" + currentBusinessDate.ToString("yyyy年MM月") + "]已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                    result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + returnAmount.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolePermission.MonthlyReturnLimit.ToFixedStr() + "元，";
                    result.Message += ROMConfig.ReturnDishDescption + "失败！";
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// 判断赠送商品的权限是否足够
        /// </summary>
        /// <param name="_dishes">订单菜品</param>
        /// <param name="freeMoney">赠送菜品金额</param>
        /// <param name="orderId">订单主键</param>
        /// <param name="hasFreeMoney">此订单此次前已有赠送金额</param>        
        /// <param name="author">授权人</param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckDishFreeRoleForOrder(List<OrderDishViewModel> _dishes, decimal freeMoney, long orderId, decimal hasFreeMoney, int author)
        {
            // The result starts as allowed; nothing to give away, or no authoriser, succeeds at
            // once.
            var result = new CheckUserRightResultDTO() { flag = true, Message = string.Empty };
            if (freeMoney <= 0 || author <= 0) return result;

            var rolePermission = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            decimal usedMoney = 0;
            var totalRightFreeMoney = 0m;

            // A SingleFreeLimitType of 0 treats SingleFreeLimit as a fixed amount per order; any
            // other value treats it as a percentage of the order's discounted total.
            if (rolePermission.SingleFreeLimitType == 0)
            {
                if (rolePermission.SingleFreeLimit > -1)
                {
                    usedMoney = RoleBiz.Instance.GetOrderUsedMoney(author, orderId, RolePermissionLimitType.Free);
                    // Fixed mode: the stored used amount, plus the caller's earlier free amount,
                    // plus this request, must not exceed the cap. Example: 20 + 10 + 15 = 45,
                    // which fails against 40.
                    if (usedMoney + hasFreeMoney + freeMoney > rolePermission.SingleFreeLimit)
                    {
                        result.flag = false;
                        result.Message = "您本单已赠送金额为：" + (usedMoney + hasFreeMoney).ToFixedStr() + "元";
                        result.Message += "\n本次赠送金额为：" + freeMoney.ToFixedStr() + "元";
                        result.Message += "\n超过您当前权限可赠送的金额为：" + rolePermission.SingleFreeLimit.ToFixedStr() + "元，";
                        result.Message += "赠送失败！";
                        return result;
                    }
                }
            }
            else//按照百分比
            {
                // Percentage mode cap: sum of AfterDiscountAmount × limit / 100. Example: dishes
                // totalling 300 with a limit of 10 give 30. A null dish list gives 0, so any
                // positive request fails.
                totalRightFreeMoney = (_dishes == null ? 0m : _dishes.Sum(x => x.AfterDiscountAmount)) * rolePermission.SingleFreeLimit / 100;

                usedMoney = RoleBiz.Instance.GetOrderUsedMoney(author, orderId, RolePermissionLimitType.Free);
                // In percentage mode, only this request is compared with the cap; usedMoney and
                // hasFreeMoney appear only in the message. No -1 sentinel is tested on this path.
                if (freeMoney > totalRightFreeMoney)
                {
                    result.flag = false;
                    result.Message = "您本单已赠送金额为：" + (usedMoney + hasFreeMoney).ToFixedStr() + "元";
                    result.Message += "\n本次赠送金额为：" + freeMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可赠送的金额为：" + totalRightFreeMoney.ToFixedStr() + "元，";
                    result.Message += "赠送失败！";
                    return result;
                }
            }

            // Only the per-order limit is checked here; daily and monthly free limits are handled
            // by CheckDishFreeRoleForSummary.
            return result;
        }

        /// <summary>
        /// 日月限额检查权限是否足够(订单无关)
        /// </summary>
        /// <param name="freeMoney">赠送菜品金额</param>
        /// <param name="hasFreeMoney">有站点已经有的金额</param>
        /// <param name="author">授权人</param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckDishFreeRoleForSummary(decimal freeMoney, decimal hasFreeMoney, int author)
        {
            // The result starts as allowed; a non-positive amount or authoriser id returns it
            // without any lookup.
            var result = new CheckUserRightResultDTO() { flag = true, Message = string.Empty };
            if (freeMoney <= 0 || author <= 0) return result;

            var rolePermission = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            decimal usedMoney = 0;
            var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            // Daily cap, with -1 or below, or 999999 or above, meaning no check. hasFreeMoney,
            // supplied by the caller, is added to the stored amount, so both count toward the cap.
            if (rolePermission.DailyFreeLimit > -1 && rolePermission.DailyFreeLimit < 999999)
            {
                usedMoney = RoleBiz.Instance.GetTodayUsedMoney(author, RolePermissionLimitType.Free);
                if (usedMoney + hasFreeMoney + freeMoney > rolePermission.DailyFreeLimit)
                {
                    result.flag = false;
                    result.Message = "您今天[" + currentBusinessDate.ToString("yyyy-MM-dd") + "日]已赠送金额为：" + (usedMoney + hasFreeMoney).ToFixedStr() + "元";
                    result.Message += "\n本次赠送金额为：" + freeMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可赠送的金额为：" + rolePermission.DailyFreeLimit.ToFixedStr() + "元，";
                    result.Message += "赠送失败！";
                    return result;
                }
            }
            // The monthly check mirrors the daily one, adding the month's stored used amount to
            // hasFreeMoney and this request.
            if (rolePermission.MonthlyFreeLimit > -1 && rolePermission.MonthlyFreeLimit < 999999)
            {
                usedMoney = RoleBiz.Instance.GetMonthUsedMoney(author, RolePermissionLimitType.Free);
                if (usedMoney + hasFreeMoney + freeMoney > rolePermission.MonthlyFreeLimit)
                {
                    result.flag = false;
                    result.Message = "您本月[" + currentBusinessDate.ToString("yyyy年MM月") + "]已赠送金额为：" + (usedMoney + hasFreeMoney).ToFixedStr() + "元";
                    result.Message += "\n本次赠送金额为：" + freeMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可赠送的金额为：" + rolePermission.MonthlyFreeLimit.ToFixedStr() + "元，";
                    result.Message += "赠送失败！";
                    return result;
                }
            }
            // No order is involved, so these limits apply to the authoriser's totals alone.
            return result;
        }

        /// <summary>
        /// 获取一个餐台对应的账单
        /// </summary>
        /// <param name="diningTableId"></param>
        /// <returns></returns>
        public List<DiningTableViewModel> FindDiningTable(int diningTableId)
        {
            // This filters by table id alone (order, table type and status all 0) with the flag
            // set to true, and returns every bill found for that table.
            return this.FindDiningTableList(diningTableId, 0, 0, 0, true);
        }

        /// <summary>
        /// 获取一个餐台对应的账单
        /// </summary>
        /// <param name="diningTableId"></param>
        /// <returns></returns>
        public DiningTableViewModel FindDiningTable(int diningTableId, long diningOrderId)
        {
            // This filters by both table and order id. When several bills come back, the one with
            // the smallest VirtualTableSerial wins; an empty or null list yields null.
            List<DiningTableViewModel> diningOrderVModels = this.FindDiningTableList(diningTableId, diningOrderId, 0, 0, true);
            //如果有多个账单按照虚拟餐台号排序，虚拟号从小到大 2016-3-25
            if (diningOrderVModels != null && diningOrderVModels.Count > 0)
                return diningOrderVModels.OrderBy(o => o.VirtualTableSerial).FirstOrDefault();

            return null;
        }

        /// <summary>
        /// 根据账单Id获取账单ViewModel
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public DiningTableViewModel FindDiningOrderViewModelByOrderId(long diningOrderId)
        {
            // The table id is 0 and the status is DiningTableStatusType.None, so only the order id
            // filters, with the flag false. Ties go to the smallest VirtualTableSerial, and null
            // comes back when nothing matches.
            List<DiningTableViewModel> diningOrderVModels = this.FindDiningTableList(0, diningOrderId, 0, DiningTableStatusType.None, false);
            //如果有多个账单按照虚拟餐台号排序，小的在前 2016-3-25
            if (diningOrderVModels != null && diningOrderVModels.Count > 0)
                return diningOrderVModels.OrderBy(o => o.VirtualTableSerial).FirstOrDefault();

            return null;
        }

        /// <summary>
        /// 获取一种种类餐台
        /// </summary>
        /// <param name="diningTableTypeId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DiningTableViewModel> FindDiningTableList(int diningTableTypeId, DiningTableStatusType status)
        {
            // This filters by table type and status only, with table and order ids at 0 and the
            // flag true.
            return this.FindDiningTableList(0, 0, diningTableTypeId, status, true);
        }
    }
}
