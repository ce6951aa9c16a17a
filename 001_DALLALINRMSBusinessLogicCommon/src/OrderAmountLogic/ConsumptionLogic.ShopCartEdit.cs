/*
 * Edits the shopping cart of a consumption across all of its orders. Most public methods find cart
 * lines by GroupUniFlag, change them through the OrderModel, and then call CalcConsumptionAmount
 * so totals match the new lines. Replacement methods share one pattern: keep the first matching
 * line, remove every line with that key through RemoveOrderShopCartItems, and clone the new items.
 * The clones are then stamped with the order's fields and the old SortIndex and appended.
 * AddToShopCart splits incoming items into groups of one main line plus its children and hands
 * each group to AddToOrderCarts. That method scales quantities for banquet tables, then either
 * merges into an existing cart line or inserts fresh copies into each target order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 点餐业务
    /// </summary>
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 购物车加包房盆底
        /// </summary>
        /// <param name="itemBoxMap"></param>
        public void AddShopCartPackingBox(Dictionary<string, OrderItemData> itemBoxMap)
        {
            // Each dictionary entry pairs a group flag with the item data to attach to every line
            // carrying that flag.
            foreach (var (key, dt) in itemBoxMap)
            {
                // The query is lazy, so Any and the foreach below each enumerate OrderItems again.
                var orderItems = OrderItems.Where(p => p.GroupUniFlag == key);
                if (orderItems.Any())
                {
                    foreach (var item in orderItems)
                    {
                        // Assumes every line's OrderId belongs to an order in Orders, because the
                        // result is used without a null check.
                        var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                        // DeepCloneByEmit is called once per matching line, so each line receives
                        // its own copy of dt.
                        var deepClone = dt.DeepCloneByEmit();
                        newItem.AdjustOrderTypeAddToCart(item.Id, deepClone);
                    }
                }
            }

            // Amounts are recalculated once, after every matching line has been changed.
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 更改套餐信息
        /// </summary>
        /// <param name="uniKey"></param>
        /// <param name="newCohereItems"></param>
        public void ChangeShopCartCohereDishInfo(string uniKey, List<OrderItemData> newCohereItems)
        {
            // Each order is handled on its own. When the key appears in several orders, each of
            // them gets its own clone of the new items.
            foreach (var order in Orders)
            {
                var preItem = order.OrderItems.FirstOrDefault(p => p.GroupUniFlag == uniKey);
                if (preItem == null) continue;
                // All lines sharing uniKey are removed from this order before the replacement
                // items are built. preItem is captured first so its SortIndex survives and the new
                // items take the old position.
                RemoveOrderShopCartItems(order, uniKey);

                // Cloning per order leaves the caller's list untouched and keeps orders from
                // sharing item instances.
                var cohereItems = newCohereItems.DeepCloneByEmit();
                // SetNewItemId runs on the clones, never on the caller's list.
                SetNewItemId(cohereItems);
                foreach (var c in cohereItems)
                {
                    // Stamping the order's identity and table fields makes the clones belong to
                    // this order and keeps them in the cart; null extras become empty strings.
                    c.IsShopCart = true;
                    c.OrderId = order.Order.Id;
                    c.ConsumptionId = order.Order.ConsumptionId;
                    c.TableName = order.Order.DisplayTableName;
                    c.TableId = order.Order.TableId;
                    c.IsOrderByGroupOrder = IsGroupOrder;
                    c.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                    c.ThirdDishExtra ??= string.Empty;
                    c.BusinessExtra ??= string.Empty;
                    c.OrderProperty = (int)order.Order.OrderProperty;
                    c.SortIndex = preItem.SortIndex;
                }
                // The new lines are appended at the end of the list; only their SortIndex places
                // them where the old set was.
                order.OrderItems.AddRange(cohereItems);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 更改自选信息
        /// </summary>
        /// <param name="uniKey"></param>
        /// <param name="newMultilItems"></param>
        public void ChangeShopCartMultilInfo(string uniKey, List<OrderItemData> newMultilItems)
        {
            // Same replace-in-place flow as the set-meal change, applied to optional-choice items.
            foreach (var order in Orders)
            {
                var preItem = order.OrderItems.FirstOrDefault(p => p.GroupUniFlag == uniKey);
                if (preItem == null) continue;
                RemoveOrderShopCartItems(order, uniKey);

                var multilItems = newMultilItems.DeepCloneByEmit();
                SetNewItemId(multilItems);
                foreach (var m in multilItems)
                {
                    m.IsShopCart = true;
                    m.OrderId = order.Order.Id;
                    m.ConsumptionId = order.Order.ConsumptionId;
                    m.TableName = order.Order.DisplayTableName;
                    m.TableId = order.Order.TableId;
                    m.IsOrderByGroupOrder = IsGroupOrder;
                    m.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                    m.ThirdDishExtra ??= string.Empty;
                    m.BusinessExtra ??= string.Empty;
                    m.OrderProperty = (int)order.Order.OrderProperty;
                    m.SortIndex = preItem.SortIndex;
                }
                order.OrderItems.AddRange(multilItems);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 更改套餐信息
        /// </summary>
        /// <param name="uniKey"></param>
        /// <param name="newPackageItems"></param>
        public void ChangeShopCartPackageInfo(string uniKey, List<OrderItemData> newPackageItems)
        {
            // Orders without the key are skipped; the clone-and-stamp work is delegated to
            // AddNewPackageChilds.
            foreach (var order in Orders)
            {
                var preItem = order.OrderItems.FirstOrDefault(p => p.GroupUniFlag == uniKey);
                if (preItem == null) continue;
                RemoveOrderShopCartItems(order, uniKey);

                AddNewPackageChilds(newPackageItems, order, preItem);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// Shared by the package change and ChangeShopCartItems. preItem supplies only the
        /// SortIndex that the new lines inherit.
        /// </summary>
        private void AddNewPackageChilds(List<OrderItemData> newPackageItems, OrderModel order, OrderItemData preItem)
        {
            var packageItems = newPackageItems.DeepCloneByEmit();
            SetNewItemId(packageItems);
            foreach (var m in packageItems)
            {
                m.IsShopCart = true;
                m.OrderId = order.Order.Id;
                m.ConsumptionId = order.Order.ConsumptionId;
                m.TableName = order.Order.DisplayTableName;
                m.TableId = order.Order.TableId;
                m.IsOrderByGroupOrder = IsGroupOrder;
                m.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                m.ThirdDishExtra ??= string.Empty;
                m.BusinessExtra ??= string.Empty;
                m.OrderProperty = (int)order.Order.OrderProperty;
                m.SortIndex = preItem.SortIndex;
            }

            order.OrderItems.AddRange(packageItems);
        }

        /// <summary>
        /// 更改购物车子项
        /// </summary>
        /// <param name="dishKeys">菜品key集合</param>
        /// <param name="editItems">修改后的item集合</param>
        public void ChangeShopCartItems(List<string> dishKeys, List<OrderItemData> editItems)
        {
            // firstItem is reset for each order, so every order uses the position of its own first
            // match.
            foreach (var order in Orders)
            {
                OrderItemData firstItem = null;
                foreach (var uniKey in dishKeys)
                {
                    // Keys are tried in dishKeys order. For example, with dishKeys [A, B], A at
                    // SortIndex 5 and B at SortIndex 3, both are removed and editItems get
                    // SortIndex 5.
                    var preItem = order.OrderItems.FirstOrDefault(p => p.GroupUniFlag == uniKey);
                    if (preItem != null)
                    {
                        RemoveOrderShopCartItems(order, uniKey);
                        // All matched keys are replaced by the full editItems list, added once
                        // at the position of the first match.
                        firstItem ??= preItem;
                    }
                }
                // When no key matched in this order, nothing is added to it.
                if (firstItem != null)
                    AddNewPackageChilds(editItems, order, firstItem);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 购物车单品更改配餐细则
        /// </summary>
        /// <param name="groupUniFlag">groupUniFalg</param>
        /// <param name="remark">单品备注</param>
        /// <param name="itemRequests">配料集合</param>
        public void ChangeShopCartChildItemInfo(string groupUniFlag, string remark, List<OrderItemData> itemRequests)
        {
            // Only the first line matching groupUniFlag in each order serves as the main item.
            foreach (var order in Orders)
            {
                var mainItem = order.OrderItems.FirstOrDefault(p => p.GroupUniFlag == groupUniFlag);
                if (mainItem == null) continue;
                // Only feeding and cooking sub-items are replaced. Other descendants of the main
                // item are kept.
                var currentChilds = OrderModel.GetItemAllSubItems(mainItem).Where(p => p.ItemType is OrderDishItemType.Feeding or OrderDishItemType.Cooking);
                // Removal is by Id, so each selected option line goes regardless of its own group
                // flag.
                order.OrderItems.RemoveAll(p => currentChilds.Any(c => c.Id == p.Id));

                var allItemRequests = itemRequests.DeepCloneByEmit();
                SetNewItemId(allItemRequests);
                foreach (var m in allItemRequests)
                {
                    m.IsShopCart = true;
                    m.OrderId = order.Order.Id;
                    m.ConsumptionId = order.Order.ConsumptionId;
                    m.TableName = order.Order.DisplayTableName;
                    m.TableId = order.Order.TableId;
                    m.IsOrderByGroupOrder = IsGroupOrder;
                    m.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                    m.ThirdDishExtra ??= string.Empty;
                    m.BusinessExtra ??= string.Empty;
                    m.OrderProperty = (int)order.Order.OrderProperty;
                    m.SortIndex = mainItem.SortIndex;
                    // ParentItemId ties each new option line to the main item, which is how it is
                    // found later as a sub-item.
                    m.ParentItemId = mainItem.Id;
                }

                // The remark is overwritten unconditionally, including with null or empty text.
                mainItem.Remark = remark;
                order.OrderItems.AddRange(allItemRequests);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 清空购物车
        /// </summary>
        public void ClearShopCart()
        {
            foreach (var order in Orders)
            {
                // Each order removes its own lines through DeleteAllNotSubmitItem.
                order.DeleteAllNotSubmitItem();
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 删除包房盆底
        /// </summary>
        /// <param name="groupUniFlag">菜品分组标识</param>
        public void RemoveShopCartPackingBox(string groupUniFlag)
        {
            var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    // Each matching line is reset through its owning order; a line whose OrderId
                    // is in no order would throw here.
                    Orders.FirstOrDefault(p => p.Order.Id == item.OrderId).ReSetTakeOut(item.Id);
                }
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 清空包房盆底
        /// 购物车专用
        /// </summary>
        public void RemoveAllShopCartPackingBox()
        {
            // Only MainOrder is reset; other orders in Orders are not touched by this call.
            MainOrder.ReSetAllTakeOut();
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 删除购物车下菜品子项
        /// </summary>
        /// <param name="groupUniFlag"></param>
        public void RemoveShopCartItem(string groupUniFlag)
        {
            // Every line with the flag is removed through its owning order, so a dish split across
            // orders disappears from all of them.
            var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                    newItem.RemoveShopCartItem(item.Id);
                }
            }

            CalcConsumptionAmount();
        }

        /// <summary>
        /// 删除一个订单中同一groupUniFlag的购物车菜品
        /// </summary>
        private static void RemoveOrderShopCartItems(OrderModel order, string groupUniFlag)
        {
            // The ToList snapshot keeps the loop independent of whatever RemoveShopCartItem
            // removes from order.OrderItems; iterating a List while it changes would throw.
            foreach (var item in order.OrderItems.Where(p => p.GroupUniFlag == groupUniFlag).ToList())
                order.RemoveShopCartItem(item.Id);
        }

        /// <summary>
        /// 删除购物车菜品子项
        /// </summary>
        /// <param name="groupUniFlags">groupUniFlag集合</param>
        public void RemoveShopCartItem(List<string> groupUniFlags)
        {
            // Flags are processed one after another and amounts are recalculated once, at the end.
            foreach (var groupUniFlag in groupUniFlags)
            {
                var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
                if (items.Any())
                {
                    foreach (var item in items)
                    {
                        var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                        newItem.RemoveShopCartItem(item.Id);
                    }
                }
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 改变购物车数量
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="num"></param>
        public void ChangeShopCartItemNum(string groupUniFlag, decimal num)
        {
            // num goes unchanged to AddDishNumber for every line with the flag.
            var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                    newItem.AddDishNumber(item.Id, num);
                }
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 更改购物车称重菜品数量
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="itemNum">称重菜数量，会按单位转化logic集合</param>
        /// <param name="orderUnitNum">称重菜数量</param>
        public void ChangeSharCartWeight(string groupUniFlag, decimal itemNum, decimal orderUnitNum)
        {
            // itemNum and orderUnitNum are passed together, and the final true marks the change as
            // a cart edit.
            var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                    newItem.SetDishNumber(item.Id, itemNum, orderUnitNum, true);
                }
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 确定称重菜数量
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="itemNum"></param>
        /// <param name="orderUnitNum"></param>
        public void ConfirmItemWeight(string groupUniFlag, decimal itemNum, decimal orderUnitNum)
        {
            // Unlike the cart weight change, the last argument comes from each line's IsShopCart,
            // so submitted lines can be confirmed too.
            var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var newItem = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                    newItem.SetDishNumber(item.Id, itemNum, orderUnitNum, item.IsShopCart);
                }
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 添加到购物车
        /// </summary>
        /// <param name="items">菜品集合</param>
        /// <param name="sameItemNumAddUp">数量叠加</param>
        /// <param name="autoBanquentNum">数量自动乘以桌台围数</param>
        /// <param name="orderedIds">已下单订单IDs</param>
        /// <returns></returns>
        public List<OrderItemData> AddToShopCart(List<OrderItemData> items,
            bool sameItemNumAddUp = false, bool autoBanquentNum = false,
            List<long> orderedIds = null)
        {
            // originItems is read once, before any group is added.
            var allItems = new List<OrderItemData>();
            var originItems = OrderItems;
            foreach (var item in items)
            {
                // Children, non-dish lines and items whose GroupUniFlag already exists in the
                // consumption are skipped; children are added only through their main line.
                if (item.PackageFlag == OrderDishPackageFlag.Child || item.MultiFlag == OrderDishMultiFlag.Child ||
                    item.CohereFlag == OrderDishCohereFlag.Child || item.ItemType != OrderDishItemType.Dish || originItems.Any(p => p.GroupUniFlag == item.GroupUniFlag))
                    continue;
                // The main line comes first in each group; AddToOrderCarts relies on this when
                // scaling banquet quantities.
                var manyItems = new List<OrderItemData> { item };
                // Direct sub-items, which are side options, follow the main item. For package,
                // optional-choice and set-meal mains the loop below adds each child together
                // with that child's own sub-items.
                if (item.PackageFlag == OrderDishPackageFlag.Main || item.MultiFlag == OrderDishMultiFlag.Main || item.CohereFlag == OrderDishCohereFlag.Main)
                {
                    // 子项有配餐项则添加
                    foreach (var subItem in items.Where(p => p.ParentItemId == item.Id))
                    {
                        // Only two levels are collected: each child and that child's direct
                        // sub-items.
                        manyItems.Add(subItem);
                        manyItems.AddRange(items.Where(p => p.ParentItemId == subItem.Id));
                    }
                }
                else
                {
                    // A plain dish brings only its direct sub-items.
                    manyItems.AddRange(items.Where(p => p.ParentItemId == item.Id)); // 配餐项
                }
                // Each group is added separately, so it gets its own merge decision and its own
                // run of SortIndex values.
                var tempItems = AddToOrderCarts(manyItems, sameItemNumAddUp, autoBanquentNum, orderedIds);

                allItems.AddRange(tempItems);
            }
            return allItems;
        }

        /// <summary>
        /// 添加到购物车
        /// </summary>
        /// <param name="items">菜品集合</param>
        /// <param name="sameItemNumAddUp">数量叠加</param>
        /// <param name="autoBanquentNum">数量自动乘以桌台围数</param>
        /// <param name="orderedIds">已点菜的订单ID</param>
        /// <returns></returns>
        private List<OrderItemData> AddToOrderCarts(List<OrderItemData> items, 
            bool sameItemNumAddUp = false, bool autoBanquentNum = false, 
            List<long> orderedIds = null)
        {
            // Working on a clone keeps the caller's items unchanged by scaling and stamping.
            var tempItems = items.DeepCloneByEmit();
            var addItems = new List<OrderItemData>();

            // 团单处理
            var isAdd = true;
            if (!IsGroupOrder)
            {
                // Scaling applies only to non-group orders with IsBanquet set to 1, more than one
                // banquet table, and autoBanquentNum on. For example, main ItemNum 2 with 3 tables
                // becomes 6.
                if (MainOrder.Order.IsBanquet == 1 && MainOrder.Order.TableBanquetNum > 1 && autoBanquentNum)
                {
                    var mainItem = tempItems.FirstOrDefault();
                    mainItem.ItemNum *= MainOrder.Order.TableBanquetNum;
                    if (tempItems.Count > 1)
                    {
                        for (var i = 1; i < tempItems.Count; i++)
                        {
                            // Each following line takes the scaled main quantity times its
                            // MultipleNum and drops its own ItemNum. For example, main 6 with
                            // MultipleNum 2 gives 12.
                            tempItems[i].ItemNum = mainItem.ItemNum * tempItems[i].MultipleNum;
                        }
                    }
                }
            }

            // An explicit non-empty orderedIds wins; otherwise the group's GroupOrderedIds is
            // used.
            var orders = orderedIds is { Count: > 0 } ? orderedIds : GroupOrderedIds;
            foreach (var orderId in orders)
            {
                var order = Orders.FirstOrDefault(p => p.Order.Id == orderId);
                // The same tempItems list is stamped again for every target order.
                SetNewItemId(tempItems);

                // 允许叠加
                if (sameItemNumAddUp && tempItems.Count == 1)
                {
                    var item = tempItems.First();
                    if (item.IsTemp == 0 && item.PackageFlag == OrderDishPackageFlag.None && item.MultiFlag == OrderDishMultiFlag.None && item.CohereFlag == OrderDishCohereFlag.None && item.BuffetFlag == OrderDishBuffetFlag.None && !item.DishConfig.IsCurrentPrice && item.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
                    {
                        var shopItems = order.OrderItems.Where(p => p.IsShopCart);
                        var mergeBool = false;
                        foreach (var shopItem in shopItems)
                        {
                            if (CanMergeItem(shopItem, item, true))
                            {
                                // The existing cart line absorbs the quantity and its origin
                                // amount is rebuilt. For example, 2 at 10 plus 1 becomes 3 and 30.
                                shopItem.ItemNum += item.ItemNum;
                                shopItem.ItemOriginAmount = shopItem.ItemNum * shopItem.ItemOriginPrice;
                                mergeBool = true;
                                // A merged line is returned as the existing cart line, not as the
                                // incoming item.
                                addItems.Add(shopItem);
                                break;
                            }
                        }

                        isAdd = !mergeBool;
                    }
                }

                if (isAdd)
                {
                    // 新增
                    var sortIndex = order.OrderItems.Count > 0 ? order.OrderItems.Max(d => d.SortIndex) + 1 : 0;
                    foreach (var newItem in tempItems)
                    {
                        var uid = Guid.NewGuid();
                        // The "N" format gives 32 hex digits with no hyphens.
                        newItem.UId = uid.ToString("N");
                        // 新增的需要设置属性
                        newItem.IsShopCart = true;
                        newItem.OrderId = order.Order.Id;
                        newItem.ConsumptionId = order.Order.ConsumptionId;
                        newItem.TableName = order.Order.DisplayTableName;
                        newItem.TableId = order.Order.TableId;
                        newItem.IsOrderByGroupOrder = IsGroupOrder;
                        newItem.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                        newItem.ThirdDishExtra ??= string.Empty;
                        newItem.BusinessExtra ??= string.Empty;
                        newItem.OrderProperty = (int)order.Order.OrderProperty;
                        newItem.SortIndex = sortIndex++;
                    }

                    // The order receives a separate clone, so stamping tempItems for the next
                    // order does not alter lines already inserted. The new lines go first in the
                    // list but carry the highest SortIndex.
                    order.OrderItems.InsertRange(0, tempItems.DeepCloneByEmit());
                    addItems.AddRange(tempItems);
                }
            }
            CalcConsumptionAmount();
            return addItems;
        }


        /// <summary>
        /// 设置备注
        /// </summary>
        /// <param name="groupUniFlags">groupUniFlag</param>
        /// <param name="remarks">备注</param>
        public void SetItemRemarks(List<string> groupUniFlags, List<string> remarks)
        {
            // The whole remarks list goes to every matching line. No recalculation follows,
            // because remarks do not change amounts here.
            foreach (var groupUniFlag in groupUniFlags)
            {
                var items = OrderItems.Where(p => p.GroupUniFlag == groupUniFlag);
                if (items.Any())
                {
                    foreach (var item in items)
                    {
                        var order = Orders.FirstOrDefault(f => f.Order.Id == item.OrderId);
                        order.RemarkDishItem(item.Id, remarks);
                    }
                }
            }
        }

        /// <summary>
        /// 是否有必选配餐未选
        /// </summary>
        /// <returns></returns>
        public static bool NeedMustSelectRequest(OrderItemData item)
        {
            // Only cart dish lines that are not package mains and that carry at least one
            // required-option rule are checked.
            if (!item.IsShopCart) return false;
            if (item.ItemType != OrderDishItemType.Dish) return false;
            if (item.PackageFlag == OrderDishPackageFlag.Main) return false;
            if (item.MustRequestExtraVm?.MustRequestTypes == null || item.MustRequestExtraVm.MustRequestTypes.Count == 0) return false;

            foreach (var type in item.MustRequestExtraVm.MustRequestTypes)
            {
                if (type.Type == RomRequestType.FeedingRequest)
                {
                    // Feeding rules sum ItemNum over matching feed lines. For example, MinNum 2 is
                    // met by two lines of 1 each or by one line of 2; a missing list counts as 0.
                    var num = item.FeedItems?.Where(p => p.RequestTypeId == type.TypeId)?.Sum(p => p.ItemNum) ?? 0;
                    if (num < type.MinNum)
                    {
                        return true;
                    }
                }
                else if (type.Type == RomRequestType.CommonRequest)
                {
                    // Plain request rules count matching cook lines, not their quantities. A
                    // missing list counts as 0, so any MinNum above 0 fails.
                    var num = item.CookItems?.Where(p => p.RequestTypeId == type.TypeId)?.Count() ?? 0;
                    if (num < type.MinNum)
                    {
                        return true;
                    }
                }
            }
            // Returns false only when every rule reaches its minimum.
            return false;
        }

        /// <summary>
        /// Lists the cart lines that still fail at least one required-option rule, using
        /// NeedMustSelectRequest as the filter.
        /// </summary>
        public List<OrderItemData> GetNeedMustSelectRequest()
        {
            return GetShopCartItems().Where(NeedMustSelectRequest).ToList();
        }

        /// <summary>
        /// 取消赠送
        /// </summary>
        /// <param name="groupUniFlag"></param>
        public void CancelPresent(string groupUniFlag)
        {
            // Like the other price actions below, it delegates the change and then recalculates
            // amounts.
            ItemManualValue(groupUniFlag);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 菜品赠送
        /// </summary>
        /// <param name="param"></param>
        public void OrderItemPresent(ManualPresentParamVModel param)
        {
            ExecManualPresent(param);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 单品手工折扣
        /// </summary>
        /// <param name="param"></param>
        public void SetItemManualDiscount(ManualItemDiscountParamVModel param)
        {
            SingleHandaleDiscount(param);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 取消单品手工折扣
        /// </summary>
        /// <param name="groupUniFlag"></param>
        public void CancelManualItemDiscount(string groupUniFlag)
        {
            ItemDiscountValueCancel(groupUniFlag);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 取消手工减免
        /// </summary>
        /// <param name="groupUniFlag"></param>
        public void CancelManualItemReduce(string groupUniFlag)
        {
            ItemReduceValue(groupUniFlag);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 使用权益卡
        /// </summary>
        /// <param name="equitiesCard"></param>
        public void UseEquitiesCard(MemberEquitiesCardVModel equitiesCard)
        {
            // A null card clears the id to 0 and the name to empty, and null is still passed on to
            // AnalysisCardToOrder; no recalculation follows here.
            Consumption.EquitiesCardId = equitiesCard?.EquitiesCardId ?? 0;
            Consumption.EquitiesCardName = equitiesCard?.EquitiesName ?? string.Empty;
            MainOrder.AnalysisCardToOrder(equitiesCard);
        }
    }
}
