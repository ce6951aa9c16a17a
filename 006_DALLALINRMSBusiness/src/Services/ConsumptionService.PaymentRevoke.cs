/*
 * Refunds or revokes one successful consumption payment picked by param.PayId. Most methods find
 * the payment in an order logic's Pays, throw a MessageException if it is missing or not
 * successful, then pass its full paid amount with the auth and operator details to
 * RefundPayAmount. RefundPaymentAsync does this inside ExecuteAmountLogic, which gives the lambda
 * a logic and db pair and returns its result. The other methods read the _orderLogic field
 * directly. The direct variant instead reloads the payment from the database, inserts a refund
 * row, zeroes the payment's amounts, marks it revoked, recalculates totals and writes an operation
 * log.
 */
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 撤销消费支付
        /// </summary>
        public virtual async Task RevokeConsumptionPaymentAsync(RevokePayParamVModel param)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
            });
        }

        /// <summary>
        /// 退款
        /// </summary>
        public virtual async Task<bool> RefundPaymentAsync(RevokePayParamVModel param)
        {
            return await ExecuteAmountLogic(async (logic, db) =>
            {
                // The whole PaidAmount becomes the refund amount, so no partial refund is
                // requested here.
                var pay = logic.Pays.FirstOrDefault(m => m.Pay.PayId == param.PayId);
                if (pay == null || !pay.Pay.IsSuccessPay)
                {
                    throw new MessageException("要撤销的支付方式不存在");
                }

                // The bool from RefundPayAmount is passed back through ExecuteAmountLogic as this
                // method's result.
                var isOk = await RefundPayAmount(new RefundPayAmountParam
                {
                    PayId = param.PayId,
                    RefundAmount = pay.Pay.PaidAmount,
                    AuthId = param.AuthId,
                    AuthName = param.AuthName,
                    OperatorId = param.OperatorId,
                    OperatorName = param.OperatorName
                });

                return isOk;
            });
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <exception cref="MessageException"></exception>
        public async Task RefundPassPaymentAsync(RevokePayParamVModel param)
        {
            // Reads the _orderLogic field rather than a logic from ExecuteAmountLogic, so it
            // relies on that field already holding the order's payments.
            var pay = _orderLogic.Pays.FirstOrDefault(m => m.Pay.PayId == param.PayId);
            if (pay == null || !pay.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            // The refund result is not kept, so only an exception signals a failure to the caller.
            await RefundPayAmount(new RefundPayAmountParam
            {
                PayId = param.PayId,
                RefundAmount = pay.Pay.PaidAmount,
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                OperatorId = param.OperatorId,
                OperatorName = param.OperatorName
            });
        }
        /// <summary>
        /// 撤销消费支付
        /// </summary>
        public virtual async Task RevokeConsumptionPaymentObjectPayAsync(RevokePayParamVModel param)
        {
            var pay = _orderLogic.Pays.FirstOrDefault(m => m.Pay.PayId == param.PayId);
            if (pay == null || !pay.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            await RefundPayAmount(new RefundPayAmountParam
            {
                PayId = param.PayId,
                RefundAmount = pay.Pay.PaidAmount,
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                OperatorId = param.OperatorId,
                OperatorName = param.OperatorName
            });
        }

        /// <summary>
        /// 撤销消费支付,直接使用支付渠道管理调用退款,不走以前的业务逻辑的方式
        /// </summary>
        public virtual async Task RevokeConsumptionPaymentObjectPayDirectAsync(RevokePayParamVModel param)
        {
            // This first check runs on the in-memory order before any database work; the stored
            // row is checked again inside the callback.
            var pay = _orderLogic.Pays.FirstOrDefault(m => m.Pay.PayId == param.PayId);
            if (pay == null || !pay.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            await ExecuteAmountLogic(async (logic, db) =>
            {
                // InSingleAsync loads by primary key, so PayId must be the key of
                // PosConsumptionPayInfo.
                var newPay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
                if (newPay == null || !newPay.IsSuccessPay)
                {
                    throw new MessageException("需要退款的支付不存在！");
                }

                var refundInfo = await CreateConsumptionPayRefundInfoAsync(newPay, logic.Consumption, param);
                // The refund row is built from the stored payment and inserted with RefundStatus 3
                // before the in-memory payment changes.
                refundInfo.RefundStatus = 3;
                await db.Insertable(refundInfo).ExecuteCommandAsync();


                var vmdlPay = logic.Pays.FirstOrDefault(m => m.Pay.PayId == newPay.PayId);

                var pay = vmdlPay.Pay;
                // All amounts are zeroed so that the recalculation below counts nothing from this
                // payment. RefundAmount is taken from the refund row, not from the old PaidAmount.
                pay.RefundTimes += 1;
                pay.PaidAmount = 0;
                pay.PaidIncomeAmount = 0;
                pay.TotalPaidAmount = 0;
                pay.PaidPromoAmount = 0;
                pay.PayStatus = Enums.PayStatus.Revoked;
                pay.RefundAmount = refundInfo.RefundAmount;
                pay.LastRefundTime = RMSDateTime.Now;

                // Must run after the payment fields are updated, since the totals are recalculated
                // from them.
                logic.CalcConsumptionAmount(false, false, false, false);
                // The log text joins the payment's sub-name and refund amount, for example a
                // sub-name of Cash and a refund of 50 give "Cash ￥50".
                await SaveOrderOperationLogByConsumption(db, LogOperationType.Pos901003_退款, logic, $"{pay.PaymentSubName} ￥{pay.RefundAmount}", true);

            }, true);
        }
    }
}
