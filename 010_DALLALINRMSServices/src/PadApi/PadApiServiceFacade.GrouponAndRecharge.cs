/*
 * Serves pad-terminal requests for dish prices, snack-mode settlement, member lookup, group-buying
 * coupon redemption and member card recharge, and answers each with an anonymous object or list.
 * Coupons take two calls: CheckGrouponCode prepares a code through ROMGrouponPayProxy and returns
 * tokens and encrypted codes that the client sends back to UseGrouponCode. UseGrouponCode consumes
 * the coupon, records each returned ticket as a payment on a ConsumptionSettle and may order the
 * ticket's dishes. Recharges build a record through GetRechargeInfo and Recharge.CreateRecharge.
 * RechargeNormalPay finishes in one call, while the WxOrAli and Lkl flows start a payment that
 * later calls look up by recharge id.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Returns, for each orderable dish, its units with their prices and discount data, default
        /// unit first. The short keys p0 to p13 form the response shape, so renaming or reordering
        /// them changes what the client receives.
        /// </summary>
        public object LoadBookOrderDishDatas(LoadOrderDishDatasQueryModel query)
        {
            // Prices are looked up at the current business time, so a price scheme that is active
            // now decides CurrentPrice.
            var prices = Business.OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, null, 0, 0);
            // A dish is kept only if it is enabled, can be ordered singly, is not a Group package
            // and has at least one unit. A package above None must also not be temporary: for
            // example, a package dish with IsTemporary 1 is dropped, while a plain dish with
            // IsTemporary 1 stays.
            return new { data = new { dishDatas = prices.Where(
                o => (o.Dish.IsEnable == 1 && o.Dish.IsSingleOrder == 1 && o.Dish.PackageCategory != (int)PackageCategoryType.Group
                    && ((o.Dish.PackageCategory == (int)PackageCategoryType.None || (o.Dish.PackageCategory > (int)PackageCategoryType.None && o.Dish.IsTemporary == 0))))
                    && o.Units != null && o.Units.Count > 0).ToList().
                Select(o => new { dishId = o.Dish.DishId, units = o.Units.OrderByDescending(t => t.IsDefault).
                Select(t => new
                {
                    p0 = t.CurrentPrice.CurrentPrice,
                    p1 = t.MemberDiscount,
                    p2 = t.Discount,
                    p3 = t.DiscountType,
                    p4 = t.PortionsId,
                    p5 = t.PriceType,
                    p6 = t.MemberPrice.CurrentPrice,
                    p7 = t.SpecialPrice.CurrentPrice,
                    p8 = t.NormalPrice.CurrentPrice,
                    p9 = t.CurrentPrice.SchemeId,
                    p10 = t.NormalPrice.SchemeId,
                    p11 = t.IsDoubleDiscount,
                    p12 = t.MemberDiscountSchemeId,
                    p13 = t.MemberPrice.SchemeId
                }).ToList() }).ToList() } };
        }


        /// <summary>
        /// Adds the posted dishes to a snack order's working data and returns the recalculated
        /// settlement.
        /// </summary>
        public object GetSnackSettle(GetSnackSettleQueryModel query)
        {
            var dishes = GetDishesFromOrderDishQuery(query.Dishes);
            // Clears the cached order data before the settle is built and the new dishes are
            // added, so dishes left from an earlier request are not counted twice.
            UserOrderDishDataBiz.Instance.ClearOrderData();
            var settle = new ConsumptionSettle(query.OrderId, SettleMode.SnackDining, LoadROMDataType.FromCache);
            // The first member card error aborts settlement with a MessageException, before any
            // dish is added to the order data.
            if (settle.HasMemberError)
            {
                foreach (int key in settle.MemberCardError.Keys)
                {
                    throw new MessageException(settle.MemberCardError[key] + "，无法结账。");
                }
            }
            BusinessService.Instance.AddDishToOrderData(query.OrderId, dishes, false, true);
            // The settle was loaded before the dishes were added, so its amounts must be refreshed
            // to include them.
            settle.RefreshAllAmount();
            return CreateSettleResult(true, settle, true);
        }
        /// <summary>
        /// Tries an exact member match first and falls back to the broader card search only when
        /// the exact search returns null or nothing.
        /// </summary>
        public object SearchMembers(KeywordQueryModel query)
        {
            var members = MemberService.Instance.ExactFindMember(query.Keyword, true);
            if (members == null || members.Count == 0)
            {
                members = MemberService.Instance.FindMemberCardModel(query.Keyword, true);
            }
            return members.Select(o => ConvertOutMemberCard(o)).ToList();
        }
        /// <summary>
        /// Prepares a group-buying code against the order's payment item and returns what
        /// UseGrouponCode needs to consume it.
        /// </summary>
        public object CheckGrouponCode(CheckGrouponCodeQueryModel query)
        {
            if (string.IsNullOrWhiteSpace(query.Code))
            {
                throw new BusinessException("请输入验证码");
            }
            // An order whose OrderProperty is 3 settles in snack mode; any other value, or an
            // order that is not found, settles as a restaurant order.
            SettleMode settleMode = Business.OrderBiz.Instance.GetOrder(query.OrderId)?.OrderProperty == 3 ? SettleMode.SnackDining : SettleMode.Restaurant;
            var settle = new ConsumptionSettle(query.OrderId, settleMode, LoadROMDataType.FromCache);
            SettlePayment paymentItem = settle.PaymentItems.Find((SettlePayment o) => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            // The chosen payment pattern must be on this settle and be either a voucher or a
            // third-party coupon type; otherwise the request is rejected.
            if (paymentItem == null || (paymentItem.PatternType != PaymentPatternType.Voucher && !Business.PaymentPatternBiz.Instance.IsThirdCouponPay(paymentItem.PaymentPattern)))
            {
                throw new MessageException("付款方式错误！");
            }
            string encrypted_data = "";
            // For DYQPay, a scanned short link is first resolved to encrypted data. The link
            // prefix and every slash are then stripped, so a link ending in abc/ leaves the code
            // abc.
            if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DYQPay && query.Code.Contains("https://v.douyin.com/"))
            {
                encrypted_data = ROMGrouponPayProxy.Instance.DouyinScanEncryptedData(query.Code.Trim());
                query.Code = query.Code.Replace("https://v.douyin.com/", "").Replace("/", "");
            }
            var coupon = ROMGrouponPayProxy.Instance.CouponPrepare(query.Code, encrypted_data, paymentItem.PaymentPattern.ThirdPaymentType);
            // Only third-party coupon types have their ticket checked against the settle here.
            // Dishes are ordered automatically only when GroupTicketAutoOrderDish is "1".
            if (Business.PaymentPatternBiz.Instance.IsThirdCouponPay(paymentItem.PaymentPattern.ThirdPaymentType))
            {
                BusinessLogicCommon.Models.TickPaymentModel ticketModel = coupon.Ticket;
                settle.VerifyTicket(ticketModel, null, false, Business.ROMConfig.GroupTicketAutoOrderDish == "1");
            }
            // verify_token, encrypted_codes and rms_group_id are meant to come back unchanged in
            // the UseGrouponCode request.
            return new
            {
                rms_group_id = coupon.rms_group_id,
                isCheck = true,
                dealTitle = coupon.dealTitle,
                verify_token = coupon.verify_token,
                encrypted_codes = coupon.encrypted_codes,
                minConsume = coupon.minConsume,
                count = coupon.count
            };
        }
        /// <summary>
        /// Consumes prepared coupon tickets and records each ticket as a payment on the order. It
        /// may also order the ticket's dishes, and returns the settle, the summed ticket amount,
        /// any dishes it added and the last auto-order error message.
        /// </summary>
        public object UseGrouponCode(UseGrouponCodeQueryModel query)
        {
            ConsumptionSettle settle = GetConsumptionSettle(query.OrderId);
            // The requested amount may not exceed what is still owed on the order.
            if (query.Amount > settle.TotalObligationAmount)
            {
                throw new MessageException("支付金额不能大于待收金额");
            }
            SettlePayment paymentItem = settle.PaymentItems.Find((SettlePayment o) => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            if (paymentItem == null || (paymentItem.PatternType != PaymentPatternType.Voucher && !Business.PaymentPatternBiz.Instance.IsThirdCouponPay(paymentItem.PaymentPattern)))
            {
                throw new MessageException("付款方式错误！");
            }

            // A ticket count of zero is treated as one ticket.
            if (query.ticket_num == 0) { query.ticket_num = 1; }

            List<string> encrypted_codes = new List<string>();
            // DYQPay needs the encrypted codes from the prepare step. Only the first ticket_num
            // codes are sent, comma-joined: with three codes and ticket_num 2, the first two are
            // used.
            if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DYQPay)
            {
                if (query.encrypted_codes == null || query.encrypted_codes.Count < 1)
                {
                    throw new MessageException("验券准备返回的券码参数不能为空！");
                }
                if (query.encrypted_codes.Count < query.ticket_num)
                {
                    throw new MessageException("验券数量超出可用券的数量");
                }
                encrypted_codes = query.encrypted_codes.Take(query.ticket_num).ToList();
            }
            var getOperationId = ServiceContext.Current.User.StaffId;

            var consumptionId = settle.Consumption.ConsumptionId;

            // Consumption is tied to this settle's consumption id. The ticket count and the joined
            // codes are passed through for the platform.
            var result = ROMGrouponPayProxy.Instance.CouponConsume(query.Code, query.rms_group_id, consumptionId, query.verify_token, string.Join(",", encrypted_codes), paymentItem.PaymentPattern.ThirdPaymentType, query.ticket_num);
            decimal num;
            num = 0;
            List<OrderDishViewModel> addOrderDishes = new List<OrderDishViewModel>();
            string orderMessage = "";
            // Each ticket the platform returns becomes its own payment entry, handled one after
            // another against the same settle.
            foreach (BusinessLogicCommon.Models.TickPaymentModel tickPaymentModel in result.Tickets)
            {
                GrouponPaymentItem ticketPaymentItem = new GrouponPaymentItem
                {
                    IsFromOnline = 1,
                    Ticket = tickPaymentModel,
                    TicketId = tickPaymentModel.TicketId,
                    TicketPattern = tickPaymentModel.Pattern
                };

                // The remark is the consume number with the platform prefix removed. Replace
                // removes every occurrence, so MT123 becomes 123.
                if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.MTPay)
                {
                    ticketPaymentItem.Remark = tickPaymentModel.TicketConsumeNo.Replace("MT", "");
                }
                else if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DYQPay)
                {
                    ticketPaymentItem.Remark = tickPaymentModel.TicketConsumeNo.Replace("DY", "");
                }
                else if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.JDQPay)
                {
                    ticketPaymentItem.Remark = tickPaymentModel.TicketConsumeNo.Replace("JD", "");
                }
                else if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.ElmCouponPay)
                {
                    ticketPaymentItem.Remark = tickPaymentModel.TicketConsumeNo.Replace("ELM", "");
                }
                // The payment item is selected before dishes are ordered and the amount is
                // recorded, so both act on that item.
                settle.SelectPaymentItem(paymentItem);
                try
                {
                    List<OrderDishViewModel> autoOrderDishData = settle.AutoOrderTicketDishes(tickPaymentModel);
                    if (autoOrderDishData != null && autoOrderDishData.Count > 0)
                    {
                        OrderDishSession session = null;
                        // For DYQPay with a verify token, a session keyed by the ticket's consume
                        // number blocks ordering the same ticket's dishes twice. The session is
                        // saved only after ordering succeeds.
                        if (paymentItem.PaymentPattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DYQPay && !string.IsNullOrWhiteSpace(query.verify_token))
                        {

                            session = new OrderDishSession(tickPaymentModel.TicketConsumeNo);
                            if (session.CheckExists())
                            {
                                throw new MessageException("团购券对应商品已下单");
                            }
                        }

                        // A failure to order dishes is logged and its message returned as
                        // ordererrormessage. The payment below is still recorded for that ticket.
                        try
                        {
                            // A restaurant order with auto-ordering enabled gets a real dish
                            // order, a kitchen bill print and, when the print moment is Immediate,
                            // a table bill print. Otherwise the dishes only go into the order data
                            // and are returned in newDishes.
                            if (!new SystemKeyValueCollect().GroupTicketNotAutoOrder() && settle.Mode != SettleMode.SnackDining)
                            {
                                var orderResult = BusinessService.Instance.CreateDiningOrderDish(new List<long> { settle.EnterOrder.Order.OrderId }, autoOrderDishData);
                                if (orderResult != null)
                                {
                                    PrtOrderCollection orderCollection = orderResult.Data;
                                    Print.LocalPrint.Instance.PrintLocalKitBill(orderResult.ListPrtGridText, DeviceConfig.Default);
                                    if (PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT == (int)TablePrintMoment.Immediate)
                                    {
                                        PrintService.Instance.PrintLocalTableBill(orderCollection, DeviceConfig.Default, KitPrintType.CreateDish, false);
                                    }
                                }

                                // The settle is reloaded so the new dishes count toward the amount
                                // the ticket is paid against.
                                settle.Refresh();

                            }
                            else
                            {
                                var addNewDishes = BusinessService.Instance.AddDishToOrderData(settle.MainOrder.Order.OrderId, autoOrderDishData, false, true);
                                // Amounts are refreshed so the added dishes are counted before the
                                // payment is recorded.
                                settle.RefreshAllAmount();
                                addOrderDishes.AddRange(addNewDishes);
                            }
                            if (session != null)
                            {
                                session.SaveSession();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("团购自动下单失败!", ex);
                            orderMessage = ex.Message;
                        }

                    }
                    // Tickets of pattern 1 or 5 are recorded with zero amount. Every other ticket
                    // is recorded with its Amt, and the platform-stripped remark is attached.
                    settle.PaymentAmount(tickPaymentModel.Pattern == 1 || tickPaymentModel.Pattern == 5 ? decimal.Zero : tickPaymentModel.Amt, ticketPaymentItem.Remark, ticketPaymentItem, false, true);
                }
                catch (Exception ex2)
                {
                    // MessageException and BusinessException propagate as they are, and any other
                    // error is logged first. Either way, later tickets in the result are not
                    // recorded.
                    if (ex2 is MessageException || ex2 is BusinessException)
                    {
                        throw ex2;
                    }
                    LogUtil.Error("团购券支付记录失败!", ex2);
                    throw;
                }
                // After a pattern 1 or 5 ticket, the settle is reloaded and the payment item is
                // selected again before the next ticket.
                if (tickPaymentModel.Pattern == 1 || tickPaymentModel.Pattern == 5)
                {
                    settle.Refresh();
                    settle.SelectPaymentItem(paymentItem);
                }
                settle.RefreshAllAmount();
                // The returned amount adds every ticket's Amt, including zero-recorded ones. For
                // example, a pattern 5 ticket of 50 and another ticket of 30 give 80.
                num += tickPaymentModel.Amt;
            }

            return new
            {
                settleResult = CreateSettleResult(false, settle, true),
                amount = num,
                newDishes = addOrderDishes,
                ordererrormessage = orderMessage
            };

        }

        /// <summary>
        /// Returns the amount still owed on a dining order after temporary member preferential
        /// pricing is removed.
        /// </summary>
        public decimal GetNoMemPreferentialTotalObligationAmount(long diningOrderId)
        {
            ConsumptionSettle normalSettle = new ConsumptionSettle(diningOrderId, LoadROMDataType.FromCache, "");
            return normalSettle.CancelTempMemberPreferential().TotalObligationAmount;
        }


        /// <summary>
        /// Lists the payment patterns a pad may use for recharge, ordered MTPay bank card first,
        /// then AliPay, then WXPay.
        /// </summary>
        public object GetRechargePayments()
        {
            List<PaymentPatternInfo> patterns = PaymentPatternBiz.Instance.FindPaymentPatternList();
            List<object> returnList = new List<object>();
            var mposDeviceType = PadApiHelper.GetMPOSType(_request);

            var addedPaymentPatterns = new List<PaymentPatternInfo>();
            // OrderByDescending on a boolean puts matching patterns first, and the ThenBy steps
            // rank the remaining ones. Disabled patterns are skipped.
            foreach (var pattern in patterns
                .FindAll(o => o.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                .OrderByDescending(o => o.PaymentPatternType == (int)PaymentPatternType.BankCard && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.MTPay)
                .ThenByDescending(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.AliPay)
                .ThenByDescending(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.WXPay)
                .ToList())
            {
                // A bank card pattern is offered only for MTPay on an MPOS_DC68 device.
                // Third-party patterns are limited to WXPay, AliPay and Lklpay. Cash is always
                // offered, and any other pattern type is left out.
                if (pattern.PaymentPatternType == (int)PaymentPatternType.BankCard)
                {
                    if (pattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.MTPay && mposDeviceType == MPOSDeviceType.MPOS_DC68)
                    {
                        addedPaymentPatterns.Add(pattern);
                    }
                }
                else if (pattern.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay)
                {
                    if (pattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.WXPay || pattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.AliPay || pattern.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.Lklpay)
                    {
                        addedPaymentPatterns.Add(pattern);
                    }
                }
                else if (pattern.PaymentPatternType == (int)PaymentPatternType.Cash)
                {
                    addedPaymentPatterns.Add(pattern);
                }
            }

            addedPaymentPatterns.ForEach(p => returnList.Add(new
            {
                provider = p.ThirdPaymentType,
                img = p.Symbol,
                type = p.PaymentPatternType,
                serial = p.PaymentPatternSerial,
                name = p.PaymentPatternName,
                id = p.PaymentPatternId
            }));
            return returnList;
        }
        /// <summary>
        /// Runs a recharge paid in one step. Failures come back as ErrCode 0 with the exception
        /// message instead of being thrown, and success gives ErrCode 1 with receipt data.
        /// </summary>
        public object RechargeNormalPay(RechargeNormalPayQueryModel query)
        {
            // The recharge role is always required. Giving a present amount greater than zero also
            // requires the present-amount role.
            CheckRole(POSSystem.Operation.MemberRecharge, "");
            if (query.PresentAmount > 0)
            {
                CheckRole(POSSystem.Operation.RechargePresentAmount, "");
            }
            Recharge recharge = Recharge.CreateRecharge(GetRechargeInfo(query));
            recharge.FormatMasterId = query.FormatMasterId;
            var printContent = string.Empty;
            var ErrCode = 1;
            var ErrMsg = string.Empty;

            try
            {
                printContent = recharge.BeginRecharge(null);
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                ErrCode = 0;
            }

            List<ApiPrintGridViewModel> printData = new List<ApiPrintGridViewModel>();
            // The receipt content is JSON for a print grid. Empty content, or a grid with no rows,
            // gives an empty printData list.
            if (!string.IsNullOrWhiteSpace(printContent))
            {
                Print.PrintEngine.PGrid pGrid = SerializerUtil.DeserializeWithJSON<Print.PrintEngine.PGrid>(printContent);
                if (pGrid != null && pGrid.Rl.Count > 0)
                {
                    printData = ConvertToMPOSPrintFormat(pGrid);
                }
            }

            return new
            {
                ErrCode = ErrCode,
                ErrMsg = ErrMsg,
                printData = printData
            };
        }


        /// <summary>
        /// Starts a barcode payment for a recharge and returns the record id used to poll
        /// CheckWxOrAliRechargePayResult. A failed start returns id 0 with the error message.
        /// </summary>
        public object BeginWxOrAliRechargePay(BeginWxOrAliRechargePayQueryModel query)
        {
            CheckRole(POSSystem.Operation.MemberRecharge, "");
            Recharge recharge = Recharge.CreateRecharge(GetRechargeInfo(query));
            string ErrMsg = string.Empty;
            // The id is read before the payment starts, so it is available even though a failure
            // replaces it with 0.
            int Id = recharge.RechargeInfo.MemRechargeRecordId;

            try
            {
                recharge.BeginWxOrAlipayRecharge(query.BarCode);
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                Id = 0;
            }
            return new
            {
                ErrMsg = ErrMsg,
                rechargeId = Id
            };
        }
        /// <summary>
        /// Reports a recharge's payment state for polling. Successed gives ErrCode 1 with receipt
        /// data, and Failed gives ErrCode 2. Unknown or PreRecharge asks the online payment: still
        /// paying or paid gives ErrCode -1, and a failure gives ErrCode 0 with the payment's
        /// message.
        /// </summary>
        public object CheckWxOrAliRechargePayResult(CheckWxOrAliRechargePayResultQueryModel query)
        {
            Recharge recharge = Recharge.CreateRecharge(query.RechargeId);
            if (recharge == null)
            {
                throw new BusinessException("未找到对应的充值记录");
            }
            object result = new object();
            // A status outside the handled ones is reported as Paying with an empty result object.
            DTO.PayStatus payStatus = DTO.PayStatus.Paying;
            if (recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.Successed)
            {
                payStatus = DTO.PayStatus.PaySuccess;
                var printData = new List<ApiPrintGridViewModel>();
                // A receipt is fetched only when a print format id above zero is given. Errors
                // while fetching it are logged, and success is still reported with an empty print
                // list.
                if (query.FormatMasterId > 0)
                {
                    try
                    {
                        var printContent = ROMRechargeProxy.Instance.GetRechargePrintContent(recharge.RechargeInfo.SerialNumber, query.FormatMasterId);
                        if (!string.IsNullOrWhiteSpace(printContent))
                        {
                            Print.PrintEngine.PGrid pGrid = SerializerUtil.DeserializeWithJSON<Print.PrintEngine.PGrid>(printContent);
                            if (pGrid != null && pGrid.Rl.Count > 0)
                            {
                                printData = ConvertToMPOSPrintFormat(pGrid);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("获取打印格式失败", ex);
                    }
                }
                result = new
                {
                    ErrCode = 1,
                    ErrMsg = string.Empty,
                    printData = printData
                };
            }
            else if (recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.Failed)
            {
                payStatus = DTO.PayStatus.PayFail;
                result = new
                {
                    ErrCode = 2,
                    ErrMsg = string.Empty
                };
            }
            else if (recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.Unknown || recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.PreRecharge)
            {
                var pay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(recharge);
                if (pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.Paying
                    || pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.Paying
                    || pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.PaySuccess)
                {
                    payStatus = DTO.PayStatus.Paying;
                    result = new
                    {
                        ErrCode = -1,
                        ErrMsg = string.Empty
                    };
                }
                else if (pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.PayFail)
                {
                    payStatus = DTO.PayStatus.PayFail;
                    result = new
                    {
                        ErrCode = 0,
                        ErrMsg = pay.CurrentPayInfo.ErrMsg
                    };
                }
            }
            return new
            {
                PayStatus = payStatus,
                result = result
            };
        }


        /// <summary>
        /// Creates a recharge record for an Lkl payment that the client carries out itself. It
        /// returns the record id, serial number, amount and payment settings; the outcome is
        /// reported later through UpdateLklRechargePay.
        /// </summary>
        public object CreateLklRechargePay(CreateLklRechargePayQueryModel query)
        {
            CheckRole(POSSystem.Operation.MemberRecharge, "");
            Recharge recharge = Recharge.CreateRecharge(GetRechargeInfo(query));
            DALLALIN.RMS.Business.IBoxPayConfig payConfig = DALLALIN.RMS.Business.IBoxPayConfig.CreateEmpty();

            return new
            {
                Id = recharge.RechargeInfo.MemRechargeRecordId,
                orderNo = recharge.RechargeInfo.SerialNumber,
                amount = query.Amount,
                info = new
                {
                    key = payConfig.ApiKey,
                    appCode = payConfig.AppCode,
                    salt = payConfig.Md5Salt,
                    notifyUrl = "http://pay.shop-pay.example/" + ShopConfig.Instance.ShopCode + "/pay/receive"
                }
            };

        }

        /// <summary>
        /// Records the outcome of an Lkl payment the client completed and maps it to a PayStatus
        /// and ErrCode response.
        /// </summary>
        public object UpdateLklRechargePay(UpdateLklRechargePayQueryModel query)
        {
            Recharge recharge = Recharge.CreateRecharge(query.RechargeId);
            if (recharge == null)
            {
                throw new BusinessException("未找到对应的充值记录");
            }
            recharge.FormatMasterId = query.FormatMasterId;
            RechargeLklPay pay = new RechargeLklPay(recharge);
            var printContent = string.Empty;
            try
            {
                // Errors from BeginPay are only logged. The response is decided by the payment
                // status afterwards, so a thrown error still falls through to the status checks.
                printContent = pay.BeginPay(query.TradeNo, query.UsedPaymentType, query.ErrMessage);
            }
            catch (Exception ex)
            {
                LogUtil.Error("拉卡拉支付出错", ex);
            }
            if (pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.PayFail)
            {
                return new
                {
                    PayStatus = DTO.PayStatus.PayFail,
                    result = new
                    {
                        ErrCode = 0,
                        ErrMsg = query.ErrMessage
                    }
                };
            }
            else if (pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.PaySuccess)
            {
                // If the money was taken but the recharge stayed PreRecharge or Failed, the
                // response is PayFail with ErrCode 2, telling the client the charge went through
                // but the card was not credited.
                if (pay.Recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.PreRecharge || pay.Recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.Failed)
                {
                    return new
                    {
                        PayStatus = DTO.PayStatus.PayFail,
                        result = new
                        {
                            ErrCode = 2,
                            ErrMsg = "充值失败，但扣款成功"
                        }
                    };
                }
                else if (pay.Recharge.RechargeInfo.RechargeStatus == (int)RechargeStatus.Successed)
                {
                    var printData = new List<ApiPrintGridViewModel>();
                    if (!string.IsNullOrWhiteSpace(printContent))
                    {
                        Print.PrintEngine.PGrid pGrid = SerializerUtil.DeserializeWithJSON<Print.PrintEngine.PGrid>(printContent);
                        if (pGrid != null && pGrid.Rl.Count > 0)
                        {
                            printData = ConvertToMPOSPrintFormat(pGrid);
                        }
                    }
                    return new
                    {
                        PayStatus = DTO.PayStatus.PaySuccess,
                        result = new
                        {
                            ErrCode = 1,
                            ErrMsg = string.Empty,
                            printData = printData
                        }
                    };
                }
                return new
                {
                    PayStatus = DTO.PayStatus.PayFail,
                    result = new
                    {
                        ErrCode = 0,
                        ErrMsg = "出现未知错误！"
                    }
                };
            }
            else if (pay.CurrentPayInfo.PayStatus == (int)DTO.PayStatus.Refund)
            {
                return null;
            }
            return new
            {
                PayStatus = DTO.PayStatus.PayFail,
                result = new
                {
                    ErrCode = 0,
                    ErrMsg = "出现未知错误！"
                }
            };
        }

        /// <summary>
        /// Builds the recharge record from the request. The present type decides which gift fields
        /// survive: Amount clears the ticket count, ticket type and ticket strategy, and any other
        /// type clears PresentAmount. For example, a ticket present sent with PresentAmount 20 is
        /// stored with 0.
        /// </summary>
        private MemRechargeRecordInfo GetRechargeInfo(BaseRechargeQueryViewModel model)
        {
            var info = Recharge.CreateRechargeRecord(
                model.MemberId,
                model.MemberCardId,
                model.Amount,
                (RechargePresentType)model.PresentType,
                model.PresentAmount,
                model.TicketStrategyId,
                model.TicketTypeId,
                model.TicketCount,
                model.RechargeStrategyId,
                model.PaymentPatternId,
                model.MemberName,
                model.Mobile,
                model.MemberCardNo);

            if (info.PresentType == (int)RechargePresentType.Amount)
            {
                info.PresentTicketNum = 0;
                info.PresentTicketTypeId = 0;
                info.TicketStrategyId = 0;
            }
            else
            {
                info.PresentAmount = 0;
            }
            return info;
        }

        /// <summary>
        /// Returns one page of recharge records for the given date, limited to the MPOS terminal
        /// type.
        /// </summary>
        public object QueryRecharges(QueryRechargesQueryModel query)
        {
            return MemRechargeRecordBiz.Instance.FindRechargeViewModel(query.RechargeDate, query.PageIndex, query.PageSize, TerminalsType.MPOS);
        }

        /// <summary>
        /// Returns a recharge's amounts, status, creator and payment name, together with the card
        /// holder's details.
        /// </summary>
        public object GetRechargeDetail(RechargeIdQueryModel query)
        {
            Recharge recharge = Recharge.CreateRecharge(query.RechargeId);
            MemberCardViewModel memberCard = MemberBiz.Instance.TryGetFormCacheFirst(recharge.RechargeInfo.MemberCardId);
            // A card that is not found in cache or storage is replaced by an empty model, so the
            // member fields come back as their defaults instead of failing.
            if (memberCard == null)
            {
                memberCard = new MemberCardViewModel();
            }
            string ErrMsg = string.Empty;
            return new
            {
                TotalAmount = recharge.RechargeInfo.TotalAmount,
                PresentAmount = recharge.RechargeInfo.PresentAmount,
                PresentType = recharge.RechargeInfo.PresentType,
                CreatedOn = recharge.RechargeInfo.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss"),
                CreatedBy = UserBiz.Instance.GetLoginNameAndRealNameByUserId(recharge.RechargeInfo.CreatedBy),
                PaymentName = recharge.PaymentPattern.PaymentPatternName,
                RechargeStatus = recharge.RechargeInfo.RechargeStatus,
                RechargeText = MemRechargeRecordBiz.GetRechargeStatusDescription(recharge.RechargeInfo.RechargeStatus),
                MemberName = memberCard.MemberName,
                Mobile = memberCard.Mobile,
                LevelName = memberCard.LevelName,
                CouponName = memberCard.CouponName,
                MemberCardNo = memberCard.MemberCardNo,
                IsLklPay = recharge.IsLklPay,
                ErrMsg = ErrMsg
            };
        }
    }
}
