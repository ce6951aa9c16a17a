/*
 * Holds the state of one settlement (orders, dishes, payment items, coupons and member card data)
 * and works out the payable, received, change and preferential totals from it. Configuration, the
 * dish master list and payment patterns are loaded lazily on first access and then kept on the
 * instance. Three operations remove discounts. ClearAllDiscounts and ClearAllPreferential write
 * dish, order and consumption changes to the database inside one transaction and then write a POS
 * operation log. ClearAllSnackDiscounts only changes the in-memory dishes and recalculates the
 * amounts. Most totals are recomputed on every read from Orders, Dishes and PaymentItems, so these
 * must be set before the totals are read.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 结算用到的属性值，由于目前系统不能改变，故特意抽此类来处理，即结算独立化
    /// </summary>
    [Serializable]
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 是否新加小吃程序
        /// </summary>
        private bool isNewSnackOrder = false;

        /// <summary>
        /// 餐饮参数
        /// </summary>
        private DiningConfigInfo _diningConfig;

        /// <summary>
        /// 菜品参数
        /// </summary>
        private IDataDictionCollect _dishDataConfig;

        /// <summary>
        /// Dish master list, filled on the first use of baseDishes; the ticket-eligibility totals
        /// look up each ordered dish here by DishId.
        /// </summary>
        private List<DishInfo> _baseDishes;

        /// <summary>
        /// 付款方式选择改变时的触发事件
        /// </summary>
        public event Action<SettlePayment> PaymentPatternSelectChanged;

        /// <summary>
        /// 付款金额输入完成时的触发事件
        /// </summary>
        public event Action<SettlePayment> PaymentAmountFinished;

        /// <summary>
        /// 金额改变时的触发事件
        /// </summary>
        public event Action AmountChanged;

        /// <summary>
        /// Gets or sets a value indicating whether 是否允许空消费单
        /// </summary>
        public bool AllowEmptyConsumption { get; set; }

        /// <summary>
        /// Gets a value indicating whether 是否新加小吃程序
        /// </summary>
        public bool IsNewSnackOrder
        {
            get
            {
                return isNewSnackOrder;
            }
        }

        /// <summary>
        /// Gets a value indicating whether 启用的付款方式
        /// </summary>
        private List<PaymentPatternInfo> allPatterns;

        /// <summary>
        /// Gets a value indicating whether 餐饮参数
        /// </summary>
        private DiningConfigInfo diningConfig
        {
            get
            {
                // Loaded once from BusinessSettingBiz on the first read and reused for the life of
                // this object, so a setting changed later is not seen through this property.
                if (_diningConfig == null)
                {
                    _diningConfig = BusinessSettingBiz.Instance.GetDiningConfig();
                }

                return _diningConfig;
            }
        }

        /// <summary>
        /// 菜品配置实例
        /// </summary>
        private IDataDictionCollect dishDataConfig
        {
            get
            {
                if (_dishDataConfig == null)
                {
                    // Created on first use; the string-keyed settings read below (service fee way,
                    // timer charge, weight confirmation) all come from this one collection.
                    _dishDataConfig = new OrderDishConfigKeyValueCollect();
                }

                return _dishDataConfig;
            }
        }

        private List<DishInfo> baseDishes
        {
            get
            {
                if (_baseDishes == null)
                {
                    // Filled once from DishBiz through DeepCloneByEmit and then cached, so a dish
                    // added to the master list afterwards is not found by NotUseTicketDishAmount
                    // or CanUseTicketDishAmount.
                    _baseDishes = DishBiz.Instance.FindAllDishList().DeepCloneByEmit();
                }

                return _baseDishes;
            }
        }

        /// <summary>
        /// Gets or sets 结算客户端标识
        /// </summary>
        public string SettleClientId { get; set; }

        /// <summary>
        /// Gets or sets 加载数据类型
        /// </summary>
        public LoadROMDataType LoadRomDataType { get; set; }

        /// <summary>
        /// Gets or sets 付款方式对象
        /// </summary>
        public List<PaymentPatternInfo> AllPatterns
        {
            get
            {
                if (allPatterns == null)
                {
                    // Loaded from PaymentPatternBiz through DeepCloneByEmit on the first read and
                    // cached; there is no setter, so the list can only change through the instance
                    // this returns.
                    allPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList().DeepCloneByEmit();
                }

                return allPatterns;
            }
        }

        /// <summary>
        /// Gets or 结算付款方式项集合.
        /// </summary>
        public List<SettlePayment> PaymentItems { get; set; }

        /// <summary>
        /// Gets or sets 消费单信息
        /// </summary>
        public ConsumptionInfo Consumption { get; set; }

        /// <summary>
        /// Gets or sets 付款信息
        /// </summary>
        public List<ConsumptionPaymentInfo> ConsumptionPayments { get; set; }

        /// <summary>
        /// Gets or sets 是否需要小票
        /// </summary>
        public bool NeedSmall { get; set; }

        /// <summary>
        /// Gets or sets 使用的优惠券明细
        /// </summary>
        public List<ConsumptionCouponDetailInfo> ConsumptionCouponDetails { get; set; }

        /// <summary>
        /// Gets 代金券优惠总金额
        /// </summary>
        public decimal ConsumptionCouponAmount
        {
            get
            {
                // No coupon list means no coupon amount. Otherwise the Amount of every detail is
                // summed, so details of 20 and 30 give 50.
                if (ConsumptionCouponDetails == null)
                {
                    return 0;
                }

                return ConsumptionCouponDetails.Sum(o => o.Amount);
            }
        }

        /// <summary>
        /// Gets or sets 会员卡出错信息
        /// </summary>
        public Dictionary<int, string> MemberCardError { get; set; }

        /// <summary>
        /// Gets 是否存在会员卡消费出错
        /// </summary>
        public bool HasMemberError
        {
            get
            {
                // True only when the dictionary exists and holds at least one entry.
                return MemberCardError != null && MemberCardError.Count > 0;
            }
        }

        /// <summary>
        /// Gets or sets 进入结算时的订单对象
        /// </summary>
        public DiningOrder EnterOrder { get; set; }

        /// <summary>
        /// Gets 会员卡消费
        /// </summary>
        public bool IsUsedMemberCardPay
        {
            get
            {
                // Reads UsedPaymentItems, so only payments under items that ExistsPaid are
                // checked.
                return this.UsedPaymentItems.Exists(o => o.PatternType == PaymentPatternType.MemberCard);
            }
        }

        /// <summary>
        /// Gets 当前操作的主单
        /// </summary>
        public DiningOrder MainOrder
        {
            get
            {
                // With a single order, that order is the main one whatever its IsMain flag. With
                // several orders, the first one with IsMain equal to 1 is returned, or null if
                // none is marked.
                if (this.Orders.Count == 1)
                {
                    return this.Orders[0];
                }

                return this.Orders.Find(o => o.Order.IsMain == 1);
            }
        }

        /// <summary>
        /// Gets or sets 当前操作的订单集合
        /// </summary>
        public List<DiningOrder> Orders { get; set; }

        /// <summary>
        /// Gets or sets 会员卡信息
        /// </summary>
        public MemberCardViewModel MemberCardInfo { get; set; }

        /// <summary>
        /// Gets or sets 查找出的菜品对象
        /// </summary>
        public OrderDishViewModel SelectedDish { get; set; }

        /// <summary>
        /// Gets or sets 查找出的订单对象
        /// </summary>
        public DiningOrder SelectedOrder { get; set; }

        /// <summary>
        /// Gets 进入结算的时间
        /// </summary>
        public DateTime EnterSettleTime { get; private set; }

        /// <summary>
        /// Gets or sets 是否厨打
        /// </summary>
        public bool IsKitchenPrint { get; set; }

        /// <summary>
        /// Gets or sets 小吃金额
        /// </summary>
        public decimal SmallAmount { get; set; }

        /// <summary>
        /// Gets 供外部引用接口，比如：PaymentManager
        /// </summary>
        public decimal TotalPayableAmountNotForManualCutAmount { get; private set; }

        /// <summary>
        /// 清除当单所有折扣
        /// </summary>
        public void ClearAllDiscounts()
        {
            //相关菜品清除优惠，更新附加需求为折扣操作者
            List<OrderDishViewModel> updateDiscountOrderDishes = this.Dishes.DeepCloneByEmit();
            // Works on the list returned by DeepCloneByEmit from Dishes. With no dishes, nothing
            // is written and no log entry is produced.
            if (updateDiscountOrderDishes.Count == 0)
            {
                return;
            }

            //清除菜品所有折扣
            OrderBiz.Instance.ApplyDiscount(ref updateDiscountOrderDishes, 100, OrderDishDiscountType.Manual, false, true);
            try
            {
                // Order ids are collected before the transaction and reused for the order-total
                // refresh and the final discount_scheme_id reset.
                List<long> orderIds = Orders.Select(t => t.Order.OrderId).ToList();
                DbUtil.DataManager.BeginTransaction();
                // ApplyDiscount takes the list by ref, so the count is checked again on whatever
                // list it leaves behind.
                if (updateDiscountOrderDishes.Count > 0)
                {
                    List<OrderDishRequestMappingInfo> dishMappingList = new List<OrderDishRequestMappingInfo>();
                    // Read directly from BusinessSettingBiz rather than the cached diningConfig,
                    // and passed to CreateOrderDishRequestMappingInfo for every dish.
                    bool cookingNotUseCanRateDiscount = BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount;
                    updateDiscountOrderDishes.ForEach(o =>
                    {
                        //更新计算后的相关金额
                        List<string> fields = OrderBiz.Instance.CalculateDishInfoAmount(o);
                        // The fixed discount columns are joined with the field names that
                        // CalculateDishInfoAmount returns, so only those columns are written for
                        // the dish.
                        OrderBiz.Instance.UpdateOrderDish(o, "DiscountSchemeId,Discount,DiscountType,NormalDiscount,MemberDiscount," + string.Join(",", fields));

                        //操作员即为折扣操作者
                        OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Discount);

                        //准备菜品附加需求的折扣申请者
                        BusinessService.Instance.CreateOrderDishRequestMappingInfo(ref dishMappingList, o, o.OrderDishId, cookingNotUseCanRateDiscount, true);
                    });

                    //更新菜品附加需求的折扣申请者
                    StringBuilder sqlOrderDishRequestMappings = new StringBuilder();
                    foreach (OrderDishRequestMappingInfo orderDishRequestMappingInfo in dishMappingList)
                    {
                        // All mapping updates are appended into one statement string and sent in a
                        // single ExecuteNonQuery; an empty mapping list sends nothing.
                        sqlOrderDishRequestMappings.Append(string.Format("UPDATE order_dish_request_mapping SET discount='{0}' WHERE mapping_id='{1}';", orderDishRequestMappingInfo.Discount, orderDishRequestMappingInfo.MappingId));
                    }
                    if (sqlOrderDishRequestMappings.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(sqlOrderDishRequestMappings.ToString());
                    }

                    //因菜品优惠有更改，相关订单的合计需要更新
                    foreach (var orderId in orderIds)
                    {
                        // Runs inside the same transaction, so a failure while recalculating any
                        // order also rolls back the dish and mapping writes.
                        ConsumptionOrder.UpdateOrderAmount(orderId);
                    }
                }

                string sql = @"
UPDATE consumption SET discount_scheme_id='{0}' WHERE consumption_id IN({1});
UPDATE dining_order SET discount_scheme_id='{0}' WHERE order_id IN({1});
";
                // The scheme id is set to 0 in both statements for every collected id; with orders
                // 11 and 12 the IN list becomes "11,12".
                sql = string.Format(sql, 0, string.Join(",", orderIds));
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);

                DbUtil.DataManager.CommitTransaction();

                LogUtil.Info(string.Format("订单{0}取消了所有折扣", MainOrder.Order.OrderId));
            }
            catch (Exception ex)
            {
                // Any failure rolls back all dish, mapping and order writes, and is rethrown as a
                // MessageException that carries only the original message.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("取消折扣错误", ex);
                throw new MessageException(ex.Message);
            }

            // Runs after the commit, so a logging failure is still rethrown to the caller even
            // though the discounts are already cleared in the database.
            try
            {
                // The table names of all orders are joined with commas into the log detail, for
                // example "桌台:A1,A2,取消所有折扣".
                string tableNames = string.Join(",", this.Orders.Select(t => t.Table.TableName));
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PaymentDiscount, new OperationLogViewModelNew
                {
                    BillId = this.Consumption.ConsumptionId,
                    OperationDetail = "桌台:" + tableNames + ",取消所有折扣"
                });
            }
            catch (Exception ex)
            {
                LogUtil.Error("日志记录错误", ex);
                throw;
            }
        }

        /// <summary>
        /// 清除当单所有小吃折扣
        /// </summary>
        public void ClearAllSnackDiscounts()
        {
            //相关菜品清除优惠
            List<OrderDishViewModel> updateDiscountOrderDishes = this.Dishes;
            // Unlike ClearAllDiscounts, this works on the Dishes list itself and writes nothing to
            // the database. An empty list returns without recalculating.
            if (updateDiscountOrderDishes.Count == 0)
            {
                return;
            }

            //清除菜品所有折扣
            OrderBiz.Instance.ApplyDiscount(ref updateDiscountOrderDishes, 100, OrderDishDiscountType.Manual, false, true);
            foreach (OrderDishViewModel orderDish in updateDiscountOrderDishes)
            {
                // Manual-discount authorizers are removed only in memory; the enum value is cast
                // to int because OperationType is compared as an integer.
                orderDish.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishDiscountType.Manual);
            }

            // Called after the dish changes so the settlement totals are recomputed from the
            // cleared discounts.
            this.RefreshAllAmount();
        }

        /// <summary>
        /// 取消所有优惠
        /// </summary>
        public void ClearAllPreferential()
        {
            // The transaction opens before the try, so it covers every order and the consumption
            // update. A failure anywhere rolls all of it back and rethrows the original exception
            // unchanged.
            DbUtil.DataManager.BeginTransaction();
            try
            {
                foreach (var order in this.Orders)
                {
                    //重算价格
                    ReFetchDishPrice reFetchDishPrice = new ReFetchDishPrice(null, order.Table.DiningTableTypeId, false);
                    var dishes = order.Dishes;
                    reFetchDishPrice.ReFetch(ref dishes);

                    //清除菜品所有折扣
                    OrderBiz.Instance.ApplyDiscount(ref dishes, 100, OrderDishDiscountType.Manual, false, true);

                    // Unlike ClearAllDiscounts, the scheme reset here runs once per order and
                    // touches only dining_order; the consumption row is reset later through
                    // UpdateConsumption.
                    string sql = @"UPDATE dining_order SET discount_scheme_id='{0}' WHERE order_id IN({1});";
                    sql = string.Format(sql, 0, string.Join(",", order.Order.OrderId));
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);

                    List<OrderDishRequestMappingInfo> dishMappingList = new List<OrderDishRequestMappingInfo>();
                    // The cooking-discount flag is passed as false here, whereas ClearAllDiscounts
                    // reads it from the dining configuration.
                    foreach (OrderDishViewModel orderDish in dishes)
                    {
                        //折扣操作工号置空
                        OrderBiz.Instance.DeleteOperationAuthorizers(orderDish.OrderDishId, OperationAuthoredType.Discount);

                        //准备菜品附加需求的折扣申请者
                        BusinessService.Instance.CreateOrderDishRequestMappingInfo(ref dishMappingList, orderDish, orderDish.OrderDishId, false, true);
                    }

                    //更新菜品附加需求的折扣申请者
                    StringBuilder sqlOrderDishRequestMappings = new StringBuilder();
                    foreach (OrderDishRequestMappingInfo orderDishRequestMappingInfo in dishMappingList)
                    {
                        sqlOrderDishRequestMappings.Append(string.Format("UPDATE order_dish_request_mapping SET discount='{0}' WHERE mapping_id='{1}';", orderDishRequestMappingInfo.Discount, orderDishRequestMappingInfo.MappingId));
                    }
                    if (sqlOrderDishRequestMappings.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(sqlOrderDishRequestMappings.ToString());
                    }
                }

                //抹零、免服务费、免最低消费更新
                this.Consumption.ManualCutMoney = 0;
                // Manual cut, free minimum charge and free service fee are all reset, and only the
                // columns listed in UpdateConsumption are saved.
                this.Consumption.IsFreeMinCharge = 0;
                this.Consumption.IsFreeServiceFee = 0;
                // All dishes of the settlement are saved in one call after each view model is cast
                // to OrderDishInfo.
                OrderBiz.Instance.UpdateOrderDish(Dishes.Select(d => (OrderDishInfo)d).ToList());
                Consumption.SyncStatus = (int)SyncStatus.Yes;
                Consumption.DiscountSchemeId = 0;
                ConsumptionBiz.Instance.UpdateConsumption(this.Consumption, "SyncStatus,DiscountSchemeId,IsFreeMinCharge,IsFreeServiceFee,ManualCutMoney");
                // Only the main order's amount is recalculated here, still inside the transaction.
                ConsumptionOrder.UpdateOrderAmount(this.MainOrder.Order.OrderId);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception)
            {
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }

            // Reached only after a successful commit; the operation log below follows the same
            // log-then-rethrow rule as in ClearAllDiscounts.
            LogUtil.Info(string.Format("订单{0}取消了所有优惠", MainOrder.Order.OrderId));

            try
            {
                string tableNames = string.Join(",", this.Orders.Select(t => t.Table.TableName));
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PaymentDiscount, new OperationLogViewModelNew
                {
                    BillId = this.Consumption.ConsumptionId,
                    OperationDetail = "桌台:" + tableNames + ",取消所有优惠"
                });
            }
            catch (Exception ex)
            {
                LogUtil.Error("日志记录错误", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets or sets 总金额
        ///     应收金额 = 菜品总金额 + （服务费 - 优惠劵优惠金额） + 折扣整单优惠 + 菜品优惠金额
        ///     应收金额 = 菜品总金额 + 服务费 + 菜品优惠金额 - 优惠劵 - 折扣整单优惠 - 不参与活动菜品优惠金额
        /// </summary>
        public decimal TotalPayableAmount { get; set; }

        /// <summary>
        /// Gets or sets 统一/最终服务费
        /// </summary>
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// Gets or sets 最近的统一/最终服务费
        /// </summary>
        public decimal LastServiceFee { get; set; }

        /// <summary>
        /// Gets or sets 可以补档的最低消费金额
        /// 如计时菜总额=1520,最低消费=510，则补档最低消费金额=1520
        /// 如最低消费=1550,则补档最低消费金额=1550
        /// </summary>
        public decimal MinimumChargeOfFill { get; set; }

        /// <summary>
        /// Gets or sets 最近的可以补档的最低消费金额
        /// </summary>
        public decimal LastMinimumChargeOfFill { get; set; }

        /// <summary>
        /// Gets 已收金额，注意付款金额是大于等于0
        /// </summary>
        public decimal ReceivedAmount
        {
            get
            {
                // A null or empty payment list gives 0. Otherwise every item's ReceivedAmount is
                // summed and ToFixed is applied, including items that ChangeAmount skips because
                // they do not ExistsPaid.
                if (this.PaymentItems == null || this.PaymentItems.Count == 0)
                {
                    return 0.00M;
                }

                return (this.PaymentItems.Sum(o => o.ReceivedAmount)).ToFixed();
            }
        }

        /// <summary>
        /// Gets or sets 总欠款,即应收-实收后的欠款
        /// </summary>
        public decimal TotalObligationAmount { get; set; }

        /// <summary>
        /// Gets or sets Minimum Charge 最低消费
        /// </summary>
        public decimal MinimumCharge { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 是否为反结算的消费克隆单
        /// </summary>
        public bool IsClone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 重结 注：先恢复未折前的金额，再重新计算服务费和最低消费
        /// </summary>
        public bool IsReSettle { get; set; }

        /// <summary>
        /// Gets or sets 结算模式
        /// </summary>
        public SettleMode Mode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 是否需要检查支付状态
        /// </summary>
        public bool NeedCheckOnlinePayStatus { get; set; }

        /// <summary>
        /// Gets or sets 支付宝刷卡支付后付款项ID
        /// </summary>
        public long PayAfterDeletePaymentId { get; set; }

        /// <summary>
        /// Gets a value indicating 服务费是否是折扣后的费用来计算 配置项中的服务费是含税的，而程序中服务费默认是不含税的
        /// </summary>
        public bool IsServiceFreeUseDiscounted
        {
            get
            {
                // Any setting value other than "1" makes this true.
                return this.dishDataConfig["SERVICE_FEE_WAY"] != "1";
            }
        }

        /// <summary>
        /// Gets 折扣前菜品总金额
        /// </summary>
        public decimal DishAmountOfBeforeDiscount
        {
            get
            {
                // Sums DishOrgSaleAmount over every dish of every order, with no filter on package
                // children.
                return this.Orders.Sum(o => o.Dishes.Sum(d => d.DishOrgSaleAmount));
            }
        }

        /// <summary>
        /// Gets a value indicating 是否有茶位
        /// </summary>
        public bool IsHasTea
        {
            get
            {
                // Looks through the dishes of all orders for a tea-type dish, whether or not that
                // dish is free.
                return this.Orders.Exists(o => o.Dishes.Exists(t => t.TeaType == (int)OrderDishTeaType.Tea));
            }
        }

        /// <summary>
        /// Gets a value indicating 免茶位
        /// </summary>
        public bool IsFreeTea
        {
            get
            {
                // True when no tea dish is charged (IsFreeDish equal to 0), which also holds when
                // the bill has no tea dishes at all.
                return !this.Dishes.Exists(o => (o.TeaType == (int)OrderDishTeaType.Tea && o.IsFreeDish == 0));
            }
        }

        /// <summary>
        /// Gets 使用的优惠劵或现金券中是否存在不允许与其她优惠一起使用的
        /// </summary>
        /// <returns>优惠券</returns>
        public bool ExistsNoMemberPreferentialTickPay()
        {
            // Only used payment entries that carry TicketData are checked; the first ticket with
            // AllowUseWithOtherPreferential equal to 0 returns true.
            List<TickPaymentModel> ticketUsed = this.UsedPaymentItems.FindAll(o => o.TicketData != null).Select(o => o.TicketData).ToList();
            foreach (TickPaymentModel item in ticketUsed)
            {
                if (item.AllowUseWithOtherPreferential == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether 最低消费是否含服务费
        /// </summary>
        public bool IsMinimumChargeIncludeServiceFree
        {
            get
            {
                // Only a config value of exactly 1 means the service fee counts toward the minimum
                // charge.
                return this.diningConfig.IsFeeInMinCharge == 1;
            }
        }

        /// <summary>
        /// Gets 最低消费是否含计时菜总额
        /// </summary>
        public bool IsMinimumChargeIncludeTimingCharge
        {
            get
            {
                // Compared with Equals on the stored string, so only exactly "1" enables it.
                return this.dishDataConfig["IS_TIMER_CHARGE_IN_MIN_CHARGE"].Equals("1");
            }
        }

        /// <summary>
        /// Gets 试算下，还可以允许抹零的金额
        /// </summary>
        public decimal AllowManualCutAmount
        {
            get
            {
                // Returns the value last stored in TotalPayableAmountNotForManualCutAmount, whose
                // setter is private to this class; nothing is recomputed here.
                return this.TotalPayableAmountNotForManualCutAmount;
            }
        }

        /// <summary>
        /// Gets 除会员单品优惠外的所有优惠(包括手工优惠)
        /// </summary>
        public decimal OtherDishPreferentialAmount
        {
            get
            {
                return this.Orders.Sum(o => o.OtherDishPreferentialAmount);
            }
        }

        /// <summary>
        /// Gets a value indicating 是否允许提交结算
        /// </summary>
        public bool IsAllowSubmitSettle
        {
            get
            {
                // Requires the obligation to be exactly zero; any other value, positive or
                // negative, blocks submitting.
                return this.TotalObligationAmount == 0;
            }
        }

        /// <summary>
        /// Gets 具体结算付款的付款方式对象。
        /// </summary>
        public SettlePayment SelectedPayment
        {
            get
            {
                // A null payment list gives null. Otherwise this returns the first item with
                // IsSelected set, or null if none is selected.
                if (this.PaymentItems == null)
                {
                    return null;
                }

                return this.PaymentItems.Find(o => o.IsSelected);
            }
        }

        /// <summary>
        /// Gets 使用的付款项结合
        /// </summary>
        public List<IPaymentItem> UsedPaymentItems
        {
            get
            {
                // Keeps the payment items that ExistsPaid and flattens their Payments into one
                // list, so an item with several payments contributes each of them.
                return this.PaymentItems.FindAll(o => o.ExistsPaid).SelectMany(o => o.Payments).ToList();
            }
        }

        /// <summary>
        /// Gets 优惠券金额
        /// </summary>
        public decimal VoucherAmount
        {
            get
            {
                // Only voucher entries that cast to VoucherPaymentItem and carry a Ticket of
                // pattern ExchangeDish or ExchangeMoney are summed. For example, an exchange-money
                // voucher of 30 and a voucher of another pattern of 20 give 30.
                List<IPaymentItem> list = this.UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher);
                decimal sum = 0.00M;
                foreach (var item in list)
                {
                    VoucherPaymentItem ticket = item as VoucherPaymentItem;

                    if (ticket != null && ticket.Ticket != null)
                    {
                        if (ticket.Ticket.Pattern == (int)TicketPatternType.ExchangeDish || ticket.Ticket.Pattern == (int)TicketPatternType.ExchangeMoney)
                        {
                            sum += ticket.Amount;
                        }
                    }
                }

                return sum;
            }
        }

        /// <summary>
        /// Gets 整账号
        /// </summary>
        public long WholeBillId
        {
            get
            {
                // Taken from the main order, so it depends on MainOrder finding one.
                return this.MainOrder.Order.WholeBillId;
            }
        }

        /// <summary>
        /// Gets 订金金额
        /// </summary>
        public decimal BookAmount
        {
            get
            {
                return this.Orders.Sum(o => o.BookAmount);
            }
        }

        /// <summary>
        /// Gets a value indicating 是否有需要纠正的菜品
        /// </summary>
        public bool HasNeedConfirmWeighted
        {
            get
            {
                // Requires both the CONFIRM_WEIGHT_DISH_NUM setting to be "1" and at least one
                // dish for which NeedConfigWeight returns true.
                return this.dishDataConfig["CONFIRM_WEIGHT_DISH_NUM"].Equals("1") && this.HasNotWeightedDish;
            }
        }

        /// <summary>
        /// Gets a value indicating 是否有需要纠正的菜品
        /// </summary>
        public bool HasNotWeightedDish
        {
            get
            {
                // Runs NeedConfigWeight over the dishes and stops at the first one that matches.
                return this.Dishes.Exists(o => this.NeedConfigWeight(o));
            }
        }

        /// <summary>
        /// Gets 总消费金额（合计-服务费：就是所有优惠后的菜品总金额）
        /// </summary>
        public decimal TotalConsumptionAmount
        {
            get
            {
                // Adds each order's TotalConsumptionAmount and applies ToFixed once, to the sum
                // only.
                return this.Orders.Sum(o => o.TotalConsumptionAmount).ToFixed();
            }
        }

        /// <summary>
        /// Gets 使用代金券计算的总消费金额
        /// </summary>
        public decimal TickUseTotalConsumptionAmount
        {
            get
            {
                // Returns the same value as TotalPayableAmount; nothing extra is deducted.
                return this.TotalPayableAmount;
            }
        }

        /// <summary>
        /// Gets 不使用优惠劵菜品金额
        /// </summary>
        public decimal NotUseTicketDishAmount
        {
            get
            {
                // Package child dishes are skipped. A dish counts only when its master record
                // exists with IsTicketPay 0 and its IsFreeDish is not 3, so dishes of 50
                // (IsTicketPay 0) and 30 (IsTicketPay 1) give 50 here and 30 in
                // CanUseTicketDishAmount.
                return this.Dishes.FindAll(o => !o.IsPackageDishChild).Sum(o =>
                {
                    var baseDish = this.baseDishes.Find(t => t.DishId == o.DishId);
                    if (baseDish != null && baseDish.IsTicketPay == 0 && o.IsFreeDish != 3)
                    {
                        return o.DishSaleAmount;
                    }

                    return 0;
                });
            }
        }

        /// <summary>
        /// Gets 可使用优惠劵菜品金额
        /// </summary>
        public decimal CanUseTicketDishAmount
        {
            get
            {
                // Same rule as NotUseTicketDishAmount but with IsTicketPay 1; a dish with no
                // master record is counted in neither total.
                return this.Dishes.FindAll(o => !o.IsPackageDishChild).Sum(o =>
                {
                    var baseDish = this.baseDishes.Find(t => t.DishId == o.DishId);
                    if (baseDish != null && baseDish.IsTicketPay == 1 && o.IsFreeDish != 3)
                    {
                        return o.DishSaleAmount;
                    }

                    return 0;
                });
            }
        }

        /// <summary>
        /// Gets 找零金额
        /// </summary>
        public decimal ChangeAmount
        {
            get
            {
                // Only items that ExistsPaid add their received amount. A positive difference
                // (still owed) becomes 0, and a negative one (overpaid) is returned as a positive
                // value. Payable 95 with 100 received gives 5; payable 100 with 80 received gives
                // 0.
                decimal totalReceivedAmount = this.PaymentItems.Sum(o =>
                {
                    return o.ExistsPaid ? o.ReceivedAmount : 0.00M;
                });

                decimal sum = this.TotalPayableAmount - totalReceivedAmount;

                if (sum > 0)
                {
                    sum = 0;
                }

                if (Math.Abs(sum) > 0)
                {
                    sum = Math.Abs(sum);
                }

                return Math.Abs(sum);
            }
        }

        /// <summary>
        /// Gets 是否使用了优惠（除去手工折和免服务费的优惠）
        /// </summary>
        public bool IsUsePreferential
        {
            get
            {
                // Adds the discount, special and member preferential amounts of every order; any
                // positive total means a preferential was used.
                return this.Orders.Sum(o => o.Order.DiscountAmount + o.Order.SpecialPreferentialAmount + o.Order.MemberPreferentialAmount) > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating 是否有点单未下厨的菜
        /// </summary>
        public bool ExistsUndoneDish
        {
            get
            {
                // Ignores return rows (ReturnOrderDishId not 0) and dishes with no real quantity,
                // then reports whether any remaining dish has status Done.
                return
                    this.Dishes.FindAll(o =>
                        o.ReturnOrderDishId == 0
                        && o.RealDishNum > 0
                        ).
                    Exists(o => o.OrderDishStatus == (int)OrderDishStatusType.Done);
            }
        }

        /// <summary>
        /// Gets 餐饮配置实例
        /// </summary>
        public DiningConfigInfo DiningConfig
        {
            get { return this.diningConfig; }
        }

        /// <summary>
        /// Gets 菜品优惠金额合计
        /// </summary>
        public decimal DishDiscountedAmount
        {
            get
            {
                // Sums DiscountAmount over NotExistsPackageSubDishes rather than over Dishes.
                return this.NotExistsPackageSubDishes.Sum(o => o.DiscountAmount);
            }
        }

        /// <summary>
        /// Gets 可供外部引用接口，比如整单/小吃转台入门店
        /// </summary>
        public decimal DishSaleAmount
        {
            get
            {
                return this.NotExistsPackageSubDishes.Sum(o => o.DishSaleAmount);
            }
        }

        /// <summary>
        /// 消费提示
        /// </summary>
        public List<AmountShowInfo> SettleAmountItems
        {
            get
            {
                // Builds a new ConsumptionAmountShow from GetConsumptionInfo on every read, so the
                // items follow the current state and are not cached.
                return new ConsumptionAmountShow(this.GetConsumptionInfo()).SettleAmountItems;
            }
        }
    }
}
