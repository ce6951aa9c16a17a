/*
 * Handles handheld-device requests for wine storage fetches, member card lookup, table lock
 * checks, dish image paths, consumption bill listing and settlement details. A wine fetch runs in
 * a fixed order: check the role, validate the storage bill and each quantity, save a fetch bill,
 * build print pages, queue an SMS, then return the refreshed storage detail. Dish image paths come
 * from the shared _dishImage field, which is filled on first lookup or by UpdateDishImagesCache.
 * GetSettleInfo builds a ConsumptionSettle, applies zero-amount coupon payments and refreshes
 * timers, then hands it to CreateSettleResult. CreateSettleResult flattens amounts, payments,
 * orders and consumption totals into one anonymous object for the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.Business;
using Evt.Framework.Common;
using System.Net.Http;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Infrastructure.Print;
using DALLALIN.RMS.DTO.DataModel;
using System.Data;
using LeShuaPay;
using Newtonsoft.Json;
using System.Web;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region 酒水寄存

        /// <summary>
        /// Records a wine fetch against one storage bill and returns that bill's fetch details
        /// together with its save view. When FetchDetails is non-empty and every quantity is
        /// positive, wineList always ends up with rows, so printData is always assigned the list of
        /// converted print pages. That list is empty when the printer returns null. Any validation
        /// failure throws a MessageException before anything is saved.
        /// </summary>
        public object AddFetchWine(AddMPosFetchWine query, out object printData)
        {
            //判断是否有权限
            CheckRole(Operation.WineStoragemanagerSave);
            // The bill is loaded here only to prove it exists. It is loaded again after the fetch
            // is saved, to read the customer's name and mobile for the SMS.
            var save = WineStoreBiz.Instance.GetSaveById(query.StorageSaveId);
            if (save == null)
            {
                throw new MessageException("单据不存在");
            }
            // Count is read directly, so a null FetchDetails raises a NullReferenceException
            // instead of this message.
            if (query.FetchDetails.Count == 0)
            {
                throw new MessageException("请添加取酒数据");
            }
            List<WineStorageFetchDishView> wineList = new List<WineStorageFetchDishView>();
            // Rows are validated while they are copied. The exception leaves ForEach at once, so
            // one bad row rejects the whole request. Example: rows with FetchNum 2 and 0 copy the
            // first, then throw on the second, and SaveFetchData is never reached.
            query.FetchDetails.ForEach(t =>
            {
                if (t.FetchNum <= 0)
                {
                    throw new MessageException("取酒数量必须大于0");
                }
                var wine = new WineStorageFetchDishView();
                wine.DetailId = t.SaveDetailId;
                wine.FetchNum = t.FetchNum;
                wine.DishName = t.DishName;
                // Every row is tied to the request's storage bill id, not to any id carried by the
                // row itself.
                wine.SaveId = query.StorageSaveId;
                wineList.Add(wine);
            });
            printData = null;
            if (wineList.Count > 0)
            {
                // Null name and remark become empty strings so Trim can run. Both values are
                // stored trimmed.
                query.FetchUserName = query.FetchUserName ?? "";
                query.FetchRemark = query.FetchRemark ?? "";
                // SaveFetchData returns the new fetch bill id. That id drives both the printable
                // data source and the print job below.
                var billId = WineStoreService.SaveFetchData(wineList, query.FetchUserName.Trim(), query.FetchRemark.Trim());
                var data = WineStoreBiz.Instance.GetFetchBillDataSource(billId);
                var saveInfo = WineStoreBiz.Instance.GetSaveById(query.StorageSaveId);
                var _printList = new List<List<ApiPrintGridViewModel>>();
                // query.PrintBillId is passed through to the printer. Each returned page is
                // converted to the mobile grid format and becomes one inner list of printData.
                var list = Printer.PrintFetchWine(billId, query.PrintBillId);
                if (list != null)
                {
                    list.ForEach(o =>
                    {
                        _printList.Add(ConvertToMPOSPrintFormat(o));
                    });
                }
                printData = _printList;
                // The SMS is only queued here; it is not sent inside this request. StoreArea joins
                // the distinct position names of the fetched rows with commas, and TakeInfo joins
                // one text per row.
                WineStoreSmsHandle.Enqueue(new WineStoreSmsHandle.WineFetchSmsData
                {
                    Name = saveInfo.CustomerName,
                    Phone = saveInfo.Mobile,
                    StoreArea = string.Join(",", data.Details.Select(o => o.WSFPositionName).Distinct()),
                    TakeInfo = string.Join(",", data.Details.Select(o =>
                    {
                        // Each row text has the form name(unit)[取:n，余:m]. For a dish A with unit
                        // B, fetched count n and remaining count m, it reads A(B)[取:n，余:m]. The
                        // parenthesised unit is left out when the unit is null or blank.
                        string info = o.WSFDishName;
                        if (!string.IsNullOrWhiteSpace(o.WSFUnitName))
                        {
                            info += "(" + o.WSFUnitName + ")";
                        }
                        // Both counts are formatted with the "g0" format string before they are
                        // placed in the brackets.
                        info += "[取:" + o.WSFFetchNum.ToString("g0") + "，余:" + o.WSFLeftNum.ToString("g0") + "]";
                        return info;
                }
                    )),
                    TakeNo = data.SerialNo,
                    
                });
            }
            // The refreshed detail is returned whatever printing produced, so the client sees the
            // remaining quantities after this fetch.
            return GetSaveWineDetail(query.StorageSaveId);
        }

        /// <summary>
        /// Pairs the fetch detail rows and the storage bill view for one save id into an anonymous
        /// object. Neither query result is checked for null before it is returned.
        /// </summary>
        public object GetSaveWineDetail(long StorageSaveId)
        {
            var detailList = WineStoreBiz.Instance.GetFetchDetailForSaveId(StorageSaveId);
            var save = WineStoreBiz.Instance.GetSaveViewById(StorageSaveId);
            return new { FetchWineList = detailList, StorageSave = save };
        }

        #endregion

        /// <summary>
        /// The numeric overload passes numIsCardId true and the string overload passes false. That
        /// flag is the only difference between the two calls made to the business layer.
        /// </summary>
        public MemberCardViewModel GetCardModel(int memberCode)
        {
            return GetCardModelHeper(memberCode.ToString(), true);
        }

        public MemberCardViewModel GetCardModel(string memberCode)
        {
            return GetCardModelHeper(memberCode, false);
        }

        /// <summary>
        /// Both GetCardModel overloads end here, and the call goes straight to MemberBiz.
        /// </summary>
        public MemberCardViewModel GetCardModelHeper(string memberCode, bool numIsCardId)
        {
            return MemberBiz.Instance.GetCardModel(memberCode, numIsCardId);
        }

        #region 锁台


        /// <summary>
        /// Throws a MessageException naming the lock holder's login and real name when TableBiz
        /// returns a lock record for the whole bill. Otherwise it returns false.
        /// </summary>
        private bool CheckTableLocked(long wholeBillId)
        {
            bool needUnlock = false;
            DiningTableOperateLockInfo existsLock = null;
            existsLock = TableBiz.Instance.CheckTableLocked(wholeBillId);
            if (existsLock != null)
            {
                throw new MessageException(string.Format("此单被{0}锁定，暂不能操作！", UserBiz.Instance.GetLoginNameAndRealNameByUserId(existsLock.LockUser)));
            }
            else
            {
                needUnlock = false;
            }

            return needUnlock;
        }

        #endregion


        #region 菜谱图片


        /// <summary>
        /// Replaces the shared _dishImage cache with a fresh load and returns that same list
        /// instance.
        /// </summary>
        public List<DishImageViewModel> UpdateDishImagesCache()
        {
            _dishImage = BasicDataBiz.Instance.GetDishImages();
            return _dishImage;
        }

        /// <summary>
        /// Returns the path of the requested size from the first cached image row for the dish. The
        /// cache is loaded on the first call. The result is an empty string when the cache is
        /// empty, when the dish has no row, or when type is none of Big, Mid or Small. Example: if
        /// dish 7 has two rows, the first row's path is returned.
        /// </summary>
        public string GetDishImagePath(int dishId, ImageType type)
        {
            if (_dishImage == null)
            {
                UpdateDishImagesCache();
            }

            var image = _dishImage;
            if (image.Count> 0)
            {
                // Where filters into a new list, so the shared cache itself stays unchanged.
                image = image.Where(d => d.DishId == dishId).ToList();
                if (image.Count <= 0)
                {
                    return string.Empty;
                }
                if (type == ImageType.Big)
                {
                    return image[0].BigImage;
                }
                else if (type == ImageType.Mid)
                {
                    return image[0].MidImage;
                }
                else if (type == ImageType.Small)
                {
                    return image[0].SmallImage;
                }
            }
            return string.Empty;
        }


        #endregion

        #region 账单
        /// <summary>
        /// Fetches one page of consumption bills for a keyword and business date, and turns each
        /// DataRow into an anonymous item. A null or empty table gives an empty list. The id,
        /// amount and date are converted with TryConvertUtil, while the serial number and table
        /// name use ToString.
        /// </summary>
        public object QueryConsumptionBill(QueryConsumptionBillQueryModel query)
        {
            var data = BusinessService.Instance.QueryConsumptionBill(query.Keyword, query.BusinessDate, query.PageIndex, query.PageSize);
            List<object> list = new List<object>();
            if (data != null && data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    list.Add(new
                    {
                        SerialNumber = dr["serial_number"].ToString(),
                        ConsumptionId = TryConvertUtil.ToLong(dr["consumption_id"]),
                        NeedPayAmount = TryConvertUtil.ToDecimal(dr["need_pay_amount"]),
                        BillDate = TryConvertUtil.ToDateTime(dr["bill_date"]),
                        TableName = dr["table_name"].ToString()
                    });
                }
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Loads the settlement for an order, rejects member card errors, applies ticket coupon
        /// payments that still have a zero amount, updates running timers and builds the device
        /// response. isSnackSettle selects the SnackDining mode. The two flags allowGetDish and
        /// allowGetPayment are passed on to CreateSettleResult.
        /// </summary>
        public object GetSettleInfo(long orderId, bool allowGetDish, bool isSnackSettle, bool allowGetPayment)
        {
            ConsumptionSettle settlement = null;
            if (!isSnackSettle)
            {
                // Every operand of this OR is the same flag, so the argument equals
                // LoadROMDataType.FromROM. The snack branch passes the same value together with
                // SettleMode.SnackDining.
                settlement = new ConsumptionSettle(orderId, LoadROMDataType.FromROM |
                                                          LoadROMDataType.FromROM | LoadROMDataType.FromROM
                                                          | LoadROMDataType.FromROM | LoadROMDataType.FromROM
                                                          | LoadROMDataType.FromROM);
            }
            else
            {
                settlement = new ConsumptionSettle(orderId, SettleMode.SnackDining, LoadROMDataType.FromROM);
            }
            if (settlement.HasMemberError)
            {
                // The throw leaves the loop on its first pass, so only the first member card error
                // is reported.
                foreach (int cardId in settlement.MemberCardError.Keys)
                {
                    throw new MessageException(settlement.MemberCardError[cardId] + "，无法结账。");
                }
            }
            // Selects the third-platform payment patterns whose ThirdPaymentType IsThirdCouponPay
            // accepts.
            var ticketPayments = settlement.UsedPaymentItems.FindAll(p => p.PatternType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(p.PatternInfo.ThirdPaymentType));
            foreach (var paymentItem in ticketPayments)
            {
                // A pattern is applied only when TicketPatternType is 1, its amount is zero and a
                // consumption payment with the same PaymentId exists. RefreshAllAmount then runs
                // after each one that is applied.
                if (paymentItem.TicketPatternType == 1)
                {
                    if (paymentItem.Amount == 0)
                    {
                        var consumptionPayment = settlement.ConsumptionPayments.FirstOrDefault(p => p.PaymentId == paymentItem.PaymentId);
                        if (consumptionPayment != null)
                        {
                            settlement.UseTicketPayment(paymentItem, consumptionPayment, false);
                            settlement.RefreshAllAmount();
                        }
                    }
                }
            }
            // A full Refresh runs only when UpdateEndTimerForNoStop returns true.
            if (settlement.UpdateEndTimerForNoStop())
            {
                settlement.Refresh();
            }
            return CreateSettleResult(allowGetDish, settlement, allowGetPayment);
        }

        #region 结算数据处理

        /// <summary>
        /// 创建结算信息
        /// </summary>
        private object CreateSettleResult(bool allowGetDish, ConsumptionSettle settle, bool allowGetPayment = true)
        {
            // The settlement's computed service fees, minimum charges, change and small amount are
            // copied into Consumption first. The amount rows in normal mode and
            // ConsumptionAmountInfo both read from that object.
            settle.Consumption.SourceServiceFee = settle.ServiceFee;
            settle.Consumption.ServiceFee = settle.LastServiceFee;
            settle.Consumption.MinimumCharge = settle.MinimumCharge;
            settle.Consumption.SourceFillMinimumCharge = settle.MinimumChargeOfFill;
            settle.Consumption.FillMinimumCharge = settle.LastMinimumChargeOfFill;
            settle.Consumption.ChangeMoney = settle.ChangeAmount;
            settle.Consumption.SmallAmount = settle.SmallAmount;
            var showConsumptonInfo = settle.Consumption;
            // In snack mode the amount rows come from GetConsumptionInfo instead of the fields
            // just copied. ConsumptionAmountInfo below still reads settle.Consumption in both
            // modes.
            if (settle.Mode == SettleMode.SnackDining)
            {
                showConsumptonInfo = settle.GetConsumptionInfo();
            }
            var amounts = new ConsumptionAmountShow(showConsumptonInfo).FindOrderAmountItems;
            var list = new List<object>();

            // Each amount row becomes a label and a value string. The value is
            // CommonUtil.ToFixedStr with 2 digits, followed by the row's AmountSuffix.
            for (var i = 0; i < amounts.Count; i++)
            {
                list.Add(new
                {
                    Name = amounts[i].LabelName,
                    Value = CommonUtil.ToFixedStr(amounts[i].Amount, 2) + amounts[i].AmountSuffix
                });
            }
            var listPayments = new List<object>();
            // When allowGetPayment is false, Payments is returned as an empty list.
            if (allowGetPayment)
            {
                var settlePayments = settle.PaymentItems;
                // Patterns that are already paid come first, in their original order, and unpaid
                // patterns are appended after them.
                var paymentList = settlePayments.FindAll(o => o.ExistsPaid);
                //调换顺序，微信第一
                var type = PadApiHelper.GetMPOSType(_request);

                // OrderByDescending on a bool puts true first, and LINQ ordering is stable. Among
                // unpaid patterns, third-platform type 2 therefore comes before type 1, and all
                // other patterns keep their original order. Android, MessageBox and unknown
                // devices use this same order. iOS puts bank card patterns with ThirdPaymentType 3
                // ahead of both.
                if (type == MPOSDeviceType.AndroidNormal)
                {
                    paymentList.AddRange(settlePayments.FindAll(o => !o.ExistsPaid).OrderByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 2))).ThenByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 1))));
                }
                else if (type == MPOSDeviceType.Ios)
                {
                    paymentList.AddRange(settlePayments.FindAll(o => !o.ExistsPaid).OrderByDescending(o => (o.PatternType == PaymentPatternType.BankCard) && (o.PaymentPattern.ThirdPaymentType == 3)).ThenByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 2))).ThenByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 1))));
                }
                else if (type == MPOSDeviceType.MessageBox)
                {
                    paymentList.AddRange(settlePayments.FindAll(o => !o.ExistsPaid).OrderByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 2))).ThenByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 1))));
                }
                else
                {
                    paymentList.AddRange(settlePayments.FindAll(o => !o.ExistsPaid).OrderByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 2))).ThenByDescending(o => ((o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType == 1))));
                }

                // For each pattern, only payment items whose runtime class matches the pattern's
                // type are kept, and items of any other class are skipped. Every kept item carries
                // the amount, creation time, face amount, remark and PaymentId as a string, plus
                // extra fields depending on its class.
                paymentList.ForEach(o =>
                {
                    var paymentitem = new List<object>();
                    o.Payments.ForEach(t =>
                    {
                        // Bank card patterns with a nonzero ThirdPaymentType keep
                        // OnlineBankPaymentItem entries. Those with type 0 keep
                        // BankCardPaymentItem entries.
                        if (o.PatternType == PaymentPatternType.BankCard)
                        {
                            if (o.PaymentPattern.ThirdPaymentType != 0)
                            {
                                if (t is OnlineBankPaymentItem)
                                {

                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                    });
                                }
                            }
                            else
                            {
                                if (t is BankCardPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                    });
                                }
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.Cash)
                        {
                            if (t is CashPaymentItem)
                            {
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString(),
                                });
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.Credit)
                        {
                            if (t is CreditPaymentItem)
                            {
                                // Credit items also carry the credit customer name and user name.
                                var credit = t as CreditPaymentItem;
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString(),
                                    CreditCustomerName = credit.CreditCustomerName,
                                    CreditUserName = credit.CreditUserName,
                                });
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.Free)
                        {
                            if (t is FreePaymentItem)
                            {
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString()
                                });
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.MemberCard)
                        {
                            if (t is MemberCardPaymentItem)
                            {
                                // Member card items also carry the member's name.
                                var member = t as MemberCardPaymentItem;
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString(),
                                    MemberName = member.MemberName,
                                });
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.Subscription)
                        {
                            if (t is SubscriptionPaymentItem)
                            {
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString()
                                });
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.ThirdPlatFormPay)
                        {
                            // Third-platform types are tested in this order: 2 for
                            // WxPayPaymentItem, 12 for UnionPayPaymentItem, 1 for
                            // AliPayPaymentItem, coupon types for GrouponPaymentItem, then 100 for
                            // ThirdCustomPaymentItem. A type that matches none of these adds no
                            // items. Each of these entries also carries IsFromOnline.
                            if (o.PaymentPattern.ThirdPaymentType == 2)
                            {
                                if (t is WxPayPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                        IsFromOnline = t.IsFromOnline,

                                    });
                                }
                            }
                            else if (o.PaymentPattern.ThirdPaymentType == 12)
                            {
                                if (t is UnionPayPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                        IsFromOnline = t.IsFromOnline,

                                    });
                                }
                            }
                            else if (o.PaymentPattern.ThirdPaymentType == 1)
                            {
                                if (t is AliPayPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                        IsFromOnline = t.IsFromOnline,

                                    });
                                }
                            }
                            else if (PaymentPatternBiz.Instance.IsThirdCouponPay(o.PaymentPattern.ThirdPaymentType))
                            {
                                // TicketPattern falls back to the text 手动验证 when the groupon item
                                // has no Ticket.
                                if (t is GrouponPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                        IsFromOnline = t.IsFromOnline,
                                        TicketPattern = (t as GrouponPaymentItem).Ticket != null ? (t as GrouponPaymentItem).Ticket.TicketTypeName : "手动验证"
                                    });
                                }
                            }
                            else if (o.PaymentPattern.ThirdPaymentType == 100)
                            {
                                // Custom third-platform items also carry their own
                                // FixedTicketNumber, separate from the pattern's
                                // FixedTicketNumber.
                                if (t is ThirdCustomPaymentItem)
                                {
                                    paymentitem.Add(new
                                    {
                                        Amount = t.Amount,
                                        CreatedOn = t.CreatedOn,
                                        FaceAmount = t.FaceAmount,
                                        Remark = t.Remark,
                                        PaymentId = t.PaymentId.ToString(),
                                        IsFromOnline = t.IsFromOnline,
                                        FixedTicketNumber = ((ThirdCustomPaymentItem)t).FixedTicketNumber
                                    });
                                }
                            }
                        }
                        else if (o.PatternType == PaymentPatternType.Voucher)
                        {
                            if (t is VoucherPaymentItem)
                            {
                                // TicketPattern is null when the voucher has no Ticket.
                                // VoucherPattern is the item's own TicketPattern value.
                                VoucherPaymentItem voucher = t as VoucherPaymentItem;
                                paymentitem.Add(new
                                {
                                    Amount = t.Amount,
                                    CreatedOn = t.CreatedOn,
                                    FaceAmount = t.FaceAmount,
                                    Remark = t.Remark,
                                    PaymentId = t.PaymentId.ToString(),
                                    TicketPattern = voucher.Ticket?.TicketTypeName,
                                    VoucherPattern = voucher.TicketPattern
                                });
                            }
                        }
                    });

                    // Every pattern is emitted, even when no items matched, in which case Payments
                    // is empty. Each entry holds a subset of the PaymentPattern fields, the real
                    // and received amounts, and the paid flag.
                    listPayments.Add(new
                    {
                        PaymentPattern = new
                        {
                            ThirdPaymentType = o.PaymentPattern.ThirdPaymentType,
                            Symbol = o.PaymentPattern.Symbol,
                            PaymentPatternType = o.PaymentPattern.PaymentPatternType,
                            PaymentPatternSerial = o.PaymentPattern.PaymentPatternSerial,
                            PaymentPatternName = o.PaymentPattern.PaymentPatternName,
                            PaymentPatternId = o.PaymentPattern.PaymentPatternId,
                            DenominationAmount = o.PaymentPattern.DenominationAmount,
                            RealAmount = o.PaymentPattern.RealAmount,
                            PaymentProperty = o.PaymentPattern.PaymentProperty,
                            IsFixedTicket = o.PaymentPattern.IsFixedTicket,
                            FixedTicketNumber = o.PaymentPattern.FixedTicketNumber,
                        },
                        RealPaymentAmount = o.RealPaymentAmount,
                        ReceivedAmount = o.ReceivedAmount,
                        ExistsPaid = o.ExistsPaid,
                        Payments = paymentitem

                    });

                });
            }
            var listOpenTableInfo = new List<object>();
            var orders = new List<object>();
            // One operator entry and one converted order are added per settlement order, in the
            // same sequence, so OperateInfos and Orders line up index by index.
            settle.Orders.ForEach(o =>
            {
                listOpenTableInfo.Add((new
                {
                    LoginName = UserBiz.Instance.GetLoginNameAndRealNameByUserId(o.Order.CreatedBy),
                    BusinessTimings = BusinessTimeSpanBiz.Instance.GetBusinessTimespanName(o.Order.BusinessTimespanId),
                    OrderId = o.Order.OrderId.ToString()
                }));
                // allowGetDish is passed to ConvertDiningOrder unchanged.
                orders.Add(ConvertDiningOrder(o, allowGetDish));
            });
            var configCollect = new SystemKeyValueCollect();
            // invoice_max_money is read from system configuration, with 0m given as the default
            // for the conversion.
            var invoiceMoney = TryConvertUtil.ToDecimal(configCollect["invoice_max_money"], 0m);
            var settleMaxInvoiceMoney = settle.GetMaxInvoiceMoney();
            bool isFreeTea = settle.IsFreeTea;
            bool isHasTea = settle.IsHasTea;
            decimal allowManualCutAmount = settle.AllowManualCutAmount;
            decimal totalPayableAmountNotForManualCutAmount = settle.TotalPayableAmountNotForManualCutAmount;
            decimal voucherAmount = settle.VoucherAmount;
            // The result of GetMaxInvoiceMoney is returned as AllowManualCutMoneyLimit. The
            // settlement's AllowManualCutAmount is returned as MobileOfBillAmountLimit.
            decimal settleMaxManualCutAmount = settleMaxInvoiceMoney;
            // Long ids such as ConsumptionId, OrderIdForPad and the operator order ids are sent as
            // strings. OrderIdForPad comes from the settlement's EnterOrder.
            return new
            {
                AmountInfo = list,
                TotalPayableAmount = settle.TotalPayableAmount,
                ReceivedAmount = settle.ReceivedAmount,
                TotalObligationAmount = settle.TotalObligationAmount,
                Orders = orders,
                OrderIdForPad = settle.EnterOrder.Order.OrderId.ToString(),
                MemberCardInfo = ConvertOutMemberCard(settle.MemberCardInfo),
                Payments = listPayments,
                ConsumptionAmountInfo = new
                {
                    ConsumptionId = settle.Consumption.ConsumptionId.ToString(),
                    ChangeMoney = settle.Consumption.ChangeMoney,
                    ConsumptionAmount = settle.Consumption.ConsumptionAmount,
                    ConsumptionStatus = settle.Consumption.ConsumptionStatus,
                    DiscountAmount = settle.Consumption.DiscountAmount,
                    DishOrgSaleAmount = settle.Consumption.DishOrgSaleAmount,
                    DishSaleAmount = settle.Consumption.DishSaleAmount,
                    FillMinimumCharge = settle.Consumption.FillMinimumCharge,
                    InvoiceMoney = settle.Consumption.InvoiceMoney,
                    IsFreeMinCharge = settle.Consumption.IsFreeMinCharge,
                    IsFreeServiceFee = settle.Consumption.IsFreeServiceFee,
                    IsHasFreeDish = settle.Consumption.IsHasFreeDish,
                    ManualCutMoney = settle.Consumption.ManualCutMoney,
                    MemberCardId = settle.Consumption.MemberCardId,
                    MemberId = settle.Consumption.MemberId,
                    MemberPreferentialAmount = settle.Consumption.MemberPreferentialAmount,
                    MinimumCharge = settle.Consumption.MinimumCharge,
                    NeedPayAmount = settle.Consumption.NeedPayAmount,
                    OrderNum = settle.Consumption.OrderNum,
                    OtherPreferentialAmount = settle.Consumption.OtherPreferentialAmount,
                    PreferentialAmount = settle.Consumption.PreferentialAmount,
                    PresentAmount = settle.Consumption.PresentAmount,
                    ServiceFee = settle.Consumption.ServiceFee,
                    SourceFillMinimumCharge = settle.Consumption.SourceFillMinimumCharge,
                    SourceServiceFee = settle.Consumption.SourceServiceFee,
                    SpecialPreferentialAmount = settle.Consumption.SpecialPreferentialAmount
                },
                OperateInfos = listOpenTableInfo,
                IsFreeTea = isFreeTea,
                IsHasTea = isHasTea,
                MobileOfBillAmountLimit = allowManualCutAmount,
                TotalPayableAmountNotForManualCutAmount = totalPayableAmountNotForManualCutAmount,
                VoucherAmount = voucherAmount,
                AllowManualCutMoneyLimit = settleMaxManualCutAmount,
                InvoiceMaxMoney = invoiceMoney,
                HasNeedConfirmWeighted = settle.HasNeedConfirmWeighted,
                ChangeAmount = settle.ChangeAmount,
                ExistsUndoneDish = settle.ExistsUndoneDish,
                Mode = settle.Mode,
            };
        }
        #endregion

    }
}
