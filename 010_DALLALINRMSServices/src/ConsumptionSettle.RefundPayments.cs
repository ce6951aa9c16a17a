/*
 * Reverses payments already recorded on a consumption: barcode-scanned WeChat, Alipay and UnionPay
 * payments, third-party group-buy coupons, vouchers and credit charges. A barcode refund first
 * reconciles earlier refund attempts against the gateway, then writes a refund record and calls
 * the gateway. Only after the gateway reports success does it subtract the amount from the local
 * payment row. Ticket and credit reversals each run SQL built by a proxy against the RZB data
 * manager and then delete the local payment, optionally inside one XA transaction. A separate
 * helper estimates the amount still owed in batch settle mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Log = DALLALIN.RMS.Infrastructure.LogUtil;

using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.Services.BarcodePay;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// Refunds part or all of a scanned third-party payment. The gateway is called first and
        /// local rows change only on success. When onlyCreateRefundInfo is true, the gateway is
        /// skipped: a refund record is written and the local deduction runs straight away. useTran
        /// is passed down to the local deduction only.
        /// </summary>
        public void ReturnWXOrAlipayPaymentAmountForOffline(IPaymentItem item, decimal amount, bool useTran = true, bool onlyCreateRefundInfo = false)
        {
            // A zero or negative amount is rejected before the item is looked at, so even a null
            // item with amount 0 throws here.
            if (amount <= 0)
                throw new MessageException("退款金额不能小于等于0");
            // A missing item, or one with nothing paid on it, returns silently without creating
            // any refund record.
            if (item == null || item.FaceAmount <= 0)
            {
                return;
            }
            // Guards against refunding more than this item holds. For example, FaceAmount 50 and
            // amount 60 throws, while amount 50 is allowed.
            if (item.FaceAmount < amount)
                throw new MessageException("退款金额不能大于已付款金额");

            // The clone supplies the pattern and creator for lookups and the trade log, while the
            // original item is the one whose amounts are changed and written back.
            var itemClone = item.Clone();

            ConsumptionOnlinePayInfo onlinePayInfo = null;
            // The payType default is only a placeholder. If ThirdPaymentType matches none of the
            // three branches, onlinePayInfo stays null and the method throws below.
            BarcodePayType payType = BarcodePayType.AliBarcodePay;
            //如果是微信
            if (itemClone.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.WXPay)
            {
                payType = BarcodePayType.WxBarcodePay;
                onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(itemClone.PaymentId, BarcodePayType.WxBarcodePay);
            }
            //是支付宝
            else if (itemClone.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.AliPay)
            {
                payType = BarcodePayType.AliBarcodePay;
                onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(itemClone.PaymentId, BarcodePayType.AliBarcodePay);
            }
            //是银联钱包
            else if (itemClone.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.UnionPay)
            {
                payType = BarcodePayType.UnionPayBarcodePay;
                onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(itemClone.PaymentId, BarcodePayType.UnionPayBarcodePay);
            }
            // Without the stored online payment there is no serial number or trade money to send
            // to the gateway.
            if (onlinePayInfo == null)
                throw new MessageException("未找到付款记录！");

            OnlinePayResult refundResult = null;
            ConsumptionOnlinePayRefundInfo refundInfo = null;
            try
            {
                // Settles earlier refund attempts first. It throws if any is still pending. When
                // it returns true, the payment row was rewritten to trade money minus confirmed
                // refunds, so the state is reloaded and the item's amounts are reset to the stored
                // value before the new refund is computed.
                if (this.CheckWxOrAlipayRefundResult(onlinePayInfo))
                {
                    this.Refresh();
                    var pay = this.ConsumptionPayments.Find(o => o.PaymentId == item.PaymentId);
                    item.FaceAmount = item.Amount = pay == null ? 0m : pay.PaymentMoney;
                }
                // The refund record is created before the gateway call so its RefundTradeNo can be
                // sent as the refund's order number. A later query can then find the refund even
                // if this process stops mid-call.
                refundInfo = ConsumptionOnlinePayBiz.Instance.CreateRefundInfo(onlinePayInfo.ConsumptionOnlinePayId, (int)ServiceContext.Current.User.StaffId,
            ServiceContext.Current.RequestTerminal.TerminalId, amount, onlinePayInfo.ConsumptionId, onlinePayInfo.PaymentId, onlinePayInfo.MainTableId);

                if (!onlyCreateRefundInfo)
                {
                    // The original TradeMoney is passed with the refund amount so the gateway can
                    // handle a partial refund of the original trade.
                    refundResult = BarcodePayService.BarCodePayRefund(onlinePayInfo.PaySerialNum, payType, refundInfo.RefundTradeNo, amount, onlinePayInfo.TradeMoney, PaymentAccountApplyScene.WindowsPOSRestaurant, refundInfo.MainTableId);

                    // Any status other than Success, including retry-type results, goes to the
                    // failure branch, which marks the record failed and throws.
                    if (refundResult.Status == OnlinePayResultStatus.Success)
                    {
                        // Once the gateway has accepted the refund, the local write-back is
                        // retried here every second until it succeeds. Throwing at this point
                        // would mark a refund that already went through as failed. The loop has no
                        // exit other than success. Each try starts again from the amount paid
                        // before the refund, and the trade log is written once, so a retry after a
                        // write that went through takes the refund off only once.
                        decimal paidAmount = item.Amount;
                        bool tradeLogWritten = false;
                        while (true)
                        {
                            try
                            {
                                //记录payment trade log

                                if (!tradeLogWritten && RMS.Business.Infrastructure.ShopConfig.Instance.EnableOnlinePayLog)
                                {
                                    try
                                    {
                                        // pay_type maps the stored platform to 2 for WeChat, 1 for
                                        // Alipay and 3 for anything else, such as UnionPay.
                                        OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo()
                                        {
                                            created_by = itemClone.CreatedBy,
                                            created_on = RMSDateTime.Now,
                                            is_refund = 1,
                                            order_no = refundInfo.RefundTradeNo,
                                            pay_platform = 1,
                                            pay_trade_no = refundResult.TransactionId,
                                            pay_type = onlinePayInfo.PayPlatform == (int)BarcodePayType.WxBarcodePay ? 2 :
                                        onlinePayInfo.PayPlatform == (int)BarcodePayType.AliBarcodePay ? 1 : 3,
                                            refund_pay_trade_no = onlinePayInfo.TradeOrderNo,
                                            shop_code = RMS.Business.Infrastructure.ShopConfig.Instance.ShopCode,
                                            status_code = 1,
                                            sync_status = 0,
                                            trade_amount = refundInfo.RefundMoney,
                                            trade_time = refundInfo.TradeTime
                                        });
                                    }
                                    catch (Exception e)
                                    {
                                        // A failure to write the trade log is only logged, so it
                                        // never blocks the refund write-back.
                                        Log.Error("创建支付交易记录错误", e);
                                    }
                                }
                                // Set even when logging is disabled or the write failed, so later
                                // loop passes never try to write the log again.
                                tradeLogWritten = true;
                                // Restores the pre-refund amount before each deduction.
                                // ExecReturnWXOrAlipayPaymentAmountForOffline subtracts from
                                // item.Amount, so a retry without this step would subtract twice.
                                item.FaceAmount = item.Amount = paidAmount;
                                ExecReturnWXOrAlipayPaymentAmountForOffline(item, amount, useTran);
                                // The record is marked successful only after the local deduction
                                // has gone through. If this update throws, the loop deducts again
                                // from the restored amount.
                                ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Success, refundResult.TransactionId, "");
                                // Table names of every order on the bill are joined into the
                                // operation log text, for example "A1,A2".
                                var areStr = String.Join(",", Orders.Select(t => t.Table.TableName));
                                ////记录日志
                                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.RefundAmount, new OperationLogViewModelNew()
                                {
                                    BillId = item.ConsumptionId,
                                    OperationDetail = String.Format("桌台:{0}, {1} 退款{2}", areStr,
                                    item.PatternInfo.PaymentPatternName,
                                CommonUtil.ToFixedStr(amount, 2))
                                });
                                break;
                            }
                            catch (Exception e)
                            {
                                Log.Error("退款错误！", e);
                                System.Threading.Thread.Sleep(1000);
                            }
                        }

                    }
                    else
                    {
                        // The gateway's message is stored on the refund record and also shown to
                        // the caller through the exception.
                        ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Fail, refundResult.TransactionId, refundResult.ErrMsg);
                        throw new MessageException(String.Format("退款失败：{0}", refundResult.ErrMsg));
                    }
                }
                else
                {
                    // Used when only the refund record was wanted. The local payment is reduced
                    // now and the gateway is not contacted.
                    ExecReturnWXOrAlipayPaymentAmountForOffline(item, amount, useTran);
                }
            }
            catch (Exception e)
            {
                // Any failure after the refund record exists marks that record failed with the
                // exception message. A throw from the failure branch above passes through here as
                // well.
                if (!onlyCreateRefundInfo && refundInfo != null)
                {
                    ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Fail, "", e.Message);
                }
                throw e;
            }
        }

        /// <summary>
        /// 判断微信/支付宝付款,还未执行的退款情况
        /// </summary>
        /// <returns></returns>
        private bool CheckWxOrAlipayRefundResult(ConsumptionPaymentInfo pay, ConsumptionOnlinePayInfo onlinePayInfo, out bool hasRetry)
        {
            // hasRetry reports whether any earlier refund is still awaiting a final gateway
            // result. The caller decides whether that blocks a new refund.
            hasRetry = false;
            PaymentPatternInfo paymentPatternInfo = PaymentPatternBiz.Instance.GetById(pay.PaymentTypeId);
            // Only WeChat, Alipay and UnionPay patterns have online pay records to reconcile. Any
            // other pattern returns false with nothing changed.
            if (paymentPatternInfo.ThirdPaymentType != (int)ThirdPaymentType.WXPay && paymentPatternInfo.ThirdPaymentType != (int)ThirdPaymentType.AliPay &&
                paymentPatternInfo.ThirdPaymentType != (int)ThirdPaymentType.UnionPay)
                return false;

            // Only payments where IsFromOnline equals No are reconciled. Any other value returns
            // false.
            if (pay.IsFromOnline != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No)
                return false;

            // The caller may pass the online pay record it already has. Otherwise it is looked up
            // by payment id with the barcode type that matches the pattern.
            if (onlinePayInfo == null)
            {
                if (paymentPatternInfo.ThirdPaymentType == (int)ThirdPaymentType.WXPay)
                {
                    onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(pay.PaymentId, BarcodePayType.WxBarcodePay);
                }
                else if (paymentPatternInfo.ThirdPaymentType == (int)ThirdPaymentType.AliPay)
                {
                    onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(pay.PaymentId, BarcodePayType.AliBarcodePay);
                }
                else if (paymentPatternInfo.ThirdPaymentType == (int)ThirdPaymentType.UnionPay)
                {
                    onlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetOrderOnLinePayInfoByPaymentId(pay.PaymentId, BarcodePayType.UnionPayBarcodePay);
                }
            }
            if (onlinePayInfo == null)
            {
                return false;
            }
            // With no earlier refund records there is nothing to reconcile, and the stored amount
            // is taken as correct.
            var refundList = ConsumptionOnlinePayBiz.Instance.GetRefundList(onlinePayInfo.ConsumptionOnlinePayId);
            if (refundList.Count == 0)
            {
                return false;
            }
            decimal allRefundMoeny = 0m;
            foreach (var item in refundList)
            {
                // Records already marked successful count toward the refunded total without asking
                // the gateway again.
                if (item.RefundStatus == (int)RefundStatus.Success)//成功的就不管吧
                {
                    allRefundMoeny += item.RefundMoney;
                }
                else//不成功的就调用查询接口，看下该情况是否真的没有退款成功
                {
                    OnlinePayResult result = null;
                    // The query type is Alipay only when the stored platform is Alipay. Every
                    // other platform is queried as WeChat.
                    if (onlinePayInfo.PayPlatform == (int)BarcodePayType.AliBarcodePay)
                    {
                        result = BarcodePayService.RefundPayQuery(BarcodePayType.AliBarcodePay, onlinePayInfo.TradeOrderNo, onlinePayInfo.PaySerialNum, item.RefundTradeNo, PaymentAccountApplyScene.WindowsPOSRestaurant, onlinePayInfo.MainTableId);
                    }
                    else
                    {
                        result = BarcodePayService.RefundPayQuery(BarcodePayType.WxBarcodePay, onlinePayInfo.TradeOrderNo, onlinePayInfo.PaySerialNum, item.RefundTradeNo, PaymentAccountApplyScene.WindowsPOSRestaurant, onlinePayInfo.MainTableId);
                    }
                    // A Retry result does not stop the loop. It is reported through hasRetry once
                    // every record has been checked.
                    if (result.Status == OnlinePayResultStatus.Retry)
                    {
                        hasRetry = true;
                    }
                    // An unknown query outcome aborts the whole check, because the refunded total
                    // cannot be trusted.
                    if (result.Status == OnlinePayResultStatus.QueryRetry || result.Status == OnlinePayResultStatus.QueryUnKnowStatus)
                    {
                        throw new MessageException("无法获取退款状态，可能存在退款异常，请检查网络是否正常后再试！");
                    }
                    // A refund the gateway now confirms is counted and its local record is
                    // upgraded to Success, so the next check skips the query.
                    if (result.Status == OnlinePayResultStatus.Success)//标识线上退款成功
                    {
                        allRefundMoeny += item.RefundMoney;
                        ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(item.RefundId, RefundStatus.Success, result.TransactionId, result.ErrMsg);
                    }
                }
            }
            // The payment row is rewritten only when it disagrees with gateway truth. For example,
            // TradeMoney 100 with confirmed refunds of 30 gives 70, and a stored PaymentMoney of
            // 100 is reset to 70 and true is returned.
            if (onlinePayInfo.TradeMoney - allRefundMoeny != pay.PaymentMoney)//说明已经退款了
            {
                decimal newPayMoney = onlinePayInfo.TradeMoney - allRefundMoeny;
                // sale_income follows the new amount only for patterns whose PaymentProperty is
                // Yes. Otherwise it is zeroed.
                decimal newSaleMoney = paymentPatternInfo.PaymentProperty == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes ? newPayMoney : 0m;
                // In MySQL, single-table SET assignments run left to right, so the if() reads the
                // new payment_money: status 0 when fully refunded, 1 otherwise.
                string sql = @"UPDATE consumption_payment SET payment_money={0},actually_pay_money={0},sale_income={2},status_code = if(payment_money=0,0,1) WHERE payment_id={1}";
                sql = String.Format(sql, newPayMoney, pay.PaymentId, newSaleMoney);
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the payment behind the online pay record and runs the full check. The
        /// pending-refund error is raised only after the check, so the payment row may already have
        /// been corrected when it throws.
        /// </summary>
        private bool CheckWxOrAlipayRefundResult(ConsumptionOnlinePayInfo onlinePayInfo)
        {
            var pay = ConsumptionPaymentBiz.Instance.GetById(onlinePayInfo.PaymentId);
            bool hasRetry;
            bool ret = this.CheckWxOrAlipayRefundResult(pay, onlinePayInfo, out hasRetry);
            if (hasRetry)
            {
                throw new MessageException("此单存在待确认结果的退款数据，无法再退款");
            }
            return ret;
        }

        /// <summary>
        /// Subtracts a refund from the payment locally, optionally inside its own transaction. The
        /// caller must set item.Amount to the amount paid before the refund, because it is reduced
        /// in place.
        /// </summary>
        private void ExecReturnWXOrAlipayPaymentAmountForOffline(IPaymentItem item, decimal amount, bool useTran)
        {

            // These checks repeat the caller's rules so that a non-scanned or non-third-party item
            // can never have its payment row reduced.
            if (item.PatternType != PaymentPatternType.ThirdPlatFormPay)
                throw new MessageException("退款参数错误，付款方式类型非第三支付方式！");
            if (item.PatternInfo.ThirdPaymentType != (int)ThirdPaymentType.AliPay && item.PatternInfo.ThirdPaymentType != (int)ThirdPaymentType.WXPay &&
                item.PatternInfo.ThirdPaymentType != (int)ThirdPaymentType.UnionPay)
                throw new MessageException("退款参数错误，付款方式非支付宝或微信支付！");
            if (item.IsFromOnline == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                throw new MessageException("退款参数错误，付款非扫码支持！");


            try
            {
                // With useTran false the caller owns the transaction, and this method neither
                // begins, commits nor rolls back.
                if (useTran)
                    DbUtil.DataManager.BeginTransaction();

                //更新金额
                item.FaceAmount = item.Amount = item.Amount - amount;
                // For example, Amount 50 and a refund of 20 leave 30. sale_income becomes 30 when
                // PaymentProperty is Yes, and 0 otherwise.
                decimal newSaleMoney = item.PatternInfo.PaymentProperty == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes ? item.Amount : 0m;

                // The same statement shape as the reconciliation update, so status_code drops to 0
                // when the amount reaches zero.
                string sql = @"UPDATE consumption_payment SET payment_money={0},actually_pay_money={0},sale_income={2},status_code = if(payment_money=0,0,1) WHERE payment_id={1}";
                sql = String.Format(sql, item.Amount, item.PaymentId, newSaleMoney);
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                // A fully refunded payment is also removed from the in-memory group that holds its
                // payment pattern, so later totals on this object stop counting it.
                if (item.Amount == 0m)
                {
                    var ret = this.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == item.PatternInfo.PaymentPatternId);
                    if (ret != null)
                    {
                        ret.Payments.Remove(item);
                    }
                }
                // Coupon detail rows tied to this payment are reset to status 0.
                sql = String.Format(@"UPDATE consumption_coupon_detail SET status_code=0 WHERE payment_id = {0}", item.PaymentId);
                int count = DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                // If any coupon rows changed, the order amount is recalculated. Otherwise only the
                // consumption's SyncStatus is reset to 0, and that single field is updated.
                if (count > 0)
                {
                    ConsumptionOrder.UpdateOrderAmount(item.ConsumptionId);
                }
                else
                {
                    ConsumptionInfo consumption = new ConsumptionInfo() { ConsumptionId = item.ConsumptionId, SyncStatus = 0 };
                    ConsumptionBiz.Instance.UpdateConsumption(consumption, "SyncStatus");
                }
                if (useTran)
                    DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                Log.Error("线下 微信/支付宝退款错误！", e);
                // Rollback happens only for a transaction this method began. The error is logged,
                // then rethrown as a MessageException carrying only the message.
                if (useTran)
                    DbUtil.DataManager.RollbackTransaction();
                throw new MessageException(e.Message);
            }
        }

        /// <summary>
        /// Cancels a third-party group-buy coupon payment, deletes its ticket, then removes the
        /// local payment. A failed coupon cancel does not stop the deletion and is reported to the
        /// caller through infoMsg.
        /// </summary>
        public void ReturnMTTicketPay(IPaymentItem item, bool useTran, out string infoMsg)
        {
            infoMsg = "";
            if (item.PatternType != PaymentPatternType.ThirdPlatFormPay)
            {
                return;
            }
            List<int> ids = new List<int>() { item.TicketId };
            //撤销团购券
            try
            {
                // item.Remark is passed as the coupon code to cancel, with the payment pattern's
                // ThirdPaymentType.
                ROMGrouponPayProxy.Instance.CouponCancel(item.Remark, item.PatternInfo.ThirdPaymentType);
            }
            catch (Exception ex)
            {
                Log.Error("团购券撤销失败", ex);
                infoMsg = "【" + item.Remark + "】" + ex.Message;
            }
            //将团购券删除
            string sql = ROMTicketProxy.Instance.DeleteGroupTicketForGroupCancel(ids,item.ConsumptionId);
            // When the proxy returns no SQL, nothing further happens: the ticket, payment and
            // mapping are all left in place.
            if (!String.IsNullOrWhiteSpace(sql))
            {
                TransactionManager transactionManager = null;
                // The XA transaction spans the RZB database and the local deletes, so either all
                // of them commit or all of them roll back.
                if (useTran)
                    transactionManager = DbUtil.GetTransactionManager();
                try
                {
                    if (useTran)
                    {
                        transactionManager.XAStart();
                    }
                    // Runs the proxy's SQL on the RZB data manager before the local payment, its
                    // ticket mapping and the dish changes tied to the ticket are deleted.
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql);//erp database;
                    //删除实际的付款
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                    ConsumptionPaymentTicketMappingBiz.Instance.DeleteMapping(item.PaymentId);
                    //清除已经变更的换菜信息
                    ClearTicketChangeDishes(item.TicketId);
                    if (useTran)
                    {
                        transactionManager.XACommit();
                    }
                }
                catch (Exception ex)
                {
                    // Pools are cleared before rollback, and the error is rethrown as a
                    // MessageException with only its message.
                    DbUtil.ClearPools(ex);
                    if (useTran)
                    {
                        transactionManager.XARollback();
                    }
                    Log.Error("删除票券付款错误！", ex);
                    throw new MessageException(ex.Message);
                }
            }
        }

        /// <summary>
        /// 取消票券付款
        /// </summary>
        public void ReturnTicketPay(IPaymentItem item, bool useTran = true)
        {
            // Only voucher payments are handled here. Any other pattern returns with nothing
            // changed.
            if (item.PatternType != PaymentPatternType.Voucher)
            {
                return;
            }
            // The ticket id is cast to uint because the proxy takes unsigned ids.
            List<uint> ids = new List<uint>() { (uint)item.TicketId };
            // The proxy returns SQL that puts the voucher back into sold status. An empty result
            // skips the payment deletion as well.
            string sql = ROMTicketProxy.Instance.UpdateTicketStatusToSold(ids, item.ConsumptionId);//将票券更改为售出状态
            if (!String.IsNullOrWhiteSpace(sql))
            {
                TransactionManager transactionManager = null;
                if (useTran)
                    transactionManager = DbUtil.GetTransactionManager();
                try
                {
                    if (useTran)
                    {
                        transactionManager.XAStart();
                    }
                    // The same XA sequence as the group-buy path: the RZB update, then the local
                    // payment, mapping and dish-change deletes.
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql);//erp database;
                    //删除实际的付款
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                    ConsumptionPaymentTicketMappingBiz.Instance.DeleteMapping(item.PaymentId);
                    //清除已经变更的换菜信息
                    ClearTicketChangeDishes(item.TicketId);
                    if (useTran)
                    {
                        transactionManager.XACommit();
                    }
                }
                catch (Exception ex)
                {
                    DbUtil.ClearPools(ex);
                    if (useTran)
                    {
                        transactionManager.XARollback();
                    }
                    Log.Error("删除票券付款错误！", ex);
                    throw new MessageException(ex.Message);
                }
            }
        }

        /// <summary>
        /// 处理挂账额度变更现象
        /// </summary>
        private void ReturnCreditPay(IPaymentItem item, bool userTran = true)
        {
            // Only credit payments are handled. The item is then expected to be a
            // CreditPaymentItem to supply creditor and member ids.
            if (item.PatternType != PaymentPatternType.Credit)
                return;
            // The DTO takes its business date, timespan and consumption id from this settle
            // object, and the refunded money from the full item amount.
            var creditItem = item as CreditPaymentItem;
            var creditInfo = new HQMemberCreditDTO()
            {
                BusinessDate = Consumption.BusinessDate,
                BusinessTimespanId = (uint)this.Consumption.BusinessTimespanId,
                ConsumptionId = this.Consumption.ConsumptionId,
                CreditDetailId = (uint)creditItem.CreditDetailId,
                CreditorId = (uint)creditItem.CreditorId,
                IsMember = creditItem.IsMember,
                MemberId = (uint)creditItem.MemberId,
                Money = creditItem.Amount,
                OperationId = (uint)ServiceContext.Current.User.StaffId
            };
            // MemberStrikeABalance returns SQL to run on RZB. An empty result leaves the local
            // payment in place.
            string sql = ROMCreditProxy.Instance.MemberStrikeABalance(creditInfo);
            if (!String.IsNullOrWhiteSpace(sql))
            {
                TransactionManager transactionManager = null;
                if (userTran)
                    transactionManager = DbUtil.GetTransactionManager();
                try
                {
                    if (userTran)
                    {
                        transactionManager.XAStart();
                    }
                    // Unlike the ticket paths, no ticket mapping or dish changes are cleared here.
                    // Only the payment row is deleted.
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql);//erp database;
                    //删除实际的付款
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                    if (userTran)
                    {
                        transactionManager.XACommit();
                    }
                }
                catch (Exception ex)
                {
                    DbUtil.ClearPools(ex);
                    if (userTran)
                    {
                        transactionManager.XARollback();
                    }
                    Log.Error("删除挂账付款错误！", ex);
                    throw new MessageException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Estimates the amount still owed. Batch mode is recomputed from stored data, and any
        /// other mode returns TotalObligationAmount unchanged.
        /// </summary>
        public decimal GetImpreciseTotalObligationAmount()
        {
            if (Mode == SettleMode.Batch)
            {
                // The current consumption id is used as the order id to load the batch's combined
                // NeedPayAmount.
                var consumptions = ConsumptionBiz.Instance.GetConsumptionByOrderId(Consumption.ConsumptionId);
                var payments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(Consumption.ConsumptionId);
                // Stored payments are summed except voucher ones. A payment whose pattern cannot
                // be loaded yields null, which is not Voucher, so it is counted.
                var allAmt = payments.Where(t => PaymentPatternBiz.Instance.GetById(t.PaymentTypeId)?.PaymentPatternType != (int)PaymentPatternType.Voucher).Sum(o => o.PaymentMoney);
                // Ticket payments are taken from the in-memory UsedPaymentItems instead of the
                // stored rows.
                var ticketAmt = UsedPaymentItems.Where(t => t.IsTicketPay).Sum(t => t.Amount);
                // For example, NeedPayAmount 200, non-voucher payments 120 and ticket payments 30
                // give 50 still owed.
                return consumptions.NeedPayAmount - allAmt - ticketAmt;
            }

            return TotalObligationAmount;
        }
    }
}
