/*
 * Builds the day-settlement result for a time range. GetDaySettlement gathers order counts, an
 * online record from the server API, and local pay, order, promo, exception, dish, takeout and
 * group-coupon records. It hands them to GetPayData, GetBusinessData and GetSaleDishData, and each
 * of these runs its LINQ aggregation on a thread-pool task and returns one section of the view
 * model. The raw records are kept in DataRecord, so a view model passed back in is recomputed from
 * the same snapshot without querying again. A failed fetch or a null online collection is replaced
 * with an empty value before aggregation, and CancelDaySettlement deletes a stored settlement only
 * when no later one exists.
 */
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    public partial class DaySettlementService : BaseService
    {
        /// <summary>
        /// Builds or refreshes a settlement view model. With a null daySettlementViewModel, a new
        /// one is created with header fields: range, order counts, operator and offline flag. With
        /// an existing one, its header is kept and its DataRecord, if present, is reused, so
        /// neither the server nor the local queries run again and only the sections are recomputed.
        /// When isNetOk is false, the online request is skipped and a newly built model starts as
        /// offline.
        /// </summary>
        public async Task<DaySettlementResultViewModel> GetDaySettlement(DateTime businessDate, bool isNetOk,
            DateTimeRange dateTimeRange, DaySettlementResultViewModel daySettlementViewModel)
        {
            var orderBusiness = new OrderBusiness();
            // A null range is resolved from the business date, and every later query uses this
            // same range, so the counts, online data and local records all cover one window.
            dateTimeRange ??= await GetSelectTime(businessDate);
            // Mode 1 sets the by-business-date flag that is passed to every local query below; the
            // online request computes the same flag again from the same config value.
            var isByBussinessDate = DataCache.Instance.OnlineConfig.DaySettlementMode == 1;
            // The settled and unsettled counts are copied into the model only when a new one is
            // built below; a passed-in model keeps its own counts.
            var orderNumData = await orderBusiness.GetSettleOrderByDate(isByBussinessDate, dateTimeRange);

            var onlineInfo = DataCache.Instance.OnlineConfig;

            //手动日结处理
            var dataRecord = daySettlementViewModel?.DataRecord;
            // A caller that passes a model gets no header changes here. Its IsOffline can still
            // become true if its DataRecord is null and the online fetch below fails.
            if (daySettlementViewModel == null)
            {
                // The operator fields are read from ServiceContext.Current.User at the time the
                // model is built, and IsOffline starts as the inverse of isNetOk.
                daySettlementViewModel = new DaySettlementResultViewModel
                {
                    BusinessDate = businessDate,
                    DaySettlementMode = onlineInfo.DaySettlementMode,
                    BeginTime = dateTimeRange.BeginTime,
                    EndTime = dateTimeRange.EndTime,
                    NotSettledOrderNum = orderNumData.notSettleOrderNum,
                    SettledOrderNum = orderNumData.settleOrderNum,
                    OperatorId = ServiceContext.Current.User.StaffId,
                    OperatorSerial = ServiceContext.Current.User.LoginName,
                    OperatorName = ServiceContext.Current.User.UserName,
                    IsOffline = !isNetOk
                };
            }

            //线上日结数据
            var onlineData = dataRecord?.OnlineRecord;
            // The server is asked only when the network is reported up and no stored record
            // exists; a stored record already carries its online part, which was taken from
            // dataRecord.OnlineRecord above.
            if (isNetOk && dataRecord == null)
            {
                // A failure here does not abort the settlement. The error is logged, the model is
                // flagged offline, and the code continues with an empty online record.
                try
                {
                    var daySettlementApi = new DALLALIN.RMS.Business.Apis.DaySettlementApi();
                    // The request uses the model's BeginTime and EndTime. For a passed-in model
                    // these are its stored values, which need not equal dateTimeRange.
                    onlineData = await daySettlementApi.GetOnlineBusinessData(new DaySettlementParamModel
                    {
                        BeginTime = daySettlementViewModel.BeginTime,
                        EndTime = daySettlementViewModel.EndTime,
                        BusinessDate = businessDate,
                        IsByBusinessDate = DataCache.Instance.OnlineConfig.DaySettlementMode == 1
                    });
                }
                catch (Exception ex)
                {
                    LogUtil.Error("日结获取线上数据错误", ex);
                    daySettlementViewModel.IsOffline = true;
                }
            }

            // From here on, onlineData is not null and each listed member is set. GetPayData
            // relies on this when it calls Select on CouponPackagePays, OtherPays, RechargePays
            // and MemberBalanceChange without a null check. When onlineData came from a stored
            // record, these assignments fill in that stored object itself, because it is the same
            // reference.
            onlineData ??= new DaySettlementOnlineRecord();
            onlineData.CouponPackagePays ??= new();
            onlineData.OtherPays ??= new();
            // CreditData and MemberData are single objects, not lists. They flow straight into the
            // model's CreditData and MemberData below, so an empty instance stands in for null
            // there as well.
            onlineData.CreditData ??= new DaySettlementOnlineRecord.DaySettlementCreditDataRecord();
            onlineData.CreditRepaymentPays ??= new();
            onlineData.DepositChanges ??= new();
            onlineData.DepositPays ??= new();
            onlineData.EquitiesCardPays ??= new();
            onlineData.GiftCardPays ??= new();
            onlineData.MemberBalanceChange ??= new();
            onlineData.MemberData ??= new DaySettlementOnlineRecord.DaySettlementMemberDataRecord();
            onlineData.RechargePays ??= new();

            //本地日结数据
            if (dataRecord == null)
            {
                // Each local query is awaited one after another inside the initializer, all with
                // the same flag and range. OnlineRecord stores the online part next to them, so
                // the whole snapshot travels with the model and a later call can rebuild every
                // section from it.
                dataRecord = new DaySettlementDataRecord
                {
                    LocalPayDataRecords = await GetLocalPayRecords(isByBussinessDate, dateTimeRange),
                    CrossDayRepaymentRecords = await GetCrossDayRepaymentRecords(isByBussinessDate, dateTimeRange),
                    OrderRecords = await GetOrderRecords(isByBussinessDate, dateTimeRange),
                    OnlineRecord = onlineData,
                    PromoRecords = await GetPromoRecords(isByBussinessDate, dateTimeRange),
                    ExceptionRecords = await GetExceptionRecords(isByBussinessDate, dateTimeRange),
                    DishRecords = await GetDishRecords(isByBussinessDate, dateTimeRange),
                    ThirdTakeoutOrderReocrds = await GetThiedTakeoutOrders(isByBussinessDate, dateTimeRange),
                    GroupCouponReocrds = await GetGroupCoupons(isByBussinessDate, dateTimeRange)
                };
            }

            // The pay figures combine local pay records with the online lists. The cross-day
            // repayment records are attached unchanged after GetPayData returns, so none of its
            // filters touch them.
            daySettlementViewModel.PayData = await GetPayData(dataRecord.LocalPayDataRecords, onlineData);
            daySettlementViewModel.PayData.CrossDayRepaymentViewModels = dataRecord.CrossDayRepaymentRecords;

            // Days counts the whole days in the span plus one. A range from 00:00 to 23:59:59 has
            // TimeSpan.Days 0 and gives 1, while a 30-hour range has Days 1 and gives 2. The value
            // is taken from dateTimeRange, not from the model's stored times.
            var days = (dateTimeRange.EndTime - dateTimeRange.BeginTime).Days + 1;
            // Business totals come only from the order, promo and exception records; deposit
            // statistics are attached afterwards from the online record.
            daySettlementViewModel.BusinessData =
                await GetBusinessData(days, dataRecord.OrderRecords, dataRecord.PromoRecords, dataRecord.ExceptionRecords);
            // Deposit statistics are the online deposit change summaries, and they are an empty
            // list when the online fetch was skipped or failed.
            daySettlementViewModel.BusinessData.DepositStatistics = onlineData?.DepositChanges ?? new List<DaySettlementOnlineRecord.DaySettlementDepositChangeSummaryRecord>();

            // Dish records become per-category sale and gift lists. The member, takeout,
            // group-coupon and credit sections are copied directly from the records without
            // further aggregation.
            daySettlementViewModel.SaleDishData = await GetSaleDishData(dataRecord.DishRecords);
            daySettlementViewModel.MemberData = onlineData.MemberData;
            daySettlementViewModel.ThirdTakeoutOrderDatas = dataRecord.ThirdTakeoutOrderReocrds;
            daySettlementViewModel.GroupCouponDatas = dataRecord.GroupCouponReocrds;
            // Credit data is the online record's instance filled above, or an empty one when the
            // fetch was skipped or failed.
            daySettlementViewModel.CreditData = onlineData?.CreditData ??
                                                new DaySettlementOnlineRecord.DaySettlementCreditDataRecord();
            // Storing the record set lets the caller pass this model back later and get the same
            // figures without new queries.
            daySettlementViewModel.DataRecord = dataRecord;
            return daySettlementViewModel;
        }

        /// <summary>
        /// Loads a stored settlement by primary key through InSingleAsync on the master context and
        /// returns it with both order counts zeroed, or null when no row matches.
        /// </summary>
        public async Task<PosDaySettlementInfo> GetTianYiDaySettlement(long daySettlementId)
        {
            var posDaySettlementInfo =
                await Db.ContextOfMaster.Queryable<PosDaySettlementInfo>().InSingleAsync(daySettlementId);
            if (posDaySettlementInfo == null)
                return null;
            // The counts are zeroed only on the returned object; nothing in this method writes
            // them back.
            posDaySettlementInfo.NotSettledOrderNum = 0;
            posDaySettlementInfo.SettledOrderNum = 0;

            return posDaySettlementInfo;
        }

        /// <summary>
        /// Turns the flat list of local pay records and the online record into the pay section.
        /// Each total or list is its own pass over dataRecords, selected by the record's Type and,
        /// for takeout lists, by text inside PayName. Amounts sum TotalAmount, except the Actual*
        /// fields, AlipayPay and actualTotalAmount, which sum ActualAmount. dataRecords and every
        /// PayName must be non-null, and onlineRecord must have CouponPackagePays, OtherPays,
        /// RechargePays and MemberBalanceChange set, as GetDaySettlement ensures.
        /// </summary>
        public async Task<DaySettlementPayDataViewModel> GetPayData(
            List<DaySettlementPayRecord> dataRecords,
            DaySettlementOnlineRecord onlineRecord)
        {
            // The aggregation is synchronous CPU work with no awaits inside, so it runs on a
            // thread-pool task and the method awaits that task for the finished model.
            return await Task.Run(() =>
            {
                // Takeout lists match PayName by an ordinal, case-sensitive substring equal to a
                // TrdLoginSourceEnum member name, regardless of Type, and strip that name for
                // display. For example, a record named DY_CPSX goes to DyCpsSaleView as X. Because
                // DY_CPS also contains DY, BaiduTakeSaleView excludes it, otherwise the record
                // would appear twice. TrdTakeSaleView keeps records with none of those names and
                // one of six types, grouped by PayName: two records named X worth 10 and 5 give
                // one item X worth 15.
                var viewModel = new DaySettlementPayDataViewModel
                {
                    OnlineSale = dataRecords.Where(p => p.Type == PayType.OnlineSale).Sum(p => p.TotalAmount) +
                                 dataRecords.Where(p => p.Type == PayType.CreditUnSettleCancelPayType)
                                     .Sum(p => p.TotalAmount),
                    ETableSale = dataRecords.Where(p => p.Type == PayType.ETableSale).Sum(p => p.TotalAmount),
                    WeChatTakeSaleView = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.WX.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.WX.ToString(), string.Empty)
                        }).ToList(),
                    MeiTuanTakeSaleViews = dataRecords
                        .Where(p => p.PayName.Contains(TrdLoginSourceEnum.MT.ToString())).Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                Amount = z.TotalAmount,
                                PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.MT.ToString(), string.Empty)
                            }).ToList(),
                    MeiTuanWmTakeSaleViews = dataRecords
                        .Where(p => p.PayName.Contains(TrdLoginSourceEnum.MtWm.ToString())).Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                Amount = z.TotalAmount,
                                PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.MtWm.ToString(), string.Empty)
                            }).ToList(),
                    MeiTuanJySaleViews = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.MtJy.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.MtJy.ToString(), string.Empty)
                        }).ToList(),
                    ElemeTakeSaleView = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.ELE.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.ELE.ToString(), string.Empty)
                        }).ToList(),
                    HmSaleView = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.HM.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.HM.ToString(), string.Empty)
                        }).ToList(),
                    DyCpsSaleView = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.DY_CPS.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.DY_CPS.ToString(), string.Empty)
                        }).ToList(),
                    BaiduTakeSaleView = dataRecords.Where(p => p.PayName.Contains(TrdLoginSourceEnum.DY.ToString()) &&
                                                               !p.PayName.Contains(TrdLoginSourceEnum.DY_CPS.ToString()))
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                        {
                            Amount = z.TotalAmount,
                            PayTypeName = z.PayName.Replace(TrdLoginSourceEnum.DY.ToString(), string.Empty)
                        }).ToList(),
                    TrdTakeSaleView = dataRecords
                        .Where(z => !z.PayName.Contains(TrdLoginSourceEnum.WX.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.MT.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.ELE.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.MtWm.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.MtJy.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.HM.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.DY.ToString()) &&
                                    !z.PayName.Contains(TrdLoginSourceEnum.DY_CPS.ToString()))
                        .Where(z =>
                            z.Type == PayType.TrdTakeoutSale ||
                            z.Type == PayType.TrdGroupSale ||
                            z.Type == PayType.TrdWaiMaiSale ||
                            z.Type == PayType.CreditCancelSettlePay ||
                            z.Type == PayType.CreditCancelPay ||
                            z.Type == PayType.CreditUnSettleCancelPay)
                        .GroupBy(z => z.PayName)
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                PayTypeName = z.Key,
                                Amount = z.Sum(x => x.TotalAmount)
                            })
                        .ToList(),
                    GroupPayViews = dataRecords.Where(p => p.Type == PayType.TrdGroupSale)
                        .GroupBy(p => p.PayModeId).Select(p => new DaySettlementPayDataViewModel.DaySettlementGroupPayItem
                        {
                            GroupName = p.Key,
                            TotalAmount = p.Sum(w => w.TotalAmount),
                            ActualAmount = p.Sum(w => w.ActualAmount),
                            FiscalTotalAmount = p.Sum(w => w.FiscalTotalAmount),
                            TotalCust = p.Sum(w => w.TotalCust)
                        }).ToList(),
                    AlipayTakeSale = dataRecords.Where(z => z.Type == PayType.AliPay)
                        .GroupBy(z => z.PayName)
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                PayTypeName = z.Key,
                                Amount = z.Sum(x => x.TotalAmount)
                            })
                        .ToList(),
                    TrdTakeReceiveView = dataRecords.Where(z => z.Type == PayType.TrdTakeAndRecieve && z.PayName.Contains("代收款"))
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                PayTypeName = z.PayName,
                                Amount = z.TotalAmount
                            })
                        .ToList(),
                    TrdTakeCloseView = dataRecords.Where(z => z.Type == PayType.TrdTakeAndRecieve && !z.PayName.Contains("代收款"))
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem
                            {
                                PayTypeName = z.PayName,
                                Amount = z.TotalAmount
                            })
                        .ToList(),
                    CashPayAmount =
                        dataRecords.Where(p => p.Type == PayType.HandCashPay).Sum(p => p.TotalAmount),
                    RoundingCashPayAmount =
                        dataRecords.Where(p => p.Type == PayType.TrdRoundingCashPay).Sum(p => p.TotalAmount),
                    DepositUpdatePayAmount =
                        dataRecords.Where(p => p.Type == PayType.DepositUpdatePay).Sum(p => p.TotalAmount),
                    DepositUpdateRebackPayAmount =
                        dataRecords.Where(p => p.Type == PayType.DepositUpdateRebackPay).Sum(p => p.TotalAmount),
                    BankCardPayAmount =
                        dataRecords.Where(p => p.Type == PayType.BankCardPay).Sum(p => p.TotalAmount),
                    WeChatPayAmount =
                        dataRecords.Where(p => p.Type == PayType.WeChatPay).Sum(p => p.TotalAmount),
                    OurWinePayAmount =
                        dataRecords.Where(p => p.Type == PayType.OurWinePay).Sum(p => p.TotalAmount),
                    AlipayPayAmount =
                        dataRecords.Where(p => p.Type == PayType.AliPay).Sum(p => p.TotalAmount),
                    exemptCardPayAmount =
                        dataRecords.Where(p => p.Type == PayType.exemptCardPay).Sum(p => p.TotalAmount),
                    SignedPayAmount =
                        dataRecords.Where(p => p.Type == PayType.SignedPay).Sum(p => p.TotalAmount),
                    CouninSignedNoPayAmount =
                        dataRecords.Where(p => p.Type == PayType.CouninSignedNoPay).Sum(p => p.TotalAmount),
                    CreditCustCancelPayAmount =
                        dataRecords.Where(p => p.Type == PayType.CreditCustCancelPay).Sum(p => p.TotalAmount),
                    actualTotalAmount =
                        dataRecords.Where(p => p.Type == PayType.CreditUnSettleCancelPayType).Sum(p => p.ActualAmount),
                    SettleServer = dataRecords.Where(p => p.Type == PayType.SettleServer).Sum(p => p.TotalAmount),
                    RoundingPay = dataRecords.Where(p => p.Type == PayType.RoundingPay).Sum(p => p.TotalAmount),

                    souadPayAmount =
                        dataRecords.Where(p => p.Type == PayType.souad).Sum(p => p.TotalAmount),
                    niahuoPayAmount =
                        dataRecords.Where(p => p.Type == PayType.niahuor).Sum(p => p.TotalAmount),
                    OtherPayType = dataRecords.Where(p =>
                            p.Type != PayType.souad && p.Type != PayType.niahuor &&
                            p.Type != PayType.OnlineSale &&
                            p.Type != PayType.ETableSale &&
                            p.Type != PayType.SignStorePay && p.Type != PayType.SignDepositPay &&
                            p.Type != PayType.SignMemberPay && p.Type != PayType.OtherPayViewPayType &&
                            p.Type != PayType.TrdTakeAndRecieve &&
                            p.Type != PayType.TrdGroupSale && p.Type != PayType.TrdWaiMaiSale &&
                            p.Type != PayType.TrdTakeoutSale && p.Type != PayType.HandCashPay &&
                            p.Type != PayType.QuitProductPay &&
                            p.Type != PayType.DepositUpdatePay && p.Type != PayType.DepositUpdateRebackPay &&
                            p.Type != PayType.CreditPay && p.Type != PayType.CouponPackage &&
                            p.Type != PayType.MemberChargeViewPayType && p.Type != PayType.GiftCardPayViewType &&
                            p.Type != PayType.CouponViewPayType &&
                            p.Type != PayType.CreditSettlePayType &&
                            p.Type != PayType.CreditRepaymentViewType && p.Type != PayType.CreditRepayment &&
                            p.Type != PayType.CustomPay && p.Type != PayType.CreditNewPay &&
                            p.Type != PayType.CreditCancelPay &&
                            p.Type != PayType.CreditCancelSettlePay && p.Type != PayType.CreditUnSettleCancelPay &&
                            p.Type != PayType.CreditCustCreditPay &&
                            p.Type != PayType.CreditCustCreditPayViewType &&
                            p.Type != PayType.TrdRoundingCashPay).GroupBy(p => p.PayModeId).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementOtherPayItem
                            {
                                PayTypeName = p.Min(p => p.PayName),
                                Amount = p.Sum(p => p.TotalAmount)
                            })
                        .ToList(),
                    GiftCardPayAmount =
                        dataRecords.Where(p => p.Type == PayType.GiftCardPayType).Sum(p => p.TotalAmount),
                    GiftCardPayViews =
                        dataRecords.Where(p => p.Type == PayType.GiftCardPayViewType).Select(p =>
                                new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                                {
                                    PayTypeName = p.PayName,
                                    Amount = p.TotalAmount
                                })
                            .ToList(),
                    CouponViews = dataRecords.Where(p => p.Type == PayType.CouponViewPayType).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount
                            })
                        .ToList(),
                    CouponPayAmount = dataRecords.Where(p => p.Type == PayType.CouponPayType)
                        .Sum(p => p.TotalAmount),
                    CouponPackageViews = dataRecords.Where(p => p.Type == PayType.CouponPackage).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount
                            })
                        .ToList(),
                    CouponPackageAmount = dataRecords.Where(p => p.Type == PayType.CouponPackage)
                        .Sum(p => p.TotalAmount),
                    CouponPackagePayView = onlineRecord.CouponPackagePays.Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementCouponPackagePayItem
                            {
                                Name = p.Name,
                                Amount = p.Amount,
                                PayModeId = p.PayModeId
                            })
                        .ToList(),
                    CouponPayView = dataRecords.Where(p => p.Type == PayType.CouponPayType).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount
                            })
                        .ToList(),

                    MemberChargePayAmount = dataRecords.Where(p => p.Type == PayType.MemberChargePayType)
                        .Sum(p => p.TotalAmount),
                    MemberChargePayViews =
                        dataRecords.Where(p => p.Type == PayType.MemberChargeViewPayType).Select(p =>
                                new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                                {
                                    PayTypeName = p.PayName,
                                    Amount = p.TotalAmount
                                })
                            .ToList(),
                    QuitProductPayAmount = dataRecords.Where(p => p.Type == PayType.QuitProductPayType)
                        .Sum(p => p.TotalAmount),
                    OtherPayView = onlineRecord.OtherPays.Select(z =>
                        new DaySettlementPayDataViewModel.DaySettlementOtherPayItem
                        {
                            PayTypeName = z.Name,
                            Amount = z.Amount
                        }).ToList(),
                    SignedViews = dataRecords.Where(p => p.Type == PayType.OtherPayViewPayType)
                        .Select(z => new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = z.PayName,
                            Amount = z.TotalAmount
                        }).ToList(),
                    SignedStorePayAmount = dataRecords.Where(p => p.Type == PayType.SignStorePay)
                        .Sum(p => p.TotalAmount),
                    SignedDepositPayAmount = dataRecords.Where(p => p.Type == PayType.SignDepositPay)
                        .Sum(p => p.TotalAmount),
                    SignedMemberPayAmount = dataRecords.Where(p => p.Type == PayType.SignMemberPay)
                        .Sum(p => p.TotalAmount),
                    ExceptionPayAmount = dataRecords.Where(p => p.Type == PayType.CustomPay)
                        .Sum(p => p.TotalAmount),
                    CreditPayType = dataRecords.Where(z =>
                            z.Type == PayType.CreditPay || z.Type == PayType.CreditNewPay ||
                            z.Type == PayType.CreditCancelSettlePay || z.Type == PayType.CreditCancelPay)
                        .GroupBy(z => z.PayName)
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem()
                            {
                                Amount = z.Sum(p => p.TotalAmount),
                                PayTypeName = z.Key
                            })
                        .ToList(),
                    CreditSettlePayAmount = dataRecords.Where(p => p.Type == PayType.CreditSettlePayType)
                        .Sum(p => p.TotalAmount),
                    CustomCreditPayAmount = dataRecords.Where(p => p.Type == PayType.CreditCustCreditPay)
                        .Sum(p => p.TotalAmount),
                    CustomPayAmount = dataRecords.Where(p => p.Type == PayType.CustomPay)
                        .Sum(p => p.TotalAmount),
                    CreditNewPayType = dataRecords.Where(z => z.Type == PayType.CreditNewPay)
                        .GroupBy(z => z.PayName)
                        .Select(z =>
                            new DaySettlementPayDataViewModel.DaySettlementTakoutPayItem()
                            {
                                Amount = z.Sum(p => p.TotalAmount),
                                PayTypeName = z.Key,
                            })
                        .ToList(),
                    CreditCancelSettlePayAmount = dataRecords
                        .Where(p => p.Type == PayType.CreditCancelSettlePay || p.Type == PayType.CreditCancelPay)
                        .Sum(p => p.TotalAmount),
                    CreditSettlePayView = dataRecords.Where(p => p.Type == PayType.CreditSettlePayType).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount
                            })
                        .ToList(),
                    CreditSettleVip = onlineRecord.CreditData?.VipItemInfos.Select(z =>
                        new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = z.ItemName,
                            Amount = z.Amount
                        }).ToList(),
                    CreditRepaymentAmount = dataRecords.Where(p => p.Type == PayType.CreditRepayment)
                        .Sum(p => p.TotalAmount),
                    CreditRepaymentViews = dataRecords.Where(p => p.Type == PayType.CreditRepaymentViewType).Select(p =>
                            new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount
                            })
                        .ToList(),
                    CreditCustCreditPayATitle = dataRecords.Where(p =>
                            p.Type == PayType.CreditPay || p.Type == PayType.CreditCancelSettlePay ||
                            p.Type == PayType.CreditCancelPay || p.Type == PayType.CreditNewPay ||
                            p.Type == PayType.CreditUnSettleCancelPayType)
                        .Sum(p => p.TotalAmount),
                    CreditCustCreditPayAmount = dataRecords
                        .Where(p => p.Type == PayType.CreditCustCreditPay)
                        .Sum(p => p.TotalAmount),
                    CreditCustCreditPayAViews = dataRecords.Where(p =>
                            p.Type == PayType.CreditPay || p.Type == PayType.CreditNewPay ||
                            p.Type == PayType.CreditCancelSettlePay || p.Type == PayType.CreditCancelPay ||
                            p.Type == PayType.CreditUnSettleCancelPayType)
                        .Select(p => new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount
                        }).ToList(),
                    CreditCustCreditPayViews = dataRecords
                        .Where(p => p.Type == PayType.CreditCustCreditPayViewType)
                        .Select(p => new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount
                        })
                        .ToList(),
                    ActualCash = dataRecords.Where(p => p.Type == PayType.HandCashPay).Sum(p => p.ActualAmount),
                    ActualBankCardPay =
                        dataRecords.Where(p => p.Type == PayType.BankCardPay).Sum(p => p.ActualAmount),
                    ActualWeChatPay = dataRecords.Where(p => p.Type == PayType.WeChatPay).Sum(p => p.ActualAmount),
                    AlipayPay = dataRecords.Where(p => p.Type == PayType.AliPay).Sum(p => p.ActualAmount),
                    ActualOurWinePay = dataRecords.Where(p => p.Type == PayType.OurWinePay).Sum(p => p.ActualAmount),
                    ActualExemptCardPay =
                        dataRecords.Where(p => p.Type == PayType.exemptCardPay).Sum(p => p.ActualAmount),
                    ActualewayPayAmount =
                        dataRecords.Where(p => p.Type == PayType.SettleServer).Sum(p => p.ActualAmount),
                    ActualGiftCardPay =
                        dataRecords.Where(p => p.Type == PayType.GiftCardPayType).Sum(p => p.ActualAmount),
                    ActualCouponPay = dataRecords.Where(p => p.Type == PayType.CouponPayType)
                        .Sum(p => p.ActualAmount),
                    ActualCouponPackage = dataRecords.Where(p => p.Type == PayType.CouponPackage)
                        .Sum(p => p.ActualAmount),
                    ActualMemberChargePay = dataRecords.Where(p => p.Type == PayType.MemberChargePayType)
                        .Sum(p => p.ActualAmount),
                    ActualQuitProductPay = dataRecords.Where(p => p.Type == PayType.QuitProductPayType)
                        .Sum(p => p.ActualAmount),
                    ActualOtherPays = dataRecords.Where(p =>
                            p.Type != PayType.souad && p.Type != PayType.niahuor && p.Type != PayType.OnlineSale &&
                            p.Type != PayType.ETableSale &&
                            p.Type != PayType.SignStorePay && p.Type != PayType.SignDepositPay &&
                            p.Type != PayType.SignMemberPay && p.Type != PayType.OtherPayViewPayType &&
                            p.Type != PayType.TrdTakeAndRecieve &&
                            p.Type != PayType.TrdGroupSale && p.Type != PayType.TrdWaiMaiSale &&
                            p.Type != PayType.TrdTakeoutSale && p.Type != PayType.HandCashPay &&
                            p.Type != PayType.QuitProductPay &&
                            p.Type != PayType.DepositUpdatePay && p.Type != PayType.DepositUpdateRebackPay &&
                            p.Type != PayType.CreditPay && p.Type != PayType.CouponPackage &&
                            p.Type != PayType.MemberChargeViewPayType && p.Type != PayType.GiftCardPayViewType &&
                            p.Type != PayType.CouponViewPayType &&
                            p.Type != PayType.CreditSettlePayType &&
                            p.Type != PayType.CreditRepaymentViewType && p.Type != PayType.CreditRepayment &&
                            p.Type != PayType.CustomPay && p.Type != PayType.CreditNewPay &&
                            p.Type != PayType.CreditCancelPay &&
                            p.Type != PayType.CreditCancelSettlePay && p.Type != PayType.CreditUnSettleCancelPay &&
                            p.Type != PayType.CreditCustCreditPay &&
                            p.Type != PayType.CreditCustCreditPayViewType &&
                            p.Type != PayType.TrdRoundingCashPay).Sum(p => p.ActualAmount),
                    PrivilegeAmount = dataRecords.Where(p => p.Type == PayType.PrivilegeAmount)
                        .Sum(p => p.TotalAmount),
                    PrivilegeAmountView = dataRecords.Where(p => p.Type == PayType.PrivilegeAmount).Select(z =>
                        new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = z.PayName,
                            Amount = z.TotalAmount
                        }).ToList(),
                    PrivilegeAmountOfMarketing = dataRecords.Where(p => p.Type == PayType.PrivilegeAmountOfMarketing)
                        .Sum(p => p.TotalAmount),
                    BalanceOfMemberCharge = dataRecords.Where(p => p.Type == PayType.GiftAmountOfMemberCharge)
                        .Sum(p => p.TotalAmount) + dataRecords
                        .Where(p => p.Type == PayType.OtherPayViewPayType && p.IsChargeAmount == 1).Sum(p =>
                            p.TotalAmount),
                    BalanceOfMemberChargeView = dataRecords.Where(p => p.Type == PayType.GiftAmountOfMemberCharge)
                        .Select(p => new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem()
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount,
                        }).Union(dataRecords
                            .Where(p => p.Type == PayType.OtherPayViewPayType && p.IsChargeAmount == 1)
                            .Select(p => new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem()
                            {
                                PayTypeName = p.PayName,
                                Amount = p.TotalAmount,
                            })).ToList(),
                    GiftAmountOfMemberCharge = dataRecords.Where(p => p.Type == PayType.GiftAmountOfMemberCharge)
                        .Sum(p => p.TotalAmount),
                    RechargeCancelPayView = onlineRecord.RechargePays.Select(p =>
                        new DaySettlementPayDataViewModel.DaySettlementCouponPackagePayItem
                        {
                            Name = p.Name,
                            Amount = p.Amount,
                            PayModeId = p.PayModeId
                        }).ToList(),
                    RechargeCancelVipView = onlineRecord.MemberBalanceChange.Select(z =>
                        new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = z.Name,
                            Amount = z.Amount,
                        }).ToList(),
                    TipsFeeType = dataRecords.Where(p => p.Type == PayType.TipsFee)
                        .Sum(p => p.TotalAmount),
                    InputCouponDiscounts = dataRecords.Where(p => p.Type == PayType.InputCouponDiscountsPay)
                        .Sum(p => p.TotalAmount),
                    InputCouponViews = dataRecords.Where(p => p.Type == PayType.InputCouponViewType).Select(p =>
                        new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount,
                        }).ToList(),
                    InputCouponViewCouponDiscounts = dataRecords.Where(p => p.Type == PayType.InputCouponViewType)
                        .Sum(p => p.TotalAmount),
                    FreeOfCharge = dataRecords.Where(p => p.Type == PayType.FreeOfCharge)
                        .Sum(p => p.TotalAmount),
                    FreeOfChargeView = dataRecords.Where(p => p.Type == PayType.FreeOfCharge).Select(p =>
                        new DaySettlementPayDataViewModel.DaySettlementInnerCashPayItem
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount,
                        }).ToList(),
                    PreferentialDetailItems = dataRecords.Where(p => p.Type == PayType.PreferentialViewType).Select(p =>
                        new DaySettlementPayDataViewModel.DaySettlementOtherPayItem
                        {
                            PayTypeName = p.PayName,
                            Amount = p.TotalAmount,
                            ActualAmount = p.ActualAmount
                        }).ToList()
                };
                // OtherPayType and ActualOtherPays use the same long Type exclusion list: the
                // first groups by PayModeId with TotalAmount, the second sums ActualAmount. A new
                // pay type must be added to both lists to keep them aligned. Each OtherPayType
                // group takes the smallest PayName under the default string comparer, so a mode
                // recorded under two names shows only one. TrdTakeAndRecieve records split on
                // whether PayName contains 代收款, and each one lands in exactly one of
                // TrdTakeReceiveView or TrdTakeCloseView. BalanceOfMemberCharge adds
                // GiftAmountOfMemberCharge to the OtherPayViewPayType records with IsChargeAmount
                // equal to 1.
                return viewModel;
            });
        }

        /// <summary>
        /// Summarises the order, promo and exception records into the business section. days is
        /// stored as given, and the other figures are sums over the three lists, which must be
        /// non-null, plus two derived averages.
        /// </summary>
        public async Task<DaySettlementBusinessDataViewModel> GetBusinessData(int days,
            List<DaySettlementOrderRecord> orderRecords, List<DaySettlementPromoRecord> promoRecords,
            List<DaySettlementExceptionRecord> exceptionRecords)
        {
            // As in GetPayData, the sums run on a thread-pool task that the method awaits.
            return await Task.Run(() =>
            {   
                // TotalAmount feeds ReceivableAmount and both averages, while
                // TotalAmountExcludeFee is reported both as itself and as ActualAmount.
                var totalAmount = orderRecords.Sum(p => p.TotalAmount);
                var totalAmountExcludeFee = orderRecords.Sum(p => p.TotalAmountExcludeFee);
                // TotalCount is the raw guest count, the plain sum of TotalCustom over every
                // record.
                var totalCount = orderRecords.ToList().Sum(p => p.TotalCustom);
                // This is the guest count used for UnitPrice: each ZheRen or SongCan record counts
                // as one, whatever its TotalCustom. For example, a record of another type with
                // TotalCustom 4 plus a SongCan record with TotalCustom 3 gives TotalCount 7 but
                // NewTotalCount 5.
                var newTotalCount
                    = orderRecords.ToList()
                        .Sum(p =>
                            p.OrderType == (int)OrderTypeEnum.ZheRen || p.OrderType == (int)OrderTypeEnum.SongCan
                                ? 1
                                : p.TotalCustom);
                // AvrageCash is the total amount per order and UnitPrice is the total amount per
                // NewTotalCount guest. For example, a total of 500 over 5 orders gives an
                // AvrageCash of 100, and over 10 guests gives a UnitPrice of 50. OrderTypeDetails
                // groups the records by OrderType alone and sums amount, order count and guests
                // for each type.
                var viewModel = new DaySettlementBusinessDataViewModel
                {
                    Days = days,
                    TotalCount = totalCount,
                    NewTotalCount = newTotalCount,
                    OrderCount = orderRecords.Sum(p => p.OrderCount),
                    TakeoutCount = orderRecords.Sum(p => p.TakeOutCount),
                    TotalAmount = totalAmount,
                    TotalAmountExcludeFee = totalAmountExcludeFee,
                    PromoAmount = promoRecords.Sum(p => p.Amount),
                    ExceptionAmount = exceptionRecords.Sum(p => p.Amount),
                    ActualAmount = totalAmountExcludeFee,
                    ReceivableAmount = totalAmount,
                    ServeCharge = orderRecords.Sum(p => p.ServeCharge),
                    PackageFee = orderRecords.Sum(p => p.BoxFee),
                    AvrageCash = totalAmount / (double)orderRecords.Sum(p => p.OrderCount),
                    UnitPrice = totalAmount / newTotalCount,
                    OrderTypeDetails = orderRecords.GroupBy(p => new { p.OrderType }).Select(
                        p =>
                            new DaySettlementBusinessDataViewModel.DaySettlementOrderTypeDetail
                            {
                                OrderType = p.Key.OrderType,
                                Amount = p.Sum(w => w.TotalAmount),
                                Count = p.Sum(w => w.OrderCount),
                                Customs = p.Sum(w => w.TotalCustom)
                            }).ToList()
                };
                return viewModel;
            });
        }

        /// <summary>
        /// Builds the dish section as one entry per category, each with a sold list and a gift list
        /// built from the same groups. Records are keyed first by category, then by DishId, SpecId
        /// and Price. Names, kind and the update flag come from the first record of each group, and
        /// prices from the group key.
        /// </summary>
        public async Task<DaySettlementSaleDataViewModel> GetSaleDishData(List<DaySettlementDishRecord> dataRecords)
        {
            return await Task.Run(() =>
            {
                var retViewModel = new DaySettlementSaleDataViewModel();
                List<DaySettlementDishItem> categories = new List<DaySettlementDishItem>();
                // Categories appear in the order of their first record in dataRecords, since
                // GroupBy keeps first-appearance order. Every category gets an entry, with empty
                // lists when none of its records has Kind 1, 2 or 3.
                foreach (var category in dataRecords.GroupBy(p => p.CategoryId))
                {
                    // Kind 1 and Kind 2 records share groups, so the same dish, spec and price
                    // sold under both kinds becomes one line carrying the first record's Kind.
                    // Records with any other Kind are left out of both lists.
                    var groupedDishData = category.Where(z => z.Kind == 1 || z.Kind == 2)
                        .GroupBy(p => new { p.DishId, p.SpecId, p.Price });
                    // Kind 3 records are grouped on their own and appended after the others, so
                    // they never merge with a Kind 1 or 2 line that has the same key.
                    var groupdSetDishData = category.Where(z => z.Kind == 3)
                        .GroupBy(p => new { p.DishId, p.SpecId, p.Price });
                    // DishItems sums the sales: two records of one dish, spec and price with Count
                    // 2 and 3 give one line with Count 5. GiftDishItems reuses the same groups
                    // with GiveCount as both Count and OrderCount and zero for Amount, Price and
                    // ServeCharge. It still sums Cost and the recommend fields, and drops lines
                    // whose gift count is zero or less.
                    DaySettlementDishItem dishs = new DaySettlementDishItem()
                    {
                        CategoryName = category.First().CategoryName,
                        DishItems = groupedDishData.Concat(groupdSetDishData).Select(dish =>
                            new DaySettlementSaleDataViewModel.DaySettlementDish
                            {
                                CategoryId = category.Key,
                                CategoryName = category.First().CategoryName,
                                SpecName = dish.First().SpecName,
                                Kind = dish.First().Kind,
                                DisplayName = dish.First().DisplayName,
                                Price = dish.Key.Price,
                                Count = dish.Sum(p => p.Count),
                                Amount = dish.Sum(p => p.Amount),
                                Cost = dish.Sum(p => p.Cost),
                                OrderCount = dish.Sum(p => p.OrderCount),
                                ServeCharge = dish.Sum(p => p.ServeCharge),
                                IsDisabledUpdateSaleCount = dish.First().IsDisabledUpdateSaleCount
                            }).ToList(),
                        GiftDishItems = groupedDishData.Concat(groupdSetDishData).Select(dish =>
                            new DaySettlementSaleDataViewModel.DaySettlementDish
                            {
                                CategoryId = category.Key,
                                CategoryName = category.First().CategoryName,
                                SpecName = dish.First().SpecName,
                                DisplayName = dish.First().DisplayName,
                                Kind = dish.First().Kind,
                                Count = dish.Sum(p => p.GiveCount),
                                OrderCount = dish.Sum(p => p.GiveCount),
                                Amount = 0,
                                ServeCharge = 0,
                                Cost = dish.Sum(p => p.Cost),
                                Price = 0,
                                RecommendCount = dish.Sum(p => p.RecommendCount),
                                RecommendCost = dish.Sum(p => p.RecommendCost),
                                RecommendSubtotal = dish.Sum(p => p.RecommendSubtotal),
                                IsDisabledUpdateSaleCount = dish.First().IsDisabledUpdateSaleCount
                            }).Where(dish => dish.Count > 0).ToList()
                    }; 
                    
                    categories.Add(dishs);
                }

                // An empty dataRecords yields an empty Categories list rather than null.
                retViewModel.Categories = categories;
                return retViewModel;
            });
        }

        /// <summary>
        /// Deletes a stored settlement, but only when it is the newest one. It throws
        /// BusinessException when no row has the key or the row's id is zero or less, when the
        /// loaded id differs from the requested one, or when any settlement has a later CreateTime.
        /// </summary>
        public async Task CancelDaySettlement(long daySettlementId)
        {
            var daySettlementInfo =
                await Db.ContextOfMaster.Queryable<DALLALIN.RMS.Models.Entitys.PosDaySettlementInfo>().InSingleAsync(
                    daySettlementId);

            // A missing row and a non-positive id share one error message; a mismatched id gets
            // its own message below.
            if (daySettlementInfo is null || daySettlementInfo.DaySettlementId <=0)
                throw new BusinessException("无法找到日结记录");

            if(daySettlementInfo.DaySettlementId != daySettlementId)
                throw new BusinessException("数据信息不一致");

            // Despite its name, couldCancel is true when a later settlement exists, and true
            // blocks the cancellation. So with settlements created A then B, cancelling A throws
            // while B can be cancelled. A row with exactly the same CreateTime does not block, as
            // the test is strictly greater.
            var couldCancel = await Db.ContextOfMaster.Queryable<PosDaySettlementInfo>()
                .Where(c => c.CreateTime > daySettlementInfo.CreateTime).AnyAsync();
            if (couldCancel)
                throw new BusinessException("当前业务日已经发生不可撤销的操作");
            
            // DeleteAsync on the loaded entity is reached only after every check above has passed,
            // and it is the only write in this method.
            await daySettlementInfo.DeleteAsync();
        }
    }
}
