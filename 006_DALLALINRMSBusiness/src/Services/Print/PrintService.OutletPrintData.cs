/*
 * Builds the print jobs for an order's kitchen tickets from a list of ticket outlets.
 * GetOrderPrintDataList keeps only Normal-type order items and uses IsItemForTicketOut to pick
 * those each outlet prints. It then hands them to GetOrderPrintData, which reshapes them according
 * to the outlet's print config. The reshaping covers feed items, dish merging, package splitting
 * and cooking-method splitting. It ends with one ticket per item, one per item type group, or a
 * single ticket for the outlet, and the per-outlet results are appended in outlet order.
 */
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.Print;

public partial class PrintService : BaseService
{
    /// <summary>
    /// Decides whether one order item goes to one outlet, using DishMappingType: 1 matches by dish,
    /// 2 by item type, 3 by cooking method, and any other value matches nothing. In each mode, an
    /// item whose TicketOutId equals the outlet's id also matches, except in the platform override
    /// below.
    /// </summary>
    private static bool IsItemForTicketOut(OrderModel order, TicketOutVModel ticketOutVModel, OrderItemData orderItem, HashSet<long> dishIds, HashSet<long> typeIds, HashSet<long> cookingIds, HashSet<string> mtDishIds, HashSet<string> jdDishIds, HashSet<string> mtsgDishIds, HashSet<string> tbsgDishIds)
    {
        bool matched = false;
        if (ticketOutVModel.TicketOut.DishMappingType == 1)
        {
            matched = orderItem.TicketOutId == ticketOutVModel.TicketOut.TicketOutId || dishIds.Contains(orderItem.ItemId);
            // For the 美团, 京东, 美团闪购 and 淘宝闪购 order sources, the result above is replaced, not
            // combined. Only the ThirdDishId lookup in that platform's set counts, so a
            // TicketOutId or ItemId match is ignored there.
            if (order.Order.OrderSource == OrderSourceType.美团)
            {
                matched = mtDishIds.Contains(orderItem.BizExtraVm.ThirdDishId);
            }
            else if (order.Order.OrderSource == OrderSourceType.京东)
            {
                matched = jdDishIds.Contains(orderItem.BizExtraVm.ThirdDishId);
            }
            else if (order.Order.OrderSource == OrderSourceType.美团闪购)
            {
                matched = mtsgDishIds.Contains(orderItem.BizExtraVm.ThirdDishId);
            }
            else if (order.Order.OrderSource == OrderSourceType.淘宝闪购)
            {
                matched = tbsgDishIds.Contains(orderItem.BizExtraVm.ThirdDishId);
            }
        }
        else if (ticketOutVModel.TicketOut.DishMappingType == 2)
        {
            matched = orderItem.TicketOutId == ticketOutVModel.TicketOut.TicketOutId || typeIds.Contains(orderItem.ItemTypeId);
        }
        else if (ticketOutVModel.TicketOut.DishMappingType == 3)
        {
            // Items whose CookItems is null, or where no cook item's CookingId is in cookingIds,
            // match only through TicketOutId.
            matched = orderItem.TicketOutId == ticketOutVModel.TicketOut.TicketOutId || orderItem.CookItems?.Exists(cookItem => cookingIds.Contains(cookItem.CookingId)) == true;
        }
        return matched;
    }

    /// <summary>
    /// 获取打印数据（根据必要属性重新排序数据）
    /// </summary>
    public static async ValueTask<List<PrintOrderData>> GetOrderPrintDataList(OrderModel mainOrder,
        PrintTicketType ticketType, BmTicketStyleInfo ticketStyle,
        List<TicketOutVModel> ticketOutVModels,
        SqlSugarClient db = null)
    {
        List<PrintOrderData> result = new();

        // Outlets are processed in list order, and their PrintOrderData entries are appended in
        // that same order.
        for (int i = 0; i < ticketOutVModels.Count; i++)
        {
            var ticketOutVModel = ticketOutVModels[i];

            // Outlets with a PrintType other than 0 or 1 produce no print data at all.
            if (ticketOutVModel.TicketOut.PrintType == 0
                || ticketOutVModel.TicketOut.PrintType == 1
            )
            {

                var order_item_types = new List<int>()
                {
                    (int)OrderDishItemType.Normal,
                };

                var copy_order = mainOrder;

                List<OrderItemData> orderItems = new();

                foreach (var oi in copy_order.OrderItems)
                {
                    OrderItemData oi_ = oi;

                    // Only items whose ItemType is Normal are kept; every other item type is
                    // skipped before outlet matching.
                    if (!order_item_types.Contains((int)oi.ItemType))
                    {
                        continue;
                    }

                    orderItems.Add(oi_);
                }

                ticketOutVModel.PrintConfig ??= new TicketOutPrintConfig();
                ticketOutVModel.TicketOut ??= new BmTicketOut();

                // The converted config is written back onto ticketOutVModel, so the caller's model
                // holds the converted form afterwards. That same object is then passed on to
                // GetOrderPrintData.
                var printConfig
                    = ticketOutVModel.PrintConfig
                    = DALLALIN.RMS.BusinessLogicCommon.ConfigUtil.ConvertPrintConfig(ticketOutVModel.PrintConfig);

                // Each outlet is matched against the same filtered list using its own id sets, so
                // one item can appear on several outlets' tickets.
                var printOrderItems
                    = orderItems.Where(x => IsItemForTicketOut(mainOrder,
                        ticketOutVModel,
                        x,
                        ticketOutVModel.DishIds,
                        ticketOutVModel.TypeIds,
                        ticketOutVModel.OutCookingIds,
                        ticketOutVModel.OutMtDishIds,
                        ticketOutVModel.OutJdDishIds,
                        ticketOutVModel.OutMtsgDishIds,
                        ticketOutVModel.OutTbsgDishIds
                    )).ToList();

                var printOrderDatas = GetOrderPrintData(copy_order.Order, printOrderItems, ticketType, printConfig, ticketOutVModel);

                result.AddRange(printOrderDatas);
            }
        }

        return result;
    }

    /// <summary>
    /// Turns the items already matched to one outlet into PrintOrderData entries. FeedingPrintType
    /// settles feed items, MergeSameDish settles merging, and PrintType picks the layout: 1 gives
    /// one entry per item or cook item, 2 gives one per ItemTypeId, and anything else gives one
    /// entry holding all items. Each entry gets a fresh OrderModel with an empty fee list.
    /// </summary>
    public static List<PrintOrderData> GetOrderPrintData(
        OrderData order,
        List<OrderItemData> printOrderItems,
        PrintTicketType ticketType,
        TicketOutPrintConfig ticketConfig,
        TicketOutVModel ticketOutVModel)
    {
        var result = new List<PrintOrderData>();

        // A null or empty item list returns an empty result.
        if (printOrderItems?.Count > 0)
        {
            // Every later step reorders and mutates orderItems, the list returned by
            // DeepCloneByEmit, rather than printOrderItems.
            var orderItems
                = ObjectCopyUtil.DeepCloneByEmit(printOrderItems);

            var co = new OrderModel(order, new List<OrderFeeData>(), orderItems);

            // FeedingPrintType 1 pulls the feed items of top-level items and of their children
            // into one list. It empties every FeedItems list and appends the pulled items at the
            // end as separate Normal lines marked Gift.
            if (ticketConfig.FeedingPrintType == 1)
            {
                var feedItems = orderItems.SelectMany(x => x.FeedItems).ToList();
                var feedChildItems = orderItems.SelectMany(x => x.ChildItems ?? new List<OrderItemData>()).SelectMany(y => y.FeedItems).ToList();
                feedItems.AddRange(feedChildItems);

                foreach (var oi in orderItems)
                {
                    oi.FeedItems = new List<OrderItemData>();
                    oi.ChildItems ??= new List<OrderItemData>();
                    foreach (var ci in oi.ChildItems)
                    {
                        ci.FeedItems = new List<OrderItemData>();
                    }
                    oi.ChildItems.AddRange();
                }

                foreach (var ci in feedItems)
                {
                    ci.ItemType = OrderDishItemType.Normal;
                    ci.DishProperty = OrderDishProperty.Gift;
                }
                orderItems.AddRange(feedItems);
            }
            else if (ticketConfig.FeedingPrintType == 2)
            {
                // FeedingPrintType 2 drops feed items entirely by emptying FeedItems on each item
                // and its children. Any other value leaves them attached.
                foreach (var oi in orderItems)
                {
                    oi.FeedItems = new List<OrderItemData>();
                    oi.ChildItems ??= new List<OrderItemData>();
                    foreach (var ci in oi.ChildItems)
                    {
                        ci.FeedItems = new List<OrderItemData>();
                    }
                }
            }

            // items 处理方式
            // 是否合并主菜
            //是合并菜品
            if (ticketConfig.MergeSameDish == 1)
            {
                // The flag passed along is true only when MergePackageSameSubDish is 1.
                MergeSameDish(orderItems, ticketConfig.MergePackageSameSubDish == 1);
            }
            else
            {
                SeparateDish(orderItems, true);
            }


            // 是否打印套餐 和 套餐子项打印格式
            if (ticketConfig.PrintType == 1) //不合并打印
            {
                // 打印套餐下菜品是合并打印还是拆分打印
                if (ticketConfig.PackageSubDishPrintType == 1) //不合并打印
                {
                    // Each package or multi item with children is replaced in place by one clone
                    // per child, and each clone holds only that child. An item with no children
                    // stays as it is.
                    for (int i = 0; i < orderItems.Count; i++)
                    {
                        var orderItem = orderItems[i];

                        if (orderItem.PackageFlag == OrderDishPackageFlag.IsPackage
                            || orderItem.MultiFlag == OrderDishMultiFlag.IsMulti
                        )
                        {
                            var packageItems = orderItem.ChildItems ?? new List<OrderItemData>();
                            if (packageItems?.Count > 0)
                            {
                                // Every clone is inserted at index i, so they end up in reverse
                                // child order. For example, an item at index 2 with children A, B,
                                // C is removed, and C, B, A then fill indexes 2 to 4.
                                orderItems.RemoveAt(i);
                                foreach (var packageItem in packageItems)
                                {
                                    var orderItem_ =
                                        ObjectCopyUtil.DeepCloneByEmit<OrderItemData>(orderItem);
                                    orderItem_.ChildItems = new List<OrderItemData>();
                                    orderItem_.ChildItems.Add(packageItem);
                                    orderItems.Insert(i, orderItem_);
                                }

                                // This moves i to the last inserted clone, so the loop's i++
                                // resumes after the clones; in the example, i becomes 4 and then
                                // 5.
                                i += packageItems.Count - 1;
                            }
                        }
                    }
                }

                // 打印菜品制法
                foreach (var orderItem in orderItems)
                {
                    //套餐下单个制法打印
                    if (ticketConfig.PracticePrintType == 1)
                    {
                        // With per-method printing and split package children, each child gets its
                        // own tickets. The `continue` below then stops the whole item from also
                        // getting a plain ticket.
                        if (orderItem.PackageChildItems?.Count > 0
                            && ticketConfig.PackageSubDishPrintType == 1
                        )
                        {
                            foreach (var subOrderItem in orderItem.ChildItems)
                            {
                                subOrderItem.CookItems ??= new List<OrderItemData>();
                                var cookItems = subOrderItem.CookItems.ToList();
                                // A child without cooking methods still yields one ticket, holding
                                // a clone of the entire parent item.
                                if (cookItems.Count == 0)
                                {
                                    var orderItem_ =
                                        ObjectCopyUtil.DeepCloneByEmit<OrderItemData>(orderItem);

                                    result.Add(new PrintOrderData()
                                    {
                                        OrderModel = new OrderModel(order, new List<OrderFeeData>(), new List<OrderItemData>() { orderItem_ }),
                                        PrintConfig = ticketConfig,
                                        TicketOutVModel = ticketOutVModel,
                                        OrderItems = new List<OrderItemData>() { orderItem_ },
                                        TicketType = ticketType,
                                    });

                                    continue;
                                }

                                foreach (var cookItem in cookItems)
                                {
                                    // The child is given only this one cook item before the parent
                                    // is cloned, so each ticket's clone carries that single
                                    // method. After the loop, the child keeps only the last cook
                                    // item.
                                    subOrderItem.CookItems = new List<OrderItemData>() { cookItem };

                                    var orderItem_ = ObjectCopyUtil.DeepCloneByEmit<OrderItemData>(orderItem);

                                    result.Add(new PrintOrderData()
                                    {
                                        OrderModel = new OrderModel(order, new List<OrderFeeData>(), new List<OrderItemData>() { orderItem_ }),
                                        PrintConfig = ticketConfig,
                                        TicketOutVModel = ticketOutVModel,
                                        OrderItems = new List<OrderItemData>() { orderItem_ },
                                        TicketType = ticketType,
                                    });
                                }
                            }

                            continue;
                        }
                    }

                    //非团单
                    if (ticketConfig.PracticePrintType == 1
                        && orderItem.MultiFlag == OrderDishMultiFlag.NotMulti
                        && orderItem.CohereFlag == OrderDishCohereFlag.NotCohere
                    )
                    {
                        // A plain item with N cooking methods yields N tickets, each holding a
                        // clone with exactly one method. Multi and cohere items skip this and
                        // print as one ticket.
                        if (orderItem.CookItems?.Count > 0)
                        {
                            var cookItems = orderItem.CookItems.ToList();
                            // The original's cook list is cleared before cloning, so the clones
                            // start empty and only gain the one method assigned to them.
                            orderItem.CookItems = new List<OrderItemData>();
                            foreach (var cookItem in cookItems)
                            {
                                var orderItem_ =
                                    ObjectCopyUtil.DeepCloneByEmit<OrderItemData>(orderItem);
                                orderItem_.CookItems = new List<OrderItemData>() { cookItem };

                                result.Add(new PrintOrderData()
                                {
                                    OrderModel = new OrderModel(order, new List<OrderFeeData>(), new List<OrderItemData>() { orderItem_ }),
                                    PrintConfig = ticketConfig,
                                    TicketOutVModel = ticketOutVModel,
                                    OrderItems = new List<OrderItemData>() { orderItem_ },
                                    TicketType = ticketType,
                                });
                            }

                            continue;
                        }
                    }

                    // The fallback ticket holds the item itself rather than a clone.
                    result.Add(new PrintOrderData()
                    {
                        OrderModel = new OrderModel(order, new List<OrderFeeData>(), new List<OrderItemData>() { orderItem }),
                        PrintConfig = ticketConfig,
                        TicketOutVModel = ticketOutVModel,
                        OrderItems = new List<OrderItemData>() { orderItem },
                        TicketType = ticketType,
                    });
                }

                // The PrintType 1 layout returns here. The other layouts fall through to the final
                // return.
                return result;
            }
            else if (ticketConfig.PrintType == 2) //合并打印 
            {
                if (ticketConfig.PackageSubDishPrintType == 1)
                {
                    // In the merged layout, package children are split by ItemTypeId instead of
                    // one by one. This lets each part of a package join the ticket for its own
                    // item type.
                    for (int i = 0; i < orderItems.Count; i++)
                    {
                        var orderItem = orderItems[i];

                        var packageItems = new List<OrderItemData>();

                        if (orderItem.PackageFlag == OrderDishPackageFlag.IsPackage
                            || orderItem.MultiFlag == OrderDishMultiFlag.IsMulti)
                        {
                            packageItems = orderItem.ChildItems;
                        }

                        if (packageItems?.Count > 0)
                        {
                            // For example, children with ItemTypeId 10, 10 and 20 produce two
                            // clones: one retyped to 10 holding two children, and one retyped to
                            // 20 holding one child.
                            var packageItemDict
                                = packageItems
                                    .GroupBy(x => x.ItemTypeId)
                                    .ToDictionary(g => g.Key, g => g.ToList());
                            orderItems.RemoveAt(i);
                            foreach (var kv in packageItemDict)
                            {
                                var orderItem_ =
                                    ObjectCopyUtil.DeepCloneByEmit<OrderItemData>(orderItem);
                                orderItem_.ChildItems = new List<OrderItemData>();
                                orderItem_.ItemTypeId = kv.Key;
                                orderItem_.ChildItems.AddRange(kv.Value);
                                orderItems.Insert(i, orderItem_);
                            }

                            // As in the per-item split, this skips past the inserted clones. The
                            // clones sit at index i in reverse dictionary order.
                            i += packageItemDict.Count - 1;
                        }
                    }
                }

                // Items sharing an ItemTypeId share one ticket, so a retyped package clone is
                // grouped with ordinary items of that type. The ticket's OrderModel and OrderItems
                // share the same list.
                foreach (var kv in orderItems
                             .GroupBy(x => x.ItemTypeId)
                             .ToDictionary(
                                 g => g.Key,
                                 g => g.ToList()
                             )
                        )
                {
                    result.Add(new PrintOrderData()
                    {
                        OrderModel = new OrderModel(order, new List<OrderFeeData>(), kv.Value),

                        PrintConfig = ticketConfig,
                        TicketOutVModel = ticketOutVModel,

                        OrderItems
                            = kv.Value,

                        TicketType = ticketType,
                    });
                }
            }
            else //聚合打印
            {
                // Any other PrintType puts every processed item, including appended feed items, on
                // a single ticket.
                result.Add(new PrintOrderData()
                {
                    OrderModel = new OrderModel(order, new List<OrderFeeData>(), orderItems),

                    PrintConfig = ticketConfig,
                    TicketOutVModel = ticketOutVModel,

                    OrderItems
                        = orderItems,

                    TicketType = ticketType,
                });
            }
        }

        // This is also the empty result when no items were passed in.
        return result;
    }
}
