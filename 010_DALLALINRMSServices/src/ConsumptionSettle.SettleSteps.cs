/*
 * Holds the steps ConsumptionSettle runs around settling a bill. They assign change to a payment,
 * link orders, refresh the member card, compute and save scores, and record re-settlement. They
 * also post to external systems, refund pending barcode payments and undo single payments. The
 * rest check invoice amounts and tickets, collect dishes for kitchen printing, log, and roll back.
 * Most steps read shared instance state such as UsedPaymentItems, Orders, Dishes, MemberCardInfo
 * and ConsumptionPayments, and several write it back. SettleConsumption refreshes MemberCardInfo,
 * which CalcScore and SettleMember read, and SettlePayments returns the payment list that those
 * steps take as input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Member;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.BarcodePay;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle
    {
        /// <summary>
        /// 结算付款：找零记在可找零的付款中面额最大的一笔上（实收减找零为付款金额），
        /// 更新各付款记录，返回本单的付款记录。
        /// </summary>
        private List<ConsumptionPaymentInfo> SettlePayments(ConsumptionInfo consumption)
        {
            // Change is assigned only when there is some. Among the payments whose pattern allows
            // change, the one with the largest face amount takes it; if none allows change, no
            // payment records it.
            IPaymentItem changeItem = consumption.ChangeMoney > 0
                ? UsedPaymentItems.FindAll(o => o.PatternInfo.IsChange == 1).OrderByDescending(o => o.FaceAmount).FirstOrDefault()
                : null;
            List<ConsumptionPaymentInfo> payments = new List<ConsumptionPaymentInfo>();
            foreach (IPaymentItem item in UsedPaymentItems)
            {
                ConsumptionPaymentInfo info = item.CreatePaymentInfo();
                info.ConsumptionId = consumption.ConsumptionId;
                if (item == changeItem)
                {
                    info.ChangeMoney = consumption.ChangeMoney;
                    // Example: 100 tendered on an 86 bill with change 14 records PaymentMoney 86
                    // and ChangeMoney 14.
                    info.PaymentMoney = item.Amount - consumption.ChangeMoney;
                    // Payment properties 2 and 3 keep the SaleIncome from CreatePaymentInfo, while
                    // any other property counts the net payment as sales income.
                    if (item.PatternInfo.PaymentProperty != 2 && item.PatternInfo.PaymentProperty != 3)
                    {
                        info.SaleIncome = info.PaymentMoney;
                    }
                }
                // Only the listed columns are written, so the other fields of the stored payment
                // row stay as they are.
                ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(info, "PaymentMoney,ActuallyPayMoney,ChangeMoney,SaleIncome");
                payments.Add(info);
            }
            // The settled list replaces ConsumptionPayments, which ClearPaymentItemPay and the
            // upload model read later.
            ConsumptionPayments = payments;
            return payments;
        }

        /// <summary>
        /// 保存各订单的结账状态（结账时间、营业日、账单、会员等已在结账时写到订单上）
        /// </summary>
        private void SettleOrders(ConsumptionInfo consumption)
        {
            foreach (var order in Orders)
            {
                // Each order is linked to the bill before saving. UpdateOrder gets the whole order
                // object, so settle fields already set on it are saved too.
                order.Order.ConsumptionId = consumption.ConsumptionId;
                OrderBiz.Instance.UpdateOrder(order.Order);
            }
        }

        /// <summary>
        /// 结账前从会员系统重新读取会员卡（等级、积分、余额），积分按最新的卡计算；读取失败时沿用已加载的卡。
        /// </summary>
        private void SettleConsumption()
        {
            if (MemberCardInfo == null || MemberCardInfo.MemberCardId <= 0)
            {
                return;
            }
            try
            {
                MemberCardViewModel card = ROMMemberProxy.Instance.GetMemberInfoByCardId(MemberCardInfo.MemberCardId, false);
                // A null card keeps the loaded one, as does any exception, which is only logged,
                // so the member system cannot stop settlement at this step.
                if (card != null)
                {
                    MemberCardInfo = card;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("结账读取会员信息错误！", ex);
            }
        }

        /// <summary>
        /// 反结账后再次结账：把本次应收记到最近一次反结账记录上（与原应收的差额即补收或退回的金额）
        /// </summary>
        private void AddRepaymentConsumption(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments)
        {
            // Only a re-settlement touches the repayment record; a first settlement returns here.
            if (!IsReSettle)
            {
                return;
            }
            RepaymentConsumptionBiz.Instance.UpdateRepaymentConsumption(consumption.ConsumptionId, consumption.NeedPayAmount);
        }

        /// <summary>
        /// 结账后在后台向开启的外接系统推送本单（调用方传入副本）
        /// </summary>
        private static void PostConsumption(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes)
        {
            // The posting runs as a background task and is not awaited, so settlement goes on
            // without waiting for external systems.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                ExternalSystems.NewExternalDataFactory.PostDataForSettled(consumption, payments, dishes);
            });
        }

        /// <summary>
        /// 执行一笔待退的扫码支付退款（反结账、退单时只登记了退款记录）：向支付通道退款并记录结果。
        /// 通道退款失败时记为失败并抛出异常。
        /// </summary>
        private static void ReturnOfflineRefundPay(ConsumptionOnlinePayRefundInfo refundInfo)
        {
            if (refundInfo == null)
            {
                return;
            }
            // The refund needs the original online payment for its serial number, platform and
            // trade amount. When that payment is missing, the refund is marked failed before the
            // exception is thrown.
            ConsumptionOnlinePayInfo onlinePayInfo = ConsumptionOnlinePayBiz.Instance.Get(refundInfo.ConsumptionOnlinePayId);
            if (onlinePayInfo == null)
            {
                ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Fail, "", "未找到付款记录");
                throw new MessageException("未找到付款记录！");
            }
            OnlinePayResult refundResult = BarcodePayService.BarCodePayRefund(onlinePayInfo.PaySerialNum, (BarcodePayType)onlinePayInfo.PayPlatform,
                refundInfo.RefundTradeNo, refundInfo.RefundMoney, onlinePayInfo.TradeMoney, PaymentAccountApplyScene.WindowsPOSRestaurant, refundInfo.MainTableId);
            // Only a Success status counts. Any other status stores the channel's transaction ID
            // and error message, then throws so the caller stops.
            if (refundResult.Status == OnlinePayResultStatus.Success)
            {
                ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Success, refundResult.TransactionId, "");
                // A log entry is written only for a successful refund, with the amount formatted
                // to two decimals.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.RefundAmount, new OperationLogViewModelNew()
                {
                    BillId = refundInfo.ConsumptionId,
                    OperationDetail = string.Format("扫码支付退款{0}", CommonUtil.ToFixedStr(refundInfo.RefundMoney, 2))
                });
            }
            else
            {
                ConsumptionOnlinePayBiz.Instance.UpdateRefundStatus(refundInfo.RefundId, RefundStatus.Fail, refundResult.TransactionId, refundResult.ErrMsg);
                throw new MessageException(string.Format("退款失败：{0}", refundResult.ErrMsg));
            }
        }

        /// <summary>
        /// 本单会员可得积分：按会员卡当前适用的积分策略计算（见 BusinessLogicBiz.CalculateMemberScore），
        /// 非会员单、设置了不积分的账单为 0。
        /// </summary>
        private int CalcScore(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments)
        {
            // Any of these conditions yields 0, so a bill with NoScore set to 1 or without a card
            // earns nothing even when a strategy exists.
            if (consumption == null || consumption.NoScore == 1 || consumption.MemberCardId <= 0 || MemberCardInfo == null)
            {
                return 0;
            }
            MemScoreStrategyDTO strategy = MemScoreStrategyBiz.Instance.GetCurrentMemScoreStrategy(MemberCardInfo);
            // The calculated score is truncated by the int cast; for example, 12.9 becomes 12.
            return (int)BusinessLogicBiz.CalculateMemberScore(strategy, consumption, payments, Dishes,
                DishBiz.Instance.FindDishViewList(),
                PaymentPatternBiz.Instance.FindPaymentPatternList(),
                MemberCardInfo);
        }

        /// <summary>
        /// 保存本单会员积分记录（待上传到会员系统），没有会员或积分不大于 0 时不保存，返回 null。
        /// </summary>
        private ConsumptionScoreInfo SettleMember(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, int score)
        {
            // Null is returned instead of saving when there is nothing to upload, so callers must
            // handle null.
            if (score <= 0 || consumption == null || consumption.MemberCardId <= 0 || MemberCardInfo == null)
            {
                return null;
            }
            // The new row starts with ID 0, empty score data and sync status 0, and Create
            // receives it together with the upload model.
            ConsumptionScoreInfo scoreInfo = new ConsumptionScoreInfo
            {
                ConsumptionScoreId = 0,
                CreatedOn = RMSDateTime.Now,
                ScoreData = string.Empty,
                SyncStatus = 0
            };
            // A new GUID per call gives each score upload its own serial number.
            ConsumptionScoreBiz.Instance.Create(scoreInfo, new UploadMemberScoreViewModel
            {
                ConsumptionId = consumption.ConsumptionId,
                MemberCardId = MemberCardInfo.MemberCardId,
                MemberId = MemberCardInfo.MemberId,
                operatorId = consumption.CreatedBy,
                Score = score,
                ScoreSerialNumber = Guid.NewGuid().ToString()
            });
            return scoreInfo;
        }

        /// <summary>
        /// 撤销一笔付款：按付款方式退回（会员卡退回储值、挂账退回额度、票券恢复为售出、团购券撤销、
        /// 线上支付原路退款），其余付款直接删除付款记录；然后从付款方式中移除并重算金额。
        /// </summary>
        /// <param name="payment">付款所属的付款方式</param>
        /// <param name="item">要撤销的付款</param>
        public void ClearPaymentItemPay(SettlePayment payment, IPaymentItem item)
        {
            if (payment == null || item == null)
            {
                return;
            }
            // The pattern type decides how the money goes back. Member card, credit and voucher
            // payments each have their own return, called with useTran true so each runs in its
            // own transaction.
            switch (item.PatternType)
            {
                case PaymentPatternType.MemberCard:
                    ReturnMemberCardPay(item, true);
                    break;
                case PaymentPatternType.Credit:
                    ReturnCreditPay(item, true);
                    break;
                case PaymentPatternType.Voucher:
                    ReturnTicketPay(item, true);
                    break;
                case PaymentPatternType.ThirdPlatFormPay:
                    // Third-party platform payments split three ways. Coupon payments go through
                    // the coupon return, and online payments with an order ID and a positive face
                    // amount are refunded in full. Anything else only loses its payment row.
                    if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PatternInfo))
                    {
                        ReturnMTTicketPay(item, true, out string infoMsg);
                        if (!string.IsNullOrEmpty(infoMsg))
                        {
                            // A coupon return message is only logged as a warning, so the payment
                            // is still removed below.
                            LogUtil.Warn("撤销团购券付款：" + infoMsg);
                        }
                    }
                    else if (item.IsFromOnline == 1 && item.OnlinePayOrderId > 0 && item.FaceAmount > 0)
                    {
                        ReturnWXOrAlipayPaymentAmount(item, item.FaceAmount, true);
                    }
                    else
                    {
                        ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                    }
                    break;
                default:
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                    break;
            }
            // The item leaves the in-memory lists only after its return succeeds. If a return
            // throws, the item stays and amounts are not recomputed.
            payment.Payments.Remove(item);
            ConsumptionPayments?.RemoveAll(p => p.PaymentId == item.PaymentId);
            RefreshAllAmount();
        }

        /// <summary>
        /// 已登记的发票金额不能超过可开发票的付款金额（见 GetMaxInvoiceMoney）
        /// </summary>
        private void CheckInvoiceAmount()
        {
            // A bill with no invoice amount skips the check.
            if (Consumption.InvoiceMoney <= 0m)
            {
                return;
            }
            decimal maxInvoiceMoney = GetMaxInvoiceMoney();
            // Example: an invoice of 200 against a maximum of 180 throws and shows both amounts,
            // while exactly 180 passes.
            if (Consumption.InvoiceMoney > maxInvoiceMoney)
            {
                throw new MessageException(string.Format("发票金额{0}大于可开发票金额{1}，请修改发票金额后再结账",
                    CommonUtil.ToFixedStr(Consumption.InvoiceMoney), CommonUtil.ToFixedStr(maxInvoiceMoney)));
            }
        }

        /// <summary>
        /// 结账前再校验一次已使用的票券（有效期、使用场景、互斥等），不满足时抛出异常，结账中止。
        /// </summary>
        private void ValidTicketPaymentForSettle()
        {
            // Payments without ticket data are skipped, and the filtered list is copied with
            // ToList, so VerifyTicket runs over a snapshot rather than the live UsedPaymentItems.
            foreach (IPaymentItem item in UsedPaymentItems.Where(o => o.IsTicketPay && o.TicketData != null).ToList())
            {
                VerifyTicket(item.TicketData, item, true);
            }
        }

        /// <summary>
        /// 结账时需要厨打的菜品：各订单未退的点菜明细
        /// </summary>
        private PrtOrderCollection GetPrintOrderCollection()
        {
            PrtOrderCollection collection = new PrtOrderCollection();
            foreach (var order in Orders)
            {
                // Dishes with a nonzero ReturnOrderDishId are left out. Each order still gets an
                // entry, even when its list is empty.
                collection.Add(order.Order.OrderId, order.Dishes
                    .Where(d => d.ReturnOrderDishId == 0)
                    .Select(d => d.OrderDishId)
                    .ToList());
            }
            return collection;
        }

        /// <summary>
        /// 记录结账操作日志
        /// </summary>
        /// <param name="consumption">账单</param>
        /// <param name="tableNames">结账的桌台，逗号分隔</param>
        private void AddLogBySettle(ConsumptionInfo consumption, string tableNames)
        {
            // The detail joins the serial number, tables and amount due with "|" separators.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PayTheBill, new OperationLogViewModelNew
            {
                BillId = consumption.ConsumptionId,
                BillSerial = consumption.SerialNumber,
                OperationDetail = string.Format("交易流水号:{0}|桌台:{1}|应收金额:{2}", consumption.SerialNumber, tableNames, CommonUtil.ToFixedStr(consumption.NeedPayAmount)),
            });
        }

        /// <summary>
        /// 回滚结账事务，返回给收银员的结果说明；回滚本身失败时也只记日志并返回说明。
        /// </summary>
        /// <param name="clearPools">回滚前是否先清除连接池（调用方已清除时为 false）</param>
        /// <param name="exception">导致回滚的异常</param>
        private string RollbackTran(bool clearPools, Exception exception = null)
        {
            // Pools are cleared only when the caller asks for it and passes the exception, since
            // ClearPools takes that exception.
            if (clearPools && exception != null)
            {
                DbUtil.ClearPools(exception);
            }
            // Rollback failures are caught and logged, so this method returns a message in both
            // cases instead of throwing.
            try
            {
                DbUtil.DataManager.RollbackTransaction();
                return "结账失败，数据已回滚";
            }
            catch (Exception ex)
            {
                LogUtil.Error("结账失败后回滚事务出错！", ex);
                return "结账失败，数据回滚失败";
            }
        }

        /// <summary>
        /// 快餐单结账后不再有要恢复的当前单据
        /// </summary>
        private void SaveCurrentOrderToLoad()
        {
            // Passing 0 to the overload leaves no order to be restored.
            SaveCurrentOrderToLoad(0L);
        }
    }
}
