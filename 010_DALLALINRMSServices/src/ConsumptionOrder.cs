/*
 * Wraps one dining order, the other orders that share its bill, and the table operations run
 * against them: opening, adding and sharing tables, swapping, cancelling, merging, editing the
 * table header, moving dishes into or out of temporary packages, batch price changes and importing
 * payments. Instance methods read EnterOrder and RelatedOrders, check their statuses, open a
 * database transaction, lock the order row with LockOrder, write through OrderBiz and raw SQL,
 * then call CorrectConsumptionAndDiningOrder and UpdateOrderAmount so the consumption rows and
 * bill totals match the new order rows. Only after commit do they write the POS operation log and
 * start follow-up notification tasks. Static helpers such as AddOrders, UpdateOrderAmount and
 * LockOrder hold no per-instance state, and a shared lock object serialises table opening inside
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 消费单；聚合了订单及相关工具
    /// </summary>
    public class ConsumptionOrder : ConsumptionBase
    {
        /// <summary>
        /// Loaded lazily from the member cache the first time it is read and the order carries a
        /// MemberCardId above zero; later reads return the cached object even if the order's card
        /// id changes. With a card id of 0 the property returns null.
        /// </summary>
        public MemberCardViewModel MemberCard
        {
            get
            {
                if (memberCard == null && EnterOrder.Order.MemberCardId > 0)
                {
                    memberCard = MemberBiz.Instance.GetMemberCardFormDbCache(EnterOrder.Order.MemberCardId);
                }
                return memberCard;
            }
        }
        /// <summary>
        /// Backing field for MemberCard; stays null until the first read finds a positive
        /// MemberCardId.
        /// </summary>
        private MemberCardViewModel memberCard;
        /// <summary>
        /// 是否是虚拟餐台
        /// </summary>
        public bool IsVirtualTable
        {
            get
            {
                // A serial above zero marks an order that shares a physical table as a numbered
                // extra seat (CuttingTable gives out these serials); 0 means the order sits on the
                // table itself.
                return EnterOrder.Order.VirtualTableSerial > 0;
            }
        }

        /// <summary>
        /// Both ids are read straight from EnterOrder, so they throw if the constructor found no
        /// order with the requested id and left EnterOrder null.
        /// </summary>
        public long OrderId
        {
            get
            {
                return EnterOrder.Order.OrderId;
            }
        }

        public int TableId
        {
            get
            {
                return EnterOrder.Order.DiningTableId;
            }
        }

        /// <summary>
        /// 当前订单信息
        /// </summary>
        public DiningOrder EnterOrder { get; set; }

        /// <summary>
        /// 相关的订单数据
        /// </summary>
        public List<DiningOrder> RelatedOrders { get; set; }

        /// <summary>
        /// 是否正常订单
        /// </summary>
        public bool IsTakeUp
        {
            get
            {
                // Enumerable.All is true for an empty list, so with no related orders every status
                // property here reports true. The status properties are not complements of each
                // other: a group with one taken order and one pre-billed order makes IsTakeUp,
                // IsPreBill and IsOver all false.
                return RelatedOrders.All(o => o.Order.OrderStatus == (int)DiningOrderStatus.Take);
            }
        }

        /// <summary>
        /// 是否预结单
        /// </summary>
        public bool IsPreBill
        {
            get
            {
                // True only when every order sharing the bill is in the Bill state; one still
                // taken order makes it false.
                return RelatedOrders.All(o => o.Order.OrderStatus == (int)DiningOrderStatus.Bill);
            }
        }

        /// <summary>
        /// 是否已完结
        /// </summary>
        public bool IsOver
        {
            get
            {
                // True only when every related order is finished; CheckIsOver uses this, so a
                // partly finished group still passes that check.
                return RelatedOrders.All(o => o.Order.OrderStatus == (int)DiningOrderStatus.Over);
            }
        }

        /// <summary>
        /// 是否是未结账/预结账的
        /// </summary>
        public bool IsTakeUpOrPreBill
        {
            get
            {
                // Each order may be either taken or pre-billed independently; used by
                // CheckIsNotTakeUpOrPreBill before a table is shared.
                return RelatedOrders.All(o => o.Order.OrderStatus == (int)DiningOrderStatus.Take || o.Order.OrderStatus == (int)DiningOrderStatus.Bill);
            }
        }

        /// <summary>
        /// 是否是快餐订单
        /// </summary>
        public bool IsSnackOrder
        {
            get
            {
                // Requires every related order to be a snack order; a group mixing properties is
                // neither snack nor normal.
                return RelatedOrders.All(o => o.Order.OrderProperty == (int)OrderPropertyType.Snack);
            }
        }

        /// <summary>
        /// 是否是普通订单
        /// </summary>
        public bool IsNormalOrder
        {
            get
            {
                // CheckIsNotTakeUp and CheckIsNotTakeUpOrPreBill require this, so most table
                // operations refuse snack orders.
                return RelatedOrders.All(o => o.Order.OrderProperty == (int)OrderPropertyType.Normal);
            }
        }

        /// <summary>
        /// 旧的构造函数
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="fetchDishes"></param>
        public ConsumptionOrder(long orderId, bool fetchDishes)
        {
            // RelatedOrders is filled by InitOrder and EnterOrder is then picked out of that list
            // by id, so EnterOrder is null when the list holds no order with this id.
            RelatedOrders = InitOrder(orderId, fetchDishes, false);
            EnterOrder = RelatedOrders.Find(o => o.Order.OrderId == orderId);
        }

        /// <summary>
        /// Convenience form that always loads dishes.
        /// </summary>
        public ConsumptionOrder(long orderId) : this(orderId, true)
        {

        }

        /// <summary>
        /// 根据订单Id得到订单数据
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DiningOrder GetOrder(long orderId)
        {
            // A missing id yields a new empty DiningOrder instead of null, so callers can read its
            // fields without a null check but must not take its default values as real data.
            var order = RelatedOrders.Find(o => o.Order.OrderId == orderId);
            //没有找到返回一个默认的
            if (order == null)
            {
                return new DiningOrder();
            }
            return order;
        }

        /// <summary>
        /// 把新增的菜品追加到当前订单的菜品中
        /// </summary>
        /// <param name="dishes"></param>
        public void AddDishes(IEnumerable<OrderDishViewModel> dishes)
        {
            // Only dishes of this order are taken; the order keeps them in memory, saving is left
            // to the caller.
            var list = dishes.Where(o => o.DiningOrderId == OrderId).ToList();
            // Nothing happens when none of the given dishes belong to this order; the list is
            // created first so EnterOrder.AddDishes has somewhere to append.
            if (list.Count > 0)
            {
                if (EnterOrder.AllDishes == null)
                {
                    EnterOrder.AllDishes = new List<OrderDishViewModel>();
                }
                EnterOrder.AddDishes(list);
            }
        }

        /// <summary>
        /// 获取当前订单中，哪些菜品需要称重？
        /// </summary>
        /// <returns></returns>
        public List<OrderDishViewModel> FindNeedWeightDishes()
        {
            // Refuses when every related order is finished, then gathers dishes from all orders on
            // the bill, not only EnterOrder, keeping those CanConfigWeight accepts.
            CheckIsOver();
            var result = new List<OrderDishViewModel>();
            foreach (var order in RelatedOrders)
            {
                var dishes = order.Dishes.FindAll(o => CanConfigWeight(o));
                if (dishes != null && dishes.Count > 0)
                {
                    dishes.ForEach(o => result.Add(o));
                }
            }
            return result;
        }


        /// <summary>
        /// 检查是否需要选择什么类型的免餐位
        /// </summary>
        /// <returns></returns>
        public IsFreeDishType CheckModifyDiningTableHeaderPrompt(ModifyTableDTO modifyTable)
        {
            // Only a normal, fully taken order may change its header, so the prompt check applies
            // the same rule as ModifyDiningTableHeader.
            CheckIsNotTakeUp();

            var dishes = EnterOrder.Dishes;
            // Only tea-type lines (the per-person seat charge lines) matter for the free-seat
            // prompt.
            dishes = dishes.FindAll(o => o.TeaType == (int)OrderDishTeaType.Tea);
            var isFreeDishes = dishes.GroupBy(d => new { d.DishId, d.DishPortionsId }).ToList();
            // Grouping does not narrow the test: it passes when any non-return free tea line has a
            // net quantity (DishNum minus DishReturnCount) above the new people count. Example: a
            // free seat line of 6 with 0 returned and peopleNum 4 gives 6 > 4, so a free type is
            // returned for the caller to prompt on.
            if (isFreeDishes.Exists(d => d.ToList().Exists(o => o.ReturnOrderDishId == 0 && o.DishNum - o.DishReturnCount > modifyTable.peopleNum && o.IsFreeDish > 0)))
            {
                // The returned type comes from the first free tea line in the list, which need not
                // be the line that met the quantity test.
                return (IsFreeDishType)dishes.Find(d => d.IsFreeDish > 0).IsFreeDish;
            }
            // None means the new people count does not undercut any free seat line and no prompt
            // is needed.
            return IsFreeDishType.None;
        }

        /// <summary>
        /// 修改订单信息，日志无
        /// </summary>
        /// <param name="modify"></param>
        public void ModifyDiningTableHeader(ModifyTableDTO modifyTable)
        {
            // Database changes come first; the in-memory cart is adjusted only if
            // BeginModifyDiningTableHeader returns without throwing.
            BeginModifyDiningTableHeader(modifyTable);

            //修改购物车中，现在新增的菜品
            var cartDishes = GetShoppingCarDishes();

            //修改排位餐位的数量为人数
            var oldPackageFees = cartDishes.FindAll(o => o.TeaType == (int)OrderDishTeaType.Tea && !o.IsDoneOrder);
            // Unsent seat charge lines in the cart take the new people count as their quantity;
            // the int is turned into a decimal through its string form.
            if (oldPackageFees != null && oldPackageFees.Count > 0)
            {
                oldPackageFees.ForEach(o => o.DishNum = decimal.Parse(modifyTable.peopleNum.ToString()));
            }

            //将购物车中的菜品统一修改服务员
            if (GetOrderWaiterType() == WaiterType.CurrentLogin)
                cartDishes.ForEach(o => o.Waiter = modifyTable.userId);

            //更新时间戳
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
        }

        /// <summary>
        /// 修改订单信息，主要实现代码
        /// </summary>
        /// <param name="modify"></param>
        private void BeginModifyDiningTableHeader(ModifyTableDTO modifyTable)
        {
            // BeginModifyDiningTableHeader writes header fields, may move the whole bill to a new
            // main order, reconciles seat charge lines with the people count, then recalculates
            // the bill, all inside one transaction.
            LogUtil.WriteBizLog("修改台头开始");

            //0.检查合法性
            CheckIsNotTakeUp();

            // entOrdInfo and updateOrderInfo are the same object, EnterOrder.Order; only
            // dataOrdInfo, a deep copy taken before any change, keeps the old values for the log
            // comparison after commit.
            var entOrdInfo = EnterOrder.Order;

            var dataOrdInfo = ObjectCopyUtil.DeepClone(entOrdInfo);

            //1.构建更新的实体类
            var updateOrderInfo = EnterOrder.Order;
            // These fields change on the cached order at once; they reach the database later
            // through UpdateOrder with an explicit field list.
            updateOrderInfo.Waiter = modifyTable.userId;
            updateOrderInfo.PeopleNum = modifyTable.peopleNum;
            updateOrderInfo.BusinessTimespanId = modifyTable.businessTimeId;
            updateOrderInfo.DiningRemark = modifyTable.diningRemark;
            // A null table card number is stored as an empty string so the later comparison and
            // the column never see null.
            updateOrderInfo.TableCardNo = modifyTable.tableCardNo == null ? string.Empty : modifyTable.tableCardNo;

            var sql = string.Empty;

            LogUtil.WriteBizLog(string.Format("修改台头信息【餐台ID：{0}；订单ID：{1}】", EnterOrder.Table.DiningTableId, updateOrderInfo.OrderId));

            //支持修改主台
            //切换主台的情形（下单后，通过修改主台功能切换了主台）
            //备注：由于支持加台时选主台，因此必须允许此功能切换除挂账的主台
            bool canChangeMainTable = false; //能修改主台
            // The involved flags record which kinds of payment on the old whole bill must be moved
            // in the second data store if the main order changes.
            bool involvedOnlinePayModify = false;//可能会涉及线上支付修改
            bool involvedCouponPayModify = false;//可能会涉及优惠的修改
            bool involvedDepositModify = false;  //可能会涉及到押金的修改
            bool involvedTicketModify = false;  //可能会涉及票券的修改
            // The switch case: this order belongs to a group (GroupSerial above zero), is not its
            // main order, and the caller asks to make it main. Ticket payments, member-card
            // payments (member and card ids set) and member payments without a card each raise
            // their own flag.
            if (updateOrderInfo.IsMain == 0 && updateOrderInfo.GroupSerial > 0 && modifyTable.IsMainTable)
            {
                var existsPayList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(updateOrderInfo.WholeBillId, true);
                if (existsPayList.Exists(o => o.TicketId > 0))
                {
                    involvedTicketModify = true;
                }
                if (existsPayList.Exists(o => o.MemberId > 0 && o.MemberCardId > 0))
                {
                    involvedOnlinePayModify = true;
                }
                if (existsPayList.Exists(o => o.MemberId > 0 && o.MemberCardId == 0))
                {
                    involvedCouponPayModify = true;
                }
                // canChangeMainTable only chooses the XA transaction; the main-table SQL below
                // runs under the same three conditions whether or not any payment flag was raised.
                if (involvedCouponPayModify || involvedOnlinePayModify || involvedTicketModify)
                {
                    canChangeMainTable = true;
                }
            }

            //2.修改数据
            Evt.Framework.DataAccess.TransactionManager xaTxManager = null;

            try
            {

                // An XA transaction is used when flows in the RZB data store must change together
                // with the local rows; otherwise a local transaction is enough.
                if (canChangeMainTable)
                {
                    xaTxManager = DbUtil.GetTransactionManager();
                    xaTxManager.XAStart();
                }
                else
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                // Locks the order row and throws unless it is still taken or pre-billed, so a
                // change made elsewhere since the order was loaded aborts the edit.
                LockOrder(OrderId, new List<DiningOrderStatus>() { DiningOrderStatus.Take, DiningOrderStatus.Bill });

                //处理切换主台的情形（下单后，通过修改主台功能切换了主台）
                if (updateOrderInfo.IsMain == 0 && updateOrderInfo.GroupSerial > 0 && modifyTable.IsMainTable)
                {

                    // wholeBillId is the old bill id being replaced; consumptionId is this order's
                    // own id, which becomes the new whole bill and consumption id.
                    var wholeBillId = updateOrderInfo.WholeBillId;
                    var consumptionId = updateOrderInfo.OrderId;

                    //将整单ID变更为最新订单ID
                    sql = @"
                    UPDATE dining_order SET is_main=0, whole_bill_id='{0}',consumption_id='{0}' WHERE whole_bill_id='{1}'; #更新整单标识
                    UPDATE dining_order SET is_main=1 WHERE order_id='{0}'; #修改主台
                    UPDATE consumption_payment SET consumption_id = '{0}' WHERE consumption_id='{1}'; #付款信息转移到新的单上，这里还要处理线上的消费ID（挂账，票券，会员付款）
                    UPDATE consumption_member_trade SET consumption_id = '{0}' WHERE consumption_id='{1}'; #修改会员快照数据
                    UPDATE `consumption_online_pay` SET `consumption_id` = '{0}',`order_whole_bill_id`='{0}' WHERE order_whole_bill_id='{1}';#修改在线支持
                    UPDATE `online_order_mapping` SET consumption_id = '{0}' WHERE consumption_id='{1}'; #修改线上订单映射表
                    UPDATE online_bank_pay SET consumption_id = '{0}' WHERE consumption_id='{1}'; #修复银行卡支付
                    UPDATE consumption_coupon_detail SET consumption_id = '{0}' WHERE consumption_id='{1}'; #修复优惠
                    UPDATE consumption_deposit SET consumption_id = '{0}' WHERE consumption_id='{1}'; #修复押金
                    UPDATE dining_order o1,dining_order o2 SET o1.book_order_id = o2.book_order_id,o2.book_order_id=0 WHERE o1.order_id='{0}' AND o2.order_id='{1}';#交易预订ID
                    ";

                    //有反结账的，需要处理反结账数据
                    if (updateOrderInfo.RepaymentCount > 0)
                    {
                        //反结账数据
                        sql = sql + @"
UPDATE repayment_consumption SET consumption_id='{0}' WHERE consumption_id = '{1}'; #修复反结账数据
UPDATE consumption c1,consumption c2 SET c1.serial_number = c2.serial_number,c2.serial_number='' WHERE c2.consumption_id='{1}' AND c1.consumption_id='{0}';#修复消费数据
";
                    }

                    // {0} is the order being promoted to main. {1} is the previous whole bill id.
                    // Every statement moves rows from the old id to the new one.
                    sql = string.Format(sql, consumptionId, wholeBillId);

                    // The statements run as one batch inside the open transaction, so a failure in
                    // any of them rolls back all.
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);

                    // Only payment kinds flagged earlier need their stored flows rewritten; the
                    // proxy returns the SQL for the RZB store, and an empty or blank result means
                    // nothing there has to change.
                    if (involvedTicketModify || involvedCouponPayModify || involvedOnlinePayModify)
                    {
                        //如果有涉及因为个人原因产生的支付修改（直接挂账，产生了票券，产生的会员支付，会员用积分抵扣），存储流水的支付数据修改
                        sql = ROMConsumptionProxy.Instance.UpdateConsumptionFlows((uint)wholeBillId, (uint)consumptionId, involvedOnlinePayModify, involvedCouponPayModify, involvedTicketModify, (uint)updateOrderInfo.BusinessTimespanId);
                        if (!string.IsNullOrWhiteSpace(sql))
                        {
                            DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql);
                        }

                    }
                }

                //处理消费记录内部市别（因为较正功能启用12和13，有些未下单消费记录处理）
                sql = "UPDATE consumption SET business_timespan_id = '{0}' WHERE consumption_id = '{1}' AND consumption_status='{2}'";
                // Only a consumption still in the taken state gets the new business timespan;
                // finished ones keep theirs.
                sql = string.Format(sql, updateOrderInfo.BusinessTimespanId, updateOrderInfo.OrderId, (int)DiningOrderStatus.Take);
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);

                //2.更新餐台信息
                //2.1更新订单表字段
                var updateFileds = "people_num,man_people_num,lady_people_num,waiter,BusinessTimespanId,dining_remark,table_card_no";

                // The field list also names man_people_num and lady_people_num, so whatever values
                // the cached order holds for them are written too.
                OrderBiz.Instance.UpdateOrder(updateOrderInfo, updateFileds);

                //2.2如果指定了服务员，需要更新菜的服务员
                if (modifyTable.userId > 0)
                {

                    // A user id of 0 leaves dish waiters unchanged; otherwise every active dish
                    // (status_code 1) of this order takes the new waiter.
                    var waiterSql = "UPDATE order_dish  SET waiter='{0}' WHERE status_code=1 AND dining_order_id='{1}'";
                    waiterSql = string.Format(waiterSql, modifyTable.userId, updateOrderInfo.OrderId);

                    DbUtil.DataManager.IData.ExecuteNonQuery(waiterSql);
                }

                //2.3修改收费ID
                if (modifyTable.timerChargeId > 0)
                {
                    // Only running timers (is_stop 0) of this order switch to the new charge
                    // offer; a timerChargeId of 0 or less leaves timers untouched.
                    sql = string.Format("UPDATE `dining_order_timer` SET `time_charge_offer_id` = '{0}' WHERE dining_order_id={1} AND is_stop=0", (modifyTable.timerChargeId == 0 ? "" : modifyTable.timerChargeId.ToString()), updateOrderInfo.OrderId);

                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }

                //2.4 修改宴会桌数
                if (modifyTable.tableBanquetNum > 1)
                {
                    // Counts of 1 or less are ignored, so an existing banquet count is never reset
                    // here; a missing extend row is created, an existing one is written only when
                    // the count differs.
                    var orderExtend = OrderBiz.Instance.GetOrderExtend(updateOrderInfo.OrderId);
                    if (orderExtend == null)
                    {
                        orderExtend = new DiningOrderExtendInfo
                        {
                            OrderId = updateOrderInfo.OrderId,
                            TableBanquetNum = modifyTable.tableBanquetNum
                        };
                        OrderBiz.Instance.AddOrderExtend(orderExtend);
                    }
                    else
                    {
                        if (orderExtend.TableBanquetNum != modifyTable.tableBanquetNum)
                        {
                            orderExtend.TableBanquetNum = modifyTable.tableBanquetNum;
                            OrderBiz.Instance.UpdateOrderExtend(orderExtend, "table_banquet_num");
                        }
                    }
                }

                // Cart dishes are appended to the order's dishes; cart lines of another order are
                // removed by the filter further down.
                var listDishes = EnterOrder.Dishes;
                if (UserOrderDishDataBiz.Instance.OrderData != null)
                {
                    //购物车中的菜品
                    listDishes.AddRange(UserOrderDishDataBiz.Instance.OrderData.Dishes);
                }



                //3.修改菜品表信息
                if (listDishes.Count > 0)
                {
                    // The highest SortIndex is taken before filtering, across every dish and cart
                    // line, so a new seat line always sorts after all existing lines.
                    var maxSortIndex = listDishes.Max(o => o.SortIndex);
                    var deleteDishes = new List<OrderDishViewModel>();
                    var updateDishes = new List<OrderDishViewModel>();
                    var addDishes = new List<OrderDishViewModel>();

                    // Keeps only this order's seat charge lines that are not return records; these
                    // are reconciled with the new people count.
                    listDishes = listDishes.FindAll(o => o.DiningOrderId == updateOrderInfo.OrderId && o.TeaType == (int)OrderDishTeaType.Tea && !(o.ReturnOrderDishId > 0));

                    // Each dish and portion pair is handled on its own. Free lines come first by
                    // IsFreeDish descending, and free is their total net quantity.
                    listDishes.GroupBy(d => new { d.DishId, d.DishPortionsId }).ToList().ForEach(d =>
                    {
                        var dishs = d.ToList();
                        var paidDishs = dishs.FindAll(o => o.IsFreeDish == 0);
                        var freeDishs = dishs.FindAll(o => o.IsFreeDish > 0).OrderByDescending(o => o.IsFreeDish).ToList();
                        var free = freeDishs.Sum(o => o.DishNum - o.DishReturnCount);
                        var people = modifyTable.peopleNum;
                        // Free seats already cover everyone: every paid line is soft-deleted by
                        // setting StatusCode 0. Example: free 4 and people 3 drop all paid lines.
                        if (free >= people)
                        {
                            //免的数量已够人数，收费的全部删除
                            if (paidDishs.Count > 0)
                            {
                                paidDishs.ForEach(o =>
                                {
                                    o.StatusCode = 0;
                                    deleteDishes.Add(o);
                                });
                            }
                        }
                        else if (paidDishs.Count == 0)
                        {
                            // No paid line exists and free seats fall short: the first free line
                            // is cloned as a new paid line with a fresh id, current time and user,
                            // cooking prices cleared and no free or coupon marks.
                            if (freeDishs.Count > 0)
                            {
                                var data = ObjectCopyUtil.DeepClone(freeDishs[0]);

                                data.OrderDishId = SnowFlakeUtil.GetId();
                                data.CreatedOn = RMSDateTime.Now;
                                data.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                                data.IsAfterResettle = 0;
                                data.KitchenRemark = 0;
                                data.OrderDishStatus = 0;
                                data.OrderDate = RMSDateTime.Now;
                                data.StatusCode = 1;
                                data.Waiter = modifyTable.userId;
                                data.IsFreeDish = 0;
                                data.CouponOfferId = 0;
                                data.CookingPrice = 0;
                                data.ActualCookingPrice = 0;

                                data.SortIndex = ++maxSortIndex;
                                // The new line carries only the shortfall. Example: free 2 and
                                // people 5 give a paid line of 3.
                                data.DishNum = people - free;

                                addDishes.Add(data);
                            }
                        }
                        else
                        {
                            //选择要删除的数据

                            var existItems = new List<OrderDishViewModel>();

                            // Paid lines exist and free seats fall short: lines are walked in
                            // order, each either removed or resized until one line absorbs the
                            // remainder.
                            existItems.AddRange(paidDishs);

                            for (var i = 0; i < paidDishs.Count; i++)
                            {
                                // freeNum is what this line must hold so free plus all remaining
                                // paid lines equals people. Example: people 6, free 1, lines A net
                                // 3 and B net 4: for A, 6 - 1 - 7 + 3 = 1, so A becomes 1 and the
                                // total is 1 + 4 = 5.
                                var freeNum = people - free - existItems.Sum(o => o.DishNum - o.DishReturnCount) + (paidDishs[i].DishNum - paidDishs[i].DishReturnCount);

                                // A non-positive share removes the line and drops it from
                                // existItems, so the next line's share is counted without it.
                                // Example: people 3, free 1, A 3, B 4: A gets -2 and is removed; B
                                // then gets 3 - 1 - 4 + 4 = 2.
                                if (freeNum <= 0)
                                {
                                    paidDishs[i].StatusCode = 0;
                                    deleteDishes.Add(paidDishs[i]);
                                    existItems.Remove(paidDishs[i]);
                                }
                                else
                                {
                                    // DishNum is the gross quantity; it takes freeNum except when
                                    // the line already has more returned than freeNum, in which
                                    // case it is held at the returned count so it never drops
                                    // below it.
                                    if (freeNum - paidDishs[i].DishNum > 0)
                                    {
                                        paidDishs[i].DishNum = freeNum;
                                    }
                                    else if (paidDishs[i].DishReturnCount > freeNum)
                                    {
                                        paidDishs[i].DishNum = paidDishs[i].DishReturnCount;
                                    }
                                    else
                                    {
                                        paidDishs[i].DishNum = freeNum;
                                    }
                                    updateDishes.Add(paidDishs[i]);
                                    // The first line that keeps a positive share ends the walk;
                                    // later paid lines keep their quantities.
                                    break;
                                }
                            }
                        }
                    });

                    //反算单价，金额
                    if (updateDishes.Count > 0)
                    {
                        // Amounts are recalculated for every resized line, but only lines already
                        // sent (IsDoneOrder) are written here; cart lines change only in memory.
                        foreach (var p in updateDishes)
                        {
                            var dishInfoFileds = OrderBiz.Instance.CalculateDishInfoAmount(p);
                            if (p.IsDoneOrder)
                            {
                                OrderBiz.Instance.UpdateOrderDish(p, "DishNum," + string.Join(",", dishInfoFileds));
                            }
                        }
                    }

                    // New lines get their amounts before insertion so they are stored with prices
                    // already worked out.
                    if (addDishes.Count > 0)
                    {
                        foreach (var o in addDishes)
                        {
                            OrderBiz.Instance.CalculateDishInfoAmount(o);
                        }
                        var createInfos = new List<OrderDishInfo>();
                        addDishes.ForEach(o => createInfos.Add(o));
                        OrderBiz.Instance.AddOrderDish(createInfos);
                    }

                    // Deletion is soft: only the StatusCode column, now 0, is written.
                    if (deleteDishes.Count > 0)
                    {
                        var deleteInfos = new List<OrderDishInfo>();
                        deleteDishes.ForEach(o => deleteInfos.Add(o));
                        OrderBiz.Instance.UpdateOrderDish(deleteInfos, "StatusCode");
                    }
                }

                //4多订单支持，较正信息
                if (updateOrderInfo.GroupSerial > 0)
                {
                    // Grouped orders may leave consumption rows whose status no longer matches the
                    // orders; the shared correction fixes them.
                    CorrectConsumptionAndDiningOrder();
                }

                //5.更新订单的信息
                var relatedOrders = UpdateOrderAmount(updateOrderInfo.WholeBillId);
                var updatedOrder = relatedOrders.Orders.Find(o => o.Order.OrderId == OrderId);
                if (updatedOrder != null)
                {
                    // The first seat charge line with a positive quantity in the recalculated data
                    // is passed to the cross-order and kitchen display helpers so their counts
                    // follow the new people number.
                    var packageFee = updatedOrder.Dishes.Find(o => o.TeaType == (int)OrderDishTeaType.Tea && o.DishNum > decimal.Zero);
                    CrossOrderDish.ChangeCrossDishNum(packageFee);
                    KdsCrossOrderDish.ChangeCrossDishNum(packageFee, updatedOrder.Order);
                }


                // Commits whichever kind of transaction was begun above.
                if (canChangeMainTable)
                {
                    xaTxManager.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }

                //添加日志，必须在方法里面写法
                try
                {
                    var body = "餐桌：" + EnterOrder.Table.TableName;
                    // Only changed fields are appended to the log text. Example: people 4 to 6
                    // adds ，人数：4->6.
                    if (updateOrderInfo.PeopleNum != dataOrdInfo.PeopleNum)
                    {
                        body = body + string.Format("，人数：{0}->{1}", dataOrdInfo.PeopleNum, updateOrderInfo.PeopleNum);
                    }

                    // Staff are looked up only when the waiter changed; a missing staff record
                    // shows as an empty name.
                    if (updateOrderInfo.Waiter != dataOrdInfo.Waiter)
                    {
                        var oldInfo = StaffBiz.Instance.GetStaffById(dataOrdInfo.Waiter);
                        var newInfo = StaffBiz.Instance.GetStaffById(updateOrderInfo.Waiter);

                        body = body + string.Format("，服务员：{0}->{1}", oldInfo == null ? string.Empty : oldInfo.StaffDisplayName, newInfo == null ? string.Empty : newInfo.StaffDisplayName);
                    }

                    if (updateOrderInfo.TableCardNo != dataOrdInfo.TableCardNo)
                    {
                        body = body + string.Format("，台卡号：{0}->{1}", dataOrdInfo.TableCardNo, updateOrderInfo.TableCardNo);
                    }

                    //记录一下日志
                    OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.TableHeading,
                                              new OperationLogViewModelNew()
                                              {
                                                  BillId = updateOrderInfo.OrderId,
                                                  BillSerial = dataOrdInfo.SerialNumber,
                                                  OperationDetail = body,
                                                  Authorizer = ServiceContext.Current.LastOperateAuthorizer
                                              });
                }
                catch
                {
                    //无处理
                }

            }
            catch (Exception ex)
            {
                // Rolls back the kind of transaction that was begun, logs the full exception and
                // replaces it with a generic business message for the caller.
                DbUtil.ClearPools(ex);
                if (canChangeMainTable)
                {
                    xaTxManager.XARollback();
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                LogUtil.Error("修改头台错误" + ex.ToString(), ex);
                throw new BusinessException("操作失败！");
            }


            LogUtil.WriteBizLog("修改台头结束");
        }

        /// <summary>
        /// 修改市别（非开台操作）
        /// </summary>
        /// <param name="modifyTable"></param>
        public void ModifyBusinessTimespan(ConsumptionSettle settle, BusinessTimespanInfo businessTimespan)
        {
            // Missing or invalid input returns without doing anything.
            if (settle == null || settle.Consumption == null || businessTimespan== null || businessTimespan.BusinessTimespanId <= 0)
            {
                return;
            }

            // A finished consumption cannot change its business timespan.
            if (settle.Consumption.ConsumptionStatus == (int)DiningOrderStatus.Over)
            {
                throw new MessageException("消费单已经完结，无法调整市别！");
            }

            try
            {
                DbUtil.DataManager.BeginTransaction();
                // The consumption row changes only while its status is 1, and each order in the
                // settlement then takes the same timespan.
                var sql = string.Format("UPDATE consumption SET business_timespan_id = '{0}' WHERE consumption_id = '{1}' AND consumption_status=1", businessTimespan.BusinessTimespanId, settle.Consumption.ConsumptionId);
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                settle.Orders.ForEach(o =>
                {
                    o.Order.BusinessTimespanId = businessTimespan.BusinessTimespanId;
                    OrderBiz.Instance.UpdateOrder(o.Order, "BusinessTimespanId");
                });

                // The operation log is written inside the transaction, so it rolls back with the
                // data.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.TableHeading,
                      new OperationLogViewModelNew()
                      {
                          BillId = settle.Consumption.ConsumptionId,
                          BillSerial = settle.Consumption.SerialNumber,
                          OperationDetail = string.Concat("修改营业市别 => ", businessTimespan.Name)
                      });

                DbUtil.DataManager.CommitTransaction();

                LogUtil.WriteBizLog(string.Format("消费单ID:{0},修改营业市别,市别[id:{1},名称:{2}]", settle.Consumption.ConsumptionId,businessTimespan.BusinessTimespanId,businessTimespan.Name));
            }
            catch (Exception ex)
            {
                // A failure is logged and rolled back, and nothing is rethrown, so the caller
                // returns normally either way.
                LogUtil.Error("修改市别异常", ex);
                DbUtil.DataManager.RollbackTransaction();
            }
        }


        /// <summary>
        /// 加台操作
        /// </summary>
        /// <param name="list"></param>
        /// <param name="bussinTimespanId"></param>
        public List<long> AddOrderByAddMoreTable(List<int> diningTableIds, int peopleNum, int bussinTimespanId)
        {
            LogUtil.WriteBizLog(string.Format("加台操作开始【主单ID；{0}；加的餐台ID：{1}；】", this.OrderId, string.Join<int>(",", diningTableIds)));

            // An empty table list is refused before any status check.
            if (diningTableIds == null || diningTableIds.Count < 1)
            {
                throw new BusinessException("1060005"); //选择加台的餐位不能空
            }

            CheckIsNotTakeUp();

            // Orders that have been re-settled cannot gain tables.
            if (EnterOrder.Order.RepaymentCount > 0)
            {
                throw new BusinessException("反结账的餐台不能加台！");
            }

            // The new orders share the caller's people count and timespan and get an empty remark.
            var addOrder = new AddOrderDTO
            {
                diningTableIds = diningTableIds,
                peopleNum = peopleNum,
                diningRemark = string.Empty,
                businessTimespanId = bussinTimespanId,
            };

            // With MainOrder set, AddOrders treats this as a group, reusing or creating a group
            // serial and marking this order as main; MainTableId 0 keeps every new order non-main.
            var addOrderProperty = new AddOrderPropertyDTO
            {
                orderSource = OrderSourceType.None,
                orderProperty = OrderPropertyType.Normal,
                isCutTable = false,
                MainTableId = 0,
                MainOrder = EnterOrder.Order
            };

            var diningOrders = AddOrders(addOrder, addOrderProperty, true);
            // The first new order's id is used as the bill id in the log entry.
            var diningOrder = diningOrders[0];

            var listTableName = new List<string>();
            var returnList = new List<long>();
            // Virtual orders are named with their serial appended, e.g. table 12 with serial 2
            // reads 12-2.
            diningOrders.ForEach(o =>
            {
                listTableName.Add(TableBiz.Instance.GetDiningTableNameById(o.DiningTableId) + (o.VirtualTableSerial > 0 ? "-" + o.VirtualTableSerial : string.Empty));
                returnList.Add(o.OrderId);
            });

            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.AddTable,
                                                new OperationLogViewModelNew()
                                                {
                                                    BillId = diningOrder.OrderId,
                                                    BillSerial = string.Empty,
                                                    OperationDetail = string.Format("将餐桌 {0} 加台 {1}", EnterOrder.Table.TableName, string.Join("，", listTableName)),
                                                    Authorizer = ServiceContext.Current.LastOperateAuthorizer
                                                });
            LogUtil.WriteBizLog("加台操作结束");

            return returnList;
        }

        /// <summary>
        /// 撤销开台
        /// </summary>
        public void CancelTable()
        {
            // Cancelling an open table is refused unless this order is a normal taken order with
            // nothing attached: not main, not re-settled, table busy, no dishes, no timers, no
            // payments, deposits or booking deposits.
            LogUtil.WriteBizLog("撤销开台开始【餐台ID：" + EnterOrder.Order.DiningTableId.ToString() + "】");

            CheckIsNotTakeUp();

            if (EnterOrder.Order.IsMain == 1)
            {
                throw new MessageException("主台不能撤销开台");
            }

            if (EnterOrder.Order.RepaymentCount > 0)
            {
                throw new MessageException("反结账的餐台不允许撤销开台");
            }

            //只有是Busy的时候才能取消开台
            if (EnterOrder.Table.DiningTableStatus != DiningTableStatusType.Busy)
            {
                throw new MessageException("只有状态为“占用”的餐台才支持撤销开台！");
            }

            if (EnterOrder.Dishes.Count() > 0)
            {
                throw new MessageException("已下单的餐台不能撤销开台！");
            }

            if (EnterOrder.OrderTimers != null && EnterOrder.OrderTimers.Count > 0)
            {
                throw new MessageException("当前餐台存在有效的计时记录，不能撤销开台！");
            }

            // Comma list of payment pattern codes passed to the payment lookup; any match blocks
            // the cancel.
            var validPayments = ((int)PaymentPatternType.MemberCard).ToString() + "," + 8.ToString() + "," + 128.ToString();
            if (ConsumptionPaymentBiz.Instance.FindConsumptionPaymentList(EnterOrder.Order.WholeBillId, validPayments).Count() > 0)
            {
                throw new BusinessException("存在付款记录或付款过的订单不能撤销开台");
            }

            // Any payment on the whole bill also blocks the cancel.
            if (ConsumptionPaymentBiz.Instance.GetByConsumptionId(EnterOrder.Order.WholeBillId,false).Count() > 0)
            {
                throw new BusinessException("存在付款记录,订单不能撤销开台");
            }

            if (ConsumptionDepositBiz.Instance.GetConsumptionDeposit(EnterOrder.Order.ConsumptionId).DepositPayment.Count > 0)
            {
                throw new BusinessException("当前餐台有押金，不能撤销开台");
            }

            if (ConsumptionPaymentBiz.Instance.GetBookDeposit(EnterOrder.BookOrderId).Count() > 0)
            {
                throw new BusinessException("存在支付订金，不能撤销开台");
            }

            // The dining config is read before the transaction starts; it decides the table's
            // status after cancelling.
            var config = BusinessSettingBiz.Instance.GetDiningConfig();

            try
            {
                DbUtil.DataManager.BeginTransaction();

                // Locks the row and throws unless it is still taken, so a concurrent order or
                // settlement stops the cancel.
                LockOrder(OrderId, new List<DiningOrderStatus>() { DiningOrderStatus.Take });

                //更新订单信息
                EnterOrder.Order.StatusCode = 0;
                // The order is soft-deleted and finished, and its ConsumptionId goes back to its
                // own id, detaching it from a group bill.
                EnterOrder.Order.SyncStatus = 0;
                EnterOrder.Order.ConsumptionId = OrderId;
                EnterOrder.Order.OrderStatus = (int)DiningOrderStatus.Over;
                OrderBiz.Instance.UpdateOrder(EnterOrder.Order, "StatusCode,SyncStatus,ConsumptionId,OrderStatus");

                //取消开台，应该将消费单也一起更新为取消的状态
                //这样可以不影响报表，否则报表可能会多一条记录
                string consumptionSql = "UPDATE consumption SET consumption_status ='{0}',serial_number='',status_code=0,sync_status=0 WHERE consumption_id='{1}'";
                // The consumption keyed by this order's id is closed, its serial cleared and
                // status code zeroed, so it no longer counts as an open bill.
                consumptionSql = string.Format(consumptionSql, (int)DiningOrderStatus.Over, EnterOrder.Order.ConsumptionId);
                DbUtil.DataManager.IData.ExecuteNonQuery(consumptionSql);
                SynConsumptionDataBiz.Instance.Create(EnterOrder.Order.ConsumptionId);

                //默认是“清台”状态的
                DiningTableStatusType tableStatus = DiningTableStatusType.Unoccupied;
                // The table becomes Unoccupied by default, or Free when the config clears tables
                // automatically.
                if (config != null && config.IsAutoClearTable == 1)
                {
                    tableStatus = DiningTableStatusType.Free;
                }
                //更新餐台状态为“空闲”或“空台”（取决于清台参数）
                TableStatusMappingBiz.Instance.UpdateTableStatus(OrderId, EnterOrder.Order.DiningTableId, tableStatus, EnterOrder.Order.VirtualTableSerial > 0);

                //如果只有主台和一个加台，而且都有合并标签，需要清掉
                if (RelatedOrders.Count == 2)
                {
                    // If only the main order and this one were in the group, the remaining order
                    // loses its group serial and main flag; RelatedOrders still holds this order,
                    // so a count of two means one other.
                    if (RelatedOrders.Exists(t => t.Order.GroupSerial > 0))
                    {
                        var mainOrder = RelatedOrders.Find(t => t.Order.OrderId != OrderId);
                        if (mainOrder != null)
                        {
                            mainOrder.Order.GroupSerial = 0;
                            mainOrder.Order.IsMain = 0;
                            OrderBiz.Instance.UpdateOrder(mainOrder.Order, "GroupSerial,IsMain");
                        }
                    }
                }

                //较正STATUS_CODE=1的状态
                CorrectConsumptionAndDiningOrder();

                // Logging and notifications happen only after commit.
                DbUtil.DataManager.CommitTransaction();

            }
            catch (Exception ex)
            {
                // The underlying message is appended to the business exception shown to the
                // caller.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("撤销开台出现错误", ex);
                throw new BusinessException("操作出现错误，" + ex.Message);
            }

            //记录日志
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.CancelTable,
                                                 new OperationLogViewModelNew()
                                                 {
                                                     BillId = OrderId,
                                                     BillSerial = EnterOrder.Order.SerialNumber,
                                                     OperationDetail = string.Format("餐桌 {0} 撤销开台", EnterOrder.Table.TableName),
                                                     Authorizer = ServiceContext.Current.LastOperateAuthorizer
                                                 });

            // Follow-up notifications run only when the cancel committed.
            LogUtil.WriteBizLog("撤销开台完成");

            AfterCancelTable(this.EnterOrder.Order.OrderId, this.EnterOrder.Table.TableSerial);
        }


        /// <summary>
        /// 撤销开台后需要做的其他操作
        /// </summary>
        /// <param name="diningOrderId">订单Id</param>
        /// <param name="tableSerial">餐台编号</param>
        private static void AfterCancelTable(long diningOrderId, string tableSerial)
        {
            // Each Book service gets a cancel task for the order and table; a failure is logged
            // and not rethrown.
            try
            {
                //取消订单到口碑
                Book.KbdService.Instance.CreateCancelOpenTableTask(diningOrderId, tableSerial);
                //通知艺丁点餐的餐桌被取消了
                Book.YmsService.Instance.CreateCancelOpenTableTask(diningOrderId, tableSerial);
                //通知微客来提货台有餐桌被取消了
                Book.WklService.Instance.CreateCancelOpenTableTask(diningOrderId, tableSerial);
                // The light call runs on a background task, so its exceptions do not reach this
                // catch.
                if (ConfigUtil.IsOpenTableWithTurnOnLight)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
                    {
                        ExternalDeviceService.Instance.AutoTurnOnLight(tableSerial, 2);
                    }));
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销开台的其他操作error", ex);
            }
        }

        /// <summary>
        /// 搭台操作
        /// </summary>
        /// <param name="list"></param>
        /// <param name="bussinTimespanId"></param>
        public ConsumptionOrder CuttingTable(int peopleNum, int bussinTimespanId, bool createNewTime = true)
        {
            // Shares the current physical table with a new order, which gets its own virtual seat
            // serial and its own bill.
            LogUtil.WriteBizLog("搭台操作开始【搭台餐台ID：" + EnterOrder.Table.DiningTableId.ToString() + "】");

            // A business timespan must be chosen.
            if (bussinTimespanId <= 0)
            {
                throw new BusinessException("请选择市别！");
            }

            //搭台的时候，餐台应该是“占台”状态或者是“预结“状态
            CheckIsNotTakeUpOrPreBill("只有“占用”或“预结”状态的餐台才能搭台");

            // Only the taken or pre-billed state allows sharing; the new order reuses the table id
            // and the current time charge offer, converted to an int with 0 as fallback.
            var returnOrders = new List<DiningOrderInfo>();

            //开台专用
            var addOrder = new AddOrderDTO
            {
                diningTableIds = new List<int> { EnterOrder.Order.DiningTableId },
                peopleNum = peopleNum,
                diningRemark = string.Empty,
                businessTimespanId = bussinTimespanId,
                createTime = createNewTime,
                timerChargeId = TryConvertUtil.ToInt(EnterOrder.TimeChargeOfferId, 0),
            };

            // isCutTable makes AddOrders skip the free-table check, which would always fail on an
            // occupied table, and give the order a virtual serial.
            var addOrderProperty = new AddOrderPropertyDTO
            {
                orderSource = OrderSourceType.None,
                orderProperty = OrderPropertyType.Normal,
                isCutTable = true
            };

            // With one table and no MainOrder this is not a group, so the new order's bill is its
            // own id.
            returnOrders = AddOrders(addOrder, addOrderProperty, true);

            ConsumptionOrder to = null;

            // Only a single returned order is wrapped and logged; otherwise null is returned.
            if (returnOrders.Count == 1)
            {
                // The new order is loaded without dishes since it has none yet.
                to = new ConsumptionOrder(returnOrders[0].OrderId, false);

                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.SplitTable,
                                                    new OperationLogViewModelNew()
                                                    {
                                                        BillId = returnOrders[0].OrderId,
                                                        BillSerial = returnOrders[0].SerialNumber,
                                                        OperationDetail = string.Format("将餐桌 {0} 搭台 {1} ", EnterOrder.Table.TableName, to.EnterOrder.Table.TableName),
                                                        Authorizer = ServiceContext.Current.LastOperateAuthorizer
                                                    });
            }

            LogUtil.WriteBizLog("搭台操作结束");
            return to;
        }

        /// <summary>
        /// 换台操作
        /// </summary>
        /// <param name="list"></param>
        /// <param name="bussinTimespanId"></param>
        public List<LocalPrintReturnResult> SwapTable(int aimTableId, bool isPrint, int timeChargeId = 0, bool isChangePrice = false)
        {
            // Moves this order to a free physical table in one transaction, optionally repricing
            // dishes and restarting timers, and prints a kitchen slip when asked.
            LogUtil.WriteBizLog(string.Format("换台开始【原餐台：{0}；目标餐台：{1}】", this.TableId, aimTableId));
            // Collects the order and new table name for the kitchen slip printed later in the
            // transaction.
            var kitOrderCollection = new KitOrderCollection(KitPrintType.SwapTable);
            DiningTableViewModel newTable = null;
            var printResults = new List<LocalPrintReturnResult>();
            // Only a normal, fully taken order can be moved.
            CheckIsNotTakeUp();

            try
            {
                // The target table and then this order are locked before reading the target's
                // state, so two moves to the same table cannot both see it free.
                DbUtil.DataManager.BeginTransaction();

                //锁定要换的目标餐台
                TableBiz.Instance.LockTableStatus(aimTableId);
                //锁定要换的主台及餐台
                LockOrder(OrderId, new List<DiningOrderStatus>() { DiningOrderStatus.Take, DiningOrderStatus.Bill });

                //找到目标餐台信息，找到的是空台（虚拟空台可能找到多个）
                newTable = OrderBiz.Instance.FindDiningTable(aimTableId).Find(o => o.VirtualTableSerial == 0);

                // Only the physical entry of the target (serial 0) is checked; it must be free and
                // not a virtual table.
                if (newTable == null || newTable.DiningTableStatus != DiningTableStatusType.Free)
                {
                    throw new BusinessException("只能换到空台！");
                }
                //换台请换到实际餐位
                if (newTable.IsVirtualTable)
                {
                    throw new BusinessException("不能换到虚拟台！");
                }
                // The print entry is registered now but printed only if isPrint is set.
                kitOrderCollection.Add(this.OrderId, null, newTable.TableName);

                //修改消费单信息
                var orderInfo = new DiningOrderInfo
                {
                    OrderId = this.OrderId,
                    DiningTableId = aimTableId,
                };

                // A virtual order becomes a plain order on the target table, with serial 0.
                if (IsVirtualTable)
                {
                    //如果是是换到空台的情形，需要把订单对应的虚拟状态改为0
                    //虚拟台换虚拟台，不改
                    orderInfo.VirtualTableSerial = 0;
                }

                // The old table becomes Unoccupied by default, or Free if tables clear
                // automatically; leaving a virtual seat always frees it.
                var newTableStatus = DiningTableStatusType.Unoccupied;

                var config = BusinessSettingBiz.Instance.GetDiningConfig();
                if (config != null && config.IsAutoClearTable == 1)
                {
                    newTableStatus = DiningTableStatusType.Free;
                }

                //虚拟台换虚拟台，清除虚拟状态
                //虚拟台一定会清除之前的开台占用状态
                if (IsVirtualTable)
                {
                    newTableStatus = DiningTableStatusType.Free;    //虚拟台换虚拟台，需要将之前的虚拟台清除台位状态
                }

                // Only table id and virtual serial are written from the partial orderInfo object.
                OrderBiz.Instance.UpdateOrder(orderInfo, "virtual_table_serial,dining_table_id");

                //更新餐台状态
                TableStatusMappingBiz.Instance.UpdateTableStatus(OrderId, this.TableId, newTableStatus, IsVirtualTable);

                //换台发现台位已经不对了
                var tableOrderIds = TableStatusMappingBiz.Instance.GetByTableId(orderInfo.DiningTableId).FindAll(o => o.DiningOrderId > 0).Select(o => o.DiningOrderId).ToList();
                // After the move, any other physical order mapped to the target means someone took
                // it meanwhile, and the whole move rolls back.
                if (tableOrderIds.Count > 0)
                {
                    var selectSql = string.Format("SELECT COUNT(*) FROM dining_order WHERE order_id IN({0}) AND virtual_table_serial = 0;", string.Join<long>(",", tableOrderIds));
                    if ((TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(selectSql))) > 0)
                    {
                        throw new MessageException("目标餐台已被占用");
                    }
                }

                //add dining table status log
                TableStatusMappingBiz.Instance.Add(new TableStatusMappingInfo()
                {
                    CreatedOn = RMSDateTime.Now,
                    DiningOrderId = OrderId,
                    DiningTableId = orderInfo.DiningTableId,
                    TableStatus = (int)DiningTableStatusType.Busy,
                });

                //重新刷价格
                if (isChangePrice)
                {
                    // Repricing uses the new table's type and floor; only already sent dishes are
                    // saved, cart lines change in memory.
                    var changedDishes = SwapTableChangePrice(OrderId, newTable);
                    foreach (var d in changedDishes)
                    {
                        if (d.IsDoneOrder)
                        {
                            OrderBiz.Instance.UpdateOrderDish(d);
                        }
                    }
                }

                // Cross-order marks are reset and kitchen display records follow the dishes to the
                // new table.
                CrossDishBiz.Instance.SetCrossDishMark(EnterOrder.Dishes.Select(o => o.OrderDishId).ToList(), CrossDishMarkType.Normal);
                KdsCrossDishBiz.Instance.SwapTable(EnterOrder.Dishes.Select(o => o.OrderDishId).ToList(), newTable.DiningTableId, newTable.TableName);
                KdsCrossDishBiz.Instance.SetCrossDishMark(EnterOrder.Dishes.Select(o => o.OrderDishId).ToList(), CrossDishMarkType.Normal);
                //更新账单信息
                UpdateOrderAmount(OrderId);

                //修改计时信息
                if (timeChargeId != -1)
                {
                    // A timeChargeId of -1 leaves timers alone. Otherwise running timers are
                    // stopped and restarted, unless their offer equals the new table type's offer
                    // and that offer reverse-calculates from consumption.
                    var allowAutoTimeCharge = true;   //是否反结账重新计算计时
                    var timers = DiningOrderTimerBiz.Instance.FindByOrderId(OrderId).Where(t => t.IsStop == 0);
                    var newTableInfo = TableBiz.Instance.GetDiningTableById(orderInfo.DiningTableId);
                    if (newTableInfo != null && timers != null && timers.Count() > 0)
                    {
                        var tableType = TableTypeBiz.Instance.FindDiningTableTypeById(newTableInfo.DiningTableTypeId);

                        if (tableType != null)
                        {
                            if ((timers.FirstOrDefault()?.TimeChargeOfferId ?? "") == tableType.TimeChargeOfferId.ToString())
                            {
                                //是否换台前后收费项目未做变动了
                                var tableCharge = TimeChargeOfferBiz.Instance.FindTimeChargeOfferDetailById(TryConvertUtil.ToInt(tableType.TimeChargeOfferId, 0));

                                if (tableCharge != null && tableCharge.TimeChargeType == (int)TimeChargeType.ReverseCalculateConsumption)
                                {
                                    allowAutoTimeCharge = false;
                                }
                            }
                        }
                    }

                    // Each running timer is stopped at the current time, then a new forced running
                    // timer is created from the refreshed order; a timeChargeId of 0 falls back to
                    // the table type's offer.
                    if (allowAutoTimeCharge)
                    {
                        foreach (var t in timers)
                        {
                            t.IsStop = 1;
                            t.EndTime = RMSDateTime.Now;
                            DiningOrderTimerBiz.Instance.ModifyDiningOrderTimer(t);
                        }
                        CreateOrderTimer(OrderBiz.Instance.GetOrder(OrderId), timeChargeId, true);
                    }
                }

                if (isPrint)
                {
                    // Printing runs inside the transaction, so a print failure rolls back the
                    // move.
                    printResults = PrintBiz.Instance.PrintKitDishBill(kitOrderCollection);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure, including the occupied-target check, rolls back and reaches the
                // caller as a business exception with the original message.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("换台出现错误", ex);
                throw new BusinessException("操作出现错误，" + ex.Message);
            }

            //记录日志
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ChangeTable,
                                                 new OperationLogViewModelNew()
                                                 {
                                                     BillId = OrderId, //如果开了多台，会出现不准确的情况
                                                     BillSerial = EnterOrder.Order.SerialNumber,
                                                     OperationDetail = string.Format("将餐桌 {0} 转换到 {1}", EnterOrder.Table.TableName, newTable.TableName),
                                                     Authorizer = ServiceContext.Current.LastOperateAuthorizer
                                                 });

            LogUtil.WriteBizLog("换台结束");

            // Notifications and lights run only after a successful commit.
            AfterTableChange(this.EnterOrder.Table, newTable);

            return printResults;
        }

        /// <summary>
        /// 换台后，需要做的其他事情
        /// </summary>
        /// <param name="oldTable"></param>
        /// <param name="newTable"></param>
        private void AfterTableChange(DiningTableViewModel oldTable, DiningTableViewModel newTable)
        {
            try
            {
                // Both tasks run in the background; the catch below sees only failures to start
                // them, not errors inside them.
                System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
                {
                    //易订点单的处理
                    Book.YidingService.Instance.CreatedSwapTableTask(oldTable.OrderId, newTable.TableSerial);
                    //更新口碑订单到对应的虚拟台位
                    Book.KbdService.Instance.CreatedSwapTableTask(oldTable.OrderId, oldTable.TableSerial, newTable.TableSerial);
                    //通知点餐的切换了餐位
                    Book.YmsService.Instance.CreatedSwapTableTask(oldTable.OrderId, newTable.TableSerial);
                    //通知微客来提货台有餐桌转台
                    Book.WklService.Instance.CreatedSwapTableTask(oldTable.OrderId, newTable.TableSerial);
                }));
                if (ConfigUtil.IsOpenTableWithTurnOnLight)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
                    {
                        // The old table gets code 2 and the new one code 1, as in the cancel and
                        // open paths.
                        ExternalDeviceService.Instance.AutoTurnOnLight(oldTable.TableSerial, 2);
                        ExternalDeviceService.Instance.AutoTurnOnLight(newTable.TableSerial, 1);
                    }));
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("换台后的操作error", ex);
            }
        }

        /// <summary>
        /// 餐桌换台改价
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private List<OrderDishViewModel> SwapTableChangePrice(long orderId, DiningTableViewModel table)
        {
            // Reprices the whole order for a new table in two passes: ordinary lines with their
            // package children first, then return records copied from the lines they return.
            var listDishes = EnterOrder.Dishes;
            var _allDishes = new List<OrderDishViewModel>();
            // The member card is used for pricing only when the card's payment rule allows member
            // preferences on this order.
            var canUseMemberPreferential = IsCanUseMemberPreferential(orderId, this.MemberCard);
            var refetchPrice = new ReFetchDishPrice(canUseMemberPreferential ? MemberCard : null, table.DiningTableTypeId, table.FloorSettingId);
            listDishes.ForEach(o =>
            {
                // A top-level line is repriced together with its package children; _allDishes
                // passes the lines already repriced to ReFetch.
                if (o.ReturnOrderDishId <= 0 && !o.IsPackageDishChild)
                {
                    var list = new List<OrderDishViewModel>();
                    list.Add(o);
                    list.AddRange(OrderDishExtend.GetPackageChildDishes(listDishes, o.OrderDishId));
                    refetchPrice.ReFetch(list, _allDishes);
                    _allDishes.AddRange(list);
                }
            });
            listDishes.ForEach(o =>
            {
                // A return record takes every price and discount field from its repriced original,
                // then has its amounts recalculated, so returns offset the original at the same
                // new price.
                if (o.ReturnOrderDishId > 0)
                {
                    var drOrgDish = _allDishes.Find(d => d.OrderDishId == o.ReturnOrderDishId);
                    o.SalePrice = drOrgDish.SalePrice;
                    o.MemberPrice = drOrgDish.MemberPrice;
                    o.SpecialPrice = drOrgDish.SpecialPrice;
                    o.DishPriceOrg = drOrgDish.DishPriceOrg;
                    o.PriceOfferId = drOrgDish.PriceOfferId;
                    o.MemberDiscount = drOrgDish.MemberDiscount;
                    o.MemberCouponOfferId = drOrgDish.MemberCouponOfferId;
                    o.NormalDiscount = drOrgDish.NormalDiscount;
                    o.Discount = drOrgDish.Discount;
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                    _allDishes.Add(o);
                }
            });
            // The returned list holds every repriced line, parents, children and returns alike.
            return _allDishes;
        }


        /// <summary>
        /// 并台/取消并台
        /// </summary>
        /// <param name="list"></param>
        public void MergeTableOrCancelMergeTable(List<long> mergeOrderIds, List<long> cancelMergeOrderIds)
        {
            LogUtil.WriteBizLog("并台/取消并台操作开始");
            // Null id lists are treated as empty, so the same method can merge only, cancel only,
            // or both.
            mergeOrderIds = mergeOrderIds ?? (new List<long>());
            cancelMergeOrderIds = cancelMergeOrderIds ?? (new List<long>());

            // The table list is a snapshot used for status checks and table names; it is refreshed
            // after orders are transferred.
            var allTable = BusinessService.Instance.FindDiningTableList();

            //1.对合并的主订单检验有效性
            var mainOrder = allTable.Find(o => o.OrderId == OrderId);
            // This order must appear on a busy table.
            if (mainOrder == null || DiningTableStatusType.Busy != mainOrder.DiningTableStatus)
            {
                throw new BusinessException("1060011");
            }
            CheckMainOrderCanMerge(mainOrder);

            //2.对合并的从订单检验有效性
            //2.1看看订单还是不是空闲的
            if (mergeOrderIds != null && mergeOrderIds.Count > 0)
            {
                // Each order to merge must still be on a non-free table and not locked by another
                // user; the lock holder's name goes into the error.
                mergeOrderIds.ForEach(o =>
                {
                    var table = allTable.Find(t => t.OrderId == o);
                    if (table == null || table.DiningTableStatus == DiningTableStatusType.Free)
                    {
                        throw new BusinessException("要合并的餐台状态已变化，请重新操作");
                    }
                    var option = TableBiz.Instance.CheckTableLocked(table.WholeBillId);
                    if (option != null)
                    {
                        var loginNameAndRealName = UserBiz.Instance.GetLoginNameAndRealNameByUserId(option.LockUser);
                        throw new BusinessException(string.Format("餐台{0}被{1}正在操作！", table.TableName, loginNameAndRealName));
                    }
                });
            }

            //多订单哪些数据需要同步
            IDataDictionCollect dishData = new OrderDishConfigKeyValueCollect();

            //所有相关的订单
            var relateOrders = OrderBiz.Instance.FindRelationOrders(mainOrder.OrderId);
            // Starts from every order already related to this one and adds each valid merge
            // candidate; candidates that no longer exist are skipped.
            var listOrders = new List<DiningOrderInfo>();
            listOrders.AddRange(relateOrders);
            mergeOrderIds.ForEach(orderId =>
            {
                var order = OrderBiz.Instance.GetOrder(orderId);
                if (order != null)
                {
                    CheckSubTableCanMerge(order);
                    listOrders.Add(order);
                }
            });

            // Any order on the combined list whose bill has an active payment stops the whole
            // operation before the transaction opens.
            CheckCanMergeOrCancelByPayment(listOrders, allTable);

            var cancelMergeTableName = new List<string>();
            var cancelMergeTableWidthWholeOrderName = string.Empty;
            var mergeTableName = new List<string>();

            try
            {
                DbUtil.DataManager.BeginTransaction();

                //先取消订单
                cancelMergeOrderIds.ForEach(orderId =>
                {
                    // A cancelled order must already be related; it becomes its own bill,
                    // ungrouped and not main.
                    var order = relateOrders.Find(t => t.OrderId == orderId);
                    if (order != null)
                    {
                        cancelMergeTableName.Add(allTable.Find(o => o.OrderId == order.OrderId).TableName);
                        order.WholeBillId = order.OrderId;
                        order.ConsumptionId = order.OrderId;
                        order.SyncStatus = 0;
                        order.GroupSerial = 0;
                        order.IsMain = 0;
                        OrderBiz.Instance.UpdateOrder(order, "WholeBillId,GroupSerial,SyncStatus,IsMain,ConsumptionId");
                    }
                });

                // Cancelled orders drop out of the list that is regrouped below.
                listOrders.RemoveAll(o => cancelMergeOrderIds.Contains(o.OrderId));

                #region 处理切割订单及加台

                // With TransferOrderAndMerge on, each other order is rebuilt as a virtual seat on
                // this table: a shared order is cut, backdated to the original creation time,
                // takes the old order's data, and the old table is cancelled.
                if (DeviceConfig.Default.TransferOrderAndMerge)
                {
                    listOrders.ForEach(addOrder =>
                    {
                        // This order stays as it is and serves as the table the others are moved
                        // onto.
                        if (addOrder.OrderId == OrderId)
                        {
                            return;
                        }

                        var originOrder = OrderBiz.Instance.GetOrder(addOrder.OrderId);

                        //1、原单加台，切割虚拟子订单
                        var toMainOrder = CuttingTable(originOrder.PeopleNum, originOrder.BusinessTimespanId, false);
                        toMainOrder.EnterOrder.Order.CreatedOn = addOrder.CreatedOn;
                        OrderBiz.Instance.UpdateOrder(toMainOrder.EnterOrder.Order, "CreatedOn");

                        //将新加的台变成虚拟台
                        addOrder.VirtualTableSerial = toMainOrder.EnterOrder.Order.VirtualTableSerial;

                        //2、原加台终止计时
                        DiningOrderTimerBiz.Instance.StopOrderTimers(addOrder.OrderId);

                        //3、子订单数据转移到切割单
                        OrderBiz.Instance.TransferOrderDataToOrder(addOrder.OrderId, toMainOrder.OrderId);

                        //4、原加台撤销开台
                        var from = new ConsumptionOrder(addOrder.OrderId);
                        // CancelTable on the original order frees its table; its dishes were
                        // already transferred.
                        from.CancelTable();

                        //最终转变成的主台
                        addOrder.OrderId = toMainOrder.OrderId;
                    });

                    //重新获取餐台信息
                    allTable = BusinessService.Instance.FindDiningTableList();
                }

                #endregion

                if (listOrders.Count > 0)
                {
                    // One remaining order is simply ungrouped and becomes its own bill.
                    if (listOrders.Count == 1)
                    {
                        var order = listOrders[0];
                        order.WholeBillId = order.OrderId;
                        order.ConsumptionId = order.OrderId;
                        order.IsMain = 0;
                        order.SyncStatus = 0;
                        order.GroupSerial = 0;
                        OrderBiz.Instance.UpdateOrder(order, "WholeBillId,SyncStatus,GroupSerial,IsMain,ConsumptionId");
                    }
                    else
                    {
                        // The existing main order keeps its role; if none exists, this order
                        // becomes main and receives the next group serial.
                        var mainDiningOrder = listOrders.Find(o => o.IsMain == 1);
                        if (mainDiningOrder == null)
                        {
                            //如果没有主台的
                            mainDiningOrder = listOrders.Find(o => o.OrderId == this.OrderId);
                            if (mainDiningOrder == null)
                            {
                                throw new BusinessException("并台错误，未找到主台信息");
                            }
                            mainDiningOrder.GroupSerial = OrderBiz.Instance.GetMaxGroupSerial() + 1;
                        }
                        // The main order's own id is the bill id, which UpdateOrderAmount relies
                        // on when given a whole bill id.
                        mainDiningOrder.WholeBillId = mainDiningOrder.OrderId;
                        mainDiningOrder.ConsumptionId = mainDiningOrder.OrderId;
                        mainDiningOrder.IsMain = 1;
                        mainDiningOrder.SyncStatus = 0;
                        cancelMergeTableWidthWholeOrderName = allTable.Find(t => t.OrderId == mainDiningOrder.OrderId).TableName;

                        OrderBiz.Instance.UpdateOrder(mainDiningOrder, "WholeBillId,SyncStatus,GroupSerial,IsMain,ConsumptionId");

                        listOrders.RemoveAll(o => o.OrderId == mainDiningOrder.OrderId);
                        listOrders.ForEach(o =>
                        {
                            // Every other order points at the main bill and copies its member,
                            // member discount and group serial.
                            mergeTableName.Add(allTable.Find(t => t.OrderId == o.OrderId).TableName);
                            o.WholeBillId = mainDiningOrder.WholeBillId;
                            o.ConsumptionId = mainDiningOrder.ConsumptionId;
                            o.MemberId = mainDiningOrder.MemberId;
                            o.UsedMemberDiscount = mainDiningOrder.UsedMemberDiscount;
                            o.GroupSerial = mainDiningOrder.GroupSerial;
                            o.SyncStatus = 0;

                            if (!DeviceConfig.Default.TransferOrderAndMerge)
                            {
                                // Outside transfer mode, when MERGE_TABLE_WITH_VIRTUAL is 1, a
                                // physical order gets the next virtual serial for its table and a
                                // Free status row is added for that table.
                                if (dishData["MERGE_TABLE_WITH_VIRTUAL"].Equals("1") && o.VirtualTableSerial <= 0)
                                {
                                    //自动给并台的添加虚拟台
                                    o.VirtualTableSerial = OrderBiz.Instance.GetMaxDiningOrderVirturlSerial(o.DiningTableId);
                                    TableStatusMappingBiz.Instance.Add(new TableStatusMappingInfo()
                                    {
                                        DiningTableId = o.DiningTableId,
                                        TableStatus = (int)DiningTableStatusType.Free,
                                        CreatedOn = RMSDateTime.Now
                                    });
                                }
                            }

                            OrderBiz.Instance.UpdateOrder(o, "ConsumptionId,WholeBillId,GroupSerial,IsMain,MemberId,UsedMemberDiscount,VirtualTableSerial,SyncStatus");
                        });
                    }
                }

                //较正STATUS_CODE=1的状态
                CorrectConsumptionAndDiningOrder();

                //更新账单较正金额
                var listOrderIds = new List<long>();
                // The ids of this order, merged orders and cancelled orders are collected once
                // each.
                listOrderIds.Add(OrderId);
                mergeOrderIds.ForEach(o =>
                {
                    if (!listOrderIds.Contains(o))
                    {
                        listOrderIds.Add(o);
                    }
                });
                cancelMergeOrderIds.ForEach(o =>
                {
                    if (!listOrderIds.Contains(o))
                    {
                        listOrderIds.Add(o);
                    }
                });

                listOrders = OrderBiz.Instance.FindDiningOrderByIds(listOrderIds);
                // Each distinct bill among the reloaded orders is recalculated once.
                listOrders.GroupBy(o => o.WholeBillId).ToDictionary(k => k.Key, v => v).Keys.ToList().ForEach(o => UpdateOrderAmount(o));

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("并台/取消并台错误", ex);
                // The original exception reaches the caller after rollback.
                throw ex;
            }

            //记录日志
            var listLog = new List<string>();
            // Both log sentences are always written, even when one list is empty.
            listLog.Add(string.Format("将餐桌{0}并至{1}", string.Join("，", mergeTableName), cancelMergeTableWidthWholeOrderName));
            listLog.Add(string.Format("拆餐桌{0}", string.Join("，", cancelMergeTableName)));
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.CombineTable,
                                                 new OperationLogViewModelNew()
                                                 {
                                                     OperationDetail = string.Join("；", listLog),
                                                     Operator = (int)ServiceContext.Current.User.StaffId,
                                                 });

            LogUtil.WriteBizLog("并台/取消并台操作结束");
        }

        /// <summary>
        /// 检查主台能否允许并台/取消并台
        /// </summary>
        /// <param name="mainOrder"></param>
        private void CheckMainOrderCanMerge(DiningTableViewModel mainOrder)
        {
            // A missing main order is refused with a message code.
            if (mainOrder == null)
            {
                throw new BusinessException("1060003"); //没有找到对应的主订单信息
            }
        }

        /// <summary>
        /// 检查被合并的从台能否允许并台/取消并台
        /// </summary>
        /// <param name="subTable"></param>
        private void CheckSubTableCanMerge(DiningOrderInfo subTable)
        {
            // A table to merge must be taken, not already grouped, not a main order and never
            // re-settled.
            if (subTable == null || (int)DiningOrderStatus.Take != subTable.OrderStatus)
            {
                throw new BusinessException("1060009"); //并台只能合并占台的餐桌
            }

            if (subTable.GroupSerial > 0)
            {
                throw new BusinessException("1060013"); //被合并的餐台已是并台，请检查数据。
            }

            if (subTable.IsMain == 1)
            {
                throw new BusinessException("1060010"); //选中多台合并的情况下，只能有一个主位
            }

            if (subTable.RepaymentCount > 0)
            {
                throw new BusinessException("反结账的订单不能并台");
            }
        }

        /// <summary>
        /// 由于存在一个BUG，这里需要防止，客户端先付款，后并台，但由于BUG前端提示并台成功，其实没有并台
        /// 产生非常严重的脏数据问题
        /// 了结和重新开放现在的支持
        /// </summary>
        /// <param name="list"></param>
        private void CheckCanMergeOrCancelByPayment(List<DiningOrderInfo> list, List<DiningTableViewModel> tables)
        {
            // Issues one query per order for active payments on its bill, sent as a single batch.
            if (list == null || list.Count == 0 || tables == null || tables.Count == 0)
            {
                return;
            }

            var sql = new StringBuilder();

            list.ForEach(o =>
            {
                sql.AppendLine(string.Format("SELECT 1 FROM `consumption_payment` WHERE `consumption_id` = {0} AND status_code=1;", o.WholeBillId));

            });

            var ids = new List<long>();

            // Each statement yields one result table, empty when no row matches, so table i
            // belongs to list[i]. Example: orders A and B on bill 10 and C on bill 30 with a
            // payment on bill 10 mark A and B.
            var dataSet = DbUtil.DataManager.IData.ExecuteDataSet(sql.ToString(), false);
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                for (int i = 0; i < dataSet.Tables.Count; i++)
                {
                    if (dataSet.Tables[i] != null && dataSet.Tables[i].Rows.Count > 0)
                    {
                        ids.Add(list[i].OrderId);
                    }
                }
            }

            // Only flagged orders still shown in the table list are named; duplicates in the list
            // each produce their own entry.
            var result = tables.Join(ids, s => s.OrderId, t => t, (s, t) => s).ToList();
            if (result.Count == 0)
            {
                return;
            }

            // Throws listing the affected tables; nothing is changed before this point.
            throw new BusinessException(string.Format("餐台【{0}】存在付款方式，手动取消后才能并台/取消并台！", string.Join(",", result.Select(t => t.TableName))));

        }

        /// <summary>
        /// 将普通菜移出临时套餐
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="orderDishId"></param>
        public void MoveOutFromTempPackage(long orderDishId)
        {
            // Detaches a child line from a temporary group or banquet package, turning it into a
            // normal priced line and re-splitting the package price over the remaining children.
            var dish = EnterOrder.Dishes.Find(o => o.OrderDishId == orderDishId);
            if (dish.ReturnOrderDishId > 0)
            {
                throw new MessageException("不能对已退商品操作");
            }
            if (!dish.IsPackageDishChild)
            {
                throw new MessageException("只能对临时套餐子商品操作");
            }

            var mainDish = EnterOrder.Dishes.Find(o => o.OrderDishId == dish.BelongOrderDishId && o.IsMainPackage);
            var mainDishInfo = mainDish == null ? null : DishBiz.Instance.GetDish(mainDish.DishId);

            // The parent must be a main package line whose dish belongs to the group or banquet
            // category.
            if (mainDish == null || mainDishInfo == null || !(mainDishInfo.PackageCategory == (int)PackageCategoryType.Group || mainDishInfo.PackageCategory == (int)PackageCategoryType.Banquet))
            {
                throw new MessageException("只能对临时套餐子商品操作");
            }

            // A package with any returns cannot be changed.
            if (mainDish.DishReturnCount > 0)
            {
                throw new MessageException("套餐有过" + ROMConfig.ReturnDishDescption + "，不能操作");
            }

            // Evaluated before the transaction; the result decides whether the member card is used
            // for repricing.
            var hasMemberPromo = IsCanUseMemberPreferential(dish.DiningOrderId, this.MemberCard);
            try
            {
                DbUtil.DataManager.BeginTransaction();

                dish.BelongOrderDishId = 0;
                dish.DishProperty = (int)DishPropertyType.Common;
                // Cooking price becomes the sum of request prices times their counts, a count of 0
                // or less counting as 1. Example: 2.00 x 3 and 1.50 x 0 give 6.00 + 1.50 = 7.50.
                dish.ActualCookingPrice = dish.CookingPrice = dish.DishRequestList.Sum(o => o.RequestPrice * (o.RequestNum > 0 ? o.RequestNum : 1));
                dish.PriceType = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Normal;
                dish.DiscountType = (int)DishDiscountType.Ordinary;

                var refetchPrice = new ReFetchDishPrice(hasMemberPromo ? MemberCard : null, EnterOrder.Table.DiningTableTypeId);
                var toRefetchData = new List<OrderDishViewModel> { dish };
                // The line is repriced as an ordinary dish for the order's table type.
                refetchPrice.ReFetch(ref toRefetchData);

                // The moved line no longer matches because its BelongOrderDishId is now 0, so the
                // package price is split over the remaining children only.
                var allChildDishes = EnterOrder.Dishes.FindAll(o => o.BelongOrderDishId == mainDish.OrderDishId && o.IsPackageDishChild);
                OrderBiz.Instance.CalculatePackageSubDishPrice(mainDish, allChildDishes);

                var orderDishList = new List<OrderDishInfo>();
                // Children are renumbered right after the package and the moved line follows them.
                // Example: package at 10 with two children gives 11, 12, and 13 for the moved
                // line.
                var idx = 1;
                allChildDishes.ForEach(o =>
                {
                    o.SortIndex = mainDish.SortIndex + (idx++);
                });
                dish.SortIndex = mainDish.SortIndex + (idx++);
                orderDishList.Add(dish);
                orderDishList.Add(mainDish);
                orderDishList.AddRange(allChildDishes);
                OrderBiz.Instance.UpdateOrderDish(orderDishList);
                // Bill totals are recalculated inside the transaction.
                UpdateOrderAmount(dish.DiningOrderId);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("从临时套餐中移出操作错误", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw new MessageException("错误：" + ex.Message);
            }
        }

        /// <summary>
        /// 加到临时套餐中
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="orderDishId"></param>
        /// <param name="mainOrderDishId"></param>
        public void AddToTempPackage(long orderDishId, long mainOrderDishId)
        {
            // Attaches a sent, plain, unreturned, non-free dish line to an existing temporary
            // package, inherits its discounts, re-splits the price and renumbers every line.
            var dish = EnterOrder.Dishes.Find(o => o.OrderDishId == orderDishId);
            if (!dish.IsDoneOrder)
            {
                throw new MessageException("只能对已下单的商品操作");
            }
            if (dish.ExtendItemType == (int)OrderDishExtendItemType.CustomPackage)
            {
                throw new MessageException("只能选择普通商品操作");
            }
            if (dish.DishProperty != (int)DishPropertyType.Common)
            {
                throw new MessageException("只能选择普通商品操作");
            }
            if (dish.DishReturnCount > 0)
            {
                throw new MessageException("有过" + ROMConfig.ReturnDishDescption + "，不能操作");
            }
            if (dish.ReturnOrderDishId > 0)
            {
                throw new MessageException(ROMConfig.ReturnDishDescption + "不能操作");
            }
            if (dish.IsFreeDish != (int)IsFreeDishType.None)
            {
                throw new MessageException("赠送或兑换商品不能操作");
            }

            // The target must be a main package line of this order.
            var mainDish = EnterOrder.Dishes.Find(o => o.OrderDishId == mainOrderDishId && o.IsMainPackage);
            if (mainDish == null)
            {
                throw new MessageException("不存在临时套餐，无法操作");
            }

            try
            {
                DbUtil.DataManager.BeginTransaction();

                var allChildDishes = EnterOrder.Dishes.FindAll(o => o.BelongOrderDishId == mainDish.OrderDishId && o.IsPackageDishChild);

                // The new child is placed after the package's last child, or right after the
                // package when it has none.
                var lastSubDishOrderDishId = allChildDishes.Count > 0 ? allChildDishes[allChildDishes.Count - 1].OrderDishId : mainDish.OrderDishId;

                dish.BelongOrderDishId = mainDish.OrderDishId;
                dish.DishProperty = (int)DishPropertyType.TempPackageDish;
                dish.BelongOrderDishId = mainDish.OrderDishId;
                dish.Discount = mainDish.Discount;
                dish.MemberDiscount = mainDish.MemberDiscount;
                dish.NormalDiscount = mainDish.NormalDiscount;
                // A child has no cooking price and is no longer a seat charge or an extended item.
                dish.ActualCookingPrice = dish.CookingPrice = (decimal)0.0;
                dish.TeaType = (int)OrderDishTeaType.Normal;
                dish.ExtendItemId = 0;
                allChildDishes.Add(dish);

                //计算价格
                OrderBiz.Instance.CalculatePackageSubDishPrice(mainDish, allChildDishes);
                //排序
                var orderDishList = new List<OrderDishInfo>();
                var sortDishes = new List<OrderDishViewModel>();
                EnterOrder.Dishes.ForEach(d =>
                {
                    if (dish.OrderDishId != d.OrderDishId)
                    {
                        sortDishes.Add(d);
                    }
                });
                // All lines except the moved one are listed, and the moved one is inserted after
                // the anchor; if the anchor is missing, FindIndex gives -1 and it goes first.
                var lastIndex = sortDishes.FindIndex(o => o.OrderDishId == lastSubDishOrderDishId);

                sortDishes.Insert(lastIndex + 1, dish);
                orderDishList.Add(dish);
                orderDishList.Add(mainDish);
                orderDishList.AddRange(allChildDishes);
                OrderBiz.Instance.UpdateOrderDish(orderDishList);

                // Every line is renumbered 1..n and saved. Example: M, C1, X, Y moving Y under M
                // gives M 1, C1 2, Y 3, X 4.
                for (var i = 1; i <= sortDishes.Count; i++)
                {
                    sortDishes[i - 1].SortIndex = i;
                    OrderBiz.Instance.UpdateOrderDish(sortDishes[i - 1], "SortIndex");
                }
                UpdateOrderAmount(dish.DiningOrderId);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("加入到临时套餐中错误", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw new MessageException("错误：" + ex.Message);
            }
        }

        #region 函数

        /// <summary>
        /// 获取购物车的菜品
        /// </summary>
        /// <returns></returns>
        private List<OrderDishViewModel> GetShoppingCarDishes()
        {
            var cart = UserOrderDishDataBiz.Instance.OrderData;
            // An empty list is returned when there is no cart, it is empty, or it belongs to
            // another order.
            if (cart == null || cart.Dishes.Count == 0 || cart.OrderId != this.OrderId)
            {
                return (new List<OrderDishViewModel>());
            }

            return cart.Dishes;
        }

        /// <summary>
        /// 检查当前订单是否已经结账完了
        /// </summary>
        private void CheckIsOver(string errMsg = "")
        {
            if (IsOver)
            {
                // A custom message overrides the default one when given.
                throw new MessageException(string.IsNullOrWhiteSpace(errMsg) ? "订单已结账！" : errMsg);
            }
        }

        /// <summary>
        /// 检查当前订单是否占台状态
        /// </summary>
        private void CheckIsNotTakeUp(string errMsg = "")
        {
            // Both rules must hold: every related order normal and every one taken.
            if (!IsNormalOrder || !IsTakeUp)
            {
                throw new BusinessException(string.IsNullOrWhiteSpace(errMsg) ? "餐台状态已发生变化，请刷新后操作" : errMsg);
            }
        }

        /// <summary>
        /// 检查当前订单是否占台或预结状态
        /// </summary>
        private void CheckIsNotTakeUpOrPreBill(string errMsg = "")
        {
            // Like CheckIsNotTakeUp but pre-billed orders are also accepted.
            if (!IsNormalOrder || !IsTakeUpOrPreBill)
            {
                throw new BusinessException(string.IsNullOrWhiteSpace(errMsg) ? "餐台状态已发生变化，请刷新后操作" : errMsg);
            }
        }

        /// <summary>
        /// 获取订单点单状态
        /// </summary>
        /// <returns></returns>
        private WaiterType GetOrderWaiterType()
        {
            //忽略了缓存数据
            IDataDictionCollect iSysData = new OrderDishConfigKeyValueCollect();
            // The setting is read fresh on each call; a missing or unknown value falls back to
            // AfterOrder.
            WaiterType waiterType = WaiterType.AfterOrder;
            string key = iSysData["INPUT_WAITER_TYPE"];
            if (key == ((int)WaiterType.CurrentLogin).ToString())
                waiterType = WaiterType.CurrentLogin;
            else if (key == ((int)WaiterType.FirstOrder).ToString())
                waiterType = WaiterType.FirstOrder;
            else if (key == ((int)WaiterType.BeforeOrder).ToString())
                waiterType = WaiterType.BeforeOrder;
            else if (key == ((int)WaiterType.AfterOrder).ToString())
                waiterType = WaiterType.AfterOrder;
            return waiterType;
        }

        /// <summary>
        /// 修正消费单及订单的一些无效状态
        /// </summary>
        public static void CorrectConsumptionAndDiningOrder()
        {
            //1.修正错误的状态码
            var sql = @"
UPDATE consumption SET status_code=1, `sync_status` = '0'
WHERE consumption_id IN(SELECT `whole_bill_id` FROM dining_order WHERE order_status < 99 AND status_code=1 AND order_property=1)
AND consumption_status = 1 AND status_code=0 AND order_property=1;
UPDATE consumption
SET status_code=0, `member_card_id` = '0',  `member_id` = '0',  `money` = '0',  `discount` = '0',  `score` = '0',  `discount_amount` = '0',  `small_amount` = '0',
  `change_money` = '0',  `need_pay_amount` = '0',  `minimum_charge` = '0',  `source_fill_minimum_charge` = '0',  `fill_minimum_charge` = '0',  `original_pay_money` = '0',
  `source_service_fee` = '0',  `service_fee` = '0',  `invoice_money` = '0',  `manual_cut_money` = '0',  `is_free_service_fee` = '0',  `is_free_min_charge` = '0',
  `terminal_id` = '0',  `cut_authorizer` = '0',  `is_empty_consumption` = '1',  `is_has_free_dish` = '0',  `is_has_return_dish` = '0',
  `re_settle_count` = '0',  `sync_status` = '0',  `dish_sale_amount` = '0',  `dish_org_sale_amount` = '0',  `consumption_amount` = '0',
  `present_amount` = '0',  `special_preferential_amount` = '0',  `member_preferential_amount` = '0',  `preferential_amount` = '0',  `people_num` = '0',
  `order_num` = '0',  `other_preferential_amount` = '0',  `sale_income` = '0', `return_dish_amount` = '0'
  WHERE consumption_id NOT IN(SELECT `whole_bill_id` FROM dining_order WHERE order_status < 99 AND status_code=1 AND order_property=1)
AND consumption_status = 1 AND status_code=1 AND order_property=1;
";
            // The first statement reactivates any open normal consumption that is again the whole
            // bill of an active open order. The second blanks any open active normal consumption
            // no longer referenced that way, zeroing its amounts and marking it empty. It scans
            // the whole table, so it runs after every bill id change. Example: merging B into A
            // leaves consumption B unreferenced and blanks it; cancelling the merge reactivates
            // it.
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 开台流程（没有事务）
        /// </summary>
        /// <param name="addOrder"></param>
        /// <param name="addOrderProperty"></param>
        /// <param name="enabledTran">是否启用事务,如果启用事务，则不会锁定购物车</param>
        /// <returns></returns>
        public static List<DiningOrderInfo> AddOrders(AddOrderDTO addOrder, AddOrderPropertyDTO addOrderProperty, bool enabledTran)
        {

            // A business timespan and at least one table are required before anything is locked.
            if (addOrder.businessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别！");
            }

            if (addOrder.diningTableIds == null || addOrder.diningTableIds.Count == 0)
            {
                throw new BusinessException("请选择餐台！");
            }

            var returnOrders = new List<DiningOrderInfo>();

            //是否开多台

            var isMutilTable = addOrder.diningTableIds.Count > 1 || (addOrderProperty.MainOrder != null && addOrder.diningTableIds.Count > 0);

            // One template order is reused for every table, and a deep copy goes into the result
            // each time, so returned orders share no state.
            var defaultOrder = new DiningOrderInfo
            {
                DiningTableId = 0,
                DiningRemark = addOrder.diningRemark,
                PeopleNum = addOrder.peopleNum,
                Waiter = addOrder.waiter == null ? 0 : addOrder.waiter.StaffId,
                CreatedOn = RMSDateTime.Now,
                BeginTime = RMSDateTime.Now,
                OrderSource = (int)addOrderProperty.orderSource,
                BusinessTimespanId = addOrder.businessTimespanId,
                OrderProperty = (int)addOrderProperty.orderProperty,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                OrderStatus = (int)DiningOrderStatus.Take,
                BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate,
                StatusCode = (int)YesOrNo.Yes,
                TableCardNo = addOrder.tableCardNo,
                ManPeopleNum = addOrder.peopleNum,
                LadyPeopleNum = 0,
                CreatedBy = addOrder.createBy
            };

            // A creator id of 0 falls back to the current staff member.
            if (addOrder.createBy == 0)
            {
                defaultOrder.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            }


            //开台先锁定消费信息
            lock (lockOpenTable)
            {
                // The static lock serialises table opening across threads in this process only;
                // the database checks below also guard against other processes.
                try
                {
                    //由于客户端本地计算服务费因此这里不使用事务
                    if (enabledTran)
                    {
                        // Without enabledTran no transaction is begun, committed or rolled back
                        // here, so the writes run in whatever the caller holds.
                        DbUtil.DataManager.BeginTransaction();
                    }

                    //这里重新检查一下各个餐台状态，如果可用才开台
                    if (!addOrderProperty.isCutTable)
                    {

                        // Each table is locked and must be free; shared tables skip this since
                        // their table is occupied by design.
                        foreach (var id in addOrder.diningTableIds)
                        {
                            TableBiz.Instance.LockTableStatus(id);
                            var diningTableInfo = TableBiz.Instance.GetDiningTableById(id);
                            if (TableStatusMappingBiz.Instance.GetTableStatus(diningTableInfo) != DiningTableStatusType.Free)
                            {
                                throw new BusinessException(string.Format("“{0}”号餐台状态已发生变化，请刷新后操作。", diningTableInfo.TableName));
                            }
                        }
                    }

                    // Refused with a fixed error code when IsTranmc is set and the order count has
                    // reached 8.
                    if (ShopConfig.Instance.IsTranmc && OrderBiz.Instance.GetOrderCount() >= 8)
                    {
                        LogUtil.Error("不允许开更多的台，错误代码：1008888");
                        throw new MessageException("开台错误，错误代码：1008888");
                    }

                    //多订单有一个组号
                    var groupSerial = addOrderProperty.MainOrder == null ? 0 : addOrderProperty.MainOrder.GroupSerial;
                    // New orders join the main order's group and bill when MainOrder is given;
                    // otherwise both start at 0.
                    var wholeBillId = addOrderProperty.MainOrder == null ? 0 : addOrderProperty.MainOrder.WholeBillId;

                    // A group without a serial gets the next one, and an existing main order is
                    // marked main and written back.
                    if (isMutilTable && groupSerial == 0)
                    {
                        groupSerial = OrderBiz.Instance.GetMaxGroupSerial() + 1;
                        if(addOrderProperty.MainOrder != null)
                        {
                            addOrderProperty.MainOrder.GroupSerial = groupSerial;
                            addOrderProperty.MainOrder.IsMain = 1;
                            addOrderProperty.MainOrder.SyncStatus = 0;
                            OrderBiz.Instance.UpdateOrder(addOrderProperty.MainOrder, "GroupSerial,IsMain,SyncStatus");
                        }
                        
                    }

                    var mainTableOrderId = 0L;

                    foreach (var id in addOrder.diningTableIds)
                    {

                        //主台开台带餐
                        if (isMutilTable && id == addOrderProperty.MainTableId)
                        {
                            // Only the table matching MainTableId in a group is main; MainTableId
                            // 0 leaves every new order non-main.
                            defaultOrder.IsMain = 1;
                        }
                        else
                        {
                            defaultOrder.IsMain = 0;
                        }

                        // Each table gets a fresh id and serial number, and inherits the group's
                        // bill id, still 0 for a new group.
                        defaultOrder.OrderId = SnowFlakeUtil.GetId();
                        defaultOrder.DiningTableId = id;
                        defaultOrder.GroupSerial = groupSerial;
                        defaultOrder.SerialNumber = OrderSerialNumBiz.Instance.GetMaxDiningOrderSerialNumber();
                        defaultOrder.WholeBillId = wholeBillId;
                        defaultOrder.ConsumptionId = wholeBillId;
                        defaultOrder.SyncStatus = 0;

                        if (addOrderProperty.isCutTable)
                        {
                            // Shared tables get the next free virtual serial for that physical
                            // table.
                            defaultOrder.VirtualTableSerial = OrderBiz.Instance.GetMaxDiningOrderVirturlSerial(id);
                        }

                        //插入订单
                        OrderBiz.Instance.Add(defaultOrder);

                        //需要新建一条计时信息
                        if (addOrder.createTime)
                        {
                            // A timer is created only when requested, with the given charge offer
                            // or the table type's offer for 0.
                            CreateOrderTimer(defaultOrder, addOrder.timerChargeId, false);
                        }

                        if (addOrder.tableBanquetNum > 1)
                        {
                            var extend = new DiningOrderExtendInfo
                            {
                                OrderId = defaultOrder.OrderId,
                                TableBanquetNum = addOrder.tableBanquetNum
                            };

                            OrderBiz.Instance.AddOrderExtend(extend);
                        }

                        //开台要产生一个默认的消费单
                        var defaultConsumption = ConsumptionBiz.Instance.CreateDefaultConsumption(defaultOrder.SerialNumber, defaultOrder.OrderId, defaultOrder.BusinessTimespanId, (OrderPropertyType)defaultOrder.OrderProperty);
                        // Every order gets its own default consumption, keyed by its own id.
                        ConsumptionBiz.Instance.CreateConsumption(defaultConsumption);

                        //如果是多订单，则更有关的订单ID
                        if (isMutilTable && defaultOrder.WholeBillId <= 0 && defaultOrder.IsMain == 1)
                        {
                            // The first main order of a new group becomes the bill for all new
                            // orders.
                            mainTableOrderId = defaultOrder.OrderId;
                        }

                        //非多台，整单ID就是订单ID
                        if (!isMutilTable)
                        {
                            // A single-table open makes the order its own bill at once.
                            defaultOrder.WholeBillId = defaultOrder.OrderId;
                            defaultOrder.SyncStatus = 0;
                            defaultOrder.ConsumptionId = defaultOrder.OrderId;
                            OrderBiz.Instance.UpdateOrder(defaultOrder, "WholeBillId,SyncStatus,ConsumptionId");
                        }

                        returnOrders.Add(ObjectCopyUtil.DeepClone(defaultOrder));

                        //这里重新检查一下各个餐台状态，如果可用才开台
                        if (!addOrderProperty.isCutTable)
                        {
                            //开台再验证一次餐位是否被占用
                            var tableOrderIds = TableStatusMappingBiz.Instance.GetByTableId(id).FindAll(o => o.DiningOrderId > 0).Select(o => o.DiningOrderId).ToList();
                            // After insertion, any other physical order mapped to this table means
                            // it was taken meanwhile, and the open fails.
                            if (tableOrderIds.Count > 0)
                            {
                                var selectSql = string.Format("SELECT COUNT(*) FROM dining_order WHERE order_id IN({0}) AND virtual_table_serial = 0;", string.Join<long>(",", tableOrderIds));
                                if ((TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(selectSql))) > 0)
                                {
                                    throw new MessageException("目标餐台已被占用");
                                }
                            }
                        }

                        //add dining table status log
                        var temp = new TableStatusMappingInfo
                        {
                            CreatedOn = RMSDateTime.Now,
                            DiningOrderId = defaultOrder.OrderId,
                            DiningTableId = id,
                            TableStatus = (int)DiningTableStatusType.Busy,
                        };
                        // Records the table as busy for the new order.
                        TableStatusMappingBiz.Instance.Add(temp);
                    }

                    //如果是多订单则还需要其它表加入关连信息
                    if (isMutilTable && mainTableOrderId > 0)
                    {
                        // All new orders of a fresh group point at the main order's bill; the
                        // correction then blanks the consumptions they no longer use.
                        returnOrders.ForEach(o =>
                        {
                            o.WholeBillId = mainTableOrderId;
                            o.SyncStatus = 0;
                            o.ConsumptionId = mainTableOrderId;
                            OrderBiz.Instance.UpdateOrder(o, "WholeBillId,SyncStatus,ConsumptionId");
                        });

                        //较正STATUS_CODE=1的状态
                        CorrectConsumptionAndDiningOrder();

                        //如果是加台时开台，需要更新金额
                        UpdateOrderAmount(mainTableOrderId);
                    }
                    else
                    {
                        //update add_more_table's wholeBillId
                        if (addOrder.diningTableIds.Count > 1 || addOrderProperty.MainOrder != null)
                        {
                            //开多台，修正一下所有已开台但未锁定的账单
                            CorrectConsumptionAndDiningOrder();
                        }

                        // Each distinct bill id among the new orders is recalculated once; adding
                        // to an existing main passes the main's bill id.
                        foreach (var id in returnOrders.GroupBy(o => o.WholeBillId).ToDictionary(k => k.Key, v => v).Keys)
                        {
                            UpdateOrderAmount(id);
                        }
                    }

                    if (enabledTran)
                    {
                        DbUtil.DataManager.CommitTransaction();
                    }
                }
                catch (Evt.Framework.Common.BusinessException ex)
                {
                    // Business exceptions keep their message; others are logged and replaced with
                    // a generic retry message.
                    if (enabledTran)
                    {
                        DbUtil.DataManager.RollbackTransaction();
                    }
                    throw ex;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("开台错误-->" + ex.ToString());
                    if (enabledTran)
                    {
                        DbUtil.DataManager.RollbackTransaction();
                    }
                    throw new BusinessException("开台失败,请重试！");
                }
            }

            //加台与开台处引起额外功能
            AfterAddOrder(returnOrders);

            // Notifications run outside the lock and after commit.
            return returnOrders;
        }

        /// <summary>
        /// 开台后的操作
        /// </summary>
        /// <param name="diningOrderInfoList"></param>
        private static void AfterAddOrder(List<DiningOrderInfo> diningOrderInfoList)
        {
            try
            {
                // Nothing to notify for a null or empty list.
                if (diningOrderInfoList == null || diningOrderInfoList.Count <= 0)
                {
                    return;
                }
                diningOrderInfoList.ForEach(order =>
                {
                    // Each order notifies every Book service, and the table is looked up only for
                    // the optional light signal.
                    var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);

                    //开台时，需要通知口碑餐台已经有了
                    //推送口碑
                    Book.KbdService.Instance.CreatedOpenTableTask(order.OrderId);
                    //推送易订
                    Book.YidingService.Instance.CreatedOpenTableTask(order.OrderId);
                    //推送点餐系统餐桌有客人入座了
                    Book.YmsService.Instance.CreatedOpenTableTask(order.OrderId);
                    //推送微客来，餐台已开台
                    Book.WklService.Instance.CreatedOpenTableTask(order.OrderId);

                    //启用开台亮灯
                    if (ConfigUtil.IsOpenTableWithTurnOnLight)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
                        {
                            ExternalDeviceService.Instance.AutoTurnOnLight(table.TableSerial, 1);
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                // Errors are only logged; the orders are already committed.
                LogUtil.Error("开台后的其他操作error", ex);
            }
        }

        /// <summary>
        /// 创建订单计时信息
        /// web端需要使用，因此这个是STATIC
        /// </summary>
        /// <param name="order"></param>
        private static void CreateOrderTimer(DiningOrderInfo order, int timerChargeId, bool isForceAutoTimeCharge = false)
        {
            //普通订单才需要计时服务
            if (order.OrderProperty == (int)OrderPropertyType.Normal)
            {
                // Only normal orders on a table whose type has TypeFeeCalculateType 4 get a timer.
                var diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (diningTable != null)
                {
                    var tableType = TableTypeBiz.Instance.FindDiningTableTypeById(diningTable.DiningTableTypeId);
                    if (tableType != null && tableType.TypeFeeCalculateType == 4)
                    {
                        //只有商品计费时，餐台才可以计时
                        var now = RMSDateTime.Now;
                        var timerInfo = new DiningOrderTimerInfo();
                        timerInfo.DiningOrderTimerId = SnowFlakeUtil.GetId();
                        // The timer runs at once if the table type auto-charges or the caller
                        // forces it; otherwise it starts paused with status 0.
                        if (tableType.AutoTimeCharge == 1 || isForceAutoTimeCharge)
                        {
                            timerInfo.StatusCode = 1;
                            timerInfo.IsStop = 0; //不暂停
                        }
                        else
                        {
                            timerInfo.StatusCode = 0;
                            timerInfo.IsStop = 1; //暂停
                        }
                        // Begin and end are cut to the minute by formatting and parsing. Example:
                        // 12:34:56 becomes 12:34:00.
                        timerInfo.BeginTime = TryConvertUtil.ToDateTime(now.ToString("yyyy-MM-dd HH:mm"));
                        timerInfo.EndTime = TryConvertUtil.ToDateTime(now.ToString("yyyy-MM-dd HH:mm"));
                        timerInfo.DiningOrderId = order.OrderId;
                        timerInfo.CreatedOn = RMSDateTime.Now;
                        timerInfo.CreatedBy = order.CreatedBy;
                        // A timerChargeId of 0 falls back to the table type's offer id.
                        timerInfo.TimeChargeOfferId = timerChargeId == 0 ? tableType.TimeChargeOfferId : timerChargeId.ToString();
                        DiningOrderTimerBiz.Instance.CreateDiningOrderTimer(timerInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 开快餐台(结账时使用)
        /// 只允许开一张单
        /// </summary>
        /// <param name="orderId"></param>
        public static long AddOrderBySnack(AddOrderDTO addOrder, bool useTran = true)
        {
            // Exactly one table is required.
            if (addOrder.diningTableIds == null || addOrder.diningTableIds.Count != 1)
            {
                throw new BusinessException("快餐开台参数错误");
            }

            // Snack orders skip table status checks, timers, status mapping and grouping.
            var order = new DiningOrderInfo
            {
                DiningTableId = addOrder.diningTableIds[0],
                DiningRemark = addOrder.diningRemark,
                PeopleNum = addOrder.peopleNum,
                Waiter = addOrder.waiter == null ? 0 : addOrder.waiter.StaffId,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                BeginTime = RMSDateTime.Now,
                OrderSource = (int)OrderSourceType.None,
                BusinessTimespanId = addOrder.businessTimespanId,
                OrderProperty = (int)OrderPropertyType.Snack,
                SnackType = (int)SnackOrderType.Room,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                OrderStatus = (int)DiningOrderStatus.Take,
                BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate,
                StatusCode = (int)YesOrNo.Yes,
                TableCardNo = addOrder.tableCardNo
            };

            //开台直接产生订单
            try
            {
                if (useTran)
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                order.OrderId = SnowFlakeUtil.GetId();
                order.GroupSerial = 0;
                order.SerialNumber = OrderSerialNumBiz.Instance.GetMaxDiningOrderSerialNumber();
                order.WholeBillId = 0;
                order.SyncStatus = 0;

                //插入订单
                OrderBiz.Instance.Add(order);

                //开台要产生一个默认的消费单
                var defaultConsumption = ConsumptionBiz.Instance.CreateDefaultConsumption(order.SerialNumber, order.OrderId, order.BusinessTimespanId, (OrderPropertyType)order.OrderProperty);
                ConsumptionBiz.Instance.CreateConsumption(defaultConsumption);


                // The order becomes its own bill after its consumption exists.
                order.WholeBillId = order.OrderId;
                order.ConsumptionId = order.OrderId;
                OrderBiz.Instance.UpdateOrder(order, "WholeBillId,ConsumptionId");

                if (useTran)
                {
                    DbUtil.DataManager.CommitTransaction();
                }


            }
            catch (Evt.Framework.Common.BusinessException ex)
            {
                if (useTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                throw ex;
            }
            catch (Exception ex)
            {
                LogUtil.Error("开台错误-->" + ex.StackTrace.ToString());
                if (useTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                // Non-business failures are logged with their stack trace and replaced by a
                // generic message.
                throw new BusinessException("开台失败,请重试！");
            }

            return order.OrderId;
        }

        /// <summary>
        /// 批量改价。批量改价只使用特殊价格
        /// </summary>
        /// <param name="dishes"></param>
        /// <param name="orderInfo"></param>
        /// <param name="tableInfo"></param>
        public static void BatchChangeDishPrice(List<OrderDishViewModel> dishes, DiningOrderInfo orderInfo, DiningTableInfo tableInfo)
        {
            // Fixes every non-child line at its current DishPrice as a special price with all
            // discounts at 100, then recalculates amounts and the bill in one transaction.
            try
            {
                DbUtil.DataManager.BeginTransaction();

                var changePriceLogStr = new StringBuilder();
                changePriceLogStr.Append("桌台:" + tableInfo.TableName + "调整订单金额 | ");

                dishes.ForEach(dish =>
                {
                    // Child lines are skipped here; their prices come from re-splitting their
                    // package.
                    if (dish.IsPackageDishChild)
                    {
                        return;
                    }
                    var oldPrice = dish.SalePrice;
                    dish.PriceType = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Special;
                    dish.DishPriceOrg = dish.DishPrice;
                    dish.MemberPrice = dish.DishPrice;
                    dish.SpecialPrice = dish.DishPrice;
                    dish.SalePrice = dish.DishPrice;
                    dish.Discount = new decimal(100);
                    dish.NormalDiscount = new decimal(100);
                    dish.MemberDiscount = new decimal(100);
                    dish.DiscountSchemeId = 0;

                    dish.DiscountType = (int)DishDiscountType.Ordinary;

                    //不需要像其它修改价格的地方，检查最低价格、促销信息等
                    OrderBiz.Instance.CalculateDishInfoAmount(dish);

                    // A package's children are found in the same input list and re-split from the
                    // new package price.
                    if (dish.IsMainPackage)
                    {
                        //如果有子菜。要处理子菜价格
                        var allChildDishes = OrderDishExtend.GetPackageChildDishes(dishes, dish.OrderDishId);
                        OrderBiz.Instance.CalculatePackageSubDishPrice(dish, allChildDishes);
                    }

                    // Only lines whose sale price changed enter the log. Example: 38 to 45 adds
                    // [38->45].
                    if (oldPrice != dish.SalePrice)
                    {
                        changePriceLogStr.Append($"{dish.DishName}({dish.DishPortions})[{oldPrice}->{dish.SalePrice}] | ");
                    }

                });

                //挂单的菜，需要保存							
                dishes.ForEach(dish =>
                {
                    // Every line, children included, is saved.
                    OrderBiz.Instance.UpdateOrderDish(dish);

                });

                UpdateOrderAmount(orderInfo.OrderId);

                //记录日志
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ChangeDishPrice,
                                                     new OperationLogViewModelNew()
                                                     {
                                                         BillId = orderInfo.ConsumptionId, //如果开了多台，会出现不准确的情况
                                                         BillSerial = orderInfo.SerialNumber,
                                                         OperationDetail = changePriceLogStr.ToString()
                                                     });

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改订单金额错误", ex);
                DbUtil.DataManager.RollbackTransaction();
                // The original exception is rethrown with its stack intact.
                throw;
            }

        }

        /// <summary>
        /// 开台的入口，这里做一个汇总方便日志记录
        /// 暂时只提供给开台使用和预约使用
        /// </summary>
        /// <param name="list">开台餐桌列表</param>
        /// <param name="peopleNum">人数</param>
        /// <param name="diningRemark">备注</param>
        /// <param name="bussinesssId">市别</param>
        /// <param name="waiter">服务员</param>
        /// <returns></returns>
        public static long AddOrderBySingle(AddOrderDTO addOrderDTO, bool enabledTran = true)
        {
            // The timespan is fetched only for log text; a missing one shows as an empty name.
            var businessTimespan = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(addOrderDTO.businessTimespanId);
            LogUtil.WriteBizLog($"开台操作开始【餐台ID；{string.Join<int>(",", addOrderDTO.diningTableIds)}；人数：{addOrderDTO.peopleNum}；服务员：{(addOrderDTO.waiter == null ? string.Empty : addOrderDTO.waiter.StaffName)}；市别：{businessTimespan?.Name ?? ""}】");

            var addOrderProperty = new AddOrderPropertyDTO
            {
                orderSource = OrderSourceType.None,
                orderProperty = OrderPropertyType.Normal,
                isCutTable = false
            };

            // Opens with normal properties and no main table, then returns the first new order's
            // id.
            var returnOrders = AddOrders(addOrderDTO, addOrderProperty, enabledTran);

            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.OrderDishes,
                                                new OperationLogViewModelNew()
                                                {
                                                    Authorizer = addOrderDTO.authorizer,
                                                    BillId = returnOrders[0].OrderId,
                                                    BillSerial = returnOrders[0].SerialNumber,
                                                    OperationDetail = string.Format("使用餐桌:{0}开台，人数：{1}， 服务员:{2}，市别:{3}", TableBiz.Instance.GetDiningTableNameById(returnOrders[0].DiningTableId) + (returnOrders[0].VirtualTableSerial > 0 ? "-" + returnOrders[0].VirtualTableSerial : string.Empty), returnOrders[0].ManPeopleNum, UserBiz.Instance.GetUserNameById(returnOrders[0].Waiter), businessTimespan?.Name ?? ""),
                                                });

            LogUtil.WriteBizLog("开台操作结束");

            return returnOrders[0].OrderId;
        }

        /// <summary>
        /// 多台开台操作
        /// </summary>
        /// <param name="list"></param>
        /// <param name="peopleNum"></param>
        /// <param name="diningRemark"></param>
        /// <param name="mainTableId"></param>
        /// <param name="businessTimeSpanId"></param>
        /// <returns></returns>
        public static List<long> AddOrderByGroup(AddOrderDTO addOrder, int mainTableId, bool enabledTran = true)
        {
            LogUtil.WriteBizLog($"团体开台操作开始【餐台ID；{string.Join<int>(",", addOrder.diningTableIds)}；人数：{(addOrder.peopleNum)}；服务员：{(addOrder.waiter == null ? string.Empty : addOrder.waiter.StaffName)}】");

            // Starts from default properties and sets the main table, so AddOrders marks that
            // table's order as main.
            var addOrderProperty = AddOrderPropertyDTO.Default();

            //主台的标识，这个不要在UI层做做在服务端里面做
            addOrderProperty.MainTableId = mainTableId;
            var returnOrders = AddOrders(addOrder, addOrderProperty, enabledTran);

            var listTableName = new List<string>();
            var returnList = new List<long>();
            returnOrders.ForEach(o =>
            {
                listTableName.Add(TableBiz.Instance.GetDiningTableNameById(o.DiningTableId) + (o.VirtualTableSerial > 0 ? "-" + o.VirtualTableSerial : string.Empty));
                returnList.Add(o.OrderId);
            });

            var firstOrder = returnOrders[0];
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.OrderDishes,
                                                new OperationLogViewModelNew()
                                                {
                                                    Authorizer = addOrder.authorizer,
                                                    BillId = firstOrder.OrderId,
                                                    BillSerial = firstOrder.SerialNumber,
                                                    OperationDetail = string.Format("使用餐桌:{0}开台，人数:{1}, 服务员:{2}", string.Join("|", listTableName), firstOrder.PeopleNum, UserBiz.Instance.GetUserNameById(returnOrders[0].Waiter)),
                                                });

            LogUtil.WriteBizLog("团体开台操作结束");

            // Returns every new order id in table order.
            return returnList;
        }

        /// <summary>
        /// 开台流程
        /// </summary>
        /// <param name="addOrder"></param>
        /// <param name="addOrderProperty"></param>
        /// <returns></returns>
        public static List<DiningOrderInfo> AddOrderByBooking(List<int> diningTableIds, int peopleNum, string diningRemark, int bussinesssId, StaffInfo waiter)
        {
            var addOrder = new AddOrderDTO
            {
                diningTableIds = diningTableIds,
                peopleNum = peopleNum,
                diningRemark = diningRemark,
                businessTimespanId = bussinesssId,
                waiter = waiter,
                authorizer = ServiceContext.Current.LastOperateAuthorizer,
                tableCardNo = string.Empty
            };
            // With more than one table, the first becomes main; the transaction is always used.
            var addOrderProperty = new AddOrderPropertyDTO
            {
                orderSource = OrderSourceType.None,
                orderProperty = OrderPropertyType.Normal,
                MainTableId = diningTableIds.Count > 1 ? diningTableIds[0] : 0, //多台订单预约，设置第一台为主台
                isCutTable = false
            };

            //预约开台强制使用事务
            return AddOrders(addOrder, addOrderProperty, true);
        }


        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="tableId"></param>
        public static void ClearUpTable(int tableId, long orderId)
        {
            LogUtil.WriteBizLog("清台操作开始【餐台ID：" + tableId.ToString() + "】");

            // Only the table status changes to free; the order itself is untouched and no
            // transaction is used.
            TableStatusMappingBiz.Instance.UpdateTableStatus(orderId, tableId, DiningTableStatusType.Free, false);

            //记日志
            LogUtil.WriteBizLog("清台操作结束");
        }

        /// <summary>
        /// 更新账单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static ConsumptionSettle UpdateOrderAmount(long orderId)
        {
            // Takes any order id and finds its whole bill through an active, unfinished row.
            // Example: an added order 1002 whose bill is 1001 recalculates bill 1001.
            var wholeBillIdSql = "SELECT whole_bill_id FROM dining_order WHERE order_id = " + orderId.ToString() + " AND status_code=1 AND order_status<" + ((int)DiningOrderStatus.Over).ToString();
            var wholeBillId = TryConvertUtil.ToLong(DbUtil.DataManager.IData.ExecuteScalar(wholeBillIdSql), 0);
            if (wholeBillId != 0)
            {
                return ConsumptionSettle.CalculateConsumption(wholeBillId);
            }

            // Returns null when the order is inactive, finished or missing.
            return null;
        }

        /// <summary>
        /// 依据餐台编码创建一个消费单实例
        /// </summary>
        /// <param name="tableSerial"></param>
        /// <returns></returns>
        public static ConsumptionOrder CreateByTableSerial(string tableSerial, bool onlyEntityTable, bool fetchDishes)
        {
            var diningTable = TableBiz.Instance.GetDiningTableBySerial(tableSerial);
            return CreateByTable(diningTable, onlyEntityTable, fetchDishes);
        }

        /// <summary>
        /// 根据前台实事得消费单对象
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="onlyEntityTable"></param>
        /// <returns></returns>
        public static ConsumptionOrder CreateByTableId(int tableId, bool onlyEntityTable, bool fetchDishes)
        {
            var diningTable = TableBiz.Instance.GetDiningTableById(tableId);
            return CreateByTable(diningTable, onlyEntityTable, fetchDishes);
        }

        /// <summary>
        /// 根据前台实事得消费单对象
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="onlyEntityTable"></param>
        /// <returns></returns>
        private static ConsumptionOrder CreateByTable(DiningTableInfo table, bool onlyEntityTable, bool fetchDishes)
        {
            if (table == null)
            {
                return null;
            }

            var orderId = 0L;

            // Every order entry on the physical table is fetched.
            var tables = OrderBiz.Instance.FindDiningTable(table.DiningTableId);

            if (tables == null || tables.Count == 0)
            {
                return null;
            }

            // The entry with the lowest virtual serial is chosen, which is the physical order when
            // one exists.
            var first = tables.OrderBy(o => o.VirtualTableSerial).First();
            if (onlyEntityTable)
            {
                //直接找到实际的餐台返回数据
                if (first.VirtualTableSerial == 0)
                {
                    // With onlyEntityTable, nothing is returned unless that entry is the physical
                    // order.
                    orderId = first.OrderId;
                }
            }
            else
            {
                //如果有虚拟台优先返回虚拟台位
                orderId = first.OrderId;
            }

            // A chosen entry with OrderId 0 yields null.
            if (orderId > 0L)
            {
                return new ConsumptionOrder(orderId, fetchDishes);
            }

            return null;
        }

        /// <summary>
        /// 判断订单是否存在需要确认的称重菜
        /// </summary>
        /// <param name="wholeOrderId"></param>
        public static bool ExistsNeedConfirmWeighted(long wholeOrderId)
        {
            IDataDictionCollect dishData = new OrderDishConfigKeyValueCollect();

            // The check is off unless CONFIRM_WEIGHT_DISH_NUM is "1".
            if (!dishData["CONFIRM_WEIGHT_DISH_NUM"].Equals("1"))
            {
                return false;
            }

            //是否有未确认重量的称重菜品(排除已经退的菜)
            var selectSql = @"SELECT COUNT(1) FROM order_dish d
WHERE is_confirm_weight = '{0}'
AND (dish_num-dish_return_count) > 0 
AND return_order_dish_id = 0
AND status_code = 1
AND dining_order_id IN (SELECT order_id FROM dining_order WHERE status_code=1 AND order_status<99 AND whole_bill_id='{1}'); ";

            // Counts active, non-return lines with a positive net quantity awaiting weight
            // confirmation in every open order of the bill.
            selectSql = string.Format(selectSql, (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.WaitConfirmWeigh, wholeOrderId);

            return (TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(selectSql), 0)) > 0;

        }

        /// <summary>
        /// 判断消费单是否属于一个会员并且有会员优惠
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public static bool IsCanUseMemberPreferential(long consumptionId, MemberCardViewModel card)
        {
            // No card or a zero id means no member preference.
            if (card == null || consumptionId == 0)
            {
                return false;
            }

            //仅门店支票张劵价控制，且本消费单使用的付款方式不满足控制的情况
            if (card.OnlyStorePayForCoupon > 0)
            {
                var paymentList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumptionId, false);
                if (card.OnlyStorePayForCoupon == 1)
                {
                    //仅限会员付款
                    var memberPay = PaymentPatternBiz.Instance.GetDefaultMemberPay();
                    // Rule 1: at least one payment and every one must use the default member
                    // payment.
                    if (memberPay != null && paymentList.Count > 0 && paymentList.All(t => t.PaymentTypeId == memberPay.PaymentPatternId))
                    {
                        return true;
                    }
                }
                else if (card.OnlyStorePayForCoupon == 2)
                {
                    //仅限会员和票券付款              
                    var memberPay = PaymentPatternBiz.Instance.GetDefaultMemberPay();
                    var ticketPay = PaymentPatternBiz.Instance.GetDefaultTicketPay();
                    // Rule 2: at least one member payment, and every payment must be member or
                    // ticket. Example: member plus ticket passes; ticket alone fails.
                    if (memberPay != null && ticketPay != null && paymentList.Count > 0 && paymentList.Exists(t => t.PaymentTypeId == memberPay.PaymentPatternId) && paymentList.All(t => t.PaymentTypeId == memberPay.PaymentPatternId || t.PaymentTypeId == ticketPay.PaymentPatternId))
                    {
                        return true;
                    }
                }
                // Any other positive rule value denies the preference.
                return false;
            }
            else
            {
                // Cards without a payment rule always get the preference.
                return true;
            }
        }

        /// <summary>
        /// 批量转入付款方式
        /// </summary>
        /// <param name="payments"></param>
        /// <param name="consumptionId"></param>
        /// <param name="onlineOrderPayments"></param>
        /// <param name="createBy"></param>
        public static void ImportPayment(List<IPaymentItem> payments, List<OrderDishViewModel> dishes, long consumptionId, List<OnlinePayVModel> onlineOrderPayments, int createBy = 0)
        {

            // Saves each payment with its ticket mappings and member trade rows; no transaction is
            // opened here.
            foreach (var item in payments)
            {
                item.CreatedOn = RMSDateTime.Now;

                //会员优惠金额帮独立计算
                if (item.PatternType == PaymentPatternType.MemberCard)
                {
                    var memberPayment = item as MemberCardPaymentItem;
                    // For member cards the principal is set to the sale income before it is
                    // recalculated.
                    memberPayment.PrincipalAmount = item.SaleIncome;
                    memberPayment.CalcSaleIncome();
                }

                //实际金额处理
                var copyModel = item.CreatePaymentInfo();
                copyModel.ConsumptionId = consumptionId;

                // A positive createBy overrides the creator set on the payment info.
                if (createBy > 0)
                {
                    copyModel.CreatedBy = createBy;
                }

                //备注如果是线上票券取第三方记录备注
                if (item.PatternType == PaymentPatternType.MemberCard)
                {
                    // Member payments take the remark of the matching online record.
                    var onlinePayment = onlineOrderPayments.Find(o => o.OrderTradePaymentId == item.OnlinePayOrderId);
                    if (onlinePayment != null)
                    {
                        copyModel.Remark = onlinePayment.StoredRecordDesc;
                    }
                }

                //票券应付款说明，问过说不需要处理线上的票券应付款
                //票券要记录是线上操作的还是POS上操作的
                if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PatternInfo))
                {
                    // Third-party coupon payments keep their own remark, replacing any set above.
                    copyModel.Remark = item.Remark;
                }

                if (item is VoucherPaymentItem)
                {
                    var ticketPay = item as VoucherPaymentItem;
                    // Ticket patterns 2 and 3 record the ticket amount as actually paid with a
                    // payment amount of 0; others are computed against the dishes.
                    if (ticketPay.Ticket.Pattern == 2 || ticketPay.Ticket.Pattern == 3)
                    {
                        copyModel.ActuallyPayMoney = ticketPay.Ticket.Amt;
                        copyModel.PaymentMoney = 0;
                    }
                    else
                    {
                        copyModel.ActuallyPayMoney = copyModel.PaymentMoney = ConsumptionSettle.ApplyWxTicket(ticketPay.Ticket, dishes, false);
                        // Patterns 1 and 5 also update the face and sale amounts from the computed
                        // value.
                        if (ticketPay.Ticket.Pattern == 1 || ticketPay.Ticket.Pattern == 5)
                        {
                            ticketPay.FaceAmount = copyModel.PaymentMoney;
                            ticketPay.Amount = copyModel.PaymentMoney;
                            ticketPay.CalcSaleIncome();
                            copyModel.SaleIncome = item.SaleIncome;
                        }
                    }
                    if (item.TicketPatternType == (int)TicketAssignType.OnlineCoupon)
                    {
                        copyModel.Remark = ((int)OnlineCouponPayType.Ticket).ToString();
                    }
                }


                //1.保存信息
                ConsumptionPaymentBiz.Instance.Add(copyModel);

                //2.关联信息
                if (item is VoucherPaymentItem)
                {
                    var mapping = (item as VoucherPaymentItem).TickMapping;
                    // Mapping and trade rows use the payment id after the insert.
                    mapping.PaymentId = copyModel.PaymentId;
                    ConsumptionPaymentTicketMappingBiz.Instance.AddMappings(mapping);
                }

                if (item.PatternType == PaymentPatternType.MemberCard)
                {
                    var memberPayment = item as MemberCardPaymentItem;
                    var tradeInfo = ConsumptionMemberTradeBiz.Instance.Create(copyModel.PaymentId, consumptionId, item, memberPayment.Card);
                    ConsumptionMemberTradeBiz.Instance.Add(tradeInfo);
                }

            }
        }

        /// <summary>
        /// 更换服务员
        /// </summary>
        /// <param name="dishes"></param>
        /// <param name="staff"></param>
        public static void ChangeDishWaiter(long consumptionId, List<long> orderDishIds, int staffId, int changeType)
        {
            try
            {
                // An empty id list does nothing.
                if (orderDishIds == null || orderDishIds.Count == 0)
                {
                    return;
                }

                var consumptionInfo = ConsumptionBiz.Instance.Get(consumptionId);
                var isHistory = false;
                // A consumption missing from the current table is looked up in history, and the
                // matching tables are updated.
                if (consumptionInfo == null)
                {
                    consumptionInfo = ConsumptionBiz.Instance.GetFromHistory(consumptionId);
                    isHistory = true;
                }
                if (consumptionInfo == null)
                {
                    throw new MessageException("找不到订单！");
                }

                // changeType 1 updates created_by, any other value waiter. Example: ids 5, 6 and
                // staff 12 give created_by = 12 for both.
                var sql = string.Format("UPDATE order_dish{0} SET {1} = {2} WHERE order_dish_id IN({3})", isHistory ? "_history" : "", changeType == 1 ? "created_by" : "waiter", staffId, string.Join<long>(",", orderDishIds));
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                if (isHistory)
                {
                    sql = string.Format("UPDATE consumption_history SET sync_status = 0 WHERE consumption_id = {0}", consumptionId);
                }
                else
                {
                    sql = string.Format("UPDATE consumption SET sync_status = 0 WHERE consumption_id = {0}", consumptionId);
                }

                // The consumption is marked unsynced so the change is sent again.
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改处理人失败！", ex);
                throw ex;
            }
        }

        #endregion

        #region

        /// <summary>
        /// Shared by all instances and threads to serialise AddOrders.
        /// </summary>
        private static object lockOpenTable = new object();

        //使用数据库的锁机制
        public static void LockOrder(long orderId, List<DiningOrderStatus> containStatus = null)
        {
            //先修改一下状态
            var sql = string.Format("UPDATE dining_order SET lock_status=1-lock_status WHERE order_id = {0}", orderId);
            // Flipping lock_status forces a row write, so inside a transaction the row stays
            // locked until commit or rollback; the value itself means nothing.
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);

            if (containStatus == null || containStatus.Count == 0)
            {
                return;
            }

            //检查一下状态
            sql = string.Format("SELECT order_status FROM dining_order WHERE  order_id = {0}", orderId);

            // A missing order gives -1, which never matches an allowed status.
            var orderStatus = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql), -1);

            var allow = false;
            foreach (var s in containStatus)
            {
                if (orderStatus == (int)s)
                {
                    allow = true;
                    break;
                }
            }

            if (!allow)
            {
                // Throws when the current status is not among those allowed. Example: an order
                // already finished when Take and Bill were expected.
                throw new MessageException("订单状态错误！");
            }
        }

        #endregion
    }
}
