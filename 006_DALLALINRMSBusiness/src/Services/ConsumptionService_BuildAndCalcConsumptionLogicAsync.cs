/*
 * Loads a consumption's payment and refund records, wraps each payment in a view model, then has
 * the ConsumptionLogic spread the refunds over those payments and recompute the consumption
 * amounts. A second method reprints customer receipts for every order the logic holds and saves
 * the print records in one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Both queries filter on logic.Consumption.Id, so Consumption must be set first; refunds
        /// are applied to the payments before amounts are calculated.
        /// </summary>
        private async Task BuildAndCalcConsumptionLogicAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            OrderBusiness dal = new OrderBusiness(db);

            #region 填充支付数据
            List<PosConsumptionPayInfo> payInfos = await dal.QueryAsync<PosConsumptionPayInfo>(t =>
                                                                                               t.ConsumptionId ==
                                                                                               logic.Consumption.Id);
            #endregion

            #region 填充退款数据
            var payRefunds = await dal.QueryAsync<PosConsumptionPayRefundInfo>(t =>
                                                                               t.ConsumptionId == logic.Consumption.Id);
            logic.payRefunds = payRefunds;
            #endregion

            // Every payment is marked PayMethodType 0 and IsRefund false.
            List<ConsumptionPayVModel> payVms = payInfos?.Select(pay => new ConsumptionPayVModel()
                {Pay = pay, PayId = pay.Id, PayNo = pay.PayNo, PayMethodType = 0, IsRefund = false})?.ToList();
            // A null query result becomes an empty list, so RefundPays always receives a list.
            if (payVms == null)
            {
                payVms = new List<ConsumptionPayVModel>();
            }

            logic.RefundPays(payVms); //分摊退款到支付记录

            logic.CalcConsumptionAmount();
        }

        public async Task RePrintConsumptionTicketAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            // One PrintService gives all tickets the same OpertionOn time and collects their
            // tasks, which BatchSaveRecord saves together after the loop.
            PrintService printService = new PrintService() {OpertionOn = DateTime.Now};
            foreach (OrderModel order in logic.Orders)
            {
                OrderModel newOrder = order.DeepClone();
                // Items flagged IsShopCart are dropped from the clone, so the ticket lists only
                // the other items.
                newOrder.OrderItems.RemoveAll(t => t.IsShopCart);
                PrintOrderModel printOrder = new PrintOrderModel() {OrderModel = newOrder, Logic = logic.DeepClone()};
                await printService.AddTicketPrintTask(printOrder, PrintTicketType.顾客订单小票, false, "", db);
            }

            await printService.BatchSaveRecord(db);
        }
    }
}
