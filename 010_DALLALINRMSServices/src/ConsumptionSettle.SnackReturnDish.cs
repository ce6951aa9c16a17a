/*
 * Performs a return-dish re-settlement for a quick-service order (OrderProperty 3) that has
 * already been paid, inside one database transaction. It first splits each requested third-party
 * refund across the consumption's existing payments of that type, largest first. It then records
 * the dish return, adds the new non-member, non-third-party payment lines and rebuilds the
 * settlement so the reduced bill is recalculated. Next it clamps discounts, reverses third-party
 * and member payments, recomputes member score and rewrites the order and consumption rows. After
 * commit it runs side effects such as refund messages, score upload, member trade sync, mall
 * upload and kitchen printing; failures there are only logged.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using LeShuaPay;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Member;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 厅面行政单结账。
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 小票反结账退菜
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="isReturnConsumptionService"></param>
        public static void SubmitSettleBySnackReturnDish(ReturnDishParameterDTO parameter, bool isReturnConsumptionService = false)
        {
            // Parameter validation runs before any database read, so a malformed request never
            // opens a transaction.
            ReturnDishParameterValidate(parameter);

            var consumption = ConsumptionBiz.Instance.GetConsumptionByOrderId(parameter.OrderId);
            if (consumption == null)
            {
                throw new MessageException("无法找到消费单");
            }

            // Only quick-service consumptions (OrderProperty 3) may go through this path; any
            // other order is rejected with the configured return-dish wording.
            if (consumption == null || consumption.OrderProperty != 3)
            {
                throw new MessageException("非快餐订单，不允许" + ROMConfig.ReturnDishDescption);
            }

            // Deep copy of the consumption as it was before the return; later only its
            // OrderProperty is written back onto the rebuilt consumption.
            var oldConsumption = ObjectCopyUtil.DeepClone(consumption);

            // This first settlement snapshot is used only to read the current payment lines for
            // refund allocation; it is rebuilt after the return is stored.
            var cs = new ConsumptionSettle(parameter.OrderId, SettleMode.ReturnDish);
            // Only the first third-party payment item of each ThirdPaymentType (2, 1 and 12) is
            // picked; each gets its own refund allocation below.
            var wxReturn = parameter.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PatternInfo.ThirdPaymentType == 2);
            var alReturn = parameter.PaymentItems.Find(o =>
                                                    o.PatternType == PaymentPatternType.ThirdPlatFormPay &&
                                         o.PatternInfo.ThirdPaymentType == 1);
            IPaymentItem unionReturn =
                parameter.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PatternInfo.ThirdPaymentType == 12);

            var wxPayment = new List<ConsumptionPaymentInfo>();
            var alPayment = new List<ConsumptionPaymentInfo>();
            var unionPayment = new List<ConsumptionPaymentInfo>();

            if (wxReturn != null)
            {
                //扣减权重由大到小
                var dic = cs.ConsumptionPayments.FindAll(o => o.PaymentTypeId == wxReturn.PatternInfo.PaymentPatternId).OrderByDescending(o => o.PaymentMoney).ToList();
                decimal wxvalue = Math.Abs(wxReturn.Amount);
                foreach (var item in dic)
                {
                    // The refund entry is a clone, so it keeps the original PaymentId,
                    // IsFromOnline and OnlinePayOrderId needed to match and reverse the payment
                    // later.
                    var refundPayment = item.DeepCloneByEmit();
                    if (item.PaymentMoney < wxvalue)
                    {
                        refundPayment.PaymentMoney = item.PaymentMoney;
                    }
                    else
                    {
                        refundPayment.PaymentMoney = wxvalue;
                    }

                    wxPayment.Add(refundPayment);
                    wxvalue -= item.PaymentMoney;

                    if (wxvalue <= 0)
                    {
                        break;
                    }
                }

                // If the matching payments cannot cover the requested amount (for example lines
                // totalling 35 against a refund of 50), the split sum differs and the whole
                // request is rejected before any write.
                if (wxPayment.Sum(o => o.PaymentMoney) != Math.Abs(wxReturn.Amount))
                {
                    throw new MessageException("微信退款金额错误！");
                }
            }
            // Same largest-first allocation, applied to the ThirdPaymentType 1 item.
            if (alReturn != null)
            {
                //扣减权重由大到小
                var dic = cs.ConsumptionPayments.FindAll(o => o.PaymentTypeId == alReturn.PatternInfo.PaymentPatternId).OrderByDescending(o => o.PaymentMoney).ToList();
                decimal wxvalue = Math.Abs(alReturn.Amount);
                foreach (var item in dic)
                {
                    var refundPayment = item.DeepCloneByEmit();
                    if (item.PaymentMoney < wxvalue)
                    {
                        refundPayment.PaymentMoney = item.PaymentMoney;
                    }
                    else
                    {
                        refundPayment.PaymentMoney = wxvalue;
                    }

                    alPayment.Add(refundPayment);
                    wxvalue -= item.PaymentMoney;

                    if (wxvalue <= 0)
                    {
                        break;
                    }
                }

                if (alPayment.Sum(o => o.PaymentMoney) != Math.Abs(alReturn.Amount))
                {
                    throw new MessageException("微信退款金额错误！");
                }
            }
            // Same largest-first allocation, applied to the ThirdPaymentType 12 item.
            if (unionReturn != null)
            {
                //扣减权重由大到小
                var dic = cs.ConsumptionPayments.FindAll(o => o.PaymentTypeId == unionReturn.PatternInfo.PaymentPatternId).OrderByDescending(o => o.PaymentMoney).ToList();
                decimal wxvalue = Math.Abs(unionReturn.Amount);
                foreach (var item in dic)
                {
                    var refundPayment = item.DeepCloneByEmit();
                    if (item.PaymentMoney < wxvalue)
                    {
                        refundPayment.PaymentMoney = item.PaymentMoney;
                    }
                    else
                    {
                        refundPayment.PaymentMoney = wxvalue;
                    }

                    unionPayment.Add(refundPayment);
                    wxvalue -= item.PaymentMoney;

                    if (wxvalue <= 0)
                    {
                        break;
                    }
                }

                if (unionPayment.Sum(o => o.PaymentMoney) != Math.Abs(unionReturn.Amount))
                {
                    throw new MessageException("微信退款金额错误！");
                }
            }
            // A distributed XA transaction is chosen when member cards, online wx/al refunds or
            // tickets are involved; otherwise a plain local transaction on the default data
            // manager is used.
            bool needXaDtc = consumption.MemberCardId > 0
                     || parameter.PaymentItems.Exists(o => o.PatternType == PaymentPatternType.MemberCard)
                     || wxPayment.Exists(o => o.IsFromOnline > 0)
                     || alPayment.Exists(o => o.IsFromOnline > 0)
                     || parameter.PaymentItems.Exists(o => o.TicketId > 0);

            // committed separates failures before commit, which roll back and rethrow, from
            // failures after commit, which are only logged.
            TransactionManager tm = null;
            bool committed = false;
            List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> returnDishResult = null;

            List<LocalPrintReturnResult> localPrintResult = null;
            try
            {
                if (needXaDtc)
                {
                    tm = DbUtil.GetTransactionManager();
                    tm.XAStart();
                }
                else
                {
                    DbUtil.DataManager.BeginTransaction();
                }
                // Signed sum of all requested payment amounts, taken before any write; a nonzero
                // value later triggers the separate difference upload after commit.
                decimal smallValue = parameter.PaymentItems.Sum(a => a.Amount);
                //订单退菜
                returnDishResult = BusinessService.Instance.InternalCreateDishReturn(parameter.OrderId, parameter.OrderDishId, parameter.ReturnNum, parameter.ReasonId, parameter.Authorizer, null, false);
                //反结完成将已完成的订单修改为就餐中
                OrderBiz.Instance.UpdateOrderStatus(parameter.OrderId, DiningOrderStatus.Take);
                // Member-card and third-party items are excluded here because they are handled as
                // reversals of existing payments rather than as new payment rows.
                var tempPayments = new List<ConsumptionPaymentInfo>();
                parameter.PaymentItems.ForEach(o =>
                                               {
                                                   if (o.PatternType == PaymentPatternType.MemberCard || o.PatternType == PaymentPatternType.ThirdPlatFormPay)
                                                   {
                                                       return;
                                                   }
                                                   //会员支付抵扣会员卡余额在ConsumptionHandleFactory.DealMemberPayment中直接生成
                                                   tempPayments.Add(o.CreatePaymentInfo());
                                               });

                // Each new row gets a fresh snowflake id and is tied to this consumption;
                // member-card rows carry no sale income.
                tempPayments.ForEach(o =>
                                     {
                                         o.PaymentId = SnowFlakeUtil.GetId();
                                         o.PaymentMoney = o.PaymentMoney;
                                         if (o.MemberCardId > 0)
                                         {
                                             o.SaleIncome = 0;
                                         }
                                         o.ActuallyPayMoney = o.PaymentMoney;
                                         o.ConsumptionId = consumption.ConsumptionId;
                                         o.CreatedOn = RMSDateTime.Now;
                                         o.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                                     });
                // Zero-amount rows are dropped so only real money movements are stored.
                tempPayments = tempPayments.FindAll(o => Math.Abs(o.PaymentMoney) > 0);
                ConsumptionPaymentBiz.Instance.Add(tempPayments);

                //生成消费单时是可以改变厅面行政单的内容的，主要是后续计算赠送积分，所以重新生成最新内容。
                cs = new ConsumptionSettle(parameter.OrderId, SettleMode.ReturnDish);

                // Runs on the rebuilt settlement, which already includes the return line created
                // above.
                BusinessService.Instance.CrossOrderReturnDish(cs, parameter.OrderId, parameter.OrderDishId);

                //将原订单的配料退单(生成将退菜品的相同配料的退单)
                InsertImsBomForReSettle(parameter.OrderId);

                // Small-change rounding is enabled with a zero small amount, and automatic
                // full-cut recalculation is turned off so the stored full-cut value is kept and
                // only clamped below.
                cs.NeedSmall = true;
                cs.NeedFullCutAmount = false;
                cs.SmallAmount = 0;

                // The service fee is either removed completely when the caller asks to return it,
                // or carried over unchanged from the stored consumption.
                if (cs.Mode == SettleMode.ReturnDish)
                {
                    if (isReturnConsumptionService)
                    {
                        cs.ServiceFee = cs.LastServiceFee = 0m;
                    }
                    else
                    {
                        cs.ServiceFee = cs.Consumption.ServiceFee;
                        cs.LastServiceFee = cs.Consumption.ServiceFee;
                    }
                }
                ConsumptionScoreInfo consumptionScore = null;
                #region 反结账后检查折扣和全单优惠金额是否大于实收金额
                // Keeps the combined discounts from exceeding what is left to sell after the
                // return.
                if (cs.Consumption.ManualCutMoney > 0 || cs.Consumption.FullCutAmount > 0)
                {
                    // The value compared against the discounts is the stored dish sale amount plus
                    // the first returned line's sale amount.
                    var disAmout = cs.Consumption.DishSaleAmount + returnDishResult[0].DishSaleAmount;
                    if (disAmout <= cs.Consumption.ManualCutMoney + cs.Consumption.FullCutAmount)
                    {
                        if (cs.Consumption.FullCutAmount > 0 && cs.Consumption.ManualCutMoney > 0)
                        {
                            if (disAmout <= 0)
                            {
                                cs.Consumption.FullCutAmount = cs.Consumption.ManualCutMoney = 0;
                            }
                            else
                            {
                                // Both discounts are scaled down in proportion. Example: full cut
                                // 20, manual cut 30, remaining 40 gives full cut 20/50*40 = 16.00
                                // and manual cut 24; manual takes the remainder so the two add up
                                // exactly.
                                cs.Consumption.FullCutAmount = (cs.Consumption.FullCutAmount / (cs.Consumption.FullCutAmount + cs.Consumption.ManualCutMoney) * disAmout)
                        .ToFixed(2);

                                cs.Consumption.ManualCutMoney = disAmout - cs.Consumption.FullCutAmount;
                            }
                        }
                        else if (cs.Consumption.FullCutAmount > 0)
                        {
                            // With only one discount present, that discount is set to the
                            // remaining amount and never drops below zero.
                            cs.Consumption.FullCutAmount = disAmout;
                            if (cs.Consumption.FullCutAmount <= 0)
                            {
                                cs.Consumption.FullCutAmount = 0;
                            }
                        }
                        else if (cs.Consumption.ManualCutMoney > 0)
                        {
                            cs.Consumption.ManualCutMoney = disAmout;
                            if (cs.Consumption.ManualCutMoney <= 0)
                            {
                                cs.Consumption.ManualCutMoney = 0;
                            }
                        }
                    }
                }
                #endregion
                // A zero full-cut amount also clears its activity id so no promotion stays linked
                // to the bill.
                if (cs.Consumption.FullCutAmount <= 0)
                {
                    cs.Consumption.FullCutAmount = 0;
                    cs.Consumption.FullCutActivityId = 0;
                }
                // Totals are recalculated after the service fee and discount changes, before any
                // payment reversal reads them.
                cs.RefreshAllAmount();

                // All three allocations are merged into one list so they share a single reversal
                // loop.
                wxPayment.AddRange(unionPayment);
                wxPayment.AddRange(alPayment);

                var refundAlipayMq = false;
                List<int> payOrderIdMq = new List<int>();
                // Each refund slice is matched to its used payment item by PaymentId; online
                // payments are reversed and their pay order ids collected for the post-commit
                // refund message, while offline ones are only adjusted locally.
                foreach (var payment in wxPayment)
                {
                    var paymentItem = cs.UsedPaymentItems.Find(o => o.PaymentId == payment.PaymentId);
                    if (payment.IsFromOnline > 0)
                    {
                        cs.ReturnWXOrAlipayPaymentAmount(paymentItem, payment.PaymentMoney);
                        refundAlipayMq = true;
                        payOrderIdMq.Add(payment.OnlinePayOrderId);
                    }
                    else
                    {
                        cs.ReturnWXOrAlipayPaymentAmountForOffline(paymentItem, payment.PaymentMoney);
                    }
                }

                // Defaults to the stored score; it is replaced by the recalculated score only on
                // the XA path for a member consumption.
                var oldScore = consumption.Score;
                var earlyAccount = new List<HQMemberPaymentDTO>();
                #region 退款支付方式
                // Member-card refunds and score recalculation only run on the XA path, since that
                // path is the one opened when member cards are involved.
                if (needXaDtc)
                {
                    earlyAccount = HandleMemberPaymentReturn(parameter.PaymentItems.FindAll(p => p.PatternType == PaymentPatternType.MemberCard), cs.ConsumptionPayments, cs.Consumption.ConsumptionId);

                    #region 退款支付方式
                    // The settlement is refreshed after the member refunds so the score is
                    // computed from the updated payments and dishes.
                    cs.Refresh();
                    if (consumption.MemberCardId > 0 && cs.MemberCardInfo != null)    //会员
                    {

                        oldScore = (int)BusinessLogicBiz.CalculateMemberScore(MemScoreStrategyBiz.Instance.GetCurrentMemScoreStrategy(cs.MemberCardInfo),
                                                        cs.GetConsumptionInfo(), cs.ConsumptionPayments, cs.Dishes,
                                                        DishBiz.Instance.FindDishViewList(),
                                                        PaymentPatternBiz.Instance.FindPaymentPatternList(),
                                                        cs.MemberCardInfo);
                        if (consumption.Score != oldScore)
                        {
                            // Difference between the stored score and the recalculated score; a
                            // positive value means the member earned too much and must lose
                            // points.
                            int score = consumption.Score - oldScore;    //积分差额
                            if (score > 0)   //积分为负（减少）时上传积分
                            {
                                // A lost-score record is queued and uploaded after commit with the
                                // negated difference, for example stored 120, recalculated 100
                                // uploads -20.
                                consumptionScore = new ConsumptionScoreInfo()
                                {
                                    ConsumptionScoreId = 0,
                                    CreatedOn = RMSDateTime.Now,
                                    ScoreData = string.Empty,
                                    SyncStatus = (int)SyncStatus.Yes
                                };
                                ConsumptionScoreBiz.Instance.Create(consumptionScore, new UploadMemberScoreViewModel()
                                {
                                    ConsumptionId = consumption.ConsumptionId,
                                    MemberCardId = cs.MemberCardInfo.MemberCardId,
                                    MemberId = cs.MemberCardInfo.MemberId,
                                    operatorId = (int)ServiceContext.Current.User.StaffId,
                                    Score = -score,
                                    ScoreSerialNumber = Guid.NewGuid().ToString()
                                });
                            }
                            // The in-memory card score is adjusted for both positive and negative
                            // differences, while only a positive difference is uploaded.
                            cs.MemberCardInfo.Score -= score;
                        }
                    }
                    #endregion
                    #endregion
                }
                // The order row gets the same service-fee handling as the settlement, so order and
                // consumption agree.
                var orderInfo = cs.MainOrder.Order;
                if (cs.Mode == SettleMode.ReturnDish)
                {
                    if (isReturnConsumptionService)
                    {
                        orderInfo.SourceServiceFee = orderInfo.ServiceFee = 0m;
                    }
                    else
                    {
                        orderInfo.SourceServiceFee = cs.Consumption.SourceServiceFee;
                        orderInfo.ServiceFee = cs.Consumption.ServiceFee;
                    }
                }

                // The order goes back to finished after being set to dining during the return.
                cs.MainOrder.Order.OrderStatus = (int)DiningOrderStatus.Over;

                OrderBiz.Instance.UpdateOrder(cs.MainOrder.Order);

                // The consumption row is rebuilt from the recalculated settlement; a negative
                // amount due is clamped to zero together with its change.
                consumption = cs.GetConsumptionInfo();
                if (consumption.NeedPayAmount < 0)
                {
                    consumption.NeedPayAmount = 0;
                    consumption.ChangeMoney = 0;
                }

                // The score and the original order property are written onto the fresh consumption
                // before it is saved.
                consumption.Score = oldScore;
                var pm = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumption.ConsumptionId, false);
                consumption.Score = oldScore;
                consumption.SyncStatus = (int)SyncStatus.Yes;
                consumption.OrderProperty = oldConsumption.OrderProperty;
                // Sale income is taken from the stored payment rows, including the new ones added
                // earlier in this transaction.
                consumption.SaleIncome = pm.Sum(o => o.SaleIncome);
                ConsumptionBiz.Instance.UpdateConsumption(consumption);

                //将新订单的配料出单(生成将新订单菜品的配料的正单)
                InsertImsBomForSettle(parameter.OrderId);

                //如果没有支付方式则生成记录（始终，小票）
                if (!ConsumptionPaymentBiz.Instance.ExistsPaymentByConsumptionId(consumption.ConsumptionId, false))
                {
                    // When every payment was removed, a default payment line is stored so the
                    // consumption always has at least one payment row.
                    var payment = cs.CreateDefualtPaymentItem(true);
                    payment.ConsumptionId = consumption.ConsumptionId;
                    ConsumptionPaymentBiz.Instance.Add(payment);
                }
                // Special-price authorisations on package sub dishes tied to the returned dish are
                // recorded as order exceptions.
                cs.NotExistsPackageSubDishes.FindAll(o => o.ReturnOrderDishId == parameter.OrderDishId).ForEach(item =>
                {
                    var oauser = item.OperationAuthorizers.Find(o => o.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.SpecialPriceDish);
                    if (oauser != null)
                    {
                        var uploadOrderExceptionInfo = CreateOrderExceptionInfo(cs, item, oauser);
                        UploadOrderExceptionBiz.Instance.Create(uploadOrderExceptionInfo);
                    }
                });
                cs.CalcDishSaleIncome(consumption);
                if (needXaDtc)
                {
                    tm.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }
                // Set right after commit, so any exception from the later steps is logged and
                // swallowed instead of rolled back.
                committed = true;
                //发送退款MQ
                if (refundAlipayMq && payOrderIdMq != null && payOrderIdMq.Count > 0)
                {
                    // Sends one refund message per online pay order id reversed above.
                    payOrderIdMq.ForEach(delegate (int payorderid)
                    {
                        ROMWeiXinProxy.Instance.SendAutoRefundSingleWorkerMQ(payorderid);
                    });
                }

                if (consumptionScore != null)
                {
                    // The score upload runs in a background task, so its outcome does not affect
                    // this call.
                    Task.Factory.StartNew(() =>
                    {
                        RMSPayApiService.UploadMemberScore(consumptionScore);
                    });
                }
                #region 会员卡交易
                // The card is reloaded so the member trade sync uses the stored card state.
                if (cs.MemberCardInfo != null)
                {
                    var card = MemberBiz.Instance.GetMemberCardByCardId(cs.MemberCardInfo.MemberCardId);
                    SettleConsumptionMemberTrade(consumption, card, true);
                }
                #endregion

                #region 反结账线下直接退款
                // Any pending online-pay refund for this consumption is processed directly, and
                // the consumption is then marked synced again.
                var refundInfo = ConsumptionOnlinePayBiz.Instance.GetNeedRefundInfo(consumption.ConsumptionId);
                if (refundInfo != null)
                {
                    ReturnOfflineRefundPay(refundInfo);
                    ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo { ConsumptionId = consumption.ConsumptionId, SyncStatus = (int)SyncStatus.Yes }, "SyncStatus");
                }
                #endregion

                #region 反结账上传赊单差额
                // Posts a separate negative consumption for the refunded difference; its own
                // try/catch keeps a failure here from stopping the steps after it.
                if (smallValue != 0)
                {
                    try
                    {
                        // The serial suffix uses the first payment's type id, or the current
                        // millisecond when there are no payments.
                        var payment = cs.ConsumptionPayments != null && cs.ConsumptionPayments.Count > 0 ? cs.ConsumptionPayments[0].PaymentTypeId : DateTime.Now.Millisecond;
                        var newConsumptionInfo = new ConsumptionInfo
                        {
                            BillDate = consumption.BillDate,
                            SerialNumber = consumption.SerialNumber + "_T" + payment.ToString(),
                            ConsumptionId = consumption.ConsumptionId
                        };
                        // Postfix increment: the upload record gets the current count and only the
                        // local consumption's counter is raised.
                        newConsumptionInfo.ReSettleCount = consumption.ReSettleCount++;

                        // The first payment's type id is used for the negative line, falling back
                        // to 1; both money and sale income use the negated absolute difference.
                        var payInfo = cs.ConsumptionPayments != null && cs.ConsumptionPayments.Count > 0 ? cs.ConsumptionPayments[0].PaymentTypeId : 1;
                        var newConsumptionPaymentInfo = new List<ConsumptionPaymentInfo>()
                        {
                            new ConsumptionPaymentInfo
                            {
                                PaymentTypeId = payInfo,
                                PaymentMoney = -Math.Abs(smallValue),
                                SaleIncome = -Math.Abs(smallValue)
                            }
                        };

                        // Only return lines of the returned dish are sent with the upload, as a
                        // deep copy.
                        var opd = cs.MainOrder.AllDishes.Where(a => a.OrderDishId == returnDishResult[0].OrderDishId && a.ReturnOrderDishId > 0).ToList();

                        PostConsumption(newConsumptionInfo, newConsumptionPaymentInfo, opd.DeepCloneByEmit());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("反结账上传商场数据出现异常！", ex);
                    }
                }
                #endregion

                // Member refund SMS are sent for the accounts collected on the XA path; on the
                // local path the list is empty.
                ROMMemberProxy.Instance.MemberRefundPaySendSms(earlyAccount);

                // The kitchen return slip lists every order dish produced by the return.
                if (parameter.IsPrint)
                {
                    KitOrderCollection orderIdList = new KitOrderCollection(KitPrintType.ReturnDish);
                    orderIdList.Add(orderInfo.OrderId, returnDishResult.Select(m => m.OrderDishId).ToList());
                    localPrintResult = PrintBiz.Instance.PrintKitDishBill(orderIdList);
                }
                #region 反结账后取消之前的本地打印任务，再进行本地再打印

                // Local printing runs only when kitchen printing produced results.
                if (localPrintResult != null)
                {
                    LocalPrint.Instance.PrintLocalKitBill(localPrintResult, DeviceConfig.Default);
                }
                #endregion
            }
            catch (BusinessException ex)
            {
                // A business error after commit is logged and swallowed, because the data is
                // already stored and cannot be rolled back.
                if (committed)
                {
                    LogUtil.Error("退货结账提交后处理发生异常", ex);
                    return;
                }
                // Before commit, the same transaction kind that was opened is rolled back and the
                // business error is passed to the caller.
                if (needXaDtc)
                {
                    tm.XARollback();
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                throw ex;
            }
            catch (Exception ex)
            {
                // Connection pools are cleared for any unexpected error before the message is
                // built.
                DbUtil.ClearPools(ex);

                var innerException = ROMConfig.ReturnDishDescption + "失败";
                // A MySQL connection failure is reported as a server connection failure; every
                // other error gets the generic return-dish failure text.
                if (!string.IsNullOrWhiteSpace(ex.Message) && ex.Message.IndexOf("Unable to connect to any of the specified MySQL hosts") > -1)
                {
                    innerException = "服务器连接失败";
                }
                LogUtil.Error("退货结账发生异常", ex);
                // Unexpected errors after commit are only logged, as the changes are already
                // stored.
                if (committed)
                {
                    return;
                }
                if (needXaDtc)
                {
                    tm.XARollback();
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                // The caller gets a BusinessException with a short message that points to the log
                // instead of the original exception.
                throw new BusinessException(innerException + ",详情请参阅日志");
            }
        }
    }
}
