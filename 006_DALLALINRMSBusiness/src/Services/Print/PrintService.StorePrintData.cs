/*
 * Builds the store's printer list and splits an order into per-outlet print data. GetStorePrinters
 * reads active printers and their active outlet mappings from the database, then fills in outlet,
 * terminal and standby-printer names from DataCache. GetPrintOrderDataList takes a ticket type, an
 * order and target outlets. For types 400–599 it filters the order's top-level items per outlet
 * through IsNeedPrintItem, working on deep clones, then builds print data with GetOrderPrintData.
 * Other types get the whole top-level list per outlet. Each result carries that outlet's config
 * for the ticket type.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using Flurl.Http;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 小票打印服务
    /// </summary>
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 获取门店的所有打印机
        /// </summary>
        /// <returns></returns>
        public async Task<List<PrinterViewModel>> GetStorePrinters()
        {
            // Both queries below run through this one instance, which GetDb prepares before it is
            // used.
            var commonBusiness = new CommonBusiness();
            commonBusiness.GetDb();

            // 1. 先查询打印机基本信息列表
            var printerList = await commonBusiness.QueryAsync<BiPrinterInfo>(x => x.StatusCode == 1) ?? new List<BiPrinterInfo>();
            var printerViewModels = printerList.Select(x => new PrinterViewModel
            {
                PrinterId = x.PrinterId,
                PrinterName = x.PrinterName,
                ConnectionType = x.ConnectionType,
                ConnectionParam = x.ConnectionParam,
                PaperSize = x.PaperSize,
                PrintRepeatable = (int)x.PrintRepeatable,
                TerminalId = x.TerminalId,
                StandbyPrinterId = x.StandbyPrinterId,
            }).ToList();

            // 2. 查询需要的印票口，查询关系映射列表
            var printerIds = printerViewModels.Select(x => x.PrinterId).ToList();
            // One query fetches the active mappings for all printers at once; each printer's share
            // is picked out in memory in the loop below.
            var ticketOutMapData = await commonBusiness.QueryAsync<BiPrinterTicketOutMapInfo>(x => printerIds.Contains(x.PrinterId) && x.StatusCode == 1);

            // 3. 组装视图返回
            foreach (var item in printerViewModels)
            {
                item.TicketOutIdList = ticketOutMapData.Where(x => x.PrinterId == item.PrinterId).Select(x => x.TicketOutId).ToList();
                if (item.TicketOutIdList.Count > 0)
                {
                    // Outlet details come from the in-memory cache, not the database; an outlet id
                    // with no cache entry is dropped, so TicketOutVModels can be shorter than
                    // TicketOutIdList.
                    var ticketOutData = DataCache.Instance.TicketOutModels.Where(x => item.TicketOutIdList.Contains(x.TicketOut.TicketOutId)).Select(x => x).ToList();
                    item.TicketOutNameStr = string.Join(",", ticketOutData.Select(x => x.TicketOut.TicketOutName).ToList());
                    item.TicketOutVModels = ticketOutData;
                    if (ticketOutData?.Count > 0)
                    {
                        // Only the first cached outlet's related ticket type name is shown, even
                        // when the printer serves several outlets.
                        item.TicketTypeStr = ticketOutData[0].TicketOut.RelatedTicketTypeName;
                    }
                }

                // TerminalName stays null when the terminal is not in the cache.
                item.TerminalName = DataCache.Instance.Terminals.FirstOrDefault(x => item.TerminalId == x.TerminalId)?.TerminalName;
                // The standby printer is looked up only among the active printers in this same
                // list; if it is not there, the name shows as 无.
                item.StandbyPrinterName = printerViewModels.FirstOrDefault(x => item.StandbyPrinterId == x.PrinterId)?.PrinterName ?? "无";
            }
            return printerViewModels;
        }


        /// <summary>
        /// 获取需要打印的订单数据
        /// </summary>
        public async ValueTask<List<PrintOrderData>> GetPrintOrderDataList(PrintTicketType ticketType, OrderModel mainOrder, List<TicketOutVModel> ticketOutVModels)
        {
            // 只保留订单项，移除套餐商品
            var orderItems = mainOrder.OrderItems.Where(x => x.ParentItemId == null).ToList();
            var result = new List<PrintOrderData>();
            // Types 400–599 get per-dish filtering per outlet; any other type goes to the else
            // branch, which gives every outlet the full top-level item list. Example: type 450 is
            // filtered and then passed to GetOrderPrintData with the outlet's config unchanged.
            // Type 520 is filtered the same way but then printed with one call per dish or child
            // dish.
            if (((int)ticketType >= 400 && (int)ticketType < 500) || ((int)ticketType >= 500 && (int)ticketType < 600))
            {
                foreach (var item in ticketOutVModels)
                {
                    var subItems = new List<OrderItemData>();

                    // config is null when the outlet has no config entry for this ticket type.
                    var config = item.TicketOut.TicketConfigs.Find(x => x.TicketType == (int)ticketType);

                    // With DishMappingType 0 every top-level item is taken unfiltered. subItems
                    // then refers to the same list, and no item is cloned.
                    if (item.TicketOut.DishMappingType == 0)
                    {
                        subItems = orderItems;
                    }
                    else
                    {
                        // The id sets for each mapping type are built once per outlet. They are
                        // then passed to IsNeedPrintItem for every item and child item checked
                        // below.
                        var dishPrintIds = item.TicketOutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.FoodDish).Select(x => (long)x.ItemId).ToHashSet();
                        var classPrintIds = item.TakeoutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.DishCategory).Select(x => x.ItemId).ToHashSet();
                        var stallPrintIds = item.TakeoutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.Grouping).Select(x => x.ItemId).ToHashSet();
                        var shiftPrintIds = item.TakeoutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.ShiftPrinter).Select(x => x.ItemId).ToHashSet();
                        var platformPrintIds = item.TakeoutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.TakeoutPlatform).Select(x => x.ItemId).ToHashSet();
                        var specialDishes = item.TicketOutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.FoodDish).Select(x => (long)x.ItemId).ToHashSet();
                        var specialSubDishes = item.TicketOutDetails.Where(x => x.MappingType == (int)TicketOutMappingType.SubDish).Select(x => (long)x.ItemId).ToHashSet();

                        foreach (var orderItem in orderItems)
                        {
                            // Each item is deep-cloned so child items can be removed for this
                            // outlet without changing the shared order or other outlets' results.
                            var cloneItem = orderItem.DeepCloneByEmit();

                            // 如果是套餐
                            if (cloneItem.PackageFlag == OrderDishPackageFlag.PackageMain)
                            {
                                // Rejected package children are removed in place, and i steps back
                                // so the next child, now at the same index, is not skipped. A
                                // rejected child with ItemId 90000000 is kept when the outlet's
                                // IsPrintNetDish is 1.
                                for (int i=0;i<cloneItem.ChildItems.Count;i++)
                                {
                                    var subItem = cloneItem.ChildItems[i];
                                    var b = IsNeedPrintItem(mainOrder, item, subItem, dishPrintIds, specialDishes, specialSubDishes, classPrintIds, stallPrintIds, shiftPrintIds, platformPrintIds);
                                    if (!b && item.TicketOut.IsPrintNetDish == 1 && subItem.ItemId == 90000000)
                                    { 
                                    }
                                    else
                                    {
                                        if (!b)
                                        {
                                            cloneItem.ChildItems.Remove(subItem);
                                            i--;
                                        }
                                    }
                                }

                                // The package is added only if at least one child remains; the
                                // package main item itself is never checked.
                                if (cloneItem.ChildItems.Count > 0)
                                {
                                    subItems.Add(cloneItem);
                                }
                                
                            }
                            else if (cloneItem.MultiFlag == OrderDishMultiFlag.Multi && cloneItem.ChildItems?.Count > 0)
                            {
                                // For multi items, rejected children are collected first and
                                // removed after the loop, so the index loop is not disturbed.
                                var removeSubItem = new List<OrderItemData>();
                                for (int i = 0; i < cloneItem.ChildItems.Count; i++)
                                {
                                    var subItem = cloneItem.ChildItems[i];
                                    var b = IsNeedPrintItem(mainOrder, item, subItem, dishPrintIds, specialDishes, specialSubDishes, classPrintIds, stallPrintIds, shiftPrintIds, platformPrintIds);
                                    if (!b)
                                    {
                                        removeSubItem.Add(subItem);
                                    }
                                }
                                // If every child is rejected, the parent's own check decides, and
                                // it is added with all its children still attached. Example: 3
                                // children, all rejected, means the parent is checked. 3 children
                                // with 1 rejected means that one is removed and the parent is
                                // added with 2 children, unchecked.
                                if (removeSubItem.Count == cloneItem.ChildItems.Count)
                                {
                                    var b1 = IsNeedPrintItem(mainOrder, item, cloneItem, dishPrintIds, specialDishes, specialSubDishes, classPrintIds, stallPrintIds, shiftPrintIds, platformPrintIds);
                                    if (b1) subItems.Add(cloneItem);
                                }
                                else
                                {
                                    foreach (var removeitem in removeSubItem)
                                    {
                                        cloneItem.ChildItems.Remove(removeitem);
                                    }
                                    subItems.Add(cloneItem);
                                }
                            }
                            else
                            {
                                var b = IsNeedPrintItem(mainOrder, item, cloneItem, dishPrintIds, specialDishes, specialSubDishes, classPrintIds, stallPrintIds, shiftPrintIds, platformPrintIds);
                                // A plain item is printed if it passes the check, or if its ItemId
                                // is 90000000 and the outlet's IsPrintNetDish is 1.
                                if (b || (item.TicketOut.IsPrintNetDish == 1 && orderItem.ItemId == 90000000))
                                {
                                    subItems.Add(cloneItem);
                                }
                            }
                        }
                    }

                    // An outlet with no remaining items produces no print data.
                    if (subItems?.Count > 0)
                    {
                        if ((int)ticketType >= 400 && (int)ticketType < 500)
                        {
                            var resultData = GetOrderPrintData(mainOrder.Order, subItems, ticketType, config, item);
                            result.AddRange(resultData);
                        }
                        else if ((int)ticketType >= 500 && (int)ticketType < 600)
                        {
                            // The outlet's config is overwritten with fixed settings before the
                            // one-dish-per-call printing below.
                            config.MergeSameDish = 0;
                            config.PrintType = 1;
                            config.FeedingPrintType = 0;
                            config.MergePackageSameSubDish = 0;
                            config.PackageSubDishPrintType = 1;
                            config.PracticePrintType = 0;

                            // Each dish goes to GetOrderPrintData alone. An item with children
                            // sends each child alone instead and is not passed itself. Example: a
                            // package with 2 kept children yields two calls, one per child.
                            foreach (var subItem in subItems)
                            {
                                if (subItem.ChildItems?.Count > 0)
                                {
                                    foreach (var itemChild in subItem.ChildItems)
                                    {
                                        var resultData = GetOrderPrintData(mainOrder.Order, new List<OrderItemData> { itemChild }, ticketType, config, item);
                                        result.AddRange(resultData);
                                    }
                                }
                                else
                                {
                                    var resultData = GetOrderPrintData(mainOrder.Order, new List<OrderItemData> { subItem }, ticketType, config, item);
                                    result.AddRange(resultData);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in ticketOutVModels)
                {
                    var config = item.TicketOut.TicketConfigs.Find(x => x.TicketType == (int)ticketType);
                    // Outside 400–599 nothing is filtered. Each outlet gets a new OrderModel built
                    // from the order, its fees and the top-level items, and the same item list in
                    // OrderItems.
                    result.Add(new PrintOrderData
                    {
                        OrderModel = new OrderModel(mainOrder.Order, mainOrder.OrderFees, orderItems),
                        PrintConfig = config,
                        TicketOutVModel = item,
                        OrderItems = orderItems,
                        TicketType = ticketType,
                    });
                }
            }
            return await ValueTask.FromResult(result);
        }


        public async Task PrintOrderCoupon(MemberBuyCouponPackageResponse orderInfo)
        {
          
        }
    }
}
