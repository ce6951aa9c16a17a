/*
 * Decides which dining tables a POS table view lists and how many tables fall under each status.
 * It also picks the service-fee plans that apply at the current moment, marks which promotions
 * each menu dish qualifies for, and works out whether each per-dish function is shown as enabled
 * and what label it carries. Table filtering first narrows the tables by area or keyword, then
 * fills a status-count dictionary that the caller supplies, then applies the chosen status filter,
 * and can finally merge shared-table orders by table id. The display helpers read the selection
 * and item lists from an OrderDishFuncDisplayContext through shared private builders, and most of
 * them defer to public CanXxx predicates that the M-POS operation lists reuse. The class is static
 * and holds no state apart from one constant; the inputs it changes are the count dictionary, the
 * dish list given to promo calculation, and null ValidDays on fee plans.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz
{
    public static class BusinessHelper
    {

        /// <summary>
        /// 暂存菜品数量
        /// </summary>
        public const int MAX_TEMP_COOKING_COUNT = 10;

        /// <summary>
        /// 获取桌台状态
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public static BillTableStatusType GetTableStatus(TableOrderVModel temp)
        {
            // An empty table returns before CurrentOrder is touched, so CurrentOrder is only read
            // for tables that have an order.
            if (temp.IsEmpty)
            {
                return BillTableStatusType.Empty;
            }
            var ord = temp.CurrentOrder;
            if (ord.OrderStatus == DiningOrderStatus.Take)
            {
                return BillTableStatusType.Taken;
            }
            if (ord.OrderStatus == DiningOrderStatus.Bill)
            {
                return BillTableStatusType.Bill;
            }
            if (ord.OrderStatus == DiningOrderStatus.Over)
            {
                return BillTableStatusType.CheckedOut;
            }
            // Any order status other than Take, Bill and Over falls through to
            // BillTableStatusType.None instead of raising an error.
            return BillTableStatusType.None;
        }

        /// <summary>
        /// 过滤桌台
        /// </summary>
        /// <param name="allTables"></param>
        /// <param name="selectedAreaId"></param>
        /// <param name="searchKeyword"></param>
        /// <param name="tableStatusCountMaps"></param>
        /// <param name="currentSelectedStatus"></param>
        /// <param name="onlineConfig"></param>
        /// <param name="fileTableNameFunc"></param>
        /// <param name="selectedTableSearchType"></param>
        /// <param name="shareTableOrderMerge"></param>
        /// <returns></returns>
        public static IEnumerable<TableOrderVModel> FilterTables(List<TableOrderVModel> allTables, long selectedAreaId, string searchKeyword, Dictionary<DiningTableStatusType, int> tableStatusCountMaps, DiningTableStatusType currentSelectedStatus, ShopSystemConfigVModel onlineConfig, Func<long, string, bool> fileTableNameFunc, int selectedTableSearchType = 1, bool shareTableOrderMerge = true)
        {
            // tempTables stays a deferred LINQ query all the way through. Every Where clause below
            // runs again each time the sequence is enumerated, so the counting loop, the status
            // filter and the caller's own enumeration each call the keyword callback again and
            // each read DateTime.Now again.
            IEnumerable<TableOrderVModel> tempTables = allTables.AsEnumerable();
            // The area restriction applies only when no keyword is given, so a keyword search
            // spans every floor. A selectedAreaId of zero or below also leaves all floors in.
            if (selectedAreaId > 0 && searchKeyword.IsNullOrEmpty())
            {
                tempTables = tempTables.Where(w => w.FloorId == selectedAreaId);
            }
            if (!string.IsNullOrWhiteSpace(searchKeyword))
            {
                // The keyword is trimmed once here, so both search modes match against the same
                // trimmed text; for example, " 12 " is searched as "12".
                var keyword = searchKeyword.Trim();
                // Search type 1, the default, matches by table: it hands the table id and the
                // trimmed keyword to fileTableNameFunc. Any other value matches by the dishes
                // already on the table's order.
                if (selectedTableSearchType == 1)
                {
                    tempTables = tempTables.Where(f =>
                    {
                        // With no callback supplied, a table-name search matches nothing, so the
                        // filtered set becomes empty rather than unfiltered.
                        if (fileTableNameFunc == null)
                        {
                            return false;
                        }
                        return fileTableNameFunc(f.TableId, keyword);
                    });
                }
                else
                {
                    tempTables = tempTables.Where(f =>
                    {
                        // Dish search can only match tables that have an order with at least one
                        // item; empty tables and orders without items are dropped before any item
                        // is read.
                        if (f.IsEmpty)
                        {
                            return false;
                        }
                        if (f.OrderLogic.OrderItems.IsNullOrEmpty())
                        {
                            return false;
                        }
                        // An item matches only when its type is Dish and the keyword appears,
                        // ignoring case, either in ItemName or in the string Ds.GetPinyinFirst
                        // returns for that name. For example, the keyword "soup" matches an item
                        // named "Fish Soup". Fee or other non-dish items never match.
                        return f.OrderLogic.OrderItems.Any(n => n.ItemType == OrderDishItemType.Dish && (n.ItemName.Contains(keyword, StringComparison.OrdinalIgnoreCase) || Ds.GetPinyinFirst(n.ItemName).Contains(keyword, StringComparison.OrdinalIgnoreCase)));
                    });
                }
            }

            //统计数量
            tableStatusCountMaps[DiningTableStatusType.None] = 0;
            // All status keys are reset to zero before counting (the None key is reset just
            // above). The caller's dictionary is therefore overwritten in place, and values left
            // from an earlier call never add up.
            tableStatusCountMaps[DiningTableStatusType.Empty] = 0;
            tableStatusCountMaps[DiningTableStatusType.NotConfirmWeight] = 0;
            tableStatusCountMaps[DiningTableStatusType.HasConfirmWeight] = 0;
            tableStatusCountMaps[DiningTableStatusType.CheckedOut] = 0;
            tableStatusCountMaps[DiningTableStatusType.Bill] = 0;
            tableStatusCountMaps[DiningTableStatusType.HasOrdered] = 0;
            tableStatusCountMaps[DiningTableStatusType.Reservation] = 0;
            tableStatusCountMaps[DiningTableStatusType.HasShopCartItem] = 0;
            tableStatusCountMaps[DiningTableStatusType.IsMember] = 0;
            tableStatusCountMaps[DiningTableStatusType.TimingProgress] = 0;
            tableStatusCountMaps[DiningTableStatusType.DishUpQi] = 0;
            tableStatusCountMaps[DiningTableStatusType.CollectAllMoney] = 0;
            tableStatusCountMaps[DiningTableStatusType.WaitCall] = 0;
            tableStatusCountMaps[DiningTableStatusType.PartialPayment] = 0;
            tableStatusCountMaps[DiningTableStatusType.Timeout] = 0;
            tableStatusCountMaps[DiningTableStatusType.WaitCheckout] = 0;

            // Counts are taken over the area- and keyword-filtered set, before the status filter
            // below, so every tab's count stays the same whichever tab is selected. One table can
            // raise several counters in the same pass.
            foreach (var d in tempTables)
            {
                // None is raised for every table in the filtered set, so it ends up holding the
                // total number of tables shown before status filtering.
                tableStatusCountMaps[DiningTableStatusType.None]++;

                if (d.IsEmpty)
                {
                    tableStatusCountMaps[DiningTableStatusType.Empty]++;
                }

                if (!d.IsEmpty)
                {
                    // Inside this branch the code relies on CurrentOrder and CurrentOrderItems
                    // being present whenever IsEmpty is false.
                    List<OrderItemData> items = d.CurrentOrderItems;


                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        // A table counts as waiting for weight as soon as any one of its items
                        // still has ConfirmWeightStatus WaitConfirmWeigh; checked-out orders are
                        // left out.
                        if (items.Any(i => i.ConfirmWeightStatus == OrderDishConfirmWeightType.WaitConfirmWeigh))
                        {
                            tableStatusCountMaps[DiningTableStatusType.NotConfirmWeight]++;
                        }
                    }

                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        // Only items whose ConfirmWeightStatus value is above 1 are considered.
                        // The table counts as confirmed only when at least one such item exists
                        // and every one of them is HasConfirmWeigh. A table with no such items
                        // adds nothing here.
                        IEnumerable<OrderItemData> confirmWeight = items.Where(i => (int)i.ConfirmWeightStatus > 1);
                        if (confirmWeight.Any())
                        {
                            if (confirmWeight.All(x => x.ConfirmWeightStatus == OrderDishConfirmWeightType.HasConfirmWeigh))
                            {
                                tableStatusCountMaps[DiningTableStatusType.HasConfirmWeight]++;
                            }
                        }
                    }

                    //已结台
                    if (d.CurrentOrder.OrderStatus == DiningOrderStatus.Over && d.CurrentOrder.IsClearTable == 0)
                    {
                        // A checked-out order counts only while IsClearTable is 0.
                        tableStatusCountMaps[DiningTableStatusType.CheckedOut]++;
                    }

                    //已锁台
                    if (d.CurrentOrder.OrderStatus == DiningOrderStatus.Bill)
                    {
                        tableStatusCountMaps[DiningTableStatusType.Bill]++;
                    }

                    if (d.CurrentOrder.OrderStatus == DiningOrderStatus.Bill || d.CurrentOrder.OrderStatus == DiningOrderStatus.Take)
                    {
                        // The WaitCheckout counter takes both Bill and Take orders, so a Bill
                        // table raises both Bill and WaitCheckout in the same pass.
                        tableStatusCountMaps[DiningTableStatusType.WaitCheckout]++;
                    }

                    //已点菜没有购物车的菜
                    if (d.CurrentOrder.OrderStatus == DiningOrderStatus.Take && !d.HasShopCartItem && d.CurrentOrderItems.Count > 0)
                    {
                        // HasOrdered needs an order in Take status, nothing in the shopping cart,
                        // and at least one item already ordered. These three conditions are
                        // repeated in the HasOrdered status filter below.
                        tableStatusCountMaps[DiningTableStatusType.HasOrdered]++;
                    }

                    //购物车有菜
                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        // A table counts as waiting to order when its cart holds items or when its
                        // order has no items yet. A table opened with zero items lands here and
                        // not in HasOrdered.
                        if (d.HasShopCartItem || d.CurrentOrderItems.Count == 0)
                        {
                            tableStatusCountMaps[DiningTableStatusType.HasShopCartItem]++;
                        }
                    }

                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        //会员
                        if (d.CurrentOrder.MemberId > 0)
                        {
                            // A member is recognised by MemberId being above zero on an open
                            // order; zero or negative ids do not count.
                            tableStatusCountMaps[DiningTableStatusType.IsMember]++;
                        }
                    }


                    //计时计费
                    if (d.CurrentOrder.HasTimerCharge == 1 && d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        // Timer charging counts only when HasTimerCharge is exactly 1 and the
                        // order is not yet Over.
                        tableStatusCountMaps[DiningTableStatusType.TimingProgress]++;
                    }

                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over && items.Count > 0)
                    {
                        // The count guard above matters because All over an empty list is true;
                        // without it, a table with no items would count as having every dish
                        // served.
                        if (items.All(i => i.IsCrossed == 1))//菜品已经上齐
                        {
                            tableStatusCountMaps[DiningTableStatusType.DishUpQi]++;
                        }
                    }

                    // These two payment counters split on the same test. With NeedPayAmount 100, a
                    // paid amount of 100 or more counts as collected in full, 40 counts as a
                    // partial payment, and 0 counts in neither.
                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over && d.OrderLogic.Consumption.PaidAmount > 0)
                    {
                        //已付款
                        if (d.OrderLogic.Consumption.PaidAmount >= d.OrderLogic.NeedPayAmount)
                        {
                            tableStatusCountMaps[DiningTableStatusType.CollectAllMoney]++;
                        }

                    }
                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        //等叫
                        if (items.Any(i => i.IsCallUp == 1))
                        {
                            // One item on call-up (IsCallUp equal to 1) is enough to count the
                            // table as waiting to call.
                            tableStatusCountMaps[DiningTableStatusType.WaitCall]++;
                        }
                    }

                    //部分支付
                    if (d.CurrentOrder.OrderStatus != DiningOrderStatus.Over && d.OrderLogic.Consumption.PaidAmount > 0)
                    {
                        if (d.OrderLogic.Consumption.PaidAmount < d.OrderLogic.NeedPayAmount)
                        {
                            tableStatusCountMaps[DiningTableStatusType.PartialPayment]++;
                        }
                    }

                    //超时
                    if (onlineConfig.MealTimeLimitReminder == 1 && d.CurrentOrder.OrderStatus != DiningOrderStatus.Over)
                    {
                        // The timeout check compares minutes since the order's CreatedOn with
                        // MealTimeLimitDuration, using the local DateTime.Now. For example, a
                        // limit of 90 with an order created 95 minutes ago counts. Nothing counts
                        // while the reminder setting is not 1.
                        if (onlineConfig.MealTimeLimitDuration <= (DateTime.Now - d.CurrentOrder.CreatedOn).TotalMinutes)
                        {
                            tableStatusCountMaps[DiningTableStatusType.Timeout]++;
                        }
                    }
                }

                //预约
                if (!d.BookOrders.IsNullOrEmpty())
                {
                    // The reservation check sits outside the IsEmpty branch, so empty tables with
                    // bookings are counted too.
                    tableStatusCountMaps[DiningTableStatusType.Reservation]++;
                }
            }

            // Each case repeats the condition its counter uses, so a tab lists what its count
            // showed. A status without a case here, such as None, leaves the set unfiltered.
            switch (currentSelectedStatus)
            {
                case DiningTableStatusType.Empty: //空闲
                    tempTables = tempTables.Where(x => x.IsEmpty);
                    break;
                case DiningTableStatusType.HasOrdered:
                    // The null-conditional on CurrentOrder makes the comparison false instead of
                    // throwing when an order object is missing.
                    tempTables = tempTables.Where(x => !x.IsEmpty && x.CurrentOrder?.OrderStatus == DiningOrderStatus.Take && !x.HasShopCartItem && x.CurrentOrderItems.Count > 0);
                    break;
                case DiningTableStatusType.Bill:
                    tempTables = tempTables.Where(x => !x.IsEmpty && x.CurrentOrder?.OrderStatus == DiningOrderStatus.Bill);
                    break;
                case DiningTableStatusType.CheckedOut: //结台
                    // Lists every table whose current order is Over.
                    tempTables = tempTables.Where(x => !x.IsEmpty && x.CurrentOrder?.OrderStatus == DiningOrderStatus.Over);
                    break;
                case DiningTableStatusType.Reservation: //预约
                    // Reservation filtering ignores IsEmpty, matching its counter, so free tables
                    // with bookings appear.
                    tempTables = tempTables.Where(x => !x.BookOrders.IsNullOrEmpty());
                    break;
                case DiningTableStatusType.HasConfirmWeight: //已确认重量
                    tempTables = tempTables.Where(f =>
                    {
                        // Rows that are empty or already Over are removed first, so the weight
                        // check below only reads items of live orders.
                        if (f.IsEmpty || f.CurrentOrder.OrderStatus == DiningOrderStatus.Over)
                        {
                            return false;
                        }
                        IEnumerable<OrderItemData> confirmWeight = f.CurrentOrderItems.Where(i => (int)i.ConfirmWeightStatus > 1);
                        return confirmWeight.Any() && confirmWeight.All(x => x.ConfirmWeightStatus == OrderDishConfirmWeightType.HasConfirmWeigh);
                    });
                    break;
                case DiningTableStatusType.WaitCheckout: //待结账
                    // Keeps tables whose current order is in Bill or Take status, the same pair
                    // the WaitCheckout counter uses.
                    tempTables = tempTables.Where(f => (!f.IsEmpty && f.CurrentOrder?.OrderStatus == DiningOrderStatus.Bill) || f.CurrentOrder?.OrderStatus == DiningOrderStatus.Take);
                    break;
                case DiningTableStatusType.NotConfirmWeight: //待确认重量
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.CurrentOrderItems.Any(i => i.ConfirmWeightStatus == OrderDishConfirmWeightType.WaitConfirmWeigh));
                    break;
                case DiningTableStatusType.HasShopCartItem: //待点菜
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && (f.HasShopCartItem || f.CurrentOrderItems.Count == 0));
                    break;
                case DiningTableStatusType.WaitCall: //等叫
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.CurrentOrderItems.Any(i => i.IsCallUp == 1));
                    break;
                case DiningTableStatusType.DishUpQi: //已上齐
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.CurrentOrderItems.Count > 0 && f.CurrentOrderItems.All(i => i.IsCrossed == 1));
                    break;
                case DiningTableStatusType.PartialPayment: //部分支付
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.OrderLogic.Consumption.PaidAmount > 0 && f.OrderLogic.Consumption.PaidAmount < f.OrderLogic.NeedPayAmount);
                    break;
                case DiningTableStatusType.CollectAllMoney: //已收全款
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.OrderLogic.Consumption.PaidAmount > 0 && f.OrderLogic.Consumption.PaidAmount >= f.OrderLogic.NeedPayAmount);
                    break;
                case DiningTableStatusType.IsMember: //是会员
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.CurrentOrder?.MemberId > 0);
                    break;
                case DiningTableStatusType.TimingProgress: //计时进行中
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && f.CurrentOrder?.HasTimerCharge == 1);
                    break;
                case DiningTableStatusType.Timeout: //超时
                    // This predicate also reads DateTime.Now when the result is enumerated, so the
                    // same query can list different tables at different times.
                    tempTables = tempTables.Where(f => !f.IsEmpty && f.CurrentOrder.OrderStatus != DiningOrderStatus.Over && onlineConfig.MealTimeLimitReminder == 1 && onlineConfig.MealTimeLimitDuration <= (DateTime.Now - f.CurrentOrder.CreatedOn).TotalMinutes);
                    break;
            }

            // With merging on, rows that share a TableId (several orders on one shared table)
            // collapse into one wrapper per table. GroupBy keeps the order in which each table id
            // first appears.
            if (shareTableOrderMerge)
            {
                return tempTables.GroupBy(f => f.TableId).Select(fGroup =>
                {
                    // Groups from GroupBy are never empty, so this first row is always present; it
                    // supplies the wrapper's table fields and order logic.
                    var f = fGroup.FirstOrDefault();
                    // Because Select is deferred, a fresh wrapper is built every time the returned
                    // sequence is enumerated, and changes made to a wrapper are not seen on the
                    // next enumeration.
                    var newTable = new TableOrderVModel()
                    {
                        CartContent = f.CartContent,
                        CartId = f.CartId,
                        ConsumptionId = f.ConsumptionId,
                        FloorId = f.FloorId,
                        OrderId = f.OrderId,
                        SignFlag = f.SignFlag,
                        TableId = f.TableId,
                        TableName = f.TableName,
                        TableShareOrders = new List<TableOrderVModel>(),
                        BookOrders = f.BookOrders,
                        TablePeopleNum = f.TablePeopleNum,
                    };
                    // The cart flag and order logic are copied through setter methods rather than
                    // the initializer; the IsEmpty check on the new wrapper comes after both
                    // calls.
                    newTable.SetHasShopCartItem(f.HasShopCartItem);
                    newTable.SetConsumptionLogic(f.OrderLogic);
                    if (!newTable.IsEmpty)
                    {
                        if (fGroup.Count() > 1)
                        {
                            // Several orders on one table are sorted by CurrentOrder.CreatedOn,
                            // oldest first; orders opened at 18:00 and 18:30 come out in that
                            // order. The wrapper's own logic still comes from the first row in the
                            // input.
                            newTable.TableShareOrders = fGroup.OrderBy(i => i.CurrentOrder.CreatedOn).ToList();
                        }
                        else
                        {
                            // A single order is still wrapped in a one-element list, so
                            // TableShareOrders is never empty for a merged row.
                            newTable.TableShareOrders = new List<TableOrderVModel>()
                            {
                                f
                            };
                        }
                    }
                    else
                    {
                        // An empty table also keeps its one source row, so callers can always read
                        // TableShareOrders[0].
                        newTable.TableShareOrders = new List<TableOrderVModel>()
                        {
                            f
                        };
                    }
                    return newTable;
                });
            }
            // Without merging, the filtered rows come back unchanged, one row per order.
            return tempTables;
        }


        /// <summary>
        /// 计算菜品优惠信息
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="getSnowFlakeId"></param>
        /// <param name="holidayDates"></param>
        /// <param name="listDishes"></param>
        public static void CalcDishesPromoInfo(ConsumptionLogic logic, Func<long> getSnowFlakeId, List<DateTime> holidayDates, List<DishPriceModel> listDishes)
        {
            // All work happens on a deep clone, so the caller's order, its payments and its
            // applied promotions stay untouched; only the entries in listDishes are changed.
            var tempLogic = logic.DeepClone();
            // Clearing payments and applied promotions on the clone means activities are checked
            // against the order without them.
            tempLogic.Pays?.Clear();
            tempLogic.ConsumptionPromos?.Clear();

            var promoActivities = tempLogic.GetPromoActivities();
            // A null holiday list becomes an empty one, so PromoContext.Holidays is never null.
            var holidays = holidayDates ?? new List<DateTime>();
            OrderData order = tempLogic.MainOrder.Order;
            foreach (PromoBaseVModel promo in promoActivities)
            {
                // Member activities are skipped when the order has no member card, so non-members
                // never see member prices.
                if (tempLogic.CardInfo == null && promo.PType == OrderPromoType.MemberActivity)
                {
                    continue;
                }
                // SetActivityDetails is called before CanApply for each activity; the check below
                // relies on the details that call loads.
                tempLogic.SetActivityDetails(promo);
                // Only these six promotion codes are tested per dish. Activities with any other
                // code never appear in a dish's PromoActivites from this method.
                if (
                    promo.PromoCode == PromotionCode.ACTIVITE_MEMBER_DAY ||
                    promo.PromoCode == PromotionCode.ACTIVITE_MEMBER_PRICE ||
                    promo.PromoCode == PromotionCode.ACTIVITE_WHOLE_DISCOUNT ||
                    promo.PromoCode == PromotionCode.ACTIVITE_SPECIAL_PRICE ||
                    promo.PromoCode == PromotionCode.ACTIVITE_CATEGORY_DISCOUNT ||
                    promo.PromoCode == PromotionCode.ACTIVITE_SINGLE_DISCOUNT)
                {
                    foreach (var dp in listDishes)
                    {
                        // A null activity list is created on first use, so every dish that gets
                        // tested ends with a non-null list, even if it stays empty.
                        dp.PromoActivites ??= new List<DishPromoActivityVModel>();
                        // Each spec is tested on its own. The dish gets the activity if any one of
                        // its specs qualifies.
                        foreach (var spec in dp.Specs)
                        {
                            OrderItemData item = new OrderItemData();
                            // A one-unit dine-in order item is built for this dish and spec
                            // through LogicBiz.OrderOneDish, using getSnowFlakeId for ids.
                            LogicBiz.OrderOneDish(ref item, dp, spec, 1m, ChannelType.DineIn, getSnowFlakeId, true);
                            // The context holds only this single item and no fees, with
                            // MemberPayStatus.All, while the channel is taken from the clone's
                            // main order. The test therefore covers one unit of one spec on its
                            // own.
                            BusinessLogicCommon.OrderAmountLogic.PromoContext context = new PromoContext
                            {
                                Order = order,
                                OrderItems = new List<OrderItemData>
                                {
                                    item
                                },
                                FeeItems = new List<OrderFeeData>(),
                                CardInfo = tempLogic.CardInfo,
                                MemberPayStatus = MemberPayStatus.All,
                                Holidays = holidays,
                                ChannelType = order.ChannelType
                            };
                            // A fresh PromoState is passed for every check, so the result of one
                            // dish or spec does not affect the next.
                            if (promo.CanApply(context, new PromoState()))
                            {
                                // Entries are de-duplicated by activity Id, so a second qualifying
                                // spec, or an entry left from an earlier call, does not add a
                                // duplicate.
                                if (!dp.PromoActivites.Any(it => it.Id == promo.Id))
                                {
                                    dp.PromoActivites.Add(new DishPromoActivityVModel
                                    {
                                        Id = promo.Id,
                                        Name = promo.Name,
                                        PromoCode = promo.PromoCode,
                                    });
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 获取店铺的计费方案
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="serviceFees"></param>
        /// <param name="autoPlanType">1：开台生成 2：点菜生成</param>
        /// <returns></returns>
        public static List<ServiceFeePlanVModel> GetServiceFeePlans(long floorId, List<ServiceFeePlanVModel> serviceFees, int autoPlanType = 0)
        {
            // Null or empty input gives a new empty list rather than null.
            if (serviceFees.IsNullOrEmpty())
            {
                return new List<ServiceFeePlanVModel>();
            }
            List<ServiceFeePlanVModel> rt = new List<ServiceFeePlanVModel>();
            // The clock is read once per field: today's date at midnight, the day of the month,
            // the weekday number and the time of day.
            DateTime now = DateTime.Now.Date;
            int day = DateTime.Now.Day;
            // DayOfWeek numbers run from Sunday as 0 to Saturday as 6, so on a Wednesday this
            // holds "3".
            string week = ((int)DateTime.Now.DayOfWeek).ToString();
            TimeSpan time = DateTime.Now.TimeOfDay;

            foreach (var item in serviceFees)
            {
                var serviceFee = item.ServiceFeePlan;
                // Plans switched off are skipped before any other rule is checked.
                if (serviceFee.IsEnable == (int)YesOrNo.No)
                {
                    continue;
                }

                // Time-based plans and other plan types are filtered by different flags. An
                // autoPlanType of 0 skips both checks and keeps plans of every kind.
                if (serviceFee.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime)
                {
                    if (autoPlanType == 1)
                    {
                        // When a table is opened (type 1), only time plans whose enable rule is
                        // OpenTable or TimeDelay are kept.
                        if (item.ServiceFeePlan.TimeRuleVm.EnableRule != ServiceTimeEnableRule.OpenTable
                            && item.ServiceFeePlan.TimeRuleVm.EnableRule != ServiceTimeEnableRule.TimeDelay)
                        {
                            continue;
                        }
                    }
                    else if (autoPlanType == 2)
                    {
                        // When dishes are ordered (type 2), only time plans that are enabled
                        // manually are kept.
                        if (item.ServiceFeePlan.TimeRuleVm.EnableRule != ServiceTimeEnableRule.Manually)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    if (autoPlanType == 1)
                    {
                        // For other plan types, opening a table keeps only plans with AutoAddOrder
                        // set to Yes.
                        if (serviceFee.AutoAddOrder == (int)YesOrNo.No)
                        {
                            continue;
                        }

                    }
                    else if (autoPlanType == 2)
                    {
                        // For other plan types, ordering dishes keeps only plans whose
                        // AutoAddOrder is not Yes, the reverse of the opening-table rule.
                        if (serviceFee.AutoAddOrder == (int)YesOrNo.Yes)
                        {
                            continue;
                        }
                    }
                }

                if (serviceFee.IsAllDate == (int)YesOrNo.No)
                {
                    // The date range is inclusive and compared with today at midnight, so a plan
                    // whose ValidEndDate is today's midnight still passes.
                    if (serviceFee.ValidBeginDate > now || serviceFee.ValidEndDate < now)
                    {
                        continue;
                    }
                }

                if (serviceFee.IsAllDays == (int)YesOrNo.No)
                {
                    // ValidDays is a comma-separated list of day-of-month numbers compared as
                    // exact strings: on the 5th, the entry must be "5". A null value is replaced
                    // with an empty string, which is written back to the plan and matches no day.
                    if ((serviceFee.ValidDays ??= "").Split(",").ToList().Exists(f => f == day.ToString()) == false)
                    {
                        continue;
                    }
                }

                if (serviceFee.IsAllFloor == (int)YesOrNo.No)
                {
                    var ids = serviceFee.ValidFloorIdList;
                    // The floor id is compared as a string against ValidFloorIdList.
                    if (ids.Contains(floorId.ToString()) == false)
                    {
                        continue;
                    }
                }

                if (serviceFee.IsAllTimespans == (int)YesOrNo.No)
                {
                    // ValidTimespans is JSON for a list of TimeRange. The current time of day must
                    // fall between some range's BeginTime and EndTime, both ends included.
                    List<TimeRange> times = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TimeRange>>(serviceFee.ValidTimespans);
                    if (times.Exists(f => f.BeginTime <= time && f.EndTime >= time) == false)
                    {
                        continue;
                    }
                }

                // The weekday check has no all-days switch and runs for every plan that got this
                // far, so ValidWeeks has to contain the current weekday number.
                if (serviceFee.ValidWeeks.Contains(week))
                {
                    // The original view model is added, not a copy, so callers share the same
                    // objects as serviceFees.
                    rt.Add(item);
                }
            }
            return rt;
        }

        /// <summary>
        /// 获取点菜功能展示（商户PC收银台-正餐订单点菜列表-已点菜项功能显示，相关接口：GetOrderDishFuncDisplay）
        /// </summary>
        /// <param name="funcType"></param>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetOrderDishFuncDisplay(RestaurantOrderDishFuncType funcType, string defaultName, OrderDishFuncDisplayContext context)
        {
            // Each restaurant function type is sent to its own display helper. A type without a
            // case gets the default name and is disabled.
            return funcType switch
            {
                RestaurantOrderDishFuncType.SystemLog => GetSystemLogDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Delete => GetDeleteDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Cooking_Feeding => GetCookingFeedingDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Spec => GetSpecDisplay(defaultName, context),
                RestaurantOrderDishFuncType.StartCooking => GetStartCookingDisplay(defaultName, context),
                RestaurantOrderDishFuncType.BatchStartCooking => GetBatchStartCookingDisplay(defaultName, context),
                RestaurantOrderDishFuncType.UrgeDish => GetUrgeDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.BatchUrgeDish => GetBatchUrgeDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.CrossDish => GetCrossDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.MoveDish => GetMoveDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.ReturnDish => GetReturnDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.ItemRemarks => GetItemRemarksDisplay(defaultName, context),
                RestaurantOrderDishFuncType.EditPrice => GetEditPriceDisplay(defaultName, context),
                RestaurantOrderDishFuncType.WaitCall => GetWaitCallDisplay(defaultName, context),
                RestaurantOrderDishFuncType.BatchWaitCall => GetBatchWaitCallDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Pack => GetPackDisplay(defaultName, context),
                RestaurantOrderDishFuncType.ItemDiscount => GetItemDiscountDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Give => GetGiveDisplay(defaultName, context),
                RestaurantOrderDishFuncType.PrepareAmount => GetPrepareAmountDisplay(defaultName, context),
                RestaurantOrderDishFuncType.PrintPrepareAmountBill => GetPrintPrepareAmountBillDisplay(defaultName, context),
                RestaurantOrderDishFuncType.Repeal => GetRepealDisplay(defaultName, context),
                RestaurantOrderDishFuncType.LocalTable => GetLocalTableDisplay(defaultName, context),
                RestaurantOrderDishFuncType.DismantleDish => GetDismantleDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.SpliceDish => GetSpliceDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.DishMultiMap => GetDishMultiMapDisplay(defaultName, context),
                RestaurantOrderDishFuncType.CopyDish => GetCopyDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.OrderRemark => GetOrderRemarkDisplay(defaultName, context),
                RestaurantOrderDishFuncType.PrintPreOrder => GetPrintPreOrderDisplay(defaultName, context),
                RestaurantOrderDishFuncType.ServiceFee => GetServiceFeeDisplay(defaultName, context),
                RestaurantOrderDishFuncType.SpliceTable => GetSpliceTableDisplay(defaultName, context),
                RestaurantOrderDishFuncType.CollectDeposit => GetCollectDepositDisplay(defaultName, context),
                RestaurantOrderDishFuncType.OrderMutilDish => GetOrderMutilDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.AddSameDish => GetAddSameDishDisplay(defaultName, context),
                RestaurantOrderDishFuncType.IsUrgent => GetIsUrgentDisplay(defaultName, context),
                RestaurantOrderDishFuncType.PartOrderDish => GetPartOrderDishDisplay(defaultName, context),
                _ => BuildResult(defaultName),
            };
        }
        /// <summary>
        /// 获取部分下单展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetPartOrderDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Partial ordering is enabled when some dish, judged by its first origin item, is
            // still in the cart and is not a child of a combined (cohered) dish.
            var items = BuildAllItems(context);
            return BuildResult(defaultName, items.Any(i => i.FirstOriginItem.IsShopCart && i.Item.ItemType == OrderDishItemType.Dish && i.Item.CohereFlag != OrderDishCohereFlag.Child));
        }

        /// <summary>
        /// 获取小吃点菜功能展示
        /// </summary>
        /// <param name="funcType"></param>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackOrderDishFuncDisplay(SnackOrderDishFuncType funcType, string defaultName, OrderDishFuncDisplayContext context)
        {
            // The snack screen reuses several restaurant helpers (return, spec, edit price, gift,
            // order remark, deposit, multi-eat, urgent) and has its own rules elsewhere. EditWeigh
            // is always disabled.
            return funcType switch
            {
                SnackOrderDishFuncType.Delete => GetSnackDeleteDisplay(defaultName, context),
                SnackOrderDishFuncType.ReturnDish => GetReturnDishDisplay(defaultName, context),
                SnackOrderDishFuncType.Spec => GetSpecDisplay(defaultName, context),
                SnackOrderDishFuncType.Cooking_Feeding => GetSnackCookingFeedingDisplay(defaultName, context),
                SnackOrderDishFuncType.ItemRemarks => GetSnackItemRemarksDisplay(defaultName, context),
                SnackOrderDishFuncType.EditPrice => GetEditPriceDisplay(defaultName, context),
                SnackOrderDishFuncType.Pack => GetSnackPackDisplay(defaultName, context),
                SnackOrderDishFuncType.ItemDiscount => GetSnackItemDiscountDisplay(defaultName, context),
                SnackOrderDishFuncType.Give => GetGiveDisplay(defaultName, context),
                SnackOrderDishFuncType.EditWeigh => BuildResult(defaultName, false),
                SnackOrderDishFuncType.DismantleDish => GetSnackDismantleDishDisplay(defaultName, context),
                SnackOrderDishFuncType.OrderRemark => GetOrderRemarkDisplay(defaultName, context),
                SnackOrderDishFuncType.HangOrder => GetHangOrderDisplay(defaultName, context),
                SnackOrderDishFuncType.DishCommissionStaff => GetDishCommissionStaffDisplay(defaultName, context),
                SnackOrderDishFuncType.PrepareAmount => GetPrepareAmountDisplay(defaultName, context),
                SnackOrderDishFuncType.OrderMutilDish => GetOrderMutilDishDisplay(defaultName, context),
                SnackOrderDishFuncType.IsUrgent => GetIsUrgentDisplay(defaultName, context),
                _ => BuildResult(defaultName),
            };
        }


        /// <summary>
        /// 获取系统日志展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSystemLogDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // The system log is always available, whatever the selection.
            return BuildResult(defaultName, true);
        }

        /// <summary>
        /// 获取删除展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetDeleteDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            // Selecting several items always enables delete on this screen; the per-item rule
            // applies only to a single selection.
            if (items.Count > 1)
            {
                result.Enabled = true;
                return result;
            }
            var item = items.FirstOrDefault();
            // With nothing selected, item is null and CanDeleteDish returns false, so the function
            // shows as disabled.
            result.Enabled = CanDeleteDish(item);
            return result;
        }

        /// <summary>
        /// 获取是否可以删除菜品
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanDeleteDish(ShowOrderItemVModel item)
        {
            // Only cart items that are dishes can be deleted, and never a child line of a package;
            // submitted items are not deletable here.
            return item != null && item.Item.IsShopCart && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.ItemType == OrderDishItemType.Dish;
        }

        /// <summary>
        /// 获取是否可以编辑菜品
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanEditDish(ShowOrderItemVModel item)
        {
            // Editing is stricter than deleting: children of multi-eat and combined (cohere)
            // groups are excluded as well.
            return item != null && item.Item.IsShopCart && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.MultiFlag != OrderDishMultiFlag.Child
                && item.Item.CohereFlag != OrderDishCohereFlag.Child && item.Item.ItemType == OrderDishItemType.Dish;
        }

        /// <summary>
        /// 获取小吃删除展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackDeleteDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // On the snack screen, a multi-selection can be deleted only when every selected
                // item is still in the cart.
                result.Enabled = items.All(x => x.Item.IsShopCart);
                return result;
            }
            var dish = items.FirstOrDefault();
            result.Enabled = dish != null && dish.Item.IsShopCart && dish.Item.PackageFlag != OrderDishPackageFlag.Child && dish.Item.ItemType == OrderDishItemType.Dish;
            return result;
        }

        /// <summary>
        /// 获取制作费展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetCookingFeedingDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // This function's name is always empty rather than defaultName. Package main lines are
            // excluded, while package children and plain dishes in the cart qualify.
            var result = BuildResult("");
            var dish = BuildFirstSelectedItem(context);
            result.Enabled = dish != null && dish.Item.IsShopCart && dish.Item.ItemType == OrderDishItemType.Dish && dish.Item.PackageFlag != OrderDishPackageFlag.Main;
            return result;
        }

        /// <summary>
        /// 获取小吃制作费展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackCookingFeedingDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // A fixed cooking container hides the function entirely: empty name, disabled.
            if (context?.IsFixedCookingContainter == true)
            {
                return BuildResult(string.Empty);
            }

            var result = BuildResult("");
            var dish = BuildFirstSelectedItem(context);
            // Unlike the restaurant rule, the snack rule does not require the item to be in the
            // cart.
            result.Enabled = dish != null && dish.Item.ItemType == OrderDishItemType.Dish && dish.Item.PackageFlag != OrderDishPackageFlag.Main;
            return result;
        }

        /// <summary>
        /// 获取规格展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSpecDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var dish = BuildFirstSelectedItem(context);
            // Spec changes need a plain (non-package) dish in the cart, and HasMultipleSpecsFunc
            // must return true for its ItemId. A missing context or callback leaves the function
            // disabled.
            result.Enabled = dish != null && dish.Item.IsShopCart && dish.Item.ItemType == OrderDishItemType.Dish && dish.Item.PackageFlag == OrderDishPackageFlag.None
                             && context?.HasMultipleSpecsFunc?.Invoke(dish.Item.ItemId) == true;
            return result;
        }

        /// <summary>
        /// 获取开始制作展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetStartCookingDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // Starting several items needs every selected item to pass CanCallUpDish; one
                // failing item disables the whole batch.
                result.Enabled = items.All(x => CanCallUpDish(x));
                return result;
            }
            var item = items.FirstOrDefault();
            result.Enabled = CanCallUpDish(item);
            return result;
        }

        /// <summary>
        /// 获取批量开始制作展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetBatchStartCookingDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Batch start is enabled while any submitted item is still on call-up.
            return BuildResult(defaultName, BuildAllItems(context).Any(i => !i.Item.IsShopCart && i.Item.IsCallUp == 1));
        }

        /// <summary>
        /// 获取催菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetUrgeDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // BuildFirstSelectedItem returns null when several items are selected, so urging is
            // disabled for a multi-selection.
            var item = BuildFirstSelectedItem(context);
            return BuildResult(defaultName, CanUrgeDish(item));
        }

        /// <summary>
        /// 获取批量催菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>

        public static OrderDishFuncDisplayResult GetBatchUrgeDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Batch urge is enabled when there is a submitted item that is neither returned nor on
            // call-up.
            return BuildResult(defaultName, BuildAllItems(context).Where(i => i.Item.IsReturn == 0 && !(i.Item.IsCallUp == 1)).Any(i => !i.Item.IsShopCart));
        }

        /// <summary>
        /// 获取加急展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetUrgentDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Urgent display uses exactly the same rule as urging a dish.
            return GetUrgeDishDisplay(defaultName, context);
        }

        /// <summary>
        /// 获取批量加急展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetBatchUrgentDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Batch urgent display uses exactly the same rule as batch urging.
            return GetBatchUrgeDishDisplay(defaultName, context);
        }

        /// <summary>
        /// 获取划菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetCrossDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var selectedItem = BuildFirstSelectedItem(context);
            return BuildResult(defaultName, CanCrossDish(selectedItem));
        }

        /// <summary>
        /// 是否可以划菜
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanCrossDish(ShowOrderItemVModel selectedItem)
        {
            // Crossing off applies only to submitted dishes that are not crossed yet; cart items
            // cannot be crossed.
            return selectedItem != null && !selectedItem.Item.IsShopCart && selectedItem.Item.IsCrossed == 0 && selectedItem.Item.ItemType == OrderDishItemType.Dish;
        }


        /// <summary>
        /// 获取移菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetMoveDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var selectedItem = BuildFirstSelectedItem(context);
            // A null context passes a null logic, which counts as not a group order.
            return BuildResult(defaultName, CanMoveDish(context?.OrderLogic, selectedItem));
        }

        /// <summary>
        /// 是否可以移菜
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanMoveDish(ConsumptionLogic logic, ShowOrderItemVModel selectedItem)
        {
            // Moving is blocked for group orders, cart items, non-dishes and any child line of
            // package, multi-eat or cohere groups.
            return selectedItem != null && !IsGroupOrder(logic) && !selectedItem.Item.IsShopCart && selectedItem.Item.ItemType == OrderDishItemType.Dish && selectedItem.Item.PackageFlag != OrderDishPackageFlag.Child
                   && selectedItem.Item.MultiFlag != OrderDishMultiFlag.Child && selectedItem.Item.CohereFlag != OrderDishCohereFlag.Child;
        }

        /// <summary>
        /// 是否可以设置菜品提成
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanCommission(ShowOrderItemVModel selectedItem)
        {
            // Commission can be set on any dish line except package children, in the cart or
            // already submitted.
            return selectedItem != null && selectedItem.Item.ItemType == OrderDishItemType.Dish && selectedItem.Item.PackageFlag != OrderDishPackageFlag.Child;
        }

        /// <summary>
        /// 获取退菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetReturnDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // A multi-selection can be returned only outside group orders and only when every
                // item can be returned.
                result.Enabled = !IsGroupOrder(context) && items.All(CanReturnDish);
                return result;
            }
            var item = items.FirstOrDefault();
            // A single item is enabled when it can either be returned or have its return
            // cancelled; the two rules cannot both hold, because they differ on IsReturn.
            result.Enabled = CanCancelReturnDish(item) || CanReturnDish(item);
            // Item is non-null whenever Enabled is true, so reading IsReturn here is safe. An item
            // already returned gets the cancel-return label.
            if (result.Enabled && item.Item.IsReturn == 1)
            {
                result.Name = "取消退菜";
            }
            return result;
        }

        /// <summary>
        /// 是否可以取消退菜
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanCancelReturnDish(ShowOrderItemVModel item)
        {
            // Undoing a return needs a submitted dish that is marked returned and is not a child
            // of a package, cohere or multi-eat group.
            return item != null && !item.Item.IsShopCart && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child
                   && item.Item.CohereFlag != OrderDishCohereFlag.Child && item.Item.IsReturn == 1 && item.Item.MultiFlag != OrderDishMultiFlag.Child;
        }
        /// <summary>
        /// 获取菜品备注展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetItemRemarksDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // Remarks on several items are always allowed on the restaurant screen.
                result.Enabled = true;
                return result;
            }
            var item = items.FirstOrDefault();
            result.Enabled = CanRemark(item);
            return result;
        }

        /// <summary>
        /// 获取小吃菜品备注展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackItemRemarksDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // On the snack screen, remarks on several items need every selected item to be in
                // the cart.
                result.Enabled = items.All(x => x.Item.IsShopCart);
                return result;
            }
            var item = items.FirstOrDefault();
            result.Enabled = CanRemark(item);
            return result;
        }

        /// <summary>
        /// 是否可以打备注
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanRemark(ShowOrderItemVModel selectedItem)
        {
            // Remarks can only be added to dishes still in the cart.
            return selectedItem != null && selectedItem.Item.IsShopCart && selectedItem.Item.ItemType == OrderDishItemType.Dish;
        }


        /// <summary>
        /// 获取改价展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetEditPriceDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            ShowOrderItemVModel selectedItem = BuildFirstSelectedItem(context);
            // Price editing follows CanChangePriceDish for a single selection and is disabled for
            // several items.
            return BuildResult(defaultName, CanChangePriceDish(selectedItem));
        }

        /// <summary>
        /// 获取加急展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetIsUrgentDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                //中餐批量加急
                result.Enabled = true;
                // In a batch, one urgent item is enough to switch the label to the cancel-urgent
                // text.
                if (items.Any(x => x.Item.IsUrgent == 1))
                {
                    result.Name = "取消加急";
                }
                return result;
            }
            var selectedItem = items.FirstOrDefault();
            result.Enabled = CanIsUrgent(selectedItem);
            if (result.Enabled)
            {
                // A single item toggles: urgent items get the cancel label and others get the
                // plain urgent label, replacing defaultName.
                result.Name = selectedItem.Item.IsUrgent == 1 ? "取消加急" : "加急";
            }
            return result;
        }

        /// <summary>
        /// 是否可以加急
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanIsUrgent(ShowOrderItemVModel selectedItem)
        {
            // Urgent marking needs a cart dish that is not a cohere child.
            return selectedItem != null && selectedItem.Item.IsShopCart && selectedItem.Item.ItemType == OrderDishItemType.Dish
                   && selectedItem.Item.CohereFlag != OrderDishCohereFlag.Child;
        }


        /// <summary>
        /// 获取等叫展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetWaitCallDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                result.Enabled = true;
                // In a batch, one item on call-up is enough to show the cancel-wait label.
                if (items.Any(x => x.Item.IsCallUp == 1))
                {
                    result.Name = "取消等叫";
                }
                return result;
            }
            var selectedItem = items.FirstOrDefault();
            result.Enabled = CanWaitCall(selectedItem);
            if (result.Enabled)
            {
                // A single item toggles between the cancel-wait label and the wait label depending
                // on IsCallUp.
                result.Name = selectedItem.Item.IsCallUp == 1 ? "取消等叫" : "等叫";
            }
            return result;
        }

        /// <summary>
        /// 是否可以等叫
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanWaitCall(ShowOrderItemVModel selectedItem)
        {
            // Wait-call marking needs a cart dish that is not a cohere child, the same rule as
            // urgent marking.
            return selectedItem != null && selectedItem.Item.IsShopCart && selectedItem.Item.ItemType == OrderDishItemType.Dish
                   && selectedItem.Item.CohereFlag != OrderDishCohereFlag.Child;
        }

        /// <summary>
        /// 获取批量等叫展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetBatchWaitCallDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Batch wait-call is enabled while anything is left in the cart.
            return BuildResult(defaultName, BuildAllItems(context).Any(i => i.Item.IsShopCart));
        }

        /// <summary>
        /// 获取打包功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetPackDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                result.Enabled = true;
                // In a batch, any take-out item switches the label to the cancel-pack text while
                // the function stays enabled.
                if (items.Any(i => i.Item.IsTakeOut == 1))
                {
                    result.Name = "取消打包";
                }
                return result;
            }
            var item = items.FirstOrDefault();
            result.Enabled = CanPack(item);
            // A single packed item shows the cancel-pack label; unpacked items keep defaultName.
            if (result.Enabled && item.Item.IsTakeOut == 1)
            {
                result.Name = "取消打包";
            }

            return result;
        }

        /// <summary>
        /// 是否可以打包
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanPack(ShowOrderItemVModel selectedItem)
        {
            // Packing needs a dish that is still in the cart.
            return selectedItem != null && selectedItem.Item.IsShopCart && selectedItem.Item.ItemType == OrderDishItemType.Dish;
        }

        /// <summary>
        /// 获取小吃打包展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackPackDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var dish = BuildFirstSelectedItem(context);
            // The snack pack rule works like CanPack but only for a single selection.
            result.Enabled = dish != null && dish.Item.IsShopCart && dish.Item.ItemType == OrderDishItemType.Dish;
            if (result.Enabled && dish.Item.IsTakeOut == 1)
            {
                result.Name = "取消打包";
            }
            return result;
        }

        /// <summary>
        /// 获取菜品折免展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetItemDiscountDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // A multi-selection is discountable only when every item passes
                // CanManualDiscountDish.
                result.Enabled = items.All(f => CanManualDiscountDish(f, context?.OrderLogic));
                return result;
            }
            var item = items.FirstOrDefault();
            if (!CanManualDiscountDish(item, context?.OrderLogic))
            {
                return result;
            }

            result.Enabled = true;
            // The label reflects an existing manual discount first, then a manual reduction. An
            // item with both shows only the cancel-discount label.
            if (HasPromoCode(context, item.Id, PromotionCode.POS_SINGLE_MANUAL_DISCOUNT))
            {
                result.Name = "取消折扣";
            }
            else if (HasPromoCode(context, item.Id, PromotionCode.POS_SINGLE_MANUAL_REDUCE))
            {
                result.Name = "取消减免";
            }
            return result;
        }
        /// <summary>
        /// 获取小吃菜品折免展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackItemDiscountDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // The snack rule drops the cart and group-order conditions and checks each
                // selected item only through CanSnackManualDiscountDish.
                result.Enabled = items.All(f => CanSnackManualDiscountDish(f));
                return result;
            }
            var item = items.FirstOrDefault();
            if (!CanSnackManualDiscountDish(item))
            {
                return result;
            }

            result.Enabled = true;
            // Labels follow the same order as the restaurant screen: discount is checked before
            // reduction.
            if (HasPromoCode(context, item.Id, PromotionCode.POS_SINGLE_MANUAL_DISCOUNT))
            {
                result.Name = "取消折扣";
            }
            else if (HasPromoCode(context, item.Id, PromotionCode.POS_SINGLE_MANUAL_REDUCE))
            {
                result.Name = "取消减免";
            }
            return result;
        }

        /// <summary>
        /// 获取赠菜展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetGiveDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var item = BuildFirstSelectedItem(context);
            result.Enabled = CanGiftDish(item);
            // An item that already has a manual free promotion gets the cancel-gift label.
            if (result.Enabled && HasPromoCode(context, item.Id, PromotionCode.POS_MANUAL_FREE))
            {
                result.Name = "取消赠送";
            }
            return result;
        }

        /// <summary>
        /// 获取备货功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetPrepareAmountDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Deposit preparation needs DepositSettings equal to 1 and DepositApplicationModule
            // containing the value 2. A missing config or module list disables it.
            return BuildResult(defaultName, context?.OnlineConfig?.DepositSettings == 1 && context.OnlineConfig.DepositApplicationModule?.Contains(2) == true);
        }

        /// <summary>
        /// 获取打印预收款功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetPrintPrepareAmountBillDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Printing the deposit bill is enabled only when the order already has a deposit-type
            // fee.
            return BuildResult(defaultName, context?.OrderLogic?.OrderFees?.Any(i => i.FeeType == OrderFeeType.DepositFee) == true);
        }

        /// <summary>
        /// 获取撤台作废功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetRepealDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName, true);
            // The function is always enabled. When no item has been submitted, including when
            // there are no items at all, the label changes to the void-table text.
            if (BuildAllItems(context).Count(x => !x.Item.IsShopCart) == 0)
            {
                result.Name = "撤台作废";
            }
            return result;
        }

        /// <summary>
        /// 获取桌台功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetLocalTableDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // The lock check walks the chain null-safely, so any missing link counts as unlocked.
            var isLock = context?.OrderLogic?.MainOrder?.Order?.LockStatus == 1;
            // An already locked order stays enabled even if table locking is turned off in the
            // shop config, so it can still be unlocked.
            var result = BuildResult(defaultName, context?.OnlineConfig?.TableLocking == 1 || isLock);
            if (isLock)
            {
                result.Name = "解锁";
            }
            return result;
        }

        /// <summary>
        /// 获取拆菜功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetDismantleDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var item = BuildFirstSelectedItem(context);
            // Besides the group-order check here, CanSplitDish reads context.OrderLogic directly
            // once an item is selected.
            return BuildResult(defaultName, !IsGroupOrder(context) && CanSplitDish(context.OrderLogic, item));
        }

        /// <summary>
        /// 小吃拆菜
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSnackDismantleDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var item = BuildFirstSelectedItem(context);
            // The snack version relies on CanSplitDish alone, which already checks
            // logic.IsGroupOrder.
            return BuildResult(defaultName, CanSplitDish(context.OrderLogic, item));
        }

        /// <summary>
        /// 获取拼菜功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSpliceDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName);
            var selectedItems = BuildSelectedItems(context);
            // A multi-selection leaves item null, which disables combining.
            var item = selectedItems.Count > 1 ? null : BuildFirstSelectedItem(context);
            // Combining needs a plain cart dish outside a group order. It must be either not part
            // of multi-eat, or a multi-eat main line that has no child items yet.
            result.Enabled = item != null && item.Item.IsShopCart && !IsGroupOrder(context) && item.Item.PackageFlag == OrderDishPackageFlag.None
                             && (item.Item.MultiFlag == OrderDishMultiFlag.None ||
                             (item.Item.MultiFlag == OrderDishMultiFlag.Main && item.MutilChildItems.IsNullOrEmpty()));
            // A dish that already belongs to a cohere group shows the edit-combine label instead
            // of defaultName.
            if (result.Enabled && item.Item.CohereFlag != OrderDishCohereFlag.None)
            {
                result.Name = "修改拼菜";
            }
            return result;
        }
        /// <summary>
        /// 一菜多色展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetDishMultiMapDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // This function is always hidden, with an empty name and disabled.
            return BuildResult(string.Empty, false);
        }
        /// <summary>
        /// 获取复制点菜功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetCopyDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Copy ordering is enabled if any item on the order can be copied. context is
            // dereferenced here without a null check.
            return BuildResult(defaultName, context.AllItems?.Any(f => CanCopyDish(f, context.OrderLogic)) == true);
        }

        /// <summary>
        /// 是否可以复制菜品
        /// </summary>
        /// <param name="item"></param>
        /// <param name="logic"></param>
        /// <returns></returns>
        public static bool CanCopyDish(ShowOrderItemVModel item, ConsumptionLogic logic)
        {
            // Copying is limited to submitted, non-returned dishes that are not children of any
            // group, and never for group orders.
            return !IsGroupOrder(logic) && item != null && !item.Item.IsShopCart && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child &&
                   item.Item.CohereFlag != OrderDishCohereFlag.Child && item.Item.MultiFlag != OrderDishMultiFlag.Child && item.Item.IsReturn == 0;
        }

        /// <summary>
        /// 获取订单备注显示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetOrderRemarkDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Order remarks are always available.
            return BuildResult(defaultName, true);
        }
        /// <summary>
        /// 获取打印预结单展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetPrintPreOrderDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Printing the pre-settlement bill depends on whether any item, judged by its first
            // origin item, is still in the cart.
            return BuildResult(defaultName, BuildAllItems(context).Any(i => i.FirstOriginItem.IsShopCart));
        }
        /// <summary>
        /// 获取服务费计费方案
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetServiceFeeDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // A null context or a missing service-fee flag leaves the function disabled.
            return BuildResult(defaultName, context?.ExistsServiceFee ?? false);
        }
        /// <summary>
        /// 获取拼桌功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetSpliceTableDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Splicing tables is available unless the order is a group order; a null context
            // counts as not a group order.
            return BuildResult(defaultName, !IsGroupOrder(context));
        }
        /// <summary>
        /// 获取收取定金显示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetCollectDepositDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            // Collecting a deposit is always available.
            return BuildResult(defaultName, true);
        }
        /// <summary>
        /// 获取挂单功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetHangOrderDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName, false);
            var items = BuildAllItems(context);
            // With no items, the function is enabled under the take-order label. With items that
            // are all in the cart, it is enabled to hang the order. Any submitted item disables
            // it.
            if (items.IsNullOrEmpty())
            {
                result.Name = "取单";
                result.Enabled = true;
            }
            else if (items.All(i => i.Item.IsShopCart))
            {
                result.Enabled = true;
            }
            return result;
        }
        /// <summary>
        /// 获取菜品提成人员功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetDishCommissionStaffDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var result = BuildResult(defaultName, false);
            // Without commission staff configured, the function stays disabled whatever is
            // selected.
            if (context?.HasCommissionStaff != true)
            {
                return result;
            }
            var items = BuildSelectedItems(context);
            if (items.Count > 1)
            {
                // A multi-selection always reaches here with at least two items, so it is enabled.
                result.Enabled = items.Count > 0;
                return result;
            }
            var item = items.FirstOrDefault();
            // A single selection must be a dish that is not a package child, the same rule as
            // CanCommission.
            result.Enabled = item != null && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child;
            return result;
        }
        /// <summary>
        /// 获取再来一份展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetAddSameDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var item = BuildFirstSelectedItem(context);
            // Re-ordering the same dish works from one submitted item only; a multi-selection
            // gives null and disables it.
            return BuildResult(defaultName, CanAddSameDish(item));
        }
        /// <summary>
        /// 获取一菜多吃功能展示
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static OrderDishFuncDisplayResult GetOrderMutilDishDisplay(string defaultName, OrderDishFuncDisplayContext context)
        {
            var item = BuildFirstSelectedItem(context);
            // Multi-eat ordering needs a single selected item that passes CanOrderMutilDish.
            return BuildResult(defaultName, CanOrderMutilDish(item));
        }

        /// <summary>
        /// 获取点菜界面所有菜品项
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static List<ShowOrderItemVModel> BuildAllItems(OrderDishFuncDisplayContext context)
        {
            // A null context or item list gives an empty list, so callers can run LINQ on the
            // result without null checks.
            return context?.AllItems ?? new List<ShowOrderItemVModel>();
        }

        /// <summary>
        /// 获取菜品可手动折免
        /// </summary>
        /// <param name="item"></param>
        /// <param name="orderLogic"></param>
        /// <returns></returns>
        public static bool CanManualDiscountDish(ShowOrderItemVModel item, ConsumptionLogic orderLogic)
        {
            // A null order logic counts as not a group order.
            var isgourp = orderLogic?.IsGroupOrder ?? false;
            // Submitted items qualify in any order, while cart items qualify only outside group
            // orders. The dish must also allow manual discount and be neither a package child nor
            // returned. For example, a cart dish on a group order is rejected.
            return item != null &&
                (
                (isgourp == false && item.Item.IsShopCart) || (item.Item.IsShopCart == false)
                ) && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.DishConfig.IsManualDiscount && item.Item.IsReturn == 0;
        }

        /// <summary>
        /// 获取菜品是否可以催菜
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanUrgeDish(ShowOrderItemVModel item)
        {
            // Urging applies only to submitted dishes that are not on call-up.
            return item != null && !item.Item.IsShopCart && item.Item.IsCallUp != 1 && item.Item.ItemType == OrderDishItemType.Dish;
        }

        /// <summary>
        /// 小吃获取菜品是否可以手动折免
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanSnackManualDiscountDish(ShowOrderItemVModel item)
        {
            // The snack rule omits the cart and group-order conditions of CanManualDiscountDish.
            return item != null
                && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.DishConfig.IsManualDiscount && item.Item.IsReturn == 0;
        }

        /// <summary>
        /// 获取菜品是否可以起菜
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanCallUpDish(ShowOrderItemVModel item)
        {
            // Calling up needs a submitted dish still marked IsCallUp equal to 1 and not a package
            // child.
            return item != null && !item.Item.IsShopCart && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.IsCallUp == 1;
        }

        /// <summary>
        /// 获取菜品是否可以赠送
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanGiftDish(ShowOrderItemVModel item)
        {
            // Gifting does not look at cart status: any non-returned dish that is not a package or
            // cohere child qualifies.
            return item != null && item.Item.IsReturn == 0 && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.CohereFlag != OrderDishCohereFlag.Child;
        }

        /// <summary>
        /// 是否可以退菜
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanReturnDish(ShowOrderItemVModel item)
        {
            // Returning needs a submitted dish not yet returned and not a child of a package,
            // cohere or multi-eat group.
            return item != null && !item.Item.IsShopCart && item.Item.IsReturn == 0 && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag != OrderDishPackageFlag.Child
                   && item.Item.CohereFlag != OrderDishCohereFlag.Child && item.Item.MultiFlag != OrderDishMultiFlag.Child;
        }

        /// <summary>
        /// 是否可以菜品拆分
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanSplitDish(ConsumptionLogic logic, ShowOrderItemVModel item)
        {
            // Splitting needs a plain dish with an ItemNum of at least 2 that needs no weighing
            // and is not returned; an ItemNum of 3 can be split, 1 cannot. logic is read directly
            // once item is non-null.
            return item != null && !logic.IsGroupOrder && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag == OrderDishPackageFlag.None && item.Item.MultiFlag == OrderDishMultiFlag.None && item.Item.CohereFlag == OrderDishCohereFlag.None
                && item.Item.ItemNum >= 2 && item.Item.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight && item.Item.IsReturn == 0;
        }

        /// <summary>
        /// 是否可以拼菜
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanCohereDish(ShowOrderItemVModel item)
        {
            // Combining checks only the item's own flags, including having no buffet flag; it does
            // not look at cart status.
            return item != null && item.Item.ItemType == OrderDishItemType.Dish && item.Item.PackageFlag == OrderDishPackageFlag.None && item.Item.MultiFlag == OrderDishMultiFlag.None
                && item.Item.CohereFlag == OrderDishCohereFlag.None && item.Item.BuffetFlag == OrderDishBuffetFlag.None;
        }

        /// <summary>
        /// 是否可以一菜多吃
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanOrderMutilDish(ShowOrderItemVModel item)
        {
            // Multi-eat ordering needs a plain cart dish whose DishConfig.EatMoreType is Main.
            return item != null && item.Item.IsShopCart && item.Item.PackageFlag == OrderDishPackageFlag.None && item.Item.MultiFlag == OrderDishMultiFlag.None
                && item.Item.CohereFlag == OrderDishCohereFlag.None
                && item.Item.ItemType == OrderDishItemType.Dish && item.Item.DishConfig.EatMoreType == BusinessLogicCommon.Enums.Basic.EatMoreTypeEnum.Main;
        }

        /// <summary>
        /// 是否可以再来一份
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanAddSameDish(ShowOrderItemVModel item)
        {
            // Re-ordering needs a submitted dish that is not a child of a package, multi-eat or
            // cohere group; returned dishes still qualify.
            return item != null && !item.Item.IsShopCart && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.MultiFlag != OrderDishMultiFlag.Child && item.Item.CohereFlag != OrderDishCohereFlag.Child && item.Item.ItemType == OrderDishItemType.Dish;
        }

        /// <summary>
        /// 是否可以改价
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool CanChangePriceDish(ShowOrderItemVModel item)
        {
            // Price editing needs the dish config to allow it, and excludes package children and
            // returned items; cart status does not matter.
            return item != null && item.Item.PackageFlag != OrderDishPackageFlag.Child && item.Item.DishConfig.IsAllowModifyPrice && item.Item.ItemType == OrderDishItemType.Dish && item.Item.IsReturn == 0;
        }

        /// <summary>
        /// 是否可以选择M-POS菜品操作
        /// </summary>
        /// <param name="item"></param>
        /// <param name="operationType"></param>
        /// <param name="orderLogic"></param>
        /// <returns></returns>
        public static bool CanSelectMPosDishOperation(ShowOrderItemVModel item, DishOperationType operationType, ConsumptionLogic orderLogic)
        {
            // A missing item or inner Item rules out every operation.
            if (item?.Item == null) return false;

            // Each listed operation delegates to the same predicate the PC screen uses, so both
            // screens follow one rule.
            switch (operationType)
            {
                case DishOperationType.CallUp:
                    return CanCallUpDish(item);
                case DishOperationType.WaitCall:
                    return CanWaitCall(item);
                case DishOperationType.DeleteItem:
                    return CanDeleteDish(item);
                case DishOperationType.PackageBox:
                    return CanPack(item);
                case DishOperationType.CopyDish:
                    return CanCopyDish(item, orderLogic);
                case DishOperationType.Discount:
                    return CanManualDiscountDish(item, orderLogic);
                case DishOperationType.GiftDish:
                    return CanGiftDish(item);
                case DishOperationType.IsUrgent:
                    return CanIsUrgent(item);
                case DishOperationType.Remind:
                    return CanUrgeDish(item);
                case DishOperationType.CrossDish:
                    return CanCrossDish(item);
                case DishOperationType.MoveDish:
                    return CanMoveDish(orderLogic, item);
                case DishOperationType.ReprintKitchenBill:
                    return CanPrintItemKitchen(item);
                case DishOperationType.ReturnDish:
                    return CanReturnDish(item);
                default:
                    // Operation types not listed above are refused for non-dish lines and for
                    // children of package, multi-eat or cohere groups.
                    if (item.Item.ItemType != OrderDishItemType.Dish || item.Item.PackageFlag == OrderDishPackageFlag.Child ||
                        item.Item.MultiFlag == OrderDishMultiFlag.Child || item.Item.CohereFlag == OrderDishCohereFlag.Child)
                        return false;

                    // For any operation not listed above, a top-level dish is allowed.
                    switch (operationType)
                    {
                        case DishOperationType.CallUp:
                        case DishOperationType.DeleteItem:
                        case DishOperationType.PackageBox:
                            return item.Item.IsShopCart;
                        case DishOperationType.ReturnDish:
                            return !item.Item.IsShopCart && item.Item.IsReturn == 0;
                        default:
                            return true;
                    }
            }
        }

        /// <summary>
        /// 获取M-POS已点菜菜品操作列表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="orderLogic"></param>
        /// <returns></returns>
        public static List<MPosDishOperationDisplayResult> GetMPosOrderedDishOperations(ShowOrderItemVModel item, ConsumptionLogic orderLogic)
        {
            List<MPosDishOperationDisplayResult> results = new List<MPosDishOperationDisplayResult>();

            // A null item gives an empty list rather than null.
            if (item?.Item == null) return results;


            // A returned item offers only the cancel-return action, plus the commission entry
            // added after this branch.
            if (item.Item.IsReturn == 1)
            {
                results.Add(BuildOperationResult(DishOperationType.CancelReturnDish, "取消退菜")); // 取消退菜
            }
            else
            {
                results.Add(BuildOperationResult(DishOperationType.ReturnDish, "退菜")); // 退菜

                // Exactly one of gift and cancel gift is offered, chosen by whether FreeType is
                // already Present.
                if (item.Item.FreeType != FreeDishType.Present)
                {
                    results.Add(BuildOperationResult(DishOperationType.GiftDish, "赠菜")); // 赠菜
                }

                if (CanUrgeDish(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.Remind, "催菜")); // 催菜
                }

                if (CanCallUpDish(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.CallUp, "起菜")); // 起菜
                }

                if (CanCrossDish(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.CrossDish, "划菜")); // 划菜
                }

                if (CanSplitDish(orderLogic, item))
                {
                    results.Add(BuildOperationResult(DishOperationType.SplitDish, "拆菜")); // 拆菜
                }

                if (CanMoveDish(orderLogic, item))
                {
                    results.Add(BuildOperationResult(DishOperationType.MoveDish, "移菜")); // 移菜
                }

                if (CanPrintItemKitchen(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.ReprintKitchenBill, "补打后厨单")); // 补打后厨单
                }


                if (item.Item.FreeType == FreeDishType.Present)
                {
                    results.Add(BuildOperationResult(DishOperationType.CancelGiftDish, "取消赠菜")); // 取消赠菜
                }
                if (CanManualDiscountDish(item, orderLogic))
                {
                    // Existing manual promotions are matched by ItemGroupUniFlag equal to the
                    // item's Id. A discount wins over a reduction, and with neither, the plain
                    // discount entry is offered.
                    if (orderLogic?.ConsumptionPromos?.Any(itemPromo =>
                            itemPromo.ItemGroupUniFlag.Equals(item.Id) && itemPromo.PromoCode == PromotionCode.POS_SINGLE_MANUAL_DISCOUNT) == true)
                    {
                        results.Add(BuildOperationResult(DishOperationType.CancelItemDiscount, "取消折扣")); // 取消折扣
                    }
                    else if (orderLogic?.ConsumptionPromos?.Any(itemPromo =>
                                 itemPromo.ItemGroupUniFlag.Equals(item.Id) && itemPromo.PromoCode == PromotionCode.POS_SINGLE_MANUAL_REDUCE) == true)
                    {
                        results.Add(BuildOperationResult(DishOperationType.CancelItemReduce, "取消减免")); // 取消减免
                    }
                    else
                    {
                        results.Add(BuildOperationResult(DishOperationType.Discount, "折免")); // 折免
                    }
                }

                if (CanChangePriceDish(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.ChangePrice, "改价")); // 改价
                }

                if (CanEditWeight(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.EditItemWeight, "修改重量")); // 修改重量
                }

                if (CanAddSameDish(item))
                {
                    results.Add(BuildOperationResult(DishOperationType.AddSameDish, "再点此菜")); // 再点此菜
                }
            }
            // The commission entry is added after the return branch, so returned items can still
            // get it.
            if (CanCommission(item))
            {
                results.Add(BuildOperationResult(DishOperationType.DishCommission, "菜品提成")); // 菜品提成
            }

            return results;
        }

        /// <summary>
        /// 获取M-POS购物车菜品操作列表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="orderLogic"></param>
        /// <returns></returns>
        public static List<MPosDishOperationDisplayResult> GetMPosShopCartDishOperations(ShowOrderItemVModel item, ConsumptionLogic orderLogic)
        {
            // Only cart items get cart operations; anything else returns an empty list.
            if (item?.Item == null || !item.Item.IsShopCart)
            {
                return new List<MPosDishOperationDisplayResult>();
            }

            List<MPosDishOperationDisplayResult> results = new List<MPosDishOperationDisplayResult>();
            if (CanEditDish(item))
            {
                results.Add(BuildOperationResult(DishOperationType.EditShopCartItem, "编辑")); // 编辑
            }
            if (CanDeleteDish(item))
            {
                results.Add(BuildOperationResult(DishOperationType.DeleteItem, "删除")); // 删除
            }
            if (CanPack(item))
            {
                // Labels here come from FirstOriginItem, not Item, for pack, wait-call, gift and
                // urgent.
                results.Add(BuildOperationResult(DishOperationType.PackageBox, item.FirstOriginItem.IsTakeOut == 1 ? "取消打包" : "打包")); // 打包
            }

            // Wait-call is offered only on orders whose OrderProperty is Normal; orderLogic and
            // its Consumption are read directly here.
            if (orderLogic.Consumption.OrderProperty == OrderPropertyType.Normal && CanWaitCall(item))
            {
                results.Add(BuildOperationResult(DishOperationType.WaitCall, item.FirstOriginItem.IsCallUp == 1 ? "取消等叫" : "等叫")); // 等叫
            }
            // Returned items get neither gift action. Others get cancel gift when already Present
            // and gift otherwise.
            if (item.FirstOriginItem.IsReturn == 0)
            {
                results.Add(item.FirstOriginItem.FreeType == FreeDishType.Present ? BuildOperationResult(DishOperationType.CancelGiftDish, "取消赠菜") : BuildOperationResult(DishOperationType.GiftDish, "赠菜"));
            }

            // 菜品优惠操作
            if (CanManualDiscountDish(item, orderLogic))
            {
                if (orderLogic?.ConsumptionPromos?.Any(itemPromo =>
                        itemPromo.ItemGroupUniFlag.Equals(item.Id) && itemPromo.PromoCode == PromotionCode.POS_SINGLE_MANUAL_DISCOUNT) == true)
                {
                    results.Add(BuildOperationResult(DishOperationType.CancelItemDiscount, "取消折扣")); // 取消折扣
                }
                else if (orderLogic?.ConsumptionPromos?.Any(itemPromo =>
                             itemPromo.ItemGroupUniFlag.Equals(item.Id) && itemPromo.PromoCode == PromotionCode.POS_SINGLE_MANUAL_REDUCE) == true)
                {
                    results.Add(BuildOperationResult(DishOperationType.CancelItemReduce, "取消减免")); // 取消减免
                }
                else
                {
                    results.Add(BuildOperationResult(DishOperationType.Discount, "折免")); // 折免
                }
            }

            if (CanSplitDish(orderLogic, item))
            {
                results.Add(BuildOperationResult(DishOperationType.SplitDish, "拆菜")); // 拆菜
            }

            // Combining is offered only on Normal orders and only when CanCohereDish passes.
            if (CanCohereDish(item) && orderLogic.Consumption.OrderProperty == OrderPropertyType.Normal)
            {
                results.Add(BuildOperationResult(DishOperationType.CohereDish, "拼菜")); // 拼菜
            }

            if (CanOrderMutilDish(item))
            {
                results.Add(BuildOperationResult(DishOperationType.OrderMutilDish, "一品多吃")); // 一品多吃
            }

            if (CanChangePriceDish(item))
            {
                results.Add(BuildOperationResult(DishOperationType.ChangePrice, "改价")); // 改价
            }

            if (CanIsUrgent(item))
            {
                results.Add(BuildOperationResult(DishOperationType.IsUrgent, item.FirstOriginItem.IsUrgent == 1 ? "取消加急" : "加急")); // 加急
            }

            return results;
        }
        #region 内部方法
        /// <summary>
        /// 创建显示结果。
        /// </summary>
        /// <param name="name">节点名称。</param>
        /// <param name="enabled">是否可用。</param>
        /// <returns>显示结果。</returns>
        private static OrderDishFuncDisplayResult BuildResult(string name, bool enabled = false)
        {
            // Results default to disabled, so helpers that only pass a name show the function as
            // unavailable.
            return new OrderDishFuncDisplayResult
            {
                Name = name,
                Enabled = enabled
            };
        }

        /// <summary>
        /// 获取唯一选中项。
        /// </summary>
        /// <param name="context">菜品功能显示上下文。</param>
        /// <returns>唯一选中项；不存在或选中多项时返回 null。</returns>
        private static ShowOrderItemVModel BuildFirstSelectedItem(OrderDishFuncDisplayContext context)
        {
            var selectedItems = BuildSelectedItems(context);
            // Several selections give null, which makes every single-item predicate fail and
            // disables single-item functions.
            return selectedItems.Count > 1 ? null : selectedItems.FirstOrDefault();
        }

        /// <summary>
        /// 获取当前选中菜品项。
        /// </summary>
        /// <param name="context">菜品功能显示上下文。</param>
        /// <returns>当前选中菜品项。</returns>
        private static List<ShowOrderItemVModel> BuildSelectedItems(OrderDishFuncDisplayContext context)
        {
            // A null context or selection gives an empty list, so Count and FirstOrDefault work
            // without null checks.
            return context?.SelectedItems ?? new List<ShowOrderItemVModel>();
        }

        /// <summary>
        /// 判断当前是否为团购预结单。
        /// </summary>
        /// <param name="context">菜品功能显示上下文。</param>
        /// <returns>团购预结单返回 true，否则返回 false。</returns>
        private static bool IsGroupOrder(OrderDishFuncDisplayContext context)
        {
            // A null context passes a null logic, which the overload treats as not a group order.
            return IsGroupOrder(context?.OrderLogic);
        }

        /// <summary>
        /// 判断当前是否为团购预结单。
        /// </summary>
        /// <param name="logic">消费逻辑对象。</param>
        /// <returns>团购预结单返回 true，否则返回 false。</returns>
        private static bool IsGroupOrder(ConsumptionLogic logic)
        {
            // Null logic means false, so functions gated by group orders stay available when no
            // order is loaded.
            return logic?.IsGroupOrder ?? false;
        }

        /// <summary>
        /// 判断当前订单是否已经进入指定优惠活动。
        /// </summary>
        /// <param name="context">菜品功能显示上下文。</param>
        /// <param name="itemGroupUniFlag">菜品活动组唯一标识。</param>
        /// <param name="code">优惠活动code。</param>
        /// <returns>已进入指定优惠活动返回 true，否则返回 false。</returns>
        private static bool HasPromoCode(OrderDishFuncDisplayContext context, string itemGroupUniFlag, PromotionCode code)
        {
            // Without a context there is no order to look in, so no promotion is reported.
            if (context == null)
            {
                return false;
            }

            // Promotions are matched by ItemGroupUniFlag equal to the given item id and by
            // promotion code; missing logic or a missing promo list gives false.
            return context.OrderLogic?.ConsumptionPromos?.Any(i =>
                i.ItemGroupUniFlag.Equals(itemGroupUniFlag) && i.PromoCode == code) == true;
        }

        /// <summary>
        /// 构建 M-POS 菜品操作显示结果。
        /// </summary>
        /// <param name="operationType">菜品操作类型。</param>
        /// <param name="displayText">显示文案。</param>
        /// <returns>M-POS 菜品操作显示结果。</returns>
        private static MPosDishOperationDisplayResult BuildOperationResult(DishOperationType operationType, string displayText)
        {
            return new MPosDishOperationDisplayResult
            {
                OperationType = operationType,
                DisplayText = displayText
            };
        }

        /// <summary>
        /// 是否可以修改重量
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanEditWeight(ShowOrderItemVModel selectedItem)
        {
            // Weight editing is offered for any dish that takes part in weighing, whatever its
            // confirmation state.
            return selectedItem != null && selectedItem.Item.ItemType == OrderDishItemType.Dish && selectedItem.Item.ConfirmWeightStatus != OrderDishConfirmWeightType.NotNeedConfirmWeight;
        }


        /// <summary>
        /// 是否可以打印后厨
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        public static bool CanPrintItemKitchen(ShowOrderItemVModel selectedItem)
        {
            // Kitchen reprints exclude cohere children and do not depend on cart or return status.
            return selectedItem != null && selectedItem.Item.ItemType == OrderDishItemType.Dish && selectedItem.Item.CohereFlag != OrderDishCohereFlag.Child;
        }

        /// <summary>
        /// 根据支付方式类型获取团购平台类型（商城员工端-订单核销-线上团购标识，相关接口：CheckIsHasDinnerTableHasUnPayGroupBuyOrder）
        /// </summary>
        /// <param name="paymentPatternType"></param>
        /// <returns></returns>
        public static ThirdPlatformType GetGroupPlatformTypeByPayment(int paymentPatternType)
        {
            // Codes 100 to 103 map to four group-buy platforms; any other value gives
            // ThirdPlatformType.None.
            return paymentPatternType switch
            {
                100 => ThirdPlatformType.MeiTuanGroupBuy,
                101 => ThirdPlatformType.DouYinGroupBuy,
                102 => ThirdPlatformType.JingDongGroupBuy,
                103 => ThirdPlatformType.TaobaoGroupBuy,
                _ => ThirdPlatformType.None
            };
        }

        /// <summary>
        /// 判断是否为团购券支付方式
        /// </summary>
        /// <remarks>
        /// 线上商城订单核销 - 线上团购标识（相关接口：GetOrderOfflineVerifyList）
        /// </remarks>
        /// <param name="pay"></param>
        /// <returns></returns>
        public static bool IsGroupPay(PaymentPatternType pay)
        {
            // The four coupon payment types count as group-buy payments; every other payment type
            // does not.
            return pay switch
            {
                PaymentPatternType.MeiTuanCoupon => true,
                PaymentPatternType.DouYinCoupon => true,
                PaymentPatternType.JingDongCoupon => true,
                PaymentPatternType.TaobaoCoupon => true,
                _ => false
            };
        }

        /// <summary>
        /// 根据支付方式类型获取团购平台名称（商城员工端-订单核销-线上团购标识，相关接口：CheckIsHasDinnerTableHasUnPayGroupBuyOrder）
        /// </summary>
        /// <param name="paymentPatternType"></param>
        /// <returns></returns>
        public static string GetGroupPlatformTypeNameByPayment(int paymentPatternType)
        {
            // Uses the same four codes as GetGroupPlatformTypeByPayment and returns display names;
            // unknown codes give an empty string rather than null.
            return paymentPatternType switch
            {
                100 => "美团团购券",
                101 => "抖音团购券",
                102 => "京东团购券",
                103 => "淘宝闪购团购券",
                _ => ""
            };
        }
        #endregion
    }
}
