/*
 * Gathers the data for a kitchen print of one dining order. The constructor loads the order, all
 * its dish lines, the staff, the table and any takeout-platform record, then picks the lines to
 * print by id. Callers then reshape ListOrderLine with the Filter, Fill and Merge methods.
 * ListAllOrderLine stays the full set, used to look up package mains, return lines and first-order
 * checks. The computed properties read OrderInfo and the current lines, so OrderInfo must be set
 * before SerialNo or OrderDishTime is read, or a NullReferenceException follows. DeepClone gives a
 * detached copy for separate print jobs.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{

    /// <summary>
    /// 厨打参数 
    /// </summary>
    [Serializable]
    public class KitOrderInfo
    {
        /// <summary>
        /// 是否主单
        /// </summary>
        public bool IsMainTable
        {
            get;
            set;
        }
        /// <summary>
        /// Backing field that starts empty rather than null, so printing the target table name
        /// needs no null check.
        /// </summary>
        private string targetTabName = string.Empty;
        /// <summary>
        /// 调到的目标桌名
        /// </summary>
        public string TargetTabName
        {
            get { return targetTabName; }
            set { targetTabName = value; }
        }

        /// <summary>
        /// InitOrderInfo reads this field directly and builds a table name only while it is empty,
        /// so a name set before that call is kept.
        /// </summary>
        private string tableName = string.Empty;
        /// <summary>
        /// 支持虚开桌位 格式为桌位名-虚开号 或者理解为桌位名+虚开号
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        /// <summary>
        /// 桌台
        /// </summary>
        public DiningTableInfo DiningTable
        {
            get;
            set;
        }
        /// <summary>
        /// 点菜时间
        /// </summary>
        public DateTime OrderDishTime
        {
            get { 
                // Falls back to the order's creation time and reads OrderInfo without a null
                // check.
                var orderDateTime = OrderInfo.CreatedOn;
                //获取打印菜品的开始时间
                if (ListOrderLine!=null&&ListOrderLine.Count>0)
                {
                    // Takes the latest OrderDate among the printed lines. For example, lines dated
                    // 12:05 and 12:20 give 12:20. The result is DateTime.MinValue only when every
                    // line has that value, which is treated as unset, and then the creation time
                    // is kept.
                    var kitPrintItemsMaxDate = ListOrderLine.Max(o => o.OrderDate);
                    if (kitPrintItemsMaxDate!=DateTime.MinValue)
                    {
                        orderDateTime = kitPrintItemsMaxDate;
                    } 
                }
                return orderDateTime;
            }
        }
        /// <summary>
        /// 菜品份数
        /// </summary>
        public decimal DishSumCount
        {
            // Delegates to BaseDataSource using only the lines currently selected for printing, so
            // the count changes after each filter call.
            get { return BaseDataSource.GetOrderDishListSumCount(this.ListOrderLine); }
        }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionAmount
        {
            get
            {
                decimal amount = 0;
                if (ListOrderLine!=null)
                {
                    // Adds DishSaleAmount for every line except package children. For example, a
                    // package main at 30 with two children at 10 each, plus a plain dish at 8,
                    // gives 38.
                    ListOrderLine.ForEach(o =>
                    {
                        if (!o.IsPackageChild)
                        {
                            amount += o.DishSaleAmount;
                        }
                    });
                }
                return amount;
            }
        }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionAmountAll
        {
            get
            {
                decimal amount = 0;
                if (ListAllOrderLine != null)
                {
                    // Applies the same package-child exclusion as ConsumptionAmount, but over
                    // every line of the order rather than the filtered print set.
                    ListAllOrderLine.ForEach(o =>
                    {
                        if (!o.IsPackageChild)
                        {
                            amount += o.DishSaleAmount;
                        }
                    });
                }
                return amount;
            }
        }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNo
        {
            // Passes through OrderInfo with no null check, so this is valid only after the order
            // is loaded.
            get { return OrderInfo.SerialNumber; }
        }
        /// <summary>
        /// 开台人
        /// </summary>

        public StaffInfo OpenTablePerson
        {
            get;
            set;
        }

        /// <summary>
        /// 操作人
        /// </summary>

        public StaffInfo OperaterPerson
        {
            get;
            set;
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatorTime
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员
        /// </summary>

        public StaffInfo Waiter
        {
            get;
            set;
        }
        /// <summary>
        /// 点菜人
        /// </summary>
        public StaffInfo CurrentOrderDisher
        {
            get;
            set;
        }
        /// <summary>
        /// 点当前台的所有用户列表
        /// </summary>
        public List<StaffInfo> OrderDisherList
        {
            get;
            set;
        }
        /// <summary>
        /// 门店名
        /// </summary>
        public string ShopName
        {
            get;
            set;
        }
        /// <summary>
        /// 商户名
        /// </summary>
        public string MerchantName
        {
            get;
            set;
        }
        /// <summary>
        /// 消费信息单
        /// </summary>
        public ConsumptionInfo ConsumptionInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 订单信息
        /// </summary>
        public DiningOrderInfo OrderInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 订单详细
        /// </summary>
        public List<OrderDish> ListOrderLine
        {
            get;
            set;
        }
        /// <summary>
        /// 原始订单详细--未过滤
        /// </summary>
        public List<OrderDish> OrgListOrderLine
        {
            get;
            set;
        }
        /// <summary>
        /// 订单所有菜品详细：持续扩充
        /// </summary>
        public List<OrderDish> ListAllOrderLine
        {
            get;
            set;
        }

        /// <summary>
        /// 第三方外卖订单
        /// </summary>
        public OlOnlineOrderInfo OnlineOrder
        {
            get;
            set;
        }
        /// <summary>
        /// 第三方外卖信息
        /// </summary>
        public OlTakeoutInfo Takeout
        {
            get;
            set;
        }

        /// <summary>
        /// 美团外卖信息
        /// </summary>
        public MtTakeoutOrderInfo MtTakeout
        {
            get;
            set;
        }
        /// <summary>
        /// 饿了么外卖信息
        /// </summary>
        public ElmOrderViewModel ElmTakeout
        {
            get;
            set;
        }
        /// <summary>
        /// 抖音外卖信息
        /// </summary>
        public DyOrderViewModel DyTakeout
        {
            get;
            set;
        }
        /// <summary>
        /// 京东外卖信息
        /// </summary>
        public JdTakeoutOrderViewModel JdTakeout
        {
            get;
            set;
        }
        /// <summary>
        /// 微商城小程序外卖信息
        /// </summary>
        public WemallTakeoutOrderInfo WemallTakeout
        {
            get;
            set;
        }
        /// <summary>
        /// 厨打打印类型
        /// </summary>
        public KitPrintType KitPrintType
        {
            get;
            set;
        }
        /// <summary>
        /// 重打印类型
        /// </summary>
        public RePrintType RePrintType
        {
            get;
            set;
        }
        /// <summary>
        /// 订单菜品
        /// </summary>
        public List<OrderDishInfo> AllOrderDishes { get; set; }
        #region 构造

        /// <summary>
        /// Loads the order by id and then runs the full initialisation. The order must exist,
        /// because Init dereferences it immediately.
        /// </summary>
        public KitOrderInfo(KitPrintType kitPrintType, Int64 orderId, List<Int64> orderDishIds, Int32 operaterPersonUserId, String targetTabName = "", Boolean isMainTable = false)
        {
            DiningOrderInfo diningOrder = OrderBiz.Instance.GetOrder(orderId);
            this.Init(kitPrintType, diningOrder, orderDishIds, operaterPersonUserId, targetTabName, isMainTable);
        }

        /// <summary>
        /// The order of steps matters. ListAllOrderLine must exist before ListOrderLine is picked
        /// from it. Both must be set before InitOrderInfo runs, because that method reads them to
        /// find the dishers.
        /// </summary>
        private void Init(KitPrintType kitPrintType, DiningOrderInfo diningOrder, List<Int64> orderDishIds, Int32 operaterPersonUserId, String targetTabName = "", Boolean isMainTable = false)
        {
            this.KitPrintType = kitPrintType;
            this.IsMainTable = isMainTable;
            this.RePrintType = DALLALIN.RMS.DTO.RePrintType.None;
            // The fetched dish records are kept as AllOrderDishes and are also converted, using
            // the business date, into the OrderDish lines that the print logic works with.
            var listOrderDishInfo = OrderBiz.Instance.GetOrderDishByOrderId(diningOrder.OrderId,false);
            AllOrderDishes = listOrderDishInfo;
            this.OrderInfo = diningOrder;
            this.ListAllOrderLine = PrintUnitl.ConvertToOrderDishList(listOrderDishInfo, diningOrder.BusinessDate);
            if (orderDishIds != null)
            {
                // FindAll builds a new list, but its items are the same objects held in
                // ListAllOrderLine. Any change to an item, such as the name suffix below, is
                // therefore visible in both lists.
                this.ListOrderLine = this.ListAllOrderLine.FindAll(o => orderDishIds.Contains(o.OrderDishId)).ToList();
                #region 特殊菜品这时处理
                foreach (var item in ListOrderLine)
                {
                    if(item.BanquetNum>0)
                    {                           
                        // Appends the banquet split marker to the printed name. For example,
                        // BanquetNum 3 turns the name into name plus "[分3席上]". Lines with zero or
                        // negative BanquetNum keep their name.
                        item.DishName += string.Format("[分{0}席上]", item.BanquetNum);
                    }
                }
                #endregion
            }
            else
            {
                // With no id filter, ListOrderLine is the very same list object as
                // ListAllOrderLine. Methods that remove or add in place, such as FilterDishReturn
                // and FillPackageReplace, then change the full list too. Methods that reassign the
                // property do not.
                this.ListOrderLine = this.ListAllOrderLine;
            }
            // Snapshot of the selection taken after the banquet suffix and before any filter.
            // Because it is a deep copy, later filtering and merging leave it untouched.
            this.OrgListOrderLine = ListOrderLine.DeepCloneByEmit();
            this.TargetTabName = targetTabName;
            this.InitOrderInfo();
            this.OperaterPerson = StaffBiz.Instance.GetStaffById(operaterPersonUserId);
            this.OperatorTime = RMSDateTime.Now;
            this.ShopName = ShopConfig.Instance.ShopName;

            // InitOrderInfo already replaces a missing opener with an empty StaffInfo when
            // OrderInfo is set. This second guard keeps the property non-null for print templates
            // in every case.
            if (null == this.OpenTablePerson)
            {
                this.OpenTablePerson = new StaffInfo();
            }

            #region 第三方外卖 和配送信息
            // Takeout details are looked up only for customer-take orders. The booking lookup and
            // the source checks are independent ifs, so an order with a BookOrderId and a platform
            // source fills both kinds of record.
            if (this.OrderInfo.SnackType ==(Int32)SnackOrderType.CustomerTake)
            {
                //O2O外卖
                if (this.OrderInfo.BookOrderId > 0)
                {
                    OlOnlineOrderInfo onlineOrder = null;
                    OlTakeoutInfo takeOut = null;
                    // Both records are returned through ref parameters. If nothing is found,
                    // Takeout and OnlineOrder are set to whatever the call leaves in them, which
                    // starts as null.
                    TakeoutBiz.Instance.GetOnlineOrderInfo(this.OrderInfo.BookOrderId, ref onlineOrder, ref takeOut);
                    this.Takeout = takeOut;
                    this.OnlineOrder = onlineOrder;
                }
                //美团外卖
                if (this.OrderInfo.OrderSource == (Int32)OrderSourceType.MTTakeout)
                {
                    // Each platform record is fetched by the internal order id. Only the property
                    // whose source matches is filled, and the other platform properties stay null.
                    this.MtTakeout = MtTakeoutOrderBiz.Instance.GetByRMSOrderId(this.OrderInfo.OrderId);
                }
                //饿了么外卖
                if (this.OrderInfo.OrderSource == (Int32)OrderSourceType.ELETakeout)
                {
                    this.ElmTakeout = ElmTakeoutOrderBiz.Instance.GetByRMSOrderId(this.OrderInfo.OrderId);
                }
                //抖音外卖
                if (this.OrderInfo.OrderSource == (Int32)OrderSourceType.DyTakeout)
                {
                    this.DyTakeout = DyTakeoutOrderBiz.Instance.GetByRMSOrderId(this.OrderInfo.OrderId);
                }
                //京东外卖
                if (this.OrderInfo.OrderSource == (Int32)OrderSourceType.JdTakeout)
                {
                    this.JdTakeout = JdTakeoutOrderBiz.Instance.GetByRMSOrderId(this.OrderInfo.OrderId);
                }
                //微信小程序外卖
                if (this.OrderInfo.OrderSource == (Int32)OrderSourceType.WeMallTakeout)
                {
                    this.WemallTakeout = WeMallTakeoutBiz.Instance.GetByRMSOrderId(this.OrderInfo.OrderId);
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds an empty instance with no data loading; DeepClone uses it. Every reference
        /// property stays null until assigned, so SerialNo and OrderDishTime throw until OrderInfo
        /// is set.
        /// </summary>
        public KitOrderInfo()
        { 
        
        }
        #endregion
        /// <summary>
        /// 实例化 订单信息
        /// </summary>
        public void InitOrderInfo()
        {

            //点菜人
            this.OrderDisherList = new List<StaffInfo>();         
            // When OrderInfo is null, the table, staff and consumption lookups are skipped, but
            // the disher list is still built from the order lines below.
            if (null != this.OrderInfo)
            {
                //获取台位
                if (string.IsNullOrEmpty(this.tableName))
                {
                    // The table id is narrowed from long to int for the table lookup.
                    long dendity = this.OrderInfo.DiningTableId;
                    this.DiningTable = TableBiz.Instance.GetDiningTableById((int)dendity);
                    if (null == this.DiningTable)
                    {
                        // A missing table stops initialisation with a BusinessException, so no
                        // print data is produced for an order whose table was removed.
                        throw new BusinessException("订单初始化失败，餐台信息未找到！！");
                    }
                    else if (this.OrderInfo.SnackType == (int)SnackOrderType.CustomerTake)//外带
                    {
                        // For example, table "A1" on a customer-take order prints as "(A1)-外带".
                        this.TableName = "(" + DiningTable.TableName + ")-"+"外带"; ;
                    }
                    else if (this.OrderInfo.SnackType == (int)SnackOrderType.Send)
                    {
                        // Send orders get no table name; the fixed prefix is followed by the
                        // configured return-order description.
                        this.TableName = "快餐" + ROMConfig.ReturnOrderDescption; ;
                    }
                    else
                    {
                        this.TableName = this.DiningTable == null ? string.Empty : this.DiningTable.TableName;
                        if (this.OrderInfo.VirtualTableSerial > 0)
                        {
                            // Virtual tables get the serial appended, matching the
                            // table-virtual-number format. For example, table "A1" with serial 2
                            // gives "A1-2", while serial 0 leaves "A1".
                            this.TableName += "-" + this.OrderInfo.VirtualTableSerial;
                        }
                    }
                }
                // Replaces any opener already set with the order's creator, then falls back to an
                // empty StaffInfo so templates can read its fields.
                this.OpenTablePerson = StaffBiz.Instance.GetStaffById(this.OrderInfo.CreatedBy);
                if (null == this.OpenTablePerson)
                {
                    this.OpenTablePerson = new StaffInfo();
                }
                // A waiter id of zero or less means none is assigned, so no lookup is made and the
                // empty StaffInfo fallback below applies.
                if (this.OrderInfo.Waiter>0)
                {
                    this.Waiter = StaffBiz.Instance.GetStaffById(this.OrderInfo.Waiter);
                }
                if (null ==this.Waiter)
                {
                    this.Waiter = new StaffInfo();
                }
                //消费信息表
                this.ConsumptionInfo = ConsumptionBiz.Instance.Get(this.OrderInfo.ConsumptionId);
            }
            //获取所有点菜人
            var userList = StaffBiz.Instance.FindStaffList();

            if (ListAllOrderLine != null && ListAllOrderLine.Count > 0)
            {
                // Yields each distinct creator id, in the order of its first appearance in
                // ListAllOrderLine. A line creator with no matching staff record is left out of
                // OrderDisherList.
                var userIdList = ListAllOrderLine.GroupBy(o => o.CreatedBy).Select(o => o.Key).ToList();
                userIdList.ForEach(o =>
                {
                    var staffInfo = userList.FirstOrDefault(u => o == u.StaffId);
                    if (null != staffInfo)
                    {
                        this.OrderDisherList.Add(staffInfo);
                    }
                });
            }

            if (this.ListOrderLine != null && this.ListOrderLine.Count > 0)
            {
                // The current disher is the creator of the first line being printed. If no match
                // is found it becomes an empty StaffInfo. With no printed lines, the property is
                // left as it was.
                var firstOrderDish = this.ListOrderLine.First();
                if (null != firstOrderDish)
                {
                    this.CurrentOrderDisher = this.OrderDisherList.FirstOrDefault(o => o.StaffId == firstOrderDish.CreatedBy);
                }
                this.CurrentOrderDisher = null == this.CurrentOrderDisher ? new StaffInfo() : this.CurrentOrderDisher;
            }
        }

        /// <summary>
        /// 是否是第一次点菜
        /// </summary>
        /// <returns></returns>
        public Boolean IsFirstDoOrder()
        {
            // An order with no lines counts as a first order.
            if (this.ListAllOrderLine == null || this.ListAllOrderLine.Count == 0) { return true; }
            // True when the newest log id among the printed lines equals the oldest log id in the
            // whole order. For example, all lines with log ids 5, 5 and 8 and printed lines with
            // id 5 give true, while printed lines with id 8 give false. With no printed lines the
            // maximum stays 0, so the result is true only when the oldest log id is 0.
            Int64 minDiningOrderLogId = ListAllOrderLine.Min(o => o.DiningOrderLogId);
            Int64 maxDiningOrderLogId = 0;
            if (ListOrderLine.Count > 0)
            {
                maxDiningOrderLogId = ListOrderLine.Max(o => o.DiningOrderLogId);
            }
            return (maxDiningOrderLogId == minDiningOrderLogId);
        }

        public void FilterPackageChild()
        {
            // Reassigns a new list, so ListAllOrderLine is unaffected even when the two properties
            // share one list.
            ListOrderLine = ListOrderLine.FindAll(o => o.IsPackageChild == false);
        }

        public void FilterDishReturn()
        {
            // Each printed line is passed the full order list so it can adjust itself against the
            // return lines there. Lines left at quantity zero are then dropped. These removals act
            // in place, so they also hit ListAllOrderLine when both properties refer to one list.
            this.ListOrderLine.ForEach(o =>
               {
                   o.MineReturnOrderDish(this.ListAllOrderLine);
               });
            this.ListOrderLine.RemoveAll(o => o.DishNum == 0);
            //项目组的意思是：客户还要退 所以取消退菜菜品显示
            this.ListOrderLine.RemoveAll(o => o.IsReturn);
        }

        public void FilterDishAdd()
        {
            // Works on a deep copy. The merging below adds quantities into the first of a set of
            // equal lines, and the copy keeps those changes off the order's own line objects.
            var tempOrderDishList = this.ListOrderLine.DeepCloneByEmit();
            List<OrderDish> packageChildList = new List<OrderDish>();
            List<OrderDish> packageChildListTobe = new List<OrderDish>();
            List<OrderDish> kitOrderDishAddList = new List<OrderDish>();
            //套餐详细不用厨打控制
            if (PrintSetting.Instance.KitTablePackageDetail)
            {
                // Package children are kept aside only when the package-detail print setting is
                // on. Otherwise they are removed and never printed.
                packageChildList = tempOrderDishList.FindAll(o => o.IsPackageChild);
            }
            tempOrderDishList.RemoveAll(o => o.IsPackageChild);
            foreach (var orderDish in tempOrderDishList)
            {
                // Lines that IsPosEquals treats as equal collapse into the first one seen. A
                // package main also brings its children into packageChildListTobe.
                OrderDish kitOrderDish = kitOrderDishAddList.Find(o => o.IsPosEquals(orderDish));
                if (kitOrderDish == null)
                {

                    if (orderDish.IsPackageMain)
                    {
                        packageChildListTobe.AddRange(
                            packageChildList.GetPackageChildDishes(orderDish.OrderDishId)
                        );
                    }
                    kitOrderDishAddList.Add(orderDish);
                }
                else
                {
                    if (kitOrderDish.IsPackageMain)
                    {
                        var kitPackageChildList = packageChildListTobe.GetPackageChildDishes(kitOrderDish.OrderDishId);
                        var orderPackageChildList = packageChildList.GetPackageChildDishes(orderDish.OrderDishId);
                        // Two package mains merge only when their child sets match under
                        // IsPackageChildEquals. In that case both the main and the children are
                        // added together. Otherwise the later main stays a separate line, with its
                        // own children queued.
                        if (PrintEngine.PrtEngine.IsPackageChildEquals(kitPackageChildList, orderPackageChildList))
                        {
                            kitOrderDish.AddOrderDish(orderDish);
                            PrintEngine.PrtEngine.AddPackageChild(kitPackageChildList, orderPackageChildList);
                        }
                        else
                        {
                            //不相同的才需要打印
                            kitOrderDishAddList.Add(orderDish);
                            packageChildListTobe.AddRange(orderPackageChildList);
                        }
                    }
                    else
                    {
                        kitOrderDish.AddOrderDish(orderDish);
                    }
                }
            }
            // Zero-quantity lines are dropped before the children are appended, so the quantity
            // check does not apply to package children. The list is then sorted and deep-copied
            // into ListOrderLine.
            kitOrderDishAddList.RemoveAll(o => o.DishNum == 0);
            kitOrderDishAddList.AddRange(packageChildListTobe);
            kitOrderDishAddList = PrintUnitl.SortListOrderDish(kitOrderDishAddList);
            ListOrderLine = kitOrderDishAddList.DeepCloneByEmit();
        }

        public void FilterPackageMain()
        {
            // Reassigns rather than removes in place, so ListAllOrderLine keeps its package mains.
            ListOrderLine = ListOrderLine.FindAll(o => o.IsPackageMain == false);
        }

        /// <summary>
        /// 过滤掉多菜单以外的所有子菜
        /// </summary>
        public void FilterMultiDish()
        {
            // Keeps every line except multi-dish children, as a new list.
            ListOrderLine = ListOrderLine.FindAll(o => o.IsMultiDishChild == false);
        }
        /// <summary>
        /// 补齐套餐替换菜
        /// </summary>
        public void FillPackageReplace()
        {
            // For each package main being printed, finds that package's replacement or remark
            // lines among all lines, skipping TeaType 3. They are appended to the end of
            // ListOrderLine, in place.
            List<OrderDish> packageList = ListOrderLine.FindAll(o => o.IsPackageMain );
            List<OrderDish> listReplaceOrRemark = new List<OrderDish>();
            packageList.ForEach(packageMain =>
                {
                    List<OrderDish> tmp = ListAllOrderLine.FindAll(o => o.BelongOrderDishId.Equals(packageMain.OrderDishId) && o.IsReplaceOrRemark&&o.TeaType!=3);
                    listReplaceOrRemark.AddRange(tmp);
                });
            ListOrderLine.AddRange(listReplaceOrRemark);
        }
        /// <summary>
        /// 是否是第第一笔订单，用于判断是否需要打印订单头部
        /// </summary>
        /// <returns></returns>
        public Boolean IsFirstOrder()
        {
            // Counts only lines belonging to this order id, in both lists. Equal counts mean the
            // print set covers every line of the order. For example, 6 and 6 give true, while 6
            // and 2 give false.
            var total = ListAllOrderLine.Count(o => o.DiningOrderId.Equals(this.OrderInfo.OrderId));
            var current = ListOrderLine.Count(o => o.DiningOrderId.Equals(this.OrderInfo.OrderId));
            return total == current;
        }


        /// <summary>
        /// 拥有套餐主菜
        /// </summary>
        public List<OrderDish> GetOrderDishListWithPackageMain(List<OrderDish> list)
        {
            var listTo = new List<OrderDish>();
            // Collects the distinct mains referenced by package children, skipping TeaType 3. The
            // dictionary step only removes duplicate keys. A main already in the list is not added
            // again.
            list.FindAll(o => o.IsPackageChild && o.TeaType!=3).GroupBy(o => o.BelongOrderDishId).ToDictionary(k => k.Key, v => v).Keys.ToList().ForEach(main =>
            {
                if (!list.Exists(o => o.OrderDishId.Equals(main)))
                {
                    var mainDish = this.ListAllOrderLine.Find(o => o.OrderDishId.Equals(main));
                    // A missing main is taken from the full order and deep-copied, so editing the
                    // result never changes ListAllOrderLine. Added mains come before the original
                    // list, and the input list itself is not changed.
                    listTo.Add(mainDish.DeepCloneByEmit());
                }
            });
            listTo.AddRange(list);
            return listTo;
        }

        /// <summary>
        /// 拥有多菜单主菜
        /// </summary>
        public List<OrderDish> GetOrderDishListWithMultiMain(List<OrderDish> list)
        {
            var listTo = new List<OrderDish>();
            // Works like the package variant, but a BelongOrderDishId of 0 or less is skipped, so
            // only multi-dish children that point at a real main pull one in.
            list.FindAll(o => o.IsMultiDishChild && o.BelongOrderDishId>0 && o.TeaType!=3).GroupBy(o => o.BelongOrderDishId).ToDictionary(k => k.Key, v => v).Keys.ToList().ForEach(main =>
            {
                if (!list.Exists(o => o.OrderDishId.Equals(main)))
                {
                    var mainDish = this.ListAllOrderLine.Find(o => o.OrderDishId.Equals(main));
                    listTo.Add(mainDish.DeepCloneByEmit());
                }
            });
            listTo.AddRange(list);
            return listTo;
        }

        /// <summary>
        /// 菜品包含套餐主菜
        /// </summary>
        /// <returns></returns>
        public List<OrderDish> GetOrderDishWithPackageMain(OrderDish orderDish)
        {
            // Returns the main followed by the dish when the dish is a package child whose main
            // exists outside TeaType 3. Otherwise it returns the dish alone. The main is the
            // shared object from ListAllOrderLine, not a copy.
            var packageList = new List<OrderDish>();
            if (orderDish.IsPackageChild)
            {
                var packageMain = this.ListAllOrderLine.Find(o => o.OrderDishId.Equals(orderDish.BelongOrderDishId) && o.TeaType!=3);
                if (packageMain != null)
                {
                    packageList.Add(packageMain);
                }
            }
            packageList.Add(orderDish);

            return packageList;
        }

        public List<OrderDish> GetOrderDishWithMultiDishMain(OrderDish orderDish)
        {
            // Gives the same shape as GetOrderDishWithPackageMain for multi-dish children: the
            // main, if found, then the dish. The main is not copied.
            var multDishlList = new List<OrderDish>();
            if (orderDish.IsMultiDishChild)
            {
                var multDishMain = this.ListAllOrderLine.Find(o => o.OrderDishId.Equals(orderDish.BelongOrderDishId) && o.TeaType!=3);
                if (multDishMain != null)
                {
                    multDishlList.Add(multDishMain);
                }
            }
            multDishlList.Add(orderDish);

            return multDishlList;
        }

        /// <summary>
        /// 合并两个列表（只合并同类项）
        /// </summary>
        public void MergeOrderList(List<OrderDish> listFrom)
        {

            // listFrom is deep-copied, so the caller's list stays unchanged while quantities are
            // added into the copy.
            var listTo = listFrom.DeepCloneByEmit();

            //选出需要合并的订单项
            var listNeedMerge = this.ListOrderLine.DeepCloneByEmit().FindAll(o => !listTo.Exists(t=>t.OrderDishId==o.OrderDishId));

            listNeedMerge.ForEach(orderDish =>
            {
                // A line that IsKitEquals matches is added into the existing entry. Otherwise it
                // is appended as its own entry.
                var sameDish = listTo.Find(o => o.IsKitEquals(orderDish));
                if (sameDish == null)
                {
                    listTo.Add(orderDish);
                }
                else
                {
                    sameDish.AddOrderDish(orderDish);
                }
            });

            //将数量为0的去除
            listTo.RemoveAll(o => o.ValidateQuantity == 0);

            this.ListOrderLine = listTo;
        }

        /// <summary>
        /// 根据传过来订单菜品ID过滤菜品列表
        /// </summary>
        /// <param name="listOrderDishIds"></param>
        public void SetOrderDishIds(List<Int64> listOrderDishIds)
        {
            // Re-selects from the full line list by id. The banquet suffix from Init is not
            // applied again here, so each line keeps whatever name it already has.
            this.ListOrderLine = this.ListAllOrderLine.FindAll(o => listOrderDishIds.Contains(o.OrderDishId)).ToList();
        }
        public KitOrderInfo DeepClone()
        {
            // Uses the empty constructor, so no data is reloaded. Each reference member is copied
            // with DeepCloneByEmit, giving the clone lists and staff objects that are independent
            // of the source.
            KitOrderInfo orderInfo = new KitOrderInfo()
            {
                CurrentOrderDisher = this.CurrentOrderDisher.DeepCloneByEmit(),
                DiningTable = this.DiningTable.DeepCloneByEmit(),
                IsMainTable = this.IsMainTable,
                KitPrintType = this.KitPrintType,
                ListAllOrderLine = this.ListAllOrderLine.DeepCloneByEmit(),
                ListOrderLine = this.ListOrderLine.DeepCloneByEmit(),
                MerchantName = this.MerchantName,
                OpenTablePerson = this.OpenTablePerson.DeepCloneByEmit(),
                OperaterPerson = this.OperaterPerson.DeepCloneByEmit(),
                OperatorTime = this.OperatorTime,
                OrderDisherList = this.OrderDisherList.DeepCloneByEmit(),
                OrderInfo = this.OrderInfo.DeepCloneByEmit(),
                ConsumptionInfo = this.ConsumptionInfo.DeepCloneByEmit(),
                RePrintType = this.RePrintType,
                ShopName = this.ShopName,
                TableName = this.TableName,
                TargetTabName = this.TargetTabName,
                Waiter = this.Waiter.DeepCloneByEmit(),
                OnlineOrder = this.OnlineOrder.DeepCloneByEmit(),
                Takeout = this.Takeout.DeepCloneByEmit(),
                MtTakeout = this.MtTakeout.DeepCloneByEmit(),
                ElmTakeout=this.ElmTakeout.DeepCloneByEmit(),
                DyTakeout = this.DyTakeout.DeepCloneByEmit(),
                JdTakeout=this.JdTakeout.DeepCloneByEmit(),
                OrgListOrderLine = this.OrgListOrderLine.DeepCloneByEmit(),
                WemallTakeout = this.WemallTakeout.DeepCloneByEmit()
            };
            // The copy-back runs only when both the clone and the source have a JD order object.
            if (orderInfo.JdTakeout?.Order!=null)
            {
                if (this.JdTakeout?.Order!=null)
                {
                    //重置为原始属性，clone 后属性会丢失
                    orderInfo.JdTakeout.Order.OrderStartTime = this.JdTakeout.Order.OrderStartTime;
                    orderInfo.JdTakeout.Order.OrderPurchaseTime = this.JdTakeout.Order.OrderPurchaseTime;
                    orderInfo.JdTakeout.Order.OrderPreStartDeliveryTime = this.JdTakeout.Order.OrderPreStartDeliveryTime;
                    orderInfo.JdTakeout.Order.OrderPreEndDeliveryTime = this.JdTakeout.Order.OrderPreEndDeliveryTime;
                    orderInfo.JdTakeout.Order.OrderCancelTime = this.JdTakeout.Order.OrderCancelTime;
                }
            }
            return orderInfo;
        }
    }
}
