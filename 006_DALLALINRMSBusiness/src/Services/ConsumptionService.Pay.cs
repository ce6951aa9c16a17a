/*
 * Handles three bill tasks: polling a barcode payment, printing a bill's barcode ticket and
 * recharge-consumption ticket, and paging finished bills. The payment poll turns any exception
 * into a NetError or Error result instead of throwing. Each print method clones the bill logic,
 * queues the barcode ticket, then the recharge ticket, and saves the print records last. One print
 * overload loads the bill by id and catches errors; the other takes ready logic and an optional
 * database client and lets errors propagate.
 */
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using static Newtonsoft.Json.Formatting;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Picks the barcode pay service from the payment account type, the requesting terminal's
        /// device id and the main order's floor, then loop-queries by pay number, so
        /// _orderLogic.MainOrder and ServiceContext.Current must be set first.
        /// </summary>
        private async Task<OnlinePayResult> GetRemotePayLoopResult(PosConsumptionPayInfo payInfo)
        {
            try
            {
                var result = await BarcodePayService
                    .GetForRestaurant((OnlinePaymentAccountType)payInfo.PaymentAccountType, ServiceContext.Current.RequestTerminal.DeviceId, _orderLogic.MainOrder.Order.FloorId)
                    .LoopQuery(payInfo.PayNo);
                return result;
            }
            catch (Exception ex)
            {
                // Network failures are told apart from other errors only by testing the exception
                // message, so callers can treat them differently.
                return OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message)
                    ? OnlinePayResultStatus.NetError
                    : OnlinePayResultStatus.Error, message: ex.Message);
            }
        }
    }

    public partial class ConsumptionService
    {
        /// <summary>
        /// 打印订单条码小票
        /// </summary>
        /// <param name="consumptionId">账单</param>
        /// <param name="isRepair">是否补打</param>
        private static async Task<bool> PrintConsumptionBarCodeTickets(
            long consumptionId,
            bool isRepair)
        {
            try
            {
                var printService = new PrintService
                {
                    OpertionOn = DateTime.Now
                };

                // Rebuilds the bill logic from storage, so the ticket reflects the saved bill
                // rather than any in-memory state.
                var logic = await CreateConsumptionLogicByConsumptionId(consumptionId);

                // Both parts are deep clones, so the item swap below cannot alter the loaded
                // logic.
                var model = new PrintOrderModel
                {
                    OrderModel = logic.MainOrder.DeepClone(),
                    Logic = logic.DeepClone()
                };
                // The order's own items are replaced by the logic's items, so the ticket lists
                // every item the bill logic holds, not only the main order's.
                model.OrderModel.OrderItems.Clear();
                model.OrderModel.OrderItems.AddRange(model.Logic.OrderItems);
                await printService.AddTicketPrintTask(model, PrintTicketType.BarCode, isRepair,
                    printTemplateType: 0);
                await printService.PrintRechargeConsumption(logic.DeepClone(), isRepair);
                // Print records are written in one batch after both tickets are queued.
                await printService.BatchSaveRecord();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading or printing is logged and reported as false instead of
                // thrown.
                LogUtil.Error("打印结账单错误", ex);
                return false;
            }
        }
    }

    public partial class ConsumptionService
    {
        /// <summary>
        /// 打印订单条码小票
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        private static async Task PrintConsumptionBarCodeTickets(
            ConsumptionLogic logic,
            SqlSugarClient? db)
        {
            // Unlike the id-based overload, this one has no try/catch and always prints as not a
            // reprint.
            var printService = new PrintService
            {
                OpertionOn = DateTime.Now
            };

            var model = new PrintOrderModel
            {
                OrderModel = logic.MainOrder.DeepClone(),
                Logic = logic.DeepClone()
            };
            model.OrderModel.OrderItems.Clear();
            model.OrderModel.OrderItems.AddRange(model.Logic.OrderItems);
            // Passing db lets the print task and the records below use the caller's database
            // client.
            await printService.AddTicketPrintTask(model, PrintTicketType.BarCode, false, db: db,
                printTemplateType: 0);
            await printService.PrintRechargeConsumption(logic.DeepClone(), false);
            await printService.BatchSaveRecord(db);
        }
    }

    partial class ConsumptionService
    {
        /// <summary>
        /// 分页查询已完成的消费记录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static async Task<PageData<ConsumeListResponse>> QueryConsumePageListAsync(QueryConsumePageListVModel request)
        {
            // Receives the total row count from ToPageListAsync, separate from the single page
            // returned.
            var countRefAsync = new RefAsync<int>();
            // Member and time filters apply only when a positive id or a non-default time is
            // given; the status filters always apply, and rows come highest bill id first.
            var list = await new OrderBusiness().GetDb().Queryable<PosConsumptionInfo>()
                .WhereIF(request.MemberId > 0, m => m.MemberId == request.MemberId)
                .WhereIF(request.BeginTime > DateTime.MinValue, m => m.BeginTime >= request.BeginTime)
                .WhereIF(request.EndTime > DateTime.MinValue, m => m.EndTime <= request.EndTime)
                .Where(m => m.StatusCode == 1 && m.ConsumptionStatus == 99)
                .Select(m => new ConsumeListResponse
                {
                    CardNo = m.CardNo,
                    ConsumptionNumber = m.SerialNumber,
                    MemberMobile = m.MemberMobile,
                    MemberName = m.MemberName,
                    MainOrderId = m.MainOrderId,
                    ConsumptionId = m.Id,
                    OrderIds = m.OrderIds,
                    OrderNum = m.OrderNum,
                    PaidIncomeAmount = m.PaidIncomeAmount,
                    SerialNumber = m.SerialNumber,
                    EndTime = m.EndTime
                })
                .OrderByDescending(x => x.ConsumptionId)
                .ToPageListAsync(request.PageNum, request.PageSize, countRefAsync);
            // Page index and size are echoed from the request; only the items and total count come
            // from the query.
            return new PageData<ConsumeListResponse>()
            {
                Items = list,
                PageIndex = request.PageNum,
                PageSize = request.PageSize,
                TotalCount = countRefAsync.Value
            };
        }
    }
}
