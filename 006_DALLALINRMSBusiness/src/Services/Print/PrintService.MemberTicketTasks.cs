/*
 * Turns member transaction results into receipt print jobs for coupon package purchases, equity
 * card purchases, card openings, balance recharges and sale write-offs. Each method maps a
 * response object onto a print model, passes it to AddTicketPrintTask as a plain object together
 * with a PrintTicketType, and then awaits BatchSaveRecord. For purchases and recharges, an order
 * status of refunded or revoked switches both the ticket type and the model to the refund variant,
 * so the type and the data always agree. The card opening and recharge tickets take the store name
 * from the shared ServiceContext.Current.Shop rather than from the response, so that context must
 * be set before they are called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 打印服务
    /// </summary>
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 执行会员套餐购买的打印票据任务
        /// </summary>
        /// <param name="orderInfo">套餐订单数据</param>
        /// <returns></returns>
        public async Task AddMemberBuyCouponPackageTicketPrintTask(MemberBuyCouponPackageResponse orderInfo)
        {
            // The purchase ticket type is the default. It is replaced only in the refund branch
            // below, so any other order status prints as a purchase.
            PrintTicketType printType = PrintTicketType.卡券包购买票;
            // Declared as object because the two branches build unrelated model types, and
            // AddTicketPrintTask receives whichever one was chosen.
            object printData = null;
            // orderInfo is read here without a null check, so callers must pass a non-null
            // response. Refunded and revoked orders share one refund ticket layout.
            if (orderInfo.OrderStatus == MemberOrderStatus.已退款 || orderInfo.OrderStatus == MemberOrderStatus.已撤销)
            {
                // The type and the model are swapped together. Changing only one would send refund
                // data under a purchase ticket type, or the reverse.
                printType = PrintTicketType.券包购买退款票;
                // Refund tickets use RefundVoucherNo, not VoucherNo, as the order number. The
                // refund time passes through ?., so a missing RefundTime leaves Refundime null
                // instead of throwing.
                printData = new CouponPackageBuyRefundPrintModel()
                {
                    OrderNo = orderInfo.RefundVoucherNo,
                    CouponPackageName = orderInfo.CouponPackageName,
                    MemberInfoData = new MemberInfo()
                    {
                        MemberCardNo = orderInfo.CardFaceNo,
                        MemberName = orderInfo.MemberName,
                        MemberPhone = orderInfo.Mobile,
                        MemberLevel = orderInfo.CardLevelName,
                    },
                    OperatorName = orderInfo.CreatedName,//在数据库退款时改操作人为当前退款操作人，所以直接用createdName
                    Refundime = orderInfo.RefundTime?.ToDateHHmmssString(),
                    OrgName = orderInfo.OrgName,
                    PaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                        new MemberRechargePrintModel.RechargePaymentDetail{
                            // The single payment line shows PayAmount as both the total and the
                            // paid amount. The list capacity of 1 matches this one entry.
                            PayTotalAmount=orderInfo.PayAmount.DecimalToStr(),
                            PayAmount=orderInfo.PayAmount.DecimalToStr(),
                            PaymentPatternName=orderInfo.PaymentPatternName
                        }
                    },
                };
            }
            else
            {
                // The purchase ticket uses the original VoucherNo, and BuyDate is a non-nullable
                // value formatted directly.
                printData = new CouponPackageBuyPrintModel()
                {
                    OrderNo = orderInfo.VoucherNo,
                    CouponPackageName = orderInfo.CouponPackageName,
                    MemberInfoData = new MemberInfo()
                    {
                        MemberCardNo = orderInfo.CardFaceNo,
                        MemberName = orderInfo.MemberName,
                        MemberPhone = orderInfo.Mobile,
                        MemberLevel = orderInfo.CardLevelName,
                    },
                    OperatorName = orderInfo.CreatedName,
                    BuyTime = orderInfo.BuyDate.ToDateHHmmssString(),
                    OrgName = orderInfo.OrgName,
                    PaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                        new MemberRechargePrintModel.RechargePaymentDetail{
                            // As in the refund branch, the total and the paid amount are the same
                            // PayAmount, because the response carries only one payment method.
                            PayTotalAmount=orderInfo.PayAmount.DecimalToStr(),
                            PayAmount=orderInfo.PayAmount.DecimalToStr(),
                            PaymentPatternName=orderInfo.PaymentPatternName
                        }
                    }
                };
            }
            // The print task is added before BatchSaveRecord is awaited. The existing comment
            // labels that call as the print step, so reversing the two calls would run it before
            // this ticket is queued.
            await AddTicketPrintTask(printData, printType);
            //打印
            await BatchSaveRecord();
        }

        /// <summary>
        /// 执行会员权益卡购买的打印票据任务
        /// </summary>
        /// <param name="equitiesCard">权益卡订单数据</param>
        /// <returns></returns>
        public async Task AddMemberBuyEquitiesCardTicketPrintTask(MemberBuyEquitiesCardResponse equitiesCard)
        {
            // The purchase type is the default and is overridden only for refunded or revoked
            // orders.
            PrintTicketType printType = PrintTicketType.权益卡购买票;
            // Holds either EquityCardBuyRefundPrintModel or EquityCardBuyPrintModel, depending on
            // the branch taken.
            object printData = null;
            // equitiesCard is dereferenced directly, so a null argument throws here.
            if (equitiesCard.OrderStatus == MemberOrderStatus.已退款 || equitiesCard.OrderStatus == MemberOrderStatus.已撤销)
            {
                // The refund ticket type must match the refund model built next.
                printType = PrintTicketType.权益卡购买退款票;
                // The operator on this refund ticket is RefundName, while the coupon package
                // refund uses CreatedName. The validity period is still derived from the purchase
                // date. For example, BuyDate at 10:00 on a day with Days = 30 prints that time,
                // then 至, then the same time 30 days later.
                printData = new EquityCardBuyRefundPrintModel()
                {
                    OrderNo = equitiesCard.RefundVoucherNo,
                    RefundTime = equitiesCard.RefundTime?.ToDateHHmmssString(),
                    MemberInfoData = new MemberInfo()
                    {
                        MemberCardNo = equitiesCard.CardFaceNo,
                        MemberName = equitiesCard.MemberName,
                        MemberPhone = equitiesCard.Mobile,
                        MemberLevel = equitiesCard.CardLevelName,
                    },
                    EquityCardGear = equitiesCard.GearPositionName,//权益卡档位
                    EquityCardValidityPeriod = $"{equitiesCard.BuyDate.ToDateHHmmssString()}至{equitiesCard.BuyDate.AddDays(equitiesCard.Days).ToDateHHmmssString()}",//权益卡有效期
                    EquityCardName = equitiesCard.EquitiesCardName,//权益卡名称
                    OperatorName = equitiesCard.RefundName,//操作人
                    OrgName = equitiesCard.OrgName,
                    PaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                        new MemberRechargePrintModel.RechargePaymentDetail{
                            // PayAmount fills both the total and the paid amount of the single
                            // payment detail.
                            PayTotalAmount=equitiesCard.PayAmount.DecimalToStr(),
                            PayAmount=equitiesCard.PayAmount.DecimalToStr(),
                            PaymentPatternName=equitiesCard.PaymentPatternName
                        }
                    },
                };
            }
            else
            {
                // This purchase model fills MemberInfoData without a MemberLevel, uses CreatedName
                // as the operator, and adds BuyTime from BuyDate. The validity range uses the same
                // BuyDate plus Days arithmetic as the refund branch.
                printData = new EquityCardBuyPrintModel()
                {
                    OrderNo = equitiesCard.VoucherNo,
                    MemberInfoData = new MemberInfo()
                    {
                        MemberCardNo = equitiesCard.CardFaceNo,
                        MemberName = equitiesCard.MemberName,
                        MemberPhone = equitiesCard.Mobile,
                    },
                    EquityCardGear = equitiesCard.GearPositionName,//权益卡档位
                    EquityCardValidityPeriod = $"{equitiesCard.BuyDate.ToDateHHmmssString()}至{equitiesCard.BuyDate.AddDays(equitiesCard.Days).ToDateHHmmssString()}",//权益卡有效期
                    EquityCardName = equitiesCard.EquitiesCardName,//权益卡名称
                    OperatorName = equitiesCard.CreatedName,//操作人
                    OrgName = equitiesCard.OrgName,
                    PaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                        new MemberRechargePrintModel.RechargePaymentDetail{
                            // There is one payment detail, built from PayAmount and
                            // PaymentPatternName.
                            PayTotalAmount=equitiesCard.PayAmount.DecimalToStr(),
                            PayAmount=equitiesCard.PayAmount.DecimalToStr(),
                            PaymentPatternName=equitiesCard.PaymentPatternName
                        }
                    },
                    BuyTime = equitiesCard.BuyDate.ToDateHHmmssString(),
                };
            }
            // The ticket is queued first, and then the batch call the existing comment marks as
            // printing is awaited.
            await AddTicketPrintTask(printData, printType);
            // 打印
            await BatchSaveRecord();
        }

        /// <summary>
        /// 执行会员开卡的打印票据任务
        /// </summary>
        /// <param name="memberOpenCardData">储值服务-票据数据准备</param>
        /// <returns></returns>
        public async Task AddMemberOpenCardTicketPrintTask(MemberOpenCardResponse memberOpenCardData)
        {
            // A null response skips everything, including BatchSaveRecord, so no print job is
            // produced.
            if (memberOpenCardData != null)
            {
                // OrgName comes from the current shop in ServiceContext, while OpenCardOrg keeps
                // the organisation where the card was opened. The two can differ when a card
                // opened elsewhere is handled here.
                var printModel = new MemberOpenCardPrintModel
                {
                    MemberName = memberOpenCardData.MemberName,
                    CardFaceNumber = memberOpenCardData.CardFaceNo,
                    Mobile = memberOpenCardData.Mobile,
                    MemberLevel = memberOpenCardData.CardLevelName,
                    CardName = memberOpenCardData.CardTypeName,
                    OrgName = ServiceContext.Current.Shop.ShopName,
                    OpenCardOrg = memberOpenCardData.OpenCardOrgName
                };

                //打印小票
                await AddTicketPrintTask(printModel, PrintTicketType.开卡票);
                //打印
                await BatchSaveRecord();
            }
        }

        /// <summary>
        /// 执行会员储值的打印票据任务
        /// </summary>
        /// <param name="memberRechargeInfo">储值服务-票据数据准备</param>
        /// <returns></returns>
        public async Task AddMemberCardRechargeTicketPrintTask(MemberCardRechargeResponse memberRechargeInfo)
        {
            // A null response produces no ticket and no BatchSaveRecord call.
            if (memberRechargeInfo != null)
            {
                // The recharge ticket is the default, and only the refunded or revoked check below
                // replaces it.
                var printType = PrintTicketType.储值票;
                // This is assigned in exactly one of the two branches, and then passed on as
                // object.
                object printData = null;
                //判断是否储值退款
                if (memberRechargeInfo.OrderStatus == MemberOrderStatus.已退款 || memberRechargeInfo.OrderStatus == MemberOrderStatus.已撤销)
                {
                    // The refund type must travel with MemberRechargeRefundPrintModel, since the
                    // two layouts carry different fields.
                    printType = PrintTicketType.储值退款票;
                    // The pre-refund balance is taken from the response's After amounts, and the
                    // post-refund balance is derived by subtracting the refunds. For example,
                    // AfterGiftAmount 50, AfterSeftAmount 200, AfterAmount 250 with
                    // RefundGiveAmount 20 and RefundSelfAmount 100 print a change of 120 and
                    // remaining balances of 30, 100 and 130.
                    printData = new MemberRechargeRefundPrintModel()
                    {
                        RefundOrderNo = memberRechargeInfo.RefundVoucherNo,
                        MemberInfoData = new MemberInfo()
                        {
                            MemberCardNo = memberRechargeInfo.CardFaceNo,
                            MemberLevel = memberRechargeInfo.LevelName,
                            MemberName = memberRechargeInfo.Name,
                            MemberPhone = memberRechargeInfo.Mobile
                        },
                        RefundTime = memberRechargeInfo.RefundTime?.ToDateHHmmssString(),
                        OperatorName = memberRechargeInfo.CreateName,
                        RefundPaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                            new MemberRechargePrintModel.RechargePaymentDetail{
                                // Both the total and the paid amount of the refund payment line
                                // are RechargeAmount.
                                PayTotalAmount=memberRechargeInfo.RechargeAmount.DecimalToStr(),
                                PaymentPatternName=memberRechargeInfo.PaymentPatternName,
                                PayAmount=memberRechargeInfo.RechargeAmount.DecimalToStr()
                            }
                        },
                        OrgName = memberRechargeInfo.OrgName,
                        RechargeDetail = new MemberRechargePrintModel.RechargeAmountInfo
                        {
                            PreBalanceName = "退款前余额",
                            PreGiveBalance = memberRechargeInfo.AfterGiftAmount.DecimalToStr(),
                            PreSelfBalance = memberRechargeInfo.AfterSeftAmount.DecimalToStr(),
                            PreTotalBalance = memberRechargeInfo.AfterAmount.DecimalToStr(),
                            ChangeAmountName = "本次退款金额",
                            ChangeGiveAmount = memberRechargeInfo.RefundGiveAmount.DecimalToStr(),
                            ChangeSelfAmount = memberRechargeInfo.RefundSelfAmount.DecimalToStr(),
                            ChangeTotalAmount = (memberRechargeInfo.RefundGiveAmount + memberRechargeInfo.RefundSelfAmount).DecimalToStr(),
                            AfterBalanceName = "退款后余额",
                            AfterGiveBalance = (memberRechargeInfo.AfterGiftAmount - memberRechargeInfo.RefundGiveAmount).DecimalToStr(),
                            AfterSelfBalance = (memberRechargeInfo.AfterSeftAmount - memberRechargeInfo.RefundSelfAmount).DecimalToStr(),
                            AfterTotalBalance = (memberRechargeInfo.AfterAmount - memberRechargeInfo.RefundSelfAmount - memberRechargeInfo.RefundGiveAmount).DecimalToStr()
                        }
                    };
                }
                else
                {
                    // The list starts empty so the later Sum, Select and Count calls work when no
                    // gift coupons were recorded.
                    var giftCoupons = new List<MemberCardRechargeResponse.RechargeGiveCoupon>();
                    // GiftCoupon is a JSON string. It is parsed only when it has non-whitespace
                    // content, and null or blank text keeps the empty list.
                    if (!string.IsNullOrWhiteSpace(memberRechargeInfo.GiftCoupon))
                    {
                        // Newtonsoft.Json deserializes the array into RechargeGiveCoupon entries,
                        // each carrying CouponName and Count.
                        giftCoupons = JsonConvert.DeserializeObject<List<MemberCardRechargeResponse.RechargeGiveCoupon>>(memberRechargeInfo.GiftCoupon);
                    }
                    // Unlike the refund branch, this ticket uses the current shop name from
                    // ServiceContext, and it prints the response's own Pre, Recharge and After
                    // amounts without recomputing them. GiftCoupon sums the counts, so entries
                    // with counts 3 and 1 print "4". Desc is a single space when there is any
                    // coupon or a positive GiftScore, and empty otherwise.
                    printData = new MemberRechargePrintModel()
                    {
                        RechargeOrderNo = memberRechargeInfo.VoucherNo,
                        MemberInfoData = new MemberInfo()
                        {
                            MemberCardNo = memberRechargeInfo.CardFaceNo,
                            MemberLevel = memberRechargeInfo.LevelName,
                            MemberName = memberRechargeInfo.Name,
                            MemberPhone = memberRechargeInfo.Mobile
                        },
                        RechargeTime = memberRechargeInfo.RechargeDate.ToDateHHmmssString(),
                        OperatorName = memberRechargeInfo.CreateName,
                        PaymentDetails = new List<MemberRechargePrintModel.RechargePaymentDetail>(1) {
                            new MemberRechargePrintModel.RechargePaymentDetail{
                                // The single payment line repeats RechargeAmount as both the total
                                // and the paid amount, and RechargeTotalAmount appears separately
                                // in RechargeDetail.
                                PayTotalAmount = memberRechargeInfo.RechargeAmount.DecimalToStr(),
                                PaymentPatternName = memberRechargeInfo.PaymentPatternName,
                                PayAmount = memberRechargeInfo.RechargeAmount.DecimalToStr()
                            }
                        },
                        OrgName = ServiceContext.Current.Shop.ShopName,
                        RechargeType = memberRechargeInfo.RechargeType.GetDescription(),
                        Remark = memberRechargeInfo.Remark,
                        RechargeDetail = new MemberRechargePrintModel.RechargeAmountInfo
                        {
                            PreBalanceName = "充值前余额",
                            PreGiveBalance = memberRechargeInfo.PreGiftAmount.DecimalToStr(),
                            PreSelfBalance = memberRechargeInfo.PreSeftAmount.DecimalToStr(),
                            PreTotalBalance = memberRechargeInfo.PreAmount.DecimalToStr(),
                            ChangeAmountName = "充值金额",
                            ChangeGiveAmount = memberRechargeInfo.RechargeGiftAmount.DecimalToStr(),
                            ChangeSelfAmount = memberRechargeInfo.RechargeSelfAmount.DecimalToStr(),
                            ChangeTotalAmount = memberRechargeInfo.RechargeTotalAmount.DecimalToStr(),
                            AfterBalanceName = "充值后余额",
                            AfterGiveBalance = memberRechargeInfo.AfterGiftAmount.DecimalToStr(),
                            AfterSelfBalance = memberRechargeInfo.AfterSeftAmount.DecimalToStr(),
                            AfterTotalBalance = memberRechargeInfo.AfterAmount.DecimalToStr(),
                        },
                        RechargeGift = new MemberRechargePrintModel.RechargeGiftInfo()
                        {
                            GiftScore = memberRechargeInfo.GiftScore.DecimalToStr(),
                            GiftCoupon = giftCoupons.Sum(o => o.Count).ToString(),
                            CouponInfos = giftCoupons.Select(o => new MemberRechargePrintModel.RechargeGiftCouponInfo
                            {
                                CouponName = o.CouponName,
                                Count = o.Count
                            }).ToList(),
                            Desc = giftCoupons.Count > 0 || memberRechargeInfo.GiftScore > 0 ? " " : ""
                        }
                    };
                }
                //打印
                await AddTicketPrintTask(printData, printType);
                // This runs once after the one ticket chosen above has been queued.
                await BatchSaveRecord();
            }
        }

        /// <summary>
        /// 执行会员销售订单结算的打印票据任务
        /// 执行位置：结算成功后 AddMemberSaleWriteOffRecord方法里
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="isRepair">是否补打</param>
        /// <param name="title">补打标题</param>
        /// <returns></returns>
        public async Task AddMemberSaleWriteOffTicketPrintTask(ConsumptionLogic logic, bool isRepair = false, string title = "")
        {
            // One print task is added per entry in ConsumptionPayVModels. An empty collection
            // queues nothing, but BatchSaveRecord is still awaited.
            foreach (var item in logic.ConsumptionPayVModels)
            {
                // Every task receives the whole ConsumptionLogic plus the ID of this entry's
                // ConsumptionPayModel. isRepair and title are forwarded unchanged, with null and 0
                // filling the positional parameters in between.
                await AddTicketPrintTask(logic, PrintTicketType.核销小票, isRepair, title, null, 0, item.ConsumptionPayModel.ID);
            }
            // This is awaited once after the loop rather than per entry, so all write-off tickets
            // for the settlement are added before it runs.
            await BatchSaveRecord();
        }
    }
}
