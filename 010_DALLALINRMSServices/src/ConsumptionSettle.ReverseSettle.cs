/*
 * Lets a settled consumption be changed after the fact: one recorded payment can be swapped for an
 * Alipay, WeChat Pay or UnionPay payment of the same amount, and a whole bill can be reverse
 * settled back to an open state. ReplaceOnlinePay checks the selected payment, opens a local or XA
 * transaction, and locks the online pay record. It then refunds member card or credit payments,
 * deletes the old payment row, adds the new one and marks the online pay record as checked.
 * ReverseSettle checks the member card, reopens the orders inside one transaction and hands off to
 * ReSettleConsumptionAndLog, which resets the consumption and stores a snapshot of the settled
 * values; a negative score upload runs only after commit. The print methods build one
 * CashDataSource per order, and the last order of a multi-order bill takes the remaining received
 * amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;
using System.Threading.Tasks;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        #region 替换支付平台
        public void ReplaceOnlinePay(ConsumptionPaymentInfo selectedPayment, ConsumptionOnlinePayInfo payInfo)
        {
            // The selected payment's pattern type decides two things: which replacements are
            // refused, and whether the work below runs under an XA transaction.
            var paymentInfo = allPatterns.Find(o => o.PaymentPatternId == selectedPayment.PaymentTypeId);
            if (paymentInfo.PaymentPatternType == (int)PaymentPatternType.Voucher)
            {
                throw new MessageException("票券不允许替换");
            }
            if (paymentInfo.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay)
            {
                throw new MessageException("第三方支付不允许替换");
            }
            if (paymentInfo.PaymentPatternType == (int)PaymentPatternType.Subscription)
            {
                throw new MessageException("订金不允许替换");
            }
            // The amounts must match exactly, because the new payment is built only from
            // TradeMoney; a 100.00 payment can be replaced only by an online trade of 100.00.
            if (selectedPayment.PaymentMoney != payInfo.TradeMoney)
            {
                throw new MessageException("金额不相等，不能替换");
            }
            // Member card and credit are the two types whose reversal runs under an XA transaction
            // from DbUtil.GetTransactionManager. Every other type uses the single DataManager
            // transaction.
            bool multiDb = false;
            if ((paymentInfo.PaymentPatternType == (int)PaymentPatternType.MemberCard)
                || (paymentInfo.PaymentPatternType == (int)PaymentPatternType.Credit))
            {
                multiDb = true;
            }
            TransactionManager transactionManager = null;

            try
            {
                // Only the three platform codes map to a default pattern. Any other code leaves it
                // null, so the method throws before a transaction is started.
                PaymentPatternInfo onlinePayPatternInfo = null;
                //替换的支付方式
                if (payInfo.PayPlatform == (int)ThirdPaymentType.AliPay)
                {
                    onlinePayPatternInfo = PaymentPatternBiz.Instance.GetDefaultAliPay();
                }
                else if (payInfo.PayPlatform == (int)ThirdPaymentType.WXPay)
                {
                    onlinePayPatternInfo = PaymentPatternBiz.Instance.GetDefaultWxPay();
                }
                else if (payInfo.PayPlatform == (int)ThirdPaymentType.UnionPay)
                {
                    onlinePayPatternInfo = PaymentPatternBiz.Instance.GetDefaultUnionPay();
                }

                if (onlinePayPatternInfo == null)
                {
                    throw new MessageException("未找到对应的支付方式");
                }
                #region 启动事务
                // The transaction starts only after all validation, so the throws above need no
                // rollback. The same multiDb flag picks the matching commit and rollback calls
                // later on.
                if (multiDb)
                {
                    transactionManager = DbUtil.GetTransactionManager();
                    transactionManager.XAStart();
                }
                else
                {
                    DbUtil.DataManager.BeginTransaction();
                }
                #endregion

                #region 已替换成功则直接提交
                // GetForUpdate reads the online pay record inside the transaction. If CheckStatus
                // is already Yes, an earlier call finished the replacement, so the transaction is
                // committed unchanged and a repeated call does nothing.
                if (ConsumptionOnlinePayBiz.Instance.GetForUpdate(payInfo.ConsumptionOnlinePayId).CheckStatus == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                {
                    if (multiDb)
                    {
                        transactionManager.XACommit();
                    }
                    else
                    {
                        DbUtil.DataManager.CommitTransaction();
                    }
                    return;
                }
                #endregion

                #region 处理支付方式

                //如果支付方式是会员卡
                if (paymentInfo.PaymentPatternType == (int)PaymentPatternType.MemberCard)
                {
                    // The item is rebuilt from the stored payment row. The card and member numbers
                    // are left empty and Card is null, so the return depends on MemberCardId and
                    // MemberId.
                    var memberPayment = new MemberCardPaymentItem()
                    {
                        SaleIncome = selectedPayment.SaleIncome,
                        PrincipalAmount = selectedPayment.PrincipalAmount,
                        IsFromOnline = selectedPayment.IsFromOnline,
                        OnlinePayOrderId = selectedPayment.OnlinePayOrderId,
                        PatternInfo = paymentInfo,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = 0,
                        ConsumptionId = this.Consumption.ConsumptionId,
                        MemberCardId = selectedPayment.MemberCardId,
                        FaceAmount = selectedPayment.PaymentMoney,
                        MemberCardNumber = string.Empty,//尽量避免用这个就不赋值
                        MemberId = selectedPayment.MemberId,
                        MemberNumber = string.Empty,
                        TicketId = 0,
                        Amount = selectedPayment.PaymentMoney,
                        Card = null
                    };
                    ReturnMemberCardPay(memberPayment, false);
                }
                else if (paymentInfo.PaymentPatternType == (int)PaymentPatternType.Credit)//如果支付方式是挂账
                {
                    // The credit item carries CreditDetailId, CreditorId and the member-credit
                    // flag from the stored payment, so ReturnCreditPay gets the same credit
                    // references the payment was recorded with.
                    var paymentItem = new CreditPaymentItem()
                    {
                        SaleIncome = selectedPayment.SaleIncome,
                        PrincipalAmount = selectedPayment.PrincipalAmount,
                        IsFromOnline = selectedPayment.IsFromOnline,
                        OnlinePayOrderId = selectedPayment.OnlinePayOrderId,
                        PatternInfo = paymentInfo,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = 0,
                        ConsumptionId = this.Consumption.ConsumptionId,
                        FaceAmount = selectedPayment.PaymentMoney,
                        MemberId = selectedPayment.MemberId,
                        TicketId = 0,
                        Amount = selectedPayment.PaymentMoney,
                        CreditDetailId = selectedPayment.CreditDetailId,
                        CreditorId = selectedPayment.CreditorId,
                        IsMember = selectedPayment.IsMemberCredit
                    };
                    ReturnCreditPay(paymentItem, false);
                }

                #endregion
                //删除消费单的支付记录
                ConsumptionPaymentBiz.Instance.DeleteByPaymentId(selectedPayment.PaymentId);
                //新添加的支付方式

                #region 支付内容
                ConsumptionPaymentInfo newPayment = null;
                // These three checks are separate ifs, but exactly one matches, because any other
                // PayPlatform has already thrown above. IsFromOnline and OnlinePayOrderId are 0 on
                // the new payment; the link to the online record is written on payInfo instead.
                if (payInfo.PayPlatform == (int)ThirdPaymentType.AliPay)
                {
                    var payItem = new AliPayPaymentItem
                    {
                        SaleIncome = payInfo.TradeMoney,
                        IsFromOnline = 0,
                        OnlinePayOrderId = 0,
                        PatternInfo = onlinePayPatternInfo,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = payInfo.CreatedBy,
                        ConsumptionId = this.Consumption.ConsumptionId,
                        FaceAmount = payInfo.TradeMoney,
                        TicketId = 0,
                        Amount = payInfo.TradeMoney
                    };
                    newPayment = payItem.CreatePaymentInfo();
                }
                if (payInfo.PayPlatform == (int)ThirdPaymentType.WXPay)
                {
                    var payItem = new WxPayPaymentItem
                    {
                        SaleIncome = payInfo.TradeMoney,
                        IsFromOnline = 0,
                        OnlinePayOrderId = 0,
                        PatternInfo = onlinePayPatternInfo,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = payInfo.CreatedBy,
                        ConsumptionId = this.Consumption.ConsumptionId,
                        FaceAmount = payInfo.TradeMoney,
                        TicketId = 0,
                        Amount = payInfo.TradeMoney
                    };
                    newPayment = payItem.CreatePaymentInfo();
                }
                if (payInfo.PayPlatform == (int)ThirdPaymentType.UnionPay)
                {
                    var payItem = new UnionPayPaymentItem
                    {
                        SaleIncome = payInfo.TradeMoney,
                        IsFromOnline = 0,
                        OnlinePayOrderId = 0,
                        PatternInfo = onlinePayPatternInfo,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = payInfo.CreatedBy,
                        ConsumptionId = this.Consumption.ConsumptionId,
                        FaceAmount = payInfo.TradeMoney,
                        TicketId = 0,
                        Amount = payInfo.TradeMoney
                    };
                    newPayment = payItem.CreatePaymentInfo();
                }
                #endregion

                // The new row is added first, and its PaymentId is then copied onto the online pay
                // record, which ties the two together.
                newPayment.ConsumptionId = this.Consumption.ConsumptionId;
                ConsumptionPaymentBiz.Instance.Add(newPayment);

                // Setting CheckStatus to Yes is what the early-return check above tests on a later
                // call. Only the four named columns are written by the update.
                payInfo.ConsumptionId = this.Consumption.ConsumptionId;
                payInfo.PaymentId = newPayment.PaymentId;
                payInfo.CheckStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                payInfo.PayStatus = (int)PayStatus.PaySuccess;

                ConsumptionOnlinePayBiz.Instance.Update(payInfo, "ConsumptionId,PaymentId,CheckStatus,PayStatus");


                #region 提交事务
                if (multiDb)
                {
                    transactionManager.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }
                #endregion
                // The log line is written only after commit, so it appears only for replacements
                // that were stored.
                LogUtil.WriteBizLog(string.Format("开始替换在线支付，原消费单支付id:{0},替换的消费单支付id:{1}", payInfo.PaymentId, selectedPayment.PaymentId));
            }
            catch (Exception ex)
            {
                // Whatever the failure, the transaction kind chosen by multiDb is rolled back and
                // the original exception is rethrown. The XA rollback is skipped if the manager
                // was never created.
                if (multiDb)
                {
                    if (transactionManager != null)
                    {
                        transactionManager.XARollback();
                    }
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                LogUtil.Error("替换支付错误！", ex);
                throw;
            }


        }
        #endregion
        /// <summary>
        /// Returns null when the main order has no whole-bill id. Otherwise it looks up the current
        /// online pay record for the whole-bill id of the first order and the given barcode pay
        /// type.
        /// </summary>
        public ConsumptionOnlinePayInfo LoadPayingOnlinePayInfo(BarcodePayType barcodePayType)
        {
            if (this.MainOrder.Order.WholeBillId > 0)
            {
                return ConsumptionOnlinePayBiz.Instance.GetCurrentOrderOnLinePayInfo(this.Orders[0].Order.WholeBillId, barcodePayType);
            }
            return null;
        }
        /// <summary>
        /// 更新餐单的发票金额
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="invoiceMoney"></param>
        /// <param name="invoiceRemark"></param>
        public static void UpdateConsumptionInvoiceMoney(long consumptionId, decimal invoiceMoney, string invoiceRemark)
        {
            // A direct pass-through to the business layer, with no checks here.
            ConsumptionBiz.Instance.UpdateConsumptionInvoiceMoney(consumptionId, invoiceMoney, invoiceRemark);
        }
        #region 反结账
        /// <summary>
        /// Reopens a settled consumption. It returns the main order id followed by a pipe and
        /// strMessage, which stays empty, so the result looks like "5001|".
        /// </summary>
        public static OperationStatus ReverseSettle(long consumptionId, ReasonInfo reason, int authorizer)
        {
            LogUtil.WriteBizLog(string.Format("反结账操作【消费ID：{0}】", consumptionId));
            ConsumptionSourceDTO consumptionInfo = ConsumptionBiz.Instance.GetConsumptionSourceByConsumptionId(consumptionId);
            // This check runs before any transaction. The inner MessageException is caught by the
            // same catch, so both a failed lookup and a missing member end in the generic
            // card-state message.
            if (consumptionInfo.ConsumptionInfo.MemberCardId > 0)
            {
                try
                {
                    var memberInfo = MemberService.Instance.GetMemberInfoByCardId(consumptionInfo.ConsumptionInfo.MemberCardId);
                    if (memberInfo == null)
                    {
                        throw new MessageException("会员卡信息不全，不能反结账。");
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("卡状态非正确", ex);
                    throw new MessageException("卡状态非正确，不能反结账。");
                }

            }
            string strMessage = string.Empty;
            try
            {
                DbUtil.DataManager.BeginTransaction();
                #region 检查退会员卡的积分，余额，次数是否足够退
                // The proxy check runs when the bill has a member card or any payment tied to a
                // member. A non-blank result is the refusal reason and is thrown, which rolls back
                // the transaction.
                if (consumptionInfo.ConsumptionInfo.MemberCardId > 0 || consumptionInfo.Payments.Exists(t => t.MemberId > 0))
                {
                    string result = ROMConsumptionProxy.Instance.IsAllowReverseSettle(consumptionId);
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        throw new MessageException(result);
                    }
                }
                #endregion
                // OrderBiz.ReSettle runs first. Each order's consumption row is then set back to
                // status 1 and its re_settle_count is incremented, so a bill reversed twice ends
                // with a count of 2.
                OrderBiz.Instance.ReSettle(consumptionInfo);
                consumptionInfo.Orders.ForEach((order) =>
                {
                    //变成暂结
                    var updateOrderSql = "UPDATE consumption SET consumption_status=1, status_code=1,re_settle_count = re_settle_count+ 1 WHERE consumption_id=" + order.Order.OrderId.ToString();
                    DbUtil.DataManager.IData.ExecuteNonQuery(updateOrderSql);
                });
                #region insert Bom data for recovery
                // Writes the BOM data for recovery, as the region label says, inside the same
                // transaction.
                InsertImsBomForReSettle(consumptionId);
                #endregion
                // The result is non-null only when the consumption had a member card and a
                // positive score.
                ConsumptionScoreInfo consumptionScore = ReSettleConsumptionAndLog(consumptionInfo, reason, authorizer);
                 
                DbUtil.DataManager.CommitTransaction();
                // The score upload starts only after commit, on a background task that
                // ReverseSettle does not wait for. Its outcome cannot undo the reverse settlement.
                if (consumptionScore != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        RMSPayApiService.UploadMemberScore(consumptionScore);
                    });
                }
            }
            catch (BusinessException)
            {
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
            catch (Exception ex)
            {
                // Non-business failures clear the pools and are logged before rollback. Business
                // exceptions are only rolled back and rethrown.
                DbUtil.ClearPools(ex);
                LogUtil.Error("反结账失败", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
            long billId = 0;
            // The main order is the one flagged IsMain = Yes. If no order has that flag,
            // consumptionInfo.MainOrder is used instead.
            DiningOrder mainOrder = consumptionInfo.Orders.Find(o => o.Order.IsMain == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
            if (mainOrder == null)
            {
                mainOrder = consumptionInfo.MainOrder;
            }
            billId = mainOrder.Order.OrderId;
            return OperationStatus.Success(billId + "|" + strMessage);
        }
        #endregion
        #region 重列操作

        /// <summary>
        /// Returns null at once for a null context or consumption, and otherwise returns the score
        /// record to upload, or null when no points are to be taken back.
        /// </summary>
        private static ConsumptionScoreInfo ReSettleConsumptionAndLog(ConsumptionSourceDTO context, ReasonInfo reason, int authorizer)
        {
            if (context == null || context.ConsumptionInfo == null)
            {
                return null;
            }
            ConsumptionScoreInfo result = null;
            // The deep copy is taken before any field is reset, so the repayment record below
            // keeps the settled amounts and payments rather than the zeroed ones.
            ConsumptionSourceDTO oldConrext = ObjectCopyUtil.DeepClone(context);

            #region 更新会员卡积分（由于重启账单）：有会员卡消费才能退积分
            // Points are taken back only when there is a member card and Score is above 0. A bill
            // that earned 50 points creates a record with Score -50 and a fresh GUID serial
            // number.
            if (context.ConsumptionInfo.MemberCardId > 0 && context.ConsumptionInfo.Score > 0)
            {
                try
                {
                    result = new ConsumptionScoreInfo()
                    {
                        ConsumptionScoreId = 0,
                        CreatedOn = RMSDateTime.Now,
                        ScoreData = string.Empty,
                        SyncStatus = (int)SyncStatus.Yes,
                    };
                    ConsumptionScoreBiz.Instance.Create(result, new UploadMemberScoreViewModel
                    {
                        ConsumptionId = context.ConsumptionInfo.ConsumptionId,
                        MemberCardId = context.ConsumptionInfo.MemberCardId,
                        MemberId = context.ConsumptionInfo.MemberId,
                        operatorId = (int)ServiceContext.Current.User.StaffId,
                        Score = -context.ConsumptionInfo.Score,
                        ScoreSerialNumber = Guid.NewGuid().ToString()
                    });
                }
                catch (Exception ex)
                {
                    LogUtil.Error("重置会员卡退积分时出错", ex);
                    // Any failure is rethrown as a MessageException with the same message, which
                    // leads ReverseSettle to roll back.
                    throw new MessageException(ex.Message);
                   
                }
            }
            #endregion

            #region 反结清除惠支付赠送积分流水数据
            // Deletes this consumption's member trade rows stored with payment id 0, which the
            // region label names as the points-gift entries.
            ConsumptionMemberTradeBiz.Instance.DeleteByConsumptionIdAndPaymentId(context.ConsumptionInfo.ConsumptionId, 0);
            #endregion

            #region 修改状态
            // Settlement log, status (set to Take), sync status, score and change money are reset.
            // Only these five columns are written.
            context.ConsumptionInfo.SettlementLogId = 0;
            context.ConsumptionInfo.ConsumptionStatus = (int)DALLALIN.RMS.DTO.ConsumptionStatusType.Take;
            context.ConsumptionInfo.SyncStatus = (int)SyncStatus.Yes;
            context.ConsumptionInfo.Score = 0;

            context.ConsumptionInfo.ChangeMoney = 0;
            ConsumptionBiz.Instance.UpdateConsumption(context.ConsumptionInfo, "Score,SettlementLogId,SyncStatus,ConsumptionStatus,ChangeMoney");
            #endregion
            #region 消费单支付，退回积分钱数 并修改状态
            // Payments whose pattern type is score, member card, voucher, cash or bank card get
            // ActuallyPayMoney set back to PaymentMoney; a payment of 100 with 80 actually paid
            // goes back to 100.
            var changePayments = PaymentPatternBiz.Instance.FindPaymentPatternList().FindAll(t => t.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.Score
                || t.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.MemberCard
                || t.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.Voucher
                || t.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.Cash
                || t.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.BankCard);
            foreach (var payment in context.Payments.FindAll(t => changePayments.Exists(x => x.PaymentPatternId == t.PaymentTypeId)))
            {
                payment.ActuallyPayMoney = payment.PaymentMoney;
                ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(payment, "ActuallyPayMoney");
            }
            #endregion
            #region 保存反结账记录
            // Every amount comes from the pre-reset snapshot. OperationTime is the original
            // BillDate, the reason id is 0 when no reason is given, and the ids come from
            // SnowFlakeUtil.
            var repaymentConsumption = new RepaymentConsumptionInfo()
            {
                RepaymentReasonId = (reason == null ? 0 : reason.ReasonId),
                ConsumptionAmount = oldConrext.ConsumptionInfo.ConsumptionAmount,
                ConsumptionId = oldConrext.ConsumptionInfo.ConsumptionId,
                OperationTime = oldConrext.ConsumptionInfo.BillDate,
                RepaymentOperator = (int)ServiceContext.Current.User.StaffId,
                RepaymentAuthorizer = authorizer,
                OtherPreferentialAmount = oldConrext.ConsumptionInfo.OtherPreferentialAmount,
                DishOrgSaleAmount = oldConrext.ConsumptionInfo.DishOrgSaleAmount,
                DishSaleAmount = oldConrext.ConsumptionInfo.DishSaleAmount,
                FillMinimumCharge = oldConrext.ConsumptionInfo.FillMinimumCharge,
                ManualCutMoney = oldConrext.ConsumptionInfo.ManualCutMoney,
                MemberPreferentialAmount = oldConrext.ConsumptionInfo.MemberPreferentialAmount,
                MinimumCharge = oldConrext.ConsumptionInfo.MinimumCharge,
                NeedPayAmount = oldConrext.ConsumptionInfo.NeedPayAmount,
                OrderNum = oldConrext.ConsumptionInfo.OrderNum,
                PeopleNum = oldConrext.ConsumptionInfo.PeopleNum,
                PreferentialAmount = oldConrext.ConsumptionInfo.PreferentialAmount,
                PresentAmount = oldConrext.ConsumptionInfo.PresentAmount,
                ServiceFee = oldConrext.ConsumptionInfo.ServiceFee,
                SourceFillMinimumCharge = oldConrext.ConsumptionInfo.SourceFillMinimumCharge,
                SourceServiceFee = oldConrext.ConsumptionInfo.SourceServiceFee,
                SpecialPreferentialAmount = oldConrext.ConsumptionInfo.SpecialPreferentialAmount,
                CurrentNeedPayAmount = 0.00M,
                RepaymentConsumptionId = SnowFlakeUtil.GetId(),
            };
            // The id returned here is written on each payment row below to tie them to this
            // record.
            long RepaymentConsumptionId = ConsumptionBiz.Instance.SaveRepaymentConsumption(repaymentConsumption);
            var repaymentConsumptionPays = new List<RepaymentConsumptionPayInfo>();
            // One row per original payment, including payments later deleted or changed, each
            // flagged as Repayment with Normal status.
            foreach (var payment in oldConrext.Payments)
            {
                repaymentConsumptionPays.Add(new RepaymentConsumptionPayInfo()
                {
                    CreatedOn = payment.CreatedOn,
                    CreditCustomerName = payment.CreditCustomerName,
                    CreditDetailId = payment.CreditDetailId,
                    CreditorId = payment.CreditorId,
                    CreditUserName = payment.CreditUserName,
                    IsMemberCredit = payment.IsMemberCredit,
                    MemberCardId = payment.MemberCardId,
                    MemberId = payment.MemberId,
                    PaymentMoney = payment.PaymentMoney,
                    PaymentTypeId = payment.PaymentTypeId,
                    RepaymentConsumptionId = RepaymentConsumptionId,
                    TicketId = payment.TicketId,
                    TicketPattern = payment.TicketPattern,
                    StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                    RepaymentFlag = (int)RepaymentConsumptionPayFlag.Repayment,
                    RepaymentId = SnowFlakeUtil.GetId()
                });
            }
            ConsumptionBiz.Instance.SaveRepaymentConsumptionPay(repaymentConsumptionPays);
            #endregion
            #region 反结账记录
            // The POS log records the serial number and total money of the consumption being
            // reversed.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.RePayment, new OperationLogViewModelNew
            {
                BillId = context.ConsumptionInfo.ConsumptionId,
                BillSerial = context.ConsumptionInfo.SerialNumber,
                OperationDetail = string.Format("交易流水号:{0}|消费总金额:{1}", context.ConsumptionInfo.SerialNumber, context.ConsumptionInfo.Money),
            });
            #endregion
            return result;
        }

        #endregion
        #region 打印
        /// <summary>
        /// 获取账单打印的原始数据
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static List<CashDataSource> GetPrintSourceOfCashier(long orderId, bool isUpdatePrintTimes, long formatBillId)
        {
            // The print counter is raised only when the caller asks, and before the print data is
            // loaded.
            if (isUpdatePrintTimes)
            {
                ConsumptionBiz.Instance.IncreasePrintTimesOfCashierByOrderId(orderId);
            }
            return GetPrintSourceOfCashierByOrderId(orderId,formatBillId);
        }
        /// <summary>
        /// 获取扫码页面账单打印的原始数据
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static List<CashDataSource> GetPrintSourceOfReadPay(long orderId, bool showMemberEstimatePreferentialAmount = false)
        {
            // Loads the full settlement for the order. When UpdateEndTimerForNoStop returns true,
            // Refresh reloads it so the print data reflects that update.
            var consumption = new ConsumptionSettle(orderId);

            var isPaymentInfo = consumption.UpdateEndTimerForNoStop();
            if (isPaymentInfo == true)
            {
                consumption.Refresh();
            }
            var result = new List<CashDataSource>();
            consumption.Orders.ForEach(order =>
            {
                // One item is built per order. SetCashDataSourceTicketPayment takes the item by
                // ref, so it can change the item in place.
                var item = GetPrintSourceOfReadPay(consumption, order, consumption.MemberCardInfo, false);
                #region 处理优惠券/票券支付
                PrintBiz.Instance.SetCashDataSourceTicketPayment(ref item);
                #endregion
                // The member estimate is filled only when the caller asks for it and no member
                // card is attached to the bill.
                if ((showMemberEstimatePreferentialAmount) && (consumption.MemberCardInfo == null))
                {
                    item.MemberEstimatePreferentialAmount = consumption.GetMemberEstimatePreferentialAmount();
                }
                if (item != null)
                {
                    // For a multi-order bill, the last order takes whatever remains of the total
                    // received. With 300 received and earlier items of 120 and 100, the last item
                    // gets 80; its obligation is ShowPayAmount minus 80, and it never goes below
                    // 0.
                    if (consumption.Orders.Count > 1 && ReferenceEquals(order, consumption.Orders[consumption.Orders.Count - 1]))
                    {
                        item.ReceivedAmount = consumption.ReceivedAmount - result.Sum(a => a.ReceivedAmount);
                        item.TotalObligationAmount = item.ShowPayAmount - item.ReceivedAmount;
                        if (item.TotalObligationAmount < 0)
                        {
                            item.TotalObligationAmount = 0;
                        }
                    }
                    if (consumption.MemberCardInfo != null)
                    {
                        // When a card is attached, its coupon name becomes the card preferential
                        // remark on every item.
                        item.CardPreferentialRemark = consumption.MemberCardInfo.CouponName;
                    }
                    result.Add(item);
                }
            });
            return result;
        }
        #endregion
    }
}
