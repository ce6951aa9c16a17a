/*
 * Handles the pad-side settlement steps for a dining order: held-dish records, finding the whole
 * bill's member card, submitting the settlement with cash-receipt printing, and adding, refunding
 * or clearing payments. Most payment methods get a ConsumptionSettle for the order through
 * GetConsumptionSettle and find the target SettlePayment by payment pattern id. They select it,
 * apply or reverse an amount, refresh the totals, and return the state serialized by
 * ToPadSettleDataJsonString. Member card payments, member refunds and ticket payments build a pay
 * log and poll RMSPayApiService.Handle in a bounded sleep loop until it reports Success or Failed;
 * they throw on Failed and on timeout. Each payment-type branch runs CheckRole before it changes
 * the settlement.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Web.Http;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region 挂单及暂存

        public void PadDeleteRestaurantHangDish(long id)
        {
            // Removes the held dish record with this id through HangOrderDishBiz; no other check
            // is made here.
            HangOrderDishBiz.Instance.Delete(id);
        }
        /// <summary>
        /// Stores a held dish list once per request hash. The OrderDishSession for query.HashCode
        /// is checked first and is saved only after Create returns. A repeat submission with the
        /// same hash therefore returns without creating a second record, and a Create that throws
        /// leaves the session unsaved so a retry can still store it.
        /// </summary>
        public void PadCreateRestaurantHangDish(PadV2Requests.CreateRestaurantHangDishRequest query)
        {
            OrderDishSession cookieSession = new OrderDishSession(query.HashCode);
            if (cookieSession.CheckExists())
            {
                // 已存在则不保存
                return;
            }
            // Dishes arrives as Base64 text of Zstd-compressed bytes. It is Base64-decoded,
            // decompressed, then read as UTF-8. Invalid Base64 throws FormatException before
            // anything is stored.
            string base64UnCompress = Encoding.UTF8.GetString(Infrastructure.Util.CompressUtil.UnCompressByZstd(Convert.FromBase64String(query.Dishes)));
            // The current staff id is cast to int for the record; the final argument is passed as
            // it stands.
            HangOrderDishBiz.Instance.Create(base64UnCompress, query.OrderId, (int)ServiceContext.Current.User.StaffId, 1);
            cookieSession.SaveSession();
        }

        /// <summary>
        /// Returns the member card attached to the whole bill that the order belongs to, or null
        /// when that bill has no card (MemberCardId not above zero). Both the order and, where
        /// different, its whole-bill order must exist and must not be in the Over status.
        /// </summary>
        public MemberCardViewModel PadGetMemberCardByOrderId(long orderId)
        {
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
            if (order == null || order.OrderStatus == (int)DiningOrderStatus.Over)
            {
                throw new MessageException("订单不存在或已结账");
            }
            // A sub-order points at another order through WholeBillId. For example, order 12 with
            // WholeBillId 10 loads order 10, checks it again and uses its card, while order 10
            // with WholeBillId 10 uses its own card.
            if (order.WholeBillId != order.OrderId)
            {
                order = OrderBiz.Instance.GetOrder(order.WholeBillId);
                if (order == null || order.OrderStatus == (int)DiningOrderStatus.Over)
                {
                    throw new MessageException("订单不存在或已结账");
                }

                if (order.MemberCardId > 0)
                {
                    return ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId, false);
                }
            }
            else
            {
                if (order.MemberCardId > 0)
                {
                    return ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId, false);
                }
            }

            return null;
        }

        #endregion

        #region 预结单及结账
        /// <summary>
        /// Builds a fresh ConsumptionSettle for the order, rejects member card errors, and confirms
        /// that this device still holds the pay lock on the whole bill. It then submits the
        /// settlement and prints a cash receipt. The receipt goes either to the IP printer named in
        /// the request or through the POS device configuration. Exceptions from the
        /// POS-configuration printing path are logged rather than thrown. The request-printer path
        /// has no catch, so its exceptions reach the caller after SubmitSettle has run.
        /// </summary>
        public bool PadSubmitSettle(PadV2Requests.SubmitSettleRequest query)
        {
            ConsumptionSettle settleSession = null;
            settleSession = new ConsumptionSettle(query.OrderId);
            // The message of the first MemberCardError entry enumerated is thrown, so settlement
            // stops on the first card error.
            if (settleSession.HasMemberError)
            {
                foreach (int orderId in settleSession.MemberCardError.Keys)
                {
                    throw new MessageException(settleSession.MemberCardError[orderId] + "，无法结账。");
                }
            }

            // Lock records are read for the whole bill, not the sub-order. The check throws only
            // when locks exist and none has this device's id as LockSessionId with Pay status;
            // with no locks at all it passes.
            var locks = TableBiz.Instance.GetOrderLockInfos(settleSession.MainOrder.Order.WholeBillId);
            string mac = PadApiHelper.GetClientDeviceId(this._request);
            if (locks != null && locks.Count > 0 && !locks.Exists(t =>
             t.LockSessionId == mac && t.LockOrderStatus == (int)LockOrderStatusType.Pay))
            {
                throw new MessageException("检测到你已被强制解锁，请返回重新进入！");
            }

            // The SettleResult supplies MainOrderId for the request-printer path and ConsumptionId
            // for the POS path.
            SettleResult preview = settleSession.SubmitSettle(true);

            // The request printer is used only when PrinterIp is non-blank and CashBillId is
            // positive; otherwise the POS configuration decides whether anything is printed.
            if (!string.IsNullOrWhiteSpace(query.PrinterIp) && query.CashBillId > 0)
            {
                // The printer is bound from the request's IP, port and header and footer lines.
                var devicePrinter = BindIpPrinterInfo(query.PrinterIp, query.PrinterPort, query.HeaderLines, query.FooterLines);

                // 打印收银小票
                List<CashDataSource> _lstCash = ConsumptionSettle.GetPrintSourceOfCashier
                                    (
                                        preview.MainOrderId,
                                        true,
                                        query.CashBillId
                                    );
                // CashBillId serves both as the format when collecting the print source and as the
                // bill format for GetCashBill.
                PGrid _pGrid = PrtEngine.Instance.GetCashBill(_lstCash, query.CashBillId);
                Print.LocalPrint.Instance.Print(_pGrid, devicePrinter);
            }
            else
            {
                try
                {
                    // Failures in this whole path are caught by the outer catch below, so a
                    // printing problem never turns a submitted settlement into an error response.
                    DeviceConfig deviceConfig = PosConfigHepler.GetDeviceConfig();
                    if (deviceConfig == null)
                    {
                        LogUtil.Warn("找不到POS的打印相关配置");
                    }
                    else
                    {
                        // A PrintSetting.json file under Data in the application base directory
                        // overrides the printer connection fields of the POS configuration.
                        // CashBillFormat is not among them and still comes from the POS config. If
                        // the file is missing, or parsing it throws, the POS values stay as they
                        // were.
                        string settingJsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrintSetting.json");
                        if (File.Exists(settingJsonFile))
                        {
                            try
                            {
                                string fileContent = File.ReadAllText(settingJsonFile, Encoding.UTF8);
                                // JsonConvert returns null for empty or "null" content, which
                                // leaves the POS values untouched; malformed JSON throws and is
                                // logged below.
                                ServicePrintConfig config = JsonConvert.DeserializeObject<ServicePrintConfig>(fileContent);
                                if (config != null)
                                {
                                    deviceConfig.PrintType = config.PrintType;
                                    deviceConfig.PrintDriveName = config.PrintDriveName;
                                    deviceConfig.PrintWay = config.PrintWay;
                                    deviceConfig.PrintPort = config.PrintPort;
                                    deviceConfig.PrintBaudRate = config.PrintBaudRate;
                                    deviceConfig.IP = config.IP;
                                    deviceConfig.NetPort = config.NetPort;
                                    deviceConfig.PrintDriveFont = config.PrintDriveFont;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("加载打印设置文件错误", ex);
                            }
                        }
                    }

                    if (deviceConfig != null)
                    {
                        long consumptionId = preview.ConsumptionId;
                        // openTime is passed as DateTime.MinValue along with an empty string to
                        // the data-source query.
                        DateTime openTime = DateTime.MinValue;
                        // Printing needs both a cash bill format and a print type above zero. The
                        // print count is increased before the data source is fetched, so it rises
                        // even when the source is empty or printing then fails.
                        if (deviceConfig.CashBillFormat > 0 && deviceConfig.PrintType > 0)
                        {
                            // 更新打印收银单次数
                            ConsumptionBiz.Instance.IncreasePrintTimesOfCashier(consumptionId);

                            // 获取打印数据源
                            var lstCash = PrintService.Instance.GetSnackCashDataSource(consumptionId, openTime, string.Empty, deviceConfig.CashBillFormat);
                            try
                            {
                                // An empty or null source prints nothing without logging.
                                if (lstCash != null && lstCash.Count > 0)
                                {
                                    var pgridCash = PrtEngine.Instance.GetCashBill(lstCash, deviceConfig.CashBillFormat);
                                    Print.LocalPrint.Instance.PrintPOS(pgridCash, PrtBillType.CashBill, deviceConfig);
                                }

                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("打印收银单小票异常：" + ex.ToString(), ex);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Logged only; the method still returns true.
                    LogUtil.Error("收到线上支付自动结账打印失败", ex);
                }
            }

            // The method never returns false; every failure surfaces as an exception instead.
            return true;
        }
        /// <summary>
        /// Adds a group-buying ticket payment under the requested payment pattern. Blank ticket
        /// data, data that deserializes to null, or a TicketId not above zero is rejected.
        /// Malformed JSON throws Newtonsoft's own exception rather than MessageException.
        /// </summary>
        public string PadGrouponPaymentTicketPay(PadV2Requests.GrouponPaymentTicketPayRequest query)
        {

            if (string.IsNullOrWhiteSpace(query.TicketData))
            {
                throw new MessageException("票券数据异常！");
            }

            DALLALIN.RMS.BusinessLogicCommon.Models.TickPaymentModel ticket = JsonConvert.DeserializeObject<DALLALIN.RMS.BusinessLogicCommon.Models.TickPaymentModel>(query.TicketData);
            if (ticket == null || ticket.TicketId <= 0)
            {
                throw new MessageException("票券数据异常！");
            }

            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);
            // The requested pattern must exist among the settlement's payment items.
            SettlePayment paymentState = settle.PaymentItems.Find(t => t.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            if (paymentState == null)
            {
                throw new MessageException("无效的支付方式！");
            }

            GrouponPaymentItem paymentItem = new GrouponPaymentItem();
            // Each call gets a new snowflake id as its PaymentId.
            paymentItem.PaymentId = SnowFlakeUtil.GetId();
            paymentItem.OnlinePayOrderId = 0;  // 没有业务的第四方支付流水号,表示前端自行处理的抖音券
            paymentItem.IsFromOnline = (int)PaymentFromOnlineType.OnlineAuto;
            paymentItem.Ticket = ticket;
            paymentItem.TicketId = ticket.TicketId;
            paymentItem.TicketPattern = ticket.Pattern;
            // The group-buying code is kept both as the item's Remark and as the remark argument
            // of PaymentAmount.
            paymentItem.Remark = query.GrouponCode;

            // Each PaymentAmount call in this file comes after a SelectPaymentItem on the target
            // pattern.
            settle.SelectPaymentItem(paymentState);
            // Exchange-money and exchange-dish tickets are recorded with amount 0, while other
            // ticket patterns pay ticket.Amt. For example, a ticket with Amt 50 of another pattern
            // pays 50, and an exchange-dish ticket pays 0.
            settle.PaymentAmount(ticket.Pattern == (int)TicketPatternType.ExchangeMoney
                || ticket.Pattern == (int)TicketPatternType.ExchangeDish ? 0 : ticket.Amt,
                query.GrouponCode,
                paymentItem);
            // Totals are recomputed before the state is serialized, so the returned JSON includes
            // the new ticket.
            settle.RefreshAllAmount();

            return ToPadSettleDataJsonString(settle);
        }
        /// <summary>
        /// Refunds part or all of a member card payment already on the settlement, then polls the
        /// pay service until the refund completes.
        /// </summary>
        public string PadMemberPayRefund(PadV2Requests.MemberPayRefundRequest query)
        {
            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);

            // The payment must be one already used on this settlement, matched by its PaymentId.
            IPaymentItem item = settle.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);

            if (item == null)
            {
                throw new MessageException("付款方式不存在！");
            }

            // Validation order is existence, a positive amount, then an amount no greater than
            // FaceAmount. With FaceAmount 100, a refund of 120 is rejected, while 100 or 0.01
            // passes.
            if (query.RefundAmount <= 0)
            {
                throw new MessageException("退款金额不能小于等于0");
            }

            if (item.FaceAmount < query.RefundAmount)
            {
                throw new MessageException("退款金额不能大于已付款金额");
            }

            var memberItem = item as MemberCardPaymentItem;

            // The refund log carries the requested amount together with the original payment's
            // Amount and PrincipalAmount, consumption id, card, member, staff and pattern ids.
            var log = RMSPayApiService.CreateMemberPayRefund(query.RefundAmount,
                memberItem.Amount, memberItem.PrincipalAmount, memberItem.ConsumptionId,
                item.PaymentId, memberItem.MemberCardId, memberItem.MemberId,
                (int)ServiceContext.Current.User.StaffId, memberItem.PatternInfo.PaymentPatternId, string.Empty);

            var succ = false;
            // Polls up to 30 times with 200 ms pauses, about 6 seconds of waiting plus Handle's
            // own time. Failed throws at once with the log's ErrorMsg, Success stops the loop, and
            // any other status waits and retries.
            for (int i = 0; i < 30; i++)
            {
                var apistatus = new RMSPayApiService(log, settle).Handle();
                if (apistatus == RMSPayApiService.PayApiBusinessStatus.Failed)
                {
                    throw new MessageException("会员卡退款错误：" + log.ErrorMsg);
                }
                else if (apistatus == RMSPayApiService.PayApiBusinessStatus.Success)
                {
                    succ = true;
                    break;
                }
                else
                {
                    Thread.Sleep(200);
                }
            }
            if (!succ)
            {
                throw new MessageException("退款超时！");
            }

            // Totals are refreshed only after a confirmed Success.
            settle.RefreshAllAmount();

            return ToPadSettleDataJsonString(settle);
        }
        /// <summary>
        /// Re-applies a ticket payment already on the settlement. The in-memory payment item and
        /// its stored ConsumptionPaymentInfo, loaded by the same PaymentId, are both passed to
        /// UseTicketPayment with false. The serialized settlement string is returned typed as
        /// object.
        /// </summary>
        public object PadReUseTicketPay(PadV2Requests.ReUseTicketPayRequest query)
        {
            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);

            IPaymentItem item = settle.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);
            if (item == null)
            {
                throw new MessageException("付款方式不存在！");
            }

            ConsumptionPaymentInfo payItem = ConsumptionPaymentBiz.Instance.GetById(item.PaymentId);
            settle.UseTicketPayment(item, payItem, false);

            settle.RefreshAllAmount();

            return ToPadSettleDataJsonString(settle);
        }
        /// <summary>
        /// Removes or refunds one used payment. The payment is found by PaymentId and mapped to its
        /// SettlePayment by pattern id. A role is checked per pattern type before the reversal.
        /// Cash, credit, member credit, voucher and plain member card payments are cleared without
        /// a Refresh call. Prepaid and most third-party reversals call Refresh afterwards. A
        /// pattern type with no case below returns the unchanged state.
        /// </summary>
        public string PadClearSettlePaymentItem(PadV2Requests.ClearSettlePaymentItemRequest query)
        {
            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);

            IPaymentItem itemPay = settle.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);

            if (itemPay == null)
            {
                throw new MessageException("付款方式不存在！");
            }

            // The used payment's pattern id links it back to the SettlePayment that
            // SelectPaymentItem and the clear and return calls operate on.
            SettlePayment item = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == itemPay.PatternInfo.PaymentPatternId);
            if (item == null)
            {
                throw new MessageException("付款方式不存在！");
            }

            settle.SelectPaymentItem(item);
            switch (item.PatternType)
            {
                case PaymentPatternType.Cash:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCash, "");
                    settle.ClearPaymentItemPay(item, itemPay);
                    break;
                case PaymentPatternType.MemberCard:
                    CheckRole(Operation.POS_Opt_Cancel_PatternStore, "");
                    // Member card patterns linked to a third-party payment type cannot be removed
                    // here.
                    if (item.PaymentPattern.ThirdPaymentType != 0)
                    {
                        throw new MessageException("不能删除");
                    }
                    settle.ClearPaymentItemPay(item, itemPay);
                    break;
                case PaymentPatternType.Credit:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCredit, "");
                    settle.ClearPaymentItemPay(item, itemPay);
                    break;
                case PaymentPatternType.MemberCredit:
                    CheckRole(Operation.POS_Opt_Cancel_PatternMemberCredit, "");
                    settle.ClearPaymentItemPay(item, itemPay);
                    break;
                case PaymentPatternType.Subscription:
                    CheckRole(Operation.POS_Opt_Cancel_PatternPrepay, "");
                    // Returns query.Amount of the prepaid payment.
                    settle.ReturnMemberCardPay(itemPay, query.Amount, true);
                    settle.Refresh();
                    break;
                case PaymentPatternType.ThirdPlatFormPay:
                    // Third-party reversals need the general third-pay role plus, for the wallet
                    // types below, a type-specific role.
                    CheckRole(Operation.POS_Opt_Setllement_ThirdPay, "");
                    if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.WXPay)
                    {
                        CheckRole(Operation.POS_Opt_CancelPattern_WeiX_Ali, "");
                        // Payments not marked Offine go through the online return path, and
                        // offline ones through the offline return path; both return query.Amount.
                        if (itemPay.IsFromOnline != (int)PaymentFromOnlineType.Offine)
                        {
                            settle.ReturnWXOrAlipayPaymentAmount(itemPay, query.Amount, true);
                            settle.Refresh();
                        }
                        else
                        {
                            settle.ReturnWXOrAlipayPaymentAmountForOffline(itemPay, query.Amount, true);
                            settle.Refresh();
                        }
                    }
                    else if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.AliPay)
                    {
                        CheckRole(Operation.POS_Opt_CancelPattern_Ali_Bank, "");
                        if (itemPay.IsFromOnline != (int)PaymentFromOnlineType.Offine)
                        {
                            // In this online branch the payment's full recorded Amount is returned
                            // instead of query.Amount; the offline branch below uses query.Amount.
                            settle.ReturnWXOrAlipayPaymentAmount(itemPay, itemPay.Amount, true);
                            settle.Refresh();
                        }
                        else
                        {
                            settle.ReturnWXOrAlipayPaymentAmountForOffline(itemPay, query.Amount, true);
                            settle.Refresh();
                        }
                    }
                    else if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.WechatPingan)
                    {
                        CheckRole(Operation.POS_Opt_CancelPattern_WeiX_Ali, "");
                        settle.ReturnWXOrAlipayPaymentAmountForOffline(itemPay, query.Amount, true);
                        settle.Refresh();
                    }
                    else if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PaymentPattern))
                    {
                        // 线下支付不需要熔断
                        if (itemPay.IsFromOnline == (int)PaymentFromOnlineType.Offine)
                        {
                            // Online coupon payments fall through with nothing changed, so the
                            // returned state still contains them.
                            settle.ClearPaymentItemPay(item, itemPay);
                        }
                    }
                    else if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.CustomPay)
                    {
                        settle.ClearPaymentItemPay(item, itemPay);
                        settle.Refresh();
                    }
                    break;
                case PaymentPatternType.Voucher:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCoupon, "");
                    settle.ClearPaymentItemPay(item, itemPay);
                    break;
            }

            return ToPadSettleDataJsonString(settle);
        }
        /// <summary>
        /// Adds a payment under the requested pattern, with type-specific checks and payment items.
        /// Cash, member credit and third-party coupon amounts are applied directly. Credit builds a
        /// customer and creditor item. Prepaid cards and vouchers go through the polled pay
        /// service. Types with no case, and the member card and wallet cases that take no action,
        /// return the state unchanged.
        /// </summary>
        public string PadSettlePayment(PadV2Requests.SettlePaymentRequest query)
        {
            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);
            SettlePayment item = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            if (item == null)
            {
                throw new MessageException("付款方式不存在！");
            }
            var existsPaymentIds = item.Payments.Select(o => o.PaymentId).ToList();

            settle.SelectPaymentItem(item);

            var payment1 = BasePaymentItem.Create(item.PatternType, item.PaymentPattern.ThirdPaymentType);

            switch (item.PatternType)
            {
                case PaymentPatternType.Cash:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCash, "");
                    settle.PaymentAmount(query.Amount, query.Remark);
                    break;
                case PaymentPatternType.MemberCard:
                    // Only member card patterns without a third-party payment type record an
                    // amount; otherwise nothing is paid.
                    if (item.PaymentPattern.ThirdPaymentType == 0)
                    {
                        CheckRole(Operation.POS_Opt_Cancel_PatternStore, "");
                        settle.PaymentAmount(query.Amount, query.Remark);
                    }
                    break;
                case PaymentPatternType.Credit:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCredit, "");

                    var paymentItem = new CreditPaymentItem();
                    // The credit customer is taken from the cache first, then from the proxy;
                    // IsMemberCredit picks the kind (1 or 0) for both lookups.
                    var customer = ROMDataCache.GetCreditCustomer(query.MemberId, query.IsMemberCredit ? 1 : 0);
                    if (customer == null)
                    {
                        customer = ROMCreditProxy.Instance.GetCreditCustomerById(query.MemberId, query.IsMemberCredit ? 1 : 0);
                    }
                    if (customer == null)
                    {
                        throw new MessageException("找不到挂账客户！");
                    }
                    MemberCreditorModel creditor = null;
                    // CreditUserId 0 means no specific creditor: a creditor with id 0 and the
                    // customer's name is built. Any other id is looked up in the cache, then
                    // through the proxy.
                    if (query.CreditUserId == 0)
                    {
                        creditor = new MemberCreditorModel()
                        {
                            CreditorName = customer.Name,
                            MemberCreditorID = 0,
                            Remark = string.Empty,
                        };
                    }
                    else
                    {
                        creditor = ROMDataCache.GetCrditCustomerUser(query.CreditUserId, query.IsMemberCredit ? 1 : 0);
                        if (creditor == null)
                        {
                            creditor = ROMCreditProxy.Instance.GetCreditorInfo(query.CreditUserId, query.IsMemberCredit ? 1 : 0);
                        }
                    }
                    paymentItem.Customer = customer;
                    paymentItem.Creditor = creditor;
                    paymentItem.MemberId = customer.Id;
                    paymentItem.IsMember = customer.IsMember;
                    paymentItem.CreditCustomerName = customer.Name;
                    paymentItem.CreditUserName = creditor.CreditorName;

                    settle.PaymentAmount(query.Amount, query.Remark, paymentItem);

                    break;
                case PaymentPatternType.MemberCredit:
                    CheckRole(Operation.POS_Opt_Cancel_PatternMemberCredit, "");
                    int operateAuthorizer = PadApiHelper.GetOperateAuthorizer(_request);
                    // Free-amount permission is checked only for positive amounts. It counts the
                    // member-credit amount this authorizer has already granted plus the new
                    // amount, and counts the manual cut only when the same authorizer made it. For
                    // example, 30 already granted, a new 20 and a cut of 10 by the same authorizer
                    // check a total of 50 against a cut of 10.
                    if (query.Amount > 0)
                    {
                        decimal curTotalFreeAmount = settle.CalculatePaidAmount(PaymentPatternType.MemberCredit, operateAuthorizer);
                        decimal curCutAmount = settle.Consumption.CutAuthorizer == operateAuthorizer ? settle.Consumption.ManualCutMoney : 0;
                        CheckFreeAmountPermission(curTotalFreeAmount + query.Amount, curCutAmount, operateAuthorizer);
                    }
                    settle.PaymentAmount(query.Amount, query.Remark);
                    break;
                case PaymentPatternType.Subscription:
                    CheckRole(Operation.POS_Opt_Cancel_PatternPrepay, "");
                    // Prepaid payment needs a positive card id that resolves to a stored-value
                    // card (IsStored equal to 1).
                    if (query.MemberCardId <= 0)
                    {
                        throw new MessageException("参数错误！");
                    }
                    MemberCardViewModel consumptionMemberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(query.MemberCardId, false);
                    if (consumptionMemberCardInfo == null)
                    {
                        throw new MessageException("未找到会员卡！");
                    }

                    // 非储值卡抱歉
                    if (consumptionMemberCardInfo.IsStored != 1)
                    {
                        throw new MessageException("非储值卡，不能支付！");
                    }

                    // Coupons are evaluated against the card already on the settlement if there is
                    // one, otherwise against the paying card. ApplyTempMemberCard returns a
                    // temporary settlement and reports through isEnabled whether coupons apply.
                    var couponMemberCardViewModel = settle.MemberCardInfo ?? consumptionMemberCardInfo;
                    bool isEnabled;
                    ConsumptionSettle tempAppliedMemberSettle = settle.ApplyTempMemberCard(couponMemberCardViewModel, consumptionMemberCardInfo, out isEnabled);
                    MemberCardPaymentItem memberCardPaymentItem = new MemberCardPaymentItem();
                    memberCardPaymentItem.MemberCardNumber = consumptionMemberCardInfo.MemberCardNo;
                    memberCardPaymentItem.MemberId = consumptionMemberCardInfo.MemberId;
                    memberCardPaymentItem.MemberCardId = consumptionMemberCardInfo.MemberCardId;
                    memberCardPaymentItem.MemberNumber = consumptionMemberCardInfo.MemberNumber;
                    memberCardPaymentItem.PatternInfo = item.PaymentPattern;
                    memberCardPaymentItem.MemberName = consumptionMemberCardInfo.MemberName;

                    // When the paying card is not the consumption's card, a temporary settlement
                    // exists and the mode is not ToBeConfirmed, the amount is also applied to the
                    // temporary settlement's matching item with the member payment item and a true
                    // flag.
                    if (consumptionMemberCardInfo.MemberCardId != settle.Consumption.MemberCardId && tempAppliedMemberSettle != null && settle.Mode != SettleMode.ToBeConfirmed)
                    {
                        SettlePayment tempItem = tempAppliedMemberSettle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (item == null)
                        {
                            throw new MessageException("付款方式不存在！");
                        }
                        tempAppliedMemberSettle.SelectPaymentItem(tempItem);
                        tempAppliedMemberSettle.PaymentAmount(query.Amount, string.Empty, memberCardPaymentItem, true);
                    }
                    // After the member is set on the dining order, the pattern item is looked up
                    // and selected again in both branches. The pay log below then reads the
                    // pattern id from the item that is current after the member change.
                    if (settle.MemberCardInfo == null)
                    {
                        settle.SetDiningOrderMemeber(consumptionMemberCardInfo, isEnabled ? UseMemberCouponType.UseCoupon : UseMemberCouponType.CancelCoupon);
                        item = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (item == null)
                        {
                            throw new MessageException("付款方式不存在！");
                        }
                        settle.SelectPaymentItem(item);
                    }
                    else
                    {
                        if (settle.MemberCardInfo.MemberCardId != settle.Consumption.MemberCardId)
                        {
                            // When the settlement's card differs from the consumption's card, a
                            // deep clone is passed to SetDiningOrderMemeber rather than the
                            // settlement's own MemberCardInfo object.
                            MemberCardViewModel clonedCard = settle.MemberCardInfo.DeepCloneByEmit();
                            settle.SetDiningOrderMemeber(clonedCard, isEnabled ? UseMemberCouponType.UseCoupon : UseMemberCouponType.CancelCoupon);
                        }
                        item = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (item == null)
                        {
                            throw new MessageException("付款方式不存在！");
                        }
                        settle.SelectPaymentItem(item);
                    }

                    // The pay log records the amount, consumption, pattern, card, member and staff
                    // ids, the card's MC value, the current NeedPayAmount, and the amount of
                    // dishes limited in their use of card balance.
                    var memberLog = RMSPayApiService.CreateMemberPayLog(query.Amount, settle.Consumption.ConsumptionId, item.PaymentPattern.PaymentPatternId, consumptionMemberCardInfo.MemberCardId, consumptionMemberCardInfo.MemberId, (int)ServiceContext.Current.User.StaffId,
                        consumptionMemberCardInfo.MC,
                        settle.Consumption.NeedPayAmount,
                        GetConsumptionLimitUseCardBalanceDishAmount(settle.Orders));
                    var payStatus = RMSPayApiService.PayApiBusinessStatus.NeedPay;
                    // Polls up to 20 times with 200 ms pauses, about 4 seconds of waiting. Failed
                    // throws with the log's ErrorMsg, and a loop that ends without Success throws
                    // a timeout message.
                    for (int i = 0; i < 20; i++)
                    {
                        payStatus = new RMSPayApiService(memberLog, settle).Handle();
                        if (payStatus == RMSPayApiService.PayApiBusinessStatus.Failed)
                        {
                            throw new MessageException("支付错误：" + memberLog.ErrorMsg);
                        }
                        else if (payStatus == RMSPayApiService.PayApiBusinessStatus.Success)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(200);
                        }
                    }
                    if (payStatus == RMSPayApiService.PayApiBusinessStatus.Success)
                    {
                        settle.Refresh();
                    }
                    else
                    {
                        throw new MessageException("会员卡支付超时！");
                    }
                    // After payment, a card whose coupons were enabled is re-applied with
                    // CancelCoupon, and otherwise the member preferential is cancelled.
                    if (isEnabled)
                    {
                        settle.UseMemberCard(consumptionMemberCardInfo, UseMemberCouponType.CancelCoupon);
                    }
                    else
                    {
                        settle.CancelMemberPreferential();
                    }
                    break;
                case PaymentPatternType.ThirdPlatFormPay:
                    // WeChat and Alipay patterns only pass the role check here and record no
                    // amount; the unchanged state is returned.
                    if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.WXPay)
                    {
                        CheckRole(Operation.POS_Opt_CancelPattern_WeiX_Ali, "");
                    }
                    else if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.AliPay)
                    {
                        CheckRole(Operation.POS_Opt_CancelPattern_Ali_Bank, "");
                    }
                    else if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PaymentPattern))
                    {
                        CheckRole(Operation.POS_Opt_Setllement_ThirdPayCoupon, string.Empty);
                        settle.PaymentAmount(query.Amount, query.Remark);
                    }
                    else if (item.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.CustomPay)
                    {
                        // For custom third-party pay, the sale income is capped at the paid
                        // amount. Income 100 against an amount of 80 is stored as 80.
                        ThirdCustomPaymentItem thirdCustomPaymentItem = new ThirdCustomPaymentItem();
                        thirdCustomPaymentItem.SaleIncome = query.SaleIncomeAmount;
                        if (thirdCustomPaymentItem.SaleIncome > query.Amount)
                        {
                            thirdCustomPaymentItem.SaleIncome = query.Amount;
                        }
                        if (thirdCustomPaymentItem.SaleIncome > query.Amount)
                        {
                            throw new MessageException("实收金额不能大于收款金额");
                        }
                        // 固定券次数检查（按一张券次计算）
                        int useFixedTicketCount = ConsumptionBiz.Instance.GetUseFixedTicketCount(settle.Consumption.ConsumptionId,
                         item.PaymentPattern.PaymentPatternId);
                        // Fixed tickets already used on this consumption plus those requested must
                        // not exceed the pattern's FixedTicketNumber. With a limit of 2, one used
                        // and two requested give 3, which is rejected.
                        if (query.FixedTicketCount + useFixedTicketCount > item.PaymentPattern.FixedTicketNumber)
                        {
                            throw new MessageException(string.Format("每单限制最多使用{0}张",
                                item.PaymentPattern.FixedTicketNumber));
                        }
                        thirdCustomPaymentItem.Remark = query.Remark;
                        thirdCustomPaymentItem.FixedTicketNumber = query.FixedTicketCount;
                        settle.PaymentAmount(query.Amount, query.Remark, thirdCustomPaymentItem);
                    }
                    break;
                case PaymentPatternType.Voucher:
                    CheckRole(Operation.POS_Opt_Cancel_PatternCoupon, "");


                    // A TicketId of 0 is rejected before any lookup.
                    if (query.TicketId == 0)
                    {
                        throw new MessageException("票券不存在！");
                    }

                    // The ticket comes from TicketData JSON when supplied, else from the cache.
                    // Failing both, the ticket proxy must return exactly one match, found by the
                    // id cast to uint.
                    TickPaymentModel ticket = !string.IsNullOrWhiteSpace(query.TicketData) ?
                        JsonConvert.DeserializeObject<TickPaymentModel>(query.TicketData) :
                        ROMDataCache.GetTicket(query.TicketId);

                    List<TickPaymentModel> lstTicket = null;

                    if (ticket == null)
                    {
                        lstTicket = ROMTicketProxy.Instance.GetTickPaymentModels(new List<uint>() { (uint)query.TicketId });
                        if (lstTicket == null || lstTicket.Count != 1)
                        {
                            throw new MessageException("票券不存在！");
                        }
                        ticket = lstTicket[0];
                    }

                    // The same TicketId already paid under this voucher pattern is rejected, and
                    // the ticket's consume number is reported.
                    if (item.ExistsPaid)
                    {
                        foreach (var paid in item.Payments)
                        {
                            if ((paid as VoucherPaymentItem).Ticket.TicketId == query.TicketId)
                            {
                                throw new MessageException(string.Format("票券【{0}】已存在！", ticket.TicketConsumeNo));
                            }
                        }
                    }

                    // The ticket is first verified against the settlement as it stands.
                    settle.VerifyTicket(ticket);

                    // 使用票券的会员切换
                    if (ticket.MemberId > 0 && settle.Consumption.MemberId == 0)
                    {
                        List<MemberCardViewModel> cards = ROMMemberProxy.Instance.GetMemberCardsByMemberId(ticket.MemberId);
                        if (cards != null && cards.Count > 0)
                        {
                            bool _isEnabled;
                            var ret = settle.ApplyTempMemberCard(cards[0], null, out _isEnabled);
                            try
                            {
                                ret.VerifyTicket(ticket);
                                settle.UseMemberCard(cards[0], UseMemberCouponType.CancelCoupon);
                                item = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == item.PaymentPattern.PaymentPatternId);
                                settle.SelectPaymentItem(item);
                            }
                            catch
                            {
                                settle.OnlyUpdateMemberIdAndCardId(cards[0].MemberId, cards[0].MemberCardId, false);
                            }
                        }
                    }

                    // The ticket pay log is polled up to 30 times with 100 ms pauses, about 3
                    // seconds of waiting, and Refresh runs only after Success.
                    var newPayment = RMSPayApiService.CreateTicketPayLog(settle.Consumption.ConsumptionId, item.PaymentPattern.PaymentPatternId, (int)ServiceContext.Current.User.StaffId, ticket.TicketId);
                    var paySuccess = false;
                    for (int i = 0; i < 30; i++)
                    {
                        var ticketPayStatus = new RMSPayApiService(newPayment, settle).Handle();
                        if (ticketPayStatus == RMSPayApiService.PayApiBusinessStatus.Failed)
                        {
                            throw new MessageException("支付错误：" + newPayment.ErrorMsg);
                        }
                        else if (ticketPayStatus == RMSPayApiService.PayApiBusinessStatus.Success)
                        {
                            paySuccess = true;
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                    if (paySuccess)
                    {
                        settle.Refresh();
                    }
                    else
                    {
                        throw new MessageException("支付超时！");
                    }
                    break;
            }

            return ToPadSettleDataJsonString(settle);
        }

        /// <summary>
        /// Builds a settlement directly from the id rather than through GetConsumptionSettle. It
        /// serializes the clone that CancelTempMemberPreferential returns, not the original
        /// settlement.
        /// </summary>
        public string PadCancelTempMemberPreferential(long id)
        {
            var settle = new ConsumptionSettle(id);

            ConsumptionSettle cloneSettle = settle.CancelTempMemberPreferential();
            return ToPadSettleDataJsonString(cloneSettle);
        }
        #endregion
    }
}
