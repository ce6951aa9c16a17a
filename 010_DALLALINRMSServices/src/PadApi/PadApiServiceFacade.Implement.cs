/*
 * Converts dining orders, dishes and member cards into flat anonymous objects for the pad API, and
 * builds checkout summaries and printable bill grids. Long ids are sent as strings, and staff and
 * time-span names are looked up along the way. ConvertDiningOrder loads the kitchen-display and
 * cross-dish records for an order once and hands both lists to ConvertOrderDishView for each dish.
 * That method calls GetKitchenRemarkDesc, GetOrderDishCrossOperateLog and GetDishTakeUpInfo to
 * derive the reminder text, stage log and wait-call state. GetConsumptionInfo, GetCashBill and
 * GetPrintOfReadyPayBill read settlement data, check roles where required, bump print counters and
 * pass each grid through ConvertToMPOSPrintFormat.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Builds the API view of one dining order. Dishes are modified in place when returned
        /// dishes are hidden, so the caller's dish objects change too. Dishes is null rather than
        /// empty when allowGetDish is false.
        /// </summary>
        private object ConvertDiningOrder(DiningOrder order, bool allowGetDish)
        {
            DiningOrder diningOrder = order;
            // Both record lists are fetched once per order here and then filtered per dish in the
            // helper methods, instead of being queried again for every dish.
            var kdsCrossOrderDishList = KdsCrossDishBiz.Instance.FindByOrderId(order.Order.OrderId);
            var crossOrderDishList = CrossDishBiz.Instance.FindByOrderId(order.Order.OrderId);
            if (new SystemKeyValueCollect().HideReturnOrderDish()) //如果已隐藏已退菜菜品
            {
                // Keeps only dishes that still have a positive real count and are not return
                // records themselves, which are the ones with a non-zero ReturnOrderDishId.
                diningOrder.Dishes = diningOrder.Dishes.FindAll(t => t.RealDishNum > 0m && t.ReturnOrderDishId == 0L);
                foreach (var item in diningOrder.Dishes)
                {
                    // A partly returned dish has its return folded into its quantity. For example,
                    // DishNum 5 with DishReturnCount 2 becomes DishNum 3, return count 0 and
                    // original 3. Its amounts are then recalculated from the new quantity.
                    if (item.DishReturnCount > 0m && item.RealDishNum > 0)
                    {
                        item.DishNum = item.DishNum - item.DishReturnCount;
                        item.DishReturnCount = 0m;
                        item.DishNumOriginal = item.DishNum;
                        OrderBiz.Instance.CalculateDishInfoAmount(item);
                    }
                }
            }
            // Table and Order are projected field by field. The waiter and business time-span
            // names fall back to an empty string when the lookup returns null.
            return new
            {
                Table = new 
                { 
                    DiningTableId = diningOrder.Table.DiningTableId, 
                    DiningRemark = diningOrder.Table.DiningRemark, 
                    DiningTableTypeId = diningOrder.Table.DiningTableTypeId, 
                    DiningTableTypeName = diningOrder.Table.DiningTableTypeName, 
                    FloorSettingId = diningOrder.Table.FloorSettingId, 
                    GroupSerial = diningOrder.Table.GroupSerial, 
                    OrderId = diningOrder.Table.OrderId.ToString(), 
                    OrderSerialNumer = diningOrder.Table.OrderSerialNumer, 
                    PeopleNum = diningOrder.Table.PeopleNum, 
                    TableName = diningOrder.Table.TableName, 
                    TablePeopleNum = diningOrder.Table.TablePeopleNum, 
                    TableSerial = diningOrder.Table.TableSerial 
                }, 
                BookAmount = diningOrder.BookAmount, 
                DishCount = diningOrder.DishCount, 
                Order = new 
                { 
                    BeginTime = diningOrder.Order.BeginTime, 
                    BeginTimeDisplay = diningOrder.Order.BeginTime.GetTimeSpanDisplay(), 
                    BusinessTimespanId = diningOrder.Order.BusinessTimespanId, 
                    BusinessTimespanName = BusinessTimeSpanBiz.Instance.FindBusinessTimespanById(diningOrder.Order.BusinessTimespanId)?.Name ?? "", 
                    ConsumptionId = diningOrder.Order.ConsumptionId.ToString(), 
                    DiningRemark = diningOrder.Order.DiningRemark, 
                    DiningTableId = diningOrder.Order.DiningTableId, 
                    GroupSerial = diningOrder.Order.GroupSerial, 
                    IsMain = diningOrder.Order.IsMain, 
                    MemberCardId = diningOrder.Order.MemberCardId, 
                    MemberId = diningOrder.Order.MemberId, 
                    NeedPayAmount = diningOrder.Order.NeedPayAmount, 
                    OrderId = diningOrder.Order.OrderId.ToString(), 
                    OrderProperty = diningOrder.Order.OrderProperty, 
                    OrderStatus = diningOrder.Order.OrderStatus, 
                    SnackType = diningOrder.Order.SnackType, 
                    TableCardNo = diningOrder.Order.TableCardNo, 
                    VirtualTableSerial = diningOrder.Order.VirtualTableSerial, 
                    Waiter = diningOrder.Order.Waiter, 
                    WaiterName = StaffBiz.Instance.GetStaffById(diningOrder.Order.Waiter)?.StaffName ?? "", 
                    WholeBillId = diningOrder.Order.WholeBillId.ToString() 
                }, 
                Dishes = allowGetDish ? diningOrder.Dishes.Select(t => ConvertOrderDishView(t, kdsCrossOrderDishList, crossOrderDishList)).ToList() : null //新增交叉作业数据返回
            };
        }
        /// <summary>
        /// Flattens one dish for the API. IsCancel is derived from the dish status, and the request
        /// list is reduced to its id, name, counts and price. The cross-operation log and take-up
        /// info come from the two record lists that ConvertDiningOrder fetched for the whole order.
        /// </summary>
        private object ConvertOrderDishView(OrderDishViewModel dish, List<KdsCrossOrderDishInfo> kdsCrossOrderDishList, List<CrossOrderDishInfo> crossOrderDishList)
        {
            return new
            {
                ActualCookingPrice = dish.ActualCookingPrice,
                BelongOrderDishId = dish.BelongOrderDishId.ToString(),
                DiningOrderId = dish.DiningOrderId.ToString(),
                Discount = dish.Discount,
                DishId = dish.DishId,
                DishName = dish.DishName,
                DishNum = dish.DishNum,
                DishPortionsId = dish.DishPortionsId,
                DishPortionsName = dish.DishPortions,
                DishPrice = dish.DishPrice,
                DishProperty = dish.DishProperty,
                DishRequestList = dish.DishRequestList.Select(o => new { RequestId = o.RequestId, RequestName = o.RequestName, RequestNum = o.RequestNum, RequestPrice = o.RequestPrice, ReturnRequestNum = o.ReturnRequestNum }).ToList(),
                DishSaleAmount = dish.DishSaleAmount,
                IsFreeDish = dish.IsFreeDish,
                IsMainPackage = dish.IsMainPackage,
                IsMultiDishChild = dish.IsMultiDishChild,
                IsMultiMain = dish.IsMultiMain,
                IsPackageDishChild = dish.IsPackageDishChild,
                IsSpecialOfferDish = dish.IsSpecialOfferDish,
                PackageDishId = dish.PackageDishId,
                ReplacePackageDishId = dish.ReplacePackageDishId,
                IsTemporary = dish.IsTemporary,
                IsCancel = dish.OrderDishStatus == (int)DiningOrderStatus.Canceled,
                KitchenRemark = dish.KitchenRemark,
                KitchenRemarkDesc = GetKitchenRemarkDesc(dish.KitchenRemark, dish),//催菜状态
                MemberDiscount = dish.MemberDiscount,
                NormalDiscount = dish.NormalDiscount,
                OrderDishId = dish.OrderDishId.ToString(),
                RealDishNum = dish.RealDishNum,
                ReturnOrderDishId = dish.ReturnOrderDishId,
                OrderDate = dish.OrderDate,
                CreatedByName = TryConvertUtil.ToString(StaffBiz.Instance.GetStaffById(dish.CreatedBy)?.StaffName), //点菜服务员名称
                CrossCurrentScene = dish.CrossCurrentScene,
                OrderDishCrossOperateLog = GetOrderDishCrossOperateLog(kdsCrossOrderDishList, dish),
                DishTakeUpInfo = GetDishTakeUpInfo(kdsCrossOrderDishList, crossOrderDishList, dish)
            };
        }
        /// <summary>
        /// 获取订单交叉作业操作日志
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        private object GetOrderDishCrossOperateLog(List<KdsCrossOrderDishInfo> allCrossOrderDishList, OrderDishViewModel dish)
        {
            // With the kitchen display disabled there is no stage log, so null is returned before
            // the staff list is loaded.
            if (!KdsCrossDishBiz.EnabledKds)
            {
                return null;
            }
            // The whole staff list is loaded on each call and used to resolve the three stage
            // users by id.
            List<StaffInfo> allStaffList = StaffBiz.Instance.FindStaffList();
            if (allCrossOrderDishList == null || dish == null)
            {
                return null;
            }

            // One dish can have several kitchen-display records. Each stage below therefore takes
            // the Max over all of them, so the latest end time and the largest id are used.
            var currentOrderDishInfo = allCrossOrderDishList?.FindAll(x => x.OrderDishId == dish.OrderDishId);
            if (currentOrderDishInfo == null || currentOrderDishInfo.Count <= 0)
            {
                return null;
            }

            #region  准备

            // The salesman id is preferred, and the operator id is used only when the largest
            // salesman id is zero or negative. For example, salesman ids 0 and 0 with operator id
            // 12 give 12.
            var prepareEndTime = currentOrderDishInfo.Max(x => x.PrepareEndTime);
            var prepareUserId = currentOrderDishInfo.Max(z => z.PrepareEndSalesmanId);
            if (prepareUserId <= 0) prepareUserId = currentOrderDishInfo.Max(z => z.PrepareEndOperatorId);
            var prepareStaff = allStaffList.Find(x => x.StaffId == prepareUserId);

            // The flag is set whenever the chosen id resolves to a staff record with a positive
            // id. It becomes the 1 or 0 in the second tuple item.
            bool prepareIsSalesman = false;
            if (prepareStaff != null && prepareStaff.StaffId > 0)
            {
                prepareIsSalesman = true;
            }

            #endregion

            #region  制作

            // The making stage uses the same rule as preparation: latest end time, with the
            // salesman id falling back to the operator id.
            var makedEndTime = currentOrderDishInfo.Max(x => x.MakedEndTime);
            var makedUserId = currentOrderDishInfo.Max(z => z.MakedEndSalesmanId);
            if (makedUserId <= 0) makedUserId = currentOrderDishInfo.Max(z => z.MakedEndOperatorId);
            var makedStaff = allStaffList.Find(x => x.StaffId == makedUserId);

            bool makedIsSalesman = false;
            if (makedStaff != null && makedStaff.StaffId > 0)
            {
                makedIsSalesman = true;
            }

            #endregion

            #region  服务

            // The service stage uses the same rule, and its entry appears in every flow type
            // except PrepareMaked.
            var serviceEndTime = currentOrderDishInfo.Max(x => x.ServiceEndTime);
            var completedUserId = currentOrderDishInfo.Max(z => z.ServiceEndSalesmanId);
            if (completedUserId <= 0) completedUserId = currentOrderDishInfo.Max(z => z.ServiceEndOperatorId);
            var serviceStaff = allStaffList.Find(x => x.StaffId == completedUserId);

            bool serviceIsSalesman = false;
            if (serviceStaff != null && serviceStaff.StaffId > 0)
            {
                serviceIsSalesman = true;
            }

            #endregion

            // Each tuple holds a stage code (1 for prepare, 2 for make, 4 for service), the 0/1
            // staff flag, the staff name (null when no staff matched) and the end time as HH:mm.
            List<Tuple<int, int, string, string>> orderCrossOperateLog = new List<Tuple<int, int, string, string>>();
            // The dish's flow mode decides which stages are listed and in what order. NoFlow lists
            // only service, PrepareMaked lists prepare then make, and PrepareMakedCompleted lists
            // all three. An unknown mode adds nothing.
            switch (dish.CrossMode)
            {
                case (int)DALLALIN.RMS.DTO.CrossDishFlowType.NoFlow:
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(4, serviceIsSalesman ? 1 : 0, serviceStaff?.StaffName, serviceEndTime.ToString("HH:mm")));
                    break;
                case (int)DALLALIN.RMS.DTO.CrossDishFlowType.PrepareCompleted:
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(1, prepareIsSalesman ? 1 : 0, prepareStaff?.StaffName, prepareEndTime.ToString("HH:mm")));
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(4, serviceIsSalesman ? 1 : 0, serviceStaff?.StaffName, serviceEndTime.ToString("HH:mm")));
                    break;
                case (int)DALLALIN.RMS.DTO.CrossDishFlowType.PrepareMaked:
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(1, prepareIsSalesman ? 1 : 0, prepareStaff?.StaffName, prepareEndTime.ToString("HH:mm")));
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(2, makedIsSalesman ? 1 : 0, makedStaff?.StaffName, makedEndTime.ToString("HH:mm")));
                    break;
                case (int)DALLALIN.RMS.DTO.CrossDishFlowType.MakedCompleted:
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(2, makedIsSalesman ? 1 : 0, makedStaff?.StaffName, makedEndTime.ToString("HH:mm")));
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(4, serviceIsSalesman ? 1 : 0, serviceStaff?.StaffName, serviceEndTime.ToString("HH:mm")));
                    break;
                case (int)DALLALIN.RMS.DTO.CrossDishFlowType.PrepareMakedCompleted:
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(1, prepareIsSalesman ? 1 : 0, prepareStaff?.StaffName, prepareEndTime.ToString("HH:mm")));
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(2, makedIsSalesman ? 1 : 0, makedStaff?.StaffName, makedEndTime.ToString("HH:mm")));
                    orderCrossOperateLog.Add(new Tuple<int, int, string, string>(4, serviceIsSalesman ? 1 : 0, serviceStaff?.StaffName, serviceEndTime.ToString("HH:mm")));
                    break;
                default:
                    break;
            }
            // The tuples are projected to anonymous objects whose members keep the names Item1 to
            // Item4. An empty log yields null.
            if (orderCrossOperateLog != null && orderCrossOperateLog.Count > 0)
            {
                return orderCrossOperateLog.Select(x => new { x.Item1, x.Item2, x.Item3, x.Item4 }).ToList();
            }
            return null;
        }

        /// <summary>
        /// Both lists must be non-null, because FirstOrDefault is called on them directly. A
        /// kitchen-display record in wait-call state takes precedence and supplies TakeupDishTime.
        /// Otherwise a cross-dish record in that state supplies CrossBeginTime. When neither
        /// exists, IsWaitCall is false and CrossBeginTime is null.
        /// </summary>
        private object GetDishTakeUpInfo(List<KdsCrossOrderDishInfo> kdsCrossOrderDishList, List<CrossOrderDishInfo> crossOrderDishList, OrderDishViewModel dish)
        {
            var dishes = kdsCrossOrderDishList.FirstOrDefault(m => m.OrderDishId == dish.OrderDishId && m.IsWaitCall == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishWaitCallStatus.WaitCall);
            if (dishes != null)
            {
                return new { IsWaitCall = true, CrossBeginTime = dishes.TakeupDishTime };
            }
            var dishesCross = crossOrderDishList.FirstOrDefault(m => m.OrderDishId == dish.OrderDishId && m.IsWaitCall == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishWaitCallStatus.WaitCall);
            return new { IsWaitCall = dishesCross != null, CrossBeginTime = dishesCross?.CrossBeginTime };
        }

        /// <summary>
        /// 获取催菜状态
        /// </summary>
        /// <param name="kitchenType"></param>
        /// <returns></returns>
        private string GetKitchenRemarkDesc(int kitchenType, OrderDishViewModel dish)
        {
            // kitchenType is treated as bit flags, and every set flag adds one label in a fixed
            // order. For example, QuickDish plus UrgentQuickDish gives the timed reminder label
            // followed by the urgent label. No set bits give an empty string.
            List<string> kitchenDescriptions = new List<string>();
            if ((kitchenType & (int)KitchenRemarkType.WaitTake) == (int)KitchenRemarkType.WaitTake)
            {
                // The configured wait-take description is cut to its first two characters when
                // longer, so a one- or two-character text is used as is.
                kitchenDescriptions.Add(ROMConfig.TakeCalledDescption.Length > 2 ? ROMConfig.TakeCalledDescption.Substring(0, 2) : ROMConfig.TakeCalledDescption);
            }
            if ((kitchenType & (int)KitchenRemarkType.QuickDish) == (int)KitchenRemarkType.QuickDish)
            {
                // The reminder label carries the dish's reminder time as HH:mm:ss in parentheses.
                kitchenDescriptions.Add($"催单{"(" + dish.DishReminderDate.ToString("HH:mm:ss") + ")"}");
            }
            if ((kitchenType & (int)KitchenRemarkType.UrgentQuickDish) == (int)KitchenRemarkType.UrgentQuickDish)
            {
                kitchenDescriptions.Add("加急催单");
            }
            if ((kitchenType & (int)KitchenRemarkType.Called) == (int)KitchenRemarkType.Called)
            {
                // The called description is shortened in the same way as the wait-take one.
                kitchenDescriptions.Add(ROMConfig.WaitCallUpDescption.Length > 2 ? ROMConfig.WaitCallUpDescption.Substring(0, 2) : ROMConfig.WaitCallUpDescption);
            }
            // Labels are joined with the Chinese enumeration comma.
            return string.Join("、", kitchenDescriptions);

        }
        /// <summary>
        /// A null card gives null. Otherwise the card fields are copied, and the cast to int drops
        /// any fractional part of Score.
        /// </summary>
        private object ConvertOutMemberCard(MemberCardViewModel card)
        {
            return card == null ? null : new
            {
                CardNumber = card.CardNumber,
                CouponType = card.CouponType,
                MemberName = card.MemberName,
                MemberNumber = card.MemberNumber,
                CardLevelId = card.CardLevelId,
                MemberTypeId = card.MemberTypeId,
                MemberTypeName = card.MemberTypeName,
                CouponName = card.CouponName,
                ActualMoney = card.ActualMoney,
                AllowScore = card.AllowScore,
                Mobile = card.Mobile,
                EncryptMobile = card.EncryptMobile,
                EncryptSalt = card.EncryptSalt,
                RealMobile = card.RealMobile,
                MemberCardNo = card.MemberCardNo,
                MemberLevelName = card.LevelName,
                MemberCardId = card.MemberCardId,
                Score = (int)card.Score,
                IsStored = card.IsStored,
                CardPassword = card.CardPassword,
                MemberId = card.MemberId,
                AllowConversion = card.AllowConversion, //是否允许积分兑换
                OnlyStorePayForCoupon = card.OnlyStorePayForCoupon, //券是否限制门店用券
                ConsumeSmsValid = card.ConsumeSmsValid //核销确认验证码
            };
        }

        #region 得到订单结账信息

        /// <summary>
        /// 根据ConsumptionId得到订单结账信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object GetConsumptionInfo(ConsumptionIdQueryModel query)
        {
            // Loads the settlement for the consumption. Its amount items, payments, orders and
            // member trades feed the response below.
            var settle = ConsumptionBiz.Instance.GetConsumptionSourceByConsumptionId(query.ConsumptionId);

            // Each amount item is formatted with ToFixedStr(2) and then followed by its
            // AmountSuffix.
            var consumptionInfo = new ConsumptionAmountShow(settle.ConsumptionInfo).FindOrderAmountItems;
            List<object> listAmount = new List<object>();
            for (int i = 0; i < consumptionInfo.Count; i++)
            {
                listAmount.Add(
                    new
                    {
                        LabelName = consumptionInfo[i].LabelName,
                        Amount = consumptionInfo[i].Amount.ToFixedStr(2) + consumptionInfo[i].AmountSuffix
                    });
            }
            List<object> listPayments = new List<object>();
            settle.Payments.ForEach(o =>
            {
                // An unknown payment type gives an empty pattern name. The listed amount is what
                // was actually paid.
                var pattern = PaymentPatternBiz.Instance.GetById(o.PaymentTypeId);
                listPayments.Add(new
                {
                    PaymentPatternName = pattern != null ? pattern.PaymentPatternName : "",
                    PaymentMoney = o.ActuallyPayMoney
                });
            });
            List<object> listOpenTableInfo = new List<object>();
            // One entry per order in the settlement, with the creator's login name, the business
            // time-span name and the order id.
            settle.Orders.ForEach((o) => listOpenTableInfo.Add(new
            {
                LoginName = UserBiz.Instance.GetLoginNameAndRealNameByUserId(o.Order.CreatedBy),
                BusinessTimespanName = BusinessTimeSpanBiz.Instance.GetBusinessTimespanName(o.Order.BusinessTimespanId),
                OrderId = o.Order.OrderId
            }));
            string memberName = string.Empty;
            // The member name is filled only when the main order has a card and a trade record
            // with that card id exists. Otherwise it stays empty.
            if (settle.MainOrder.Order.MemberCardId > 0)
            {
                ConsumptionMemberTradeInfo memberInfo = settle.ListMemberTrade.Find(o => o.MemberCardId == settle.MainOrder.Order.MemberCardId);
                if (memberInfo != null)
                {
                    memberName = memberInfo.MemberName;
                }
            }
            // TotalOrderAmount and ActuallyAmount both carry the settlement's NeedPayAmount, and
            // ComboNumber is always 0.
            return new
            {
                AmountList = listAmount,
                TotalOrderAmount = settle.ConsumptionInfo.NeedPayAmount,
                ActuallyAmount = settle.ConsumptionInfo.NeedPayAmount,
                ComboNumber = 0,
                Orders = settle.Orders,
                Order = settle.MainOrder,
                PaymentList = listPayments,
                Consumption = settle.ConsumptionInfo,
                TableOpenBy = listOpenTableInfo,
                MemberName = memberName
            };
        }

        #endregion

        /// <summary>
        /// Builds a cash bill as print rows. Unknown orders and non-positive format ids give an
        /// empty list. Only the non-AXT path increments the cashier print count.
        /// </summary>
        public List<ApiPrintGridViewModel> GetCashBill(long orderId, long cashBillFormatId, bool rePrint = false)
        {
            // Only a reprint requires the cash-print permission.
            if (rePrint)
            {
                CheckRole(Operation.MposCashPrint, "");
            }

            // A format id of zero or less returns before the order is loaded.
            if (cashBillFormatId <= 0)
            {
                return new List<ApiPrintGridViewModel>();
            }

            var order = OrderBiz.Instance.GetOrderIncludeHistory(orderId);

            // AXT orders take a separate path that builds the source through ConsumptionSettle,
            // without the print-count increment and outside the try block.
            if (order != null && order.OrderProperty == (int)OrderPropertyType.AXT)
            {
                List<CashDataSource> source_axt = ConsumptionSettle.GetPrintSourceOfCashier(orderId, true, cashBillFormatId);
                PGrid grid_axt = PrtEngine.Instance.GetCashBill(source_axt, cashBillFormatId);
                return ConvertToMPOSPrintFormat(grid_axt);
            }

            if (order == null)
            {
                return new List<ApiPrintGridViewModel>();
            }

            // The count is increased before the data source is built. It therefore stays increased
            // even when no grid is produced.
            ConsumptionBiz.Instance.IncreasePrintTimesOfCashierByOrderId(orderId);
            var source = PrintService.Instance.GetSnackCashDataSource(order.ConsumptionId, order.BusinessDate, string.Empty, cashBillFormatId);

            // Exceptions from building or converting the grid are swallowed, and the method falls
            // through to the empty list. The data-source call above is outside this block.
            try
            {
                if (source != null && source.Count > 0)
                {
                    PGrid grid = PrtEngine.Instance.GetCashBill(source, cashBillFormatId);
                    return ConvertToMPOSPrintFormat(grid);
                }
            }
            catch (Exception)
            {
            }
            return new List<ApiPrintGridViewModel>();
        }

        /// <summary>
        /// Builds pre-settlement bill grids, one inner list per grid. The permission check always
        /// runs first, and a settlement is built from the order id when the caller passes none.
        /// </summary>
        public List<List<ApiPrintGridViewModel>> GetPrintOfReadyPayBill(long orderId, long billFormatId, MergeTablePrtType mergeTableType, bool isPrePrint, ConsumptionSettle settle = null)
        {
            CheckRole(Operation.MPosReadyCheck, "");
            if (settle == null)
            {
                settle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            }
            // Settled orders are rejected with a message that already settled orders cannot be
            // pre-settled.
            if (settle.MainOrder.Order.OrderStatus == (int)DiningOrderStatus.Over)
            {
                throw new MessageException("已经结账的订单不能预结");
            }
            PayQrCodeResult wxQrCode = null;
            //如果是预结就不予获取微信付款二维码
            if (!isPrePrint)
            {
                // The payment QR code is requested for the whole settlement and format. It is
                // passed to the printer and is null in the pre-print case.
                wxQrCode = ROMWeiXinService.Instance.PostWXPaymentData(settle, billFormatId);
            }

            // The print count is increased for every order in the settlement, not just the entered
            // one.
            var idList = settle.Orders.Select(o => o.Order.OrderId).ToList();
            OrderBiz.Instance.IncreaseOrderPrintTimes(idList);
            // The print type is derived from the settlement, so more than one order means a
            // merged-table print.
            var prtType = MergeTablePrtType.PrtSingleTable;
            if (settle.Orders.Count > 1)
            {
                prtType = MergeTablePrtType.PrtMergeTable;
            }

            // Pre-print output gets a suffix meaning pre-printed, and the table name comes from
            // the order the settlement was entered from.
            List<PGrid> list = Printer.PrintOfReadyPay(orderId, prtType, (isPrePrint ? "(预打)" : string.Empty), settle.EnterOrder.Table.TableName, wxQrCode, true, billFormatId);
            var result = new List<List<ApiPrintGridViewModel>>();
            // Each grid is converted separately, and a null grid list yields an empty result.
            if (list != null)
            {
                list.ForEach(o => result.Add(ConvertToMPOSPrintFormat(o)));
            }
            return result;
        }
    }
}
