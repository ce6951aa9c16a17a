/*
 * Runs order amount changes on the shop cart under an async lock and a SqlSugar unit of work,
 * records the outcome of a barcode payment refund, and links a consumption to an order through a
 * new serial number row. ExecuteOrderLogicAsync reloads the cart's stored ConsumptionLogic, passes
 * it with the db client to the caller's action, writes it back when the cart is still in status 1,
 * commits, then refreshes the cached _orderLogic. The other two methods write through the
 * SqlSugarClient the caller passes in, with whatever transaction state that client holds.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Text.Json.Serialization;
using SqlSugar;
using System.Security.Cryptography;
using SqlSugar.Extensions;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费服务
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// dbTran is given to OrderBusiness to obtain the client. action receives the freshly
        /// loaded logic. afterSuccess runs only after the unit of work ends without error.
        /// checkDataHasChanged makes the call fail when the stored logic differs from _orderLogic.
        /// </summary>
        private async Task ExecuteOrderLogicAsync(Func<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic, Task> afterSuccess, bool checkDataHasChanged, Func<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic, SqlSugarClient, Task> action, SqlSugarClient dbTran)
        {
            bool lockTaken = false;
            // amountLogicLockOwned marks that the current flow already holds amountLogicLock, so a
            // nested call skips WaitAsync instead of waiting on a lock it holds. lockTaken ensures
            // only the call that acquired the lock releases it.
            if (!amountLogicLockOwned.Value)
            {
                await amountLogicLock.WaitAsync();
                amountLogicLockOwned.Value = true;
                lockTaken = true;
            }
            try
            {
                try
                {
                    OrderBusiness orderBusiness = new OrderBusiness(dbTran);
                    SqlSugarClient db = orderBusiness.GetDb();
                    DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic diningTableSetMealLogic = null;
                    // Every database step below, up to Commit, runs inside this unit of work.
                    SugarUnitOfWork orCreateTran = db.CreateContext(db.Ado.IsNoTran());
                    try
                    {
                        // Flips lock_status between 0 and 1 (0 becomes 1, 1 becomes 0), so the
                        // cart row is written in this unit of work before its content is read
                        // below.
                        await orderBusiness.AdoExecuteNoneAsync($"UPDATE pos_shop_cart SET lock_status=1-lock_status WHERE id={_shopCartInfo.Id}");
                        DALLALIN.RMS.Models.Entitys.PosShopCartInfo shopCart = await orderBusiness.GetByIdAsync<DALLALIN.RMS.Models.Entitys.PosShopCartInfo>(_shopCartInfo.Id, "");
                        if (shopCart == null)
                        {
                            throw new DALLALIN.RMS.Common.Exceptions.MessageException("数据错误，无法找到订单信息！");
                        }
                        try
                        {
                            // Rebuilds the logic from the stored JSON rather than using the cached
                            // _orderLogic, so the action works on what the database holds now.
                            diningTableSetMealLogic = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.DeserializeAmountLogic(shopCart.Content);
                            SetPromoActivity(diningTableSetMealLogic);
                            // On a detected change the cache is refreshed before throwing. The
                            // catch below reloads it again, and the outer catch turns the
                            // OrderChangedException into a MessageException carrying only its
                            // message.
                            if (checkDataHasChanged && HasChanged(diningTableSetMealLogic, _orderLogic))
                            {
                                _orderLogic = diningTableSetMealLogic;
                                throw new OrderChangedException(OrderChangedException.ExceptionType.SyncQuery, "订单数据已发生变化");
                            }
                            // Hash values taken before the action let the code tell afterwards
                            // whether the action altered _orderLogic or _shopCartInfo, as far as
                            // GetHashCode reflects such changes.
                            int num = _orderLogic.GetHashCode();
                            int hashCode = _shopCartInfo.GetHashCode();
                            await action(diningTableSetMealLogic, db);
                            // The cart is saved only when _shopCartInfo has status 1 and its hash
                            // is unchanged by the action. Otherwise the unit of work commits
                            // without rewriting the cart content.
                            if (_shopCartInfo.StatusCode == 1 && hashCode == _shopCartInfo.GetHashCode())
                            {
                                // A missing context or terminal falls back to 0 and an empty
                                // string.
                                shopCart.TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
                                shopCart.DeviceSn = ServiceContext.Current?.RequestTerminal?.Code ?? string.Empty;
                                shopCart.Content = ConsumptionLogic.SerializeAmountLogic(diningTableSetMealLogic);
                                await orderBusiness.UpdateAsync(shopCart).ConfigureAwait(continueOnCapturedContext: false);
                            }
                            orCreateTran.Commit();
                            // Replaces the cache with the committed logic only when the action
                            // left _orderLogic's hash unchanged.
                            if (num == _orderLogic.GetHashCode())
                            {
                                _orderLogic = diningTableSetMealLogic;
                            }
                        }
                        catch
                        {
                            // Any failure after deserialization resets _orderLogic from
                            // shopCart.Content. Once Content has been reassigned for saving, it
                            // holds the newly serialized logic rather than the stored one. The
                            // exception is always rethrown.
                            if (diningTableSetMealLogic != null)
                            {
                                DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic consumptionLogic = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.DeserializeAmountLogic(shopCart.Content);
                                SetPromoActivity(consumptionLogic);
                                _orderLogic = consumptionLogic;
                            }

                            throw;
                        }
                    }
                    finally
                    {
                        // Disposal ends the unit of work on both the success path and the failure
                        // path. Commit has run only on success.
                        if (orCreateTran != null)
                        {
                            ((IDisposable)orCreateTran).Dispose();
                        }
                    }

                    // afterSuccess, AfterDbExecute and BackupClose run in that order, and only
                    // after the unit of work completed without error. A failure in any of them is
                    // still wrapped by the catch below.
                    if (afterSuccess != null)
                    {
                        await afterSuccess(diningTableSetMealLogic);
                    }

                    await AfterDbExecute(db);
                    BackupClose(db);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("操作数据错误！", ex);
                    // Callers receive only a MessageException with the original message. The full
                    // exception is kept only in the log.
                    throw new MessageException(ex.Message);
                }

            }
            finally
            {
                if (lockTaken)
                {
                    // Clears the ownership flag before Release, so this flow no longer counts as
                    // the holder once another waiter can proceed.
                    amountLogicLockOwned.Value =false;
                    amountLogicLock.Release();
                }
            }
        }

        /// <summary>
        /// 扫码退款
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="refundInfo"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private async Task<string> RefundBarcodePayAsync(DALLALIN.RMS.Models.Entitys.PosConsumptionPayInfo pay, DALLALIN.RMS.Models.Entitys.PosConsumptionPayRefundInfo refundInfo, SqlSugarClient db)
        {
            // The payment service is chosen from the account type, the account and its md5 stored
            // on the original payment.
            DALLALIN.RMS.Business.Services.BarcodePay.IPayService payService = DALLALIN.RMS.Business.Services.BarcodePay.BarcodePayService.GetByPayAccount((DALLALIN.RMS.BusinessLogicCommon.Enums.OnlinePaymentAccountType)pay.PaymentAccountType, pay.PayAccount, pay.PayAccountMd5);
            string content = string.Empty;
            OnlinePayResult onlinePayResult = null;
            // If RefundPay throws, the exception is logged and its message becomes the failure
            // text, while onlinePayResult stays null.
            try
            {
                onlinePayResult = await payService.RefundPay(pay.PayNo, refundInfo.RefundTradeNo, refundInfo.RefundAmount, pay.PaidAmount);
            }
            catch (Exception ex)
            {
                LogUtil.Error("扫码支付退款失败！", ex);
                content = ex.Message;
            }


            // A null result counts as failure. The text is taken from the result's ErrMsg, then
            // the exception message, then a default. For example, if RefundPay throws "timeout",
            // the result is null and content becomes "timeout". A non-null but empty ErrMsg
            // replaces content with "" and so ends at the default.
            if (onlinePayResult?.Status != OnlinePayResultStatus.Success)
            {
                content = onlinePayResult?.ErrMsg ?? content;
                if (string.IsNullOrWhiteSpace(content))
                {
                    content = "发起退款失败";
                }
            }

            // Empty content means success, giving status 3 and the current trade time. Any text
            // means status 2, with that text stored as FailMsg. The same string is returned, so
            // callers read an empty result as success.
            if (string.IsNullOrWhiteSpace(content))
            {
                refundInfo.RefundStatus = 3;
                refundInfo.TradeTime = DateTime.Now;
            }
            else
            {
                refundInfo.RefundStatus = 2;
                refundInfo.FailMsg = content;
            }
            await db.Updateable(refundInfo).ExecuteCommandAsync();
            return content;
        }

        /// <summary>
        /// 消费关联订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="consumption"></param>
        /// <param name="order"></param>
        /// <param name="card"></param>
        private async Task AddConsumptionOrderSerialNumAsync(SqlSugarClient db, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionData consumption, OrderData order, DALLALIN.RMS.BusinessLogicCommon.Models.CardDetailVModel card)
        {
            OrderSerialNumBusiness orderSerialNumBusiness = new OrderSerialNumBusiness(db);
            // Context and card values are set on the object GetCopyObject returns, while
            // RelateDataId below reads consumption.Id from the argument.
            DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionData consumptionData = JSONHelper.GetCopyObject(consumption);
            consumptionData.Context = JSONHelper.GetCopyObject(order.TokenInfo);
            // Card balances and the order's payments overwrite the values taken from TokenInfo.
            // CheckPayAccessTokenValue is cleared before the context is serialized into the row.
            consumptionData.Context.SurplusAmount = card.SurplusAmount;
            consumptionData.Context.ConsumptionNum = card.ConsumptionNum;
            consumptionData.Context.ConsumptionAmount = card.ConsumptionAmount;
            consumptionData.Context.OrderPayments = order.Payments;
            consumptionData.Context.CheckPayAccessTokenValue = null;
            DALLALIN.RMS.Models.Entitys.Base.OrderSerialNum orderSerialNum = new DALLALIN.RMS.Models.Entitys.Base.OrderSerialNum();
            // Id comes from the snowflake generator and SerialNum from a generated consumption
            // number. Both awaits complete before the row is inserted.
            orderSerialNum.Id = await GetSnowflakeIdAsync().ConfigureAwait(continueOnCapturedContext: false);
            orderSerialNum.SerialNum = await orderSerialNumBusiness.GenerateConsumptionNoAsync();
            orderSerialNum.OrderId = order.Id;
            orderSerialNum.RelateTable = "consumption";
            orderSerialNum.RelateDataId = consumption.Id;
            orderSerialNum.RelateDataType = 4;
            orderSerialNum.SingleContent = string.Empty;
            // Content holds a ConsumptionLogic that wraps only this single consumption.
            orderSerialNum.Content = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.SerializeAmountLogic(new DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic
            {
                Consumptions = new List<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionData>
                {
                    consumptionData
                }
            });
            orderSerialNum.VirtualPaymentFlowId = null;
            orderSerialNum.AmountStage = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.AmountStage_None;
            // RelateDataType, AmountStage and PrintStatus are fixed values for every row this
            // method adds.
            orderSerialNum.PrintStatus = 6;
            await orderSerialNumBusiness.AddAsync(orderSerialNum).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
