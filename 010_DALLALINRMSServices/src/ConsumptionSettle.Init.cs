/*
 * Builds and loads the settlement object for a dining consumption, for both restaurant bills and
 * snack orders. Each constructor sets the mode and load type and then calls InitData, which loads
 * the orders through InitOrder, then the member card, then the amounts. InitOrder marks the settle
 * as settled, and picks the mode from the order, when any loaded order is already over. Snack
 * orders are created on demand, and their id is kept in a per-client file under Data so
 * RestoreSnackLocalOrder can resume them; ClearSnackLocalOrder voids the order and resets that
 * file. CalculateConsumption rebuilds a settle from one batched query and writes recomputed totals
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using log4net.Plugin;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using static System.Windows.Forms.AxHost;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, System.ICloneable
    {
        /// <summary>
        /// Leaves every member at its default; no order, consumption or payment data is loaded.
        /// </summary>
        private ConsumptionSettle()
        {
        }

        /// <summary>
        /// 是否需要分金额
        /// </summary>
        public bool NeedFullCutAmount { get; set; } = true;

        /// <summary>
        /// 是否结账
        /// </summary>
        public bool IsSettled { get; private set; }

        /// <summary>
        /// Starts as an empty ConsumptionDeposit, so reading it never yields null unless other code
        /// replaces it.
        /// </summary>
        public ConsumptionDeposit Deposit { get; private set; } = new ConsumptionDeposit();

        /// <summary>
        /// Recomputed on every read by summing DishOrgSaleAmount over NotExistsPackageSubDishes;
        /// nothing is cached.
        /// </summary>
        public decimal DishOrgSaleAmount
        {
            get
            {
                return NotExistsPackageSubDishes.Sum(o => o.DishOrgSaleAmount);
            }
        }

        /// <summary>
        /// Loads from the cache with no client id. A positive id opens an existing restaurant bill,
        /// 0 creates a snack order and remembers it locally, and a negative id creates a snack
        /// order without writing the local file.
        /// </summary>
        public ConsumptionSettle(long orderId)
            : this(orderId, LoadROMDataType.FromCache, "")
        {
        }

        public static ConsumptionSettle CreatePOSSnackSettle(int flag = 0)
        {
            // The int flag binds to the single-long constructor, so the default 0 creates and
            // remembers a new snack order, while a negative flag forces a new one without saving
            // it.
            ConsumptionSettle settle = new ConsumptionSettle(flag);
            // Drops every third-platform payment item whose third payment type is not
            // LocalPayment; other pattern types are kept.
            settle.PaymentItems.RemoveAll(o => (o.PatternType == PaymentPatternType.ThirdPlatFormPay) && (o.PaymentPattern.ThirdPaymentType != (int)ThirdPaymentType.LocalPayment));
            return settle;
        }

        public ConsumptionSettle(long orderId, LoadROMDataType loadRomDataType, string settleClientId = "")
        {
            // SettleClientId must be set before InitConsumptionSettle, because the snack path
            // calls SaveCurrentOrderToLoad, which builds the file name from it.
            SettleClientId = settleClientId;
            LoadRomDataType = loadRomDataType;
            InitConsumptionSettle(orderId);
        }

        private void InitConsumptionSettle(long orderId)
        {
            NeedSmall = true;

            // Positive ids are existing orders; 0 and negative ids both create a new snack order,
            // and they differ only in whether the id is saved for RestoreSnackLocalOrder.
            if (orderId > 0)
            {
                AllowEmptyConsumption = true;
                EnterSettleTime = RMSDateTime.Now;
                Mode = SettleMode.Restaurant;
                InitData(orderId);
            }
            else
            {
                // Snack settles may not be empty, unlike restaurant settles.
                AllowEmptyConsumption = false;
                if (orderId == 0)
                {
                    if (orderId == 0)
                    {
                        orderId = ConsumptionSettle.CreateSanckOrder();
                        // Persists the new id so a restart can resume this snack order through
                        // RestoreSnackLocalOrder.
                        SaveCurrentOrderToLoad(orderId);
                        isNewSnackOrder = true;
                    }
                }
                else // 强制新开
                {
                    // The forced path creates the order but leaves the saved id file unchanged.
                    orderId = ConsumptionSettle.CreateSanckOrder();
                    isNewSnackOrder = true;

                }
                //快餐单石料结账
                EnterSettleTime = RMSDateTime.Now;
                // Mode is set before InitData; InitOrder may still overwrite it if the loaded
                // order turns out to be already over.
                Mode = SettleMode.SnackSendDish;
                InitData(orderId);
            }
        }

        public void SaveCurrentOrderToLoad(long orderId)
        {
            var dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            // Overwrites the file with the id as UTF-8 text. File.WriteAllText does not create the
            // Data directory, so it must already exist or the call throws.
            File.WriteAllText(Path.Combine(dataPath, GetSnackOrderIdFileName(this.SettleClientId)), orderId.ToString(), System.Text.Encoding.UTF8);
        }

        private static string GetSnackOrderIdFileName(string clientId)
        {
            // A null or blank client id gives "last_snack_order_id_.data"; a client id "A1" gives
            // "last_snack_order_id_A1.data", so each client keeps its own file.
            return string.Format(@"last_snack_order_id_{0}.data", string.IsNullOrWhiteSpace(clientId) ? string.Empty : clientId);
        }

        /// <summary>
        /// Returns the remembered snack order id if it is still open and usable, otherwise 0. A
        /// missing file returns 0 without creating one.
        /// </summary>
        public static long RestoreSnackLocalOrder(string clientId)
        {

            var fileName = GetSnackOrderIdFileName(clientId);
            var dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            var fullOrderIdDataFilePath = Path.Combine(dataPath, fileName);
            if (File.Exists(fullOrderIdDataFilePath))
            {
                // Unreadable file content is passed with 0 as the fallback; 0 or a negative value
                // skips all checks and returns 0.
                long orderId = TryConvertUtil.ToBigInt(File.ReadAllText(fullOrderIdDataFilePath, System.Text.Encoding.UTF8), 0);
                if (orderId > 0)
                {
                    var order = OrderBiz.Instance.GetOrder(orderId);
                    // The order must exist, be active, not be over, be a snack order and not have
                    // SnackType 3. Otherwise the file is reset to "0" so the id is not tried
                    // again.
                    if (order == null
                        || order.StatusCode == 0
                        || order.OrderStatus == (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over
                        || order.OrderProperty != (int)DALLALIN.RMS.DTO.OrderPropertyType.Snack || order.SnackType == 3)
                    {
                        File.WriteAllText(fullOrderIdDataFilePath, "0", System.Text.Encoding.UTF8);
                        return 0;
                    }

                    var con = ConsumptionBiz.Instance.Get(order.ConsumptionId);

                    // The order's consumption must also exist, be active and not be over; if not,
                    // the file is reset the same way.
                    if (con == null
                        || con.StatusCode == 0
                        || con.ConsumptionStatus == (int)DALLALIN.RMS.DTO.ConsumptionStatusType.Over)
                    {
                        File.WriteAllText(fullOrderIdDataFilePath, "0", System.Text.Encoding.UTF8);
                        return 0;
                    }

                    // A resumed order carries the business timespan it was created in. When the
                    // current timespan differs, both the order and a consumption record are
                    // updated to the current one before the id is returned.
                    var currentBusinessTimeSpan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
                    if (currentBusinessTimeSpan != null)
                    {
                        if (currentBusinessTimeSpan.BusinessTimespanId != order.BusinessTimespanId)
                        {
                            order.BusinessTimespanId = currentBusinessTimeSpan.BusinessTimespanId;
                            OrderBiz.Instance.UpdateOrder(order,"BusinessTimespanId");

                            ConsumptionInfo c = new ConsumptionInfo()
                            {
                                ConsumptionId = order.OrderId,
                                BusinessTimespanId = order.BusinessTimespanId
                            };

                            ConsumptionBiz.Instance.UpdateConsumption(c,"BusinessTimespanId");
                        }
                    }
                    // No current timespan leaves both records untouched and still returns the id.
                    return orderId;
                }
            }

            return 0;
        }

        /// <summary>
        /// Sets the business date on the consumption and on every loaded order in one transaction;
        /// nothing happens when Consumption is null.
        /// </summary>
        public void UpdateConsumptionBusinessDate(DateTime businessDate)
        {
            try
            {
                if (Consumption != null)
                {
                    DbUtil.DataManager.BeginTransaction();
                    Consumption.BusinessDate = businessDate;
                    ConsumptionBiz.Instance.UpdateConsumption(Consumption, "BusinessDate");
                    Orders.ForEach(o => {
                        o.Order.BusinessDate = businessDate;
                        OrderBiz.Instance.UpdateOrder(o.Order, "BusinessDate");
                    });
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception er)
            {
                // The error is logged and rolled back but not rethrown, so the caller gets no
                // exception when the update fails.
                LogUtil.Error("更新消费单的营业时间error", er);
                DbUtil.DataManager.RollbackTransaction();
            }
        }

        /// <summary>
        /// Returns the id of a new snack order created by ConsumptionOrder.AddOrderBySnack. useTran
        /// is passed through, so a caller already inside a transaction can pass false.
        /// </summary>
        public static long CreateSanckOrder(int tableId = 0, bool useTran = true,int createBy = 0)
        {
            // A tableId of 0 means use the configured snack table, looked up by the serial stored
            // under the "snack_dining_table" key; a missing or stopped table throws a
            // MessageException.
            if (tableId == 0)
            {
                SnackKeyValueCollect snackKeyValue = new SnackKeyValueCollect();
                var table = TableBiz.Instance.GetDiningTableBySerial(snackKeyValue["snack_dining_table"]);
                if (table == null || table.TableStatus ==(int) DiningTableStatusType.Stop)
                {
                    throw new MessageException("定义的快餐餐台不存在或未启用!");
                }
                tableId = table.DiningTableId;
            }
            // Orders need a business timespan, so creation fails with a MessageException when the
            // current time falls in none.
            var businessTimespan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
            if (businessTimespan == null)
            {
                throw new MessageException("当前时间不在任何市别内");
            }
            // The order is created for one person on one table, with the current user's staff id
            // as authorizer and no waiter.
            return ConsumptionOrder.AddOrderBySnack(new AddOrderDTO()
            {
                authorizer = (int)ServiceContext.Current.User.StaffId,
                businessTimespanId = businessTimespan.BusinessTimespanId,
                diningRemark = string.Empty,
                diningTableIds = new List<int> { tableId },
                peopleNum = 1,
                tableCardNo = string.Empty,
                waiter = null,
                createBy = createBy
            },useTran);
        }

        /// <summary>
        /// Voids the current snack order and its consumption. This is refused once any payment
        /// exists, so paid orders cannot be cleared.
        /// </summary>
        public void ClearSnackLocalOrder()
        {
            if (ConsumptionPaymentBiz.Instance.ExistsPaymentByConsumptionId(Consumption.ConsumptionId, false))
            {
                throw new MessageException("存在付款记录，不能操作");
            }
            try
            {
                DbUtil.DataManager.BeginTransaction();
                // Both rows are marked over and set to status_code 0. The consumption is also
                // flagged empty, has its serial number cleared and is marked unsynced.
                string script = @"
UPDATE consumption SET is_empty_consumption = 1,serial_number='',consumption_status='{0}',sync_status=0,status_code=0 WHERE consumption_id='{1}';
UPDATE dining_order SET status_code=0, consumption_id = '{1}',order_status='{2}' WHERE order_id = '{3}';";
                script = string.Format(script, (int)DALLALIN.RMS.DTO.ConsumptionStatusType.Over, Consumption.ConsumptionId, (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over, MainOrder.Order.OrderId);
                DbUtil.DataManager.IData.ExecuteNonQuery(script);
                // A sync record is created inside the same transaction as the status change.
                SynConsumptionDataBiz.Instance.Create(Consumption.ConsumptionId);
                UserOrderDishDataBiz.Instance.ClearOrderData();
                // The local id file is reset to 0 before commit, so a restart will not resume the
                // voided order.
                SaveCurrentOrderToLoad(0);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception er)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("清理快餐单号报错", er);
                // The file write is not part of the database transaction, so after a rollback the
                // main order id is written back to keep the file consistent with the still-open
                // order.
                SaveCurrentOrderToLoad(MainOrder.Order.OrderId);
                throw er;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="model"></param>
        public ConsumptionSettle(long orderId, SettleMode model, LoadROMDataType loadRomDataType = LoadROMDataType.FromCache)
        {
            // Unlike the other public constructor, SettleClientId stays unset and no snack order
            // is ever created; orderId must be positive or InitData throws.
            LoadRomDataType = loadRomDataType;
            NeedSmall = true;
            Mode = model;
            EnterSettleTime = RMSDateTime.Now;
            InitData(orderId);

            // Uses the model argument, not Mode, so a Mode changed by InitOrder for a settled
            // order does not affect this flag.
            if (model == SettleMode.Restaurant || model == SettleMode.SnackAutoSettle)
            {
                AllowEmptyConsumption = true;
            }
            else
            {
                AllowEmptyConsumption = false;
            }

            if (model == SettleMode.SnackAutoSettle) //快餐只有1张单
            {
                // Checked only after InitData has loaded everything; a SnackAutoSettle bill
                // holding two or more orders fails here.
                if (Orders.Count > 1)
                {
                    throw new MessageException("结账错误，外卖订单结账不能有多个订单");
                }
            }
        }

        /// <summary>
        /// Used only by CalculateConsumption with data already loaded from the database. orders
        /// must be non-empty because the first one becomes EnterOrder.
        /// </summary>
        private ConsumptionSettle(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<ConsumptionCouponDetailInfo> coupons, List<DiningOrder> orders, SettleMode model)
        {
            ConsumptionPayments = payments;
            Consumption = consumption;
            Orders = orders;
            ConsumptionCouponDetails = coupons;
            EnterOrder = orders[0];
            Mode = model;
            LoadRomDataType = LoadROMDataType.FromROM;
            //从消费单中恢复付款方式
            RestorePaymentItem();
        }

        /// <summary>
        /// The same id filters consumption_id and whole_bill_id, so the bill is loaded as one
        /// consumption plus every active order, dish, payment and coupon under that id.
        /// </summary>
        public static ConsumptionSettle CalculateConsumption(long wholeBillId)
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            string script = @"
SELECT * FROM consumption WHERE consumption_id='{0}' AND status_code=1; 
SELECT * FROM dining_order WHERE `whole_bill_id` = '{0}' AND status_Code=1;
SELECT od.* FROM order_dish  od
INNER JOIN dining_order o ON od.dining_order_id = o.order_id 
WHERE o.`whole_bill_id` = '{0}' AND o.status_code=1 AND od.status_code=1;
SELECT * FROM consumption_payment WHERE consumption_id = '{0}' AND status_code=1;
SELECT * FROM consumption_coupon_detail WHERE  consumption_id = '{0}' AND status_code=1;
";

            script = string.Format(script, wholeBillId);

            // All five SELECTs run as one batch; the table indexes below follow their order in the
            // script.
            var ds = DbUtil.DataManager.IData.ExecuteDataSet(script, false);
            var cons = ConsumptionBiz.Instance.GetConsumptionByDataTable(ds.Tables[0]);
            var orders = OrderBiz.Instance.GetOrdersByDataTable(ds.Tables[1]);
            var orderDishs = OrderBiz.Instance.GetOrderDishesByDataTable(ds.Tables[2]);
            var payments = ConsumptionPaymentBiz.Instance.GetPaymentsByDataTable(ds.Tables[3]);
            var coupons = ConsumptionBiz.Instance.GetConsumptionCouponsByDataTable(ds.Tables[4]);
            // Exactly one active consumption and at least one active order are required, otherwise
            // a MessageException is thrown.
            if (cons == null || cons.Count != 1)
            {
                throw new MessageException("订单数据错误");
            }
            if (orders == null || orders.Count == 0)
            {
                throw new MessageException("订单数据错误");
            }
            cons.ForEach(o =>
            {
                // Only a consumption in the Take status can be recalculated, and none of its
                // orders may be over.
                if (o.ConsumptionStatus != (int)DALLALIN.RMS.DTO.ConsumptionStatusType.Take)
                {
                    throw new MessageException("订单状态错误");
                }
            });
            orders.ForEach(o =>
            {
                if (o.OrderStatus == (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over)
                {
                    throw new MessageException("订单状态错误");
                }
            });
            var dishes = OrderBiz.Instance.ConvertDishInfoToOrderDishViewModel(orderDishs);
            List<DiningOrder> diningOrders = new List<DiningOrder>();

            // Wraps each order with its dishes and a table view model built from its dining table;
            // every order's table must exist, since its fields are read without a null check.
            orders.ForEach(orderInfo =>
            {
                var table = TableBiz.Instance.GetDiningTableById(orderInfo.DiningTableId);
                DiningTableViewModel tableViewModel = new DiningTableViewModel()
                {
                    OrderId = orderInfo.OrderId,
                    OrderSerialNumer = orderInfo.SerialNumber,
                    VirtualTableSerial = orderInfo.VirtualTableSerial,
                    Waiter = orderInfo.Waiter,
                    WaiterName = UserBiz.Instance.GetLoginNameById(orderInfo.Waiter),
                    WholeBillId = orderInfo.WholeBillId,
                    DiningTableId = table.DiningTableId,
                    ConsumptionId = orderInfo.ConsumptionId,
                    DiningTableTypeId = table.DiningTableTypeId,
                    TableName = table.TableName,
                    DiningTableStatus = DiningTableStatusType.Taken
                };

                // A virtual table serial is appended to the name: table "A01" with serial 2 shows
                // as "A01-2".
                if (orderInfo.VirtualTableSerial > 0)
                {
                    tableViewModel.TableName = tableViewModel.TableName + "-" + orderInfo.VirtualTableSerial.ToString();
                }

                var order = new DiningOrder();
                order.Order = orderInfo;
                order.Dishes = dishes.FindAll(o => o.DiningOrderId == orderInfo.OrderId);
                order.Table = tableViewModel;
                diningOrders.Add(order);
            });


            // The amounts are calculated in order: order properties first, then all totals, then a
            // write back through UpdateConsumption(false), which keeps the loaded member card
            // instead of re-reading it from the order.
            ConsumptionSettle settle = new ConsumptionSettle(cons[0], payments, coupons, diningOrders, SettleMode.Restaurant) { NeedSmall = true };
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
            settle.UpdateConsumption(false);
            sw.Stop();

            LogUtil.Debug(string.Format("计算订单（{0}）金额耗时：", wholeBillId) + sw.ElapsedMilliseconds.ToString() + "ms");

            return settle;
        }

        /// <summary>
        ///  报对账对象
        /// </summary>
        /// <param name="consumpionId"></param>
        public static void ForceCreateConsumptionSync(long consumpionId)
        {
            // Creates the sync record only when the PauseConsumptionSync state equals "0"; any
            // other value skips it silently.
            if (SystemBusinessStateBiz.Instance.GetValue(SystemBusinessStateBiz.BusinessStateKey.PauseConsumptionSync) == "0")
            {
                SynConsumptionDataBiz.Instance.Create(consumpionId);
            }
        }

        /// <summary>
        /// Writes the current consumption and orders back to the database. It does nothing for a
        /// settled bill or a new snack order.
        /// </summary>
        private void UpdateConsumption(bool checkMemberCard = true)
        {
            if (IsSettled == true)
            {
                return;
            }
            if (IsNewSnackOrder == false)
            {
                DiningOrderInfo order = MainOrder.Order;
                // With checkMemberCard the order is re-read from the database, so a member card
                // attached elsewhere is picked up; a BusinessException while loading it keeps the
                // previous MemberCardInfo.
                if (checkMemberCard)
                {
                    order = OrderBiz.Instance.GetOrder(MainOrder.Order.OrderId);

                    if (MainOrder.Order.MemberCardId != order.MemberCardId
                        && order.MemberCardId > 0)
                    {
                        try
                        {
                            MemberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId, false);
                        }
                        catch (BusinessException)
                        {
                        }
                    }
                }

                ConsumptionInfo c = GetConsumptionInfo();

                c.SyncStatus = (int)SyncStatus.No;

                // Member card and member ids from the re-read order overwrite those on the
                // consumption and, below, on every loaded order before they are saved.
                if (checkMemberCard)
                {
                    var memberCardId = order.MemberCardId;
                    var memberId = order.MemberId; 
                    c.MemberCardId = memberCardId;
                    c.MemberId = memberId;
                }

                ConsumptionBiz.Instance.UpdateConsumption(c);

                if (checkMemberCard)
                {
                    Orders.ForEach(o =>
                    {
                        o.Order.MemberCardId = order.MemberCardId;
                        o.Order.MemberId = order.MemberId;
                    });
                }

                UpdateOrders();
            }
        }

        /// <summary>
        /// Sets a new quantity on an already ordered dish and reprints the kitchen bill. The
        /// quantity must be above 0, and the stored dish is read fresh from the database rather
        /// than from the view model.
        /// </summary>
        public void ChangeOrderedDishNum(OrderDishViewModel orderDish, decimal dishNum)
        {
            if (dishNum <= 0)
            {
                throw new MessageException("修改后的数量必须大于0");
            }

            // The order amount, the kitchen print data and the dish rows change inside one
            // transaction. Any failure is logged, rolled back and rethrown to the caller.
            try
            {
                DbUtil.DataManager.BeginTransaction();

                var mainDish = OrderBiz.Instance.GetOrderDish(orderDish.OrderDishId);                
                decimal oldDishNum = mainDish.DishNum;
                mainDish.DishNum = dishNum;
                if (orderDish.IsMainPackage)
                {
                    var subDishes = OrderBiz.Instance.GetPackageChildDishByPackageDishId(orderDish.OrderDishId);
                    subDishes.ForEach(subDish => {
                        // Children keep their ratio to the package: a child of 2 under a package
                        // going from 1 to 3 becomes (2 / 1) * 3 = 6. A stored package quantity of
                        // 0 would throw here and roll everything back.
                        subDish.DishNum = (subDish.DishNum / oldDishNum) * (mainDish.DishNum);
                    });
                    OrderBiz.Instance.CalculatePackageSubDishPrice(mainDish, subDishes);
                    OrderBiz.Instance.UpdateOrderDish(subDishes);
                }              
                OrderBiz.Instance.CalculateDishInfoAmount(mainDish);
                OrderBiz.Instance.UpdateOrderDish(mainDish);

                // The order total is recomputed after the dish rows are saved, and then the
                // in-memory amounts are refreshed.
                ConsumptionOrder.UpdateOrderAmount(MainOrder.Order.OrderId);

                RefreshAllAmount();

                // Printing happens before commit, so a print failure rolls back the quantity
                // change as well.
                var printInfos = PrintService.Instance.PrintKitDishBill(KitPrintType.ModifyDishNum, orderDish.DiningOrderId, new List<long>() { orderDish.OrderDishId });

                LocalPrint.Instance.PrintLocalKitBill(printInfos, DeviceConfig.Default);

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception er)
            {
                LogUtil.Error("修改已下单商品数量异常", er);
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Saves each loaded order in full, in list order.
        /// </summary>
        private void UpdateOrders()
        {
            Orders.ForEach(o =>
            {
                OrderBiz.Instance.UpdateOrder(o.Order);
            });
        }

        /// <summary>
        /// Loads the orders, the member card and the amounts for orderId, keeping the user's
        /// selected order and payment across the reload.
        /// </summary>
        private void InitData(long orderId)
        {
            // The selected payment is captured before loading so it can be re-selected afterwards
            // by matching its payment pattern id.
            var selectPayment = SelectedPayment;
            var oldHttpClientUtilCount = HttpClientUtil.ConcurrencyCount;
            try
            {
                // The HTTP concurrency limit is raised to 500 only while loading; the finally
                // block restores the old value even when loading throws.
                HttpClientUtil.ConcurrencyCount = 500;
                if (orderId > 0)
                {
                    //填充单
                    InitOrder(orderId);
                }
                else
                {
                    throw new MessageException("找不到订单");
                }
                //填充会员卡
                InitMemberCard(MainOrder.Order.MemberCardId);

                if (SelectedOrder != null)
                {
                    // The selected order is re-resolved by id in the new Orders list and becomes
                    // null if that id is no longer present.
                    SelectedOrder = Orders.Find(m => m.Order.OrderId == SelectedOrder.Order.OrderId);
                }

                if (selectPayment != null)//restore
                {
                    var payment = PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == selectPayment.PaymentPattern.PaymentPatternId);

                    SelectPaymentItem(payment);
                }
            }
            finally
            {
                HttpClientUtil.ConcurrencyCount = oldHttpClientUtilCount;
            }

            RefreshNeedCheckOnlinePayStatus();

            RefreshAllAmount();
        }

        /// <summary>
        /// Settled bills never need an online pay check; existing orders do; a new unsettled snack
        /// order leaves the flag unchanged.
        /// </summary>
        private void RefreshNeedCheckOnlinePayStatus()
        {
            if (IsSettled)
            {
                NeedCheckOnlinePayStatus = false;
                return;
            }
            if (IsNewSnackOrder == false)
            {
                NeedCheckOnlinePayStatus = true;
            }
        }

        /// <summary>
        /// Re-fetches prices for one ordered dish, plus its package children, with the member card
        /// and table type. Returns false when the dish is not in Dishes.
        /// </summary>
        public bool CancelOrderUseSpecial(OrderDishViewModel selDish)
        {
            var dish = Dishes.Find(o => o.OrderDishId == selDish.OrderDishId);

            if (dish == null)
            {
                return false;
            }

            // Package children, returned dishes and gift or exchange dishes are rejected with a
            // MessageException.
            if (dish.IsPackageDishChild)
            {
                throw new MessageException("套餐子商品不能操作！");
            }

            if (dish.DishReturnCount > 0)
            {
                throw new MessageException($"{ROMConfig.ReturnDishDescption}不能操作！");
            }

            if (dish.IsFreeDish != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.None)
            {
                throw new MessageException($"赠送或兑换菜不能操作！");
            }

            List<OrderDishViewModel> orderDishs = new List<OrderDishViewModel>();

            orderDishs.Add(dish);


            if (dish.IsMainPackage)
            {
                orderDishs.AddRange(OrderDishExtend.GetPackageChildDishes(Dishes, dish.OrderDishId));
            }

            ReFetchDishPrice refetchDish = null;

            // The last constructor argument is false for a special-offer dish and true for any
            // other dish.
            if (dish.IsSpecialOfferDish)
            {
                refetchDish = new ReFetchDishPrice(this.MemberCardInfo, MainOrder.Table.DiningTableTypeId, false);
            }
            else
            {
                refetchDish = new ReFetchDishPrice(this.MemberCardInfo, MainOrder.Table.DiningTableTypeId, true);
            }

            refetchDish.ReFetch(orderDishs, this.Dishes, false, false);

            // Outside SnackSendDish mode, the re-priced dishes are saved, the consumption is
            // marked unsynced and the order is reloaded; in SnackSendDish mode only the in-memory
            // amounts are refreshed.
            if (this.Mode != SettleMode.SnackSendDish)
            {
                OrderBiz.Instance.UpdateOrderDish(orderDishs.Select(d=>(OrderDishInfo)d).ToList());
                Consumption.SyncStatus = (int)SyncStatus.No;
                ConsumptionBiz.Instance.UpdateConsumption(Consumption, "SyncStatus");
                ConsumptionOrder.UpdateOrderAmount(MainOrder.Order.OrderId);
                InitOrder(MainOrder.Order.OrderId);
            }
            else
            {
                RefreshAllAmount();
            }

            return true;
        }

        /// <summary>
        /// Loads every order linked to orderId, sets EnterOrder to the one with that id, then loads
        /// the consumption and order properties. Ids of 0 or less do nothing.
        /// </summary>
        private void InitOrder(long orderId)
        {
            if (orderId <= 0)
            {
                return;
            }

            Orders = InitOrder(orderId, !isNewSnackOrder, true);
            EnterOrder = Orders.Find(m => m.Order.OrderId == orderId);
            //反查单的状态
            Orders.ForEach(order =>
            {
                // Any order that is over marks the whole settle as settled and sets the mode from
                // its property and snack type; when several are over, the last one in the list
                // decides.
                if (order.Order.OrderStatus == (int)DiningOrderStatus.Over)
                {
                    IsSettled = true;
                    if (order.Order.OrderProperty == (int)OrderPropertyType.Normal)
                    {
                        Mode = SettleMode.Restaurant;
                    }
                    else if (order.Order.SnackType == (int)DALLALIN.RMS.DTO.SnackOrderType.Send)//外卖
                    {
                        Mode = SettleMode.SnackSendDish;
                    }
                    else
                    {
                        Mode = SettleMode.SnackAutoSettle;
                    }
                }
            });

            // An unsettled SnackSendDish order has its dishes replaced with those from
            // BusinessService.GetOrderDishes for the main order.
            if (Mode == SettleMode.SnackSendDish && IsSettled == false)
            {
                EnterOrder.Dishes = BusinessService.Instance.GetOrderDishes(MainOrder.Order.OrderId, true);
            }

            InitConsumption();
            CalculateOrderProperty();
        }

    }

}
