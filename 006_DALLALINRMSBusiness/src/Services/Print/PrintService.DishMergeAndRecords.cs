/*
 * Prepares order dishes for printing and keeps printer and print-record data in the database.
 * MergeSameDish folds matching dishes into one line, using IsTheSameDish as the match rule.
 * SeparateDish splits confirmed-weight dishes with a whole-number count above one into single-unit
 * lines and spreads their feed items across them. SavePrintRecord renders a ticket from a cached
 * printer model or a template file, sends it to the printer, and inserts or updates the order's
 * print record; BatchSaveRecord runs it over the queued print jobs. The other methods read, save,
 * enable, soft-delete and link printers, or fill printData with positional arrays keyed by ticket
 * kind and printer id before passing the printer ids to PrintTaskService.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Print;
using SqlSugar;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services.Print
{
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 按列表合并菜品，并不删除
        /// </summary>
        public static List<OrderItemData> MergeSameDish(List<OrderItemData> orderItems, bool mergeSameChildItem)
        {
            // Holds top-level items already folded into an earlier item. The child pass below
            // keeps its own set for each parent, so the two passes never share marks.
            var mergedAway = new HashSet<OrderItemData>();
            // When enabled, each parent's children are merged first. This pass uses the same match
            // rule but has no flag check to keep multi, cohere and package items apart.
            if (mergeSameChildItem)
            {
                foreach (var item in orderItems)
                {
                    // A null child list is handled as empty, and the parent then gets an empty
                    // list assigned at the end of its pass.
                    var childs = item.ChildItems ?? new List<OrderItemData>();
                    // Created fresh for each parent, so children merge only with siblings under
                    // the same parent.
                    var mergedAwayChild = new HashSet<OrderItemData>();
                    var newChilds = new List<OrderItemData>();
                    for (int i = 0; i < childs.Count; i++)
                    {
                        var firstItem = childs[i];
                        if (mergedAwayChild.Contains(firstItem))
                        {
                            continue;
                        }
                        // Rebuilt on each kept child so it ends up holding the ids of every child
                        // folded into it, including its own id when it matches itself.
                        firstItem.PrintOrderDishIds = new List<long>();
                        // 向下找相同的菜品
                        var dishes = childs.Where(o => !mergedAwayChild.Contains(o) && IsTheSameDish(firstItem, o)).ToList();
                        // The match is tested again inside the loop because CookItems taken over
                        // from an earlier candidate make the kept child fail IsTheSameDish from
                        // then on. Such later candidates stay unmarked and become lines of their
                        // own.
                        foreach (var dish in dishes)
                        {
                            if (IsTheSameDish(firstItem, dish))
                            {
                                // The kept child already counts itself, so only the other children
                                // add their ItemNum.
                                if (dish != firstItem) firstItem.ItemNum += dish.ItemNum;
                                firstItem.PrintOrderDishIds.Add(dish.Id);
                                // Recomputed after every addition from the running total, so the
                                // amount is always count times unit price. For counts 2 and 3 at a
                                // price of 10, it goes 20 and then 50.
                                firstItem.ItemOriginAmount = firstItem.ItemNum * firstItem.ItemOriginPrice;
                                firstItem.FeedItems.AddRange(dish.FeedItems);
                                firstItem.CookItems.AddRange(dish.CookItems);
                                // Marked children, the kept child included, are left out of later
                                // searches and skipped when the loop reaches them.
                                mergedAwayChild.Add(dish);
                            }
                        }
                        // Every child not folded into another is kept, even one with feeds or
                        // cooks that could not match itself.
                        newChilds.Add(firstItem);
                    }
                    // Replaces the parent's list, so children folded away are dropped from it.
                    item.ChildItems = newChilds;
                }
            }

            // Collects the surviving top-level items in their original order.
            var newOrderItems = new List<OrderItemData>();
            for (int i = 0; i < orderItems.Count; i++)
            {
                var firstItem = orderItems[i];
                // Items already folded into an earlier line are dropped here.
                if (mergedAway.Contains(firstItem))
                {
                    continue;
                }
                // Every item that reaches this point leaves with a non-null ChildItems list.
                if(firstItem.ChildItems is null)
                {
                    firstItem.ChildItems = [];
                }
                // Reset so a kept item lists only the ids gathered in this call.
                firstItem.PrintOrderDishIds = new List<long>();
                // 向下找相同的菜品
                if (firstItem.MultiFlag != OrderDishMultiFlag.Normal
                || firstItem.CohereFlag != OrderDishCohereFlag.Normal
                || firstItem.PackageFlag != OrderDishPackageFlag.Normal)
                {
                    // Multi, cohere and package items are kept as they are and never start a
                    // search of their own, so their PrintOrderDishIds stays empty.
                    newOrderItems.Add(firstItem);
                    continue;
                }
                // The search starts from the first item itself, and IsTheSameDish lets an item
                // match itself. The first item's own count is not added again, so ItemNum ends
                // up holding the merged total.
                var dishes = orderItems.Where(o => !mergedAway.Contains(o) && IsTheSameDish(firstItem, o)).ToList();
                foreach (var dish in dishes)
                {
                    // Checked again for each candidate because cook items taken over from an
                    // earlier candidate make IsTheSameDish return false afterwards. With A, B and
                    // C alike and only B carrying cook items, A takes in B and then has cook items
                    // of its own. C is left for its own pass.
                    if (IsTheSameDish(firstItem, dish))
                    {
                        if (dish != firstItem) firstItem.ItemNum += dish.ItemNum;
                        firstItem.PrintOrderDishIds.Add(dish.Id);
                        firstItem.ItemOriginAmount = firstItem.ItemNum * firstItem.ItemOriginPrice;
                        firstItem.FeedItems.AddRange(dish.FeedItems);
                        firstItem.CookItems.AddRange(dish.CookItems);
                        // Worked through: A with 2 and B with 3 of a dish at price 10 give A a
                        // count of 5, an amount of 50 and the ids of A and B. B is left out of the
                        // result.
                        mergedAway.Add(dish);
                    }
                }
                newOrderItems.Add(firstItem);
            }
            // The caller's list is cleared and refilled, so the returned list is the same
            // instance, holding only the kept items.
            orderItems.Clear();
            orderItems.AddRange(newOrderItems);
            return orderItems;
        }

        /// <summary>
        /// Returns false whenever either side is a package or a package child, when x already has
        /// cook items, or when y has feed items. Otherwise both sides must agree on item, spec,
        /// names, units, order unit, return state and free type. Because only x's cooks and y's
        /// feeds are checked, an item with feeds or cooks cannot even match itself.
        /// </summary>
        private static bool IsTheSameDish(OrderItemData x, OrderItemData y)
        {
            if(x.CohereFlag == OrderDishCohereFlag.PackageChild
                || x.PackageFlag == OrderDishPackageFlag.Package
                || x.MultiFlag == OrderDishMultiFlag.PackageChild
                || y.CohereFlag == OrderDishCohereFlag.PackageChild
                || y.PackageFlag == OrderDishPackageFlag.Package
                || y.MultiFlag == OrderDishMultiFlag.PackageChild

                || x.CookItems?.Count>0
                || y.FeedItems?.Count>0
                )
            {
                return false;
            }

            // 菜品ID，规格ID，名称，规格名称，单位ID，是否是退菜相同就可以合并
            return x.ItemId == y.ItemId
                && x.SpecId == y.SpecId
                && x.ItemName == y.ItemName
                && x.SpecName == y.SpecName
                && x.UnitId == y.UnitId
                && x.UnitName == y.UnitName
                && x.OrderUnitId == y.OrderUnitId
                && x.OrderUnitName == y.OrderUnitName
                && x.IsReturn == y.IsReturn
                && x.FreeType == y.FreeType
                ;
        }
        /// <summary>
        /// Splits confirmed-weight dishes whose count is a whole number above one into that many
        /// single-unit lines. The copies are inserted directly after the original in the same list,
        /// and that same list is returned.
        /// </summary>
        public static List<OrderItemData> SeparateDish(List<OrderItemData> orderItems, bool separateChildItem)
        {
            // The child pass runs first and does not check the multi, cohere or package flags of
            // the children.
            if (separateChildItem)
            {
                foreach (OrderItemData item in orderItems)
                {
                    var childs = item.ChildItems ?? new List<OrderItemData>();
                    // A package parent is forced to a count of one, with its amount recomputed,
                    // whatever its count was.
                    if (item.PackageFlag == OrderDishPackageFlag.Package)
                    {
                        // 套餐菜品理论上已经登记，不会存在1.XXX这种情况
                        item.ItemNum = 1;
                        item.ItemOriginAmount = item.ItemNum * item.ItemOriginPrice;
                    }
                    for (int i = 0; i < childs.Count; i++)
                    {
                        var childItem = childs[i];
                        var itemNumInt = childItem.ItemNum;
                        // Only whole counts split: 3 becomes three lines, while 2.5 or 1 stay as
                        // they are. Any item whose weight is not confirmed also stays as it is.
                        if (itemNumInt > 1 && itemNumInt == (int)itemNumInt && childItem.ConfirmWeightStatus == OrderDishConfirmWeightType.Confirmed)
                        {
                            // 大于1的确认重量的自动拆分
                            childItem.ItemNum = 1;
                            // Set to one before copying, so every copy also starts with a count of
                            // one.
                            childItem.ItemOriginAmount = childItem.ItemNum * childItem.ItemOriginPrice;
                            var newItems = new List<OrderItemData>();
                            var copiedFeedItems = new List<OrderItemData>();// 先复制一份加料信息备用
                            if (childItem.FeedItems?.Count > 0)
                            {
                                // Deep-copied feeds are cut to the whole-number share of the dish
                                // count. A feed count of 3 on a dish count of 2 gives 1 for each
                                // copy.
                                copiedFeedItems = ObjectCopyUtil.DeepCloneByEmit(childItem.FeedItems);
                                foreach (var item2 in copiedFeedItems)
                                {
                                    var itemNum = item2.ItemNum;
                                    item2.ItemNum = (int)(itemNum / itemNumInt);
                                    item2.ItemOriginAmount = item2.ItemNum * item2.ItemOriginPrice;
                                }
                            }
                            // 当前原有的菜品数量,是拆分后商品数量的+余数
                            // 例如：菜品数量2斤的，所有加料的数量=1*2+1=3
                            foreach (OrderItemData feedItem in childItem.FeedItems)
                            {
                                var itemNum = feedItem.ItemNum;
                                // The original keeps the share plus the remainder. A feed of 3 on
                                // a dish of 2 gives 1 + 1 = 2, and with one copy holding 1, the
                                // total stays 3.
                                feedItem.ItemNum = (int)(itemNum / itemNumInt) + itemNum % itemNumInt;
                                feedItem.ItemOriginAmount = feedItem.ItemNum * feedItem.ItemOriginPrice;
                            }
                            // 经过上面的循环，该菜品的加料、泡菜信息，关系到当前菜品数量的只有一份，所以其余菜品应该把关系到的加料泡菜信息创建出来添加进去，
                            for (int j = 1; j < itemNumInt; j++)
                            {
                                // Each copy is taken from the original after its count was reduced
                                // to one.
                                var newItem = childItem.CopyFrom<OrderItemData, OrderItemData>();
                                // The copy's feed list is cleared and refilled from the
                                // deep-copied feeds whose AssocDishInfoId equals the copy's Id.
                                newItem.FeedItems.Clear();
                                newItem.FeedItems.AddRange(copiedFeedItems.Where(o => o.AssocDishInfoId == newItem.Id));
                                // Copies go in right after the original: for a count of 3 at index
                                // 4, they land at 5 and 6.
                                childs.Insert(i + j, newItem);
                                newItems.Add(newItem);
                            }
                            // Moves the index past the inserted copies, so the loop resumes with
                            // the next original child.
                            i += newItems.Count;
                        }
                    }
                }
            }

            // Top-level pass. Unlike the child pass, it skips multi, cohere and package items.
            for (int i = 0; i < orderItems.Count; i++)
            {
                var item = orderItems[i];
                if (item.MultiFlag != OrderDishMultiFlag.Normal
                    || item.CohereFlag != OrderDishCohereFlag.Normal
                    || item.PackageFlag != OrderDishPackageFlag.Normal)
                {
                    continue;
                }
                var itemNumInt = item.ItemNum;
                // Same rule as for children: only whole counts above one with confirmed weight are
                // split.
                if (itemNumInt > 1 && itemNumInt == (int)itemNumInt && item.ConfirmWeightStatus == OrderDishConfirmWeightType.Confirmed)
                {
                    // 大于1的确认重量的自动拆分
                    item.ItemNum = 1;
                    item.ItemOriginAmount = item.ItemNum * item.ItemOriginPrice;
                    var newItems = new List<OrderItemData>();
                    var copiedFeedItems = new List<OrderItemData>();// 先复制一份加料信息备用
                    if (item.FeedItems?.Count > 0)
                    {
                        // Copies for the new lines get their own feeds, each holding the
                        // whole-number share of the original feed count.
                        copiedFeedItems = ObjectCopyUtil.DeepCloneByEmit(item.FeedItems);
                        foreach (var item2 in copiedFeedItems)
                        {
                            var itemNum = item2.ItemNum;
                            item2.ItemNum = (int)(itemNum / itemNumInt);
                            item2.ItemOriginAmount = item2.ItemNum * item2.ItemOriginPrice;
                        }
                    }
                    // 当前原有的菜品数量,是拆分后商品数量的+余数
                    // 例如：菜品数量2斤的，所有加料的数量=1*2+1=3
                    foreach (OrderItemData feedItem in item.FeedItems)
                    {
                        var itemNum = feedItem.ItemNum;
                        // The original line keeps the share plus the remainder, so the feed total
                        // across all lines is unchanged.
                        feedItem.ItemNum = (int)(itemNum / itemNumInt) + itemNum % itemNumInt;
                        feedItem.ItemOriginAmount = feedItem.ItemNum * feedItem.ItemOriginPrice;
                    }
                    // 经过上面的循环，该菜品的加料、泡菜信息，关系到当前菜品数量的只有一份，所以其余菜品应该把关系到的加料泡菜信息创建出来添加进去，
                    for (int j = 1; j < itemNumInt; j++)
                    {
                        var newItem = item.CopyFrom<OrderItemData, OrderItemData>();
                        newItem.FeedItems.Clear();
                        newItem.FeedItems.AddRange(copiedFeedItems.Where(o => o.AssocDishInfoId == newItem.Id));
                        // Inserting grows orderItems, and the loop condition reads Count each
                        // time, so the copies are inside the range being walked.
                        orderItems.Insert(i + j, newItem);
                        newItems.Add(newItem);
                    }
                    // Skips the copies just inserted so the next original item is examined.
                    i += newItems.Count;
                }
            }
            // Returns the list it was given, now holding the inserted copies.
            return orderItems;
        }

        public partial class PrintOrderData
        {
            /// <summary>
            /// When true, SavePrintRecord files the record under the order's OldOrderId instead of
            /// its Id.
            /// </summary>
            public bool IsRepair { get; set; }
            /// <summary>
            /// 小票抬头
            /// </summary>
            public string Title { get; set; }
            /// <summary>
            /// Supplies the ticket out whose Id and RelatedTicketType key the print record.
            /// </summary>
            public TicketOutVModel TicketOutVModel { get; set; }
            public OrderModel OrderModel { get; set; }
            /// <summary>
            /// Dishes turned into JSON lines when no cached printer model exists.
            /// </summary>
            public List<OrderItemData> OrderItems { get; set; }
            public List<long> OrderDishIds { get; set; }

            /// <summary>
            /// Its IsPrintChildItem decides whether child dishes get their own JSON lines.
            /// </summary>
            public TicketOutPrintConfig PrintConfig { get; set; }
            public string PrintTicketStyle { get; set; }

            public string PrintModelData { get; set; }
            /// <summary>
            /// Its Id selects the cached model and keys the printer record; the name and port go to
            /// the print call.
            /// </summary>
            public PrinterViewModel PrinterInfo { get; set; }
        }

        public class PrintOrderDishData
        {
            public string DishName { get; set; }
            public decimal DishNum { get; set; }
        }

        private static Dictionary<long, int> _printerCountDic = new Dictionary<long, int>();

        /// <summary>
        /// If the order already has a record for this order id and ticket type, it only updates the
        /// record with this ticket out id and returns without printing. Otherwise it renders and
        /// sends the document, then inserts a record when the order has none for this printer. Both
        /// writes go through db.
        /// </summary>
        private async Task SavePrintRecord(PrintOrderData printOrderData, PrintStatusEnum printStatus = PrintStatusEnum.Pending, string errorMsg = "", SqlSugarClient db = null, int printCount = 0)
        {
            // Repair prints are filed under the previous order id.
            var printOrderId = printOrderData.IsRepair ? printOrderData.OrderModel.Order.OldOrderId : printOrderData.OrderModel.Order.Id;
            var printTicketOutId = printOrderData.TicketOutVModel.TicketOut.Id;
            // When a record matches here but none carries this ticket out id, nothing is written,
            // yet the method still returns before printing.
            if (printOrderData.OrderModel.Printeds.Where(o => o.OrderId == printOrderId && o.PrintTicket == printOrderData.TicketOutVModel.TicketOut.RelatedTicketType).Any())
            {
                var printed = printOrderData.OrderModel.Printeds.FirstOrDefault(o => o.TicketOutId == printTicketOutId);
                if (printed != null)
                {
                    // Adds this batch's count: two calls with 1 and 2 raise PrintNum by 3.
                    printed.PrintNum += printCount;
                    printed.LastPrintTime = DateTime.UtcNow;
                    printed.PrintStatus = printStatus;
                    printed.ErrorMsg = errorMsg;
                    // Only these four columns are written back.
                    await db.Updateable(printed).UpdateColumns(o => new
                    {
                        o.PrintNum,
                        o.LastPrintTime,
                        o.PrintStatus,
                        o.ErrorMsg
                    }).ExecuteCommandAsync();
                }
                return;
            } 
            // A cached printer model, stored as JSON for each printer id, is used as-is apart from
            // its Title.
            var modelData = DataCache.Instance.GetPrinterModelMap(printOrderData.PrinterInfo.Id);
            JsonTicketOutModel jsonTicketOutModel = string.IsNullOrEmpty(modelData) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<JsonTicketOutModel>(modelData);
            //虚拟数据
            if (jsonTicketOutModel == null)
            {
                // Without a cached model, the template file is read from a path relative to the
                // working directory and filled from the order below.
                string modelStr = System.IO.File.ReadAllText($"Template/print_model/ModelDrivenSimpleTest.json");
                jsonTicketOutModel = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonTicketOutModel>(modelStr);
                // Starts empty so only this job's dishes appear.
                jsonTicketOutModel.OrderItems = [];
                // Serialising the order and reading it back as JsonOrderModel copies the fields
                // whose names match between the two types.
                jsonTicketOutModel.Order = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonOrderModel>(Newtonsoft.Json.JsonConvert.SerializeObject(printOrderData.OrderModel.Order));
                jsonTicketOutModel.Payments = printOrderData.OrderModel.Payments.Select(o => new JsonPayment
                {
                    PayTypeId = o.GetPayTypeId(),
                    PayTypeName = o.GetPayTypeName(),
                    PaySerials = o.PaySerials,
                    PayAmount = o.PayAmount,
                    HandlerAmount = o.PayHandlerAmount,
                    OrderId = o.OrderId,
                    ID = o.Id,
                }).ToList();
                // Each dish contributes one line, followed by one line for each child when child
                // printing is on and children exist.
                foreach (var item in printOrderData.OrderItems)
                {
                    List<OrderItemData> children = [item];
                    if (printOrderData.PrintConfig.IsPrintChildItem && item.ChildItems != null)
                    {
                        children.AddRange(item.ChildItems);
                    }
                    foreach (OrderItemData dish in children)
                    {
                        var order = new JsonOrderDishModel();
                        order.ID = dish.Id;
                        order.OrderID = dish.OrderId;
                        order.OrderDishCookbookName = dish.OrderDishCookbookName;

                        List<JsonOrderDishFeed> feeds = new List<JsonOrderDishFeed>();
                        // Feeds and cooks become nested arrays on the line and keep their
                        // AssocDishInfoId.
                        foreach (var feed in dish.FeedItems)
                        {
                            JsonOrderDishFeed feedData = new JsonOrderDishFeed();
                            feedData.ID = feed.Id;
                            feedData.OrderID = feed.OrderId;
                            feedData.OrderDishFeedName = feed.OrderDishFeedName;
                            feedData.ItemNum = feed.ItemNum;
                            feedData.AssocDishInfoId = feed.AssocDishInfoId;
                            feeds.Add(feedData);
                        }
                        List<JsonOrderDishCook> cooks = new List<JsonOrderDishCook>();
                        foreach (var cook in dish.CookItems)
                        {
                            JsonOrderDishCook cookData = new JsonOrderDishCook();
                            cookData.ID = cook.Id;
                            cookData.OrderID = cook.OrderId;
                            cookData.OrderDishCookName = cook.OrderDishCookName;
                            cookData.ItemNum = cook.ItemNum;
                            cookData.AssocDishInfoId = cook.AssocDishInfoId;
                            cooks.Add(cookData);
                        }
                        order.Feeds = feeds;
                        order.Cooks = cooks;

                        var memberCards = DataCache.Instance.MemberCards;
                        // Member card code and outer id are filled only when the dish's
                        // MemberCardId is found in the cache.
                        var memberInfo = memberCards.FirstOrDefault(o => o.Id == dish.MemberCardId);
                        if (memberInfo != null)
                        {
                            order.MemberCardCode = memberInfo.CardCode;
                            order.MemberCardOuterId = memberInfo.OuterId;
                        }

                        order.BuySplitPriceStrategyId = dish.BuySlitStrategyId;
                        order.ConfirmWeightStatus = (int)dish.ConfirmWeightStatus;
                        order.ItemName = dish.ItemName;
                        order.ItemNum = dish.ItemNum;
                        order.ItemOriginAmount = dish.ItemOriginAmount;
                        order.ItemOriginPrice = dish.ItemOriginPrice;
                        order.ItemTaxAmount = dish.ItemTaxAmount;
                        order.ItemTaxRate = dish.ItemTaxRate;
                        order.ItemTaxRateType = (int)dish.ItemTaxRateType;
                        order.SpecName = dish.SpecName;
                        order.UnitName = dish.UnitName;
                        order.OrderUnitName = dish.OrderUnitName;
                        order.IsReturn = dish.IsReturn;
                        order.RevokeType = (int)dish.RevokeType;
                        order.CheckoutId = dish.CheckoutId;
                        order.TicketOutDishGroupName = dish.TicketOutDishGroupName;
                        order.FreeType = (int)dish.FreeType;
                        order.MultiFlag = (int)dish.MultiFlag;
                        order.CohereFlag = (int)dish.CohereFlag;
                        order.PackageFlag = (int)dish.PackageFlag;
                        order.DishIsSubmit = (int)dish.DishIsSubmit;
                        order.CookReqTime = dish.CookReqTime;
                        order.ReqTime = dish.ReqTime;
                        order.ReqEndTime = dish.ReqEndTime;
                        order.VipPrice = dish.VipPrice;
                        order.MemberPrice = dish.MemberPrice;
                        order.BuySlimPrice = dish.BuySlimPrice;
                        order.IsCharge = dish.IsCharge;

                        jsonTicketOutModel.OrderItems.Add(order);
                    }
                }
            }
            // The title is applied on both paths, cached model or template.
            jsonTicketOutModel.Title = printOrderData.Title;
            string docData = RmsDallalinService.GetDocumentByModelDriven(jsonTicketOutModel);
            string modelJson = Newtonsoft.Json.JsonConvert.SerializeObject(jsonTicketOutModel);
            // Printing happens before any record is written. The rendered document and model JSON
            // are then attached to the result.
            var ret = await RmsDallalinService.PrintDoc(docData, printOrderData.PrinterInfo.Id, printOrderData.PrinterInfo.PrinterName, printOrderData.PrinterInfo.Port);
            ret.PrintModel = modelJson;
            ret.PrintData = docData;
            // A print error is only logged; the record below is still inserted, carrying
            // ret.ErrorMsg.
            if (!string.IsNullOrEmpty(ret.ErrorMsg))
            {
                LogUtil.Error(ret.ErrorMsg);
            }
            // This check is by printer, not by ticket out. A second ticket out on a printer that
            // already has a record for the order adds no new record.
            if (printOrderData.OrderModel.Printeds.All(o => o.PrinterId != printOrderData.PrinterInfo.Id))
            {
                var printedInfo = new OrderPrintedInfo
                {
                    PrinterId = printOrderData.PrinterInfo.Id,
                    LocalPrintID = ret.LocalPrintID,
                    ConfigId = printOrderData.TicketOutVModel.TicketOut.RelatedTicketType,
                    OrderId = printOrderId,
                    OrderData = string.Empty, //不存文件内容
                    PrintNum = printCount,
                    PrintPid = ret.PrintPid,
                    PrintStatus = printStatus,
                    PrintTemplateID = printOrderData.TicketOutVModel.TicketOut.TicketTemplateId,
                    TicketOutId = printOrderData.TicketOutVModel.TicketOut.Id,
                    LastPrintTime = DateTime.UtcNow,
                    ErrorMsg = ret.ErrorMsg,
                    PrintModel = modelJson,
                    PrintData = docData,
                };
                // Added to the in-memory list as well, so later checks in the same run see it.
                printOrderData.OrderModel.Printeds.Add(printedInfo);
                await db.Insertable(printedInfo).ExecuteCommandAsync();
            }
        }

        /// <summary>
        /// 记录所有的打印记录
        /// </summary>
        public async Task BatchSaveRecord(SqlSugarClient db = null)
        {
            if (printOrderDatas.Count == 0)
            {
                return;
            }
            // Each queued entry is a job paired with its print count, and each is recorded as
            // successful with that count.
            foreach (var item in printOrderDatas)
            {
                var printOrderData = item.Value.Item1;
                int printCount = item.Value.Item2;
                await SavePrintRecord(printOrderData, PrintStatusEnum.Success, "", db, printCount);
            }
            // Cleared only after every save completes. If one throws, the queue keeps all its
            // entries.
            printOrderDatas.Clear();
        }

        /// <summary>
        /// Refreshes the printer and general caches first, then builds view models for enabled
        /// printers with their linked ticket outs, terminal and standby printer names.
        /// </summary>
        public static async Task<List<PrinterViewModel>> GetAllPrinterList()
        {
            CommonBusiness business = new CommonBusiness();
            business.GetDb();
            await business.Db.RefreshCachePrinter(); //打印机打印内容很关键，这里要主动刷新，不然界面不刷新
            await business.Db.RefreshData();
            // Only printers with EnableSts of 1 are listed.
            var printDatas = DataCache.Instance.PrinterInfos.Where(o => o.EnableSts == 1) ?? new List<BiPrinterInfo>();
            var list = printDatas.Select(o => new PrinterViewModel { PrinterInfo = o }).ToList();
            var printIds = list.Select(o => o.PrinterInfo.Id).ToList();
            var ticketOutMaps = DataCache.Instance.PrinterTicketOutMaps.Where(o => printIds.Contains(o.PrinterId));
            foreach (var item in list)
            {
                // Ticket-out ids come from this printer's entries in the printer-to-ticket-out
                // maps.
                item.TicketOutIdList = ticketOutMaps.Where(o => o.PrinterId == item.PrinterInfo.Id).Select(o => o.TicketOutId).ToList();
                if (item.TicketOutIdList.Count > 0)
                {
                    List<TicketOutVModel> ticketOutList = DataCache.Instance.TicketOutModels.Where(o => item.TicketOutIdList.Contains(o.TicketOut.Id)).Select(o => o).ToList();
                    // Names are joined with commas. The ticket type shown is that of the first
                    // linked ticket out.
                    item.TicketOutNameStr = string.Join(",", ticketOutList.Select(o => o.TicketOut.Name).ToList());
                    item.TicketOutVModels = ticketOutList;
                    if (ticketOutList?.Count > 0)
                    {
                        item.TicketTypeStr = ticketOutList[0].TicketOut.RelatedTicketTypeName;
                    }
                }
                item.TerminalName = DataCache.Instance.Terminals.FirstOrDefault(o => o.Id == item.PrinterInfo.TerminalId)?.TerminalName;
                // The standby name is looked up among enabled printers only, so a disabled or
                // missing standby shows "无".
                item.StandbyPrinterName = printDatas.FirstOrDefault(o => o.Id == item.PrinterInfo.StandbyPrinter)?.PrinterName ?? "无";
            }
            return list;
        }

        /// <summary>
        /// Builds the same list as GetAllPrinterList, but reads the caches without refreshing them
        /// first.
        /// </summary>
        public static List<PrinterViewModel> GetAllPrinterListFromCache()
        {
            CommonBusiness business = new CommonBusiness();
            business.GetDb();
            var printDatas = DataCache.Instance.PrinterInfos.Where(o => o.EnableSts == 1) ?? [];
            var list = printDatas.Select(o => new PrinterViewModel { PrinterInfo = o }).ToList();
            var printIds = list.Select(o => o.PrinterInfo.Id).ToList();
            var ticketOutMaps = DataCache.Instance.PrinterTicketOutMaps.Where(o => printIds.Contains(o.PrinterId));
            foreach (var item in list)
            {
                item.TicketOutIdList = ticketOutMaps.Where(o => o.PrinterId == item.PrinterInfo.Id).Select(o => o.TicketOutId).ToList();
                if (item.TicketOutIdList.Count > 0)
                {
                    List<TicketOutVModel> ticketOutList = DataCache.Instance.TicketOutModels.Where(o => item.TicketOutIdList.Contains(o.TicketOut.Id)).Select(o => o).ToList();
                    item.TicketOutNameStr = string.Join(",", ticketOutList.Select(o => o.TicketOut.Name).ToList());
                    item.TicketOutVModels = ticketOutList;
                    if (ticketOutList?.Count > 0)
                    {
                        item.TicketTypeStr = ticketOutList[0].TicketOut.RelatedTicketTypeName;
                    }
                }
                item.TerminalName = DataCache.Instance.Terminals.FirstOrDefault(o => o.Id == item.PrinterInfo.TerminalId)?.TerminalName;
                // The standby is looked up in the list just built, which holds the same enabled
                // printers.
                item.StandbyPrinterName = list.FirstOrDefault(o => o.PrinterInfo.Id == item.PrinterInfo.StandbyPrinter)?.PrinterName ?? "无";
            }
            return list;
        }

        /// <summary>
        /// For an existing printer, the result is the affected row count from ExecuteCommandAsync.
        /// For an insert, it is the new identity, so the value is an id only in the insert case.
        /// </summary>
        public static async Task<long> SavePrinter(BiPrinterInfo printerInfo)
        {
            // Uses the connection named "Slave1", disposed when the method ends.
            using var db = DbScoped.Sugar.GetConnection("Slave1");
            // An Id of zero or less, or an Id with no row, falls through to insert.
            if (printerInfo.Id > 0)
            {
                var old = db.Queryable<BiPrinterInfo>()
                    .Where(o => o.Id == printerInfo.Id)
                    .First();
                // Every column is overwritten from printerInfo except DataFlag and LastUpdated.
                if (old != null)
                {
                    // EnableSts is saved as submitted.
                    return await db.Updateable(printerInfo)
                        .IgnoreColumns(o => new
                        {
                            o.DataFlag,
                            o.LastUpdated
                        })
                        .ExecuteCommandAsync();
                }
            }
            // ExecuteReturnBigIdentityAsync returns the generated long id.
            return await db.Insertable(printerInfo).ExecuteReturnBigIdentityAsync();
        }

        /// <summary>
        /// Loads the printer and writes the new EnableSts back; an unknown id changes nothing.
        /// </summary>
        public static async Task EnbalePrinter(long id, int enable)
        {
            using var db = DbScoped.Sugar.GetConnection("Slave1");
            var old = db.Queryable<BiPrinterInfo>()
                    .Where(o => o.Id == id)
                    .First();
            if (old != null)
            {
                old.EnableSts = enable;
                await db.Updateable(old)
                    .IgnoreColumns(o => new
                    {
                        o.DataFlag,
                        o.LastUpdated
                    })
                    .ExecuteCommandAsync();
            }
        }

        /// <summary>
        /// Soft-deletes the printer and all its ticket-out links by setting DataFlag to -1 in one
        /// command; the rows stay in the tables.
        /// </summary>
        public static async Task DeletePrinter(long id)
        {
            using var db = DbScoped.Sugar.GetConnection("Slave1");
            await db.Ado.ExecuteCommandAsync("UPDATE bi_printer_info SET DataFlag=-1 WHERE Id=@id;UPDATE bi_printer_ticket_out_map SET DataFlag=-1 WHERE PrinterId=@id;", new { id });
        }

        /// <summary>
        /// Delegates to NoticePrintMsg.
        /// </summary>
        private void RaisePrintNotice()
        {
            NoticePrintMsg();
        }

        /// <summary>
        /// Syncs a printer's ticket-out links to the given list by TicketOutId. With old links 1
        /// and 2 and a new list of 2 and 3, link 1 is soft-deleted, 3 is inserted and 2 is left
        /// untouched.
        /// </summary>
        public static async Task RelatedTicketOut(long printerId, List<BiPrinterTicketOutMapInfo> ticketOutMaps)
        {
            using var db = DbScoped.Sugar.GetConnection("Slave1");
            // Throws before any link is changed when the printer does not exist.
            var printerInfo = (await db.Queryable<BiPrinterInfo>().FirstAsync(o => o.Id == printerId)) ?? throw new Exception("打印机不存在");

            var old = await db.Queryable<BiPrinterTicketOutMapInfo>().Where(o => o.PrinterId == printerId).ToListAsync();
            var ids = ticketOutMaps.Select(o => o.TicketOutId).ToList();
            var oldIds = old.Select(o => o.TicketOutId).ToList();
            var reduce = old.Where(o => !ids.Contains(o.TicketOutId)).Select(o => o.Id).ToList();
            // New links are inserted with their fields, PrinterId included, exactly as passed in.
            var add = ticketOutMaps.Where(o => !oldIds.Contains(o.TicketOutId)).ToList();
            if (reduce.Count > 0)
            {
                // Old links are soft-deleted by row id, not removed.
                await db.Ado.ExecuteCommandAsync("UPDATE bi_printer_ticket_out_map SET DataFlag=-1 WHERE Id IN (@ids)", new { ids = reduce.ToArray() });
            }
            if (add.Count > 0)
            {
                await db.Insertable(add).ExecuteCommandAsync();
            }
        }

        /// <summary>
        /// Opens the cash drawer on the printer set for this device in the local config. A printer
        /// id of 0 means none is set. A missing printer and any exception are logged and never
        /// reach the caller.
        /// </summary>
        public static void OpenCashBox(string deviceSn)
        {
            try
            {
                var printerId = DataCache.Instance.GetLocalConfig(deviceSn).CashBoxRelatePrinterId;
                if (printerId == 0)
                {
                    LogUtil.Warn("未设置钱箱");
                    return;
                }
                var printerInfo = DataCache.Instance.PrinterInfos.FirstOrDefault(o => o.Id == printerId);
                if (printerInfo == null)
                {
                    LogUtil.Warn("钱箱关联的打印机不存在");
                    return;
                }
                PrintTaskService.Instance.OpenCashBox(printerInfo);
            }
            catch (Exception ex)
            {
                LogUtil.Error("开钱箱异常:" + ex);
            }
        }

        /// <summary>
        /// Soft-deletes every print record of this ticket type across all orders.
        /// </summary>
        public static async Task CancelPrintByTicketType(PrintTicketType printTicketType)
        {
            using var db = DbScoped.Sugar.GetConnection("Slave1");

            await db.Ado.ExecuteCommandAsync("UPDATE print_order_printed_info SET DataFlag=-1 WHERE PrintTicket=@printTicketType", new { printTicketType });
        }

        /// <summary>
        /// Prints a card-opening ticket on each configured printer. It returns without printing
        /// when the member card or its equity card is not in the cache.
        /// </summary>
        public async Task PrintMemberOpenCard(MemberOpenCardResponse memberOpenCardData)
        {
            var printerIds =  GetPrintConfig(PrintTicketType.MemberOpenCard, memberOpenCardData.Member.CreateShopId, new List<long>()).Select(o=>o.PrinterId).ToArray();
            var vips = DataCache.Instance.MemberVipGroups.Where(o => o.IfDelete == 0 && memberOpenCardData.VipGroupIds.Contains(o.Id)).Select(o => o.VipGroup).ToArray();
            var equitiesCards = DataCache.Instance.EquitiesCardInfos.Where(o=>memberOpenCardData.GiftEquitiesCardIds.Contains(o.Id)).ToArray();
            var equitId = DataCache.Instance.MemberCardInfos.FirstOrDefault(o => o.Id == memberOpenCardData.MemberCard.CardId);
            if (equitId == null)
            {
                return;
            }
            var equitiesCardIfs = DataCache.Instance.EquitiesCardInfos.FirstOrDefault(o => o.Id == equitId.EquitiesCardId);
            if (equitiesCardIfs == null)
            {
                return;
            }
            // A null expiry becomes DateTime.MaxValue, which yearMonthDayFormatter shows as
            // permanent.
            var vipExpireDate = memberOpenCardData.MemberCard.VipExpireDate == null
                ? DateTime.MaxValue
                : DateTimeUtil.FromUnixTimeSeconds(memberOpenCardData.MemberCard.VipExpireDate);
            var integralExpireDate = memberOpenCardData.MemberCard.IntegralExpireDate == null
                ? DateTime.MaxValue
                : DateTimeUtil.FromUnixTimeSeconds(memberOpenCardData.MemberCard.IntegralExpireDate);
            // One printData entry per printer, keyed with the printer id. The slots are positional
            // as labelled, and the two unlabelled last slots hold the first VIP group name and the
            // maximum benefit amount.
            foreach (var printerId in printerIds)
            {
                this.printData[$"print_member_open_card_{printerId}"] = new object[] { memberOpenCardData.Member.MemberCode, //1.会员码
                memberOpenCardData.Member.Name,  //2.会员名称
                memberOpenCardData.Member.Phone,  //3.会员手机号
                DateTimeUtil.GetHHmmDateTime(), //4.办卡时间
                equitiesCardIfs.Name,  //5.会员卡名称
                memberOpenCardData.MemberCard.CardNo,  //6.卡号
                string.Join("，", memberOpenCardData.Vouchers.Select(o => $"{o.Name}*{o.AvailableTimes}张({o._3Name})")),  //7.优惠券
                yearMonthDayFormatter(vipExpireDate),  //8.权益卡有效期
                string.Join("，", memberOpenCardData.AddBalances.Select(o => $"{o.Num}元")),  //9.充值金额
                string.Join("，", memberOpenCardData.AddIntegrals.Select(o => $"{o.IntegralNum:0.##}分")), //10.充值积分
                yearMonthDayFormatter(integralExpireDate),   //11.积分有效期
                 vips.Select(o => o.GroupName).FirstOrDefault(),
                IntegralHelper.MaximumBenefitAmount(memberOpenCardData.Member.MemberId,memberOpenCardData.Member.Name,memberOpenCardData.Member.Phone),
                };
            }
            // Passes the negated member id as the print order id.
            var printOrderId = -1 * memberOpenCardData.Member.Id;
            await PrintTaskService.Instance.Print(printerIds, printOrderId, "小票模板");
        }

        public async Task PrintMemberRecharge(MemberCardRechargeResponse memberRechargeInfo)
        {
            var printerIds = GetPrintConfig(PrintTicketType.MemberCharge, memberRechargeInfo.Member.CreateShopId, new List<long>()).Select(o => o.PrinterId).ToArray();
            // Takes the first non-deleted group whose id is among the card's VipGroupIds; null
            // leaves the level slot empty.
            var vipGroup = DataCache.Instance.MemberVipGroups.Where(o => o.IfDelete == 0).FirstOrDefault(o => memberRechargeInfo.MemberCard.VipGroupIds.Contains(o.Id));
            foreach (var printerId in printerIds)
            {
                // Slots 6 and 7 are always 0, and slot 12 adds the locked balance to the balance.
                this.printData[$"print_member_recharge_{printerId}"] = new object[] { memberRechargeInfo.Member.MemberCode, //1.会员卡(会员码)
                memberRechargeInfo.Member.Name,  //2.会员名称
                DateTimeUtil.GetHHmmDateTime(), //3.充值时间
                memberRechargeInfo.AddPayNum, //4.充值金额
                 memberRechargeInfo.AddPayGiveNum, //5.充值赠送金额
                 0, //6.充值积分
                 0, //7.充值赠送积分
                 memberRechargeInfo.Member.Birthday, //8.会员生日
                 vipGroup?.GroupName, //9.等级
                 memberRechargeInfo.MemberCard.IntegralBalance, //10.当前积分
                 memberRechargeInfo.Member.ExpireDate, //11.有效期
                 memberRechargeInfo.MemberCard.Balance+memberRechargeInfo.MemberCard.BalanceLock, //12.账户余额
                 memberRechargeInfo.ExpendInfo?.WaiterRealName, //13.服务员
                 memberRechargeInfo.ExpendInfo?.ServiceRealName,//14.客服
                 memberRechargeInfo.ExpendInfo?.CashierRealName,//15.收银员
                 string.Join("，", DataCache.Instance.Coupons.Where(o=>memberRechargeInfo.GiveCouponIds.Contains(o.Id)).Select(o=>o.Name)),//16.券包名称
                 memberRechargeInfo.Member.Phone,//17.会员手机号
            };
            }
            // The print order id is the recharge id times -100.
            var printOrderId = -100 * memberRechargeInfo.Recharge.Id;
            await PrintTaskService.Instance.Print(printerIds, printOrderId, "小票模板");
        }


        public async Task PrintEquityCardBuy(MemberBuyEquitiesCardResponse equitiesCard)
        {
            try
            {
                var printerIds = GetPrintConfig(PrintTicketType.BuyEquityCard, equitiesCard.Member.CreateShopId, new List<long>()).Select(o => o.PrinterId).ToArray();

                var equitiesCardPayLog = equitiesCard.EquitiesCardPayLog;
                var equitiesCardPayId = equitiesCard.EquitiesCardPayId;

                var activateTime = DateTimeUtil.FromUnixTimeSeconds(equitiesCard.MemberCard.ActivateTime);
                // Both valid-date modes are nullable. If either card is not found, the cast to
                // EquitiesCardValidDateMode throws, the catch logs it, and nothing prints.
                var vipValidDateMode = DataCache.Instance.EquitiesCardInfos.FirstOrDefault(o => o.Id == equitiesCard.MemberCard.VipGroupId)?.VipValidDateMode;
                var integralValidDateMode = DataCache.Instance.EquitiesCardInfos.FirstOrDefault(o => o.Id == equitiesCard.MemberCard.IntegralGroupId)?.IntegralValidDateMode;
                // GetExpireTime also returns separate VIP and integral expiry dates, but only its
                // return value goes on the ticket.
                var expireDate = VipValidityModeHelper.GetExpireTime(
                    activateTime, (EquitiesCardValidDateMode)vipValidDateMode, (EquitiesCardValidDateMode)integralValidDateMode,
                    out var vipExpireDate, out var integralExpireDate);
                // Matches a non-deleted group by id in the card's groups and by the member card
                // the purchase refers to.
                var vipGroup = DataCache.Instance.MemberVipGroups.Where(o => o.IfDelete == 0).FirstOrDefault(o => equitiesCard.MemberCard.VipGroupIds.Contains(o.VipGroup.Id) && o.VipGroup.MemberCardId == equitiesCardPayLog.RelatedEquitiesCardInfoId);
                foreach (var printerId in printerIds)
                {
                    this.printData[$"print_equity_card_buy_{printerId}"] = new object[] { equitiesCard.Member.MemberCode, //1.会员码
                    equitiesCard.Member.Name,  //2.会员名称
                    equitiesCard.Member.Phone,  //3.会员手机号
                    DateTimeUtil.GetHHmmDateTime(),//4.购卡时间
                    equitiesCardPayLog.CardName,//5.卡名称
                    equitiesCard.MemberCard.CardNo,  //6.卡号
                    equitiesCardPayLog.Vouchers == null ? "" : string.Join("，", equitiesCardPayLog.Vouchers.Select(o => $"{o.Name}*{o.Num}张({o.ValidDateMode3Name})")),  //7.优惠券
                    yearMonthDayFormatter(expireDate),  //8.有效期
                    equitiesCardPayLog.BalanceLock,  //9.充值金额
                    equitiesCardPayLog.IntegralLock,  //10.充值积分
                    "",           //11.充值积分有效期
                     vipGroup?.GroupName,
                    IntegralHelper.MaximumBenefitAmount(equitiesCard.Member.MemberId, equitiesCard.Member.Name, equitiesCard.Member.Phone),
                    };
                }

                // The equity card payment id serves as the print order id.
                await PrintTaskService.Instance.Print(printerIds, equitiesCardPayId, "权益卡购卡小票模板");
            }
            catch(Exception ex)
            {
                LogUtil.Error("打印权益卡购卡小票异常：" + ex);
            }
        }

        /// <summary>
        /// Builds a coupon-package purchase ticket. Any exception is logged and not rethrown.
        /// </summary>
        public async Task PrintCouponPackageBuy(MemberBuyCouponPackageResponse orderInfo)
        {
            try
            {
                var printerIds = GetPrintConfig(PrintTicketType.BuyCouponPackage, orderInfo.Member.CreateShopId, new List<long>()).Select(o => o.PrinterId).ToArray();

                // Loss is the sum of Num minus RealNum over all coupons. Pairs 5, 3 and 2, 2 give
                // 2, printed as "2.00".
                var lossNum = orderInfo.Coupons.Sum(o => o.Num - o.RealNum);
                var validDateModeStr = vipValidDateModeHelper.GetVipValidDateMode(orderInfo.Member.ExpireDate, orderInfo.CouponPackagePayInfo.CreateTime, orderInfo.CouponPackagePayInfo.ValidMode);
                var shareCardStrs = orderInfo.CouponPackagePayInfo.ShareCards?.Select(o => o.CardName);
                var vipGroup = DataCache.Instance.MemberVipGroups.Where(o => o.IfDelete == 0).FirstOrDefault(o => orderInfo.MemberCard.VipGroupId == o.Id);
                foreach (var printerId in printerIds)
                {
                    this.printData[$"print_buy_coupon_package_{printerId}"] = new object[] { orderInfo.Member.MemberCode, //1.会员码
                    orderInfo.Member.Name,  //2.会员名称
                    orderInfo.Member.Phone,  //3.会员手机号
                    DateTimeUtil.GetHHmmDateTime(),//4.购卡时间
                    orderInfo.CouponPackagePayInfo.PackageName,//5.卡内容
                    orderInfo.MemberCard.CardNo,  //6.卡号
                     orderInfo.CouponPackagePayInfo.CouponPackages == null?"": string.Join("，", orderInfo.CouponPackagePayInfo.CouponPackages.Select(o => $"{o.Amount}{o.AmountUnit} {o.CouponCardName}")),//7.优惠券
                    orderInfo.CouponPackagePayInfo.ShareCards == null?"": string.Join("，", orderInfo.CouponPackagePayInfo.ShareCards.Select(o => $"{o.VipCardName} {o.Amount}{o.AmountUnit}"))  ,//8.共享包
                    validDateModeStr,
                    lossNum.ToString("f2"),//11.损失
                    vipGroup?.GroupName,
                    IntegralHelper.MaximumBenefitAmount(orderInfo.Member.MemberId, orderInfo.Member.Name, orderInfo.Member.Phone),
                    };
                }

                // Uses the same template name as the equity card ticket, with the package payment
                // id as the print order id.
                await PrintTaskService.Instance.Print(printerIds, orderInfo.CouponPackagePayInfo.CouponPackagePayId, "权益卡购卡小票模板");
            }catch( Exception ex)
            {
                LogUtil.Error("打印权益券包购卡小票异常：" + ex);
            }
        }

        /// <summary>
        /// Dates after year 2099, DateTime.MaxValue included, print as permanent. Other dates, such
        /// as 2030-05-01, go after the prefix through DateTimeUtil.ToExpireTime with the yyyy-MM-dd
        /// format. A null date does not match the pattern and takes the second branch too.
        /// </summary>
        private string yearMonthDayFormatter(DateTime? date)
        {
            return date is { Year: > 2099 } ? "永久有效" : $"有效期至 {DateTimeUtil.ToExpireTime(date, "yyyy-MM-dd")}";
        }


        /// <summary>
        /// Fills a checkout-type ticket for a recharge consumption on the printers chosen by shop
        /// and payment types. The array is positional, with nested arrays for balance, recharge,
        /// gift and payment data, three null slots, and a final slot holding the title and an empty
        /// dish list.
        /// </summary>
        public async Task PrintRechargeConsumption(ConsumptionLogic logic,bool isRepair,string title = "")
        {
            var orderData = logic.Order;

            var orderItems = new List<OrderItemData>();
            var printerIds = GetPrintConfig(PrintTicketType.CheckOut, orderData.CreateShopId,
               logic.Payments.Select(o => o.QueryPayTypeId).ToList()).Select(o => o.PrinterId).ToArray();
            foreach (var printerId in printerIds)
            {
                this.printData[$"print_recharge_consumption_{printerId}"] = new object[] { logic.Member.Member.Name, //会员名称
                logic.Member.Member.MemberCode,  //会员码
                logic.Member.Member.Phone,  //会员电话
                logic.Member.MemberCard.VipGroupId,//会员等级                                     
                logic.Member.Member.Birthday,//会员生日


                orderData.CheckoutTime, //消费时间
                logic.ChangeInfo.ChargeId,              // 操作人

                new object[] {//消费信息
                    logic.Member.MemberCard.Balance, //账户余额
                    DateTimeUtil.ToExpireTime(logic.Member.Member.ExpireDate), //有效期限
                },
                new object[] {//充值
                    logic.RechargeInfo.PaySerials
                },
                new object[] {//充值支付
                    logic.RechargeInfo.PaySerials //开单号
                    , logic.RechargeInfo.PayNum //合计金额
                },
                new object[] {
                    // 优惠信息
                    logic.GiftInfo.GiftItemNum
                    , logic.GiftInfo.GiftNum
                    , logic.GiftInfo.RechargeGiftNum
                    , logic.GiftInfo.GiftBalance
                    , logic.GiftInfo.ExchangeNum
                },
                new object[] {
                     // 扣款信息 重复
                }
                ,
                 new object[] {//支付明细
                    logic.Payments
                },
                null,
                null,
                null,
                new object[] {
                    title,
                        orderItems,
                },
                };
            }
            
            // Hands the order object itself, not an id, to PrintTaskService along with an empty
            // list.
            await PrintTaskService.Instance.Print(printerIds, logic.Order, []);
        }

    }
   
}
