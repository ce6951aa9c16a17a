/*
 * Builds a shift handover summary, either by recomputing it from order, local payment and optional
 * online data, or, for a closed handover, by unpacking the result already stored on it. Per-record
 * lists are loaded or restored first. The distinct business dates of the payments drive a loop
 * that filters every list to one date and builds that day's summary. A whole-window total under
 * the DateTime.MaxValue.Date key is then put in front of the day entries. The result is packed
 * back into the handover (JSON, then UTF-8, Zstd, Base64), and only open handovers are written to
 * the database.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交班服务
    /// </summary>
    public partial class HandoverService : BaseService
    {
        /// <summary>
        /// 交班
        /// </summary>
        /// <param name="handover"></param>
        /// <param name="isGetOnlineData"></param>
        public async Task<HandoverResultViewModel> Handover(PosHandoverInfo handover, bool isGetOnlineData = false)
        {
            // Every collection starts empty so that the per-date filters and AddRange calls below
            // have something to work on even when a source is never loaded.
            HandoverResultViewModel result = new();
            List<HandoverPromoViewModel> posPromoDatas = [];
            List<HandoverConsumptionViewModel> paymentDatas = [];
            List<HandoverExceptionViewModel> posOrderDeleteDtos = [];
            List<HandoverDishRecordViewModel> orderDishDatas = [];
            List<HandoverThirdTakeoutOrderViewModel> thirdTakeoutOrderDatas = [];
            List<HandoverGroupCouponDataViewModel> groupCouponDatas = [];
            List<HandoverCrossDayRepaymentViewModel> crossDayRepaymentDatas = [];
            List<long> excludePayAccountTypes = [];
            HandoverOnlineDataViewModel onlineData = new();
            List<HandoverPayRecordViewModel> localPaymentDatas = [];

            //判断是否可以从交班结果中获取
            HandoverResultViewModel? localResult = null;
            // A closed handover (IsClose == 1) is rebuilt only from its stored result. No order
            // query or online call is made, and the stored exclusion list is reused instead of
            // reading the current config again.
            if (handover.IsClose == 1)
            {
                try
                {
                    // Reverses the packing done at the end of the method: Base64 decode, Zstd
                    // decompress, UTF-8 decode, then JSON. If the JSON yields null, the field
                    // reads below throw and are caught by the same handler.
                    localResult = JsonConvert.DeserializeObject<HandoverResultViewModel>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(handover.HandoverResult))));

                    posPromoDatas = localResult!.PromoRecords;
                    paymentDatas = localResult.ConsumptionRecords;
                    posOrderDeleteDtos = localResult.ExceptionRecords;
                    orderDishDatas = localResult.DishRecords;
                    thirdTakeoutOrderDatas = localResult.ThirdTakeoutOrderRecords;
                    groupCouponDatas = localResult.GroupCouponRecords;
                    crossDayRepaymentDatas = localResult.CrossDayRepaymentRecords;
                    onlineData = localResult.OnlineDataRecords;
                    localPaymentDatas = localResult.LocalPayDatas;
                    excludePayAccountTypes = localResult.ExcludePayAccountType;
                }
                catch (Exception ex)
                {
                    // On any decode failure an empty result is returned and the handover object is
                    // not changed.
                    LogUtil.Error("解析交班结果异常", ex);
                    return new HandoverResultViewModel();
                }
            }

            // Reached for open handovers, and for a closed one only if decoding left localResult
            // null without throwing.
            if (localResult is null)
            {
                handover.CloseHandoverTime = DateTime.Now;
                TimeSpan ts = handover.CloseHandoverTime - handover.OpenHandoverTime;
                // The window is capped at 30 days, but only on whole days: TimeSpan.Days drops the
                // remainder. A gap of 45 days moves OpenHandoverTime to close minus 30 days, while
                // a gap of 30 days 23 hours is left as it is.
                if (ts.Days > 30)
                {
                    handover.OpenHandoverTime = handover.CloseHandoverTime.AddDays(-30);
                }
                //获取支付信息的时候，顺带获取积分信息、折扣信息、订单异常信息、菜品信息
                (posPromoDatas, paymentDatas, posOrderDeleteDtos, orderDishDatas, thirdTakeoutOrderDatas, 
                    groupCouponDatas, crossDayRepaymentDatas) = await GetOrderPayData(handover);

                //交班获取本地数据
                localPaymentDatas = await GetLocalPayData(handover);
                // Read from the isNetOk member, not from the online call itself. A failed call
                // further down also sets this flag to true.
                result.IsOffline = !isNetOk;

                //获取线上数据
                if (isNetOk)
                {
                    try
                    {
                        // The online figures are fetched only when the network flag is set and the
                        // caller asks for them. A capital handover sends operator 0 instead of the
                        // opening operator's id.
                        if (isGetOnlineData)
                            onlineData = await new HandoverApi().GetOnlineBusinessData(new HandoverDataParamModel
                            {
                                OperatorId = handover.HandoverType == (int)HandoverType.Capital ? 0 : handover.OpenHandoverOperatorId,
                                HandoverId = handover.Id,
                                BeginTime = handover.OpenHandoverTime,
                                EndTime = handover.CloseHandoverTime
                            });
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("交班获取线上数据错误", ex);
                        result.IsOffline = true;
                    }
                    finally
                    {
                        // Runs even after a failed or skipped fetch, so each pay list is non-null
                        // before the AddRange calls and per-date filters that follow.
                        onlineData ??= new HandoverOnlineDataViewModel();
                        onlineData.CouponPackagePays ??= [];
                        onlineData.OtherPays ??= [];
                        onlineData.CreditRepaymentPays ??= [];
                        onlineData.DepositPays ??= [];
                        onlineData.EquitiesCardPays ??= [];
                        onlineData.GiftCardPays ??= [];
                        onlineData.RechargePays ??= [];

                        // A config value of 0 removes that account type from the business pay
                        // totals by adding it to the exclusion list passed to GetPayData. These
                        // rules are applied only when the network flag is set, so offline the list
                        // stays empty.
                        if (DataCache.Instance.OnlineConfig.IsHandoverCardPayInCludeBusinessPay == 0)
                        {
                            excludePayAccountTypes.Add((int)HandoverPayAccountType.会员卡);
                        }
                        if (DataCache.Instance.OnlineConfig.IsHandoverCreditPayInCludeBusinessPay == 0)
                        {
                            excludePayAccountTypes.Add((int)HandoverPayAccountType.赊账);
                        }
                        if (DataCache.Instance.OnlineConfig.IsHandoverDepositPayInCludeBusinessPay == 0)
                        {
                            excludePayAccountTypes.Add((int)HandoverPayAccountType.押金); //押金
                        }
                        if (DataCache.Instance.OnlineConfig.IsHandoverGiftCardPayInCludeBusinessPay == 0)
                        {
                            excludePayAccountTypes.Add((int)HandoverPayAccountType.储值卡);//储值卡
                        }
                    }
                }
            }

            //业务日付款汇总
            List<HandoverPayRecordViewModel> businessDayPaymentDatas = [];
            // The seven online pay categories are merged with the local payments only to find the
            // dates and the operators. The pay totals themselves get local and online data as
            // separate arguments.
            businessDayPaymentDatas.AddRange(onlineData.EquitiesCardPays);
            businessDayPaymentDatas.AddRange(onlineData.GiftCardPays);
            businessDayPaymentDatas.AddRange(onlineData.CreditRepaymentPays);
            businessDayPaymentDatas.AddRange(onlineData.DepositPays);
            businessDayPaymentDatas.AddRange(onlineData.RechargePays);
            businessDayPaymentDatas.AddRange(onlineData.CouponPackagePays);
            businessDayPaymentDatas.AddRange(onlineData.OtherPays);

            List<HandoverPayRecordViewModel> allPaymentDatas = [.. localPaymentDatas, .. businessDayPaymentDatas];
            UpdateOperatorName(allPaymentDatas);

            // The dates come from payment records alone, newest first. Promo, dish or coupon
            // records whose date has no payment get no day entry, although they are still counted
            // in the total.
            var dates = allPaymentDatas.Select(t => t.BelongDate).Distinct().OrderByDescending(x => x).ToList();
            List<BusinessDateDataViewModel> businessDateDatas = [];

            foreach (var item in dates)
            {
                // Local payments are put in PaymentId order before the pay totals are built, both
                // here and for the whole-window total.
                var localPaymentDatasItem = localPaymentDatas.Where(t => t.BelongDate == item).OrderBy(t => t.PaymentId).ToList();
                var onlineDataItem = new HandoverOnlineDataViewModel()
                {
                    CouponPackagePays = onlineData.CouponPackagePays.Where(t => t.BelongDate == item).ToList(),
                    CreditRepaymentPays = onlineData.CreditRepaymentPays.Where(t => t.BelongDate == item).ToList(),
                    DepositPays = onlineData.DepositPays.Where(t => t.BelongDate == item).ToList(),
                    GiftCardPays = onlineData.GiftCardPays.Where(t => t.BelongDate == item).ToList(),
                    EquitiesCardPays = onlineData.EquitiesCardPays.Where(t => t.BelongDate == item).ToList(),
                    OtherPays = onlineData.OtherPays.Where(t => t.BelongDate == item).ToList(),
                    RechargePays = onlineData.RechargePays.Where(t => t.BelongDate == item).ToList(),
                };
                var crossDayRepaymentDatasItem = crossDayRepaymentDatas.Where(t => t.BelongDate == item).ToList();
                // Each date gets its own online subset and cross-day repayments, but the exclusion
                // list is the same one for every date.
                var payData = await GetPayData(localPaymentDatasItem, onlineDataItem, crossDayRepaymentDatasItem, excludePayAccountTypes);

                HandoverOnlineBusinessDataViewModel? businessBananceInfo = new();
                // Member balance, deposit, credit and member figures for a date come from the
                // online dictionary keyed by that date. A date missing from it falls back to an
                // empty model.
                if (onlineData.HandoverBusinessDataDic.ContainsKey(item))
                {
                    businessBananceInfo = onlineData.HandoverBusinessDataDic[item];
                }
                payData.MemberBalanceChange = businessBananceInfo.MemberBalanceChange;

                var promoRecordsDayData = posPromoDatas.Where(t => t.BelongDate == item).ToList();
                var consumptionRecordDayData = paymentDatas.Where(t => t.BelongDate == item).ToList();
                var exceptionRecordDayData = posOrderDeleteDtos.Where(t => t.BelongDate == item).ToList();
                // The first argument is a day count: a single date passes 1, while the
                // whole-window total passes the inclusive calendar-day span.
                var businessData = await GetBusinessData(1, promoRecordsDayData, consumptionRecordDayData, exceptionRecordDayData);
                businessData.DepositStatistics = businessBananceInfo.DepositChanges;

                var orderDishDatasItem = orderDishDatas.Where(t => t.BelongDate == item).ToList();
                HandoverSaleDataViewModel saleDishData = await GetSaleDishData(orderDishDatasItem);

                var groupCouponDatasItem = groupCouponDatas.Where(t => t.BelongDate == item).ToList();
                var thirdTakeoutOrderDatasItem = thirdTakeoutOrderDatas.Where(t => t.BelongDate == item).ToList();

                businessDateDatas.Add(new BusinessDateDataViewModel()
                {
                    BusinessData = businessData,
                    CreditData = businessBananceInfo.CreditData,
                    GroupCouponDatas = groupCouponDatasItem,
                    MemberData = businessBananceInfo.MemberDatas,
                    SaleDishData = saleDishData,
                    ThirdTakeoutOrderDatas = thirdTakeoutOrderDatasItem,
                    PayData = payData,
                    DataDate = item
                });
            }

            BusinessDateDataViewModel totalBusinessDateData = new();
            var allPaymentData = localPaymentDatas.OrderBy(t => t.PaymentId).ToList();
            // The total uses the unfiltered lists. For the day count passed next, open on the 1st
            // at 22:00 and close on the 3rd at 02:00 gives 3 - 1 + 1 = 3 calendar days.
            var payData1 = await GetPayData(allPaymentData, onlineData, crossDayRepaymentDatas, excludePayAccountTypes);
            //计算所有的营业数据
            HandoverBusinessDataViewModel businessData1 = await GetBusinessData((handover.CloseHandoverTime.Date - handover.OpenHandoverTime.Date).Days + 1, posPromoDatas, paymentDatas, posOrderDeleteDtos);
            HandoverSaleDataViewModel saleDishData1 = await GetSaleDishData(orderDishDatas);

            //当前营业额(-代总的结果)
            HandoverOnlineBusinessDataViewModel? businessBananceInfo1 = new();
            // DateTime.MaxValue.Date is the key for whole-window online figures in the dictionary,
            // and it is also the DataDate of the total entry.
            if (onlineData.HandoverBusinessDataDic.ContainsKey(System.DateTime.MaxValue.Date))
            {
                businessBananceInfo1 = onlineData.HandoverBusinessDataDic[System.DateTime.MaxValue.Date];
            }

            payData1.MemberBalanceChange = businessBananceInfo1.MemberBalanceChange;
            businessData1.DepositStatistics = businessBananceInfo1.DepositChanges;
            // Group coupons are reduced to the first record for each GrouponOrderNo only in the
            // total. The per-date lists above keep every record.
            totalBusinessDateData = new BusinessDateDataViewModel()
            {
                BusinessData = businessData1,
                CreditData = businessBananceInfo1.CreditData,
                GroupCouponDatas = groupCouponDatas.GroupBy(x => x.GrouponOrderNo).ToDictionary(x => x.Key, x => x.ToList()).Select(x => x.Value.First()).ToList(),//-当前营业额
                MemberData = businessBananceInfo1.MemberDatas,
                SaleDishData = saleDishData1,
                ThirdTakeoutOrderDatas = thirdTakeoutOrderDatas.ToList(),
                PayData = payData1,
                DataDate = System.DateTime.MaxValue.Date
            };
            // Putting the total at index 0 places it ahead of the dates, which stay in descending
            // order.
            businessDateDatas.Insert(0, totalBusinessDateData);

            result.BusinessDayPayDatas = businessDateDatas;
            result.LocalPayDatas = localPaymentDatas;
            result.ConsumptionRecords = paymentDatas;
            result.DishRecords = orderDishDatas;
            result.ExceptionRecords = posOrderDeleteDtos;
            result.PromoRecords = posPromoDatas;
            result.GroupCouponRecords = groupCouponDatas;
            result.ThirdTakeoutOrderRecords = thirdTakeoutOrderDatas;
            result.CrossDayRepaymentRecords = crossDayRepaymentDatas;
            result.OnlineDataRecords = onlineData;
            result.TotalOperatorFee = totalBusinessDateData.PayData.TotalPay.TotalOperatorFee;
            result.TotalNotOperatorFee = totalBusinessDateData.PayData.TotalPay.TotalNotOperatorFee;
            // Distinct operators over local and online payments. Their count becomes ShiftUserNum
            // below.
            result.OperatorIds = allPaymentDatas.Select(x => x.OperatorId).Distinct().ToList();
            result.TotalCashFee = totalBusinessDateData.PayData.TotalPay.TotalCashFee;
            result.BeginTime = handover.OpenHandoverTime;
            result.EndTime = handover.CloseHandoverTime;
            result.ExcludePayAccountType = excludePayAccountTypes;
            result.ReserveFee = handover.ReserveFee;

            // For an open handover, the unsettled order count and the orders settled in the window
            // are queried live. For a closed one, the stored counts are copied, or 0 when absent.
            if (handover.IsClose == 0)
            {
                result.NotSettledOrderNum = await new OrderBusiness().GetNotSettleOrderNum();
                result.SettledOrderNum = await new OrderBusiness().GetSettleOrderNumByDate(handover.OpenHandoverTime, handover.CloseHandoverTime);
            }
            else
            {
                //针对已交班的进行【该数据在数据库中已经有了】，只取取各种订单未处理完的数量
                result.NotSettledOrderNum = (localResult?.NotSettledOrderNum) ?? 0;
                result.SettledOrderNum = (localResult?.SettledOrderNum) ?? 0;
            }

            // For example, an operator fee of 300 and a non-operator fee of 120 give 420.
            result.TotalHandoverFee = result.TotalOperatorFee + result.TotalNotOperatorFee;

            // The result is packed back in both branches, so a closed handover's HandoverResult is
            // rebuilt in memory from its own decoded data.
            handover.HandoverResult = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result))));
            handover.TotalHandoverFee = result.TotalHandoverFee;
            handover.TotalOperatorFee = result.TotalOperatorFee;
            handover.TotalNotOperatorFee = result.TotalNotOperatorFee;
            // Cash to hand in adds the reserve to the cash total, for example a cash total of 500
            // with a reserve of 200 gives 700.
            handover.TotalTurnInCashFee = result.TotalCashFee + result.ReserveFee;
            handover.ShiftUserNum = result.OperatorIds!.Count;

            // The update names only these five columns, so other fields on the handover row are
            // left alone. Closed handovers are never written back here.
            if (handover.IsClose == 0)
            {
                //做最后一次检查,交班过程中如果有订单改变【交班结果】,这里更新会覆盖【交班结果】【交班结果，交班费用】，导致报表异常【发生在修改订单里单已计账</>单已结账】
                await new HandoverBusiness().UpdateAsync(handover, "HandoverResult,TotalHandoverFee,TotalOperatorFee,TotalNotOperatorFee,TotalTurnInCashFee");
            }
            // The same result object has already been packed into the handover above.
            return result;
        }
    }
}
