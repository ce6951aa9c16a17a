/*
 * Moves a deposit from one consumption (table) to another through the remote deposit service. If
 * the move call fails without a definite rejection, it queries the deposit's current owner and
 * applies local changes only when the deposit now belongs to the target. The same file reprints
 * bills for split orders and resets a consumption's coupons. The deposit move needs the target's
 * consumption service to be loaded first, because its consumption id and serial number go into the
 * move request.
 */
using Flurl.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.Business.Apis;

using DallalinOrderModel = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.OrderModel;
using DallalinAccount = DALLALIN.RMS.Models.Entitys.Account;

using SqlSugar;
using System.Collections.Concurrent;


namespace DALLALIN.RMS.Business.Services;


public partial class ConsumptionService
{
    /// <summary>
    /// 订金换桌
    /// </summary>
    private async Task DepositChangeConsumption(ConsumptionLogic logic, ChangeOrderModel param, SqlSugarClient db, string errMsg)
    {
        // A deposit cannot be moved to the table it already belongs to.
        if (param.AimOrderId == logic.MainOrder.Order.Id)
        {
            throw new MessageException("目标桌台不能为自身");
        }
        // The deposit must be one of this consumption's loaded deposits, matched by its local
        // record id, not by the remote deposit id.
        var deposit = logic.ConsumptionDeposits.FirstOrDefault(id => id.Id == param.DepositOrderId) ?? throw new MessageException("找不到订金/押金数据");
        //初始化点单 - 目标桌台
        var targetService = await CreateConsumptionServiceFromShopCartByOrderId(param.AimOrderId, db);
        var targetLogic = targetService.OrderLogic;
        // The target service is built from the given order id. If that order does not come back as
        // the loaded main order, the target is rejected.
        if (targetLogic.MainOrder.Order.Id != param.AimOrderId)
        {
            throw new MessageException("目标桌台类型错误");
        }
        //将订金转移至目标桌台
        DepositApi depositApi = new DepositApi();
        DepositOrderResponseModel depositOrderResponse = null;
        var isSuccess = false;
        try
        {
            depositOrderResponse = await depositApi.DepositChangeConsumption(new DepositChangeConsumptionParamModel
            {
                OriginConsumptionId = logic.Consumption.Id,
                OriginConsumptionSerialNumber = logic.Consumption.SerialNumber,
                DepositOrderId = deposit.DepositId,
                DepositSerial = deposit.DepositSerial,
                AimConsumptionId = targetLogic.Consumption.Id,
                AimConsumptionSerialNumber = targetLogic.Consumption.SerialNumber
            });
            isSuccess = true;
        }
        catch (Exception ex)
        {
            // Other failures are logged and swallowed. `isSuccess` stays false, so the outcome of
            // the remote move is unknown at this point.
            LogUtil.Error("撤销订金失败！", ex);
            // A MessageException is a definite rejection from the deposit service, so it goes to
            // the caller and the query-and-retry step below is skipped.
            if (ex is MessageException) throw;
        }
        // The remote state is queried only when the move threw and the caller passed no error
        // message. A successful move skips this step.
        if (!isSuccess && depositOrderResponse == null && string.IsNullOrWhiteSpace(errMsg))
        {
            // This counts failed queries. A failure is retried only while the count is 10 or less.
            // That allows 11 attempts at most, with 300 ms between them, before giving up with
            // `depositOrderResponse` still null.
            int result = 0;
            do
            {
                try
                {
                    depositOrderResponse = await depositApi.QueryDeposit(param.DepositOrderId);
                    // The query succeeded, so any error message kept from an earlier failed
                    // attempt is cleared.
                    errMsg = string.Empty;
                    break;
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    if (ex is MessageException)
                    {
                        throw;
                    }
                    if (++result > 10)
                    {
                        LogUtil.Error("订金换桌失败！", ex);
                        break;
                    }
                    await Task.Delay(300);
                }
            } while (true);
        }
        // Local data changes only when the deposit's remote owner is now the target consumption.
        // If the query shows the deposit still on the origin, or nothing was learned, the method
        // returns without changes.
        if (depositOrderResponse != null && depositOrderResponse.ConsumptionId == targetLogic.Consumption.Id)
        {
            await targetService.RefreshStandShopCart(targetLogic.Consumption.Id, db, targetLogic);

            // The deposit copy is updated with the owner reported by the service, and the database
            // update below writes only these two columns.
            deposit.ConsumptionId = depositOrderResponse.ConsumptionId;
            deposit.ConsumptionSerialNumber = depositOrderResponse.ConsumptionNumber;
            // The deposit entry is dropped from both in-memory deposit lists by local id.
            targetLogic.ConsumptionDeposits.RemoveAll(id => id.Id == deposit.Id);
            logic.ConsumptionDeposits.RemoveAll(id => id.Id == deposit.Id);
            // 保存消费开单的变更数据
            OrderBusiness orderDal = new OrderBusiness(db);
            // 只更改订单下的订金所属订单，不修改订金的金额
            await orderDal.UpdateAsync(new PosConsumptionDepositInfo
            {
                Id = deposit.Id,
                ConsumptionId = deposit.ConsumptionId,
                ConsumptionSerialNumber = deposit.ConsumptionSerialNumber,
            }, nameof(PosConsumptionDepositInfo.ConsumptionId), nameof(PosConsumptionDepositInfo.ConsumptionSerialNumber))
            .ConfigureAwait(false);
            await RefreshStandShopCart(targetLogic.Consumption.Id, db, targetLogic);

            await SettleCalculateToRecalculationItem(logic, _orderLogic, db);
            // The same move text is logged twice, once against the origin consumption and once
            // against the target, so the move appears in both histories.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SingleOrderMove, logic, $"{logic.MainOrder.Order.TableName}(订金:{deposit.OriginAmount}) 移至{targetLogic.MainOrder.Order.TableName}"
                , true);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SingleOrderMove, targetLogic, $"{logic.MainOrder.Order.TableName}(订金:{deposit.OriginAmount}) 移至{targetLogic.MainOrder.Order.TableName}"
                , true);
        }
    }

    /// <summary>
    /// 打印数据
    /// 订单分单后重置优惠券
    /// </summary>
    /// <param name="itemKeys"></param>
    /// <param name="logic"></param>
    /// <param name="db"></param>
    /// <param name="printTotalBill"></param>
    /// <param name="printSingleBill"></param>
    private async Task PrintDataAfterSplitOrderResetCoupon(List<string> itemKeys, ConsumptionLogic logic, SqlSugarClient db, bool printTotalBill, bool printSingleBill)
    {
        //必须深拷贝
        PrintService printService = new PrintService { OpertionOn = DateTime.Now };
        // Each order of the consumption is handled on its own, so one order can add up to three
        // print tasks.
        foreach (var item in logic.Orders)
        {
            // Each order is deep-cloned so that replacing its items below does not change the live
            // order inside `logic`.
            var orderModel = item.DeepClone();
            var orderItems = await GetPrintOrderItems(itemKeys, orderModel);

            //没有需要打印的明细，或者不打印单据，则跳过
            if (orderItems.IsNullOrEmpty() || (!printTotalBill && !printSingleBill))
            {
                continue;
            }

            // The clone keeps only the items returned for the given keys.
            orderModel.OrderItems?.Clear();
            orderModel.OrderItems.AddRange(orderItems);

            PrintOrderModel printOrderModel = new PrintOrderModel();
            printOrderModel.OrderModel = orderModel;
            // The print model gets its own copy of the logic, separate from the live state.
            printOrderModel.Logic = logic.DeepClone();

            if (printTotalBill)
            {
                await printService.AddTicketPrintTask<PrintOrderModel>(printOrderModel,
                    PrintTicketType.TotalAccount, true, "补打", db);
                await SaveOrderOperationLogByConsumption(db, LogOperationType.PrintOrder, logic, "总单", true);
            }

            if (printSingleBill)
            {
                await printService.AddTicketPrintTask<PrintOrderModel>(printOrderModel,
                    PrintTicketType.SubAccount, true, "补打", db);
                // The single-bill option also queues a dish ticket, with the flag set to false and
                // no reprint label.
                await printService.AddTicketPrintTask<PrintOrderModel>(printOrderModel, PrintTicketType.SubDish,
                    false, db: db);

                await SaveOrderOperationLogByConsumption(db, LogOperationType.PrintOrder, logic, "分单", true);
            }
        }

        // The print records for all queued tasks are saved in one batch after the loop.
        await printService.BatchSaveRecord(db);
    }

    /// <summary>
    /// The coupons are cast to the base promo type and passed to the logic's reset. The method
    /// awaits nothing of its own, so it completes synchronously.
    /// </summary>
    private async Task ResetCouponAndResult(List<BaseCouponVModel> coupons, ConsumptionLogic logic, SqlSugarClient db)
    {
        logic.ResetCoupons(coupons.Select(id => (PromoBaseVModel)id).ToList());
        await Task.CompletedTask;
    }
}
