/*
 * Applies single edits to a consumption held in a ConsumptionLogic, covering round-off, waiters,
 * commission staff, brand number, table, people count, item transfer and deposit refunds. Each
 * method changes the in-memory logic, its main order or its orders, and most then persist through
 * SaveLogic with the shared _orderLogic and the caller's SqlSugarClient. Several return early
 * without saving when the value is unchanged, when the affected items are all still in the
 * shopping cart, or when the consumption has a blank serial number.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 手动抹零
        /// </summary>
        private async Task ApplyManualRoundoff(ConsumptionLogic logic, SqlSugarClient db, SnackCreateManualRoundoffInput param)
        {
            ValidateLogic(logic, "");
            logic.CreateManualRoundoff(param);
            // The operation log is written through the same db client before the logic is saved,
            // with the amount shown after a ￥ sign.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ManualRoundoff, logic, $"￥{param.Amount}", true);
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 修改服务员
        /// </summary>
        private async Task ApplyItemWaiter(ConsumptionLogic logic, SqlSugarClient db, List<string> uniKeys, BiStaffInfo? staff)
        {
            // All returns true for an empty OrderItems list, so a consumption with no items also
            // skips the save below.
            var allShopCart = logic.OrderItems.All(q => uniKeys.Contains(q.GroupUniFlag) && q.IsShopCart);
            foreach (var order in logic.Orders)
            {
                // A null staff clears the waiter on the matching items to id 0 and an empty name.
                order.ChangeItemWaiter(staff?.StaffId ?? 0, staff?.StaffDisplayName ?? "", uniKeys);
            }
            if (allShopCart)
            {
                return;
            }
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 购物车提成人
        /// </summary>
        private static async Task ApplyShopCartCommissStaff(ConsumptionLogic logic, SqlSugarClient db, BiStaffInfo? staff)
        {
            // Only the in-memory fields change here; the db argument is unused and nothing is
            // saved.
            logic.ShopCartCommissStaffId = staff?.StaffId ?? 0;
            logic.ShopCartCommissStaffName = staff?.StaffDisplayName ?? "";
            await Task.CompletedTask;
        }

        /// <summary>
        /// 修改牌号
        /// </summary>
        private async Task ApplyBrandNo(ConsumptionLogic logic, SqlSugarClient db, string? brandNo, SnackBrandNoType brandNoType)
        {
            // The comparison uses the raw argument, so a null brandNo against a stored empty
            // string does not return early and the order is rewritten with "".
            if (logic.MainOrder.Order.BrandNo == brandNo)
            {
                return;
            }
            logic.MainOrder.Order.BrandNo = brandNo ?? "";
            logic.MainOrder.Order.BrandNoType = brandNoType;
            logic.MainOrder.Order.SnackTakeNumber = brandNo ?? "";
            // Runs after the order fields are set and before the check below, which reads
            // logic.Consumption.
            logic.InitConsumptionData();
            // With a blank serial number the changes stay in memory and SaveLogic is not called.
            if (logic.Consumption.SerialNumber.IsNullOrWhiteSpace())
            {
                return;
            }
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 修改桌台
        /// </summary>
        private async Task ApplyTable(ConsumptionLogic logic, SqlSugarClient db, BiDiningTableInfo? table, BiFloorInfo? floor)
        {
            // A null table compares as id 0, so clearing the table on an order already without one
            // is a no-op.
            if (logic.MainOrder.Order.TableId == (table?.DiningTableId ?? 0))
            {
                return;
            }
            logic.MainOrder.Order.TableId = table?.DiningTableId ?? 0;
            logic.MainOrder.Order.TableName = table?.TableName ?? "";
            logic.MainOrder.Order.FloorId = floor?.FloorId ?? 0;
            logic.MainOrder.Order.FloorName = floor?.FloorName ?? "";
            // The take number follows the table name and is emptied when the table is cleared.
            logic.MainOrder.Order.SnackTakeNumber = table?.TableName ?? "";
            logic.InitConsumptionData();
            if (logic.Consumption.SerialNumber.IsNullOrWhiteSpace())
            {
                return;
            }
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 修改人数
        /// </summary>
        private async Task ApplyPeopleNum(ConsumptionLogic logic, SqlSugarClient db, int peopleNum)
        {
            var extra = logic.MainOrder.Order.BusinessExtraVm;
            // The changed-people flag is set and written back through RefreshExtra before the
            // equality check, so it is recorded even when the count stays the same.
            extra.SnackChangedPeopleNum = true;
            logic.MainOrder.Order.RefreshExtra(extra);
            if (logic.MainOrder.Order.PeopleNum == peopleNum)
            {
                return;
            }
            logic.MainOrder.Order.PeopleNum = peopleNum;
            logic.Consumption.PeopleNum = peopleNum;
            Service_PeopleNum(logic, peopleNum);
            if (logic.Consumption.SerialNumber.IsNullOrWhiteSpace())
            {
                return;
            }
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 转菜
        /// </summary>
        private async Task ApplyCrossItems(ConsumptionLogic logic, SqlSugarClient db, CrossItemParamVModel param)
        {
            foreach (var order in logic.Orders)
            {
                order.CrossItems(param);
            }
            await SaveLogic(logic, _orderLogic, db);
        }

        /// <summary>
        /// 退押金
        /// </summary>
        private async Task ApplyPrepareRefund(ConsumptionLogic logic, SqlSugarClient db, decimal refundAmount)
        {
            // The refund is taken greedily from the first prepare fee of each order in
            // OrderSortKey order; for 150 against fees of 100 and 80, the first gives 100 and the
            // second 50, leaving 30 on that fee.
            var remaining = refundAmount;
            foreach (var order in logic.Orders.OrderBy(OrderSortKey))
            {
                if (remaining <= 0)
                {
                    break;
                }
                var fee = order.OrderFees.FirstOrDefault(IsPrepareFee);
                if (fee != null)
                {
                    decimal amount;
                    if (remaining > fee.OriginAmount)
                    {
                        amount = fee.OriginAmount;
                    }
                    else
                    {
                        amount = remaining;
                    }
                    remaining -= amount;
                    // Holds the fee amount as it was just before this refund and is overwritten on
                    // each later refund.
                    fee.BizExtraVm.OriginPrepareAmount = fee.OriginAmount;
                    fee.BizExtraVm.PrepareRefundRecords ??= new List<PrepareRefundRecordVModel>();
                    fee.BizExtraVm.PrepareRefundRecords.Add(new PrepareRefundRecordVModel
                    {
                        RefundPrepareAmount = amount,
                        Time = RMSDateTime.Now
                    });
                    fee.RefreshBizExtra(fee.BizExtraVm);
                    fee.OriginAmount -= amount;
                    fee.ActualAmount = fee.OriginAmount;
                    // A fully refunded fee gets status code 0.
                    if (fee.OriginAmount == 0)
                    {
                        fee.StatusCode = 0;
                    }
                }
            }
            // Fees already changed above stay changed in memory, but the throw comes before
            // SaveLogic, so nothing is saved.
            if (remaining > 0)
            {
                throw new MessageException("押金金额错误,退款金额大于押金金额");
            }
            // Totals are recalculated from the reduced fees before the save.
            logic.CalcConsumptionAmount(false, false, false, false);
            await SaveLogic(logic, _orderLogic, db);
        }
    }
}
