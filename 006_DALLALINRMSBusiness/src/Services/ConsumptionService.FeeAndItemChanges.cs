/*
 * Applies edits to an open order (fees, item quantity, price, waiter, table, pickup number,
 * discounts) and checks a staff member's discount and round-off limits. Each edit method passes a
 * lambda to ExecuteAmountLogic, and that lambda forwards the arguments to the matching method on
 * the consumption object it receives. Order-type guards read _orderLogic.Consumption and throw
 * MessageException before ExecuteAmountLogic is reached. The two check methods change no order
 * state: they return an empty string when the action is allowed, or a message joined with "<br />"
 * that explains which limit was exceeded.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using Polly;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        #region 添加项目

        /// <summary>
        /// 添加服务费
        /// </summary>
        /// <param name="feeId"></param>
        /// <param name="beginTime"></param>
        /// <returns></returns>
        public async Task AddFeeTime(long feeId, DateTime beginTime)
        {
            // The lambda receives a consumption and a db object; only the consumption is used
            // here, and it does the actual fee work.
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.AddFeeTime(feeId, beginTime);
            });
        }
        #endregion

        #region 修改服务费
        /// <summary>
        /// 修改服务费
        /// </summary>
        /// <param name="feeId"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ChangeServiceFeeParamVModel(long feeId, ChangeServiceFeeParamVModel param)
        {
            // The fee id and the parameter model pass through unchanged; validation, if any,
            // happens on the consumption side.
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangeServiceFeeParamVModel(feeId, param);
            });
        }
        #endregion

        #region 修改项目数量
        /// <summary>
        /// 修改项目数量
        /// </summary>
        /// <param name="itemNum"></param>
        /// <param name="orderUnitNum">订单规格单位数量(乘于本身的itemNum)</param>
        public async Task ChangeItemNum(string groupUniFlag, decimal itemNum, decimal orderUnitNum)
        {
            // Unlike most edits in this file, this call passes false as ExecuteAmountLogic's
            // second argument, as ChangePrice also does.
            await ExecuteAmountLogic(async (consumption, db) =>
            {
               await consumption.ChangeItemNum(groupUniFlag, itemNum, orderUnitNum);
            },false);
        }
        #endregion

        #region 修改服务员

        /// <summary>
        /// 修改服务员
        /// </summary>
        /// <param name="staff"></param>
        /// <exception cref="MessageException"></exception>
        public async Task ChangeWaiter(BiStaffInfo staff)
        {
            // Only table orders may change waiter; the guard runs outside ExecuteAmountLogic, so a
            // wrong order type throws before the callback runs.
            if (_orderLogic.Consumption.OrderProperty != OrderPropertyType.TableOrder)
            {
                throw new MessageException("订单类型错误");
            }
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangeWaiter(staff);
            });
        }
        #endregion

        #region 修改售价

        /// <summary>
        /// 修改售价
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="num"></param>
        public async Task ChangePrice(string groupUniFlag, decimal num)
        {
            // The group flag selects which item lines get the new price; the argument is passed on
            // as given.
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangePrice(groupUniFlag, num);
            },false);
        }
        #endregion

        #region 修改餐位费

        /// <summary>
        /// 修改餐位费
        /// </summary>
        /// <param name="table"></param>
        /// <exception cref="MessageException"></exception>
        public async Task ChangeTable(BiDiningTableInfo table)
        {
            // Only snack orders accept a table change here; other order types throw immediately.
            if (_orderLogic.Consumption.OrderProperty != OrderPropertyType.SnackOrder)
            {
                throw new MessageException("订单类型错误");
            }
            // The floor is looked up from the cache only when a table is given; a null table
            // passes a null floor through as well.
            var  floor = table!=null?DataCache.Instance.GetFloorById(table.FloorId):null;
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangeTable(table,floor);
            });
        }
        #endregion

        #region 修改店内自取编号

        /// <summary>
        /// 修改店内自取编号
        /// </summary>
        /// <param name="brandNo"></param>
        /// <param name="brandNoType">品牌编号类型</param>
        /// <exception cref="MessageException"></exception>
        public async Task ChangeBrandNo(string brandNo, SnackBrandNoType brandNoType)
        {
            // Pickup numbers apply only to snack orders, so the same order-type guard runs first.
            if (_orderLogic.Consumption.OrderProperty != OrderPropertyType.SnackOrder)
            {
                throw new MessageException("订单类型错误");
            }

            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangeBrandNo(brandNo,brandNoType);
            });
        }
        #endregion

        #region 调整折扣
        /// <summary>
        /// 调整折扣
        /// </summary>
        /// <param name="feeIds"></param>
        /// <param name="status">状态已打印或者已确认才可以使用折扣</param>
        public async Task ChangePromo(List<long> feeIds, ServiceFeeTimeStatus status)
        {
            // The fee ids and required status go through as given; the status check itself is done
            // by the consumption.
            await ExecuteAmountLogic(async (consumption, db) =>
            {
                await consumption.ChangePromo(feeIds,status);
            });
        }


        /// <summary>
        /// 给打不打折的提示语
        /// </summary>
        /// <param name="user"></param>
        /// <param name="currentDiscountPromo"></param>
        /// <returns></returns>
        public async Task<string> GetPromoTipAsync(LoginInfo user, long consumptionId, List<ConsumptionPromoData> currentDiscountPromo, List<ConsumptionPromoData> allPromos)
        {
            // A super admin skips every limit below and always gets an empty string, meaning
            // allowed.
            if (user.IsSupperAdmin)
            {
                return string.Empty;
            }

            // With no current promo list there is nothing to check, so the result is allowed.
            if (currentDiscountPromo == null)
            {
                return string.Empty;
            }

            // currentDis sums FinalDiscount over the allPromos entries whose promo id is in the
            // current list, and currentDis1 sums Result over the current list. Example: allPromos
            // has id 1 with FinalDiscount 5 and id 2 with FinalDiscount 3, and the current list
            // has id 1 with Result 4; that gives currentDis 5 and currentDis1 4.
            var currentPromoIds = currentDiscountPromo.Select(x => x.PromoRow.ID).ToList();
            var currentPromos = allPromos.Where(x => currentPromoIds.Contains(x.PromoRow.ID));//本点击的折扣项
            var currentDis = currentPromos.Sum(x => x.FinalDiscount);//本次点击折扣金额
            var currentDis1 = currentDiscountPromo.Sum(x => x.Result);//总折扣金额

            // A MinDiscountLimit between 1 and 99 is compared against the first current entry's
            // OriginValue times 10. Example: limit 80 and OriginValue 7.5 give 75 < 80, so the
            // discount is rejected, and the message shows 80 / 10 = 8.
            if (user.MinDiscountLimit > 0 && user.MinDiscountLimit < 100 && currentDiscountPromo[0].ExtraVm.OriginValue.ToDecimal() * 10 < user.MinDiscountLimit)
            {
                return $"角色限制最高折扣为{((decimal)user.MinDiscountLimit / 10).ToFixed(2).ToString("g0")}折，当前应用折扣为{currentDiscountPromo[0].ExtraVm.OriginValue.ToDecimal().ToString("g0")}折，折扣失败！";
            }
            // A per-order limit of zero rejects any positive discount, and a negative limit turns
            // this check off. Example: limit 10, with 5 + 6 = 11, fails.
            if (user.OrderMaxDiscountAmount >= 0 && user.OrderMaxDiscountAmount < currentDis + currentDis1)
            {
                return new StringBuilder()
                         .Append($"折扣失败，您本单已折扣金额为：{currentDis}元").Append($"<br />本次折扣金额为：{currentDis1}元")
                         .Append($"<br />超过您当前权限每单可折扣的金额：{user.OrderMaxDiscountAmount} 元").ToStr();
            }

            // money1 is the discount already on other unconfirmed table orders last updated by
            // this staff, excluding this consumption. It is computed only when both the day and
            // month limits are positive; otherwise it stays 0 for the checks below.
            decimal money1 = 0;
            if (user.DayMaxDiscountAmount > 0 && user.MonthMaxDiscountAmount > 0)
            {
                var consumptionTables = await (new OrderBusiness()).FindTableOrderList(false);
                money1 = consumptionTables.Where(x => x.IsConfirmed == false && x.UpdateStaffId == user.StaffId).ToList().Sum(x => x.ConsumptionData.ID == consumptionId ? 0 : x.DiscountMoney);
            }

            // The daily check adds both current sums, today's used amount and money1. Example:
            // limit 100 with 5 + 4 + 80 + 15 = 104 is rejected.
            if (user.DayMaxDiscountAmount > 0)
            {
                decimal money2 = (new OrderBusiness()).GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Normal);
                if (user.DayMaxDiscountAmount < (currentDis) + (currentDis1) + (money2) + money1)
                {
                    return new StringBuilder()
                        .Append($"您今日已折扣金额为：{(currentDis) + (money2) + money1}元")
                        .Append($"<br />本次折扣金额为：{currentDis1}元").Append($"<br />超过您当前权限每日可折扣的金额：{user.DayMaxDiscountAmount} 元").ToStr();
                }
            }
            // The monthly check uses the same sum, but with the month's used amount in place of
            // today's.
            if (user.MonthMaxDiscountAmount > 0)
            {
                decimal money2 = (new OrderBusiness()).GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Normal);
                if (user.MonthMaxDiscountAmount < (currentDis) + (currentDis1) + (money2) + money1)
                {
                    return new StringBuilder()
                        .Append($"您本月已折扣金额为：{(currentDis) + (money2) + money1}元")
                        .Append($"<br />本次折扣金额为：{currentDis1}元").Append($"<br />超过您当前权限每月可折扣的金额：{user.MonthMaxDiscountAmount} 元").ToStr();
                }
            }

            // An empty string means every applicable limit passed.
            return String.Empty;
        }
        #endregion

        #region 抹零

        /// <summary>
        ///抹零
        /// </summary>
        /// <param name="user"></param>
        public async Task<string> RoundOffAmount(LoginInfo user, long consumptionId, decimal roundOffAmount)
        {
            // Any MinDiscountLimit between 1 and 99 blocks round-off outright, whatever the
            // amount.
            if (user.MinDiscountLimit > 0 && user.MinDiscountLimit < 100)
            {
                return $"角色限制最高折扣为{((decimal)user.MinDiscountLimit / 10).ToFixed(2).ToString("g0")}折，抹零折扣失败！";
            }
            // The per-order check compares only the new round-off amount; the order's existing
            // RoundOffAmount appears in the message but is not added to the sum.
            if (user.OrderMaxDiscountAmount >= 0 && user.OrderMaxDiscountAmount < roundOffAmount)
            {
                return new StringBuilder()
                         .Append($"折扣失败，您本单已抹零金额为：{_orderLogic.Consumption.RoundOffAmount}元").Append($"<br />本次折扣金额为：{roundOffAmount}元")
                         .Append($"<br />超过您当前权限每单可折扣的金额：{user.OrderMaxDiscountAmount} 元").ToStr();
            }


            // The table order list is fetched before the day and month limits are examined, so it
            // is loaded even when neither applies.
            var consumptionTables = await (new OrderBusiness()).FindTableOrderList(false);
            var ordersConsumption = consumptionTables.Where(x => x.IsConfirmed == false).ToList();

            // The daily and monthly round-off checks run when either limit is positive; each limit
            // is then checked on its own below.
            if (user.DayMaxDiscountAmount > 0 || user.MonthMaxDiscountAmount > 0)
            {
                // This sum covers every unconfirmed order last updated by this staff, with no
                // exclusion by consumption id, unlike the promo check.
                decimal money1 = ordersConsumption.Where(x => x.UpdateStaffId == user.StaffId).ToList().Sum(x => x.DiscountMoney);

                if (user.DayMaxDiscountAmount > 0)
                {
                    decimal money2 = (new OrderBusiness()).GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Normal);
                    // Example: day limit 100, today used 80, money1 15 and round-off 6 give 101 >
                    // 100, so the round-off is rejected; the message shows the round-off rounded
                    // to two decimals.
                    if ((user.DayMaxDiscountAmount) < (roundOffAmount) + (money2) + money1)
                    {
                        return new StringBuilder()
                            .Append($"订单金额存在小数，数值过大抹零失败！")
                            .Append($"<br />没抹零之前，您今日已折扣金额为：{(money2) + money1}元")
                            .Append($"<br />本次可抹零为：{Math.Round((roundOffAmount), 2)}元，超过您当前权限每日可折扣的金额：{user.DayMaxDiscountAmount} 元")
                             .Append($"<br />建议去掉订单中的小数金额再行操作."
                              ).ToStr();
                    }
                }
                if (user.MonthMaxDiscountAmount > 0)
                {
                    decimal money2 = (new OrderBusiness()).GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Normal);
                    // The monthly limit is tested the same way, using the month's used amount.
                    if ((user.MonthMaxDiscountAmount) < (roundOffAmount) + (money2) + money1)
                    {
                        return new StringBuilder()
                            .Append($"订单金额存在小数，数值过大抹零失败！")
                            .Append($"<br />没抹零之前，您本月已折扣金额为：{(money2) + money1}元")
                            .Append($"<br />本次可抹零为：{Math.Round((roundOffAmount), 2)}元，超过您当前权限每月可折扣的金额：{user.MonthMaxDiscountAmount} 元")
                            .Append($"<br />建议去掉订单中的小数金额再行操作."
                              ).ToStr();
                    }
                }
            }
            // Empty means the round-off is within limits; this method only checks and does not
            // apply the amount.
            return String.Empty;
        }

        #endregion
    }
}
