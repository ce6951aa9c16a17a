/*
 * Imports payments made online into local dining orders and reports, for each payment, whether it
 * was taken or why not. ImportOnlineOrderPay drops repeated payment ids and groups the rest by
 * order. It rejects orders that are missing, canceled or snack orders, and skips payments that
 * already have a mapping. New payments are mapped, imported and their consumption adjusted in one
 * transaction, then followed by a voice message and optional auto-settle with receipt printing. A
 * failed import rolls back and may withhold that order's results, counted in the shared
 * _onlinePayErrorInfo under onlinePayErrorInfoLocker. DisposeServiceMessage passes service-call
 * messages to ConsumptionMessageBiz and returns one result for each.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务集成
    /// </summary>
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 处理线上付款
        /// </summary>
        /// <param name="payments"></param>
        /// <param name="fromLocal"></param>
        /// <returns></returns>
        public List<PollingHandledMessage> ImportOnlineOrderPay(List<OnlinePayVModel> payments, bool fromLocal = false)
        {
            // A null or empty batch returns null, not an empty list, so callers must handle a null
            // result.
            if (payments == null || payments.Count == 0)

            {
                return null;
            }
            // Each payment adds at most one entry here. The list is returned to the caller, but
            // whole orders can be removed from it again in the error handler.
            List<PollingHandledMessage> results = new List<PollingHandledMessage>();
            var old = HttpClientUtil.ConcurrencyCount;
            // Raises HttpClientUtil.ConcurrencyCount to 500 for the work below; the prior value is
            // kept in old.
            HttpClientUtil.ConcurrencyCount = 500;
            // Keeps only the first payment for each OrderTradePaymentId. For example, items with
            // ids 7, 7, 9 become two items, and the first 7 is the one kept.
            payments = payments.GroupBy(o => o.OrderTradePaymentId).ToDictionary(k => k.Key, v => v.ToList()).Select(k => k.Value.First()).ToList();

            try
            {
                //订单中单子是这样统计的 先根据订单
                SystemKeyValueCollect skvCollect = new SystemKeyValueCollect();
                // Orders are handled one at a time in first-seen order. A rejection or failure for
                // one order moves on to the next order and does not stop the batch.
                foreach (long orderId in payments.Select(o => o.DiningOrderId).Distinct())
                {
                    string errorMessage = string.Empty;
                    // order may be null; the next check reports that case as a state error instead
                    // of dereferencing it.
                    var order = OrderBiz.Instance.GetOrder(orderId);
                    var payOrder = payments.FindAll(o => o.DiningOrderId == orderId);

                    // Only the first payment with a positive ShareCutMoney counts. With shares 0,
                    // 5, 3 in list order, cutAmount is 5 and the 3 is ignored.
                    var shareCutOnlinePm = payOrder.Where(o => o.ShareCutMoney > 0).FirstOrDefault();
                    decimal cutAmount = shareCutOnlinePm == null ? 0 : shareCutOnlinePm.ShareCutMoney;

                    // A missing or canceled order takes none of its payments. Each is reported as
                    // "重复导入" if a mapping already exists, otherwise with the state error.
                    if (order == null || order.OrderStatus == (int)DiningOrderStatus.Canceled)
                    {
                        errorMessage = "订单状态错误";
                        payOrder.ForEach(o =>
                        {
                            // The payment id is cast to int for the mapping lookup, the same cast
                            // used for every Id in the results.
                            var mapping = OnlineOrderMappingBiz.Instance.FinOnlinePaymentMappingInfoByOnlinePaymentId((int)o.OrderTradePaymentId);
                            if (mapping != null)
                            {
                                results.Add(new PollingHandledMessage
                                {
                                    DataType = o.DataType,
                                    Id = (int)o.OrderTradePaymentId,
                                    DataVersion = 0,
                                    ErrorMessage = "重复导入",
                                    DiningOrderId = o.DiningOrderId,
                                    PId = o.PId
                                });
                                return;
                            }


                            results.Add(new PollingHandledMessage
                            {
                                DataType = o.DataType,
                                Id = (int)o.OrderTradePaymentId,
                                DataVersion = 0,
                                ErrorMessage = errorMessage,
                                DiningOrderId = o.DiningOrderId,
                                PId = o.PId
                            });
                        });

                        continue;
                    }

                    // Snack orders reject every payment without checking for an existing mapping,
                    // so duplicates are also reported with the snack error.
                    if (order.OrderProperty == (int)OrderPropertyType.Snack)
                    {
                        errorMessage = "快餐订单不能支付";
                        payOrder.ForEach(o =>
                        {
                            results.Add(new PollingHandledMessage
                            {
                                DataType = o.DataType,
                                Id = (int)o.OrderTradePaymentId,
                                DataVersion = 0,
                                ErrorMessage = errorMessage,
                                DiningOrderId = o.DiningOrderId,
                                PId = o.PId
                            });
                        });

                        continue;
                    }

                    // effectivePayments and listAddPaymentMappings stay index-aligned. Each new
                    // payment adds one entry to both, plus a success result with an empty error.
                    List<OnlinePayVModel> effectivePayments = new List<OnlinePayVModel>();
                    List<OnlinePaymentMappingInfo> listAddPaymentMappings = new List<OnlinePaymentMappingInfo>();
                    // Splits the order's payments into already-mapped ones, reported as
                    // duplicates, and new ones that go on to be imported.
                    payOrder.ForEach(o =>
                    {
                        //重复导入的跳过
                        var mapping = OnlineOrderMappingBiz.Instance.FinOnlinePaymentMappingInfoByOnlinePaymentId((int)o.OrderTradePaymentId);
                        if (mapping != null)
                        {
                            results.Add(new PollingHandledMessage
                            {
                                DataType = o.DataType,
                                Id = (int)o.OrderTradePaymentId,
                                DataVersion = 0,
                                ErrorMessage = "重复导入",
                                DiningOrderId = o.DiningOrderId,
                                PId = o.PId
                            });
                            return;
                        }

                        effectivePayments.Add(o);
                        // Mappings are only built here. They are written inside the transaction
                        // below, so nothing is stored if the order is rejected or fails.
                        listAddPaymentMappings.Add(new OnlinePaymentMappingInfo
                        {
                            ConsumptionId = order.ConsumptionId,
                            CreatedOn = RMSDateTime.Now,
                            OnlineNickName = string.Empty,
                            OnlinePaymentId = (int)o.OrderTradePaymentId,
                            StatusCode = (int)YesOrNo.Yes,
                            WXFansId = 0
                        });
                        // This success entry is added before the import runs. A later failure can
                        // remove it together with the rest of the order's results.
                        results.Add(new PollingHandledMessage
                        {
                            DataType = o.DataType,
                            Id = (int)o.OrderTradePaymentId,
                            DataVersion = 0,
                            ErrorMessage = "",
                            DiningOrderId = o.DiningOrderId,
                            PId = o.PId
                        });
                    });

                    // When every payment of the order was already mapped, nothing is imported and
                    // no transaction is opened.
                    if (effectivePayments.Count > 0)
                    {
                        List<IPaymentItem> list = new List<IPaymentItem>();
                        //转换为本地支持的付款格式
                        list = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(effectivePayments, order.ConsumptionId, PaymentFromOnlineType.Offine, true);
                        bool hasTicket = false;
                        if (list.Count > 0)
                        {
                            // hasTicket turns true when any converted item uses a ticket (TicketId
                            // above 0). This flag picks the commit and rollback path below.
                            if (list.Exists(o => o.TicketId > 0))
                            {
                                hasTicket = true;
                            }
                        }
                        TransactionManager tm = null;
                        // The order's dishes are loaded once. They are used both for the ticket
                        // parameters and for ImportPayment.
                        var tableDishes = OrderBiz.Instance.GetOrderDishesByOrderId(order.OrderId);

                        string tickitSql = string.Empty;
                        if (hasTicket)
                        {
                            //优惠券状态修改为已使用
                            List<uint> ticketIds = list.FindAll(o => o.TicketId > 0).Select(o => (uint)o.TicketId).ToList();
                            if (ticketIds != null && ticketIds.Count > 0)
                            {
                                // Builds the SQL that marks the used tickets. It runs later,
                                // inside the transaction, against DbUtil.DataManagers.RZB.
                                tickitSql = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ConsumptionSettle.GetTicketPayParams(list, tableDishes), 0, order.ConsumptionId);
                            }
                        }
                        try
                        {
                            // With ticket SQL present an XA transaction is opened through a
                            // TransactionManager, because writes go to both DataManager and RZB.
                            // Otherwise a plain transaction is opened on DbUtil.DataManager.
                            if (!string.IsNullOrWhiteSpace(tickitSql))
                            {
                                tm = DbUtil.GetTransactionManager();
                                tm.XAStart();
                            }
                            else
                            {
                                DbUtil.DataManager.BeginTransaction();
                            }

                            // Loaded before ImportPayment, so its Consumption amounts and
                            // UsedPaymentItems are the values from before this import.
                            ConsumptionSettle consumptionSettle = new ConsumptionSettle(order.ConsumptionId);

                            //添加线上付款时有更改的 translock 表防止订单提交时出现锁等待超时
                            string forTestDeadLock = $"UPDATE translock SET `status`=1-`status` WHERE id=4";
                            // Setting status to 1-status flips row 4 between 0 and 1. Every import
                            // therefore writes that row and holds its row lock until commit or
                            // rollback.
                            DbUtil.DataManager.IData.ExecuteNonQuery(forTestDeadLock);

                            //检查该付款是否已被登记付款过
                            bool isHandled = false;
                            foreach (IPaymentItem pay in list)
                            {
                                // Checked again inside the transaction, by the converted items'
                                // OnlinePayOrderId. A mapping written by a concurrent import after
                                // the first check is caught here.
                                var mapping = OnlineOrderMappingBiz.Instance.FinOnlinePaymentMappingInfoByOnlinePaymentId(pay.OnlinePayOrderId, true);
                                if (mapping != null)
                                {
                                    if (hasTicket)
                                    {
                                        // Commits the transaction that so far holds only the
                                        // translock update, then stops scanning. The order's
                                        // success entries stay in results.
                                        tm.XACommit();
                                    }
                                    else
                                    {
                                        DbUtil.DataManager.CommitTransaction();
                                    }
                                    isHandled = true;
                                    break;
                                }
                            }

                            // continue moves to the next order id, because the enclosing loop is
                            // the foreach over orders.
                            if (isHandled) continue;

                            //优先将收银员传过来
                            int cashSalerId = 0;
                            // A remote import takes the auto-settle cashier from settings, and
                            // uses 0 when none is set or the staff id is not found. A local import
                            // uses the calling user's StaffId.
                            if (!fromLocal)
                            {
                                //如设置要自动结账则系统自动指定一个收银员
                                cashSalerId = skvCollect.AutoSettleCashSaler();
                                if (cashSalerId > 0)
                                {
                                    if (StaffBiz.Instance.GetStaffById(cashSalerId) == null)
                                    {
                                        cashSalerId = 0;
                                    }
                                }
                            }
                            else
                            {
                                cashSalerId = (int)ServiceContext.Current.User.StaffId;
                            }

                            foreach (var mapping in listAddPaymentMappings)
                            {
                                // Writing the mappings in the same transaction as the payment
                                // means a rollback also removes them, so the payments count as new
                                // on the next call.
                                OnlineOrderMappingBiz.Instance.CreateOnlinePaymentMappingInfo(mapping);
                            }

                            // Adds the converted items to the consumption with the cashier chosen
                            // above. Both the raw payOrder and the converted list are passed.
                            ConsumptionOrder.ImportPayment(list, tableDishes, order.ConsumptionId, payOrder, cashSalerId);

                            //使用了优惠券的要重抓菜品，因为可能会换菜
                            bool hasExchankeTicketFetchPrice = false;
                            // Exchange-dish and times tickets trigger a dish reload for every
                            // order in consumptionSettle. They also set the flag that re-applies
                            // exchange tickets after commit.
                            if (list.Exists(t => t.IsTicketPay && (t.TicketData.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish || t.TicketData.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)))
                            {
                                hasExchankeTicketFetchPrice = true;

                                foreach (var o in consumptionSettle.Orders)
                                {
                                    o.AllDishes = OrderBiz.Instance.GetOrderDishesByOrderId(o.Order.OrderId);
                                }
                            }

                            //会员操作
                            var onlinePay = effectivePayments.Last();
                            //判断付款类型 全部，会员 或 优惠
                            if (onlinePay.DiscountComboType == OrderDiscountComboType.UseDishDiscount)
                            {
                                //是全部类型，则取消所有其他优惠
                                if (consumptionSettle.Consumption.DiscountAmount > 0 || consumptionSettle.Consumption.MemberPreferentialAmount > 0 || consumptionSettle.Consumption.SpecialPreferentialAmount > 0)
                                {
                                    consumptionSettle.CancelOtherPreferential(false);
                                }

                                if (onlinePay.CardId > 0)
                                {
                                    var member = MemberBiz.Instance.TryGetFormCacheFirst((int)onlinePay.CardId);

                                    if (member != null)
                                    {
                                        // A card whose expiry date is earlier than today is logged
                                        // and treated as having no member, so it is not attached.
                                        if (member.ExpiredDate.ToDateTime(new DateTime(9998, 12, 31)) < DateTime.Now.Date)
                                        {
                                            LogUtil.Info($"导入付款时检测到会员卡过期(不使用其他优惠)，卡ID:{onlinePay.CardId}，消费ID：{order.ConsumptionId}，付款项ID:{onlinePay.PaymentPatternId}");

                                            member = null;
                                        }
                                    }

                                    if (member != null)
                                    {
                                        consumptionSettle.OnlyUpdateMemberIdAndCardId(member.MemberId, member.MemberCardId);
                                    }
                                }


                            }
                            else if (onlinePay.DiscountComboType == OrderDiscountComboType.MemberCard)
                            {
                                //只有会员
                                if (onlinePay.CardId > 0)
                                {
                                    var member = MemberBiz.Instance.TryGetFormCacheFirst((int)onlinePay.CardId);
                                    if (member != null)
                                    {
                                        if (member.ExpiredDate.ToDateTime(new DateTime(9998, 12, 31)) < DateTime.Now.Date)
                                        {
                                            LogUtil.Info($"导入付款时检测到会员卡过期，卡ID:{onlinePay.CardId}，消费ID：{order.ConsumptionId}，付款项ID:{onlinePay.PaymentPatternId}");

                                            member = null;
                                        }
                                    }

                                    if (member != null)
                                    {
                                        // usedMemberCoupon stays false for any
                                        // OnlyStorePayForCoupon value not listed below, which
                                        // leads to CancelCoupon.
                                        bool usedMemberCoupon = false;
                                        //优惠券账户是否仅限门店使用
                                        if (member.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.None)
                                        {
                                            // None means the card's coupons always apply.
                                            usedMemberCoupon = true;
                                        }
                                        else if (member.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsOnlyCardPayDiscounts)
                                        {
                                            //当不使用积分和余额时使用
                                            if (!list.Exists(o => o.PatternType == PaymentPatternType.Score))
                                            {
                                                if (!list.Exists(o => o.PatternType == PaymentPatternType.Score))
                                                {
                                                    // With no Score item being imported, coupons apply
                                                    // only if the consumption has no used payments yet,
                                                    // or all of them are Voucher.
                                                    if (consumptionSettle.UsedPaymentItems.Count == 0 || consumptionSettle.UsedPaymentItems.All(t => t.PatternType == PaymentPatternType.Voucher))
                                                    {
                                                        usedMemberCoupon = true;
                                                    }
                                                }
                                            }
                                        }
                                        else if (member.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsOnlyCardHaveCouponDiscounts)
                                        {
                                            //当不使用积分时使用

                                            if (!list.Exists(o => o.PatternType == PaymentPatternType.Score))
                                            {
                                                // Like the branch above, but Score items already
                                                // used also count. Existing Voucher plus Score gives
                                                // true here, while the branch above gives false for
                                                // the same items.
                                                if (consumptionSettle.UsedPaymentItems.Count == 0 || consumptionSettle.UsedPaymentItems.Count(t => t.PatternType == PaymentPatternType.Voucher || t.PatternType == PaymentPatternType.Score) == consumptionSettle.UsedPaymentItems.Count)
                                                {
                                                    usedMemberCoupon = true;
                                                }
                                            }
                                        }
                                        else if (member.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsHaveCardPayDiscounts)
                                        {
                                            // Here coupons apply only when a Voucher is either
                                            // among the imported items or already used on the
                                            // consumption.
                                            if (list.Exists(o => o.PatternType == PaymentPatternType.Voucher) ||
                                                consumptionSettle.UsedPaymentItems.Exists(t => t.PatternType == PaymentPatternType.Voucher))
                                            {
                                                usedMemberCoupon = true;
                                            }
                                        }

                                        // The member is attached in both cases; the flag only
                                        // picks whether its coupons are used or cancelled.
                                        consumptionSettle.SetDiningOrderMemeber(member, usedMemberCoupon ? UseMemberCouponType.UseCoupon : UseMemberCouponType.CancelCoupon);
                                    }
                                }
                            }

                            // Only the value 1 triggers a full dish refetch; other values leave
                            // the dishes as they are.
                            if (onlinePay.IsOnlinePayRefetchPrice == 1)
                            {
                                consumptionSettle.ReFetchAllDishes();
                            }

                            // Resets SyncStatus to 0 and passes only that column name, so the
                            // other consumption fields are not written.
                            ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo() { ConsumptionId = order.ConsumptionId, SyncStatus = 0 }, "SyncStatus");

                            ConsumptionMessageBiz.Instance.CreatePaymentMessage("收到付款消息！", order.OrderId);
                            #region 优惠券状态更新

                            if (!string.IsNullOrWhiteSpace(tickitSql))
                            {
                                // The ticket SQL runs last among the ticket steps and inside the
                                // open XA transaction, so a failure here also rolls back the
                                // payment.
                                DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(tickitSql);
                            }

                            #endregion

                            // A positive share-cut amount is stored as a FreeCutsCoupon with
                            // PaymentId 0, and then the main order's amount is recalculated.
                            if (cutAmount > 0)
                            {
                                ConsumptionBiz.Instance.AddConsumptionCoupons(new ConsumptionCouponDetailInfo()
                                {
                                    Amount = cutAmount,
                                    ConsumptionId = order.ConsumptionId,
                                    CouponType = (int)OrderCouponType.FreeCutsCoupon,
                                    CreatedOn = RMSDateTime.Now,
                                    PaymentId = 0,
                                    StatusCode = 1
                                });
                                ConsumptionOrder.UpdateOrderAmount(consumptionSettle.MainOrder.Order.OrderId);
                            }

                            // The commit path follows hasTicket, the same choice as in the
                            // duplicate branch and the rollback.
                            if (hasTicket)
                            {
                                tm.XACommit();
                            }
                            else
                            {
                                DbUtil.DataManager.CommitTransaction();
                            }


                            // Everything after the commit has its own catch that only warns. A
                            // failure here neither rolls back nor removes the order's results.
                            try
                            {
                                //兑换券，导入付款成功后对换菜券重新使用,因为换菜券调价
                                if (hasExchankeTicketFetchPrice)
                                {
                                    consumptionSettle.ReUseExchangeDishTicket();
                                }
                                // Reloads the consumption by main order id from ROM, so the
                                // announced amount and the settle step see the committed state.
                                consumptionSettle = new ConsumptionSettle(consumptionSettle.MainOrder.Order.OrderId, LoadROMDataType.FromROM, "");
                                // Sums only the used items that came from this import. With new
                                // ids 11 and 12 at 30 and 20, and a cash item at 50, payAmount is
                                // 50 and the message says 50.00元.
                                decimal payAmount = consumptionSettle.UsedPaymentItems.FindAll(t => effectivePayments.Exists(o => o.OrderTradePaymentId == t.OnlinePayOrderId)).Sum(t => t.Amount);
                                VoiceMessageBiz.Instance.CreatePaymentMessage(order.OrderId, $"{consumptionSettle.MainOrder.Table.TableName},收到线上支付,{CommonUtil.ToFixed(payAmount, 2)}元");

                                if (skvCollect.AutoSettleForOnlinePay())
                                {
                                    // Auto-settle needs the setting on and TotalObligationAmount
                                    // at or below zero, meaning nothing is left to pay.
                                    if (consumptionSettle.TotalObligationAmount <= 0)
                                    {
                                        SettleResult settleRes = null;
                                        try
                                        {
                                            // A settle failure is only logged. settleRes then
                                            // stays null and no receipt is printed.
                                            settleRes = consumptionSettle.SubmitSettle(true, cashSalerId);
                                        }
                                        catch (Exception ee)
                                        {
                                            LogUtil.Error("收到线上支付自动结账失败", ee);
                                        }

                                        if (settleRes != null)
                                        {
                                            try
                                            {
                                                var deviceConfig = PosConfigHepler.GetDeviceConfig();
                                                if (deviceConfig == null)
                                                {
                                                    // No device config means nothing is printed, and the
                                                    // print-settings file is not read.
                                                    LogUtil.Warn("找不到POS的打印相关配置");
                                                }
                                                else
                                                {
                                                    // The PrintSetting.json file in the Data folder
                                                    // under the service's base directory overrides the
                                                    // printer fields of the device config. A file that
                                                    // fails to parse is logged and the config is left
                                                    // unchanged.
                                                    string serPrintPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrintSetting.json");

                                                    //加载打印设置文件，加载服务器远程设置
                                                    if (System.IO.File.Exists(serPrintPath))
                                                    {
                                                        try
                                                        {
                                                            var serPrintSet = JsonConvert.DeserializeObject<ServicePrintConfig>(System.IO.File.ReadAllText(serPrintPath, Encoding.UTF8));
                                                            if (serPrintSet != null)
                                                            {
                                                                deviceConfig.PrintType = serPrintSet.PrintType;
                                                                deviceConfig.PrintDriveName = serPrintSet.PrintDriveName;
                                                                deviceConfig.PrintWay = serPrintSet.PrintWay;
                                                                deviceConfig.PrintPort = serPrintSet.PrintPort;
                                                                deviceConfig.PrintBaudRate = serPrintSet.PrintBaudRate;
                                                                deviceConfig.IP = serPrintSet.IP;
                                                                deviceConfig.NetPort = serPrintSet.NetPort;
                                                                deviceConfig.PrintDriveFont = serPrintSet.PrintDriveFont;
                                                            }
                                                        }
                                                        catch (Exception ee)
                                                        {
                                                            LogUtil.Error("加载打印设置文件错误", ee);
                                                        }
                                                    }
                                                }

                                                if (deviceConfig != null)
                                                {
                                                    // A cash bill is printed only when both
                                                    // CashBillFormat and PrintType are above zero and
                                                    // the print source has rows.
                                                    if (deviceConfig.CashBillFormat > 0)
                                                    {
                                                        if (deviceConfig.PrintType > 0)
                                                        {
                                                            List<CashDataSource> billDataSource = ConsumptionSettle.GetPrintSourceOfCashier(settleRes.MainOrderId, true, deviceConfig.CashBillFormat);
                                                            try
                                                            {
                                                                if (billDataSource != null && billDataSource.Count > 0)
                                                                {
                                                                    PGrid grid = PrtEngine.Instance.GetCashBill(billDataSource, deviceConfig.CashBillFormat);
                                                                    LocalPrint.Instance.PrintPOS(grid, PrtBillType.CashBill, deviceConfig);
                                                                }
                                                            }
                                                            catch (Exception ee)
                                                            {
                                                                LogUtil.Error("打印收银单小票异常：" + ee.ToString(), ee);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ee)
                                            {
                                                LogUtil.Error("收到线上支付自动结账打印失败", ee);
                                            }
                                        }

                                    }
                                }
                            }
                            catch (Exception ee)
                            {
                                LogUtil.Warn("获取支付播报金额错误：" + ee.ToString());
                            }
                        }
                        catch (Exception ee)
                        {
                            // The pools are cleared before rolling back. Rollback uses tm when
                            // hasTicket is true, otherwise the DataManager transaction.
                            DbUtil.ClearPools(ee);

                            if (hasTicket)
                            {
                                tm.XARollback();
                            }
                            else
                            {
                                DbUtil.DataManager.RollbackTransaction();
                            }

                            // Failures are counted per order in a dictionary shared across calls,
                            // so the counting is done under onlinePayErrorInfoLocker.
                            lock (onlinePayErrorInfoLocker)
                            {
                                if (!_onlinePayErrorInfo.ContainsKey(orderId))
                                {
                                    _onlinePayErrorInfo.Add(orderId, 0);
                                }
                                _onlinePayErrorInfo[orderId]++;

                                // On the first four failures the order's results are removed, so
                                // none of its payments appear in the returned list. On the fifth
                                // the counter is dropped and the results stay, and the next
                                // failure starts again at 1.
                                if (_onlinePayErrorInfo[orderId] > 4)
                                {
                                    _onlinePayErrorInfo.Remove(orderId);
                                }
                                else
                                {
                                    // This removes every entry for the order, including duplicate
                                    // entries added earlier in this call.
                                    results.RemoveAll(o => o.DiningOrderId == orderId);
                                }
                            }


                            LogUtil.Error("导入付款错误！", ee);
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                // An exception that escapes the per-order handler loses all results gathered so
                // far. It is logged and rethrown to the caller.
                LogUtil.Error("处理线上付款【异常】", ex);

                throw ex;
            }
        }

        /// <summary>
        /// 处理叫服务消息
        /// </summary>
        /// <param name="list"></param>
        private List<PollingHandledMessage> DisposeServiceMessage(List<CallingServiceResultVModel> list)
        {
            // A null list throws when the foreach starts; an empty list returns an empty result.
            List<PollingHandledMessage> results = new List<PollingHandledMessage>();

            foreach (var item in list)
            {
                string error = string.Empty;

                // A failure on one message is caught here, so the remaining messages are still
                // passed on.
                try
                {
                    ConsumptionMessageBiz.Instance.ReceviceMessage(item);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("接收消息异常！", ex);
                    // The exception message becomes the error text; success leaves it as an empty
                    // string.
                    error = ex.Message;
                }

                // Every message gets exactly one entry whether it failed or not, with DataVersion
                // always 0 and Id cast to int.
                results.Add(new PollingHandledMessage
                {
                    DataType = item.DataType,
                    Id = (int)item.Id,
                    DataVersion = 0,
                    ErrorMessage = error,
                    DiningOrderId = item.DiningOrderId,
                    PId = item.PId
                });
            }

            return results;
        }


    }
}
