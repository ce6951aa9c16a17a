/*
 * Edits an order's item list: it attaches cooking and feeding sub-items to a dish under per-type
 * limits, switches takeout and packing boxes, deletes cart items with their whole sub-item trees,
 * and changes quantities, prices, member cards and gifted quantities. Items form a tree through
 * ParentItemId and the child lists (package, cohere, multi, box, feed, cook), while the flat
 * OrderItems list holds every node, so deletions collect a subtree with GetItemAllSubItems and
 * remove each id from the flat list. Quantity edits go through UpdateShopCartItem and
 * RefreshDishChildItemNum, which rescale children by MultipleNum. Deleting a required item sets
 * HasDeleteMustDish and writes the extra back with RefreshExtra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class OrderModel
    {
        /// <summary>
        /// Links compItem to its dish, then decides whether it joins orderItems. For cooking, a
        /// CookItems entry with the same ItemId means the pick is toggled off: that entry leaves
        /// the flat list and compItem is not added. A type with MinNum == MaxNum == 1 replaces the
        /// earlier pick of that type, and other types are capped by entry count. Feeding is capped
        /// by total quantity. A type missing from the must-request list adds compItem with no limit
        /// check, apart from the cooking toggle.
        /// </summary>
        public static void AddOrderItemCookingOrFeeding(List<OrderItemData> orderItems, OrderItemData item, OrderItemData compItem, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            compItem.ParentItemId = item.Id;
            SetChangeFeedingOrCookingNum(compItem, item.ItemNum);
            compItem.OrderId = item.OrderId;
            item.RefreshMustRequestExtra(mustRequestExtraVm);
            // A null view model or a null type list gives a null typeItem, which sends the call to
            // the branch with no limit checks.
            var typeItem = mustRequestExtraVm?.MustRequestTypes?.FirstOrDefault(p => p.TypeId == compItem.RequestTypeId);
            if (typeItem != null)
            {
                if (compItem.ItemType == OrderDishItemType.Cooking)
                {
                    var isAddOrCancel = item.CookItems?.FirstOrDefault(p => p.ItemId == compItem.ItemId);
                    if (isAddOrCancel != null)
                    {
                        orderItems.Remove(isAddOrCancel);
                        return;
                    }
                    // Single-choice type: the old pick of this type and its sub-items are removed
                    // from the flat list and from CookItems, so the new pick replaces it instead
                    // of failing the MaxNum check.
                    if (typeItem.MinNum == typeItem.MaxNum && typeItem.MinNum == 1)
                    {
                        var oldItem = item.CookItems?.Find(p => p.RequestTypeId == compItem.RequestTypeId);
                        if (oldItem != null)
                        {
                            DeleteDishWithoutSaveRecord(oldItem, orderItems);
                            item.CookItems.Remove(oldItem);
                        }
                    }
                    else
                    {
                        long typeMaxNum = typeItem.MaxNum;
                        // Cooking limits count entries. With MaxNum 3 and 3 existing entries of
                        // this type, 3 < 3 + 1 throws; with 2 entries, 3 < 3 is false and the item
                        // is added. Null CookItems counts as 0.
                        int? hasNum = item.CookItems?.Where(p => p.RequestTypeId == compItem.RequestTypeId).Count();
                        if (typeMaxNum < hasNum.GetValueOrDefault() + 1)
                        {
                            throw new BusinessLogicException($"做法类型【{compItem.ItemTypeExtraVm.RequestTypeName}】最多只能选【{typeItem.MaxNum}】项");
                        }
                    }
                    orderItems.Add(compItem);
                    return;
                }
                if (compItem.ItemType == OrderDishItemType.Feeding)
                {
                    // Any other item type with a matching request type falls past both branches
                    // and is not added.
                    decimal typeMaxNum = typeItem.MaxNum;
                    // Feeding limits sum quantities and add the new item's MultipleNum. With
                    // MaxNum 5 and existing ItemNums 2 and 2 (sum 4), a MultipleNum of 2 gives 5 <
                    // 6 and throws, while 1 gives 5 < 5, which is false, so the item is added.
                    decimal? hasNum = item.FeedItems?.Where(p => p.RequestTypeId == compItem.RequestTypeId).Sum(p => p.ItemNum);
                    if (typeMaxNum < hasNum.GetValueOrDefault() + compItem.MultipleNum)
                    {
                        throw new BusinessLogicException($"加料类型【{compItem.ItemTypeExtraVm.RequestTypeName}】最多只能选【{typeItem.MaxNum}】项");
                    }
                    orderItems.Add(compItem);
                    return;
                }
            }
            else
            {
                if (compItem.ItemType == OrderDishItemType.Cooking)
                {
                    var isAddOrCancel = item.CookItems?.FirstOrDefault(p => p.ItemId == compItem.ItemId);
                    if (isAddOrCancel != null)
                    {
                        orderItems.Remove(isAddOrCancel);
                        return;
                    }
                    orderItems.Add(compItem);
                }
                else
                {
                    orderItems.Add(compItem);
                }
            }
        }

        /// <summary>
        /// Marks a shopping-cart dish as takeout and, when a box item is given, attaches it as the
        /// dish's packing box. An unknown id or an item already placed leaves everything unchanged.
        /// A null item sets takeout without adding a box.
        /// </summary>
        internal void AdjustOrderTypeAddToCart(long itemId, OrderItemData item)
        {
            var dish = OrderItems.FirstOrDefault(p => p.Id == itemId);
            if (dish == null || !dish.IsShopCart)
            {
                return;
            }
            dish.IsTakeOut = 1;
            if (item == null)
            {
                return;
            }

            // A fresh snowflake id and the order's ids and table fields make the box a separate
            // row of this order, and ParentItemId ties it to the dish. Boxes already listed on the
            // dish are removed first.
            item.Id = ConsumptionLogic.GetSnowFlakeId.Invoke();
            ClearBoxItems(dish);
            item.ConsumptionId = Order.ConsumptionId;

            item.OrderId = Order.Id;
            item.TableId = Order.TableId;
            item.TableName = Order.TableName;
            item.ItemType = OrderDishItemType.PackingBox;
            item.ParentItemId = dish.Id;
            OrderItems.Add(item.DeepCloneByEmit());

            if (Order.OrderProperty == OrderPropertyType.Snack)
            {
                // The double negation keeps non-required Dish and PackingBox items. When these are
                // all takeout, or all not takeout, the order becomes AllPackage. An empty
                // selection makes both All calls true.
                var includePackage = OrderItems.Where(p =>
                    p.IsMust != 1 && !(p.ItemType != OrderDishItemType.Dish &&
                                     p.ItemType != OrderDishItemType.PackingBox)).All(p => p.IsTakeOut == 1);
                var excludePackage = OrderItems.Where(p =>
                    p.IsMust != 1 && !(p.ItemType != OrderDishItemType.Dish &&
                                     p.ItemType != OrderDishItemType.PackingBox)).All(p => p.IsTakeOut == 0);
                if (includePackage || excludePackage)
                {
                    Order.OrderType = OrderType.AllPackage;
                }
            }
        }

        /// <summary>
        /// Clears takeout and boxes on one dish, and on each package child when the dish is a
        /// package main. OrderType becomes DineIn whatever the other items are set to. An unknown
        /// id returns before the order type is touched. For a main dish, PackageChildItems is
        /// iterated without a null check, so it must be non-null.
        /// </summary>
        internal void ReSetTakeOut(long itemId)
        {
            var dish = OrderItems.FirstOrDefault(p => p.Id == itemId);
            if (dish == null)
            {
                return;
            }
            RemoveTackOut(dish);

            Order.OrderType = OrderType.DineIn;
            if (dish.PackageFlag == OrderDishPackageFlag.Main)
            {
                foreach (var item in dish.PackageChildItems)
                {
                    RemoveTackOut(item);
                }
            }
        }

        internal void ReSetAllTakeOut()
        {
            // ToList takes a snapshot, because RemoveTackOut removes box rows from OrderItems
            // while the loop runs. OrderType is left unchanged.
            foreach (var dish in OrderItems
                         .Where(p => p.IsMust != 1 && (p.ItemType == OrderDishItemType.Dish ||
                                                     p.ItemType == OrderDishItemType.PackingBox)).ToList())
            {
                RemoveTackOut(dish);
                if (dish.PackageFlag == OrderDishPackageFlag.Main)
                {
                    foreach (var item in dish.PackageChildItems)
                    {
                        RemoveTackOut(item);
                    }
                }
            }
        }

        private void RemoveTackOut(OrderItemData dish)
        {
            dish.IsTakeOut = 0;
            ClearBoxItems(dish);
        }

        /// <summary>
        /// Removes each listed box from the flat list by id, then empties BoxItems, so the dish and
        /// OrderItems agree. A null BoxItems is a no-op.
        /// </summary>
        private void ClearBoxItems(OrderItemData dish)
        {
            if (dish.BoxItems != null)
            {
                foreach (var box in dish.BoxItems)
                {
                    OrderItems.RemoveAll(temp => temp.Id == box.Id);
                }

                dish.BoxItems.Clear();
            }
        }

        internal void DeleteAllNotSubmitItem()
        {
            // The required-item flag is only raised, never cleared, and the extra is written back
            // only when it changes from false to true.
            if (!Order.BusinessExtraVm.HasDeleteMustDish)
            {
                if (OrderItems.Any(p => p.IsShopCart && p.IsMust == 1))
                {
                    Order.BusinessExtraVm.HasDeleteMustDish = true;
                    Order.RefreshExtra(Order.BusinessExtraVm);
                }
            }

            OrderItems.RemoveAll(p => p.IsShopCart);
        }

        public void RemoveShopCartItem(long itemId)
        {
            // Any item found by id goes through DeleteDish. Package children are refused because
            // they are removed through their main dish's PackageChildItems. An unknown id is
            // ignored.
            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item == null)
            {
                return;
            }

            if (item.PackageFlag == OrderDishPackageFlag.Child) 
            {
                throw new BusinessLogicException("套餐子菜品不能操作！");
            }
            DeleteDish(item);
        }

        /// <summary>
        /// 菜品备注
        /// </summary>
        /// <param name="itemId">备菜ID</param>
        /// <param name="newRemarks">备注列表</param>
        /// <exception cref="BusinessLogicException"></exception>
        internal void RemarkDishItem(long itemId, List<string> newRemarks)
        {
            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item == null)
            {
                return;
            }

            if (!item.IsShopCart)
            {
                throw new BusinessLogicException("已下单菜品不能备注！");
            }

            if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("非菜品不能备注！");
            }

            // The remark is stored as a JSON array, so the 200-character limit counts quotes,
            // brackets and commas as well as the remark text.
            item.Remark = SystemJsonConvert.Serialize(newRemarks);
            if (item.Remark.Length >= 200)
            {
                throw new BusinessLogicException("设置的备注已达到上限，请删除一些再设置");
            }
        }

        /// <summary>
        /// 菜品增减数量
        /// </summary>
        /// <param name="itemId">备菜ID</param>
        /// <param name="number">增减的数量</param>
        /// <exception cref="BusinessLogicException"></exception>
        internal void AddDishNumber(long itemId, decimal number)
        {
            // The number may be negative. With ItemNum 2, adding -2 gives 0, which deletes the
            // dish and its subtree. Adding -1 gives 1, which rescales the children. Going past
            // 999999 restores the old value before throwing, so the item is unchanged.
            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item == null)
            {
                return;
            }
            
            if (item.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜品不能设置数量！");
            }

            var oldNum = item.ItemNum;

            item.ItemNum += number;

            if (item.ItemNum > 999999)
            {
                item.ItemNum = oldNum;
                throw new BusinessLogicException($"数量不能超过{999999}！");
            }
            if (item.ItemNum <= decimal.Zero)
            {
                DeleteDish(item);
            }
            else
            {
                UpdateShopCartItem(item);
            }
        }
        /// <summary>
        /// 菜品设置数量
        /// </summary>
        /// <param name="itemId">备菜ID</param>
        /// <param name="number">数量</param>
        /// <exception cref="BusinessLogicException"></exception>
        internal void SetDishNumber(long itemId, decimal number, decimal orderUnitNum,bool isShopCart)
        {
            // Only applies when the item's cart state matches isShopCart and the item needs weight
            // confirmation, that is, its status is not NotNeedConfirmWeight. Otherwise it returns
            // silently. Child quantities are not rescaled here, and RefreshDishChildItemNum skips
            // weighed dishes anyway.
            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item == null)
            {
                return;
            }
            if (item.IsShopCart != isShopCart)
            {
                return;
            }

            if (item.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
            {
                return;
            }

            if (item.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜品不能设置数量！");
            }

            var oldNum = item.ItemNum;
            item.ItemNum = number;

            if (item.ItemNum > 999999)
            {
                item.ItemNum = oldNum;
                throw new BusinessLogicException($"数量不能超过{999999}！");
            }
            // After this, the status stays other than NotNeedConfirmWeight, so later calls can
            // still set the weight again.
            item.ConfirmWeightStatus = OrderDishConfirmWeightType.HasConfirmWeigh;
            item.OrderUnitNum = orderUnitNum;
        }

        /// <summary>
        /// Removes the dish with its package, box, feed and cook descendants (cohere and multi
        /// children are not collected here), then deletes cohere or multi children found through
        /// ParentItemId in the flat list. Each recursive call removes rows, so the children are
        /// first copied into a list.
        /// </summary>
        private void DeleteDish(OrderItemData dish)
        {
            if (dish == null)
            {
                return;
            }

            var removeItems = new List<OrderItemData>();
            GetItemAllSubItems(removeItems, dish);
            foreach (var subItem in removeItems)
            {
                OrderItems.RemoveAll(p => p.Id == subItem.Id);
                // When a cohere child is removed and no row still shares its ParentItemId, the
                // main dish goes back to None and its child list is emptied. Repeating this for
                // every sub-item has the same effect each time.
                if (dish.CohereFlag == OrderDishCohereFlag.Child)
                {
                    if (OrderItems.Count(p1 => p1.ParentItemId == dish.ParentItemId) == 0)
                    {
                        var mainDish = OrderItems.FirstOrDefault(p => p.Id == dish.ParentItemId);
                        if (mainDish != null)
                        {
                            mainDish.CohereFlag = OrderDishCohereFlag.None;
                            mainDish.CohereChildItems?.Clear();
                        }
                    }
                }
            }
            if (dish.CohereFlag == OrderDishCohereFlag.Main)
            {
                var cohereChildItems = OrderItems.Where(p => p.ParentItemId == dish.Id).ToList();
                for (var i = cohereChildItems.Count() - 1; i >= 0; i--)
                {
                    DeleteDish(cohereChildItems[i]);
                }
            }
            else if (dish.MultiFlag == OrderDishMultiFlag.Main)
            {
                var multiChildItems = OrderItems.Where(p => p.ParentItemId == dish.Id).ToList();
                for (var i = multiChildItems.Count() - 1; i >= 0; i--)
                {
                    DeleteDish(multiChildItems[i]);
                }
            }

            if (dish.IsMust == 1 && !Order.BusinessExtraVm.HasDeleteMustDish)
            {
                Order.BusinessExtraVm.HasDeleteMustDish = true;
                Order.RefreshExtra(Order.BusinessExtraVm);
            }
        }

        /// <summary>
        /// A static variant that works on a list passed in. It removes the subtree and recurses
        /// into cohere children, but does not handle multi children, does not reset a cohere
        /// parent, and does not set HasDeleteMustDish.
        /// </summary>
        private static void DeleteDishWithoutSaveRecord(OrderItemData dish, List<OrderItemData> orderItems)
        {
            if (dish == null)
            {
                return;
            }

            var removeItems = new List<OrderItemData>();

            GetItemAllSubItems(removeItems, dish);
            foreach (var subItem in removeItems)
            {
                orderItems.RemoveAll(p => p.Id == subItem.Id);
            }

            if (dish.CohereFlag == OrderDishCohereFlag.Main)
            {
                var cohereChildItems = orderItems.Where(p => p.ParentItemId == dish.Id).ToList();
                foreach (var cohereChildItem in cohereChildItems)
                {
                    DeleteDishWithoutSaveRecord(cohereChildItem, orderItems);
                }
            }
        }

        /// <summary>
        /// Treats the list as one package: the first Main item sets the quantity of every Child
        /// item in the list. With main ItemNum 2 and a child MultipleNum of 3, the child becomes 6,
        /// and then its own feed, cook and box items are rescaled. If there is no Main item,
        /// nothing changes.
        /// </summary>
        public static void ChangeOrderPackageItemsNum(List<OrderItemData> items)
        {
            var mainItem = items.FirstOrDefault(p => p.PackageFlag == OrderDishPackageFlag.Main);
            if (mainItem == null)
            {
                return;
            }
            foreach (var item in items.Where(p => p.PackageFlag == OrderDishPackageFlag.Child))
            {
                item.ItemNum = mainItem.ItemNum * item.MultipleNum;
                RefreshDishChildItemNum(item);
            }
        }

        /// <summary>
        /// Rescales the dish's own sub-items, then each package child as main ItemNum ×
        /// MultipleNum, followed by that child's sub-items. A Main dish must have a non-null
        /// PackageChildItems.
        /// </summary>
        internal static void UpdateShopCartItem(OrderItemData dish)
        {
            RefreshDishChildItemNum(dish);
            if (dish.PackageFlag == OrderDishPackageFlag.Main)
            {
                foreach (var item in dish.PackageChildItems)
                {
                    item.ItemNum = dish.ItemNum * item.MultipleNum;
                    RefreshDishChildItemNum(item);
                }
            }
        }

        /// <summary>
        /// Each feed, cook and box child becomes parent ItemNum × MultipleNum, for example 3 × 2 =
        /// 6. Children with MultipleNum 0 keep their own quantity. Parents needing weight
        /// confirmation are skipped, so their children keep fixed quantities.
        /// </summary>
        internal static void RefreshDishChildItemNum(OrderItemData dish)
        {
            //加料
            if (dish.FeedItems != null && dish.FeedItems.Count > 0)
            {
                foreach (var item in dish.FeedItems)
                {
                    if (item.MultipleNum > decimal.Zero && dish.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
                    {
                        item.ItemNum = dish.ItemNum * item.MultipleNum;
                    }
                }
            }

            //做法
            if (dish.CookItems != null && dish.CookItems.Count > 0)
            {
                foreach (var item in dish.CookItems)
                {
                    if (item.MultipleNum > decimal.Zero && dish.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
                    {
                        item.ItemNum = dish.ItemNum * item.MultipleNum;
                    }
                }
            }

            //打包盒
            if (dish.BoxItems != null && dish.BoxItems.Count > 0)
            {
                foreach (var item in dish.BoxItems)
                {
                    if (item.MultipleNum > decimal.Zero && dish.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
                    {
                        item.ItemNum = dish.ItemNum * item.MultipleNum;
                    }
                }
            }
        }

        public static List<OrderItemData> GetItemAllSubItems(OrderItemData item, bool containCohereChild = false, bool containMultiChild = false)
        {
            // Returns the item first, followed by its descendants in depth-first order. A null
            // item gives an empty list.
            var totalItems = new List<OrderItemData>();
            GetItemAllSubItems(totalItems, item, containCohereChild, containMultiChild);
            return totalItems;
        }

        // 通过列表参数逐层递归，将该订单项及其所有子项加入参数列表
        public static void GetItemAllSubItems(List<OrderItemData> totalItems, OrderItemData item, bool containCohereChild = false, bool containMultiChild = false)
        {
            if (item == null)
            {
                return;
            }

            // The order is: the item, package children, optional cohere children, optional multi
            // children, boxes, feeds, cooks. The recursive calls do not pass the flags on, so
            // cohere and multi children are only collected from the top item. There is no cycle or
            // duplicate guard, so the structure must be a tree.
            totalItems.Add(item);
            if (item.PackageChildItems?.Count > 0)
            {
                foreach (var childItem in item.PackageChildItems)
                {
                    GetItemAllSubItems(totalItems, childItem);
                }
            }

            if (containCohereChild)
            {
                if (item.CohereChildItems?.Count > 0)
                {
                    foreach (var childItem in item.CohereChildItems)
                    {
                        GetItemAllSubItems(totalItems, childItem);
                    }
                }
            }
            if (containMultiChild)
            {
                if (item.MutilChildItems?.Count > 0)
                {
                    foreach (var childItem in item.MutilChildItems)
                    {
                        GetItemAllSubItems(totalItems, childItem);
                    }
                }
            }
            if (item.BoxItems?.Count > 0)
            {
                foreach (var childItem in item.BoxItems)
                {
                    GetItemAllSubItems(totalItems, childItem);
                }
            }
            if (item.FeedItems?.Count > 0)
            {
                foreach (var childItem in item.FeedItems)
                {
                    GetItemAllSubItems(totalItems, childItem);
                }
            }
            if (item.CookItems?.Count > 0)
            {
                foreach (var childItem in item.CookItems)
                {
                    GetItemAllSubItems(totalItems, childItem);
                }
            }
        }

        // 带缓存的子项查询，只有在缓存中没有查询结果才会调用GetItemAllSubItems，这样只要记录一份订单所有项目的结构，就能调用任意多次
        public static void GetItemAllSubItemsCached(Dictionary<long, List<OrderItemData>> cache,
            List<OrderItemData> totalItems,
            OrderItemData item,
            bool containCohereChild = false,
            bool containMultiChild = false)
        {
            // A null item touches neither the cache nor the list. Entries are keyed by item.Id,
            // and a cache hit appends the stored items again, so asking for the same subtree twice
            // gives duplicates in totalItems.
            if (item == null)
            {
                return;
            }

            // 如果已经缓存过该Item的子树，直接返回
            if (cache.TryGetValue(item.Id, out var cachedItems))
            {
                totalItems.AddRange(cachedItems);
                return;
            }

            // 没有缓存则构建该子树，缓存记录不区分containCohereChild和containMultiChild
            var tempItems = new List<OrderItemData>();
            GetItemAllSubItems(tempItems, item, containCohereChild, containMultiChild);

            cache[item.Id] = tempItems;
            totalItems.AddRange(tempItems);
        }

        internal void ChangeOrderItemPrice(long itemId, ChangePriceExtraVModel changePriceExtraVm)
        {
            // Zero and negative prices are rejected here.
            if (changePriceExtraVm.LastPrice <= decimal.Zero)
            {
                throw new BusinessLogicException("价格必需大于0");
            }

            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("当前菜品类型不允许改价");
            }

            if (item.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜不允许改价");
            }

            if (item.PackageFlag == OrderDishPackageFlag.Main)
            {
                // The floor for a package main is its origin price minus the package add-on. For
                // example, 50 − 8 = 42, so 40 throws and 45 is accepted. Both branches then store
                // the new price as ItemOriginPrice, set IsChangePrice and refresh the change-price
                // extra.
                var lastPrice = item.ItemOriginPrice - item.PackageAddPrice;

                if (changePriceExtraVm.LastPrice < lastPrice)
                {
                    throw new BusinessLogicException($"价格不能小于{lastPrice}");
                }

                item.IsChangePrice = 1;
                item.ItemOriginPrice = changePriceExtraVm.LastPrice;
                item.RefreshChangePriceExtra(changePriceExtraVm);
            }
            else
            {
                item.IsChangePrice = 1;
                item.ItemOriginPrice = changePriceExtraVm.LastPrice;
                item.RefreshChangePriceExtra(changePriceExtraVm);
            }
        }

        internal void SetDishPrice(long itemId, decimal lastPrice)
        {
            // Only negative prices are rejected here, so zero is accepted. This path does not set
            // IsChangePrice or the change-price extra.
            if (lastPrice < decimal.Zero)
            {
                throw new BusinessLogicException("价格必需大于0");
            }

            var item = OrderItems.Find(temp => temp.Id == itemId);
            if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("当前菜品类型不允许改价");
            }

            if (item.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜不允许改价");
            }

            if (item.PackageFlag == OrderDishPackageFlag.Main)
            {
                // This is the reverse of the floor in ChangeOrderItemPrice: a main dish stores the
                // given price plus its add-on, for example 42 + 8 = 50.
                item.ItemOriginPrice = lastPrice + item.PackageAddPrice;
            }
            else
            {
                item.ItemOriginPrice = lastPrice;
            }
        }

        /// <summary>
        /// 设置订单使用的会员卡
        /// </summary>
        internal void AnalysisCardToOrder(MemberEquitiesCardVModel card)
        {
            // A null card clears the equity card to 0 and an empty name.
            Order.EquitiesCardId = card?.EquitiesCardId ?? 0;
            Order.EquitiesCardName = card?.EquitiesName ?? string.Empty;
        }
        public void UseMemberCard(CardDetailVModel card, MemberLoginType usedFromType, bool hasCheckCardPwd = false)
        {
            // A null card clears every member and card field, including the equity card.
            // MemberFrom is still set to usedFromType, but HasCheckCardPwd is forced to false
            // whatever was passed.
            Order.MemberMobile = card?.Mobile ?? "";
            Order.MemberName = card?.MemberName ?? "";
            Order.CardExtra = card == null ? string.Empty : ConsumptionLogic.SerializeMemberCard(card);
            Order.CardId = card?.CardId ?? 0;
            Order.CardNo = card?.CardFaceNo ?? "";
            Order.CardTypeId = card?.CardTypeId ?? 0;
            Order.CardTypeName = card?.CardTypeName ?? "";
            Order.MemberId = card?.MemberId ?? 0;
            Order.LevelId = card?.LevelId ?? 0;
            Order.LevelName = card?.LevelName ?? string.Empty;
            if (card == null)
            {
                //如果会员卡为空的时候就把权益卡也置空
                Order.EquitiesCardId = 0;
                Order.EquitiesCardName = string.Empty;
            }
            var orderBusinessExtraVm = Order.BusinessExtraVm;
            orderBusinessExtraVm.MemberFrom = usedFromType;
            orderBusinessExtraVm.HasCheckCardPwd = hasCheckCardPwd;
            if (card == null)
            {
                orderBusinessExtraVm.HasCheckCardPwd = false;
            }
            Order.RefreshExtra(orderBusinessExtraVm);
        }

        /// <summary>
        /// Splits a gifted quantity off an item. Giving more than ItemNum throws. Giving exactly
        /// ItemNum returns the item itself with success false. Otherwise the rows built by
        /// DeepCloneAndSet are inserted right after the original, and the first of them is returned
        /// with the original's SortIndex and success true. If the original is not in OrderItems,
        /// FindIndex gives -1, so the insert goes to index 0.
        /// </summary>
        internal OrderItemData ResetItemNumGive(OrderItemData item, decimal giveNum, out bool success)
        {
            success = false;
            if (item.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜不能操作");
            }

            if (item.ItemNum < giveNum)
            {
                throw new BusinessLogicException("赠送数量错误，不能大于" + item.ItemNum.ToString("g0"));
            }

            if (item.ItemNum == giveNum)
            {
                return item;
            }
            var tempItems = DeepCloneAndSet(item, giveNum);

            var giveItem = tempItems.FirstOrDefault();
            OrderItems.InsertRange(OrderItems.FindIndex(temp => temp.Id == item.Id) + 1, tempItems);
            giveItem.SortIndex = item.SortIndex;
            success = true;
            return giveItem;
        }

        internal void ClearFreeTypeFromUniFlag(string groupUniFlag)
        {
            // For every item whose GroupUniFlag is equal by string comparison, FreeType is reset
            // on it and on its package, box, feed and cook descendants. Descendants that carry the
            // same flag themselves are reset again, with the same result.
            foreach (var item in OrderItems)
            {
                if (item.GroupUniFlag == groupUniFlag)
                {
                    var subItems = new List<OrderItemData>();
                    GetItemAllSubItems(subItems, item);
                    foreach (var subItem in subItems)
                    {
                        subItem.FreeType = FreeDishType.None;
                    }
                }
            }
        }
    }
}
