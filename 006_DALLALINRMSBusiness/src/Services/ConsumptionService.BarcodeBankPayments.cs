/*
 * Records payments against a consumption for barcode, bank card and custom payment patterns, and
 * maps a stored payment with its refunds to a view model. For a barcode payment, the payment
 * record is inserted before the barcode channel is called, and any call outcome is turned into a
 * result instead of an exception. Bank card and custom payments cap the paid amount at the
 * outstanding obligation, work out change, add the payment and write an order operation log.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 扫码支付：生成支付记录并调用支付通道
    /// </summary>
    private async Task<(PosConsumptionPayInfo PayInfo, OnlinePayResult PayResult)> CreateBarcodePayment(
        BarcodePayParamVModel param,
        ConsumptionLogic logic,
        SqlSugarClient db
    )
    {
        decimal amount = param.Amount;
        // Unless IgnoreObligationCheck is set, the payment is refused when nothing is outstanding,
        // that is when TotalObligationAmount is zero or below.
        if (!param.IgnoreObligationCheck && logic.TotalObligationAmount <= 0)
        {
            throw new MessageException("待收金额不能小于0");
        }
        if (amount <= 0)
        {
            throw new MessageException("支付金额必需大于0");
        }
        // A null here means no default scan payment pattern is available, so the payment is
        // refused before anything is built.
        var pay = DataCache.Instance.GetDefaultScanPayment();
        if (pay == null)
        {
            throw new MessageException("不支持支付方式");
        }
        var barCode = param.BarCode;
        // If the service lookup below fails, nothing has been stored yet, because the insert comes
        // after it.
        var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, param.BarcodeType);
        var payService = BarcodePayService.GetForRestaurant(
            param.BarcodeType,
            ServiceContext.Current.RequestTerminal.DeviceId,
            logic.MainOrder.Order.FloorId
        );
        if (payService == null)
        {
            throw new MessageException("未配置支付信息");
        }
        payInfo.PayBarcode = param.BarCode;
        payInfo.PayStatus = 6;
        payInfo.PayAccount = payService.JHFMerchantCode;
        payInfo.PayAccountMd5 = payService.JHFMerchantCodeMd5;
        // Only an explicit false gives 0; both null and true mark the payment as a deposit.
        payInfo.IsForDeposit = param.IsForPreparePay != false ? 1 : 0;
        // The record is stored before the channel call, so its PayNo, sent as SerialNum, is
        // already saved even if the call throws or returns nothing.
        new OrderBusiness(db).Create<PosConsumptionPayInfo>(payInfo);
        // Self-service orders go through PrepareOrderForPay before the channel is charged.
        if (logic.Consumption.OrderProperty == OrderPropertyType.SelfOrder)
        {
            await PrepareOrderForPay(logic, db);
        }
        // Money and PayAmount both come from payInfo.PaidAmount, not directly from param.Amount,
        // and the charge expires 30 minutes after now.
        var payModel = new BarCodePayModel()
        {
            BarCode = barCode,
            ExpireTime = RMSDateTime.Now.AddMinutes(30),
            GoosNum = 1,
            Money = payInfo.PaidAmount,
            PayAmount = payInfo.PaidAmount,
            OperatorId = ServiceContext.Current.User.StaffId.ToString(),
            SellerId = string.Empty,
            SerialNum = payInfo.PayNo,
            StoreId = ServiceContext.Current.Shop.ShopCode,
            TerminalId = ServiceContext.Current.RequestTerminal.DeviceId.ToString(),
        };
        OnlinePayResult payResult;
        try
        {
            payResult = await payService.BarCodePay(payModel);
        }
        catch (Exception ex)
        {
            // An exception whose message counts as a network error gives an Unknown result; any
            // other exception gives Failed, keeping the exception message.
            if (CommonUtil.IsNetError(ex.Message))
            {
                payResult = OnlinePayResult.Get(OnlinePayResultStatus.Unknown, "", ex.Message, "", 0);
            }
            else
            {
                payResult = OnlinePayResult.Get(OnlinePayResultStatus.Failed, "", ex.Message, "", 0);
            }
        }
        // A null result from the channel is also reported as Unknown, so the caller always gets a
        // result object.
        if (payResult == null)
        {
            payResult = OnlinePayResult.Get(OnlinePayResultStatus.Unknown, "", "无法获取支付结果", "", 0);
        }
        return (payInfo, payResult);
    }

    private static ConsumptionPayVModel ToConsumptionPayVModel(
        PosConsumptionPayInfo pay,
        List<PosConsumptionPayRefundInfo> payRefunds
    )
    {
        var model = new ConsumptionPayVModel()
        {
            Pay = ObjectCopyUtil.CopyFrom<PosConsumptionPayInfo, ConsumptionPayData>(pay),
        };
        // Only refunds whose PaymentId matches this payment's Id are attached, so the list is
        // empty when the payment has none.
        model.Refunds =
            payRefunds
                .Where(it => it.PaymentId == pay.Id)
                .Select(it => ObjectCopyUtil.CopyFrom<PosConsumptionPayRefundInfo, ConsumptionPayRefundData>(it))
                ?.ToList()
            ?? new List<ConsumptionPayRefundData>();
        return model;
    }

    /// <summary>
    /// 银行卡支付
    /// </summary>
    private async Task SaveBankPayment(
        BiPaymentPatternInfo pay,
        BankPayParamVModel param,
        ConsumptionLogic logic,
        SqlSugarClient db
    )
    {
        var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, OnlinePaymentAccountType.BankCard);
        payInfo.PaidPromoAmount = 0;
        // The paid amount is capped at what is still owed; for example, an obligation of 80 with
        // an amount of 100 gives a PaidAmount and PaidIncomeAmount of 80.
        payInfo.PaidAmount = payInfo.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
        // Change is whatever TotalPaidAmount exceeds PaidAmount by; for example, if
        // TotalPaidAmount is 100 and PaidAmount is 80, ChangeAmount is 20, and otherwise it is 0.
        payInfo.ChangeAmount =
            payInfo.TotalPaidAmount > payInfo.PaidAmount ? payInfo.TotalPaidAmount - payInfo.PaidAmount : 0;
        payInfo.IsForDeposit = param.IsForPreparePay != false ? 1 : 0;
        // The operation is logged only after AddPayment completes, recording the sub-name and the
        // capped amount.
        await AddPayment(logic, payInfo, db);
        await SaveOrderOperationLogByConsumption(
            db,
            LogOperationType.ConsumptionPay,
            logic,
            $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}",
            true
        );
    }

    /// <summary>
    /// 自定义支付方式
    /// </summary>
    private async Task SaveCustomPayment(
        BiPaymentPatternInfo pay,
        CustomPayParamVModel param,
        ConsumptionLogic logic,
        SqlSugarClient db
    )
    {
        var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, OnlinePaymentAccountType.None);
        // The None account type passed to CreatePaymentInfo is then replaced by the pattern's own
        // id, so each custom pattern is stored under its own type.
        payInfo.PaymentAccountType = pay.PaymentPatternId;
        payInfo.PaidPromoAmount = 0;
        payInfo.PaidAmount = payInfo.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
        payInfo.ChangeAmount =
            payInfo.TotalPaidAmount > payInfo.PaidAmount ? payInfo.TotalPaidAmount - payInfo.PaidAmount : 0;
        payInfo.IsForDeposit = param.IsForPreparePay != false ? 1 : 0;
        await AddPayment(logic, payInfo, db);
        await SaveOrderOperationLogByConsumption(
            db,
            LogOperationType.ConsumptionPay,
            logic,
            $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}",
            true
        );
    }
}
