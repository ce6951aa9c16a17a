/*
 * Marks group-coupon payments as reconciled, settles takeout orders, verifies group coupons as a
 * payment, and voids or refunds the POS order behind a takeout order. Settle, cancel and refund
 * follow one pattern: build the service context, take the database from a business object wrapping
 * the caller's client, and open a unit of work whose flag comes from whether that connection has
 * no transaction open. Each then loads a ConsumptionLogic for the POS order, acts on it and
 * commits. A MessageException thrown before Commit leaves the unit of work uncommitted.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{

  /// <summary>
  /// 消费服务
  /// </summary>
  public partial class ConsumptionService
  {
    #region 团购券对账
    /// <summary>
    /// 团购券对账
    /// </summary>
    public static async Task ReconcileThirdCouponPay(string tradeNo)
    {
      var orderBusiness = new OrderBusiness();
      // Every pay record carrying this trade number is loaded, since all of them are handed on to
      // be marked.
      List<PosConsumptionPayInfo> payInfos = await orderBusiness.QueryAsync<PosConsumptionPayInfo>(t => t.TradeNo == tradeNo, 0);
      // With no pay record there is nothing to mark, so the method logs a warning and stops.
      if (payInfos.IsNullOrEmpty())
      {
        LogUtil.Warn("团购券对账错误,支付交易号=" + tradeNo + "无法找到支付方式");
        return;
      }

      // The third-party verify details are queried for this single trade number only.
      ThirdCouponReconciledResponseModel reconciled = await new ThirdCouponApi().QueryReconciledVerifyDetails(new ThirdCouponReconciledQueryRequestModel
      {
        TradeNos = new List<string> { tradeNo }
      });
      // A missing response or an empty record list ends the method silently, unlike the
      // missing-pay case above.
      if (reconciled == null || reconciled.VerifyRecords.IsNullOrEmpty())
      {
        return;
      }

      // Only the first verify record is used, paired with all the pay records found.
      await UpdateCouponReconciled(reconciled.VerifyRecords.FirstOrDefault(), payInfos);
    }
    #endregion

    #region 结账
    /// <summary>
    /// 结账
    /// </summary>
    public static async Task SettleTakeoutOrder(SqlSugarClient dbTran, long takeoutOrderId)
    {
      BaseService.BuildServieContext();
      var takeoutBusiness = new ThirdTakeoutBusiness(dbTran);
      var db = takeoutBusiness.GetDb();
      using (var uow = db.CreateContext(db.Ado.IsNoTran()))
      {
        TpThirdTakeoutOrderInfo takeoutOrder = await takeoutBusiness.GetOrderById(takeoutOrderId);
        // A missing takeout order and a POS order id of 0 both fall through to creating the POS
        // order.
        long posOrderId = takeoutOrder?.PosOrderId ?? 0;
        if (posOrderId <= 0)
        {
          LogUtil.Warn("外卖单结账，POS订单不存在，生成POS订单");
          posOrderId = await SaveThirdTakeoutOrder(takeoutOrder, db);
        }

        #region 结账校验
        ConsumptionLogic logic = await GetConsumptionLogic(posOrderId, db, null);
        // Settling relies on the enum order: Complete and every later status are refused.
        if (logic.Consumption.ConsumptionStatus >= DiningOrderStatus.Complete)
        {
          throw new MessageException("订单已完结，不能结账");
        }
        // Any nonzero outstanding amount blocks settling, whether it is owed or overpaid; for
        // example, 0.01 left unpaid throws.
        if (logic.TotalObligationAmount != 0M)
        {
          throw new MessageException("未收款完成，不能结账！");
        }
        if (logic.OrderItems.Count == 0)
        {
          throw new MessageException("没有订单商品，不能结账！");
        }
        #endregion

        ConsumptionLogic consumptionLogic = logic;
        // The same logic object is passed as both logic arguments. Without a user in the context,
        // the operator becomes 0 with an empty name.
        await SettleOrderLogic(logic, consumptionLogic, ServiceContext.Current?.User?.StaffId ?? 0, ServiceContext.Current?.User?.LoginName ?? "", db);

        uow.Commit();
      }

      // The upload notify runs only after Commit, so a settle that throws sends nothing.
      SendUploadConsumptionNotify();
      LogUtil.Info("结账成功！");
    }
    #endregion

    #region 券验
    /// <summary>
    /// 券验
    /// </summary>
    public async Task ThirdGroupCouponPay(BiPaymentPatternInfo pay, ThirdGroupCouponPayParamVModel param)
    {
      // Only the four group-coupon payment modes are accepted here.
      if (pay.PaymentPatternType != (int)PaymentMode.Meituanvoucher && pay.PaymentPatternType != (int)PaymentMode.DouyinGroupCoupon && pay.PaymentPatternType != (int)PaymentMode.KuaishouGroupCoupon && pay.PaymentPatternType != (int)PaymentMode.MeituanMedicalCoupon)
      {
        throw new MessageException("结算方法选择错误");
      }

      string errMsg = string.Empty;
      // The failure callback copies the logic's ErrMsg out, so a failed verification inside the
      // amount logic surfaces below as an exception.
      await ExecuteAmountLogic((logic, db) => ThirdGroupCouponPay(logic, db, param, pay, (ConsumptionLogic failedLogic) => errMsg = failedLogic.ErrMsg), true, null, null);

      if (!string.IsNullOrWhiteSpace(errMsg))
      {
        throw new MessageException("团购券核销失败:" + errMsg);
      }
    }
    #endregion

    #region 作废系统订单
    /// <summary>
    /// 作废外卖订单
    /// </summary>
    public static async Task CancelTakeoutOrder(TpThirdTakeoutOrderInfo order, SqlSugarClient dbTran, CancelOrderParamVModel extParam = null)
    {
      BaseService.BuildServieContext();

      if (order.PosOrderId <= 0)
      {
        throw new MessageException("外卖订单对应的系统订单不存在,无法作废系统订单");
      }

      var takeoutInfo = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(order.OrderInfoJson);
      var posOrderService = new OrderPayBusiness(dbTran);
      var db = posOrderService.GetDb();
      var takeoutOrderCoreModel = new ReturnOrderParamVModel
      {
        AuthId = 0,
        AuthName = string.Empty,
        OperatorId = ServiceContext.Current.User.StaffId,
        OperatorName = ServiceContext.Current.User.LoginName,
        PrintKitBill = true,
        ReasonId = 0,
        ReasonName = takeoutInfo?.CancelInfo?.Reason ?? ""
      };
      // Caller parameters replace every default field. The cancel info is then rewritten with the
      // caller's reason and operator, the current time and Refunded status, and it is serialized
      // back onto the order in memory.
      if (extParam != null)
      {
        takeoutOrderCoreModel = new ReturnOrderParamVModel
        {
          AuthId = extParam.AuthId,
          AuthName = extParam.AuthName,
          OperatorId = extParam.OperatorId,
          OperatorName = extParam.OperatorName,
          PrintKitBill = extParam.PrintKitBill,
          ReasonId = extParam.ReasonId,
          ReasonName = extParam.ReasonName,
        };

        takeoutInfo.CancelInfo.Reason = extParam.ReasonName;
        takeoutInfo.CancelInfo.Operator = extParam.OperatorName;
        takeoutInfo.CancelInfo.OperateTime = DateTime.Now;
        takeoutInfo.CancelInfo.TakeoutOrderStatus = ThirdTakeoutOrderStatus.Refunded;
        order.OrderInfoJson = JsonConvert.SerializeObject(takeoutInfo);
      }
      // The using declaration disposes the unit of work at method end, so the early return below
      // skips Commit.
      using var uow = db.CreateContext(db.Ado.IsNoTran());
      var logic = await GetConsumptionLogic(order.PosOrderId, db, null);
      // A status past Complete means the order was already returned, so nothing is done. A status
      // below Complete skips ReturnOrder but still commits.
      if (logic.Consumption.ConsumptionStatus > DiningOrderStatus.Complete)
      {
        return;
      }
      else if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Complete)
      {
        takeoutOrderCoreModel.ConsumptionId = logic.Consumption.Id;
        await ReturnOrder(takeoutOrderCoreModel, db);
      }
      uow.Commit();

    }
    #endregion

    #region 退单同步三方单子
    /// <summary>
    /// 退单同步三方单子
    /// </summary>
    public static async Task RefundTakeoutOrder(TpThirdTakeoutOrderInfo order, SqlSugarClient dbTran, bool isPrintRefundDish)
    {
      BaseService.BuildServieContext();

      if (order.PosOrderId <= 0)
      {
        throw new MessageException("外卖订单对应的系统订单不存在,无法作废系统订单");
      }

      var takeoutInfo = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(order.OrderInfoJson);
      var posOrderService = new OrderPayBusiness(dbTran);
      var db = posOrderService.GetDb();
      // Unlike cancelling, the reason comes from RefundInfo, kitchen printing follows the caller's
      // flag, and the order JSON is left unchanged.
      var takeoutOrderCoreModel = new ReturnOrderParamVModel
      {
        AuthId = 0,
        AuthName = string.Empty,
        OperatorId = ServiceContext.Current.User.StaffId,
        OperatorName = ServiceContext.Current.User.LoginName,
        PrintKitBill = isPrintRefundDish,
        ReasonId = 0,
        ReasonName = takeoutInfo?.RefundInfo?.Reason ?? ""
      };

      using var uow = db.CreateContext(db.Ado.IsNoTran());
      var logic = await GetConsumptionLogic(order.PosOrderId, db, null);
      // The status branching matches cancelling: only a completed order is returned.
      if (logic.Consumption.ConsumptionStatus > DiningOrderStatus.Complete)
      {
        return;
      }
      else if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Complete)
      {
        takeoutOrderCoreModel.ConsumptionId = logic.Consumption.Id;
        await ReturnOrder(takeoutOrderCoreModel, db);
      }
      uow.Commit();

    }
    #endregion
  }
}
