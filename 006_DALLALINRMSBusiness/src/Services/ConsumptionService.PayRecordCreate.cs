/*
 * Builds and saves the records around a consumption order's payments for ConsumptionService: a
 * sync entry for the order, a payment row, a refund row, and a shopping-cart row that holds the
 * serialized order amount logic. ExecuteAmountLogic runs a caller's step against the service's
 * shared _orderLogic and the database, then an optional follow-up, inside one unit of work that
 * commits only after both finish. The payment and refund builders fill their records from the
 * request parameters, the order and the payment pattern, and stamp the current business date and
 * handover id. CreateOrUpdateShopCartIfNotExists keeps a cart row per consumption holding the
 * latest logic snapshot.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using ConsumptionLogic = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{

    /// <summary>
    /// Writes a sync record for the consumption with a fresh snowflake id, the consumption's id and
    /// data version, an empty upload result, a zero cloud id and status 1.
    /// </summary>
    private static async Task CreateConsumptionPay(SqlSugar.SqlSugarClient db, PosConsumptionInfo consumption)
    {
        var orderBusiness = new OrderBusiness(db);
        await orderBusiness.CreateAsync(new PosConsumptionSyncInfo()
        {
            Id = SnowFlakeUtil.GetId(),
            ConsumptionId = consumption.Id,
            DataVersion = consumption.DataVersion,
            UploadResult = string.Empty,
            CloudConsumptionId = 0,

            CreatedOn = DateTime.Now,
            ModifiedOn = DateTime.Now,
            StatusCode = 1
        }).ConfigureAwait(false);

    }

    /// <summary>
    /// 执行金额逻辑并保存
    /// </summary>
    /// <param name="action"></param>
    /// <param name="isTran"></param>
    /// <param name="db"></param>
    /// <param name="func"></param>
    /// <returns></returns>
    private async Task ExecuteAmountLogic(Func<ConsumptionLogic, SqlSugar.SqlSugarClient, Task> action, bool isTran,
        SqlSugar.SqlSugarClient db,
        Func<ConsumptionLogic, Task> func)
    {
        // The context is opened with db.Ado.IsNoTran(), so it begins a transaction only when db
        // has none open and otherwise runs inside the outer one. Commit is reached only when
        // action and func both complete; an exception from either skips it and the context is
        // disposed uncommitted.
        using var unitOfWork = db.CreateContext(db.Ado.IsNoTran()); // 创建事物
        await action(_orderLogic!, db);
        // func may be null, in which case only action runs before the commit; both delegates
        // receive the same _orderLogic instance, so changes made by action are visible to func.
        if (func != null) await func(this._orderLogic!);
        unitOfWork.Commit(); // 提交事物
    }



    /// <summary>
    /// 创建订单支付
    /// </summary>
    /// <param name="param"></param>
    /// <param name="consumption"></param>
    /// <param name="pay"></param>
    /// <param name="paymentAccountType"></param>
    /// <returns></returns>
    private static async Task<PosConsumptionPayInfo> CreateConsumptionPay(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams.BasePayParamVModel param, ConsumptionData consumption, BiPaymentPatternInfo pay, BusinessLogicCommon.Enums.OnlinePaymentAccountType paymentAccountType)
    {
        // PaidAmount, PaidIncomeAmount and TotalPaidAmount all take param.Amount while promo,
        // principal, gift and refund amounts start at zero; for example, Amount 50 gives 50 in all
        // three. PayNo is "F" plus the shop code plus a second snowflake id, distinct from Id. The
        // pattern's invoice, income, score and cashbox rules are copied into PaymentPatternExtra
        // as JSON so the payment carries them with it.
        var consumptionPay = new PosConsumptionPayInfo()
        {
            AuthId = param.AuthId,
            AuthName = param.AuthName ?? "",
            BrandId = consumption.BrandId,
            BusinessDate = DataCache.Instance.CurrentBusinessDate,
            HandoverId = await DALLALIN.RMS.Business.Services.Handover.HandoverService.GetCurrentHandoverIdAsync(),
            BusinessExtra = string.Empty,
            CardExtra = string.Empty,
            CardNo = string.Empty,
            CardId = 0,
            CardTypeId = 0,
            CardTypeName = string.Empty,
            ChangeAmount = 0,
            ConsumptionSerialNumber = consumption.SerialNumber,
            CreatedBy = param.OperatorId,
            CreatedName = param.OperatorName,
            CreditorPhone = string.Empty,
            CreditorId = 0,
            CreditorName = string.Empty,
            ExchangeRate = 1,
            Id = SnowFlakeUtil.GetId(),
            MemberMobile = string.Empty,
            MemberName = string.Empty,
            OnlineTradeId = 0,
            OrgId = consumption.OrgId,
            PaidAmount = param.Amount,
            PaidIncomeAmount = param.Amount,
            PaidPromoAmount = 0,
            PayAccount = string.Empty,
            PayBarcode = string.Empty,
            PayFailMsg = string.Empty,
            PaymentName = pay.PaymentPatternName,
            PaymentSubName = pay.PaymentPatternName,
            PaymentPatternId = pay.PaymentPatternId,
            PaymentPatternType = pay.PaymentPatternType,
            PayNo = $"F{consumption.ShopCode}{SnowFlakeUtil.GetId()}",
            PayStatus = 1,
            PrincipalPaidAmount = 0m,
            RefundAmount = 0m,
            RefundPrincipalAmount = 0m,
            RefundTimes = 0,
            ShopCode = consumption.ShopCode,
            ShopName = consumption.ShopName,
            TerminalId = 0,
            TerminalName = string.Empty,
            ThirdTradeNo = string.Empty,
            CouponCounts = 0,
            CouponNo = string.Empty,
            CouponType = 0,
            CouponId = 0,
            CouponName = string.Empty,
            TotalPaidAmount = param.Amount,
            ConsumptionId = consumption.Id,
            CreatedOn = RMSDateTime.Now,
            IsFromOnline = 0,
            MemberId = 0,
            Remark = string.Empty,
            StatusCode = 1,
            PaymentPatternSerial = pay.PaymentPatternSerial ?? string.Empty,
            GiftPaidAmount = 0,
            RefundGiftAmount = 0,
            SuccessTime = DateTime.MinValue,
            PaymentAccountType = (long)paymentAccountType,
            IsReconciliation = 1,
            PaymentPatternExtra = JsonConvert.SerializeObject(new PaymentPatternExtraVModel
            {
                InvoiceRule = pay.InvoiceRule,
                MemberGifPayIncomeRule = pay.MemberGifPayIncomeRule,
                RealIncomeRatio = pay.RealIncomeRatio,
                RealIncomeRule = pay.RealIncomeRule,
                IsAllowScore = pay.IsAllowScore,
                IsAllowCashbox = pay.IsAllowCashbox
            })
        };

        // Hands the finished record to the single-argument CreateConsumptionPay overload; its
        // result is not awaited here, and the same instance is returned to the caller.
        CreateConsumptionPay(consumptionPay);

        return consumptionPay;
    }

    /// <summary>
    /// 创建订单支付退款
    /// </summary>
    /// <param name="param"></param>
    /// <param name="consumption"></param>
    /// <param name="pay"></param>
    /// <returns></returns>
    private static async Task<PosConsumptionPayRefundInfo> CreateConsumptionPayRefund(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams.RevokePayParamVModel param, ConsumptionData consumption, PosConsumptionPayInfo pay)
    {
        // Mirrors the original payment: paid, principal, gift and transfer amounts and the service
        // fee are copied from pay, while income, promo and advance amounts are zero. PayNo uses a
        // "T" prefix in place of the payment's "F", followed by the shop code and a new snowflake
        // id.
        PosConsumptionPayRefundInfo posConsumptionPayRefundInfo = new PosConsumptionPayRefundInfo
        {
            AuthId = param.AuthId,
            AuthName = param.AuthName ?? "",
            BrandId = consumption.BrandId,
            BusinessDate = DataCache.Instance.CurrentBusinessDate,
            HandoverId = await DALLALIN.RMS.Business.Services.Handover.HandoverService.GetCurrentHandoverIdAsync(),
            BusinessExtra = string.Empty,
            ConsumptionId = consumption.Id,
            ConsumptionSerialNumber = consumption.SerialNumber,
            ConsumptionPayId = pay.Id,
            CreatedOn = RMSDateTime.Now,
            CreatedBy = param.OperatorId,
            CreatedName = param.OperatorName,
            Id = SnowFlakeUtil.GetId(),
            IsReconciliation = 1,
            MemberId = 0,
            Remark = string.Empty,
            ModifiedOn = RMSDateTime.Now,
            OrgId = consumption.OrgId,
            RefundGiftAmount = 0,
            ModifiedBy = param.OperatorId,
            ModifiedName = param.OperatorName,
            OnlineTradeRefundId = 0,
            PaidAmount = pay.PaidAmount,
            PaidDisbursementAmount = 0,
            PaidIncomeAmount = decimal.Zero,
            PaidPromoAmount = decimal.Zero,
            PaidAdvanceAmount = decimal.Zero,
            PrincipalPaidAmount = pay.PrincipalPaidAmount,
            PaymentName = pay.PaymentName,
            PaymentPatternId = pay.PaymentPatternId,
            PaymentPatternType = pay.PaymentPatternType,
            PaymentSubName = pay.PaymentSubName,
            PayNo = $"T{consumption.ShopCode}{SnowFlakeUtil.GetId()}",
            PaymentAccountType = pay.PaymentAccountType,
            GiftPaidAmount = pay.GiftPaidAmount,
            IsFromOnline = 0,
            ShopCode = consumption.ShopCode,
            ServiceFee = pay.ServiceFee,
            ShopName = consumption.ShopName,
            StatusCode = (int)EnableStatus.Enable,
            TerminalName = string.Empty,
            TerminalId = 0,
            TransferAmount = pay.TransferAmount,
            RefundTimes = 0,
        };

        // The refund record is only built here; saving it is left to the caller.
        return posConsumptionPayRefundInfo;
    }



    /// <summary>
    /// 检查或创建购物车
    /// </summary>
    /// <param name="orderLogic"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    private static async Task<PosShopCartInfo> CreateOrUpdateShopCartIfNotExists(ConsumptionLogic orderLogic, SqlSugar.SqlSugarClient db)
    {
        // All reads and writes below go through orderBusiness's client, and the context joins any
        // transaction already open on it, so the lock update, the lookup and the insert or update
        // commit together.
        var orderBusiness = new OrderBusiness(db);
        var client = orderBusiness.GetDb();

        using var unitOfWork = client.CreateContext(client.Ado.IsNoTran()); // 创建事物

        // Toggles lock_status rather than setting it: 0 becomes 1 and 1 becomes 0, so two calls
        // leave the row where it started. It runs before the cart is read.
        orderBusiness.AdoExecuteNone($"UPDATE pos_consumption SET lock_status = 1- lock_status WHERE id={orderLogic.Consumption.Id}");
        var dyns = await orderBusiness.AdoSqlQueryAsync<PosShopCartInfo>($"SELECT * FROM pos_shop_cart WHERE  consumption_id={orderLogic.Consumption.Id}").ConfigureAwait(false);

        // Only the first cart found for the consumption is used; any other rows with the same
        // consumption_id are left untouched.
        var retOrderShopCart = dyns.FirstOrDefault();
        if (retOrderShopCart == null)
        {
            // A new cart takes its device serial and terminal id from the current request's
            // terminal, falling back to an empty string and 0 when there is no request context or
            // terminal.
            retOrderShopCart = new PosShopCartInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                DeviceSn = ServiceContext.Current?.RequestTerminal?.Code??string.Empty,
                CreatedOn = RMSDateTime.Now,
                OrderType = (int)orderLogic.Consumption.OrderProperty,
                TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                ConsumptionId = orderLogic.Consumption.Id,
                Content = ConsumptionLogic.SerializeAmountLogic(orderLogic),
                StatusCode = 1,
            };
            await orderBusiness.CreateAsync(retOrderShopCart).ConfigureAwait(false);
        }
        else
        {
            // An existing cart is re-enabled with status 1 and its content overwritten with a
            // fresh snapshot, so the row holds the logic as it is now.
            retOrderShopCart.StatusCode = 1;
            retOrderShopCart.Content = ConsumptionLogic.SerializeAmountLogic(orderLogic);
            await orderBusiness.UpdateAsync(retOrderShopCart).ConfigureAwait(false);
        }

        // Commits the toggle and the cart write; if an await above throws, the using disposes the
        // context without this commit.
        unitOfWork.Commit(); // 提交事物

        // The returned cart is the instance just inserted or updated, with Content matching what
        // was saved.
        return retOrderShopCart;
    }
}
