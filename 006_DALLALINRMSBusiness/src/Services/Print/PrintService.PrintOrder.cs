/*
 * Turns an order or takeout print request into compressed ticket content and print-list records,
 * one per chosen printer, plus failure records for whatever cannot be printed. The input is cloned
 * and filtered, and a ticket style is loaded from the cached styles and parsed into either a label
 * or a receipt template. The code then finds ticket outs and printers, balancing load through the
 * shared static _printerCountDic. In that pass it sorts, merges or splits kitchen items and
 * renders each ticket. UpdateStatus and UpdatePrintListAsync store each result, and the printer
 * ids that were dispatched go into printNoticeIds under noticeLock.
 */
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Linq;
using static DALLALIN.RMS.BusinessLogicCommon.LocalPrinter.PrintManager;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 打印服务
    /// </summary>
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="db">数据库连接，传null则需要自己生成</param>
        /// <param name="printData">打印数据,类型为PrintOrderModel或者TakeoutPrintDataModel</param>
        /// <param name="printCount">打印份数</param>
        /// <param name="ticketType">打印类型</param>
        /// <param name="isChangeTable">转台</param>
        /// <param name="isRepair">补打</param>
        /// <param name="title">标题</param>
        /// <param name="defaultPrinterId">使用指定的打印机打印小票</param>
        /// <returns></returns>
        public async Task PrintOrderAsync<T>(ISqlSugarClient db, T printData, int printCount, PrintTicketType ticketType, bool isChangeTable, bool isRepair, string title, long defaultPrinterId)
        {
            // Captured before db is replaced below, so only a caller that supplies its own
            // connection sees exceptions rethrown; with null, failures are only written to the
            // print log.
            bool throwEx = db != null;
            OrderModel? orderData = null;
            PrintOrderModel? combineData = null;
            TakeoutPrintDataModel? takeoutPrintDataModel = null;
            try
            {
                //订单数据深拷贝
                if (printData is PrintOrderModel)
                {
                    // The deep clone comes first, so the Status 90 removals and the
                    // FilterOrderItems changes below never reach the caller's object.
                    combineData = printData as PrintOrderModel;
                    combineData = combineData.DeepClone();
                    orderData = combineData.OrderModel;
                    //无菜品数据不打印（可能订单失败了）
                    if (orderData.OrderItems?.Count > 0)
                    {
                        //无效菜品
                        // Items with Status 90 are dropped from the cloned order before
                        // FilterOrderItems runs, and the caller's printData is
                        // left untouched because the clone was taken first.
                        orderData.OrderItems.RemoveAll(w => w.Status == 90);
                    }
                    // Logic.Orders is optional; the null-conditional chain skips the loop when
                    // Logic or Orders is null or empty.
                    if (combineData.Logic?.Orders?.Count > 0)
                    {
                        foreach (var order in combineData.Logic.Orders)
                        {
                            if (order.OrderItems?.Count > 0)
                            {
                                //无效菜品
                                // The same Status 90 filter runs on every order in Logic.Orders,
                                // so the combined data and the main order stay consistent for the
                                // print model built later.
                                order.OrderItems.RemoveAll(w => w.Status == 90);
                            }
                        }
                    }
                    //此方法都是在打印后同时修改菜品打印状态（打印进度显示需用到），如果此方法返回false则不调用修改菜品打印状态的接口
                    if (!FilterOrderItems(combineData, ticketType, isRepair, title))
                    {
                        // No print records and no status updates are written on this path, so the
                        // items' print status stays as it was.
                        return;
                    }
                }
                else if (printData is TakeoutPrintDataModel)
                {
                    // Takeout data is not cloned, so the changes below act on the MainOrder
                    // reachable from the caller's printData.
                    takeoutPrintDataModel = printData as TakeoutPrintDataModel;
                    orderData = takeoutPrintDataModel.ConsumptionLogicData.MainOrder;
                    var newItems = takeoutPrintDataModel.ConsumptionLogicData.OrderItems;
                    // The main order's item list is replaced with the logic data's item list, so
                    // the rest of the method sees exactly those items.
                    orderData.OrderItems.Clear();
                    orderData.OrderItems.AddRange(newItems);
                }

                //判断是外卖订单，调整打印类型
                if (orderData?.IsTakeout ?? false)
                {
                    // For takeout orders the two merchant payment ticket types are mapped to their
                    // self-service counterparts before the style lookup, so the remapped type
                    // picks the style and the ticket outs.
                    if (ticketType == PrintTicketType.MerchantPayments)
                    {
                        ticketType = PrintTicketType.SelfMerchantPayments;
                    }
                    if (ticketType == PrintTicketType.MerchantPaymentsFinal)
                    {
                        ticketType = PrintTicketType.SelfMerchantPaymentsFinal;
                    }
                }

                CommonBusiness db0 = new CommonBusiness(db);
                // CommonBusiness is built from the original argument, and a connection is only
                // fetched when none was passed; throwEx has already recorded which case applies.
                if (db == null)
                {
                    db = db0.GetDb();
                }
                int ticketTypeNum = (int)ticketType;
                List<BmTicketStyleInfo> allTicketStyle = DataCache.Instance.TicketStyles;
                BmTicketStyleInfo? ticketStyle;
                // A ticket type whose setting names a ReuseTicketType borrows that type's style;
                // otherwise the style is matched on its own type number, and FirstOrDefault gives
                // null when none exists.
                var ticketSetting = EnumTicketParamAttribute.GetTicketSetting(ticketType);
                if (ticketSetting != null && ticketSetting.ReuseTicketType != PrintTicketType.None)
                {
                    ticketStyle = allTicketStyle.FirstOrDefault(d => d.TicketType == (int)ticketSetting.ReuseTicketType);
                }
                else
                {
                    ticketStyle = allTicketStyle.FirstOrDefault(d => d.TicketType == (int)ticketType);
                }

                Ticket? ticket = null;
                LabelTicket? label = null;
                IPrintTicket printTicketStyle = null;
                //小票内容
                if (!string.IsNullOrWhiteSpace(ticketStyle?.ContentJson))
                {
                    //标签或条码
                    if (ticketTypeNum >= 500 && ticketTypeNum < 600)
                    {
                        try
                        {
                            // A null deserialization result becomes an empty template, while a
                            // parse exception is only logged and leaves label null; both end with
                            // printTicketStyle set to null by the Rows check below.
                            label = JsonConvert.DeserializeObject<LabelTicket>(ticketStyle.ContentJson) ?? new LabelTicket();
                        }
                        catch (Exception)
                        {
                            LogUtil.WritePrintLog("标签打印序列化异常");
                        }
                        printTicketStyle = label;
                        // A label with no rows counts as no style. Paper width and height come
                        // from the style record, not from the JSON.
                        if ((label?.Rows?.Count ?? 0) <= 0)
                        {
                            printTicketStyle = null;
                        }
                        else
                        {
                            printTicketStyle.PaperWidth = ticketStyle.PaperWidth;
                            printTicketStyle.PaperHeight = ticketStyle.PaperHeight;
                        }
                    }
                    //其他小票
                    else
                    {
                        try
                        {
                            // Same handling as the label branch: bad JSON is logged and an empty
                            // or row-less ticket leaves printTicketStyle null.
                            ticket = JsonConvert.DeserializeObject<Ticket>(ticketStyle.ContentJson) ?? new Ticket();
                        }
                        catch (Exception)
                        {
                            LogUtil.WritePrintLog("打印序列化异常");
                        }
                        printTicketStyle = ticket;
                        if ((ticket?.Rows?.Count ?? 0) <= 0)
                        {
                            printTicketStyle = null;
                        }
                    }
                }

                var ticketOutVModels = new List<TicketOutVModel>();
                string orderErrorMsg = "";
                // With an explicit printer id the ticket-out lookup and all checks below are
                // skipped, and ticketOutVModels stays empty.
                if (defaultPrinterId != 0)
                {
                    //不传订单，直接使用指定的打印机打印小票
                }
                else
                {
                    ticketOutVModels = GetTickeOut(orderData, ticketType, isChangeTable);
                    if (ticketOutVModels.Count == 0)
                    {
                        // The checks run in order and each overwrites orderErrorMsg, so the last
                        // failing one is the message stored. For example, a table change on an
                        // Order ticket with no style records the table-change message.
                        orderErrorMsg = "未配置打印方案";
                    }
                    if (ticketStyle == null || printTicketStyle == null)
                    {
                        orderErrorMsg = "未配置打印样式";
                    }
                    if (isChangeTable && ticketType == PrintTicketType.Order)
                    {
                        orderErrorMsg = "转台不打印留台单";
                    }
                    if (string.IsNullOrWhiteSpace(orderErrorMsg) == false)
                    {
                        // A failed record carrying the whole order is written, with zero copies,
                        // then the method returns and nothing is dispatched.
                        PrintOrderData errPrint = new PrintOrderData
                        {
                            OrderItems = orderData?.OrderItems ?? new List<OrderItemData>(),
                            OrderModel = orderData,
                            TicketType = ticketType,
                            PrintErrorMsg = orderErrorMsg,
                            PrintStatus = PrintStatusEnum.Fail,
                            IsRepair = isRepair,
                            Title = title
                        };
                        UpdateStatus(errPrint, title, false);
                        await UpdatePrintListAsync(errPrint, PrintStatusEnum.Fail, orderErrorMsg, db, 0);
                        return;
                    }
                }

                //每项打印的菜品，出单机，PrintOrder
                var defaultPrints = new List<PrintOrderData>();
                var errorPrints = new List<PrintOrderData>();
                if (orderData != null)
                {
                    // With an order, the candidate print records come from the order, the ticket
                    // type, the style and the ticket outs, and printers are assigned in the
                    // balancing loop further down.
                    defaultPrints = await GetOrderPrintDataList(orderData, ticketType, ticketStyle, ticketOutVModels);
                }
                else if (ticketOutVModels?.Count > 0)
                {
                    //无订单时按输出小票查找打印机
                    foreach (var ticketOutModel in ticketOutVModels)
                    {
                        // The no-order path runs when orderData is null and ticket outs exist.
                        // Each ticket out with at least one linked printer (its IsActive flag is
                        // not checked here) yields one Dispatch record on the first such printer.
                        var printConfig = ticketOutModel.TicketOut.TicketConfigs.Find(d => d.TicketType == (int)ticketType);
                        var printers = GetAllPrinterListFromCache().Where(d => d.TicketOuts.Any(a => a.Id == ticketOutModel.TicketOut.Id));
                        if (printers.Any())
                        {
                            PrintOrderData ticketOutPrint = new PrintOrderData
                            {
                                OrderItems = new List<OrderItemData>(),
                                OrderModel = null,
                                TicketType = ticketType,
                                PrintConfig = printConfig,
                                PrinterInfo = printers.FirstOrDefault(),
                                TicketOutVModel = ticketOutModel,
                                PrintStatus = PrintStatusEnum.Dispatch
                            };
                            defaultPrints.Add(ticketOutPrint);
                        }
                    }
                    // When no ticket out had a printer, a single failed record with no items is
                    // queued instead.
                    if (defaultPrints.Count == 0)
                    {
                        PrintOrderData noPrinter = new PrintOrderData
                        {
                            OrderItems = new List<OrderItemData>(),
                            OrderModel = null,
                            TicketType = ticketType,
                            PrintStatus = PrintStatusEnum.Fail,
                            PrintErrorMsg = "未配置打印方案/未配置打印机"
                        };
                        errorPrints.Add(noPrinter);
                    }
                }
                else if (defaultPrinterId > 0)
                {
                    // An unknown id throws; the catch below logs it and rethrows only when the
                    // caller supplied db.
                    var printer = GetAllPrinterListFromCache().FirstOrDefault(d => d.Id == defaultPrinterId);
                    if (printer == null)
                    {
                        throw new Exception("打印机不存在");
                    }
                    PrintOrderData defaultPrint = new PrintOrderData
                    {
                        OrderItems = new List<OrderItemData>(),
                        OrderModel = null,
                        TicketType = ticketType,
                        PrintConfig = null,
                        PrinterInfo = printer,
                        TicketOutVModel = null,
                        PrintStatus = PrintStatusEnum.Dispatch
                    };
                    defaultPrints.Add(defaultPrint);
                }

                if (orderData != null)
                {
                    if (ticketOutVModels == null)
                    {
                        ticketOutVModels = new List<TicketOutVModel>();
                    }
                    orderErrorMsg = "未配置打印方案";

                    // Ticket type numbers 400–499 are per-dish tickets, where items without a
                    // printer are traced one by one; every other type is treated as a whole-order
                    // ticket.
                    var allDish = ((int)ticketType >= 400 && (int)ticketType < 500);//只有是菜品打印，才单项处理

                    var disableItems = new List<PrintOrderData>();//未启用的菜品
                    var notExistItems = new List<PrintOrderData>();//存在输出小票但没有关联打印机的菜品
                    var allPrinterVM = PrintService.GetAllPrinterListFromCache();
                    //初始化各打印机的打印计数
                    foreach (var id in allPrinterVM.Select(s => s.Id).ToList())
                    {
                        if (!PrintService._printerCountDic.ContainsKey(id))
                        {
                            PrintService._printerCountDic.Add(id, 0);
                        }
                    }
                    // Records are removed while iterating, so i is decremented after each removal
                    // to avoid skipping the element that slides into position i.
                    for (int i = 0; i < defaultPrints.Count; i++)
                    {
                        var printOrderData = defaultPrints[i];
                        List<long> printerIds;
                        var allPrinter = allPrinterVM.Where(d => d.TicketOuts.Any(a => a.Id == printOrderData.TicketOutVModel.TicketOut.Id));
                        // A ticket out with no linked printer is moved to notExistItems. One whose
                        // printers are all inactive is moved to disableItems, and these two lists
                        // become different failure messages later.
                        if (!allPrinter.Any())
                        {
                            defaultPrints.Remove(printOrderData);
                            notExistItems.Add(printOrderData);
                            i--;
                            continue;
                        }

                        allPrinter = allPrinter.Where(w => w.IsActive);

                        if (!allPrinter.Any())
                        {
                            defaultPrints.Remove(printOrderData);
                            disableItems.Add(printOrderData);
                            i--;
                            continue;
                        }
                        // Least-loaded selection: among the active printers, the one with the
                        // lowest shared count is chosen and its count goes up by one. With counts
                        // {A:3, B:1}, B is picked and becomes 2, so the next ticket goes to B
                        // again (a tie at 2 with A? no, A stays 3) until it reaches A's count.
                        printerIds = allPrinter.Select(d => d.Id).ToList();
                        var printsByPrinter = PrintService._printerCountDic.Where(w => printerIds.Contains(w.Key)).ToDictionary(d => d.Key, d => d.Value);
                        var printerId = printsByPrinter.MinBy(d => d.Value).Key;
                        var minPrinter = allPrinter.FirstOrDefault(d => d.Id == printerId);
                        PrintService._printerCountDic[printerId] += 1;

                        printOrderData.PrinterInfo = minPrinter;
                    }
                    //按菜品打印，备用列表，获取因为没有打印机而没有打印的菜品
                    if (allDish)
                    {
                        // dishIds collects every id already covered by a dispatched record:
                        // non-removed items by DishItemId, CsGroups entries by ItemId, and child
                        // items by DishItemId.
                        var dishIds = defaultPrints.SelectMany(d => d.OrderItems.Where(w => w.OrderStatus != (int)OrderStatusEnum.Remove)).Select(d => d.DishItemId).ToList();
                        dishIds.AddRange(defaultPrints.SelectMany(d => d.OrderItems.SelectMany(s => s.CsGroups.Select(s2 => s2.ItemId))).ToList());
                        dishIds.AddRange(defaultPrints.SelectMany(d => d.OrderItems.SelectMany(s => s.ChildItems.Select(s2 => s2.DishItemId))).ToList());
                        if (notExistItems.Count > 0)
                        {
                            //输出小票未关联打印机
                            foreach (var print in notExistItems)
                            {
                                // Only items whose Status is in onlyUnDispatchStatus become
                                // failure records here, and their ids are added to dishIds so the
                                // catch-all pass below does not report them a second time.
                                var onlyUnDispatchMenu = print.OrderItems.Where(p => onlyUnDispatchStatus.Contains(p.Status)).ToList();
                                if (onlyUnDispatchMenu.Count > 0)
                                {
                                    var onlyUn = new PrintOrderData
                                    {
                                        OrderItems = onlyUnDispatchMenu,
                                        OrderModel = orderData,
                                        TicketType = ticketType,
                                        PrintConfig = print.PrintConfig,
                                        PrintContent = print.PrintContent,
                                        PrinterInfo = print.PrinterInfo,
                                        TicketOutVModel = print.TicketOutVModel,
                                        PrintStatus = PrintStatusEnum.Fail,
                                        PrintErrorMsg = "未关联打印机"
                                    };
                                    errorPrints.Add(onlyUn);
                                    dishIds.AddRange(onlyUn.OrderItems.Select(d => d.DishItemId));
                                }
                            }
                        }

                        if (disableItems.Count > 0)
                        {
                            //关联的打印机均未启用
                            foreach (var print in disableItems)
                            {
                                // Same as the unlinked-printer case, but the stored message says
                                // the linked printers are not enabled.
                                var onlyUnDispatchMenu = print.OrderItems.Where(p => onlyUnDispatchStatus.Contains(p.Status)).ToList();
                                if (onlyUnDispatchMenu.Count > 0)
                                {
                                    var onlyUn = new PrintOrderData
                                    {
                                        OrderItems = onlyUnDispatchMenu,
                                        OrderModel = orderData,
                                        TicketType = ticketType,
                                        PrintConfig = print.PrintConfig,
                                        PrintContent = print.PrintContent,
                                        PrinterInfo = print.PrinterInfo,
                                        TicketOutVModel = print.TicketOutVModel,
                                        PrintStatus = PrintStatusEnum.Fail,
                                        PrintErrorMsg = "未启用打印机"
                                    };
                                    errorPrints.Add(onlyUn);
                                    dishIds.AddRange(onlyUn.OrderItems.Select(d => d.DishItemId));
                                }
                            }
                        }

                        // Top-level items, their child items and CsGroups are flattened into one
                        // list, and anything with CanPrint false is dropped. Whatever remains with
                        // a DishItemId not in dishIds is reported as having no print plan.
                        var otherItems = ObjectCopyUtil.DeepCloneByEmit(orderData.OrderItems);
                        otherItems.AddRange(orderData.OrderItems.SelectMany(d => d.ChildItems));
                        otherItems.AddRange(orderData.OrderItems.SelectMany(d => d.CsGroups));
                        otherItems.RemoveAll(d => d.CanPrint == false);
                        var onlyUnDispatchGroupItems = otherItems.Where(p => dishIds.Contains(p.DishItemId) == false).ToList();
                        if (onlyUnDispatchGroupItems.Count > 0)
                        {
                            var onlyUn = new PrintOrderData
                            {
                                OrderItems = onlyUnDispatchGroupItems,
                                OrderModel = orderData,
                                TicketType = ticketType,
                                PrintStatus = PrintStatusEnum.Fail,
                                PrintErrorMsg = "未配置打印方案"
                            };
                            errorPrints.Add(onlyUn);
                        }
                    }
                    else  //按订单打印：defaultPrint里第一个有出品方案的PrintOrderData作为整个orderData
                    {
                        // A whole-order ticket only records a failure when nothing was dispatched.
                        // Exactly one record is written, preferring the unlinked-printer case,
                        // then the disabled-printer case, then "no print plan".
                        if (defaultPrints.Count == 0)
                        {
                            if (notExistItems.Count > 0)
                            {
                                var onlyUn = new PrintOrderData
                                {
                                    OrderItems = new List<OrderItemData>(),
                                    OrderModel = orderData,
                                    TicketType = ticketType,
                                    PrintConfig = notExistItems[0].PrintConfig,
                                    PrintContent = notExistItems[0].PrintContent,
                                    PrinterInfo = notExistItems[0].PrinterInfo,
                                    TicketOutVModel = notExistItems[0].TicketOutVModel,
                                    PrintStatus = PrintStatusEnum.Fail,
                                    PrintErrorMsg = "未关联打印机"
                                };
                                errorPrints.Add(onlyUn);
                            }
                            else if (disableItems.Count > 0)
                            {
                                var onlyUn = new PrintOrderData
                                {
                                    OrderItems = new List<OrderItemData>(),
                                    OrderModel = orderData,
                                    TicketType = ticketType,
                                    PrintConfig = disableItems[0].PrintConfig,
                                    PrintContent = disableItems[0].PrintContent,
                                    PrinterInfo = disableItems[0].PrinterInfo,
                                    TicketOutVModel = disableItems[0].TicketOutVModel,
                                    PrintStatus = PrintStatusEnum.Fail,
                                    PrintErrorMsg = "未启用打印机"
                                };
                                errorPrints.Add(onlyUn);
                            }
                            else
                            {
                                //显示没配出品部门方案
                                var onlyUn = new PrintOrderData
                                {
                                    OrderItems = new List<OrderItemData>(),
                                    OrderModel = orderData,
                                    TicketType = ticketType,
                                    PrintConfig = null,
                                    PrintContent = "",
                                    PrinterInfo = null,
                                    TicketOutVModel = null,
                                    PrintStatus = PrintStatusEnum.Fail,
                                    PrintErrorMsg = "未配置打印方案"
                                };
                                errorPrints.Add(onlyUn);
                            }
                        }
                    }
                }
                //标记时间字符串，防止一次打印中打印时间过长，导致打印时间不统一
                string printTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //返回前台的打印对象
                foreach (var printOrderData in defaultPrints)
                {
                    printOrderData.IsRepair = isRepair;
                    printOrderData.Title = title;

                    //打印具体内容
                    BasePrintModel printModel = null;

                    //后台按设置进行排序
                    var tikout = printOrderData.TicketOutVModel?.TicketOut;
                    // Sorting applies only to records with a ticket out. Type 1 orders by
                    // DishItemId, type 2 by OrderTime ascending, and any other value by OrderTime
                    // descending.
                    if (tikout != null)
                    {
                        //按菜品录入顺序排序
                        if (tikout.DishSortType == 1)
                        {
                            printOrderData.OrderItems = printOrderData.OrderItems.OrderBy(d => d.DishItemId).ToList();
                        }
                        //按下单时间正序排列
                        else if (tikout.DishSortType == 2)
                        {
                            printOrderData.OrderItems = printOrderData.OrderItems.OrderBy(d => d.OrderTime).ToList();
                        }
                        //其余按下单时间倒序排列
                        else
                        {
                            printOrderData.OrderItems = printOrderData.OrderItems.OrderByDescending(d => d.OrderTime).ToList();
                        }
                    }

                    //菜品打印处理
                    var orderItems = printOrderData.OrderItems;
                    // Merging and splitting apply only to kitchen ticket outs. DishMerge 1 merges
                    // items that CanMergeItem accepts, and DishMerge 2 prints one ticket line per
                    // unit.
                    if (tikout?.TicketOutType == RomTicketOutType.Kitchen)
                    {
                        //合并菜品方式
                        if (tikout.DishMerge == 1)
                        {
                            for (int i = 0; i < orderItems.Count; i++)
                            {
                                var firstItem = orderItems[i];
                                //相同的菜品进行合并
                                foreach (var item in orderItems.Where(d => d != firstItem).ToList())
                                {
                                    // Merging adds the quantities and recomputes the amount from
                                    // the first item's price. Entries of 1 and 2 at price 10
                                    // become one entry of 3 with ItemOriginAmount 30, and the
                                    // second entry is removed.
                                    if (ConsumptionLogic.CanMergeItem(firstItem, item, false))
                                    {
                                        firstItem.ItemNum += item.ItemNum;
                                        firstItem.ItemOriginAmount = firstItem.ItemNum * firstItem.ItemOriginPrice;
                                        orderItems.Remove(item);
                                    }
                                }
                            }
                        }
                        else if (tikout?.DishMerge == 2)
                        {
                            //一菜一单：每个菜品数量拆分成多个小票
                            for (int i = 0; i < orderItems.Count; i++)
                            {
                                var item = orderItems[i];
                                // Items with child items, and items with a quantity of 1 or less,
                                // are left whole. Any other item is replaced in place by ItemNum
                                // copies.
                                if ((item.ChildItems?.Count > 0) == false && item.ItemNum > 1)
                                {
                                    orderItems.RemoveAt(i);
                                    for (int j = 0; j < item.ItemNum; j++)
                                    {
                                        var copyItem = ObjectCopyUtil.CopyFrom<OrderItemData, OrderItemData>(item);
                                        // The cast truncates, so for a fractional quantity such as
                                        // 2.5 the copies are 1, 1 and then 0.5 at j = 2. For a
                                        // whole quantity such as 3, every copy is 1.
                                        if (j == (int)item.ItemNum)
                                        {
                                            copyItem.ItemNum = item.ItemNum - j;
                                            copyItem.ItemOriginAmount = copyItem.ItemNum * item.ItemOriginPrice;
                                        }
                                        else
                                        {
                                            copyItem.ItemNum = 1;
                                            copyItem.ItemOriginAmount = item.ItemOriginPrice;
                                        }
                                        // Each copy is inserted at i, and i moves past it. For
                                        // ItemNum 3 starting at i = 4, the copies land at 4, 5 and
                                        // 6, and the i-- after the loop leaves i at 6, so the
                                        // outer i++ resumes at the next original item.
                                        orderItems.Insert(i, copyItem);
                                        i++;
                                    }
                                    i--;
                                }
                            }
                        }
                    }
                    //获取打印model
                    if (takeoutPrintDataModel != null)
                    {
                        // For takeout, the logic data's order list is reduced to this record's
                        // order before the model is built, so each ticket renders only its own
                        // order.
                        if (printOrderData.OrderModel != null)
                        {
                            takeoutPrintDataModel.ConsumptionLogicData.Orders.Clear();
                            takeoutPrintDataModel.ConsumptionLogicData.Orders.Add(printOrderData.OrderModel);
                        }
                        printModel = GetPrintModel(takeoutPrintDataModel, ticketType, printOrderData.TicketOutVModel, ticket, label);
                    }
                    else if (printOrderData.OrderModel != null)
                    {
                        // The item list is copied before Clear because printOrderData.OrderItems
                        // may be the same list as OrderModel.OrderItems; the copy keeps Clear from
                        // emptying what is about to be re-added.
                        var newItems = new List<OrderItemData>();
                        newItems.AddRange(printOrderData.OrderItems);
                        printOrderData.OrderModel.OrderItems.Clear();
                        printOrderData.OrderModel.OrderItems.AddRange(newItems);
                        // combineData is reused for every record; its OrderModel is swapped to
                        // this record's order just before GetPrintModel reads it.
                        combineData.OrderModel = printOrderData.OrderModel;
                        //非按菜品打印，combineData全局一致
                        printModel = GetPrintModel(combineData, ticketType, printOrderData.TicketOutVModel, ticket, label);
                    }
                    else
                    {
                        // Records without an order, such as the no-order and explicit-printer
                        // paths, build the model straight from the caller's printData.
                        printModel = GetPrintModel(printData, ticketType, printOrderData.TicketOutVModel, ticket, label);
                    }
                    printModel.PrintTime = printTime;
                    // When the model carries no operator name, the current service user's display
                    // name is used.
                    if (string.IsNullOrWhiteSpace(printModel.OperatorName))
                    {
                        printModel.OperatorName = ServiceContext.Current.User.DisplayName;
                    }
                    //打印具体内容

                    var printContent = string.Empty;
                    RMS.Print.PrintModel.BasePrintData printBody = null;
                    //标签或条码
                    if ((int)ticketType >= 500 && ((int)ticketType < 600))
                    {
                        RMS.Print.Tool.LabelPrintTool printTool = new RMS.Print.Tool.LabelPrintTool();
                        // The template is deep-copied for each record, so the per-ticket changes,
                        // such as the title row inserted below, never build up on the shared label
                        // or ticket across iterations.
                        var copyLabel = ObjectCopyUtil.DeepCloneByEmit(label);
                        printBody = printTool.GetPrintData(copyLabel, printModel);
                    }
                    else
                    {
                        var copyTicket = ObjectCopyUtil.DeepCloneByEmit(ticket);
                        if (string.IsNullOrWhiteSpace(title) == false)
                        {
                            // A non-blank title becomes a full-width (Percent 100) first row, with
                            // alignment 1 and font size 2.
                            var titleRow = new TicketRow
                            {
                                Cells = new List<TicketCell>
                                {
                                    new TicketCell
                                    {
                                        Title = title,
                                        Percent = 100,
                                        DataType = 1,
                                        Style = new TicketStyle
                                        {
                                            Align = 1,
                                            FontSize = 2,
                                        }
                                    }
                                }
                            };
                            copyTicket.Rows.Insert(0, titleRow);
                        }
                        RMS.Print.Tool.PrintTool printTool = new RMS.Print.Tool.PrintTool();
                        printBody = printTool.GetPrintData(copyTicket, printModel);
                    }
                    //序列化打印内容
                    printContent = JsonConvert.SerializeObject(printBody);
                    printContent = CompressUtil.CompressStrByLZ4ToBase64(printContent);

                    //回填打印内容
                    printOrderData.PrintContent = printContent;
                    //为空时填上
                    if (printOrderData.OrderModel == null)
                    {
                        // Records built without an order still get the order attached, so the
                        // status and list updates below can refer to it.
                        printOrderData.OrderModel = orderData;
                    }

                    //记录打印信息和打印结果
                    var serializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
                    {
                        TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Objects,
                        TypeNameAssemblyFormatHandling = Newtonsoft.Json.TypeNameAssemblyFormatHandling.Simple
                    };
                    printOrderData.PrintModelData = JsonConvert.SerializeObject(printModel, serializerSettings);

                    // The parsed style, which may be null, is stored compressed alongside each
                    // record with a different LZ4 helper than the print content.
                    var printTicketStyleData = JsonConvert.SerializeObject(printTicketStyle);
                    printOrderData.PrintTicketStyle = CompressUtil.CompressStrByLZ4ToStr(printTicketStyleData);

                    // Successful records are stored as Dispatch with the requested printCount,
                    // while failure records below are stored with a count of 0.
                    UpdateStatus(printOrderData, title, true);
                    await UpdatePrintListAsync(printOrderData, PrintStatusEnum.Dispatch, "", db, printCount);
                }

                //处理错误打印
                foreach (var printOrderData in errorPrints)
                {
                    printOrderData.Title = title;
                    printOrderData.IsRepair = isRepair;

                    UpdateStatus(printOrderData, title, false);
                    // Each failure record is stored with its own status and message from when it
                    // was created.
                    await UpdatePrintListAsync(printOrderData, printOrderData.PrintStatus, printOrderData.PrintErrorMsg, db, 0);
                }

                // noticeLock guards printNoticeIds. The list is created on first use, and the
                // Dispatch records' printer ids are appended inside the lock, where the deferred
                // query actually runs.
                lock (noticeLock)
                {
                    var noticeIds = defaultPrints.Where(d => d.PrintStatus == PrintStatusEnum.Dispatch).Select(d => d.PrinterInfo.Id);
                    if (printNoticeIds == null)
                    {
                        printNoticeIds = new List<long>();
                    }
                    printNoticeIds.AddRange(noticeIds);
                }
            }
            catch (Exception ex)
            {
                string simpleInfo = "";
                string info = "";
                // The log entry adds the serial number and the item names only when the order has
                // a serial number.
                if (!string.IsNullOrEmpty(orderData?.Order?.SerialNumber))
                {
                    simpleInfo = $"单号：{orderData.Order.SerialNumber}；";
                    //菜品信息
                    var orderItems = orderData.OrderItems;
                    if (orderItems?.Count > 0)
                    {
                        info = $"菜品：{string.Join("、", orderItems.Select(d => d.ItemName))}；";
                    }
                }
                string titleStr = "";
                // A title without the bracket character is wrapped in brackets. A reprint replaces
                // the title with the fixed reprint marker instead, so the log line shows one or
                // the other.
                if (!string.IsNullOrWhiteSpace(title) && !title.Contains('【'))
                {
                    title = $"【{title}】";
                }
                if (isRepair)
                {
                    titleStr = "【订单补打】";
                    title = "";
                }
                LogUtil.WritePrintLog($"【{ticketType.GetDescription()}】{titleStr}{title}【异常】：{ex}{simpleInfo}{info}", PrintLogEnum.Std);
                // The rethrow keeps the original stack trace, and it only happens for callers that
                // passed their own connection.
                if (throwEx)
                {
                    throw;
                }
            }
        }
    }
}
