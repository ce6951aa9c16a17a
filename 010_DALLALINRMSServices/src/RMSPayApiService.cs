/*
 * Sends payment events to a remote pay API and applies the outcomes to local bill, payment and
 * pay-log records. The events cover member-card pay and refund, ticket pay and refund, credit pay
 * and refund, times-ticket updates, online refunds, score upload and status queries. Every
 * instance wraps one ConsumptionRmsPayLogInfo row, usually saved in NeedPay state by a static
 * Create method; Handle picks a method by the row's status and type, and that method copies the
 * row's fields into an event-data class. BasePayApi serialises, signs and posts the event through
 * ROMMemberProxy. Dispose copies the reply into the row, applies local writes inside a database
 * transaction on success, then saves the row. Rows left in Retry are settled later by a status
 * query keyed on the same OutLogId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Wraps one pay-log row and the ConsumptionSettle of its bill; the nested types define the
    /// request envelope, the event payloads, the reply and the status and type codes stored as
    /// integers in that row.
    /// </summary>
    public class RMSPayApiService
    {
        /// <summary>
        /// Pairs an event key with a handler that sends one payload of type T and returns the
        /// decoded reply.
        /// </summary>
        public interface IPayApi<T>
        {
            string EventKey { get; }
            RMSPayApiResult Handle(T eventData);
        }

        /// <summary>
        /// One instance serves one call: Handle stores the timestamp and the serialised payload in
        /// properties that SignData reads afterwards, so both must be set before the signature is
        /// built.
        /// </summary>
        public class BasePayApi<T> : IPayApi<T>
        {
            /// <summary>
            /// The key is sent as eventKey and is also part of the signed string, so it must match
            /// the key the server expects for this payload.
            /// </summary>
            public BasePayApi(string eventKey)
            {
                this.EventKey = eventKey;
            }

            /// <summary>
            /// 事件类型标识
            /// </summary>
            public string EventKey { get; private set; }

            /// <summary>
            /// JSON of the payload; set by Handle and read by SignData, so the signature covers
            /// exactly the text that is sent as data.
            /// </summary>
            protected string EventData { get; set; }

            /// <summary>
            /// 时间戳
            /// </summary>
            protected string Timestamp { get; set; }


            /// <summary>
            /// The reply can take four forms: a Failed result for a BusinessException whose message
            /// contains the text tested below; a Retry result for any other exception type; the
            /// decoded server reply; or null when the reply is blank or a BusinessException lacks
            /// that text, because strResult then stays empty.
            /// </summary>
            public virtual RMSPayApiResult Handle(T eventData)
            {
                // Timestamp and EventData are assigned before the initializer below runs, because
                // SignData inside it reads both.
                Timestamp = DateTimeUtil.GetTimeStamp(RMSDateTime.Now).ToString();
                EventData = JsonConvert.SerializeObject(eventData);
                // data holds the payload already turned into a JSON string, so the envelope embeds
                // it as a string value rather than a nested object; for example a payload {"a":1}
                // goes out as "data":"{\"a\":1}".
                var eventApi = new RequestApiParams()
                {
                    data = EventData,
                    eventKey = EventKey,
                    timestamp = Timestamp,
                    sign = SignData()
                };
                // Stays empty when the call throws and the catch does not return, which leads to
                // the null return at the end.
                string strResult = string.Empty;
                try
                {
                    //接口调用
                    strResult = ROMMemberProxy.Instance.RMSPayResuest(JsonConvert.SerializeObject(eventApi));
                }
                catch (Exception ex)
                {
                    // Business exceptions are answered by the server, so only the matching message
                    // becomes a final Failed; other business exceptions fall through with no
                    // reply.
                    if (ex is Evt.Framework.Common.BusinessException)
                    {
                        if (ex.Message.Contains("请求内容解析失败"))
                        {
                            return new RMSPayApiResult()
                            {
                                BusinessStatus = PayApiBusinessStatus.Failed,
                                ErrorMsg = ex.Message
                            };
                        }
                    }
                    else
                    {
                        // A non-business exception leaves the outcome unknown, so Retry is
                        // returned; a later Handle on the row then asks for the transaction status
                        // by its OutLogId.
                        return new RMSPayApiResult()
                        {
                            ErrorMsg = ex.Message,
                            BusinessStatus = PayApiBusinessStatus.Retry
                        };

                    }
                }

                // A blank reply gives null, and Dispose then keeps the status already stored in
                // the row.
                if (!string.IsNullOrWhiteSpace(strResult))
                {
                    var result = JsonConvert.DeserializeObject<RMSPayApiResult>(strResult);
                    // Only a card object with a positive id is passed through ConvertNullToEmpty
                    // and put into ROMDataCache via DeepCloneByEmit; the result itself is returned
                    // either way.
                    if (result.Card != null && result.Card.MemberCardId > 0)
                    {
                        result.Card.ConvertNullToEmpty();
                        ROMDataCache.SetMemberCard(result.Card.DeepCloneByEmit());
                    }
                    return result;
                }
                return null;
            }

            /// <summary>
            /// Concatenates shop code, event key, payload JSON, timestamp and the MD5 of the shop
            /// key with no separators, then returns the MD5 of that string; with code S1, key
            /// Pay.TicketPay, data D and timestamp T the input is "S1Pay.TicketPayDT" followed by
            /// MD5(shop key), so the server must join the same fields in the same order.
            /// </summary>
            private string SignData()
            {
                //merchant_code | key | data | time_stamp | store_key
                string str = ShopConfig.Instance.ShopCode + EventKey + EventData + Timestamp +
                             SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);
                return SecurityUtil.ConvertToMD5(str);
            }
        }

        /// <summary>
        /// Payload built by MemberPay from the log row; Json.NET writes property names as declared,
        /// so the lower-case names here and the two PascalCase ones below are the exact keys sent.
        /// </summary>
        public class MemberPayEventData
        {
            /// <summary>
            /// 消费金额（负数）
            /// </summary>
            public decimal amount { get; set; }
            /// <summary>
            /// Bill id from the log row; it is sent with every pay event so the server can tie the
            /// trade to the bill.
            /// </summary>
            public long consumptionId { get; set; }
            public int memberCardId { get; set; }
            /// <summary>
            /// 会员ID
            /// </summary>
            public int memberId { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }

            /// <summary>
            /// Copied from the row's Str2; a non-blank value is what Dispose treats as the
            /// cross-merchant path.
            /// </summary>
            public string merchantCode { get; set; }


            /// <summary>
            /// 手机点单时：点单金额
            /// </summary>
            public decimal ConsumptionNeedPayAmount { get; set; }
            /// <summary>
            /// 手机点单时：不能使用卡本金的菜品金额
            /// </summary>
            public decimal LimitUseCardBalanceDishAmount { get; set; }
        }

        /// <summary>
        /// Payload built by MemberPayRefund: amount is parsed from Str1, which
        /// CreateMemberPayRefund fills with the total amount, while returnAmount is the row's
        /// PayAmount.
        /// </summary>
        public class MemberPayRefundEventData
        {
            /// <summary>
            /// 卡余额
            /// </summary>
            public decimal amount { get; set; }
            /// <summary>
            /// 卡本金
            /// </summary>
            public decimal principalAmount { get; set; }
            public long consumptionId { get; set; }
            public int memberCardId { get; set; }
            /// <summary>
            /// 会员ID
            /// </summary>
            public int memberId { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }

            /// <summary>
            /// 退款金额
            /// </summary>
            public decimal returnAmount { get; set; }

            public string merchantCode { get; set; }
        }
        
        /// <summary>
        /// Payload built by TicketPay; consumeTimes is set to 1 there, so one ticket use is sent
        /// per call.
        /// </summary>
        public class TicketPayEventData
        {
            public long consumptionId { get; set; }
            /// <summary>
            /// 使用次数
            /// </summary>
            public int consumeTimes { get; set; }
            public int ticketId { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }
        }

        /// <summary>
        /// Payload built by TicketPayRefund from the row's ticket id, bill id, operator and
        /// OutLogId.
        /// </summary>
        public class TicketPayRefundEventData
        {
            public int ticketId { get; set; }
            public long consumptionId { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }
        }

        /// <summary>
        /// Shared by CreditPay and CreditPayRefund, which fill it the same way and differ only in
        /// the event key; creditDetailId is set to 0 in both.
        /// </summary>
        public class CreditPayEventData
        {
            /// <summary>
            /// 挂账流水ID
            /// </summary>
            public int creditDetailId { get; set; }
            public long consumptionId { get; set; }
            /// <summary>
            /// 会员ID
            /// </summary>
            public int memberId { get; set; }
            /// <summary>
            /// 会员类型
            /// </summary>
            public int isMember { get; set; }
            /// <summary>
            /// 挂账人ID
            /// </summary>
            public int creditorId { get; set; }
            /// <summary>
            /// 消费金额（负数）
            /// </summary>
            public decimal amount { get; set; }

            /// <summary>
            /// 营业日期
            /// </summary>
            public DateTime businessDate { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// Taken from the row's Int1.
            /// </summary>
            public int businessTimespanId { get; set; }
            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }
        }

        /// <summary>
        /// Payload built by UpdateTimesTicket; the ticket list is read back from the JSON in Str1,
        /// and unlike the other payloads it carries no outTradeId.
        /// </summary>
        public class UpdateTimesTicketEventData
        {
            public List<TicketAndTimesParams> tickets { get; set; }

            public long consumptionId { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }
        }

        /// <summary>
        /// Payload built by OnlinePayRefund; orderTradePaymentId comes from the row's Int1 and
        /// refundAmount from PayAmount.
        /// </summary>
        public class OnlinePayRefundEventData
        {
            public int orderTradePaymentId { get; set; }
            public long consumptionId { get; set; }
            /// <summary>
            /// 退款金额
            /// </summary>
            public decimal refundAmount { get; set; }
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }
        }

        #region 积分
        /// <summary>
        /// One entry per ConsumptionScoreInfo in UploadMemberScore; ScoreSerialNumber is the key
        /// used to match the server's list of accepted entries back to local rows.
        /// </summary>
        public class UploadMemberScoreEventData
        {
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }

            /// <summary>
            /// 积分
            /// </summary>
            public int Score { get; set; }

            /// <summary>
            /// 账单编号
            /// </summary>
            public long ConsumptionId { get; set; }

            /// <summary>
            /// 会员卡ID
            /// </summary>
            public int MemberCardId { get; set; }
            /// <summary>
            /// 会员编号
            /// </summary>
            public int MemberId { get; set; }

            /// <summary>
            /// 交易流水号
            /// </summary>
            public string ScoreSerialNumber { get; set; }

            /// <summary>
            /// 交易时间
            /// </summary>
            public DateTime CreatedOn { get; set; }
        }
        #endregion

        #region 查询交易状态
        /// <summary>
        /// Payload for the status query; outTradeId is the OutLogId of the original request, so it
        /// names the same external transaction.
        /// </summary>
        public class PayStatusQueryEventData
        {
            /// <summary>
            /// 操作人ID
            /// </summary>
            public int operatorId { get; set; }
            /// <summary>
            /// 外部交易流水
            /// </summary>
            public string outTradeId { get; set; }

            /// <summary>
            /// Filled only for member pay and member refund rows, from Str2.
            /// </summary>
            public string merchantCode { get; set; }
        }
        #endregion



        /// <summary>
        /// Envelope actually posted: the signature, the event key, the payload as a JSON string and
        /// the timestamp that went into the signature.
        /// </summary>
        public class RequestApiParams
        {
            public string eventKey { get; set; }
            public string sign { get; set; }

            public string data { get; set; }
            public string timestamp { get; set; }
        }

        /// <summary>
        /// Stored as an int in the log row's BusinessStatus. NeedPay is the starting value; Failed
        /// and Success are returned by Handle without any further call; Retry means the outcome is
        /// unknown and sends Handle to the status query.
        /// </summary>
        public enum PayApiBusinessStatus
        {
            NeedPay = 1,
            Failed = 2,
            Success = 3,
            Retry = 4
        }

        /// <summary>
        /// Stored as an int in the log row's BusinessType, so these numbers are persisted values
        /// and renumbering them would change how existing rows are read.
        /// </summary>
        public enum PayApiBusinessType
        {
            MemberPay = 1,
            MemberPayRefund = 2,
            TicketPay = 3,
            TicketPayRefund = 4,
            CreditPay = 5,
            CreditPayRefund = 6,
            UpdateTimesTicket = 7,
            OnlinePayRefund = 8,
            BatchTicketRefund = 9,
            MemberScore = 10
        }


        /// <summary>
        /// Reply decoded from the server, or built locally on exception; Dispose reads
        /// BusinessStatus, PrincipalAmount and ErrorMsg, and UploadMemberScore reads ResutData as a
        /// JSON list of accepted serial numbers.
        /// </summary>
        public class RMSPayApiResult
        {
            public decimal Amount { get; set; }
            /// <summary>
            /// 会员ID
            /// </summary>
            public int MemberId { get; set; }
            /// <summary>
            /// 会员卡ID
            /// </summary>
            public int CardId { get; set; }
            /// <summary>
            /// 账单ID
            /// </summary>
            public long ConsumptionId { get; set; }
            /// <summary>
            /// 挂账人ID
            /// </summary>
            public int CreditorId { get; set; }
            /// <summary>
            /// 是否是会员
            /// </summary>
            public bool IsMemberCredit { get; set; }
            /// <summary>
            /// 门店ID
            /// </summary>
            public int OrgId { get; set; }
            /// <summary>
            /// 业务流水ID
            /// </summary>
            public string OutLogId { get; set; }
            /// <summary>
            /// 点单积分used返回：本金使用金额
            /// </summary>
            public decimal PrincipalAmount { get; set; }
            /// <summary>
            /// 请求日志ID
            /// </summary>
            public string RequestLogId { get; set; }
            /// <summary>
            /// 票券ID
            /// </summary>
            public int TicketId { get; set; }
            /// <summary>
            /// 业务结果状态
            /// </summary>
            public PayApiBusinessStatus BusinessStatus { get; set; }
            /// <summary>
            /// 业务类型
            /// Pay.MemberPay
            /// Pay.MemberPayRefund
            /// Pay.TicketPay
            /// Pay.TicketPayRefund
            /// Pay.CreditPay
            /// Pay.CreditPayRefund
            /// Pay.UpdateTimesTicket
            /// </summary>
            public PayApiBusinessType BusinessType { get; set; }

            public string ErrorMsg { get; set; }
            public MemberCardViewModel Card { get; set; }

            public object ResutData { get; set; }
        }

        /// <summary>
        /// The row every instance method reads and Dispose writes back.
        /// </summary>
        private ConsumptionRmsPayLogInfo _consumptionRmsPayLogInfo = null;
        /// <summary>
        /// Used on successful member or ticket pay to recalculate an unsettled bill or record a
        /// ticket use, so it must be non-null for those types.
        /// </summary>
        private ConsumptionSettle _settle;
        /// <summary>
        /// Only the log row is checked; a null row raises a MessageException after both fields are
        /// assigned.
        /// </summary>
        public RMSPayApiService(ConsumptionRmsPayLogInfo consumptionRmsPayLogInfo, ConsumptionSettle settle)
        {
            _consumptionRmsPayLogInfo = consumptionRmsPayLogInfo;
            _settle = settle;

            if (_consumptionRmsPayLogInfo == null)
            {
                throw new MessageException("参数错误");
            }
        }



        /// <summary>
        /// Saves a row whose tickets are kept as JSON in Str1, which UpdateTimesTicket deserialises
        /// when the row is handled.
        /// </summary>
        public static ConsumptionRmsPayLogInfo CreateUpdateTimesTicketPayLog(List<TicketAndTimesParams> tickets, long consumptionId, int operatorId)
        {
            var item = CreateDefaultPayLog();
            item.ConsumptionId = consumptionId;
            item.CreatedBy = operatorId;
            item.Str1 = JsonConvert.SerializeObject(tickets);
            item.BusinessType = (int)PayApiBusinessType.UpdateTimesTicket;
            ConsumptionRmsPayLogBiz.Instance.Create(item);
            return item;
        }

        /// <summary>
        /// Saves a member-pay row; Str2 keeps the merchant code, and a blank code later selects the
        /// non-cross path in Dispose. The row is persisted before it is returned, so it exists
        /// before any remote call.
        /// </summary>
        public static ConsumptionRmsPayLogInfo CreateMemberPayLog(decimal payAmount, long consumptionId, int paymentPatternId, int cardId, int memberId, int createdBy, string merchantCode, decimal consumptionNeedPayAmount = 0, decimal notUseCardBalanceDishAmount = 0)
        {
            var item = CreateDefaultPayLog();
            item.ConsumptionId = consumptionId;
            item.CreatedBy = createdBy;
            item.PayAmount = payAmount;
            item.CardId = cardId;
            item.MemberId = memberId;
            item.PaymentPatternId = paymentPatternId;
            item.BusinessType = (int)PayApiBusinessType.MemberPay;
            item.Str2 = merchantCode;

            item.ConsumptionNeedPayAmount = consumptionNeedPayAmount;
            item.LimitUseCardBalanceDishAmount = notUseCardBalanceDishAmount;

            ConsumptionRmsPayLogBiz.Instance.Create(item);
            return item;
        }

        /// <summary>
        /// Saves a ticket-pay row holding the ticket id and payment pattern that Dispose uses to
        /// build the voucher payment.
        /// </summary>
        public static ConsumptionRmsPayLogInfo CreateTicketPayLog(long consumptionId, int paymentPatternId, int operatorId, int ticketId)
        {
            var item = CreateDefaultPayLog();
            item.ConsumptionId = consumptionId;
            item.CreatedBy = operatorId;
            item.TicketId = ticketId;
            item.PaymentPatternId = paymentPatternId;
            item.BusinessType = (int)PayApiBusinessType.TicketPay;
            ConsumptionRmsPayLogBiz.Instance.Create(item);
            return item;
        }

        /// <summary>
        /// Saves a member-refund row: Str1 keeps totalHasAmount as text for the payload's amount,
        /// PayAmount is the refund, and ConsumptionPaymentId points to the original payment that
        /// Dispose reduces on success.
        /// </summary>
        public static ConsumptionRmsPayLogInfo CreateMemberPayRefund(decimal amount, decimal totalHasAmount, decimal principalAmount, long consumptionId, long consumptionPaymentId, int cardId, int memberId, int createdBy, int paymentPatternId, string merchantCode)
        {
            var item = CreateDefaultPayLog();
            item.ConsumptionId = consumptionId;
            item.CreatedBy = createdBy;
            item.Str1 = totalHasAmount.ToString();
            item.PayAmount = amount;
            item.CardId = cardId;
            item.MemberId = memberId;
            item.ConsumptionPaymentId = consumptionPaymentId;
            item.PaymentPatternId = paymentPatternId;
            item.PrincipalAmount = principalAmount;
            item.Str2 = merchantCode;
            item.BusinessType = (int)PayApiBusinessType.MemberPayRefund;
            ConsumptionRmsPayLogBiz.Instance.Create(item);
            return item;
        }

        /// <summary>
        /// Base row for every Create method: a snowflake id, NeedPay status, zero amounts and ids,
        /// and a new GUID as OutLogId. That OutLogId is sent as outTradeId and reused by the status
        /// query, so one row maps to one external transaction however often it is retried.
        /// </summary>
        static ConsumptionRmsPayLogInfo CreateDefaultPayLog()
        {
            return new ConsumptionRmsPayLogInfo()
            {
                PayLogId = SnowFlakeUtil.GetId(),
                BusinessStatus = (int)PayApiBusinessStatus.NeedPay,
                BusinessType = 0,
                CardId = 0,
                ConsumptionId = 0,
                ConsumptionPaymentId = 0,
                CreatedBy = 0,
                CreatedOn = RMSDateTime.Now,
                CreditorId = 0,
                ErrorMsg = string.Empty,
                Int1 = 0,
                IsMemberCredit = 0,
                MemberId = 0,
                OutLogId = Guid.NewGuid().ToString(),
                PayAmount = 0,
                PaymentPatternId = 0,
                PrincipalAmount = 0,
                StatusCode = 1,
                Str1 = string.Empty,
                TicketId = 0
            };
        }

        /// <summary>
        /// Finished rows (Failed or Success) return their status without any remote call, Retry
        /// rows go to the status query, and NeedPay rows are sent by business type; running Handle
        /// again on a row is therefore how a caller resumes it.
        /// </summary>
        public PayApiBusinessStatus Handle()
        {
            PayApiBusinessStatus busStatus = (PayApiBusinessStatus)_consumptionRmsPayLogInfo.BusinessStatus;
            switch (busStatus)
            {
                case PayApiBusinessStatus.Failed:
                    return busStatus;
                case PayApiBusinessStatus.Success:
                    return busStatus;
                case PayApiBusinessStatus.Retry:
                    return PayStatusQuery();
                // Only NeedPay rows send a new pay or refund request; the event type is chosen
                // from the stored BusinessType.
                case PayApiBusinessStatus.NeedPay:
                    switch ((PayApiBusinessType)_consumptionRmsPayLogInfo.BusinessType)
                    {
                        case PayApiBusinessType.BatchTicketRefund://只用于退款
                            throw new NotImplementedException();

                        case PayApiBusinessType.CreditPay:
                            return CreditPay();
                        case PayApiBusinessType.CreditPayRefund:
                            return CreditPayRefund();
                        case PayApiBusinessType.MemberPay:
                            return MemberPay();
                        case PayApiBusinessType.MemberPayRefund:
                            return MemberPayRefund();
                        case PayApiBusinessType.MemberScore:
                            throw new NotImplementedException();
                        case PayApiBusinessType.OnlinePayRefund:
                            return OnlinePayRefund();
                        case PayApiBusinessType.TicketPay:
                            return TicketPay();
                        case PayApiBusinessType.TicketPayRefund:
                            return TicketPayRefund();
                        case PayApiBusinessType.UpdateTimesTicket:
                            return UpdateTimesTicket();

                        default:
                            throw new NotImplementedException();
                    }
                // A stored status outside 1 to 4, such as 0, raises a MessageException.
                default:
                    throw new MessageException("状态错误！");
            }

        }



        /// <summary>
        /// 会员卡支付
        /// </summary>
        /// <returns></returns>
        public PayApiBusinessStatus MemberPay()
        {

            // Copies the row into the payload: PayAmount as amount, CardId as memberCardId,
            // CreatedBy as operator, Str2 as merchant code and OutLogId as outTradeId.
            var memberPayEvt = new MemberPayEventData()
            {
                amount = _consumptionRmsPayLogInfo.PayAmount,
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                memberCardId = _consumptionRmsPayLogInfo.CardId,
                memberId = _consumptionRmsPayLogInfo.MemberId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                merchantCode = _consumptionRmsPayLogInfo.Str2,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId,

                ConsumptionNeedPayAmount = _consumptionRmsPayLogInfo.ConsumptionNeedPayAmount,
                LimitUseCardBalanceDishAmount = _consumptionRmsPayLogInfo.LimitUseCardBalanceDishAmount,
            };

            // The event key selects the server-side action; the reply then goes through Dispose,
            // which saves the row and applies the payment.
            var result = new BasePayApi<MemberPayEventData>("Pay.MemberPay").Handle(memberPayEvt);
            return Dispose(result);
        }

        /// <summary>
        /// 会员卡退款
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus MemberPayRefund()
        {
            // amount comes from Str1 as text, while returnAmount is PayAmount; both are needed
            // because the row has one numeric amount field.
            var memberPayEvt = new MemberPayRefundEventData()
            {
                amount = _consumptionRmsPayLogInfo.Str1.ToDecimal(),
                returnAmount = _consumptionRmsPayLogInfo.PayAmount,
                principalAmount = _consumptionRmsPayLogInfo.PrincipalAmount,
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                memberCardId = _consumptionRmsPayLogInfo.CardId,
                memberId = _consumptionRmsPayLogInfo.MemberId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId,
                merchantCode = _consumptionRmsPayLogInfo.Str2
            };

            var result = new BasePayApi<MemberPayRefundEventData>("Pay.MemberPayRefund").Handle(memberPayEvt);


            return Dispose(result);
        }

        /// <summary>
        /// 票券支付
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus TicketPay()
        {
            // One use of the ticket is sent per call, whatever the ticket type.
            var ticketPayEvt = new TicketPayEventData()
            {
                consumeTimes = 1,
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId,
                ticketId = _consumptionRmsPayLogInfo.TicketId
            };

            var result = new BasePayApi<TicketPayEventData>("Pay.TicketPay").Handle(ticketPayEvt);
            return Dispose(result);
        }
        /// <summary>
        /// 票券退款
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus TicketPayRefund()
        {
            var ticketPayRefundEvt = new TicketPayRefundEventData()
            {
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId,
                ticketId = _consumptionRmsPayLogInfo.TicketId
            };

            var result = new BasePayApi<TicketPayRefundEventData>("Pay.TicketPayRefund").Handle(ticketPayRefundEvt);

            return Dispose(result);
        }
        /// <summary>
        /// 挂账
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus CreditPay()
        {
            // businessDate is read from Str1 through ToDateTime with today's date passed as the
            // second argument, and businessTimespanId comes from Int1.
            var creditPayEvt = new CreditPayEventData()
            {
                amount = _consumptionRmsPayLogInfo.PayAmount,
                businessDate = _consumptionRmsPayLogInfo.Str1.ToDateTime(RMSDateTime.Now.Date),
                businessTimespanId = _consumptionRmsPayLogInfo.Int1,
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                creditDetailId = 0,
                creditorId = _consumptionRmsPayLogInfo.CreditorId,
                isMember = _consumptionRmsPayLogInfo.IsMemberCredit,
                memberId = _consumptionRmsPayLogInfo.MemberId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId
            };

            var result = new BasePayApi<CreditPayEventData>("Pay.CreditPay").Handle(creditPayEvt);

            return Dispose(result);
        }

        /// <summary>
        /// 挂账退款
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus CreditPayRefund()
        {
            // Same field mapping as CreditPay; only the event key differs.
            var eventData = new CreditPayEventData()
            {
                amount = _consumptionRmsPayLogInfo.PayAmount,
                businessDate = _consumptionRmsPayLogInfo.Str1.ToDateTime(RMSDateTime.Now.Date),
                businessTimespanId = _consumptionRmsPayLogInfo.Int1,
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                creditDetailId = 0,
                creditorId = _consumptionRmsPayLogInfo.CreditorId,
                isMember = _consumptionRmsPayLogInfo.IsMemberCredit,
                memberId = _consumptionRmsPayLogInfo.MemberId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId
            };

            var result = new BasePayApi<CreditPayEventData>("Pay.CreditPayRefund").Handle(eventData);

            return Dispose(result);
        }

        PayApiBusinessStatus UpdateTimesTicket()
        {
            // The ticket list in Str1 is the JSON written by CreateUpdateTimesTicketPayLog.
            var data = new UpdateTimesTicketEventData()
            {
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                tickets = JsonConvert.DeserializeObject<List<TicketAndTimesParams>>(_consumptionRmsPayLogInfo.Str1)
            };
            var result = new BasePayApi<UpdateTimesTicketEventData>("Pay.UpdateTimesTicket").Handle(data);

            return Dispose(result);
        }

        PayApiBusinessStatus OnlinePayRefund()
        {
            // Int1 holds the online trade payment id here, a different meaning from the credit
            // rows, where it is the business timespan.
            var data = new OnlinePayRefundEventData()
            {
                consumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                orderTradePaymentId = _consumptionRmsPayLogInfo.Int1,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId,
                refundAmount = _consumptionRmsPayLogInfo.PayAmount
            };
            var result = new BasePayApi<OnlinePayRefundEventData>("Pay.OnlineyPayRefund").Handle(data);

            return Dispose(result);
        }


        /// <summary>
        /// A null reply returns the stored status and skips the row update, so nothing is written.
        /// Otherwise status, principal and error message are copied from the reply, local effects
        /// run on Success, the row's four columns are saved, and the row's status is returned,
        /// which can differ from the reply's status.
        /// </summary>
        PayApiBusinessStatus Dispose(RMSPayApiResult result)
        {
            if (result == null)
            {
                return (PayApiBusinessStatus)_consumptionRmsPayLogInfo.BusinessStatus;
            }
            _consumptionRmsPayLogInfo.BusinessStatus = (int)result.BusinessStatus;
            _consumptionRmsPayLogInfo.PrincipalAmount = result.PrincipalAmount;
            _consumptionRmsPayLogInfo.ErrorMsg = result.ErrorMsg;
            // Only a Success reply writes local payments or refunds; Failed and Retry replies are
            // just saved on the row.
            if (result.BusinessStatus == PayApiBusinessStatus.Success)
            {
                switch ((PayApiBusinessType)_consumptionRmsPayLogInfo.BusinessType)
                {
                    case PayApiBusinessType.MemberScore:
                        break;
                    case PayApiBusinessType.MemberPay:
                        //插入实收
                        if (_consumptionRmsPayLogInfo.ConsumptionPaymentId == 0)
                        {
                            try
                            {
                                var pattern = PaymentPatternBiz.Instance.GetById(_consumptionRmsPayLogInfo.PaymentPatternId);
                                MemberCardPaymentItem paymentItem;

                                // A non-blank merchant code means a cross-merchant card: the card
                                // is looked up with that code, only a payment row is written, and
                                // the Remark holds a small JSON with the code and the card's MN
                                // value.
                                if (!string.IsNullOrWhiteSpace(_consumptionRmsPayLogInfo.Str2))
                                {
                                    //交叉消费
                                    MemberCardViewModel memberCard =
                                        MemberBiz.Instance.TryGetFormCacheFirst(_consumptionRmsPayLogInfo.CardId,
                                            _consumptionRmsPayLogInfo.Str2);
                                    paymentItem = new CrossMerCardPaymentItem()
                                    {
                                        SaleIncome = _consumptionRmsPayLogInfo.PayAmount,
                                        PrincipalAmount = result.PrincipalAmount,
                                        IsFromOnline = 0,
                                        OnlinePayOrderId = 0,
                                        PatternInfo = pattern,
                                        CreatedOn = RMSDateTime.Now,
                                        CreatedBy = _consumptionRmsPayLogInfo.CreatedBy,
                                        ConsumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                                        MemberCardId = _consumptionRmsPayLogInfo.CardId,
                                        FaceAmount = _consumptionRmsPayLogInfo.PayAmount,
                                        MemberCardNumber = memberCard.MemberCardNo,
                                        MemberId = _consumptionRmsPayLogInfo.MemberId,
                                        MemberNumber = memberCard.MemberNumber,
                                        TicketId = 0,
                                        Amount = _consumptionRmsPayLogInfo.PayAmount,
                                        Card = memberCard,
                                        Remark =
                                            "{\"mc\":\"" + _consumptionRmsPayLogInfo.Str2 + "\",\"des\":\"" +
                                            memberCard.MN + "的会员\"}"
                                    };
                                    try
                                    {
                                        DbUtil.DataManager.BeginTransaction();
                                        var paymentInfo = paymentItem.CreatePaymentInfo();
                                        ConsumptionPaymentBiz.Instance.Add(paymentInfo);

                                        // An already settled bill is left as it is; otherwise its
                                        // totals are recalculated inside the same transaction, so
                                        // the new payment and the new totals commit or roll back
                                        // together.
                                        if (!_settle.IsSettled)
                                        {
                                            ConsumptionSettle.CalculateConsumption(_settle.WholeBillId);
                                        }
                                        DbUtil.DataManager.CommitTransaction();
                                        // Recorded only after the commit, as on the non-cross
                                        // path, so a rolled-back attempt is applied again.
                                        _consumptionRmsPayLogInfo.ConsumptionPaymentId = paymentInfo.PaymentId;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("应用会员卡支付_error", ex);
                                        DbUtil.DataManager.RollbackTransaction();
                                        throw;
                                    }
                                    // Leaves the switch so the non-cross code below does not run
                                    // for a cross-merchant card.
                                    break;
                                }

                                // Non-cross path: the card comes from the cache-first lookup by id
                                // alone, and both a payment row and a member trade row are
                                // written.
                                MemberCardViewModel card =
                                    MemberBiz.Instance.TryGetFormCacheFirst(_consumptionRmsPayLogInfo.CardId);
                                //非交叉消费
                                paymentItem = new MemberCardPaymentItem()
                                {
                                    PaymentId = SnowFlakeUtil.GetId(),
                                    SaleIncome = _consumptionRmsPayLogInfo.PayAmount,
                                    PrincipalAmount = result.PrincipalAmount,
                                    IsFromOnline = 0,
                                    OnlinePayOrderId = 0,
                                    PatternInfo = pattern,
                                    CreatedOn = RMSDateTime.Now,
                                    CreatedBy = _consumptionRmsPayLogInfo.CreatedBy,
                                    ConsumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                                    MemberCardId = _consumptionRmsPayLogInfo.CardId,
                                    FaceAmount = _consumptionRmsPayLogInfo.PayAmount,
                                    MemberCardNumber = card.MemberCardNo,
                                    MemberId = _consumptionRmsPayLogInfo.MemberId,
                                    MemberNumber = card.MemberNumber,
                                    TicketId = 0,
                                    Amount = _consumptionRmsPayLogInfo.PayAmount,
                                    Card = card
                                };

                                try
                                {
                                    DbUtil.DataManager.BeginTransaction();
                                    var paymentInfo = paymentItem.CreatePaymentInfo();
                                    ConsumptionPaymentBiz.Instance.Add(paymentInfo);


                                    // The trade row links the payment id to the card; the refund
                                    // path later raises money_increase on this row by matching
                                    // consumption_payment_id.
                                    var consumptionMenberTradeInfo = ConsumptionMemberTradeBiz.Instance.Create(paymentInfo.PaymentId, paymentItem.ConsumptionId, paymentItem, paymentItem.Card);
                                    ConsumptionMemberTradeBiz.Instance.Add(consumptionMenberTradeInfo);
                                    if (!_settle.IsSettled)
                                    {
                                        ConsumptionSettle.CalculateConsumption(_settle.WholeBillId);
                                    }
                                    DbUtil.DataManager.CommitTransaction();
                                    _consumptionRmsPayLogInfo.ConsumptionPaymentId = paymentInfo.PaymentId;
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("应用会员卡支付2_error", ex);
                                    DbUtil.DataManager.RollbackTransaction();
                                    throw;
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any failure after a successful remote payment marks the row
                                // Retry; ConsumptionPaymentId stays 0, so a later query that
                                // reports Success applies the payment again.
                                _consumptionRmsPayLogInfo.BusinessStatus = (int)PayApiBusinessStatus.Retry;
                                LogUtil.Error("会员卡支成功，但应用支付时错误", ex);
                            }
                        }
                        break;
                    case PayApiBusinessType.TicketPay:
                        // Same guard as member pay: a recorded payment id means the ticket was
                        // already applied.
                        if (_consumptionRmsPayLogInfo.ConsumptionPaymentId == 0)
                        {
                            try
                            {
                                PaymentPatternInfo pattern = PaymentPatternBiz.Instance.GetById(_consumptionRmsPayLogInfo.PaymentPatternId);
                                // The ticket comes from the local cache first and, when missing,
                                // from the ticket proxy, with the id cast to uint.
                                DALLALIN.RMS.BusinessLogicCommon.Models.TickPaymentModel ticket = ROMDataCache.GetTicket(_consumptionRmsPayLogInfo.TicketId);
                                if (ticket == null)
                                {
                                    ticket = ROMTicketProxy.Instance.GetTickPaymentModel((uint)_consumptionRmsPayLogInfo.TicketId);
                                }
                                // Exchange-dish and times tickets get 0 as face amount and amount,
                                // while other tickets use Amt; SaleIncome is SoldAmt in every
                                // case. A voucher with Amt 50 and SoldAmt 40 gives 50, 50 and 40;
                                // a times ticket gives 0, 0 and its SoldAmt.
                                var paymentItem = new VoucherPaymentItem()
                                {
                                    PaymentId = SnowFlakeUtil.GetId(),
                                    FaceAmount = ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish || ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket ? 0 : ticket.Amt,
                                    Amount =
                                        ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish || ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket ? 0 : ticket.Amt,
                                    TicketPattern = ticket.Pattern,
                                    TicketId = ticket.TicketId,
                                    SaleIncome = ticket.SoldAmt,
                                    IsFromOnline = 0,
                                    OnlinePayOrderId = 0,
                                    PatternInfo = pattern,
                                    CreatedOn = RMSDateTime.Now,
                                    CreatedBy = _consumptionRmsPayLogInfo.CreatedBy,
                                    ConsumptionId = _consumptionRmsPayLogInfo.ConsumptionId,
                                    Ticket = ticket
                                };

                                ConsumptionPaymentInfo paymentInfo = paymentItem.CreatePaymentInfo();
                                if (paymentItem.TicketPatternType == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)
                                {
                                    paymentInfo.Remark = "-1";
                                }
                                try
                                {
                                    DbUtil.DataManager.BeginTransaction();
                                    // A times ticket is always inserted, but any other ticket is
                                    // inserted only if no mapping for its id exists yet; when the
                                    // insert is skipped the empty transaction commits and
                                    // ConsumptionPaymentId stays 0.
                                    if (paymentItem.TicketPatternType == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket
                                        || !ConsumptionPaymentTicketMappingBiz.Instance
                                            .ExistsTicketPay(ticket.TicketId))
                                    {
                                        ConsumptionPaymentBiz.Instance.Add(paymentInfo);
                                        ConsumptionPaymentTicketMappingInfo tickMapping = paymentItem.TickMapping;
                                        tickMapping.PaymentId = paymentInfo.PaymentId;
                                        ConsumptionPaymentTicketMappingBiz.Instance.AddMappings(tickMapping);

                                        //增加票券缓存表
                                        ConsumptionTicketPayCacheBiz.Instance.Create(new ConsumptionTicketPayCacheInfo()
                                        {
                                            TicketCacheId = SnowFlakeUtil.GetId(),
                                            ConsumeTimes = 1,
                                            ConsumptionId = paymentInfo.ConsumptionId,
                                            CreatedOn = RMSDateTime.Now,
                                            PaymentId = paymentInfo.PaymentId,
                                            StatusCode = 1,
                                            TicketData = JsonConvert.SerializeObject(ticket),
                                            TicketId = paymentInfo.TicketId
                                        });
                                        _consumptionRmsPayLogInfo.ConsumptionPaymentId = paymentInfo.PaymentId;

                                        // Records the ticket use on the settlement inside the
                                        // transaction, after the payment, mapping and cache rows
                                        // exist.
                                        _settle.UseTicketPayment(paymentItem, paymentInfo, true);
                                    }
                                    DbUtil.DataManager.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("应用票券支付_error", ex);
                                    DbUtil.DataManager.RollbackTransaction();
                                    // The rolled-back payment is not kept, so a later success
                                    // applies the ticket again.
                                    _consumptionRmsPayLogInfo.ConsumptionPaymentId = 0;
                                    throw;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The remote ticket payment succeeded but the local writes did
                                // not, so Retry sends the row back through a status query later.
                                _consumptionRmsPayLogInfo.BusinessStatus = (int)PayApiBusinessStatus.Retry;
                                LogUtil.Error("票券支付成，但应用卡支时错误", ex);
                            }
                        }
                        break;
                    // These refund types share the same local reduction of an earlier payment; it
                    // runs only when the row points to that payment, otherwise Success is saved
                    // with no local change.
                    case PayApiBusinessType.MemberPayRefund:
                    case PayApiBusinessType.TicketPayRefund:
                    case PayApiBusinessType.CreditPayRefund:
                    case PayApiBusinessType.UpdateTimesTicket:
                    case PayApiBusinessType.BatchTicketRefund:
                        if (_consumptionRmsPayLogInfo.ConsumptionPaymentId > 0)
                        {
                            bool refundCommitted = false;
                            try
                            {
                                var cPayment = ConsumptionPaymentBiz.Instance.GetById(_consumptionRmsPayLogInfo.ConsumptionPaymentId);
                                // A missing payment, or one smaller than the refund, marks the row
                                // Failed and breaks out before any transaction; with a payment of
                                // 30 and a refund of 50 the row becomes Failed. The row is still
                                // saved below.
                                if (cPayment == null || cPayment.PaymentMoney < _consumptionRmsPayLogInfo.PayAmount)
                                {
                                    _consumptionRmsPayLogInfo.BusinessStatus = (int)PayApiBusinessStatus.Failed;
                                    _consumptionRmsPayLogInfo.ErrorMsg = "找不到对应的会员卡支付记录";
                                    break;
                                }
                                // Cross-merchant payments have no member trade row, so its update
                                // is skipped for them.
                                bool isCrossMerCard = !string.IsNullOrWhiteSpace(_consumptionRmsPayLogInfo.Str2);
                                try
                                {
                                    DbUtil.DataManager.BeginTransaction();
                                    var money = _consumptionRmsPayLogInfo.PayAmount;
                                    var consumptionId = _consumptionRmsPayLogInfo.ConsumptionId;
                                    //1.支付流水增加实收
                                    //跨店消费不更改
                                    if (!isCrossMerCard)
                                    {
                                        // Raises money_increase by the refund amount on the active
                                        // trade row of this bill and payment.
                                        string updateCardTradeSql = $"UPDATE consumption_member_trade SET money_increase=money_increase+{money} WHERE consumption_id={consumptionId} AND consumption_payment_id={_consumptionRmsPayLogInfo.ConsumptionPaymentId} AND status_code=1;";
                                        DbUtil.DataManager.IData.ExecuteNonQuery(updateCardTradeSql);
                                    }

                                    //2.更改账单同步状态
                                    var consumptionInfo = new ConsumptionInfo()
                                    {
                                        ConsumptionId = consumptionId,
                                        SyncStatus = 0
                                    };
                                    // Only the SyncStatus column is written, set to 0, because the
                                    // column list names just that field.
                                    ConsumptionBiz.Instance.UpdateConsumption(consumptionInfo, "SyncStatus");

                                    //3.更改账单支付
                                    cPayment.PaymentMoney -= money;
                                    // With payment 100 and principal 80, a refund of 30 with
                                    // principal 20 gives PaymentMoney 70, ActuallyPayMoney 70,
                                    // PrincipalAmount 60, and SaleIncome from CallSaleIncome with
                                    // the type, 60 and 70.
                                    cPayment.ActuallyPayMoney = cPayment.PaymentMoney;
                                    cPayment.PrincipalAmount -= _consumptionRmsPayLogInfo.PrincipalAmount;
                                    cPayment.SaleIncome = MemberCardPaymentItem.CallSaleIncome(cPayment.PaymentTypeId, cPayment.PrincipalAmount, cPayment.PaymentMoney);
                                    // A payment reduced to exactly zero gets StatusCode 0.
                                    if (cPayment.PaymentMoney == 0m)
                                    {
                                        cPayment.StatusCode = 0;
                                    }
                                    ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(cPayment);

                                    DbUtil.DataManager.CommitTransaction();
                                    refundCommitted = true;
                                    //4.写操作日志
                                    List<DiningOrderInfo> ordersByConsumptionId = OrderBiz.Instance.GetOrderByConsumptionId(consumptionInfo.ConsumptionId);
                                    // Joins the table names of every order on the bill with commas
                                    // for the log text, for example "A,B" for orders at tables A
                                    // and B.
                                    string tableName = string.Join(",",ordersByConsumptionId.Select(t=> TableBiz.Instance.GetDiningTableNameById(t.DiningTableId)));
                                    OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.RefundAmount, new OperationLogViewModelNew()
                                    {
                                        BillId = _consumptionRmsPayLogInfo.ConsumptionId,
                                        Operator = _consumptionRmsPayLogInfo.CreatedBy,
                                        OperationDetail = "桌台:" + tableName + ", 会员卡 退款" + CommonUtil.ToFixedStr(_consumptionRmsPayLogInfo.PayAmount, 2)
                                    });
                                }
                                catch (Exception)
                                {
                                    DbUtil.DataManager.RollbackTransaction();
                                    throw;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A refund already committed stays Success, so a later status
                                // query does not apply it a second time.
                                if (!refundCommitted)
                                    _consumptionRmsPayLogInfo.BusinessStatus = (int)PayApiBusinessStatus.Retry;
                                LogUtil.Error("会员卡退款成功，但应用退款时错误", ex);
                            }
                        }
                        break;
                }
            }

            // Writes back only status, principal, error message and payment id; any other field
            // changed on the row in memory is not saved here.
            ConsumptionRmsPayLogBiz.Instance.Update(_consumptionRmsPayLogInfo, "BusinessStatus,PrincipalAmount,ErrorMsg,ConsumptionPaymentId");

            // Returns the row's status, which is Retry or Failed when the local step failed even
            // though the server replied Success.
            return (PayApiBusinessStatus)_consumptionRmsPayLogInfo.BusinessStatus;
        }

        #region 积分
        /// <summary>
        /// 上传积分
        /// </summary>
        public static void UploadMemberScore(List<ConsumptionScoreInfo> scoreInfos)
        {
            // Any exception is logged and swallowed, so rows not marked as synced remain for a
            // later upload. A repeated ScoreSerialNumber makes the dictionary Add throw, which
            // ends the whole batch before anything is sent.
            try
            {
                List<UploadMemberScoreEventData> eventData = new List<UploadMemberScoreEventData>();
                Dictionary<string, ConsumptionScoreInfo> infoList = new Dictionary<string, ConsumptionScoreInfo>();
                //获取数据
                foreach (ConsumptionScoreInfo info in scoreInfos)
                {
                    // Each stored row is decoded into its score fields; CreatedOn comes from the
                    // row itself, not from the decoded data.
                    UploadMemberScoreViewModel vmodel = ConsumptionScoreBiz.DecodeScoreData(info.ScoreData);
                    UploadMemberScoreEventData evt = new UploadMemberScoreEventData()
                    {
                        ConsumptionId = vmodel.ConsumptionId,
                        CreatedOn = info.CreatedOn,
                        MemberCardId = vmodel.MemberCardId,
                        MemberId = vmodel.MemberId,
                        operatorId = vmodel.operatorId,
                        Score = vmodel.Score,
                        ScoreSerialNumber = vmodel.ScoreSerialNumber
                    };
                    infoList.Add(evt.ScoreSerialNumber, info);
                    eventData.Add(evt);
                }

                if (eventData.Count > 0)
                {
                    // The whole batch is sent as one list payload in a single call, signed like
                    // any other event.
                    var result = new BasePayApi<List<UploadMemberScoreEventData>>("Pay.UpdateMemberScore").Handle(eventData);
                    if (result.BusinessStatus == PayApiBusinessStatus.Success)
                    {
                        // ResutData is read as a JSON list of accepted serial numbers; if A, B and
                        // C are sent and the list is [A, C], only A and C are marked synced and B
                        // stays for the next upload.
                        List<string> list = JsonConvert.DeserializeObject<List<string>>(result.ResutData.ToString());
                        foreach (UploadMemberScoreEventData scoreInfo in eventData)
                        {
                            if (list.Exists(t => t == scoreInfo.ScoreSerialNumber) && infoList.ContainsKey(scoreInfo.ScoreSerialNumber))
                            {
                                ConsumptionScoreBiz.Instance.UpdateSyncStatus(infoList[scoreInfo.ScoreSerialNumber]);
                            }

                        }
                    }

                }


            }
            catch (Exception ex)
            {
                LogUtil.Error("处理积分上传错误", ex);
            }
        }

        /// <summary>
        /// Single-row form; it wraps the row in a one-item list and uses the batch upload.
        /// </summary>
        public static void UploadMemberScore(ConsumptionScoreInfo scoreInfos)
        {
            UploadMemberScore(new List<ConsumptionScoreInfo>() { scoreInfos });
        }

        #endregion

        #region 交易查询

        /// <summary>
        /// 交易查询
        /// </summary>
        /// <returns></returns>
        PayApiBusinessStatus PayStatusQuery()
        {
            // Asks the server about the transaction sent earlier under this row's OutLogId, so no
            // new payment is started.
            PayStatusQueryEventData evt = new PayStatusQueryEventData()
            {
                operatorId = _consumptionRmsPayLogInfo.CreatedBy,
                outTradeId = _consumptionRmsPayLogInfo.OutLogId
            };
            // Only member pay and member refund rows carry a merchant code, so only those send it.
            if (_consumptionRmsPayLogInfo.BusinessType == (int)PayApiBusinessType.MemberPay
                || _consumptionRmsPayLogInfo.BusinessType == (int)PayApiBusinessType.MemberPayRefund)
            {
                evt.merchantCode = _consumptionRmsPayLogInfo.Str2;
            }

            // The reply goes through Dispose like a direct call, so a Success here applies the
            // local payment or refund, and the payment-id checks there stop it from being applied
            // twice.
            var resultEvent = new BasePayApi<PayStatusQueryEventData>("Pay.QueryPayStatus").Handle(evt);
            return Dispose(resultEvent);
        }
        #endregion
    }
}
