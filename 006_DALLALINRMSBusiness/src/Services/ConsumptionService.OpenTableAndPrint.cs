/*
 * Opens tables and queues kitchen, pre-bill and deposit tickets for a consumption. Most public
 * methods give ExecuteAmountLogic a lambda that receives a ConsumptionLogic and a SqlSugar client
 * and calls SaveDataAsync; some also pass true. PrintPrepayOrderAsync and ReceivedOrderAsync
 * instead take the logic and client from the caller. They change counters on the in-memory models
 * and write only named columns through OrderBusiness. They then build a PrintOrderModel from deep
 * clones and queue a ticket with PrintService on the same client.
 */
using System.Linq;
using SqlSugar;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Business.Services.Print;


namespace DALLALIN.RMS.Business.Services;


public partial class ConsumptionService
{


    public async Task OpenTheTableManulaAsync(ManualPresentParamVModel param)
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await logic.SaveDataAsync();
        });

    }

    public async Task OpenTheTableAsync(OrderPreSettleParam param)
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {

            await logic.SaveDataAsync();
        }, true);

    }

    /// <summary>
    /// 打印厨房出品单
    /// </summary>
    public async Task PrintItemKitNoticeAsync(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams.PrintItemKitNoticeParamVModel param)
    {
        // Keeps the Ids of selected items only; if none are selected the list is empty.
        var ids = param.Items.Where(x => x.IsSelected).Select(x => x.Id).ToList();
        await ExecuteAmountLogic(async (logic, db) =>
        {

            await logic.SaveDataAsync();
        }, true);

    }



    public async Task PrintOrderKitNoticeAsync(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams.PrintOrderKitNoticeParamVModel param)
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await logic.SaveDataAsync();
        }, true);

    }

    public async Task DoKitNoticeAsync()
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await logic.SaveDataAsync();
        }, true);

    }


    public async Task PrintPrepayOrderAsync(SqlSugarClient db, ConsumptionLogic logic)
    {
        var orm = new OrderBusiness(db);
        // Counters are raised before ConvertToConsumption runs, so the entity it builds sees the
        // new values.
        logic.Consumption.PreBillCount++;
        logic.Consumption.PreBillPrintCount++;
        logic.Consumption.LastPreBillTime = DateTime.Now;
        var consumption = ConvertToConsumption(logic);
        // Each order is marked PreBill and has its own counters raised, again before
        // ConvertToOrders.
        foreach (var order in logic.Orders)
        {
            order.Order.PreBillCount++;
            order.Order.PreBillPrintCount++;
            order.Order.LastPreBillTime = DateTime.Now;
            order.Order.OrderStatus = DiningOrderStatus.PreBill;
        }

        var orders = ConvertToOrders(logic);
        // Only the listed columns are written. LastPreBillStaffId and LastPreBillStaff are not set
        // here, so they go out with whatever the models already hold.
        await orm.UpdateAsync(consumption, ["PreBillCount", "PreBillPrintCount", "LastPreBillStaffId", "LastPreBillStaff", "LastPreBillTime", "ConsumptionStatus"])
            .ConfigureAwait(false);
        await orm.UpdateAsync(orders, ["PreBillCount", "PreBillPrintCount", "LastPreBillStaffId", "LastPreBillStaff", "LastPreBillTime", "OrderStatus"])
            .ConfigureAwait(false);

        // 创建打印任务
        var print = new PrintService()
        {
            OpertionOn = DateTime.Now
        };
        // The print job gets deep clones, so clearing the items below does not touch the live
        // logic.MainOrder.
        var printParams = new DALLALIN.RMS.BusinessLogicCommon.PrintOrderModel()
        {
            OrderModel = logic.MainOrder.DeepClone(),
            Logic = logic.DeepClone(),
        };
        // Replaces the order's item list with the logic's OrderItems. For example, a main order
        // holding 2 items while the logic holds 5 prints all 5.
        printParams.OrderModel.OrderItems.Clear();
        printParams.OrderModel.OrderItems.AddRange(printParams.Logic.OrderItems);

        // Queues a BillingPrepay ticket on the same db; BatchSaveRecord then stores the queued
        // records.
        await print.AddTicketPrintTask(printParams, PrintTicketType.BillingPrepay, false, "", db);
        await print.BatchSaveRecord(db);


    }
    public async Task PrintRefundDepositOrderAsync()
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await HandleRefundDepositOrderPrintAsync(logic, db);

        }, true);
    }

    public async Task ReceivedOrderAsync(ConsumptionLogic logic, bool isAuto, SqlSugarClient db)
    {

        // Totals the deposit-type fees; a total of zero or less means there is nothing to print.
        // Manual calls throw a message, while auto calls return quietly.
        var amount = logic.OrderFees.Where(m => m.FeeType == CodeCfg.FeeTypes.deposit).Sum(x => x.Amount);
        if (amount <= 0)
        {
            if (!isAuto)
            {
                throw new MessageException("没有押金数据");
            }



            return;
        }
        // Counts received money only over payment types whose Type is 102. For example, a deposit
        // of 500 with 300 received stops here: manual calls get an error, auto calls return.
        if (logic.GetPrepareReceivedAmount(DataCache.Instance.PaymentTypes.Where(x => x.Type == 102).Select(x => x.Id).ToList()) < amount)
        {
            if (!isAuto)
            {
                throw new MessageException($"请押金收款达到押金金额{amount}后再打印");
            }

            return;
        }

        var depositFees = logic.OrderFees.Where(m => m.FeeType == CodeCfg.FeeTypes.deposit);
        var orm = new OrderBusiness(db);
        if (depositFees.IsNullOrEmpty())
        {
            return;
        }

        foreach (var item in depositFees)
        {

            // Raises each deposit fee's PrintCount in memory, then writes only that column, one
            // update per fee, from a PosOrderFeeInfo copy.
            item.PrintCount++;
            await orm.UpdateAsync(item.CopyFrom<OrderFeeData, PosOrderFeeInfo>(), ["PrintCount"])
                .ConfigureAwait(false);


        }


        var print = new PrintService();


        var printParams = new DALLALIN.RMS.BusinessLogicCommon.PrintOrderModel()
        {
            OrderModel = logic.MainOrder.DeepClone(),
            Logic = logic.DeepClone(),
        };
        // The deposit ticket carries no order items, only the cloned order and logic.
        printParams.OrderModel.OrderItems.Clear();
        await print.AddTicketPrintTask(printParams, PrintTicketType.Deposit, false, "", db);
        await print.BatchSaveRecord(db);
    }
}
