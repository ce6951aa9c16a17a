/*
 * Replaces a bill's earlier payment with a new one and then brings the bill's stored totals back
 * in line, with helpers that clear an old payment, save third-party payments and commit voucher
 * payments. PayAfterDeletePaymentId is the shared trigger: DisposeReplacePaymentInfo does nothing
 * while it is 0, and resets it once the old payment has been handled. The old payment is looked up
 * among PaymentItems and then either cleared or rewritten to its current amount. Inside one
 * database transaction, member score, SaleIncome and ChangeMoney are then recomputed from the
 * stored payment rows. TicketPayment checks every voucher, marks the tickets used through the
 * ticket proxy, and then inserts payment rows and ticket mappings, by default inside an XA
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DiningConfig = DALLALIN.RMS.DTO.DataModel.DiningConfigInfo;
using System.Windows.Forms;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// paymentPatternName and amount only feed the operation-log text. item is the replacement
        /// payment, and it is read only to undo it when handling the old payment fails.
        /// </summary>
        public void DisposeReplacePaymentInfo(string paymentPatternName, decimal amount, IPaymentItem item)
        {
            IPaymentItem oldItem = null;
            // Zero means no earlier payment is waiting to be replaced, so the method returns
            // without writing the POS log.
            if (PayAfterDeletePaymentId == 0)
            {
                return;
            }
            StringBuilder operationDes = new StringBuilder();
            string oldpname = string.Empty;
            try
            {
                ConsumptionPaymentInfo oldP = new ConsumptionPaymentInfo();
                // The stored old row supplies the pattern name for the log and the MemberCardId
                // that later decides whether the member trade is resettled. A missing row makes
                // the next line throw; the outer general catch logs that, and the POS log is
                // written with an empty description.
                oldP = ConsumptionPaymentBiz.Instance.GetById(PayAfterDeletePaymentId);
                oldpname = PaymentPatternBiz.Instance.GetById(oldP.PaymentTypeId).PaymentPatternName;
                operationDes.Append(string.Format("修改付款方式，由 {0} 修改为 {1} 金额：{2}", oldpname, paymentPatternName, amount));
                oldItem = null;
                // Every payment of every settle pattern is scanned. If the id appears more than
                // once, the last match wins.
                PaymentItems.ForEach(s => s.Payments.ForEach(p => {
                    if (p.PaymentId == PayAfterDeletePaymentId)
                    {
                        oldItem = p;
                    }
                }));
                // When the old payment is not among the current items, the method returns with
                // PayAfterDeletePaymentId still set and no POS log written.
                if (oldItem == null)
                {
                    return;
                }
                try
                {
                    // A zero-amount old item is cleared through ClearPaymentItemPay. Otherwise its
                    // stored row is rewritten to the item's current amount with no change given: a
                    // row whose item now holds 60 becomes ActuallyPayMoney 60, PaymentMoney 60,
                    // ChangeMoney 0.
                    if (oldItem.Amount == 0)
                    {
                        ClearPaymentItemPay(PayAfterDeletePaymentId);
                    }
                    else
                    {
                        // Member-card rows with a nonzero amount are left as they are.
                        if (oldItem.PatternType != PaymentPatternType.MemberCard)
                        {
                            // cp is built only to get the SaleIncome value. Only the four named
                            // columns are written.
                            var cp = oldItem.CreatePaymentInfo();
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(new ConsumptionPaymentInfo()
                            {
                                ActuallyPayMoney = oldItem.Amount,
                                PaymentMoney = oldItem.Amount,
                                ChangeMoney = 0,
                                PaymentId = oldItem.PaymentId,
                                SaleIncome = cp.SaleIncome
                            }, "ActuallyPayMoney,PaymentMoney,ChangeMoney,SaleIncome");
                        }
                    }
                    // Reset only after the old payment was handled without an exception.
                    PayAfterDeletePaymentId = 0;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("修改付款时删除原付款错误！", ex);
                    LogUtil.WriteBizLog("修改付款后没有正常删除原付款方式,原因：" + ex.Message);
                    // If the replacement item was passed in, its new payment is undone (the
                    // member-card charge is refunded, or the row deleted) and removed from the
                    // selection, so the bill is not paid twice. The MessageException thrown here
                    // is passed on to the caller by the outer handler below.
                    if (item != null)
                    {
                        if (item.PatternType == PaymentPatternType.MemberCard)
                        {
                            ReturnMemberCardPay(item, true);
                        }
                        else
                        {
                            ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                        }
                        SelectedPayment.Payments.Remove(item);
                        throw new MessageException("替换付款错误！" + ex.Message);
                    }
                    else
                    {
                        // With no replacement item, the totals are refreshed and the old row is
                        // deleted, ignoring any delete error. The flow then goes on to the
                        // recalculation below.
                        RefreshAllAmount();
                        try
                        {
                            ConsumptionPaymentBiz.Instance.DeleteByPaymentId(PayAfterDeletePaymentId);
                        }
                        catch
                        {

                        }
                        PayAfterDeletePaymentId = 0;
                    }
                }
                try
                {
                    DbUtil.DataManager.BeginTransaction();
                    // The recalculation uses the stored rows as read here, after the old payment
                    // was changed above.
                    List<ConsumptionPaymentInfo> cpIs = ConsumptionPaymentBiz.Instance.GetByConsumptionId(Consumption.ConsumptionId, false);
                    ConsumptionInfo consumptionModel = Consumption;
                    // mtd collects the names of the changed consumption columns for the final
                    // update.
                    List<string> mtd = new List<string>();
                    List<ConsumptionScoreInfo> scoreInfos = new List<ConsumptionScoreInfo>();
                    try
                    {
                        // Score errors are logged and rethrown, so the whole transaction is
                        // rolled back when rescoring fails.
                        if (MemberCardInfo != null && MemberCardInfo.AllowScore)
                        {
                            int oldScore = Consumption.Score;
                            // When the score changes, a negative entry for the whole old score is
                            // recorded, the member trade rows with payment id 0 are deleted, and a
                            // new positive score is settled. For example, old 50 and new 30 record
                            // -50 and then +30, not -20.
                            int NewScore = CalcScore(consumptionModel, cpIs);
                            if (oldScore != NewScore)
                            {
                                if (oldScore > 0)
                                {
                                    ConsumptionScoreInfo cS = new ConsumptionScoreInfo
                                    {
                                        ConsumptionScoreId = 0,
                                        CreatedOn = RMSDateTime.Now,
                                        ScoreData = string.Empty,
                                        SyncStatus = 0
                                    };
                                    ConsumptionScoreBiz.Instance.Create(cS, new UploadMemberScoreViewModel
                                    {
                                        ConsumptionId = consumptionModel.ConsumptionId,
                                        MemberCardId = MemberCardInfo.MemberCardId,
                                        MemberId = MemberCardInfo.MemberId,
                                        operatorId = consumptionModel.CreatedBy,
                                        Score = -oldScore,
                                        ScoreSerialNumber = Guid.NewGuid().ToString()
                                    });
                                    scoreInfos.Add(cS);
                                }
                                ConsumptionMemberTradeBiz.Instance.DeleteByConsumptionIdAndPaymentId(consumptionModel.ConsumptionId, 0);
                                if (NewScore > 0)
                                {
                                    scoreInfos.Add(SettleMember(consumptionModel, cpIs, NewScore));
                                }
                                mtd.Add("Score");
                                consumptionModel.Score = NewScore;
                            }
                            // The member trade is resettled when the score changed or when the old
                            // payment used this bill's member card. The card info is fetched again
                            // first; if that fetch fails, the cached info is used.
                            if (oldScore != NewScore || oldP.MemberCardId == MemberCardInfo.MemberCardId)
                            {
                                try
                                {
                                    MemberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(MemberCardInfo.MemberCardId, false);
                                }
                                catch (Exception ex1)
                                {
                                    LogUtil.Error("退款获取会员错误！", ex1);
                                }
                                SettleConsumptionMemberTrade(consumptionModel, MemberCardInfo, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("重算积分错误！", ex);
                        LogUtil.WriteBizLog("修改付款重算积分错误！");
                        throw;
                    }
                    // SaleIncome is the sum over all stored rows and is written only when it
                    // differs.
                    decimal T = cpIs.Sum(o => o.SaleIncome);
                    if (T != consumptionModel.SaleIncome)
                    {
                        consumptionModel.SaleIncome = T;
                        mtd.Add("SaleIncome");
                        ConsumptionBiz.Instance.UpdateConsumption(consumptionModel, "SaleIncome");
                    }

                    // Change is summed only over rows whose pattern type is 1, as ActuallyPayMoney
                    // minus PaymentMoney. A row of 100 paid against 88 adds 12. The pattern is
                    // looked up once per row.
                    decimal OC = cpIs.Sum(o =>
                    {
                        PaymentPatternInfo p = PaymentPatternBiz.Instance.GetById(o.PaymentTypeId);
                        if (p != null && p.PaymentPatternType == 1)
                        {
                            return o.ActuallyPayMoney - o.PaymentMoney;
                        }
                        return 0;
                    });
                    if (OC != consumptionModel.ChangeMoney)
                    {
                        mtd.Add("ChangeMoney");
                        consumptionModel.ChangeMoney = OC;
                        ConsumptionBiz.Instance.UpdateConsumption(consumptionModel, "ChangeMoney");
                    }
                    // SyncStatus is always reset, so this final update writes it together with
                    // every column named in mtd.
                    mtd.Add("SyncStatus");
                    consumptionModel.SyncStatus = 0;
                    ConsumptionBiz.Instance.UpdateConsumption(consumptionModel, string.Join(",", mtd));
                    DbUtil.DataManager.CommitTransaction();

                    // Score uploads run on a background task after the commit; that task is not
                    // awaited, so its failures are not seen here.
                    if (scoreInfos.Count > 0)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() => scoreInfos.ForEach(t => RMSPayApiService.UploadMemberScore(t)));
                    }
                }
                catch (Exception ex)
                {
                    DbUtil.DataManager.RollbackTransaction();
                    // throw ex resets the stack trace. Unless it is a MessageException, the outer
                    // catch then logs and swallows the error, and the POS log is still written.
                    throw ex;
                }
            }
            catch (MessageException)
            {
                // A MessageException reaches the caller and skips the POS log below.
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("替换支付错误！", ex);
            }

            // Also reached after errors swallowed by the general catch above.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReplacePaymentPattern, new OperationLogViewModelNew { BillId = Consumption.ConsumptionId, BillSerial = Consumption.SerialNumber, OperationDetail = operationDes.ToString() });
        }

        /// <summary>
        /// The item's own pattern name and amount go into the log, so the log describes the
        /// replacement item.
        /// </summary>
        private void DisposeReplacePaymentInfo(IPaymentItem item)
        {
            DisposeReplacePaymentInfo(item.PatternInfo.PaymentPatternName, item.Amount, item);
        }

        /// <summary>
        /// Rebuilds an item from the stored row and wraps it in an unselected SettlePayment, so the
        /// overload taking a pattern and an item can clear it. A missing row, a row with StatusCode
        /// 0, or a row of another bill is skipped.
        /// </summary>
        private void ClearPaymentItemPay(long payAfterDeletePaymentId)
        {
            ConsumptionPaymentInfo oldcp = ConsumptionPaymentBiz.Instance.GetById(payAfterDeletePaymentId);
            if (oldcp == null || oldcp.StatusCode == 0 || oldcp.ConsumptionId != Consumption.ConsumptionId)
            {
                return;
            }
            IPaymentItem oldItem = BasePaymentItem.Create(oldcp);
            oldItem.RestoreFromPayment(oldcp, LoadROMDataType.FromROM);
            SettlePayment oPayment = new SettlePayment { IsSelected = false, PaymentPattern = oldItem.PatternInfo, Payments = new List<IPaymentItem>() };
            oPayment.Payments.Add(oldItem);
            ClearPaymentItemPay(oPayment, oldItem);
        }
        private void ThirdPlatFormPayment(IPaymentItem item, ConsumptionPaymentInfo payment)
        {
            // Items of other pattern types return without any effect.
            if (item.PatternType != PaymentPatternType.ThirdPlatFormPay)
            {
                return;
            }
            // A failed insert of a third-party payment is logged and passed on to the caller.
            // item.PaymentId then keeps its earlier value.
            try
            {
                ConsumptionPaymentBiz.Instance.Add(payment);
                item.PaymentId = payment.PaymentId;
            }
            catch (Exception ex)
            {
                LogUtil.Error("第三方付款保存错误！", ex);
                throw;
            }

        }

        /// <summary>
        /// Any voucher whose ticket is not in Sale state aborts the whole batch with a
        /// MessageException before anything is written. Non-voucher items skip the check but are
        /// still stored in the loop below.
        /// </summary>
        private void TicketPayment(List<Tuple<IPaymentItem, ConsumptionPaymentInfo>> ticketPayments, bool useTran = true)
        {
            // 票券付款(票券接口得先提交，有事务处理)
            var ticketItems = ticketPayments.Select(o => o.Item1).ToList();
            List<uint> vids = new List<uint>();
            foreach (IPaymentItem ticketItem in ticketItems)
            {
                if (ticketItem.PatternType != PaymentPatternType.Voucher)
                {
                    continue;
                }
                // A voucher item without ticket data cannot be checked, so it fails the batch.
                if ((ticketItem as VoucherPaymentItem) == null || ((VoucherPaymentItem)ticketItem).Ticket == null)
                {
                    throw new MessageException("获取票券支付方式失败！");
                }
                //是否是可以存储的状态
                if (((VoucherPaymentItem)ticketItem).Ticket.TicketStatus != (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Sale)
                {
                    // Every status other than Sale ends in a throw. A used ticket that is not a
                    // TimesTicket names its organization when one is found, and Cancel gets its
                    // own message. All the rest, including a used TimesTicket, reach the generic
                    // message at the end.
                    if (((VoucherPaymentItem)ticketItem).Ticket.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Used)
                    {
                        //判断是否跨门店使用类
                        int useOrg = ((VoucherPaymentItem)ticketItem).Ticket.OrgId;
                        if (((VoucherPaymentItem)ticketItem).Ticket.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)
                        {
                            var BiOrgInfo = OrganizationBiz.Instance.FindOrganizationList(true).Find(t => t.OrganizationId == useOrg);
                            if (BiOrgInfo != null)
                                throw new MessageException(string.Format("票券[消费号{0}]在[{1}]已被使用！", ((VoucherPaymentItem)ticketItem).Ticket.TicketConsumeNo, BiOrgInfo.OrganizationName));
                            else throw new MessageException(string.Format("票券[消费号{0}]已被使用！", ((VoucherPaymentItem)ticketItem).Ticket.TicketConsumeNo));
                        }
                    }
                    else if (((VoucherPaymentItem)ticketItem).Ticket.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Cancel)
                    {
                        throw new MessageException(string.Format("票券【消费号{0}】已被作废！", ((VoucherPaymentItem)ticketItem).Ticket.TicketConsumeNo));
                    }
                    throw new MessageException(string.Format("该票券不是已售出状态，票券【消费号{0}】不能使用！", ((VoucherPaymentItem)ticketItem).Ticket.TicketConsumeNo));
                }
                // The ids are only counted, to decide below whether the database step runs.
                vids.Add((uint)ticketItem.TicketData.TicketId);

            }

            StringBuilder strSql = new StringBuilder();
            // The staff id falls back to 0 when there is no current context user.
            int staff = ServiceContext.Current == null || ServiceContext.Current.ContextUser == null || ServiceContext.Current.ContextUser.User == null ? 0 : (int)ServiceContext.Current.User.StaffId;
            var ticketParams = GetTicketPayParams(ticketItems, Dishes);
            // The proxy is called before the transaction, even when no item is a voucher. Any
            // non-blank text it returns is executed as SQL against the RZB data manager inside the
            // transaction.
            string msg = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ticketParams, (uint)staff, Consumption.ConsumptionId);//将票券状态批量更新为已使用
            // With no voucher ids, nothing is stored, including the payment rows of non-voucher
            // items.
            if (vids != null && vids.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(msg)) { strSql.AppendLine(msg); }
                string sql = strSql.ToString();
                TransactionManager tb = null;
                // With useTran false, no transaction manager is created, and the writes run
                // without XA start, commit or rollback.
                if (useTran)
                    tb = DbUtil.GetTransactionManager();
                try
                {
                    if (useTran)
                        tb.XAStart();
                    if (!string.IsNullOrWhiteSpace(sql))
                    {
                        DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql);
                    }
                    foreach (var e in ticketPayments)
                    {
                        // For a TimesTicket item, the use count is stored in the row's Remark
                        // before the insert.
                        if (e.Item1.TicketPatternType == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)  //击鼓传花类的将使用次数记录到付款明细
                        {
                            e.Item2.Remark = e.Item1.TicketUseTimes.ToString();
                        }
                        ConsumptionPaymentBiz.Instance.Add(e.Item2);
                        e.Item1.PaymentId = e.Item2.PaymentId;
                        // Each item is cast to VoucherPaymentItem to reach its mapping, which then
                        // gets the newly assigned PaymentId.
                        var mapping = (e.Item1 as VoucherPaymentItem).TickMapping;
                        mapping.PaymentId = e.Item2.PaymentId;
                        ConsumptionPaymentTicketMappingBiz.Instance.AddMappings(mapping);
                    }
                    if (useTran)
                        tb.XACommit();
                }
                catch (Exception ex)
                {
                    if (useTran)
                    {
                        // Pools are cleared with the error before the XA rollback. Any failure
                        // reaches the caller as a MessageException carrying the original message.
                        DbUtil.ClearPools(ex);
                        tb.XARollback();
                    }
                    LogUtil.Error("票券付款错误", ex);
                    throw new MessageException("票券付款错误：" + ex.Message);
                }
            }
        }
    }
}
