/*
 * Closes shift handovers and gathers the payment and refund records shown for them. Each method
 * reads the local POS payment and refund tables through a fresh HandoverBusiness database client.
 * Where a handover's figures depend on online data, it also calls HandoverApi and merges the
 * returned lists into the local rows. Which rows are kept, dropped or swapped for online data
 * depends on the switches in DataCache.Instance.OnlineConfig, so changing one switch changes
 * totals and lists in several methods at once. CloseHandover works on a batch of handovers, while
 * the other methods each take a single handover whose HandoverTime to CloseHandoverTime window
 * bounds every query.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using SqlSugar;


namespace DALLALIN.RMS.Business.Services.Handover
{
    public partial class HandoverService : BaseService
    {
        /// <summary>
        /// 交班关闭
        /// </summary>
        /// <returns></returns>
        public async Task<List<PosHandoverInfo>> CloseHandover(List<PosHandoverInfo> handoverInfo)
        {
            // Only handovers whose CloseHandoverTime is still below
            // ConstantHelpers.SYSTEM_DATE_TIME are kept, and the method returns only this filtered
            // list. Handovers filtered out here are dropped from the result rather than returned
            // unchanged. An empty input, or one where nothing passes, skips all the work below and
            // returns an empty list.
            handoverInfo = handoverInfo.Where(x => x.CloseHandoverTime < ConstantHelpers.SYSTEM_DATE_TIME).ToList();
            if (handoverInfo.Count > 0)
            {
                foreach (var item in handoverInfo)
                {
                    // The close time must be stamped before the overview parameters are built,
                    // because each handover's EndTime and the per-item time window used for the
                    // total both read CloseHandoverTime.
                    item.CloseHandoverTime = DateTime.Now;
                }
                // Only cashier handovers are sent to the online overview call; each one is bounded
                // by its own HandoverTime and the close time just set.
                var handoverOverviewParamModels = handoverInfo.Where(x => x.HandoverType == (int)HandoverType.Cashier).ToList().Select(x => new HandoverOverviewParamModel
                {
                    BranchId = x.BranchId,
                    IsHandoverSettleData = x.IsHandoverSettleData,
                    HandoverId = x.HandoverId,
                    PosNo = x.PosNo,
                    OperatorId = x.CreatedBy,
                    BeginTime = x.HandoverTime,
                    EndTime = x.CloseHandoverTime
                }).ToList();
                // The returned TotalCashReceived values are matched back to handovers by
                // HandoverId when the totals are computed at the end.
                List<HandoverOverviewViewModel> handoverDatas = await new HandoverApi().GetHandoverOverviewData(handoverOverviewParamModels);
                HandoverBusiness business = new HandoverBusiness();
                SqlSugarClient db = business.GetDb();
                // One shared query window covers the whole batch, from the earliest HandoverTime
                // to now. HandoverId and OperatorId are left at 0 because this model is used only
                // for its time bounds here.
                var param = new HandoverDataParamModel
                {
                    HandoverId = 0,
                    OperatorId = 0,
                    BeginTime = handoverInfo.Min(x => x.HandoverTime),
                    EndTime = DateTime.Now
                };
                // The window is capped so it reaches back at most about 30 days. Days counts whole
                // days only, so a span of 45 days becomes now minus 30 days, while a span of 30
                // days and 20 hours has Days equal to 30 and is left as is. A handover that opened
                // before the cap loses any records older than the new BeginTime.
                if ((param.EndTime - param.BeginTime).Days > 30)
                {
                    param.BeginTime = param.EndTime.AddDays(-30);
                }
                var operatorId = 0L;
                List<int> payStatusList = [
                    (int)PaymentStatusEnum.Paid, (int)PaymentStatusEnum.TipPaid, (int)PaymentStatusEnum.RefundPartialPay,
                        (int)PaymentStatusEnum.RefundRemoveOrder,  (int)PaymentStatusEnum.RefundSettlement
                ];
                // Pay rows are read for the shared window and the listed pay statuses.
                // IncomeAmount adds RefundAmount onto PaidIncomeAmount, so a row that was paid 100
                // with 30 refunded yields 130.
                var payData = await db.Queryable<PosConsumptionPayInfo>().Where(x => payStatusList.Contains(x.PayStatus) && x.StatusCode == (int)StatusCode.Valid
                && x.CreatedOn >= param.BeginTime && x.CreatedOn <= param.EndTime
                ).Select(x => new { x.PaymentAccountType, IncomeAmount = x.PaidIncomeAmount + x.RefundAmount, x.CreatedBy, x.CreatedOn }).ToListAsync();

                // Successful refunds are read as separate rows with the amount negated. A refund
                // of 20 therefore becomes -20, so it lowers the total when these rows are summed
                // with the pay rows.
                var refundData = await db.Queryable<PosConsumptionPayRefundInfo>()
                    .WhereIF(operatorId > 0, x => x.CreatedBy == operatorId || x.CreatedBy == 0)
                    .Where(x => x.StatusCode == (int)StatusCode.Valid && x.RefundStatus == (int)OrderRefundStatusEnum.RefundSuccess)
                    .Where(x => x.CreatedOn >= param.BeginTime && x.CreatedOn <= param.EndTime)
                    .Select(x => new { x.PaymentAccountType, IncomeAmount = -x.RefundAmount, x.CreatedBy, x.CreatedOn }).ToListAsync();
                // AddRange compiles because both projections have the same property names, types
                // and order, which makes them the same anonymous type.
                payData.AddRange(refundData);

                // Each switch left at 0 removes its account type from the merged rows. A switch at
                // 1 keeps that type.
                List<int> excludePayAccountType = new List<int>();
                if (DataCache.Instance.OnlineConfig.IsHandoverCardPayInCludeBusinessPay == 0)
                {
                    excludePayAccountType.Add((int)PaymentAccountTypeEnum.CardPay);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverCreditPayInCludeBusinessPay == 0)
                {
                    excludePayAccountType.Add((int)PaymentAccountTypeEnum.CreditPay);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverDepositPayInCludeBusinessPay == 0)
                {
                    excludePayAccountType.Add((int)PaymentAccountTypeEnum.Deposit);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverGiftCardPayInCludeBusinessPay == 0)
                {
                    excludePayAccountType.Add((int)PaymentAccountTypeEnum.GiftCardPay);
                }
                // The cast to int lets the account type be compared against the int list of
                // excluded types.
                payData = payData.Where(x => !excludePayAccountType.Contains((int)x.PaymentAccountType)).ToList();
                foreach (var item in handoverInfo)
                {
                    // The total for each handover is built from the rows that fall in its own
                    // HandoverTime to CloseHandoverTime range and have the DigitalRMBPay type. For
                    // cashier handovers the rows are further limited to those created by the
                    // handover's own CreatedBy; other handover types take every operator's rows.
                    // The online TotalCashReceived for the same HandoverId is then added, and the
                    // Sum is 0 when no overview row matches. For example, DigitalRMBPay pay rows
                    // of 50, a refund row of -20 and cash received of 100 give a total of 130.
                    item.TotalHandoverFee = payData.WhereIF(item.HandoverType == (int)HandoverType.Cashier, x => x.CreatedBy == item.CreatedBy)
                    .Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.DigitalRMBPay && x.CreatedOn >= item.HandoverTime && x.CreatedOn <= item.CloseHandoverTime
                    ).Sum(x => x.IncomeAmount) + handoverDatas.Where(x => x.HandoverId == item.HandoverId).Sum(x => x.TotalCashReceived);
                }
            }

            return handoverInfo;
        }

        /// <summary>
        /// Returns the checkout pay records of one handover's branch and window. A handover
        /// CreatedBy of 0 matches every operator, and any other value matches only that operator's
        /// rows.
        /// </summary>
        public async Task<List<HandoverPayRecordViewModel>> GetHandoverPaidInfoList(PosHandoverInfo handover)
        {
            HandoverBusiness business = new HandoverBusiness();
            SqlSugarClient db = business.GetDb();
            // When the switch is 1, every local checkout pay record with a counted status is
            // returned as it is, and no online data is fetched.
            if (DataCache.Instance.OnlineConfig.IsHandoverIncludingBusinessPay == 1)
            {
                return await db.Queryable<PosConsumptionPayInfo>()
                .Where(x => x.BranchId == handover.BranchId && x.StatusCode == (int)StatusCode.Valid && x.TransCode == TransCode.CheckOut
                && x.CreatedOn >= handover.HandoverTime && x.CreatedOn <= handover.CloseHandoverTime
                && (x.CreatedBy == handover.CreatedBy || handover.CreatedBy == 0)
                )
                .Where(x => x.PayStatus == (int)PaymentStatusEnum.Paid || x.PayStatus == (int)PaymentStatusEnum.TipPaid
                || x.PayStatus == (int)PaymentStatusEnum.RefundPartialPay
                || x.PayStatus == (int)PaymentStatusEnum.RefundRemoveOrder
                || x.PayStatus == (int)PaymentStatusEnum.RefundSettlement
                )
                .Select(x => new HandoverPayRecordViewModel
                {
                    BranchId = x.BranchId,
                    DataSourceType = x.DataSourceType,
                    BusinessOrderId = x.BusinessOrderId,
                    PosNo = x.PosNo,
                    RelatedOrderCode = x.RelatedOrderCode,
                    PayOrderNo = x.PayOrderNo,
                    PaymentAccountName = x.PaymentAccountName,
                    PaymentAccount = x.PaymentAccount,
                    PayAmount = x.Amount,
                    OperatorId = x.CreatedBy,
                    OperationTime = x.CreatedOn,
                    PaymentAccountType = x.PaymentAccountType,
                    ShopUserId = x.ShopUserId ?? 0L,
                    ShopUserCode = x.ShopUserCode,
                    ShopUserName = x.ShopUserName
                }).ToListAsync();
            }
            else
            {
                // Otherwise only locally sourced BusinessPain rows are read from the database. The
                // other account types can come only from the online lists merged in below.
                var localBusinessPayList = await db.Queryable<PosConsumptionPayInfo>()
                .Where(x => x.BranchId == handover.BranchId && x.StatusCode == (int)StatusCode.Valid && x.TransCode == TransCode.CheckOut
                    && x.CreatedOn >= handover.HandoverTime && x.CreatedOn <= handover.CloseHandoverTime
                    && (x.CreatedBy == handover.CreatedBy || handover.CreatedBy == 0)
                    && x.DataSourceType == (int)OrderSourceType.Local && x.PaymentAccountType == (int)PaymentAccountTypeEnum.BusinessPain
                ).Where(x => x.PayStatus == (int)PaymentStatusEnum.Paid || x.PayStatus == (int)PaymentStatusEnum.TipPaid
                || x.PayStatus == (int)PaymentStatusEnum.RefundPartialPay
                || x.PayStatus == (int)PaymentStatusEnum.RefundRemoveOrder
                || x.PayStatus == (int)PaymentStatusEnum.RefundSettlement
                ).Select(x => new HandoverPayRecordViewModel
                {
                    BranchId = x.BranchId,
                    DataSourceType = x.DataSourceType,
                    BusinessOrderId = x.BusinessOrderId,
                    PosNo = x.PosNo,
                    RelatedOrderCode = x.RelatedOrderCode,
                    PayOrderNo = x.PayOrderNo,
                    PaymentAccountName = x.PaymentAccountName,
                    PaymentAccount = x.PaymentAccount,
                    PayAmount = x.Amount,
                    OperatorId = x.CreatedBy,
                    OperationTime = x.CreatedOn,
                    PaymentAccountType = x.PaymentAccountType,
                    ShopUserId = x.ShopUserId ?? 0L,
                    ShopUserCode = x.ShopUserCode,
                    ShopUserName = x.ShopUserName
                }).ToListAsync();
                // The online call gets the same handover id, operator and window as the local
                // query, so both sources describe the same shift.
                var onlineData = await new HandoverApi().GetHandoverPayList(new HandoverDataParamModel
                {
                    HandoverId = handover.HandoverId,
                    OperatorId = handover.CreatedBy,
                    BeginTime = handover.HandoverTime,
                    EndTime = handover.CloseHandoverTime,
                    IsHandoverSettleData = handover.IsHandoverSettleData
                });
                // For each switch set to 1, local rows of that type are removed and the online
                // list for the type is appended in their place. Removing the rows first keeps a
                // type from being counted twice. Appended rows follow the local ones in the order
                // card, credit, deposit and gift card.
                if (DataCache.Instance.OnlineConfig.IsHandoverCardPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.CardPay).ToList();
                    localBusinessPayList.AddRange(onlineData.CardPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverCreditPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.CreditPay).ToList();
                    localBusinessPayList.AddRange(onlineData.CreditPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverDepositPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.Deposit).ToList();
                    localBusinessPayList.AddRange(onlineData.DepositPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverGiftCardPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.GiftCardPay).ToList();
                    localBusinessPayList.AddRange(onlineData.GiftCardPayList);
                }
                // Only the online lists whose switches are 1 appear in the result; the other
                // online lists are discarded.
                return localBusinessPayList;
            }
        }

        /// <summary>
        /// Works like GetHandoverPaidInfoList but over successful refunds. PayAmount carries
        /// RefundAmount as stored, not negated as it is in CloseHandover.
        /// </summary>
        public async Task<List<HandoverPayRecordViewModel>> GetHandoverRefundInfoList(PosHandoverInfo handover)
        {
            HandoverBusiness business = new HandoverBusiness();
            SqlSugarClient db = business.GetDb();
            // When the switch is 1, all successful local refunds in the window are returned, with
            // no online call.
            if (DataCache.Instance.OnlineConfig.IsHandoverIncludingBusinessPay == 1)
            {
                return await db.Queryable<PosConsumptionPayRefundInfo>().Where(x =>
                x.BranchId == handover.BranchId && x.StatusCode == (int)StatusCode.Valid && x.RefundStatus == (int)OrderRefundStatusEnum.RefundSuccess
                && x.CreatedOn >= handover.HandoverTime && x.CreatedOn <= handover.CloseHandoverTime
                && (x.CreatedBy == handover.CreatedBy || handover.CreatedBy == 0)
                ).Select(x => new HandoverPayRecordViewModel
                {
                    BranchId = x.BranchId,
                    DataSourceType = x.DataSourceType,
                    BusinessOrderId = x.BusinessOrderId,
                    PosNo = x.PosNo,
                    RelatedOrderCode = x.RelatedOrderCode,
                    PayOrderNo = x.PayOrderNo,
                    PaymentAccountName = x.PaymentAccountName,
                    PaymentAccount = x.PaymentAccount,
                    PayAmount = x.RefundAmount,
                    OperatorId = x.CreatedBy,
                    OperationTime = x.CreatedOn,
                    PaymentAccountType = x.PaymentAccountType,
                    ShopUserId = x.ShopUserId ?? 0L,
                    ShopUserCode = x.ShopUserCode,
                    ShopUserName = x.ShopUserName
                }).ToListAsync();
            }
            else
            {
                // Only locally sourced BusinessPain refunds are read here, and the online refund
                // lists are merged in below by the same per-type switches.
                var localBusinessPayList = await db.Queryable<PosConsumptionPayRefundInfo>().Where(x =>
                x.BranchId == handover.BranchId && x.StatusCode == (int)StatusCode.Valid && x.RefundStatus == (int)OrderRefundStatusEnum.RefundSuccess
                && x.PaymentAccountType == (int)PaymentAccountTypeEnum.BusinessPain && x.DataSourceType == (int)OrderSourceType.Local
                && x.CreatedOn >= handover.HandoverTime && x.CreatedOn <= handover.CloseHandoverTime
                && (x.CreatedBy == handover.CreatedBy || handover.CreatedBy == 0)
                ).Select(x => new HandoverPayRecordViewModel
                {
                    BranchId = x.BranchId,
                    DataSourceType = x.DataSourceType,
                    BusinessOrderId = x.BusinessOrderId,
                    PosNo = x.PosNo,
                    RelatedOrderCode = x.RelatedOrderCode,
                    PayOrderNo = x.PayOrderNo,
                    PaymentAccountName = x.PaymentAccountName,
                    PaymentAccount = x.PaymentAccount,
                    PayAmount = x.RefundAmount,
                    OperatorId = x.CreatedBy,
                    OperationTime = x.CreatedOn,
                    PaymentAccountType = x.PaymentAccountType,
                    ShopUserId = x.ShopUserId ?? 0L,
                    ShopUserCode = x.ShopUserCode,
                    ShopUserName = x.ShopUserName
                }).ToListAsync();
                // The online refund lists are requested with the same handover id, operator and
                // window as the local query.
                var onlineData = await new HandoverApi().GetHandoverRefundList(new HandoverDataParamModel
                {
                    HandoverId = handover.HandoverId,
                    OperatorId = handover.CreatedBy,
                    BeginTime = handover.HandoverTime,
                    EndTime = handover.CloseHandoverTime,
                    IsHandoverSettleData = handover.IsHandoverSettleData
                });
                // This uses the same replace-then-append rule as the paid list, so a type whose
                // switch is 1 comes only from the online data.
                if (DataCache.Instance.OnlineConfig.IsHandoverCardPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.CardPay).ToList();
                    localBusinessPayList.AddRange(onlineData.CardPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverCreditPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.CreditPay).ToList();
                    localBusinessPayList.AddRange(onlineData.CreditPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverDepositPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.Deposit).ToList();
                    localBusinessPayList.AddRange(onlineData.DepositPayList);
                }
                if (DataCache.Instance.OnlineConfig.IsHandoverGiftCardPayInCludeBusinessPay == 1)
                {
                    localBusinessPayList = localBusinessPayList.Where(x => x.PaymentAccountType != (int)PaymentAccountTypeEnum.GiftCardPay).ToList();
                    localBusinessPayList.AddRange(onlineData.GiftCardPayList);
                }
                return localBusinessPayList;
            }
        }

        /// <summary>
        /// Builds the full breakdown for one handover. Local checkout pay rows and the online lists
        /// are merged into one list, which is then split by account type into the returned
        /// sub-lists.
        /// </summary>
        public async Task<HandoverPayDataViewModel> GetHandoverPayData(PosHandoverInfo handover)
        {
            HandoverBusiness business = new HandoverBusiness();
            SqlSugarClient db = business.GetDb();
            // Rows whose PaymentAccountType is one of these six codes are left out of the local
            // query.
            List<long> excludePayAccountTypes = new List<long>() { 7000, 7001, 7002, 8000, 8001, 8002 };
            // Unlike the other methods, ShopUserId and ShopUserName are taken from the staff
            // fields here. A null StaffUserId becomes 0, which sends that row's OtherPayment
            // amount to elementPayList rather than otherPayList.
            List<HandoverPayRecordViewModel> localBusinessPayList = await db.Queryable<PosConsumptionPayInfo>()
            .Where(x => x.BranchId == handover.BranchId && x.StatusCode == (int)StatusCode.Valid && x.TransCode == TransCode.CheckOut
                && x.CreatedOn >= handover.HandoverTime && x.CreatedOn <= handover.CloseHandoverTime
                && (x.CreatedBy == handover.CreatedBy || handover.CreatedBy == 0)
                && !excludePayAccountTypes.Contains(x.PaymentAccountType)
            ).Where(x => x.PayStatus == (int)PaymentStatusEnum.Paid || x.PayStatus == (int)PaymentStatusEnum.TipPaid
            || x.PayStatus == (int)PaymentStatusEnum.RefundPartialPay
            || x.PayStatus == (int)PaymentStatusEnum.RefundRemoveOrder
            || x.PayStatus == (int)PaymentStatusEnum.RefundSettlement
            ).Select(x => new HandoverPayRecordViewModel
            {
                BranchId = x.BranchId,
                DataSourceType = x.DataSourceType,
                BusinessOrderId = x.BusinessOrderId,
                PosNo = x.PosNo,
                RelatedOrderCode = x.RelatedOrderCode,
                PayOrderNo = x.PayOrderNo,
                PaymentAccountName = x.PaymentAccountName,
                PaymentAccount = x.PaymentAccount,
                PayAmount = x.Amount,
                OperatorId = x.CreatedBy,
                OperationTime = x.CreatedOn,
                PaymentAccountType = x.PaymentAccountType,
                ShopUserId = x.StaffUserId ?? 0L,
                ShopUserCode = x.ShopUserCode,
                ShopUserName = x.StaffUserName
            }).ToListAsync();
            // This online request also carries branch, employee, POS and terminal identifiers on
            // top of the handover window and operator.
            var onlineData = await new HandoverApi().GetHandoverPayList(new HandoverDataParamModel
            {
                HandoverId = handover.HandoverId,
                OperatorId = handover.CreatedBy,
                BeginTime = handover.HandoverTime,
                EndTime = handover.CloseHandoverTime,
                IsHandoverSettleData = handover.IsHandoverSettleData,
                BranchId = handover.BranchId,
                EmployeeNo = handover.EmployeeId,
                PosNo = handover.PosNo,
                Terminal = handover.TerminalNo
            });
            List<HandoverCrossDayRepaymentViewModel> crossDayRepayment = new List<HandoverCrossDayRepaymentViewModel>();

            // Every online card row is stamped with the CardPay type. Because these same objects
            // are later returned in cardPayList, the returned card rows carry the stamped type
            // too.
            onlineData.CardPayList.ForEach(x =>
            {
                x.PaymentAccountType = (int)PaymentAccountTypeEnum.CardPay;
            });

            // The online lists are appended after the local rows, so online rows with the
            // DigitalRMBPay, NonMonetary, OtherPayment, BusinessPain or MQRCodePay types also land
            // in the matching per-type lists below.
            localBusinessPayList.AddRange(onlineData.CardPayList);
            localBusinessPayList.AddRange(onlineData.CreditPayList);
            localBusinessPayList.AddRange(onlineData.DepositPayList);
            localBusinessPayList.AddRange(onlineData.GiftCardPayList);
            localBusinessPayList.AddRange(onlineData.PaidPayList);
            // OtherPayment rows are split by staff and operator. Rows with both ids above 0 go to
            // otherPayList, and all other OtherPayment rows go to elementPayList. paidPayList, refundList and
            // the card, credit, deposit and gift card lists are the online lists as received.
            return new HandoverPayDataViewModel
            {
                futurePaymentList = onlineData.FuturePaymentList.Select(x => new HandoverFuturePaymentOverviewViewModel
                {
                    RelatedOrderCode = x.RelatedOrderCode,
                    TableName = x.TableName,
                    OrderUserName = x.OrderUserName,
                    OperationTime = x.OperationTime,
                    OrderAmount = x.Amount,
                    ReceiverName = x.ReceiverName
                }).ToList(),
                paidPayList = onlineData.PaidPayList,
                refundList = onlineData.RefundPayList,
                cardPayList = onlineData.CardPayList,
                creditPayList = onlineData.CreditPayList,
                depositPayList = onlineData.DepositPayList,
                giftCardPayList = onlineData.GiftCardPayList,
                onAccountList = onlineData.OnAccountList,
                RMBPayList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.DigitalRMBPay).ToList(),
                NonMonetaryList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.NonMonetary).ToList(),
                otherPayList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.OtherPayment)
                .Where(x => x.ShopUserId > 0 && x.OperatorId > 0).ToList(),

                elementPayList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.OtherPayment)
                .Where(x => x.ShopUserId <= 0 || x.OperatorId <= 0).ToList(),
                businessPayList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.BusinessPain).ToList(),
                handoverDiscountList = onlineData.DiscountData.HandoverDiscountList,
                gratuityList = onlineData.GratuityList,
                MQRCodePayList = localBusinessPayList.Where(x => x.PaymentAccountType == (int)PaymentAccountTypeEnum.MQRCodePay).ToList(),
                crossDayRepayment = crossDayRepayment
            };
        }

        /// <summary>
        /// 插入交班信息（封装重复逻辑）
        /// </summary>
        private async Task InsertHandoverInfo(PosHandoverInfo handoverInfo, OnlyPrintViewModel onlyPrintInfo)
        {
            // Saving the handover and its print data is left entirely to
            // HandoverBusiness.AddHandoverInfo; this method adds no checks of its own.
            HandoverBusiness business = new HandoverBusiness();
            await business.AddHandoverInfo(handoverInfo, onlyPrintInfo);
        }
    }
}
