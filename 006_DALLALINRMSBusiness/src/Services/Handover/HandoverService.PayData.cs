/*
 * Builds the shift-handover payment summary from local offline gateway records, online trading
 * data and cross-day repayments. GetHandoverDataAsync flattens the online categories into one
 * list, merges it with the local records, and fills in missing payment-method names. It then
 * splits the records by whether their type is in excludePayAccountTypes. The remaining records
 * feed the totals, per-method summaries and scene statistics. The matched records feed the
 * excluded-type summaries, while the per-method excluded amounts are summed over every record.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Threading.Channels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Handover
{
    public partial class HandoverService : BaseService
    {
        public async Task<HandoverPayDataViewModel> GetHandoverDataAsync(List<PayAccountType> excludePayAccountTypes, List<HandoverPayRecordViewModel> localBusinessPayList, GetTradingDataResponseModel onlineData, List<HandoverCrossDayRepaymentViewModel> crossDayRepayment)
        {
            var onlinePayList = new List<HandoverPayRecordViewModel>();

            // AddRange throws on a null collection, so every category list on onlineData must be
            // non-null; the order of these calls only sets the order of records within the list.
            onlinePayList.AddRange(onlineData.EquitiesCardPays);
            onlinePayList.AddRange(onlineData.GiftCardPays);
            onlinePayList.AddRange(onlineData.CreditRepaymentPays);
            onlinePayList.AddRange(onlineData.DepositPays);
            onlinePayList.AddRange(onlineData.RechargePays);
            onlinePayList.AddRange(onlineData.CouponPackagePays);
            onlinePayList.AddRange(onlineData.OtherPays);

            // 合并本地线下网关支付记录和线上支付记录
            var allPayList = new List<HandoverPayRecordViewModel>(capacity: localBusinessPayList.Count + onlinePayList.Count);
            allPayList.AddRange(localBusinessPayList);
            allPayList.AddRange(onlinePayList);

            // The cached payment types are only read here, to resolve names for codes above the
            // int range.
            var paymentTypes = DataCache.Instance.PaymentTypes;

            // 补全支付方式名称
            foreach (var item in allPayList)
            {
                // Only blank names are filled, so names supplied by the source are kept; this must
                // run before any grouping, because grouping keys on the name.
                if (string.IsNullOrWhiteSpace(item.PaymentAccountTypeName))
                {
                    // Codes beyond the int range cannot be cast to OnlinePaymentAccountType, so
                    // they are looked up by PaymentPatternCode in the cache, and an unknown code
                    // gets an empty name. Smaller codes are cast to the enum and take its
                    // description.
                    if (item.PaymentAccountType > int.MaxValue)
                    {
                        item.PaymentAccountTypeName = paymentTypes.FirstOrDefault(p => p.PaymentPatternCode == item.PaymentAccountType)?.PaymentPatternName ?? "";
                    }
                    else
                    {
                        item.PaymentAccountTypeName = ((OnlinePaymentAccountType)(int)item.PaymentAccountType).GetDescription();
                    }
                }
            }

            // 分离排除类型记录和其余记录
            var today = allPayList.Where(x => excludePayAccountTypes.Contains((PayAccountType)x.PaymentAccountType));
            var notToday = allPayList.Where(x => !excludePayAccountTypes.Contains((PayAccountType)x.PaymentAccountType));

            // 其余记录按支付方式名称分组
            var notTodayGroups = notToday.GroupBy(x => x.PaymentAccountTypeName).ToDictionary(k => k.Key, v => v.ToList());

            // 计算现金流总额、营业现金流总额、非营业现金流总额（不包含支付中或未支付的）
            var todayCashAmount = notToday.Where(x => x.BusinessFlowType == BusinessFlowOperation.CashFlow && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);
            var notTodayOperatingCashAmount = notToday.Where(x => x.BusinessFlowType == BusinessFlowOperation.NotOperatingCashFlow && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);
            var todayOperatingCashAmount = notToday.Where(x => x.BusinessFlowType == BusinessFlowOperation.OperatingCashFlow && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);

            // BusinessFee adds the operating and non-operating totals but not the cash-flow total.
            // For example, operating 300 and non-operating 50 give a BusinessFee of 350, whatever
            // TotalCashFee is.
            var result = new HandoverPayDataViewModel()
            {
                TotalPay = new HandoverTotalPayViewModel()
                {
                    BusinessFee = todayOperatingCashAmount + notTodayOperatingCashAmount,
                    TotalCashFee = todayCashAmount,
                    TotalNotOperatorFee = notTodayOperatingCashAmount,
                    TotalOperatorFee = todayOperatingCashAmount,
                },
                NotOperatorRecordSummarys = notToday.Where(x => x.BusinessFlowType == BusinessFlowOperation.NotOperatingCashFlow && x.PaymentStatus == PaymentStatus.Pass)
                        .GroupBy(x => x.PaymentAccountTypeName).ToDictionary(k => k.Key, v => v.ToList())
                        .Select(b => new HandoverPayRecordSummaryViewModel(b)).ToList(),
                PayRecordSummarys = notTodayGroups.Select(b => new HandoverPayRecordSummaryViewModel(b)).ToList(),
                PaySceneStatistics = notTodayGroups.Select(x => new HandoverPaySceneStatisticsViewModel(x)).ToList(),
            };

            // onlinePayList is never null here, so this only checks that it is non-empty; when it
            // is empty, MemberPayComposes is left as the view model sets it.
            if (onlinePayList?.Count > 0)
            {
                // Members are taken only from online records, so a member with only local records
                // gets no entry. Each member's excluded pays are drawn from that member's online
                // records alone.
                var memberNos = onlinePayList.GroupBy(x => x.MemberNo).Select(x => x.Key).ToList();
                var memberPayComposes = (from memberNo in memberNos
                                         let memberOnlinePays = onlinePayList.Where(x => x.MemberNo == memberNo)
                                         let memberLocalPays = localBusinessPayList.Where(x => x.MemberNo == memberNo)
                                         let memberExcludePays = memberOnlinePays.Where(x => excludePayAccountTypes.Contains((PayAccountType)x.PaymentAccountType))
                                         select new HandoverMemberPayComposeViewModel(memberNo, memberOnlinePays, memberLocalPays, memberExcludePays))
                    .ToList();

                result.MemberPayComposes = memberPayComposes;
            }

            // 记录排除项金额
            var excludeCashAmount = allPayList.Where(x => x.PaymentAccountType == (int)OnlinePaymentAccountType.Cash && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);
            var excludeWeChatAmount = allPayList.Where(x => x.PaymentAccountType == (int)OnlinePaymentAccountType.WeChat && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);
            var excludeMemberAmount = allPayList.Where(x => x.PaymentAccountType == (int)OnlinePaymentAccountType.Member && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);
            var excludePingPingPayAmount = allPayList.Where(x => x.PaymentAccountType == (int)OnlinePaymentAccountType.PingPingPay && x.PaymentStatus == PaymentStatus.Pass).Sum(x => x.PaymentAmount);

            // A method is added to the dictionary only when its passed total is positive, so
            // methods with no paid amount have no key.
            if (excludeCashAmount > decimal.Zero)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.Cash, excludeCashAmount);
            }
            if (excludeWeChatAmount > decimal.Zero)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.WeChat, excludeWeChatAmount);
            }
            if (excludeMemberAmount > decimal.Zero)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.Member, excludeMemberAmount);
            }
            if (excludePingPingPayAmount > decimal.Zero)
            {
                result.ExcludeBusinessPayPaymentAmounts.Add(OnlinePaymentAccountType.PingPingPay, excludePingPingPayAmount);
            }

            result.CrossDayRepaymentViewModels = crossDayRepayment;

            // These lists draw on the excluded-type records and match on PayAccountType codes. A
            // type not in excludePayAccountTypes gives an empty list, whose sums are 0.
            var excludeDepositPays = today.Where(x => x.PaymentAccountType == (int)PayAccountType.RestaurantDepositPay).ToList();
            var excludeRepayPays = today.Where(x => x.PaymentAccountType == (int)PayAccountType.BankCreditCardRepayment).ToList();
            var excludeMemberPays = today.Where(x => x.PaymentAccountType == (int)PayAccountType.Member).ToList();
            var excludeGiftCardPays = today.Where(x => x.PaymentAccountType == (int)PayAccountType.GiftCardPay).ToList();
            // The list always holds exactly one summary entry.
            result.ExcludePayRecordSummarys = new List<HandoverExcludePayRecordSummarys>()
                {
                    new HandoverExcludePayRecordSummarys
                    {
                        CreditPay = new HandoverOrderCountAndAmountViewModel()
                        {
                            IncomeAmount = excludeRepayPays.Sum(x => x.PaymentAmount),
                            OrderCount = excludeRepayPays.Sum(x => x.OrderCount),
                        },
                        DepositPay = new HandoverOrderCountAndAmountViewModel()
                        {
                            IncomeAmount = excludeDepositPays.Sum(x => x.PaymentAmount),
                            OrderCount = excludeDepositPays.Sum(x => x.OrderCount),
                        },
                        MemberPay = new HandoverOrderCountAndAmountViewModel()
                        {
                            IncomeAmount = excludeMemberPays.Sum(x => x.PaymentAmount),
                            OrderCount = excludeMemberPays.Sum(x => x.OrderCount),
                        },
                        GiftCardPay = new HandoverOrderCountAndAmountViewModel()
                        {
                            IncomeAmount = excludeGiftCardPays.Sum(x => x.PaymentAmount),
                            OrderCount = excludeGiftCardPays.Sum(x => x.OrderCount),
                        }
                    }
                };

            // The method has no other await, so all of its work runs synchronously and it returns
            // an already completed task.
            return await Task.FromResult(result);
        }
    }
}
