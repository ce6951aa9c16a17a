/*
 * Splits package (set meal) prices across child dishes, rolls child amounts back up into the
 * package main item, links extras and child dishes to their parents, and edits shop-cart items:
 * swapping package contents, changing spec and changing the count of feeding or cooking extras.
 * BuildItemExtends turns the flat OrderItems list into per-parent lists (FeedItems, CookItems,
 * BoxItems and the package, multi and cohere child lists), grouped by ParentItemId. Later steps
 * read those lists, for example RefreshSubPackages through PackageChildItems and the feeding cap
 * check through FeedItems. The instance edit methods look items up by Id in OrderItems and, except
 * AddOrderItemCookingOrFeedingBasic, throw BusinessLogicException when the item is missing or not
 * in the cart.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>订单实体</summary>
    public partial class OrderModel
    {
        /// <summary>
        /// 设置套餐主子菜价格，金额分摊
        /// </summary>
        public static void SetPackageAmountApportionment(OrderItemData mainDish, List<OrderItemData> listSubDishes)
        {
            //特殊套餐
            if (mainDish.PackageType == OrderDishPackageType.YanXi)
            {
                // For YanXi packages each child's unit price is first reset from config. YuanJia
                // and SubitemPrice both take the child's PackageChildOriginPrice. DishPrice takes
                // a percentage of the main's unit price, but only when the child's rate is
                // strictly between 0 and 100. Any other case keeps the child's current
                // ItemOriginPrice.
                foreach (var item in listSubDishes)
                {
                    if (mainDish.DishConfig.PackageAmountApportionmentType == (int)OrderDishPackageAmountApportionmentType.YuanJia ||
                        mainDish.DishConfig.PackageAmountApportionmentType == (int)OrderDishPackageAmountApportionmentType.SubitemPrice)
                    {
                        item.ItemOriginPrice = item.DishConfig.PackageChildOriginPrice;
                    }
                    else if (mainDish.DishConfig.PackageAmountApportionmentType == (int)OrderDishPackageAmountApportionmentType.DishPrice
                    && item.DishConfig.PackageSubShareRate > 0 && item.DishConfig.PackageSubShareRate < 100)
                    {
                        decimal rate = item.DishConfig.PackageSubShareRate;
                        // Example: main price 88 with rate 25 gives a child unit price of 88 *
                        // 0.25 = 22.
                        item.ItemOriginPrice = mainDish.ItemOriginPrice * (rate / 100);
                    }
                }

                // calc starts at the package total and has each child's rounded share subtracted,
                // so what is left is the rounding residue handed to the last child.
                decimal packageAmount = mainDish.ItemOriginAmount;
                decimal calc = packageAmount;

                //子项计算
                decimal subTotal = listSubDishes.Sum(o => o.ItemNum * o.ItemOriginPrice);
                // The fallback keeps the division below from dividing by zero when every child
                // weighs nothing. The ternary's zero branch is then reached only when the package
                // amount is itself 0.
                if (subTotal == 0)
                    subTotal = packageAmount;

                foreach (var item in listSubDishes)
                {
                    // Zero-quantity children get no share and are not touched. This also keeps the
                    // per-unit division from dividing by zero.
                    if (item.ItemNum == 0)
                        continue;

                    //子菜品金额分摊
                    decimal subOriginAmount = subTotal == 0 ? 0 : (item.ItemNum * item.ItemOriginPrice * packageAmount / subTotal).ToFixed(2);

                    // Worked example: package 10, three children of qty 1 and price 1, so subTotal
                    // is 3. Each share is 3.333, cut to 3.33 by ToFixed(2), leaving calc at 0.01.
                    decimal itemPrice = (subOriginAmount / item.ItemNum).ToFixed(2);

                    item.ItemOriginPrice = itemPrice;
                    item.ItemOriginAmount = subOriginAmount;
                    calc -= subOriginAmount;
                    // Last() is compared by reference. The residue goes onto the last child's
                    // amount only, so its unit price is not adjusted. In the example above the
                    // last child ends at 3.34, and the shares add back up to exactly 10.
                    if (item == listSubDishes.Last() && calc != 0) { item.ItemOriginAmount += calc; }
                }
                // The YanXi branch ends here so the general weighting below is not applied a
                // second time.
                return;
            }

            // Other packages weight each child by its configured PackageChildOriginPrice instead
            // of its current ItemOriginPrice. Residue handling works the same way as in the YanXi
            // branch.
            decimal packageAmount2 = mainDish.ItemOriginAmount;
            decimal calc2 = packageAmount2;

            //子项计算
            decimal subTotal2 = listSubDishes.Sum(o => o.DishConfig.PackageChildOriginPrice * o.ItemNum);
            if (subTotal2 == 0)
                subTotal2 = packageAmount2;

            foreach (var item in listSubDishes)
            {
                //子菜品金额分摊
                decimal subOriginAmount = subTotal2 == 0 ? 0 : (item.ItemNum * item.DishConfig.PackageChildOriginPrice * packageAmount2 / subTotal2).ToFixed(2);

                // There is no zero-quantity skip on this path, so this division expects every
                // child to have a nonzero ItemNum.
                decimal itemPrice = (subOriginAmount / item.ItemNum).ToFixed(2);

                item.ItemOriginPrice = itemPrice;
                item.ItemOriginAmount = subOriginAmount;
                calc2 -= subOriginAmount;
                if (item == listSubDishes.Last() && calc2 != 0) { item.ItemOriginAmount += calc2; }
            }
        }

        /// <summary>
        /// 刷新主子菜金额
        /// </summary>
        private static void RefreshSubPackages(OrderItemData orderItem)
        {
            // The main item's amounts are rebuilt as the sum of its package children.
            // PackageChildItems must already be set, as BuildItemExtends does.
            List<OrderItemData> subs = orderItem.PackageChildItems;

            // Totals are zeroed first because the loop accumulates with +=. Without this,
            // refreshing twice would double every figure.
            orderItem.TotalActualAmount = 0;
            orderItem.TotalPromoAmount = 0;
            orderItem.TotalIncomeAmount = 0;
            orderItem.TotalOtherPromoAmount = 0;


            orderItem.FeedingOriginAmount = 0;
            orderItem.BoxOriginAmount = 0;
            orderItem.CookOriginAmount = 0;

            //订单增加细项服务费添加
            //单菜
            orderItem.SubitemServiceIncomeAmount = 0;
            orderItem.ServiceIncomeAmount = 0;

            //加料
            orderItem.FeedingAmountVm.ActualAmount = 0;
            orderItem.FeedingAmountVm.IncomeAmount = 0;
            orderItem.FeedingAmountVm.OtherPromoAmount = 0;
            orderItem.FeedingAmountVm.PromoAmount = 0;
            //做法   
            orderItem.CookAmountVm.ActualAmount = 0;
            orderItem.CookAmountVm.IncomeAmount = 0;
            orderItem.CookAmountVm.OtherPromoAmount = 0;
            orderItem.CookAmountVm.PromoAmount = 0;
            //包装盒
            orderItem.BoxAmountVm.ActualAmount = 0;
            orderItem.BoxAmountVm.IncomeAmount = 0;
            orderItem.BoxAmountVm.OtherPromoAmount = 0;
            orderItem.BoxAmountVm.PromoAmount = 0;

            foreach (var item in subs)
            {
                orderItem.TotalActualAmount += item.TotalActualAmount;
                orderItem.TotalPromoAmount += item.TotalPromoAmount;
                orderItem.TotalIncomeAmount += item.TotalIncomeAmount;
                orderItem.TotalOtherPromoAmount += item.TotalOtherPromoAmount;

                //订单增加细项服务费添加 单菜
                orderItem.SubitemServiceIncomeAmount += item.SubitemServiceIncomeAmount;
                orderItem.ServiceIncomeAmount += item.ServiceIncomeAmount;

                //加料
                orderItem.FeedingAmountVm.ActualAmount += item.FeedingAmountVm?.ActualAmount ?? 0;
                orderItem.FeedingAmountVm.IncomeAmount += item.FeedingAmountVm?.IncomeAmount ?? 0;
                orderItem.FeedingAmountVm.OtherPromoAmount += item.FeedingAmountVm?.OtherPromoAmount ?? 0;
                orderItem.FeedingOriginAmount += item.FeedingOriginAmount;
                orderItem.FeedingAmountVm.PromoAmount += item.FeedingAmountVm?.PromoAmount ?? 0;
                //做法   
                orderItem.CookAmountVm.ActualAmount += item.CookAmountVm?.ActualAmount ?? 0;
                orderItem.CookAmountVm.IncomeAmount += item.CookAmountVm?.IncomeAmount ?? 0;
                orderItem.CookAmountVm.OtherPromoAmount += item.CookAmountVm?.OtherPromoAmount ?? 0;
                orderItem.CookOriginAmount += item.CookOriginAmount;
                orderItem.CookAmountVm.PromoAmount += item.CookAmountVm?.PromoAmount ?? 0;
                //包装盒
                orderItem.BoxAmountVm.ActualAmount += item.BoxAmountVm?.ActualAmount ?? 0;
                orderItem.BoxAmountVm.IncomeAmount += item.BoxAmountVm?.IncomeAmount ?? 0;
                orderItem.BoxAmountVm.OtherPromoAmount += item.BoxAmountVm?.OtherPromoAmount ?? 0;
                orderItem.BoxOriginAmount += item.BoxOriginAmount;
                orderItem.BoxAmountVm.PromoAmount += item.BoxAmountVm?.PromoAmount ?? 0;
            }

            //刷新包装盒金额
            orderItem.RefreshBoxAmount(orderItem.BoxAmountVm);
            orderItem.RefreshCookAmount(orderItem.CookAmountVm);
            orderItem.RefreshFeedingAmount(orderItem.FeedingAmountVm);

            // The combined promo is the sum of both promo totals. The profit that follows uses the
            // summed income minus the main item's own EstimatedCosts, which is not summed from the
            // children.
            orderItem.TotalSumPromoAmount = orderItem.TotalPromoAmount + orderItem.TotalOtherPromoAmount;

            //订单保本测算原价
            orderItem.ProfitAmount = orderItem.TotalIncomeAmount - orderItem.EstimatedCosts;
        }



        /// <summary>
        /// 构建菜品扩展
        /// </summary>
        public void BuildItemExtends()
        {
            #region 点菜相关
            // Each map is keyed by ParentItemId. GroupBy yields unique keys, so ToDictionary
            // cannot meet a duplicate key. Example: two Feeding rows with ParentItemId 7 become
            // feedings[7] with two entries.
            Dictionary<long, List<OrderItemData>> feedings = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.Feeding)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());
            Dictionary<long, List<OrderItemData>> cooks = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.Cooking)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());
            Dictionary<long, List<OrderItemData>> boxs = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.PackingBox)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());
            // A package child must be a Dish with PackageFlag Child; the multi and cohere maps
            // below filter the same way on their own flags.
            Dictionary<long, List<OrderItemData>> subPackages = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.Dish && o.PackageFlag == OrderDishPackageFlag.Child)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());
            Dictionary<long, List<OrderItemData>> mutils = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.Dish && o.MultiFlag == OrderDishMultiFlag.Child)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());
            Dictionary<long, List<OrderItemData>> cohereSubs = OrderItems
                .Where(o => o.ItemType == OrderDishItemType.Dish && o.CohereFlag == OrderDishCohereFlag.Child)
                .GroupBy(o => o.ParentItemId)
                .ToDictionary(o => o.Key, o => o.ToList());

            // Each list is a new List built by ToList. Later adding to or removing from OrderItems
            // does not update these lists until BuildItemExtends runs again.
            foreach (var orderItem in OrderItems)
            {
                if (orderItem.ItemType == OrderDishItemType.Dish)
                {
                    // A parent with no extras gets an empty list rather than null, so later code
                    // can enumerate FeedItems, CookItems and BoxItems on any dish without a null
                    // check.
                    orderItem.FeedItems = feedings.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                    orderItem.CookItems = cooks.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                    orderItem.BoxItems = boxs.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                }
                // Package, multi and cohere children are attached by flag alone, whatever the
                // item's ItemType.
                if (orderItem.PackageFlag == OrderDishPackageFlag.Main)
                {
                    orderItem.PackageChildItems = subPackages.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                }
                if (orderItem.MultiFlag == OrderDishMultiFlag.Main)
                {
                    orderItem.MutilChildItems = mutils.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                }
                if (orderItem.CohereFlag == OrderDishCohereFlag.Main)
                {
                    orderItem.CohereChildItems = cohereSubs.GetValueOrDefault(orderItem.Id) ?? new List<OrderItemData>();
                }
            }
            #endregion
        }

        /// <summary>
        /// Replaces the children of a cart package main with those supplied in packageMainItems.
        /// The existing main object keeps its place and its Id.
        /// </summary>
        internal void ChangeOrderItemPackageMain(long packageItemId, List<OrderItemData> packageMainItems)
        {
            OrderItemData mainItem = OrderItems.FirstOrDefault(o => o.Id == packageItemId);
            if (mainItem == null || mainItem.IsShopCart == false)
            {
                throw new BusinessLogicException("要操作的项不存在");
            }
            else if (mainItem.PackageFlag != OrderDishPackageFlag.Main)
            {
                throw new BusinessLogicException("菜品类型错误，不是套餐主菜");
            }

            // packageMainItems must contain exactly the new main, flagged Main, plus its children.
            // Only the first Main entry is used.
            OrderItemData packageMainItem = packageMainItems.FirstOrDefault(o => o.PackageFlag == OrderDishPackageFlag.Main);
            if (packageMainItem == null || packageMainItem.PackageFlag != OrderDishPackageFlag.Main)
            {
                throw new BusinessLogicException("要操作的项不存在");
            }

            //移除此主菜子项
            List<OrderItemData> oldAllPackageItems = new List<OrderItemData>();
            // The collected list can include the main itself. The skip below keeps it in
            // OrderItems while every old descendant is removed.
            GetItemAllSubItems(oldAllPackageItems, mainItem, false, false);
            foreach (OrderItemData old in oldAllPackageItems)
            {
                if (old.Id == mainItem.Id)
                    continue;
                OrderItems.Remove(old);
            }

            // Only name, unit price and quantity are copied from the new main; all other fields of
            // the existing main stay as they were.
            mainItem.ItemName = packageMainItem.ItemName;
            mainItem.ItemOriginPrice = packageMainItem.ItemOriginPrice;
            mainItem.ItemNum = packageMainItem.ItemNum;

            //为主菜菜赋值子项
            OrderItems.AddRange(packageMainItems.Where(o => o.PackageFlag != OrderDishPackageFlag.Main));

            // Amounts are recalculated over the whole order because both items and totals changed.
            CalcOrderItemsAmount();
        }

        /// <summary>
        /// Changes the spec of a plain cart dish. Package and multi items are refused.
        /// </summary>
        internal void ChangeOrderItemSpec(long itemId, ChangeOrderItemSpecParamVModel specVm)
        {
            OrderItemData item = OrderItems.FirstOrDefault(o => o.Id == itemId);
            if (item == null || item.IsShopCart == false)
            {
                throw new BusinessLogicException("要操作的项不存在");
            }

            if (item.PackageFlag != OrderDishPackageFlag.None)
            {
                throw new BusinessLogicException("套餐不允许修改规格");
            }
            else if (item.MultiFlag != OrderDishMultiFlag.None)
            {
                throw new BusinessLogicException("一品多吃不允许修改规格");
            }
            else if (item.IsShopCart == false)
            {
                throw new BusinessLogicException("已下单菜品不允许修改规格");
            }

            // Only spec fields and unit price change here; this method starts no amount
            // recalculation.
            item.SpecId = specVm.SpecId;
            item.SpecName = specVm.SpecName;
            item.ItemOriginPrice = specVm.SalePrice;
        }

        #region 加料、做法
        /// <summary>
        /// 添加做法或加料
        /// </summary>
        /// <param name="itemId">菜品id</param>
        /// <param name="feedingId">做法或加料id</param>
        /// <param name="type">类型，1增加，2减少</param>
        internal void ChangeOrderItemFeedingNum(long itemId, long feedingId, int type, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // type 1 adds one to the extra's count; the shared method below treats any other value
            // as a decrease.
            OrderItemData item = OrderItems.FirstOrDefault(o => o.Id == itemId);
            if (item == null || item.IsShopCart == false)
            {
                throw new BusinessLogicException("要操作的项不存在");
            }
            else if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("要操作的项类型不正确");
            }
            else if (item.PackageFlag == OrderDishPackageFlag.Main)
            {
                throw new BusinessLogicException("套餐主菜不允许添加做法或加料");
            }

            OrderItemData feedContainItem = OrderItems.FirstOrDefault(o => o.Id == feedingId);
            // The extra must belong to the given dish; the following check limits it to Feeding
            // or Cooking items.
            if (feedContainItem == null || feedContainItem.ParentItemId != itemId)
            {
                throw new BusinessLogicException("参数错误");
            }
            else if (feedContainItem.ItemType != OrderDishItemType.Feeding && feedContainItem.ItemType != OrderDishItemType.Cooking)
            {
                throw new BusinessLogicException("参数错误");
            }

            // Validation is done, so the shared static routine does the count change and may
            // remove the extra from OrderItems.
            ChangeOrderItemFeedingNum(OrderItems, item, feedContainItem, type, mustRequestExtraVm);
        }

        /// <summary>
        /// 变更加料或做法数量
        /// </summary>
        public static void ChangeOrderItemFeedingNum(List<OrderItemData> orderItems, OrderItemData item, OrderItemData compItem, int type, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // The type is checked again because this public static entry can be called without the
            // instance checks.
            if (compItem.ItemType != OrderDishItemType.Feeding && compItem.ItemType != OrderDishItemType.Cooking)
            {
                throw new BusinessLogicException("参数错误");
            }
            // The extra is re-pointed at the dish so later grouping by ParentItemId links them.
            compItem.ParentItemId = item.Id;

            //加料、做法选项变跟新
            item.RefreshMustRequestExtra(mustRequestExtraVm);

            // The extra's request type is matched by RequestTypeId against the dish's
            // required-option groups, if any were passed.
            var mustRequestType = mustRequestExtraVm?.MustRequestTypes?.FirstOrDefault(o => o.TypeId == compItem.RequestTypeId);
            // Capped request types only accept additions while the sum of MultipleNum for that
            // type stays within MaxNum; this path recalculates the amount and never removes the
            // item.
            if (mustRequestType != null && mustRequestType.MinNum > 0 && type == 1)
            {
                // The cap counts only entries in item.FeedItems with the same ItemTypeExtra, so
                // cooking extras held in CookItems do not count. Example: MaxNum 2 with existing
                // MultipleNum adding up to 2 gives 2 < 3, so the add is refused.
                if ((decimal)mustRequestType.MaxNum < item.FeedItems.Where(o => o.ItemTypeExtra == compItem.ItemTypeExtra).Sum(o => o.MultipleNum) + 1)
                {
                    throw new BusinessLogicException($"加料类型【{compItem.ItemTypeExtraVm.RequestTypeName}】最多只能选【{mustRequestType.MaxNum}】项");
                }
                compItem.MultipleNum += 1;
                SetChangeFeedingOrCookingNum(compItem, item.ItemNum);
                CalcFeedingOrCookingAmount(compItem);
                return;
            }


            // Each call moves MultipleNum by exactly one.
            if (type == 1)
            {
                compItem.MultipleNum += 1;
            }
            else
            {
                compItem.MultipleNum -= 1;
            }
            // ItemNum is reset before the removal check, so a removed extra still leaves with a
            // consistent ItemNum.
            SetChangeFeedingOrCookingNum(compItem, item.ItemNum);

            // At zero or below the extra is removed from orderItems only. Lists built earlier by
            // BuildItemExtends, such as FeedItems, still hold it.
            if (compItem.MultipleNum <= 0)
            {
                orderItems.Remove(compItem);
            }
            else
            {
                CalcFeedingOrCookingAmount(compItem);
            }
        }

        /// <summary>
        /// 加料、做法数量变更依赖菜品
        /// </summary>
        private static void SetChangeFeedingOrCookingNum(OrderItemData feeOrCook, decimal num)
        {
            // A dish quantity of zero or less counts as 1, so an extra is never scaled to zero by
            // its dish.
            if (num <= 0)
            {
                num = 1;
            }
            // Example: dish quantity 3 and MultipleNum 2 give ItemNum 6 when the extra follows the
            // dish count (RequestNumWithDish 1), and 2 otherwise.
            if (feeOrCook.DishConfig.RequestNumWithDish == 1)
            {
                feeOrCook.ItemNum = num * feeOrCook.MultipleNum;
            }
            else
            {
                feeOrCook.ItemNum = feeOrCook.MultipleNum;
            }

        }
        #endregion



        /// <summary>
        /// Adds a new feeding or cooking extra to a cart dish. Unlike the other edit methods, a
        /// missing or non-cart dish is ignored silently instead of throwing.
        /// </summary>
        internal void AddOrderItemCookingOrFeedingBasic(long itemId, OrderItemData feedOrCookDish, DishMustRequestExtraVModel? mustRequestExtraVm)
        {
            OrderItemData item = OrderItems.FirstOrDefault(o => o.Id == itemId);
            if (item == null || item.IsShopCart == false)
            {
                return;
            }
            else if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("要操作的项类型不正确");
            }
            else if (item.PackageFlag == OrderDishPackageFlag.Main)
            {
                throw new BusinessLogicException("套餐主菜不允许添加做法或加料");
            }

            if (feedOrCookDish.ItemType != OrderDishItemType.Feeding && feedOrCookDish.ItemType != OrderDishItemType.Cooking)
            {
                throw new BusinessLogicException("参数错误");
            }

            // The extra takes the order's ConsumptionId before being handed to
            // AddOrderItemCookingOrFeeding.
            feedOrCookDish.ConsumptionId = Order.ConsumptionId;
            AddOrderItemCookingOrFeeding(OrderItems, item, feedOrCookDish, mustRequestExtraVm);
        }
    }
}
