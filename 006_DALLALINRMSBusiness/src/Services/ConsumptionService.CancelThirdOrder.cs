/*
 * Voids the POS order linked to a third-party takeout order inside one database context. It
 * rewrites the cancel reason stored in the takeout order's JSON, then zeroes the status of
 * payments, fees and promotions. It then recalculates and saves the items, bill and orders, queues
 * bill and return tickets, logs the operation, triggers sync and commits. Two private helpers bump
 * data_version on settled or no-dish consumptions before saving. A lookup reloads a payment and
 * cancels it while it is still pending.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrintTicketWhere = DALLALIN.RMS.Business.Base.Request.PrintTicketWhere;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 作废第三方平台状态的订单
        /// </summary>
        /// <param name="order"></param>
        /// <param name="dbTran"></param>
        public static async Task CancelThirdOrder(TpThirdTakeoutOrderInfo order, SqlSugarClient dbTran)
        {
            // Runs before any read of ServiceContext.Current.User below.
            BaseService.BuildServieContext();

            //作废APP关联的系统订单
            if (order.PosOrderId <= 0) throw new MessageException("外卖订单对应的系统订单不存在,无法作废系统订单");

            #region APP第三方外卖订单：商家拒单|作废原因
            // （方案1）已经通过第三方平台客户端拒单，原因不丰富，需要仅仅补充完整作废外卖订单的原因
            //（方案2）已通过一体机拒单，客户端还有商家拒单菜单，但是需要不作处理
            ThirdTakeoutOrderInfoModel takeoutOrderInfoModel = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(order.OrderInfoJson);
            OrderPayBusiness ctrl = new OrderPayBusiness(dbTran);
            var db = ctrl.GetDb();

            CancelOrderParamVModel param = new CancelOrderParamVModel { 
                OperatorId = ServiceContext.Current.User.StaffId,
                OperatorName = ServiceContext.Current.User.LoginName,
            };
            // The existing reason is read before the next statement replaces CancelInfo, so a
            // reason supplied by the platform is kept for the void; the fallback applies when the
            // JSON has no CancelInfo or no reason.
            param.ReasonName = takeoutOrderInfoModel?.CancelInfo?.Reason ?? "商家拒单";

            //变更订单作废原因
            takeoutOrderInfoModel.CancelInfo = new ThirdTakeoutOrderInfoModel.CancelInfoModel()
            {
                Operator = ServiceContext.Current.User.LoginName,
                OperateTime = DateTime.Now,
                Reason = "商家拒单"   //（注：供前端显示）
            };
            // Only the in-memory order object changes here; this method does not write
            // OrderInfoJson to the database.
            order.OrderInfoJson = JsonConvert.SerializeObject(takeoutOrderInfoModel);
            #endregion

            // A transaction is begun only when none is open on db. If the method returns early or
            // throws before Commit, disposal ends the context without committing.
            using var catchTanks = db.CreateContext(db.Ado.IsNoTran());
            var consumptionLogic = await GetConsumptionLogic(order.PosOrderId, db);

            // A takeout that is already settled is left untouched.
            if (consumptionLogic.Consumption.ConsumptionStatus >= DiningOrderStatus.已结账)
            {
                //外卖已经完成结账
                return;
            }

            //正常作废订单
            foreach (var item in consumptionLogic.Pays)
            {
                // Each payment row is written with status_code 0. The list is cleared afterwards
                // so that the recalculation below counts no payments.
                item.Pay.StatusCode = 0;
                var dalPay = ObjectCopyUtil.CopyFrom<ConsumptionPayData, PosConsumptionPayInfo>(item.Pay);
                ctrl.Update(dalPay);
            }
            consumptionLogic.Pays.Clear();

            // Fees are deep-cloned first, so the rows zeroed below are the ones present before
            // CancelOrder runs.
            var fees = ObjectCopyUtil.DeepCloneByEmit(consumptionLogic.OrderFees);
            //作废账单明细
            consumptionLogic.CancelOrder(param);
            //作废费用明细
            foreach (var item in fees)
            {
                var dal = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(item);
                dal.StatusCode = 0;
                ctrl.Update(dal);
            }
            //作废促销
            consumptionLogic.ConsumptionPromos.Clear();
            // Promotions are cleared both in memory and in pos_consumption_promo, keyed by the
            // consumption id.
            ctrl.AdoExecuteNone($"UPDATE pos_consumption_promo SET status_code=0 WHERE consumption_id={consumptionLogic.Consumption.Id}");

            //处理账单
            consumptionLogic.CalcConsumptionAmount(false);
            var dalItems = consumptionLogic.OrderItems.Select(item => item.DeepClone<PosOrderDishInfo>()).ToList();
            ctrl.Update(dalItems);

            var dalConsump = ConvertToConsumption(consumptionLogic);
            var dalOrders = ConvertToOrders(consumptionLogic);
            ctrl.Update(dalConsump);
            ctrl.Update(dalOrders);

            //打印撤销订单厨打
            PrintService printService = new PrintService();
            // The void time is the server clock at the moment of printing.
            printService.OpertionOn = DateTime.Now;  //作废（操作）时间取值（服务器）系统时间
            var printModel = consumptionLogic.MainOrder.DeepClone();
            // Dishes already marked 已出品 are left out of the return tickets; the list is taken
            // before the bill ticket is queued.
            var notHandDishes = printModel.OrderItems.Where(item => item.PrintKitStatus != PrintKitStatus.已出品).ToList();
            var printOrderModel = new PrintOrderModel
            {
                OrderModel = printModel,
                Logic = consumptionLogic.DeepClone(),
            };
            // The bill ticket uses the full item list of the cloned order.
            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.订单结账小票, false, string.Empty, db, 0L, 0, false);

            // PrintKitBill is not set in this method, so the return tickets depend on that
            // property's initial value.
            if (param.PrintKitBill && notHandDishes.Any())
            {
                // printOrderModel.OrderModel refers to printModel, so emptying and refilling its
                // items makes the three return tickets list only the unserved dishes.
                printModel.OrderItems.Clear();
                printModel.OrderItems.AddRange(notHandDishes);
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.退菜小票, false, "【退】", db, 0L, 0, false);

                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.商品退菜厨打, false, "【退】", db, 0L, 0, false);

                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.商品退菜厨打2, false, "【退】", db, 0L, 0, false);
            }
            // Print records are saved through db, so they belong to the same transaction.
            await printService.BatchSaveRecord(db);

            //事务前记录日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.订单作废, consumptionLogic, "", true);
            //外卖订单可以做分平台的[同步订单]

            await TriggerConsumptionSync(dalConsump.Id, db);

            catchTanks.Commit();
            // The upload notification is sent only after the commit.
            SendUploadConsumptionNotify();
        }

        /// <summary>
        /// Does nothing unless the consumption is settled or is 无点餐单. Otherwise it increments
        /// data_version in the database and copies the new value into the copy, for example 4
        /// becomes 5, before saving.
        /// </summary>
        private async static Task SaveConsumption(ConsumptionData consumption, SqlSugarClient db)
        {
            if (consumption.ConsumptionStatus >= DiningOrderStatus.已结账 ||
                consumption.OrderProperty == OrderPropertyType.无点餐单)
            {
                // TryAdd leaves an existing flag unchanged.
                db.Context.TempItems.TryAdd("CONSUMPTION_SYNC_FLAG", true);
                var consumptionInfo = ObjectCopyUtil.CopyFrom<ConsumptionData, PosConsumptionInfo>(consumption);
                db.Ado.ExecuteCommand($"UPDATE pos_consumption SET data_version=data_version+1 WHERE id={consumption.Id}");
                consumptionInfo.DataVersion = TryConvertUtil.ToInt(db.Ado.GetScalar($"SELECT data_version FROM pos_consumption WHERE id={consumption.Id}"));

                await SaveConsumption(consumptionInfo, db);
            }
        }
        /// <summary>
        /// Same rule as the helper above, but it works on the database model directly, so the enums
        /// are compared as ints.
        /// </summary>
        private async static Task SaveConsumptionInfo(PosConsumptionInfo consumption, SqlSugarClient db)
        {
            if (consumption.ConsumptionStatus >= (int)DiningOrderStatus.已结账 ||
                consumption.OrderProperty == (int)OrderPropertyType.无点餐单)
            {
                db.Context.TempItems.TryAdd("CONSUMPTION_SYNC_FLAG", true);
                db.Ado.ExecuteCommand($"UPDATE pos_consumption SET data_version=data_version+1 WHERE id={consumption.Id}");
                consumption.DataVersion = TryConvertUtil.ToInt(db.Ado.GetScalar($"SELECT data_version FROM pos_consumption WHERE id={consumption.Id}"));

                await SaveConsumption(consumption, db);
            }
        }

        /// <summary>
        /// The reloaded row is returned, or null when no payment has that id. PayCancelAsync runs
        /// only while its status is 支付中, 验密 or 验证码, with a ClientCancel result carrying the
        /// third-party trade number.
        /// </summary>
        public async Task<PosConsumptionPayInfo> GetOnlinePayResult(CancellationSourceWithReason cancelToken, ConsumptionPayData payData)
        {
            var onlinePayResult = OnlinePayResult.Get(OnlinePayResultStatus.ClientCancel, payData.ThirdTradeNo);
            var payInfo = await new OrderBusiness().GetByIdAsync<PosConsumptionPayInfo>(payData.Id);
            if (payInfo != null && (payInfo.PayStatus == (int)PayStatus.支付中 ||
                payInfo.PayStatus == (int)PayStatus.验密 || payInfo.PayStatus == (int)PayStatus.验证码))
            {
                await PayCancelAsync(cancelToken, payInfo, onlinePayResult);
            }

            return payInfo;
        }
    }

}
