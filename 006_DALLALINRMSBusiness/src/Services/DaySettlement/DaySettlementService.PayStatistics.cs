/*
 * Builds the day-settlement payment view by merging local payment records with the online member
 * trade records, naming each record's payment type and grouping records by that name. Four
 * online-config flags decide which payment types are left out of the business total. From the
 * merged data it fills the totals, a per-member breakdown of online payments, and a summary of the
 * four excludable categories. A public async wrapper for the promotion summary sits alongside.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    /// <summary>
    /// 日结算服务
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
        /// <summary>
        /// 获取业务收款统计
        /// </summary>
        /// <param name="localBusinessPayList">本地支付方式统计</param>
        /// <param name="onlineData">线上接口返回的会员交易统计</param>
        /// <returns></returns>
        private async Task<DaySettlementPayDataViewModel> GetBusinessPayStatistics(List<DaySettlementPayRecord> localBusinessPayList, DaySettlementOnlineRecord onlineData)
        {
            // A null local list becomes empty so the later Concat and Sum calls still run;
            // onlineData and each of its seven lists must be non-null, because AddRange throws on
            // a null collection.
            if (localBusinessPayList == null)
            {
                localBusinessPayList = new List<DaySettlementPayRecord>();
            }
            // OtherPays joins this list, so those records show in the grouped summaries and member
            // breakdown, but no TotalPay bucket below sums them.
            var onlinePayList = new List<DaySettlementPayRecord>();
            onlinePayList.AddRange(onlineData.EquitiesCardPays);
            onlinePayList.AddRange(onlineData.GiftCardPays);
            onlinePayList.AddRange(onlineData.CreditRepaymentPays);
            onlinePayList.AddRange(onlineData.DepositPays);
            onlinePayList.AddRange(onlineData.RechargePays);
            onlinePayList.AddRange(onlineData.CouponPackagePays);
            onlinePayList.AddRange(onlineData.OtherPays);

            var allPays = localBusinessPayList.Concat(onlinePayList).ToList();

            var businessPaymentTypes = DataCache.Instance.PaymentTypes;
            // Names are written onto the record objects themselves, so the caller's local list and
            // onlineData's lists also see them; only blank names are filled.
            foreach (var item in allPays)
            {
                if (string.IsNullOrWhiteSpace(item.PaymentAccountTypeName))
                {
                    //PaymentAccountType大于int最大值，肯定是PaymentPatternId
                    if (item.PaymentAccountType > int.MaxValue)
                    {
                        // An id with no matching payment pattern gets an empty name, so all such
                        // records fall into one "" group.
                        item.PaymentAccountTypeName = businessPaymentTypes.FirstOrDefault(x => (long)(x.PaymentPatternId ?? 0) == item.PaymentAccountType)?.PaymentPatternName ?? "";
                    }
                    else
                    {
                        // Values up to int.MaxValue are read as OnlinePaymentAccountType and named
                        // by the enum's description.
                        item.PaymentAccountTypeName = ((OnlinePaymentAccountType)item.PaymentAccountType).GetDescription();
                    }
                }
            }

            var excludePayAccountType = new List<long>();//需要排除的支付方式
            // A flag of 0 means the type is not counted as business income; any other value keeps
            // it in.
            if (DataCache.Instance.OnlineConfig.IsHandoverCardPayInCludeBusinessPay == 0)
            {
                excludePayAccountType.Add((long)OnlinePaymentAccountType.计次卡充值);
            }
            if (DataCache.Instance.OnlineConfig.IsHandoverCreditPayInCludeBusinessPay == 0)
            {
                excludePayAccountType.Add((long)OnlinePaymentAccountType.会员储值扣款);
            }
            if (DataCache.Instance.OnlineConfig.IsHandoverDepositPayInCludeBusinessPay == 0)
            {
                excludePayAccountType.Add((long)OnlinePaymentAccountType.押金);
            }
            if (DataCache.Instance.OnlineConfig.IsHandoverGiftCardPayInCludeBusinessPay == 0)
            {
                excludePayAccountType.Add((long)OnlinePaymentAccountType.礼品卡充值);
            }

            // The exclusion applies to both local and online records, and grouping by name merges
            // local and online records that share a name into one entry.
            var payTypeGroupDict = allPays.Where(c => !excludePayAccountType.Contains(c.PaymentAccountType)).GroupBy(c => c.PaymentAccountTypeName).ToDictionary(c => c.Key, c => c.ToList());

            var result = new DaySettlementPayDataViewModel
            {
                ExcludeBusinessPayPaymentRules = excludePayAccountType,
                PayRecordSummarys = payTypeGroupDict.Select(c => new DaySettlementPayRecordSummaryViewModel(c)).ToList(),
                PaySceneStatistics = payTypeGroupDict.Select(c => new DaySettlementPaySceneStatisticsViewModel(c)).ToList(),
                TotalPay = new DaySettlementTotalPayViewModel
                {
                    BusinessAmount = localBusinessPayList.Where(c => !excludePayAccountType.Contains(c.PaymentAccountType)).Sum(c => c.Amount),
                    CreditRepaymentAmount = onlineData.CreditRepaymentPays.Sum(c => c.Amount),
                    DepositAmount = onlineData.DepositPays.Sum(c => c.Amount),
                    GiftCardAmount = onlineData.GiftCardPays.Sum(c => c.Amount),
                    MemberAmount = onlineData.RechargePays.Sum(c => c.Amount) + onlineData.CouponPackagePays.Sum(c => c.Amount) + onlineData.EquitiesCardPays.Sum(c => c.Amount),
                }
            };
            // Example: local 100 with 20 of excluded 押金 gives BusinessAmount 80; with online
            // recharge 50 and deposit 30, TotalAmount is 80 + 50 + 30 = 160.
            result.TotalPay.TotalAmount = result.TotalPay.BusinessAmount + result.TotalPay.MemberAmount + result.TotalPay.CreditRepaymentAmount + result.TotalPay.DepositAmount + result.TotalPay.GiftCardAmount;
            var memberIdList = onlinePayList?.GroupBy(c => c.MemberId).Select(c => c.Key).ToList();
            // With no online records the per-member breakdown is not set here.
            if (onlinePayList?.Count > 0)
            {
                // Per distinct member id, the name comes from the member's first record; counts
                // are numbers of records, not the OrderCount field. Example: one member with a 50
                // 会员储值扣款 record and a 30 微信 record gets PayAmount 80, BalanceOrderCount 1 with 50,
                // and WechatAndAlipayOrderCount 1 with 30.
                var memberPayComposes = memberIdList.Select(c => new
                {
                    memberId = c,
                    items = onlinePayList.Where(d => d.MemberId == c)
                }).Select(c => new
                {
                    c.memberId,
                    c.items,
                    balancePay = c.items.Where(d => d.PaymentAccountType == (long)OnlinePaymentAccountType.会员储值扣款),
                    cashPay = c.items.Where(d => d.PaymentAccountType == (long)OnlinePaymentAccountType.现金),
                    depositPay = c.items.Where(d => d.PaymentAccountType == (long)OnlinePaymentAccountType.押金),
                    wechatAndAlipayPay = c.items.Where(d => new[]
                        {
                            (long)OnlinePaymentAccountType.微信,
                            (long)OnlinePaymentAccountType.支付宝,
                            (long)OnlinePaymentAccountType.微信储值,
                            (long)OnlinePaymentAccountType.支付宝储值,
                            (long)OnlinePaymentAccountType.聚合二维码支付,
                            (long)OnlinePaymentAccountType.聚合二维码库存
                    }.Contains(d.PaymentAccountType))
                }).Select(c => new DaySettlementMemberPayComposeViewModel
                {
                    Id = c.memberId,
                    Name = c.items.First().MemberName,
                    PayAmount = c.items.Sum(c => c.Amount),
                    BalanceOrderCount = c.balancePay.Count(),
                    BalancePayAmount = c.balancePay.Sum(c => c.Amount),
                    DepositOrderCount = c.depositPay.Count(),
                    DepositPayAmount = c.depositPay.Sum(c => c.Amount),
                    WechatAndAlipayOrderCount = c.wechatAndAlipayPay.Count(),
                    WechatAndAlipayPayAmount = c.wechatAndAlipayPay.Sum(c => c.Amount),
                    CashOrderCount = c.cashPay.Count(),
                    CashPayAmount = c.cashPay.Sum(c => c.Amount)
                }).ToList();
                result.MemberPayComposes = memberPayComposes;
            }


            // These four queries run over all records without the exclusion filter, so the
            // excluded summary reports every category whatever the config flags. They are
            // deferred, so each Sum or Count below enumerates allPays again.
            var creditPay = allPays.Where(c => c.PaymentAccountType == (long)OnlinePaymentAccountType.会员储值扣款);
            var depositPay = allPays.Where(c => c.PaymentAccountType == (long)OnlinePaymentAccountType.押金);
            var giftCardPay = allPays.Where(c => c.PaymentAccountType == (long)OnlinePaymentAccountType.礼品卡充值);
            var cardPay = allPays.Where(c => c.PaymentAccountType == (long)OnlinePaymentAccountType.计次卡充值);
            //被排除的业务收款
            result.ExcludePayRecordSummarys = new List<HandoverExcludePayRecordSummarys>{new HandoverExcludePayRecordSummarys
            {
                // Unlike the member breakdown, these use the records' OrderCount field; MemberPay
                // is fed by 计次卡充值 records.
                CreditPay = new HandoverOrderCountAndAmountViewModel
                {
                    IncomeAmount = creditPay.Sum(d=>d.Amount),
                    OrderCount = creditPay.Sum(d=>d.OrderCount),
                },
                DepositPay = new HandoverOrderCountAndAmountViewModel
                {
                    IncomeAmount = depositPay.Sum(d=>d.Amount),
                    OrderCount = depositPay.Sum(d=>d.OrderCount),
                },
                MemberPay = new HandoverOrderCountAndAmountViewModel
                {
                    IncomeAmount = cardPay.Sum(d=>d.Amount),
                    OrderCount = cardPay.Sum(d=>d.OrderCount),
                },
                GiftCardPay = new HandoverOrderCountAndAmountViewModel
                {
                    IncomeAmount = giftCardPay.Sum(d=>d.Amount),
                    OrderCount = giftCardPay.Sum(d=>d.OrderCount),
                }
            }};
            // A category gets an amount entry only when it has at least one record, so empty
            // categories are absent rather than zero.
            if (creditPay.Count() > 0)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.会员储值扣款, creditPay.Sum(c => c.Amount));
            }
            if (cardPay.Count() > 0)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.计次卡充值, cardPay.Sum(c => c.Amount));
            }
            if (depositPay.Count() > 0)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.押金, depositPay.Sum(c => c.Amount));
            }
            if (giftCardPay.Count() > 0)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.礼品卡充值, giftCardPay.Sum(c => c.Amount));
            }

            // The balance change is passed through from the online data unchanged.
            result.MemberBalanceChange = onlineData.MemberBalanceChange;

            return result;
        }

        /// <summary>
        /// 线上概要
        /// 获取促销统计，异步方式获取
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementPromoRecord>> GetSummaryPromotionsAsync(DateTimeRange dateTimeRange, bool byBusinessDate)
        {
            // Awaits GetSummaryPromotions with the caller's range and business-date switch and
            // returns its list as is.
            return await GetSummaryPromotions(dateTimeRange, byBusinessDate);
        }

    }
}
