/*
 * Models one restaurant table booking and moves it through editing, seating, cancelling,
 * confirming and deposit refund. An instance is either new, from the parameterless constructor, or
 * loaded by online order id; the load also resolves which tables still exist and which deposit
 * payment pattern applies. Saving works on a deep clone, which is validated, merges the edited
 * tables into the booked ones, totals the dishes and is sent to the remote reservation proxy.
 * Every call that changes the booking stores the proxy's returned data locally through
 * ReservationBiz.SaveReservation. Seating opens one order, or a group order for several tables,
 * and imports online payments inside one database or XA transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Services.Book;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 预订
    /// </summary>
    public class Reservation : OnlineOrderBase
    {
        /// <summary>
        /// Fixed fallback hold length in minutes; GetDefaultTimeout below reads its value from
        /// SystemKeyValueCollect instead of using this constant.
        /// </summary>
        public const int DefaultTimeout = 60;
        public static int GetDefaultTimeout()
        {
            return new SystemKeyValueCollect().BookReserveMunites();
        }

        /// <summary>
        /// 订单保留时间
        /// </summary>
        public int Timeout
        {
            get
            {
                // Whole minutes between arrival and hold time, with the fraction dropped: arrival
                // 18:00 and hold 18:30 give 30. The result is negative when HoldTime is earlier
                // than arrival, and CheckData rejects any result of 0 or less.
                return (int)(BookInfo.HoldTime - BookInfo.ExpectedArrivalTime).TotalMinutes;
            }
        }

        /// <summary>
        /// 预订信息
        /// </summary>
        public DTO.OlBookInfo BookInfo { get; set; }

        /// <summary>
        /// 预订的餐台列表
        /// </summary>
        public List<DTO.OlBookTableInfo> Tables { get; set; }

        /// <summary>
        /// 将要修改的餐台列表
        /// </summary>
        public List<DTO.OlBookTableInfo> EditTables { get; set; }

        /// <summary>
        /// 预订餐台
        /// </summary>
        public List<DiningTableInfo> BaseTables
        {
            get
            {
                // Each read builds a new list and looks every table up again. Ids whose table no
                // longer exists are skipped, so the list can be shorter than Tables.
                List<DiningTableInfo> tables = new List<DiningTableInfo>();
                Tables.ForEach(o =>
                {
                    var table = TableBiz.Instance.GetDiningTableById(o.DiningTableId);
                    if (table != null)
                    {
                        tables.Add(table);
                    }
                });
                return tables;
            }
        }

        /// <summary>
        /// 将要预订餐台
        /// </summary>
        public List<DiningTableInfo> BaseEditTables
        {
            get
            {
                // Same lookup as BaseTables, but over EditTables, the selection that Save merges
                // into Tables.
                List<DiningTableInfo> tables = new List<DiningTableInfo>();
                EditTables.ForEach(o =>
                {
                    var table = TableBiz.Instance.GetDiningTableById(o.DiningTableId);
                    if (table != null)
                    {
                        tables.Add(table);
                    }
                });
                return tables;
            }
        }

        /// <summary>
        /// 预订定金
        /// </summary>
        public OlBookDepositInfo BookAmountInfo { get; set; }

        /// <summary>
        /// 是否有预订的餐台
        /// </summary>
        public bool HasTables
        {
            get
            {
                return Tables != null && Tables.Count > 0;
            }
        }

        /// <summary>
        /// 预订单是否存在定金
        /// </summary>
        public bool HasBookAmount
        {
            get
            {
                // Depends only on whether a payment pattern was resolved, not on the Deposit
                // amount. A loaded booking has one only when its deposit record holds a positive
                // PaymentPatternId.
                return BookAmountPayment != null;
            }
        }

        /// <summary>
        /// 订金支付方式
        /// </summary>
        public PaymentPatternInfo BookAmountPayment { get; set; }

        /// <summary>
        /// 服务员信息
        /// </summary>
        public StaffInfo SalesMan
        {
            get
            {
                if (BookInfo.SalesmanId > 0)
                {
                    return StaffBiz.Instance.GetStaffById(BookInfo.SalesmanId);
                }
                return null;
            }
        }

        /// <summary>
        /// 当前预订市别
        /// </summary>
        public BusinessTimespanInfo SelectedBusinessTimespan
        {
            get
            {
                if (BookInfo.ExpectedArrivalTime != DateTime.MinValue)
                {
                    return BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(BookInfo.ExpectedArrivalTime);
                }
                return null;
            }
        }

        /// <summary>
        /// 实际订金金额
        /// </summary>
        public decimal ActualBookAmount
        {
            get
            {
                // Deposit still held: a deposit of 200 with 50 already refunded gives 150.
                // RefundAmount refuses to run when this is 0 or less.
                if (HasBookAmount)
                    return BookInfo.Deposit - BookInfo.RefundAmount;
                return 0M;
            }
        }

        #region 构造方法
        public Reservation()
        {
            // A new booking starts with empty collections, so HasTables is false and the table
            // merge in Save has lists to work with.
            this.Dishes = new List<OrderDishViewModel>();
            this.Order = new OlOnlineOrderInfo();
            this.BookInfo = new OlBookInfo();
            this.Tables = new List<OlBookTableInfo>();
            this.BookAmountInfo = new OlBookDepositInfo();
            this.EditTables = new List<OlBookTableInfo>();

            this.Order.OrderPlatform = 3;
        }

        public Reservation(int onlineOrderId)
        {
            OlOnlineOrderInfo order = null;
            OlBookInfo bookInfo = null;
            List<OlBookTableInfo> tables = new List<OlBookTableInfo>();
            List<OlOnlineOrderDishInfo> dishes = new List<OlOnlineOrderDishInfo>();
            List<OlOnlineOrderDishRequestMappingInfo> dishRequests = new List<OlOnlineOrderDishRequestMappingInfo>();
            OlBookDepositInfo bookDepositInfo = null;

            // Fills every out parameter in one call; order stays null when the id is unknown.
            ReservationBiz.Instance.GetOnlineOrderInfo(onlineOrderId, ref order, ref bookInfo, ref tables, ref dishes, ref dishRequests, ref bookDepositInfo);
            if (order == null)
            {
                throw new BusinessException("找不到预订信息");
            }

            // Only bookings can be loaded here; any other online content type is rejected before
            // any state is assigned.
            if (order.ContentType != (int)DALLALIN.RMS.DTO.OnlineContentType.Book)
            {
                throw new BusinessException("预订单类型不正确！");
            }

            this.Order = order;
            this.BookInfo = bookInfo;
            this.Tables = tables;
            this.Dishes = ConvertToOrderDishViewModel(dishes, dishRequests);
            this.BookAmountInfo = bookDepositInfo;

            // Drops table links whose dining table has since been deleted, so later table lookups
            // never return null for Tables.
            Tables.RemoveAll(t => TableBiz.Instance.GetDiningTableById(t.DiningTableId) == null);

            // EditTables starts as an independent deep copy, so callers can change the selection
            // freely; Tables changes only when GetCorrectTableForEdit merges the two during Save.
            this.EditTables = ObjectCopyUtil.DeepCloneByEmit(Tables, null);

            // If bookDepositInfo came back null, BookAmountInfo is null too and no payment pattern
            // is resolved.
            if (BookAmountInfo != null && BookAmountInfo.PaymentPatternId > 0)
            {
                this.BookAmountPayment = PaymentPatternBiz.Instance.GetById(BookAmountInfo.PaymentPatternId);
            }
        }
        #endregion
        #region 逻辑方法
        /// <summary>
        /// Validates the booking before it is sent and throws on the first rule that fails.
        /// Messages about customer input use MessageException, and time and deposit rules use
        /// BusinessException.
        /// </summary>
        private void CheckData()
        {
            if (String.IsNullOrWhiteSpace(Order.Mobile))
            {
                throw new MessageException("电话号码不能为空！");
            }

            // The number must be all digits and between 1 and 11 characters long.
            if (!DALLALIN.RMS.Infrastructure.CommonUtil.IsNumber(Order.Mobile) || Order.Mobile.Length < 1 || Order.Mobile.Length > 11)
            {
                throw new MessageException("电话号码必需是1~11位的数字！");
            }
            if (String.IsNullOrWhiteSpace(Order.RealName))
            {
                throw new MessageException("客户姓名不能为空！");
            }
            if (Order.PeopleNum <= 0)
            {
                throw new MessageException("人数不能为空！");
            }
            if (DateTime.MinValue == BookInfo.ExpectedArrivalTime)
            {
                throw new BusinessException("预抵时间不能为空！");
            }           
            // The arrival time must be in the future only when none of the four external booking
            // services is enabled. If any of them is enabled, past arrival times pass this check.
            if (!YmsService.Instance.IsEnable&&!KbdService.Instance.IsEnable&&!YidingService.Instance.IsEnable&&!WklService.Instance.IsEnable&&BookInfo.ExpectedArrivalTime <= RMSDateTime.Now)
            {
                throw new BusinessException("预抵时间必须大于系统当前时间！");
            }
            // This check runs regardless of the services: HoldTime must be at least one whole
            // minute after arrival, because the minute count is truncated to an int.
            if ((int)(BookInfo.HoldTime - BookInfo.ExpectedArrivalTime).TotalMinutes <= 0)
            {
                throw new BusinessException("保留时间必需大于0！");
            }
            if (!YmsService.Instance.IsEnable && !KbdService.Instance.IsEnable && !YidingService.Instance.IsEnable && !WklService.Instance.IsEnable && BookInfo.ExpectedArrivalTime > BookInfo.HoldTime)
            {
                throw new BusinessException("预抵时间不能大于过期时间！");
            }
            // Deposit and payment pattern must agree. A deposit of 100 with no pattern fails here,
            // and a resolved pattern with a deposit of 0 fails in the next check.
            if (BookInfo.Deposit > 0)
            {
                if (BookAmountPayment == null || BookAmountInfo.PaymentPatternId == 0)
                {
                    throw new BusinessException("支付方式不能为空！");
                }
            }
            if (BookInfo.Deposit <= 0 && (BookAmountPayment != null && BookAmountInfo.PaymentPatternId > 0))
            {
                throw new BusinessException("订金金额不能小于等于0！");
            }

            // The arrival time must fall inside a configured business timespan, looked up through
            // SelectedBusinessTimespan.
            if (SelectedBusinessTimespan == null)
            {
                throw new BusinessException("预抵时间不在市别范围内！");
            }
        }

        /// <summary>
        /// Makes Tables match EditTables while keeping existing Tables entries for ids that stay.
        /// For example, Tables {5,7} with EditTables {7,9} loses 5, keeps its own 7 and gains 9.
        /// Must run before ConvertSaveRequestModel, which sends Tables as the table list.
        /// </summary>
        private void GetCorrectTableForEdit()
        {
            if (EditTables == null || EditTables.Count == 0)
                Tables.Clear();

            // When exactly one table is replaced by a different one, both external services get a
            // swap task carrying the new table's serial.
            if (EditTables.Count == 1 && Tables.Count == 1 && EditTables[0].DiningTableId != Tables[0].DiningTableId)
            {
                var diningTInfo = TableBiz.Instance.GetDiningTableById(EditTables[0].DiningTableId);
                YidingService.Instance.CreatedSwapBookTableTask(BookInfo.BookId,diningTInfo.TableSerial);
                YmsService.Instance.CreatedSwapBookTableTask(BookInfo.BookId, diningTInfo.TableSerial);
            }

            //清除多余的
            Tables.RemoveAll(t => !EditTables.Exists(o => o.DiningTableId == t.DiningTableId));
            //添加没有的
            EditTables.ForEach(o =>
            {
                if (!Tables.Exists(t => t.DiningTableId == o.DiningTableId))
                {
                    Tables.Add(o);
                }
            });
        }

        /// <summary>
        /// Builds the edit request from Order, BookInfo and the merged Tables. Ids are cast to
        /// uint, times become formatted strings and ReserveTime is the Timeout in minutes.
        /// </summary>
        private PosBookPModel ConvertSaveRequestModel()
        {
            PosBookPModel model = new PosBookPModel()
            {
                BusinessTimespanId = (uint)BookInfo.BusinessTimespanId
                    ,
                ConsumptionAmount = this.Order.ConsumptionAmount
                    ,
                Deposit = BookInfo.Deposit
                    ,
                Discount = this.Order.Discount
                    ,
                DiscountAmount = this.Order.DiscountAmount
                    ,
                Dishes = new List<ClientOrderDishModel>()
                    ,
                DishOrgSaleAmount = this.Order.DishOrgSaleAmount
                    ,
                DishSaleAmount = this.Order.DishSaleAmount
                    ,
                ExpectedArrivalTime = BookInfo.ExpectedArrivalTime.ToString("yyyy-MM-dd HH:mm:ss")
                    ,
                FillMinimumCharge = this.Order.FillMinimumCharge
                   ,
                ManualCutMoney = this.Order.ManualCutMoney
                    ,
                MemberPreferentialAmount = this.Order.MemberPreferentialAmount
                    ,
                MinimumCharge = this.Order.MinimumCharge
                    ,
                Mobile = Order.Mobile
                    ,
                NeedPayAmount = this.Order.NeedPayAmount
                    ,
                OnlineOrderId = (uint)(this.Order.OlOrderId)
                    ,
                OtherPreferentialAmount = this.Order.OtherPreferentialAmount
                    ,
                PaymentPatternId = (uint)this.BookAmountInfo.PaymentPatternId
                    ,
                PeopleNum = (uint)this.Order.PeopleNum
                    ,
                PreferentialAmount = this.Order.PreferentialAmount
                    ,
                PresentAmount = this.Order.PresentAmount
                    ,
                RealName = this.Order.RealName
                    ,
                ReserveTime = this.Timeout
                    ,
                ReturnDishAmount = this.Order.ReturnDishAmount
                    ,
                SalesmanId = (uint)BookInfo.SalesmanId
                    ,
                ServiceFee = this.Order.ServiceFee
                    ,
                SmallAmount = this.Order.SmallAmount
                    ,
                SourceFillMinimumCharge = this.Order.SourceFillMinimumCharge
                    ,
                SourceServiceFee = this.Order.SourceServiceFee
                    ,
                SpecialPreferentialAmount = this.Order.SpecialPreferentialAmount
                    ,
                Tables = this.Tables.Select(t => (uint)t.DiningTableId).ToList(),
                UsedMemberDiscount = (sbyte)this.Order.UsedMemberDiscount
                    ,
                UserRemark = this.Order.UserRemark
                    ,
                UserType = this.Order.UserType,
                UserId = this.Order.UserId
                    ,
                Gender = this.Order.Sex,
                BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd"),
                OperatorId = (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId,
                TerminalId = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.RequestTerminal.TerminalId
            };
            // Dishes are renumbered from 1 in output order. Each top-level dish is followed at
            // once by its package or multi-dish children, and each child points at the parent's
            // new id. For example, package A with children a1 and a2, then dish B, become ids and
            // sort indexes 1, 2, 3 and 4.
            List<ClientOrderDishModel> listDishes = new List<ClientOrderDishModel>();

            int sortIndex = 1;
            int orderDishId = 1;
            foreach (var dish in Dishes)
            {
                // Children are skipped in the main pass; they are written out right after their
                // parent below.
                if (dish.IsPackageDishChild || dish.IsMultiDishChild)
                {
                    dish.OrderDishId++;
                    continue;
                }
                // The children are looked up by the parent's id from before renumbering, so it is
                // kept before the parent gets its new id.
                var oldOrderDishId = dish.OrderDishId;
                dish.OrderDishId = orderDishId++;
                // Conversion happens after the new OrderDishId is set, so the saved dish carries
                // the new id.
                var saveDish = OnlineOrderBase.ConvertClientOrderDishModel(dish, true);
                saveDish.SortIndex = sortIndex++;
                listDishes.Add(saveDish);
                if (dish.IsMainPackage)
                {
                    OrderDishExtend.GetPackageChildDishes(Dishes, oldOrderDishId).ForEach(o =>
                    {
                        // The child's link and id are reset on the view model and again on the
                        // converted model, so both agree on the parent's new id.
                        o.BelongOrderDishId = (uint)dish.OrderDishId;
                        o.OrderDishId = orderDishId++;
                        var saveDishChild = OnlineOrderBase.ConvertClientOrderDishModel(o, true);
                        saveDishChild.SortIndex = sortIndex++;
                        saveDishChild.BelongOrderDishId = (uint)dish.OrderDishId;
                        listDishes.Add(saveDishChild);
                    });
                }
                else if (dish.IsMultiMain)
                {
                    OrderDishExtend.GetMultiDishChildDishes(Dishes, oldOrderDishId).ForEach(o =>
                    {
                        o.BelongOrderDishId = (uint)dish.OrderDishId;
                        o.OrderDishId = orderDishId++;
                        var saveDishChild = OnlineOrderBase.ConvertClientOrderDishModel(o, true);
                        saveDishChild.SortIndex = sortIndex++;
                        saveDishChild.BelongOrderDishId = (uint)dish.OrderDishId;
                        listDishes.Add(saveDishChild);
                    });
                }
            }
            model.Dishes = listDishes;
            return model;
        }

        /// <summary>
        /// Recomputes the order totals by summing over NotExistsPackageSubDishes. ReturnDishAmount
        /// counts only dishes that have a ReturnOrderDishId.
        /// </summary>
        private void CalculateOrderAmount()
        {
            var order = this.Order;

            order.DiscountAmount = NotExistsPackageSubDishes.Sum(o => o.DiscountAmount);
            order.DishOrgSaleAmount = NotExistsPackageSubDishes.Sum(o => o.DishOrgSaleAmount);
            order.DishSaleAmount = NotExistsPackageSubDishes.Sum(o => o.DishSaleAmount);
            order.MemberPreferentialAmount = NotExistsPackageSubDishes.Sum(o => o.MemberPreferentialAmount);
            order.PresentAmount = NotExistsPackageSubDishes.Sum(o => o.PresentAmount);
            order.SpecialPreferentialAmount = NotExistsPackageSubDishes.Sum(o => o.SpecialPreferentialAmount);
            order.OtherPreferentialAmount = NotExistsPackageSubDishes.Sum(o => o.OtherPreferentialAmount);
            order.ReturnDishAmount = NotExistsPackageSubDishes.FindAll(t => t.ReturnOrderDishId > 0).Sum(o => o.DishSaleAmount);
            var afterDiscountAmount = NotExistsPackageSubDishes.Sum(o => o.AfterDiscountAmount);
            // Discount is a percentage of the price after member, special and other preferences.
            // For example, original 200 less member preference 20 is 180; an after-discount sum of
            // 162 gives 162 / 180 * 100 = 90. When the base is 0 or negative, the discount falls
            // back to 100.
            var actualConsumerAmount = order.DishOrgSaleAmount - order.MemberPreferentialAmount - order.SpecialPreferentialAmount - order.OtherPreferentialAmount;
            if (actualConsumerAmount > 0)
            {
                order.Discount = afterDiscountAmount / actualConsumerAmount * 100;
            }
            else
            {
                order.Discount = 100;
            }
            // Consumption is the original dish price and the payable amount is the dish sale
            // amount.
            order.ConsumptionAmount = order.DishOrgSaleAmount;
            order.NeedPayAmount = order.DishSaleAmount;
        }
        #endregion

        #region API方法
        /// <summary>
        /// 编辑预订
        /// </summary>
        /// <returns></returns>
        public int Save()
        {
            // All steps run on a deep clone, so validation failures, the table merge, the dish
            // renumbering and the recalculated totals leave this instance unchanged.
            Reservation ext = ObjectCopyUtil.DeepCloneByEmit(this, null);
            ext.CheckData();
            ext.GetCorrectTableForEdit();
            ext.CalculateOrderAmount();
            var model = ext.ConvertSaveRequestModel();
            // The proxy's returned order data, not the local clone, is what gets stored, and its
            // BookId is returned.
            var bookOrderData = ROMReservationProxy.Instance.EditOnlineOrder(model);
            ReservationBiz.Instance.SaveReservation(bookOrderData, bookOrderData.Order.OlOrderId, true);
            return bookOrderData.Book.BookId;
        }

        /// <summary>
        /// 查找指定餐台最近预订
        /// 限制15分钟前以后数据
        /// 仅限未入座状态
        /// </summary>
        /// <param name="diningTableId"></param>
        /// <returns></returns>
        public MPOSBookModel GetLatestDiningBook(int diningTableId)
        {

            // Selects the newest active booking on the table whose order has content_type 2 and
            // order_status 1, as long as arrival plus 15 minutes has not passed. For example, a
            // booking for 18:00 still matches at 18:10 but not at 18:20.
            var sql = string.Format(@"select o.ol_order_id, o.user_id, o.user_type, o.real_name, o.mobile, b.expected_arrival_time
                            , o.people_num, b.salesman_id, s.staff_name, user_remark,b.order_status 
                            from ol_book_table t
                            inner join ol_book b on (t.ol_order_id=b.ol_order_id and b.status_code=1)
                            inner join ol_online_order o on (t.ol_order_id=o.ol_order_id and o.content_type=2 
                            and DATE_ADD(expected_arrival_time, interval 15 minute) >=NOW() and o.status_code=1)
                            left join staff s on (b.salesman_id=s.staff_id and t.status_code=1)
                            where t.dining_table_id={0} and t.status_code=1 AND b.order_status=1
                            order by b.created_on desc limit 1", diningTableId);
            var dataTable = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            // No matching booking gives null rather than an empty model.
            if (dataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // Only the first row is read, because the query is limited to one row ordered by
                // newest creation. An empty order_status maps to 0.
                return new MPOSBookModel
                {
                    Mobile = TryConvertUtil.ToString(dataTable.Rows[0]["mobile"]),
                    UserId = TryConvertUtil.ToInt(dataTable.Rows[0]["user_id"]),
                    UserType = TryConvertUtil.ToInt(dataTable.Rows[0]["user_type"]),
                    RealName = TryConvertUtil.ToString(dataTable.Rows[0]["real_name"]),
                    ExpectedArrivalTime = TryConvertUtil.ToDateTime(dataTable.Rows[0]["expected_arrival_time"]),
                    TableId = diningTableId,
                    WaiterId = TryConvertUtil.ToInt(dataTable.Rows[0]["salesman_id"]),
                    PeopleNum = TryConvertUtil.ToInt(dataTable.Rows[0]["people_num"]),
                    Remark = TryConvertUtil.ToString(dataTable.Rows[0]["user_remark"]),
                    OrderStatus= TryConvertUtil.ToInt(dataTable.Rows[0]["order_status"],0)
                };
            }
        }
        #endregion

        #region 入座
        public List<DiningOrderInfo> BookToOrder(bool autoOrderDish)
        {
            // Seats the booking on every table it reserved.
            List<int> tableIds = Tables.Select(o => o.DiningTableId).ToList();
            return BookToOrder(tableIds, autoOrderDish);
        }

        /// <summary>
        /// Returns copies of the booked dishes repriced for this order's member card, if it has
        /// one, and its table type, with unsellable dishes removed. this.Dishes itself is not
        /// changed.
        /// </summary>
        public List<OrderDishViewModel> ConvertToOrderDishViews(DiningOrderInfo diningOrder)
        {
            var dishes = ObjectCopyUtil.DeepCloneByEmit(this.Dishes, null);
            MemberCardViewModel memberInfo = diningOrder.MemberCardId > 0 ? MemberBiz.Instance.TryGetFormCacheFirst(diningOrder.MemberCardId, "", false) : null;
            var table = TableBiz.Instance.GetDiningTableById(diningOrder.DiningTableId);
            new ReFetchDishPrice(memberInfo, table.DiningTableTypeId).ReFetch(ref dishes);
            BusinessLogicBiz.RemoveNotSaleDishes(dishes, false);
            return dishes;
        }

        /// <summary>
        /// 预订入座
        /// </summary>
        /// <param name="tableIds"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> BookToOrder(List<int> tableIds, bool autoOrderDish = false)
        {
            // Status, hold time, table existence, free status and the current timespan are all
            // checked before any transaction starts.
            CheckCanBookToOrder();
            if (tableIds == null || tableIds.Count == 0)
            {
                throw new MessageException("请选择要入座的餐台");
            }

            DiningTableInfo firstTable = null;
            foreach (int tableId in tableIds)
            {
                var diningTableInfo = TableBiz.Instance.GetDiningTableById(tableId);
                if (diningTableInfo == null)
                {
                    throw new MessageException("入座的餐台不存在！");
                }
                if (TableStatusMappingBiz.Instance.GetTableStatus(tableId) != DiningTableStatusType.Free)
                {
                    throw new MessageException(String.Format("餐台 {0} 已被使用，入座失败！", diningTableInfo.TableName));
                }
                // The first listed table's type is used later when repricing dishes for automatic
                // ordering.
                if (firstTable == null)
                {
                    firstTable = diningTableInfo;
                }
            }
            BusinessTimespanInfo businessTimespanInfo = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
            if (businessTimespanInfo == null)
            {
              
                throw new MessageException("当前时间没有市别！");
            }

            var orderAddDTO = new AddOrderDTO()
            {
                authorizer = ServiceContext.Current.LastOperateAuthorizer,
                businessTimespanId = businessTimespanInfo.BusinessTimespanId,
                diningRemark = String.Empty,
                diningTableIds = tableIds,
                peopleNum = this.Order.PeopleNum,
                tableCardNo = String.Empty,
                waiter = null
            };

            var orders = new List<DiningOrderInfo>();
            var orderIds = new List<long>();
            // More than one table creates a group order, led by the first id in the list.
            bool isConvertToGroup = tableIds.Count > 1;
            Evt.Framework.DataAccess.TransactionManager tranMgrRzb = null;
            MemberCardViewModel memberInfo = null;
            if (this.Source == OnlineOrderSourceType.OnLine)
            {
                // Member card data is fetched by FansId only for bookings whose Source is OnLine.
                memberInfo = ROMMemberProxy.Instance.GetMemberCardInfoByFansId(this.Order.FansId);
            }
            var onlinePayments = ROMOnlineOrderProxy.Instance.GetPosOrderPayments(this.OnlineOrderId);
            //判断是否需要使用小程序保存的事务管理器
            bool useXaTransactionManager = false;
            // The XA transaction manager is used only when an online payment carries a ticket.
            // Otherwise the regular data manager's transaction is used.
            if (onlinePayments.Count > 0)
            {
                //使用小程序优惠券时需要同步此事务
                if (onlinePayments.Exists(o => o.TicketId != 0))
                {
                    useXaTransactionManager = true;
                }
            }
            string strUsedTicketInfos = "";
            try
            {
                //开启使用累加性支付插件影响的库
                if (useXaTransactionManager)
                {
                    tranMgrRzb = DbUtil.GetTransactionManager();
                    tranMgrRzb.XAStart();
                }
                else
                {
                    DbUtil.DataManager.BeginTransaction();
                }
                if (this.BookInfo.SalesmanId > 0)
                {
                    orderAddDTO.waiter = DALLALIN.RMS.Business.StaffBiz.Instance.GetStaffById(this.BookInfo.SalesmanId);
                }

                //订单开单
                if (isConvertToGroup)
                {
                    // Group orders return one id per table; single seating returns one id.
                    orderIds = ConsumptionOrder.AddOrderByGroup(orderAddDTO, tableIds[0]);
                }
                else
                {
                    orderIds.Add(ConsumptionOrder.AddOrderBySingle(orderAddDTO));
                }
                long consumptionOrderId = 0;
                //开单成功后
                foreach (var orderId in orderIds)
                {
                    var order = OrderBiz.Instance.GetOrder(orderId);
                    orders.Add(order);
                    // In a group, only the main order gets BookOrderId and becomes the
                    // consumptionOrderId used for the seat sync. Other orders get only the offline
                    // OrderSource.
                    if (isConvertToGroup)
                    {
                        //订单关联的信息
                        if (order.IsMain == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                        {
                            order.BookOrderId = this.OnlineOrderId;
                            consumptionOrderId = order.OrderId;
                            order.OrderSource = (int)OnlineOrderSourceType.OffLine;
                            OrderBiz.Instance.UpdateOrder(order, "BookOrderId,OrderSource");
                        }
                        else
                        {
                            order.OrderSource = (int)OnlineOrderSourceType.OffLine;
                            OrderBiz.Instance.UpdateOrder(order, "BookOrderId,OrderSource");
                        }
                    }
                    else
                    {
                        // A single order is always treated as the main order.
                        order.BookOrderId = this.OnlineOrderId;
                        consumptionOrderId = order.OrderId;
                        order.OrderSource = (int)OnlineOrderSourceType.OffLine;
                        OrderBiz.Instance.UpdateOrder(order, "BookOrderId,OrderSource");
                    }
                }
                if (YmsService.Instance.IsEnable)
                {
                    // With this service enabled, the booked dishes are replaced by the dish list
                    // it returns for the booking.
                    Dishes = YmsService.Instance.GetYmsOrderDishList(BookInfo.BookId);
                }
                //如果预订已点项目不为空则保存到订单
                if (Dishes != null && Dishes.Count > 0 && autoOrderDish)
                {
                    // Works on a repriced copy, so the booking's own Dishes keep their booked
                    // prices.
                    var orderDishes = ObjectCopyUtil.DeepCloneByEmit(Dishes, null);
                    new ReFetchDishPrice(memberInfo, firstTable.DiningTableTypeId).ReFetch(ref orderDishes);
                    BusinessLogicBiz.RemoveNotSaleDishes(orderDishes, false);
                    if (orderDishes.Count > 0)
                    {
                        var saveDishesDTO = new DALLALIN.RMS.DTO.DataModel.SaveOrderDishViewModel()
                        {
                            IsAllowBill = false,
                            IsPrintKit = true,
                            IsSnack = false,
                            IsUseTran = false,
                            OrderDishes = orderDishes,
                            OrderIds = orderIds,
                            SaleOutContinue = false,
                            SaleOutDishes = null,
                            NeedCheckPrice = false
                        };
                        BusinessService.Instance.CreateDiningOrderDish(saveDishesDTO);
                    }
                }

                //订单支付信息
                DiningOrderInfo mainDiningOrder = null;
                // Online payments go to the single order, or in a group to the order marked main.
                if (orders.Count == 1)
                {
                    mainDiningOrder = orders[0];
                }
                else
                {
                    mainDiningOrder = orders.Find(o => o.IsMain == 1);
                }
                var paymentItems = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(onlinePayments, mainDiningOrder.ConsumptionId, autoOrderDish ? PaymentFromOnlineType.OnlineAuto : PaymentFromOnlineType.OnlineManual);
                //实际点的菜
                var actualDishes = OrderBiz.Instance.GetOrderDishesByOrderId(mainDiningOrder.OrderId);
                if (useXaTransactionManager)
                {
                    // Ticket ids come from the converted payment items. The returned text is run
                    // below as a statement against the RZB database.
                    var useTicketIds = paymentItems.FindAll(o=>o.TicketId>0).Select(o=>(uint)o.TicketId).ToList();
                    if (useTicketIds != null && useTicketIds.Count > 0)
                    {
                        //将预订单绑定的优惠券改为已使用
                        strUsedTicketInfos = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ConsumptionSettle.GetTicketPayParams(paymentItems, actualDishes), (uint)ServiceContext.Current.User.StaffId, mainDiningOrder.ConsumptionId);
                    }
                }
                ConsumptionOrder.ImportPayment(paymentItems, actualDishes, mainDiningOrder.ConsumptionId, onlinePayments);

                //要入库的数据。因为订单使用的事务管理器和优惠券小程序的事务管理器不是一个，所以在提交时会造成数据不一致，因BookToOrder方法结束，使用此方法生成原始订单事务
                if (!string.IsNullOrWhiteSpace(strUsedTicketInfos))
                {
                    //调用sql的方法会提交RMS事务，生成的事务不受当前RMS事务管理器控制
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(strUsedTicketInfos);
                }

                //会员信息
                if (memberInfo!=null) {
                    // The member card is applied to the first order id returned by order creation.
                    var consumption = new ConsumptionSettle(orderIds [0], LoadROMDataType.FromROM);
                    consumption.UseMemberCard(memberInfo);
                }
                    

                //同步预订单的餐台关联
                var bookOrderData = ROMReservationProxy.Instance.BookTableSeat((uint)this.OnlineOrderId,consumptionOrderId);
                ReservationBiz.Instance.SaveReservation(bookOrderData, OnlineOrderId, false);
                //事务提交
                if (useXaTransactionManager)
                {
                    //提交小程序累加型支付插件使用的事务管理器
                    tranMgrRzb.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {

                //回滚累加型支付插件的事务
                if (tranMgrRzb != null)
                {
                    tranMgrRzb.XARollback();
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                throw ex;
            }

            return orders;
        }

        /// <summary>
        /// 简单检查是否满足入座条件
        /// </summary>
        public void CheckCanBookToOrder()
        {
            // Seating needs a Normal booking whose hold time has not yet passed.
            if (this.BookInfo.OrderStatus != (int)BookStatusType.Normal)
            {
                throw new BusinessException("只有正常状态的记录才能预订入座！");
            }
            if (this.BookInfo.HoldTime < RMSDateTime.Now)
            {
                throw new BusinessException("已超过保留时间，不能入座！");
            }
        }

        /// <summary>
        /// 是否需要叫座
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSelectTableForBookToOrder()
        {
            // Table selection is needed when nothing is booked, or when a booked non-virtual table
            // is not free. Booked tables missing from the full table list do not count.
            if (Tables.Count == 0)
            {
                return true;
            }

            List<DiningTableViewModel> allTables = BusinessService.Instance.FindDiningTableList();
            foreach (var table in Tables)
            {
                if (allTables.Exists(o => o.DiningTableId == table.DiningTableId && o.VirtualTableSerial == 0 && o.DiningTableStatus != DiningTableStatusType.Free))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 取消
        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel(int reasonId)
        {
            // Only Normal bookings can be cancelled. The proxy records the reason and the current
            // staff id, and its reply is stored locally.
            if (BookInfo.OrderStatus != (int)BookStatusType.Normal)
            {
                throw new BusinessException("只有正常状态的记录才能取消！");
            }
            var bookOrderData = ROMReservationProxy.Instance.CancelBookOrder(OnlineOrderId, reasonId, (int)ServiceContext.Current.User.StaffId);
            ReservationBiz.Instance.SaveReservation(bookOrderData, OnlineOrderId, true);
            //餐台状态下行方，修改状态为 定期作业中
            YidingService.Instance.CreatedCancelBookTableTask(bookOrderData.Book.BookId);
            YmsService.Instance.CreatedCancelBookTableTask(bookOrderData.Book.BookId);
        }
        #endregion

        #region 确认
        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
            if (BookInfo.OrderStatus != (int)BookStatusType.Normal)
            {
                throw new BusinessException("只有'正常'状态的订单才能操作");
            }

            // Switches the confirmation: if ConfirmedComing is already 1 the request sends 0,
            // otherwise 1.
            PosBookConfirmYesPModel model = new PosBookConfirmYesPModel()
            {
                OnlineOrderId = (uint)OnlineOrderId,
                yesNo = BookInfo.ConfirmedComing == 1 ? 0 : 1
            };
            var bookOrderData = ROMReservationProxy.Instance.BookConfirmYes(model);
            ReservationBiz.Instance.SaveReservation(bookOrderData, (int)model.OnlineOrderId, true);
        }
        #endregion

        /// <summary>
        /// 退定金
        /// </summary>
        public void RefundAmount(int payMentPatternId, decimal returnAmount)
        {
            // Refunds are allowed only on cancelled bookings that still hold some deposit.
            // ActualBookAmount is 0 unless a deposit payment pattern was resolved on load.
            if (this.BookInfo.OrderStatus != (int)BookStatusType.Canceled)
            {
                throw new BusinessException("只有取消状态的预订单可以退订金");
            }

            if (this.ActualBookAmount <= 0)
            {
                throw new BusinessException("预订定金已退完！");
            }
            // The refund goes out with the current business date, operator and terminal, and the
            // reply replaces the locally stored booking.
            PosBookRefundAmountPModel model = new PosBookRefundAmountPModel()
            {
                BusinessDate = DALLALIN.RMS.Business.BusinessSettingBiz.Instance.CurrentBusinessDate,
                Deposit = returnAmount,
                OnlineOrderId = (uint)OnlineOrderId,
                OperatorId = (uint)ServiceContext.Current.User.StaffId,
                PayMentPatternId = (uint)payMentPatternId,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId
            };
            var bookOrderData = ROMReservationProxy.Instance.BookRefundAmount(model);
            ReservationBiz.Instance.SaveReservation(bookOrderData, OnlineOrderId, true);
        }
    }
}
