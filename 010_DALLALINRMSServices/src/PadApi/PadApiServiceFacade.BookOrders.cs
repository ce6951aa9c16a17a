/*
 * Handles reservation and dine-in table requests from the pad and MPOS API. Each request model is
 * checked first, and the work is then passed to Reservation, ConsumptionOrder and the business,
 * print and message singletons. Most reservation methods rebuild a Reservation from its booking id
 * and call one operation on it. SaveTableBookByOrder builds a complete booking in memory and
 * stores it with a single Save call. The MPOS table methods run the same people-count,
 * business-timespan and waiter checks before opening or changing a table. The print and take-up
 * methods return converted grid data for the device to draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.ServiceModel.Dispatcher;
using System.Web;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Services.Book;
using DALLALIN.RMS.Services.PadApi;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Checks the request in a fixed order: mobile, name, sex, arrival time, then people count.
        /// It then fills a new in-memory Reservation and stores it with one Save call. Every failed
        /// check throws before Save is reached. A positive id from Save starts booking-table tasks
        /// on the two services at the end.
        /// </summary>
        public void SaveTableBookByOrder(DALLALIN.RMS.DTO.API.BookOrderQueryModel query)
        {
            if (string.IsNullOrWhiteSpace(query.Mobile))
            {
                throw new MessageException("电话号码不能为空！");
            }
            // A blank or whitespace-only number has already failed above, so in practice this
            // check adds two limits: digits only and at most 11 characters. For example, a
            // 12-digit number is rejected here.
            if (!DALLALIN.RMS.Infrastructure.CommonUtil.IsNumber(query.Mobile) || query.Mobile.Length < 1 || query.Mobile.Length > 11)
            {
                throw new MessageException("电话号码必需是1~11位的数字！");
            }
            if (string.IsNullOrWhiteSpace(query.RealName))
            {
                throw new MessageException("客户姓名不能为空！");
            }
            // A sex of 0 means nothing was chosen. Any other value is accepted as it is.
            if (query.Sex == 0)
            {
                throw new MessageException("请选择性别！");
            }
            // DateTime.MinValue is the default value of an unset DateTime, so this catches a
            // request that left out the arrival time.
            if (query.ExpectedArrivalTime == DateTime.MinValue)
            {
                throw new BusinessException("预抵时间不能为空！");
            }

            // An arrival time equal to the current time fails as well, so the booking must be
            // strictly in the future.
            if (query.ExpectedArrivalTime <= RMSDateTime.Now)
            {
                throw new BusinessException("预抵时间必须大于系统当前时间！");
            }

            decimal peopleNum = query.PeopleNum;
            // The people count is checked as text. The pattern accepts only 1 to 9 digits, so a
            // string form with a sign or a decimal point fails: "12" passes, "-3" fails. Nine
            // digits also keeps the value within int range for the conversions below.
            string pattern = "^\\d{1,9}$";
            string input = peopleNum.ToString();
            if (!RegexUtil.IsMatch(ref input, pattern))
            {
                throw new MessageException("请输入正确的顾客人数！");
            }

            // "0" matches the pattern, so zero is caught here instead. The fallback value 0 also
            // catches a string that will not convert.
            if (TryConvertUtil.ToInt(input, 0) == 0)
            {
                throw new MessageException("顾客人数必须大于0！");
            }

            Reservation reservation = new Reservation();
            // A null or empty TableIds leaves the booking with no tables. Each id is looked up
            // before its row is added, so a single unknown id aborts the whole request before
            // Save.
            if (query.TableIds != null && query.TableIds.Count > 0)
            {
                foreach (int tableId in query.TableIds)
                {
                    DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(tableId);
                    if (diningTable == null)
                    {
                        throw new MessageException("餐台不存在");
                    }
                    // BookTableId 0 marks a new booking-table row. The creator fields come from
                    // the current staff member and the shop organisation, and the status is set to
                    // 1.
                    reservation.EditTables.Add(new OlBookTableInfo
                    {
                        BookTableId = 0,
                        CreatedBy = (int)ServiceContext.Current.User.StaffId,
                        CreatedOn = RMSDateTime.Now,
                        CreatedOrg = DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopOrg,
                        DiningTableId = tableId,
                        OlOrderId = query.BookOrderId,
                        StatusCode = 1
                    });
                }
            }

            StaffInfo staffInfo = new StaffInfo();
            staffInfo.StaffId = 0;
            if (query.WaiterId > 0)
            {
                StaffInfo staffById = StaffBiz.Instance.GetStaffById(query.WaiterId);
                if (staffById == null)
                {
                    staffInfo.StaffId = 0;
                }
            }
            // Mobile and name are trimmed. A blank remark is stored as an empty string rather than
            // null.
            reservation.Order.Mobile = query.Mobile.Trim();
            reservation.Order.UserRemark = string.IsNullOrWhiteSpace(query.Remark) ? "" : query.Remark.Trim();
            reservation.Order.UserId = query.UserId;
            reservation.Order.UserType = query.UserType;
            reservation.Order.RealName = query.RealName.Trim();
            reservation.Order.Sex = query.Sex;
            reservation.Order.OlOrderId = query.BookOrderId;
            // PeopleNum has already passed the 1-to-9-digit check, so this conversion works on a
            // value known to be positive.
            reservation.Order.PeopleNum = TryConvertUtil.ToInt(query.PeopleNum);
            reservation.BookInfo.ExpectedArrivalTime = TryConvertUtil.ToDateTime(query.ExpectedArrivalTime, DateTime.MinValue);

            // Hold time is the arrival time plus the requested minutes: an arrival of 18:00 with
            // 30 minutes gives 18:30. A value of zero or less uses the number of minutes from
            // Reservation.GetDefaultTimeout() instead.
            if (query.ExpectedReserveMinute > 0)
            {
                reservation.BookInfo.HoldTime = reservation.BookInfo.ExpectedArrivalTime.AddMinutes(query.ExpectedReserveMinute);
            }
            else
            {
                reservation.BookInfo.HoldTime = reservation.BookInfo.ExpectedArrivalTime.AddMinutes(Reservation.GetDefaultTimeout());
            }
            // The timespan id becomes 0 when the new Reservation has no selected business
            // timespan.
            reservation.BookInfo.BusinessTimespanId = ((reservation.SelectedBusinessTimespan == null) ? 0 : reservation.SelectedBusinessTimespan.BusinessTimespanId);
            reservation.BookAmountInfo.PaymentPatternId = query.PaymentPatternId;
            // The payment pattern is loaded only for a positive id. Otherwise BookAmountPayment
            // keeps whatever value the Reservation already held.
            if (reservation.BookAmountInfo != null && reservation.BookAmountInfo.PaymentPatternId > 0)
            {
                reservation.BookAmountPayment = PaymentPatternBiz.Instance.GetById(reservation.BookAmountInfo.PaymentPatternId);
            }
            reservation.BookInfo.Deposit = query.Deposit;
            reservation.BookInfo.SalesmanId = query.WaiterId;
            // A null dish list is replaced with an empty list, so Save always receives a list.
            reservation.Dishes = ((query.OrderDishList == null) ? new List<OrderDishViewModel>() : query.OrderDishList);
            // Save's return value is used as the new booking id. The follow-up tasks are created
            // only when it is greater than zero.
            int num = reservation.Save();
            if (num > 0)
            {
                YidingService.Instance.CreatedBookTableTask(num);
                YmsService.Instance.CreatedBookTableTask(num);
            }
        }

        /// <summary>
        /// Rebuilds the booking from its id and cancels it with the given reason. Any check on the
        /// reason is left to Reservation.Cancel.
        /// </summary>
        public void CancelBookOrder(DALLALIN.RMS.DTO.API.CancelBookOrderQueryModel query)
        {
            Reservation reservation = new Reservation(query.BookOrderId);
            reservation.Cancel(query.ReasonId);
        }

        /// <summary>
        /// A payment pattern must be given and the refund must be above zero, so 0 or -5 is
        /// rejected. Both checks run before the booking is loaded.
        /// </summary>
        public void RefundBookAmount(DALLALIN.RMS.DTO.API.RefundBookAmountQueryModel query)
        {
            if (query.PaymentPatternId == 0)
            {
                throw new MessageException("选择的支付方式不能为空！");
            }

            decimal returnMoney = query.ReturnMoney;
            if (returnMoney <= 0m)
            {
                throw new MessageException("退订金金额必须大于0！");
            }

            Reservation reservation = new Reservation(query.BookOrderId);
            reservation.RefundAmount(query.PaymentPatternId, returnMoney);
        }

        /// <summary>
        /// Rebuilds the booking from its id and confirms it.
        /// </summary>
        public void ConfirmBookOrder(DALLALIN.RMS.DTO.API.FindBookOrderQueryModel query)
        {
            Reservation reservation = new Reservation(query.BookOrderId);
            reservation.Confirm();
        }

        /// <summary>
        /// Turns the booking into dining orders covering every booked table, passing false as the
        /// second argument. The dish list is built from the order flagged IsMain == 1, or from the
        /// first order when none is flagged. Both lists are returned together.
        /// </summary>
        public object BookTableSeat(DALLALIN.RMS.DTO.API.FindBookOrderQueryModel query)
        {
            Reservation reservation = new Reservation(query.BookOrderId);
            List<DiningOrderInfo> bookOrder = reservation.BookToOrder(reservation.Tables.Select((OlBookTableInfo z) => z.DiningTableId).ToList(), false);
            List<OrderDishViewModel> bookOrderDishList = reservation.ConvertToOrderDishViews(bookOrder.FirstOrDefault((DiningOrderInfo t) => t.IsMain == 1) ?? bookOrder[0]);

            return new
            {
                OrderList = bookOrder,
                OrderDishList = bookOrderDishList
            };
        }

        /// <summary>
        /// A StaffId of 0 is rejected. The salesman change goes through ROMReservationProxy first,
        /// and the booking data it returns is then saved through ReservationBiz, so the local
        /// record follows the proxy's answer.
        /// </summary>
        public void EditBookOrderSalesman(DALLALIN.RMS.DTO.API.EditBookOrderSalesmanQueryModel query)
        {
            if (query.StaffId == 0)
            {
                throw new MessageException("请选择业务员！");
            }

            ResponseBookOrderData modifyData = ROMReservationProxy.Instance.ChangeSaleman(query.BookOrderId, query.StaffId);
            ReservationBiz.Instance.SaveReservation(modifyData, query.BookOrderId, true);
        }

        /// <summary>
        /// Uses the same mobile rules as SaveTableBookByOrder: not blank, digits only, at most 11
        /// characters.
        /// </summary>
        public object GetBookCustomersByMPOS(string mobile)
        {
            if (string.IsNullOrWhiteSpace(mobile))
            {
                throw new MessageException("电话号码不能为空！");
            }
            if (!DALLALIN.RMS.Infrastructure.CommonUtil.IsNumber(mobile) || mobile.Length < 1 || mobile.Length > 11)
            {
                throw new MessageException("电话号码必需是1~11位的数字！");
            }
            // The proxy is called immediately, but the projection is deferred LINQ and runs only
            // when the caller enumerates the result. Each customer is reduced to its id, its type
            // as an int, and its name.
            return (from t in ROMReservationProxy.Instance.QueryReservationCustomers(mobile, false)
                    select new
                    {
                        UserId = t.UserId,
                        UserType = (int)t.UserType,
                        CustomerName = t.CustomerName
                    });
        }

        /// <summary>
        /// Asks a fresh Reservation for the latest booking on the given dining table.
        /// </summary>
        public DALLALIN.RMS.DTO.API.MPOSBookModel GetLatestDiningBookByMPOS(int diningTableId)
        {
            return new Reservation().GetLatestDiningBook(diningTableId);
        }

        /// <summary>
        /// Validates the request and resolves the waiter. It then opens one table through
        /// AddOrderBySingle and links a member card when one is given. The new order id is
        /// returned.
        /// </summary>
        public long OpenTableByMPOS(MPOSOpenTableQueryModel query)
        {
            // 参数校验
            decimal peopleNum = query.PeopleNum;
            string pattern = @"^\d{1,9}$";
            string input = peopleNum.ToString();
            if (!RegexUtil.IsMatch(ref input, pattern))
            {
                throw new MessageException("请输入正确的顾客人数！");
            }

            if (TryConvertUtil.ToInt(input, 0) == 0)
            {
                throw new MessageException("顾客人数必须大于0！");
            }
            // The business timespan must exist for the given id. Otherwise the request is refused
            // with a prompt to choose one.
            BusinessTimespanInfo timespan = BusinessTimeSpanBiz.Instance.FindBusinessTimespanById(query.BusinessTimeSpanId);
            if (timespan == null)
            {
                throw new MessageException("请选择市别！");
            }
            // When no waiter is given, or the id is not found, the waiter falls back to a
            // StaffInfo with StaffId 0, so the request does not fail.
            StaffInfo staff = new StaffInfo { StaffId = 0 };
            if (query.WaiterId > 0)
            {
                staff = StaffBiz.Instance.GetStaffById(query.WaiterId);
                if (staff == null)
                {
                    staff = new StaffInfo { StaffId = 0 };
                }
            }
            // The authorizer is read from the current request through PadApiHelper and passed into
            // the new order.
            int operaterAuthorizer = PadApiHelper.GetOperateAuthorizer(this._request);

            // The order is opened on a single table, passing true as the second argument. The
            // returned id is needed for the member-card step below.
            long orderId = ConsumptionOrder.AddOrderBySingle(new AddOrderDTO
            {
                diningTableIds = new List<int>
                {
                    query.TableId
                },
                peopleNum = query.PeopleNum,
                diningRemark = query.Remark,
                waiter = staff,
                businessTimespanId = query.BusinessTimeSpanId,
                authorizer = operaterAuthorizer,
                tableCardNo = query.TableCard,
                timerChargeId = query.TimerChargeId,
                tableBanquetNum = query.TableBanquetNum
            }, true);

            // 处理会员关联
            if (query.MemberCardId > 0)
            {
                // The member card can be linked only after the order exists, because the link
                // needs the new order id as its ConsumptionId.
                SetMemberCardQueryModel setMemberCard = new SetMemberCardQueryModel()
                {
                    ConsumptionId = orderId,
                    MemberCardId = query.MemberCardId
                };
                SetMemberCard(setMemberCard);
            }
            return orderId;
        }

        /// <summary>
        /// Runs the same people-count, timespan and waiter checks as OpenTableByMPOS. It then loads
        /// the order and applies the header changes through ModifyDiningTableHeader.
        /// </summary>
        public void ModifyTableHeaderByMPOS(ModifyTableHeaderByMPOSQueryModel query)
        {
            decimal peopleNum = query.PeopleNum;
            string pattern = @"^\d{1,9}$";
            string input = peopleNum.ToString();
            if (!RegexUtil.IsMatch(ref input, pattern))
            {
                throw new MessageException("请输入正确的顾客人数！");
            }

            if (TryConvertUtil.ToInt(input, 0) == 0)
            {
                throw new MessageException("顾客人数必须大于0！");
            }
            BusinessTimespanInfo timespan = BusinessTimeSpanBiz.Instance.FindBusinessTimespanById(query.BusinessTimeSpanId);
            if (timespan == null)
            {
                throw new MessageException("请选择市别！");
            }
            StaffInfo staff = new StaffInfo { StaffId = 0 };
            if (query.WaiterId > 0)
            {
                staff = StaffBiz.Instance.GetStaffById(query.WaiterId);
                if (staff == null)
                {
                    staff = new StaffInfo { StaffId = 0 };
                }
            }
            int operaterAuthorizer = PadApiHelper.GetOperateAuthorizer(this._request);
            // The DTO's orderId is read back from the loaded order, not copied from the request.
            var orderObj = new ConsumptionOrder(query.OrderId);
            var modifyTable = new DALLALIN.RMS.DTO.ModifyTableDTO()
            {
                orderId = orderObj.EnterOrder.Order.OrderId,
                peopleNum = query.PeopleNum,
                userId = staff.StaffId,
                businessTimeId = query.BusinessTimeSpanId,
                diningRemark = query.Remark,
                tableCardNo = query.TableCard,
                IsMainTable = query.IsMainTable,
            };
            orderObj.ModifyDiningTableHeader(modifyTable);
        }

        /// <summary>
        /// Builds the same DTO as ModifyTableHeaderByMPOS but skips the people-count and timespan
        /// checks. It asks the order which kind of free dish the change would affect, then returns
        /// whether to prompt and a label for the prompt.
        /// </summary>
        public object CheckModifyTableHeaderData(ModifyTableHeaderByMPOSQueryModel query)
        {
            StaffInfo staff = new StaffInfo { StaffId = 0 };
            if (query.WaiterId > 0)
            {
                staff = StaffBiz.Instance.GetStaffById(query.WaiterId);
                if (staff == null)
                {
                    staff = new StaffInfo { StaffId = 0 };
                }
            }
            var orderObj = new ConsumptionOrder(query.OrderId);
            var modifyTable = new DALLALIN.RMS.DTO.ModifyTableDTO()
            {
                orderId = query.OrderId,
                peopleNum = query.PeopleNum,
                userId = staff.StaffId,
                businessTimeId = query.BusinessTimeSpanId,
                diningRemark = query.Remark,
                tableCardNo = query.TableCard,
                IsMainTable = query.IsMainTable,
            };
            var promptType = orderObj.CheckModifyDiningTableHeaderPrompt(modifyTable);
            bool needPrompt = false;
            var promptMsg = "";
            // None gives needPrompt false and an empty message. Present gives the gift label.
            // Every other type gives the voucher-exchange label.
            if (promptType != BusinessLogicCommon.Enums.IsFreeDishType.None)
            {
                needPrompt = true;
                var promptTypeStr = "";
                if (promptType == BusinessLogicCommon.Enums.IsFreeDishType.Present)
                {
                    promptTypeStr = "赠送";
                }
                else
                {
                    promptTypeStr = "票券兑换";
                }
                promptMsg = promptTypeStr;
            }
            return new
            {
                needPrompt = needPrompt,
                promptMsg = promptMsg,
            };
        }

        /// <summary>
        /// Logs are fetched for one table id, passed as a single-item list. The staff list is
        /// loaded once and then searched for each log entry.
        /// </summary>
        public object GetTableOrderLogList(DALLALIN.RMS.DTO.API.TableOrderLogListParamModel param)
        {
            var orderLogs = OrderBiz.Instance.GetDiningOrderLogList(new List<long> { param.TableId });
            if (orderLogs != null && orderLogs.Count > 0)
            {
                var staffList = StaffBiz.Instance.FindStaffList();
                // Each entry shows its creation time as yyyy-MM-dd HH:mm:ss and the creator's
                // display name. If no staff member matches, ?. yields null, which concatenates as
                // empty text, so the name brackets are left blank.
                return orderLogs.Select(x => new
                {
                    Id = x.DiningOrderLogId,
                    LogDisplayContent = "下单时间:[" + x.CreateOn.ToString("yyyy-MM-dd HH:mm:ss") + "] 下单人:[" + staffList.Find(z => z.StaffId == x.CreateBy)?.StaffDisplayName + "]",
                }).ToList();
            }
            else
            {
                // With no logs, an empty list is returned rather than null.
                return new List<object>();
            }
        }

        //MPOS打印账单
        public object PrintTableBillByMPOS(DALLALIN.RMS.DTO.API.PrintTableBillByMPOSQueryModel query)
        {
            // The order must exist and must not have status 99, which the message names as already
            // checked out.
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.OrderId);
            if (order == null)
            {
                throw new MessageException("订单不存在，不能打印！");
            }
            if (order.OrderStatus == 99)
            {
                throw new MessageException("订单已结账，不能打印！");
            }
            List<long> orderDishIds = null;
            // Log ids narrow the bill to the dishes ordered under those logs. If the lookup finds
            // no dishes, orderDishIds stays null, the same value used when no log ids were sent.
            if (query.OrderLogIds != null && query.OrderLogIds.Count > 0)
            {
                var orderDishList = OrderBiz.Instance.GetOrderDishByDiningOrderLog(query.OrderLogIds);
                if (orderDishList != null && orderDishList.Count > 0)
                {
                    orderDishIds = orderDishList.Select(x => x.OrderDishId).ToList();
                }
                if (orderDishIds != null && orderDishIds.Count == 0)
                {
                    orderDishIds = null;
                }
            }
            // isRemotePrint starts as true and is set to false only in the branch where the server
            // reprints.
            var isRemotePrint = true;
            object mPOSBillInfo = null;
            PrtParameterKeyValueCollect pramMap = new PrtParameterKeyValueCollect();
            var printParameter = PrintBiz.Instance.GetPrintParamConfig();
            // With KIT_TABLE_PRINT_MONENT set to 1, the bill grids are built, and only the first
            // grid is converted and returned in mPOSBillInfo. Otherwise the server reprints the
            // bill and mPOSBillInfo stays null.
            if (printParameter.KIT_TABLE_PRINT_MONENT == 1) //本地打印
            {
                PrtOrderCollection prtOrder = new PrtOrderCollection();
                prtOrder.Add(query.OrderId, orderDishIds);
                // The collection is reshaped into a map from order id to dish ids, which is the
                // form GetTableBillLocalGrid takes.
                var localPrintBills = PrintBiz.Instance.GetTableBillLocalGrid(prtOrder.ListPrtOrder.ToDictionary(k => k.OrderId, v => v.ListOrderDishId), query.BillId, KitPrintType.TableBill, true);
                if (localPrintBills != null)
                {
                    mPOSBillInfo = ConvertToMPOSPrintFormat(localPrintBills[0]);
                }
            }
            else
            {
                PrintBiz.Instance.RePrintTableBill(new List<long>() { query.OrderId }, orderDishIds);
                isRemotePrint = false;
            }
            return new
            {
                isRemotePrint,//是否启用远程打印机
                mPOSBillInfo,//mpos端需要渲染本地打印数据 格式可参考ApiPrintGridViewModel 
            };
        }

        /// <summary>
        /// 整单默认起菜（将会把【急】的状态清空）
        /// 注：OrderDishId为空时起整单菜品
        /// </summary>
        public object TakeOrderDishes(TakeOrderDishesQueryModel query)
        {
            // KitchenRemarkType.None is combined with each dish's current remark on both paths
            // below.
            var kitchenRemark = DALLALIN.RMS.DTO.KitchenRemarkType.None;
            var order = OrderBiz.Instance.GetOrder(query.OrderId);
            // An order that is missing or has status 99 is refused before any dishes are loaded.
            if (order == null || order.OrderStatus == 99)
            {
                throw new MessageException($"订单不存在或状态已发生变化");
            }
            var orderDishList = BusinessService.Instance.GetOrderDishes(order.OrderId, false);
            var diningTableInfo = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
            // An OrderDishId of 0 selects the whole-order path. Any other value selects the
            // per-dish path, where OrderDishIds may widen the list.
            var isTotalTakeUpDish = query.OrderDishId == 0;
            // 起菜并打印
            List<LocalPrintReturnResult> localPrintBills = null;
            if (isTotalTakeUpDish)
            {
                // A dish counts for whole-order take-up only if it is not a return row, still has
                // unreturned quantity, has status 1 and has IsDoneOrder set. For example, DishNum
                // 3 with DishReturnCount 3 is skipped.
                var unTakeUpDishList = orderDishList.FindAll(o => (o.ReturnOrderDishId <= 0)
                     && (o.DishNum - o.DishReturnCount) > 0
                     && o.OrderDishStatus == 1
                     && o.IsDoneOrder
            );
                if (unTakeUpDishList == null || unTakeUpDishList.Count == 0)
                {
                    throw new MessageException($"该餐台没有点单无需整单" + ROMConfig.TakeCalledDescption);
                }
                // The list call updates the dishes through OrderBiz. The per-item call then works
                // out each dish's new remark, so the in-memory views hold the same value.
                OrderBiz.Instance.UpdateOrderDishKitchenRemark(unTakeUpDishList, kitchenRemark);
                unTakeUpDishList.ForEach(o => o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, kitchenRemark));
                // A whole-order print uses CallUpAll with no dish filter. The reminder message is
                // sent at order level with takeUpType 3.
                localPrintBills = PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpAll, order.OrderId, null);
                CrossRemindMessageBiz.Instance.AddMessage(DALLALIN.RMS.DTO.CrossRemindMessageDataType.Order, order.OrderId, "桌台[" + diningTableInfo.TableName + "]整单上菜", "整单起菜", order.OrderId, 0, DALLALIN.RMS.DTO.CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel { takeUpType = 3, tableName = diningTableInfo.TableName }));
            }
            else
            {
                // The list starts with the single OrderDishId and is replaced by OrderDishIds when
                // that list is not empty.
                var takeUpOrderDishIds = new List<long> { query.OrderDishId };
                if (query.OrderDishIds != null && query.OrderDishIds.Count > 0)
                {
                    takeUpOrderDishIds = query.OrderDishIds;
                }
                List<OrderDishViewModel> takeUpList = new List<OrderDishViewModel>();
                foreach (var orderDishId in takeUpOrderDishIds)
                {
                    var dish = orderDishList.Find(o => o.OrderDishId == orderDishId);
                    if (dish == null)
                    {
                        throw new MessageException($"找不到要起菜的商品");
                    }
                    // A dish with HAVEUSED status is refused; the message says it has already been
                    // marked off.
                    if (dish.OrderDishStatus == (int)DiningOrderDishStatusType.HAVEUSED)
                    {
                        throw new MessageException($"商品已划单");
                    }

                    // A dish whose whole quantity has been returned, such as DishNum 2 with
                    // DishReturnCount 2, is refused. So is a row that is itself a return.
                    if (dish.DishNum == dish.DishReturnCount || dish.ReturnOrderDishId > 0)
                    {
                        throw new MessageException($"商品已退不可" + ROMConfig.TakeCalledDescption);
                    }
                    takeUpList.Add(dish);
                    // For a package's main item, every child whose BelongOrderDishId equals the
                    // main item's OrderDishId is added too. Children already in the list are
                    // skipped, so naming both a main item and its child does not add the child
                    // twice.
                    if (dish.IsMainPackage)
                    {
                        //套餐主项针对套餐子项的操作
                        var packageChildListDish = new List<OrderDishViewModel>();
                        orderDishList.ForEach(o =>
                        {
                            if (o.BelongOrderDishId > 0)
                            {
                                if (o.BelongOrderDishId.Equals(dish.OrderDishId))
                                {
                                    packageChildListDish.Add(o);
                                }
                            }
                        });
                        if (packageChildListDish != null && packageChildListDish.Count > 0)
                        {
                            foreach (var sub in packageChildListDish)
                            {
                                if (!takeUpList.Exists(o => o.OrderDishId == sub.OrderDishId))
                                {
                                    takeUpList.Add(sub);
                                }
                            }
                        }
                    }
                }
                OrderBiz.Instance.UpdateOrderDishKitchenRemark(takeUpList, kitchenRemark);
                takeUpList.ForEach(o => o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, kitchenRemark));
                // Package main items get the remark update but are left out of the printed ids.
                // Only their children and plain dishes are sent to CallUpOne.
                var tid = takeUpList.FindAll(o => !o.IsMainPackage).Select(o => o.OrderDishId).ToList();
                localPrintBills = PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpOne, takeUpList[0].DiningOrderId, tid);
                // The reminder names only the first dish in takeUpList, with takeUpType 1, even
                // when several dishes are taken up.
                CrossRemindMessageBiz.Instance.AddMessage(DALLALIN.RMS.DTO.CrossRemindMessageDataType.Dish, takeUpList[0].DishId, "桌台[" + diningTableInfo.TableName + "]的[" + takeUpList[0].DishName + "]上菜", "单品起菜", takeUpList[0].DiningOrderId, takeUpList[0].OrderDishId, DALLALIN.RMS.DTO.CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel { takeUpType = 1, dishId = takeUpList[0].DishId, dishName = takeUpList[0].DishName, orderDishId = takeUpList[0].OrderDishId, tableName = diningTableInfo.TableName }));
            }
            //转换远程打印对象
            List<List<ApiPrintGridViewModel>> totalBills = null;
            List<List<ApiPrintGridViewModel>> sigleBills = null;
            // Each print result is sorted by type into total or single bills, but only when the
            // matching request flag is set. The content is parsed as a JSON PGrid, and grids with
            // no rows are dropped. When printing returned nothing, both lists stay null.
            if (localPrintBills != null && localPrintBills.Count >= 1)
            {
                totalBills = new List<List<ApiPrintGridViewModel>>();
                sigleBills = new List<List<ApiPrintGridViewModel>>();
                localPrintBills.ForEach(gridContent =>
                {
                    // A failure on one print result is logged and swallowed, so the remaining
                    // grids are still converted.
                    try
                    {
                        if (gridContent.Type == KitPrintWayType.KitTotalBill)
                        {
                            if (query.PrintTotalBill)
                            {
                                var grid = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (grid != null && grid.Rl.Count > 0)
                                {
                                    totalBills.Add(ConvertToMPOSPrintFormat(grid));
                                }
                            }
                        }
                        else if (gridContent.Type == KitPrintWayType.KitSigleBill)
                        {
                            if (query.PrintSigleBill)
                            {
                                var grid = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (grid != null && grid.Rl.Count > 0)
                                {
                                    sigleBills.Add(ConvertToMPOSPrintFormat(grid));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"厨单本地打印异常：{ex},{gridContent}");
                    }
                });
            }
            return new
            {
                totalBills,
                sigleBills
            };
        }
    }
}
