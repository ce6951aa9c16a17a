/*
 * Turns a collection of kitchen orders into print-queue entries for kitchen printers. The
 * constructor loads the kitchen print schemes and sorts them by bill type into total, single and
 * table lists. PrintKitBill then builds table bills, drops extra combo dishes that share a
 * department, builds total and single bills, and adds bills for schemes linked to dishes by
 * extension settings. Last, it numbers the entries and writes them to the local or the normal
 * queue. GetTotalBill and GetSingelBill attach orders to the scheme lists that the extension step
 * later reads, so they must run first. The grid methods build table-bill layouts directly for
 * local printing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    internal class KitOfferDeal
    {
        /// <summary>
        /// Schemes loaded once in the constructor; each one is wrapped in a PrintAllotBill by
        /// AddPrintAllot.
        /// </summary>
        private KitchenOfferCollection _kitchenOfferColl;
        /// <summary>
        /// Chooses CreateLocalKitPrtQueue over CreateKitPrtQueue at the end of PrintKitBill, and is
        /// also passed to LoadAllKitOffer.
        /// </summary>
        private bool _isLocalPrint;

        /// <summary>
        /// Scheme wrappers by bill type. When multi-table merging is off, GetTotalBill and
        /// GetSingelBill replace the total and single lists with per-order copies, so later calls
        /// on the same instance start from those copies.
        /// </summary>
        private List<PrintAllotBill> _listTotalPrintAllotBill = new List<PrintAllotBill>();
        private List<PrintAllotBill> _listTablePrintAllotBill = new List<PrintAllotBill>();
        private List<PrintAllotBill> _listSinglePrintAllotBill = new List<PrintAllotBill>();
        /// <summary>
        /// Extension bills from the most recent PrintKitBill call; each list is reassigned there
        /// rather than added to across calls.
        /// </summary>
        private List<PrintAllotBill> _addedSinglePrintAllotBill = new List<PrintAllotBill>();
        private List<PrintAllotBill> _addedTotalPrintAllotBill = new List<PrintAllotBill>();
        public KitOfferDeal(bool isLocalPrint = false)
        {
            // Scheme loading and sorting happen here once, so scheme changes are seen only by a
            // new instance.
            _isLocalPrint = isLocalPrint;
            this._kitchenOfferColl = new KitchenOfferCollection();
            this._kitchenOfferColl.LoadAllKitOffer(isLocalPrint);
            AddPrintAllot();
        }

        /// <summary>
        /// 创建方案
        /// </summary>
        private void AddPrintAllot()
        {
            // Schemes of types CallUpAllBill, CashBill or any unlisted value are dropped, so they
            // never produce bills through this class.
            foreach (KitchenOffer offer in _kitchenOfferColl)
            {
                PrintAllotBill printAllot = new PrintAllotBill(offer);
                PrtBillType printBillType = (PrtBillType)offer.KitOfferMaster.PrintBillType;
                switch (printBillType)
                {
                    case PrtBillType.TotalBill:
                        _listTotalPrintAllotBill.Add(printAllot);
                        break;
                    case PrtBillType.SigleBill:
                        _listSinglePrintAllotBill.Add(printAllot);
                        break;
                    case PrtBillType.TableBill:
                        _listTablePrintAllotBill.Add(printAllot);
                        break;
                    case PrtBillType.CallUpAllBill:
                    case PrtBillType.CashBill:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only call-up-all collections are filtered, through FilterCallUpAllWithoutReturnAndDone;
        /// any other print type passes through unchanged.
        /// </summary>
        public void FilterKitOrderCollection(KitOrderCollection kitOrderCollect)
        {
            if (kitOrderCollect.KitPrintType == KitPrintType.CallUpAll)
            {
                kitOrderCollect.FilterCallUpAllWithoutReturnAndDone();
            }
        }

        /// <summary>
        /// 打印菜品
        /// </summary>
        /// <param name="kitOrderCollect"></param>
        /// <returns></returns>
        public List<LocalPrintReturnResult> PrintKitBill(KitOrderCollection kitOrderCollect)
        {
            var listQueue = new List<KitPrtQueueInfo>();
            var listStr = new List<LocalPrintReturnResult>();
            // One stopwatch is reused for each bill kind; it only feeds the debug timing logs.
            Stopwatch stopwatch = new Stopwatch();
            // Filtering runs first, so the table, total and single bills all see the same reduced
            // collection.
            FilterKitOrderCollection(kitOrderCollect);
            #region 台单
            if (kitOrderCollect.IsPrintTableBill)
            {
                stopwatch.Start();
                if (PrintSetting.Instance.KitAuto_Print_Table)
                {
                    // Table bills work on a deep clone because ValidateTableBill can clear or
                    // replace an order's ListOrderLine. This keeps those changes out of the
                    // collection used for the total and single bills below.
                    KitOrderCollection cloneCollection = kitOrderCollect.DeepClone();
                    // With TableBillMerge on, all orders become one merged order and one table
                    // bill; otherwise each order gets its own.
                    if (PrintSetting.Instance.TableBillMerge)
                    {
                        KitOrderInfo kitOrderInfo = cloneCollection.MergeListKitOrders();
                        listQueue.AddRange(GetTableBillQueue(kitOrderInfo));
                    }
                    else
                    {
                        cloneCollection.ListKitOrders.ForEach(kitOrderInfo =>
                        {
                            listQueue.AddRange(GetTableBillQueue(kitOrderInfo));
                        });
                    }
                }
                stopwatch.Stop();
                LogUtil.Debug("生成台单耗时：" + stopwatch.ElapsedMilliseconds + "ms");
            }
            #endregion
            #region 同部门拼菜处理
            // The combo-dish pass runs only if some order line is a CohereDish. It runs after the
            // table bill, so table bills still list every combo dish.
            if (kitOrderCollect.ListKitOrders.Exists(t => t.ListOrderLine.Exists(d => d.ExtendItemType == (int)OrderDishExtendItemType.CohereDish)))
            {
                foreach (KitOrderInfo kitOrderInfo in kitOrderCollect.ListKitOrders)
                {
                    // Maps a combo group id (ExtendItemId) to the lines to remove from this order.
                    // Each group is worked out once, on the first dish seen with that id.
                    Dictionary<long, List<OrderDish>> dishDic = new Dictionary<long, List<OrderDish>>();
                    foreach (OrderDish dish in kitOrderInfo.ListOrderLine)
                    {
                        //获取同一拼菜中退货状态相同的菜品
                        List<OrderDish> mergDishList = kitOrderInfo.ListOrderLine.FindAll(t => t.ExtendItemType == (int)OrderDishExtendItemType.CohereDish &&
                        t.ExtendItemId == dish.ExtendItemId && dish.ExtendItemId > 0 && t.IsReturn == dish.IsReturn);

                        //拼菜中菜品的做法合并
                        string requestStr = string.Join(",", mergDishList.Select(t => t.DishName + "x" + t.DishNum.ToString("g0")));
                        // The dish's own combo-type requests are replaced by one request at index
                        // 0. That request joins their names and appends the group's dishes, for
                        // example combo dishes A x1 and B x2 give the suffix "(Ax1,Bx2)". Dishes
                        // with no combo-type request keep their list as is.
                        var dishRequestItem = dish.DishRequestList.FindAll(t => t.ExtendItemType == (int)OrderDishExtendItemType.CohereDish);
                        if (dishRequestItem.Count > 0)
                        {
                            dish.DishRequestList.RemoveAll(t => t.ExtendItemType == (int)OrderDishExtendItemType.CohereDish);
                            var reqStr = string.Join(",", dishRequestItem.Select(t => t.RequestName));
                            dish.DishRequestList.Insert(0, new OrderDishRequestMappingInfo()
                            {
                                MappingId = SnowFlakeUtil.GetId(),
                                ExtendItemId = 0,
                                ExtendItemType = 0,
                                RequestName = $"拼菜做法:{reqStr}({requestStr})"
                            });
                        }

                        //一个拼菜的菜品，不可能出现在同部门下
                        if (!dishDic.ContainsKey(dish.ExtendItemId))
                        {
                            // Dishes with ExtendItemId 0 match nothing in mergDishList, so key 0
                            // maps to an empty list and removes nothing.
                            dishDic[dish.ExtendItemId] = new List<OrderDish>();
                            //打印总单分单排除的菜品，去掉同部门退货
                            foreach (int departmentId in mergDishList.GroupBy(g => g.DepartmentId).Select(g => g.Key).ToList().Where(t => t > 0))
                            {
                                // Within a group, the first dish of each positive department is
                                // kept and the rest are marked. For example, A and B in department
                                // 5 and C in department 7 mark only B. Dishes with department 0
                                // are never marked.
                                dishDic[dish.ExtendItemId].AddRange(mergDishList.Where(t => t.DepartmentId == departmentId).Skip(1));
                            }
                        }
                    }

                    // Removal waits until the scan ends because the loop above is still
                    // enumerating ListOrderLine.
                    foreach (var deleteOs in dishDic.Values)
                    {
                        foreach (var deleteO in deleteOs)
                        {
                            kitOrderInfo.ListOrderLine.Remove(deleteO);
                            LogUtil.Warn("拼菜[" + deleteO.DishName + "]不打印总单和分单，因为存在同部门的商品");
                        }
                    }
                }
            }
            #endregion
            #region 总单
            // Only total bills produced here and by the total extension step are returned in
            // listStr with type KitTotalBill; table bills go to the queue only.
            if (kitOrderCollect.IsPrintTotalBill)
            {
                stopwatch.Restart();
                // Must run before the extension step: it gives _listTotalPrintAllotBill the orders
                // that GetExtendPrintAllotBill looks up.
                List<KitPrtQueueInfo> listTotalQueue = GetTotalBill(kitOrderCollect);
                listTotalQueue.ForEach(o =>
                {
                    listStr.Add(new LocalPrintReturnResult()
                    {
                        Type = KitPrintWayType.KitTotalBill,
                        PrintContent = o.PrintContent
                    });
                });
                listQueue.AddRange(listTotalQueue);
                stopwatch.Stop();
                LogUtil.Debug("生成总单耗时：" + stopwatch.ElapsedMilliseconds + "ms");
            }
            #endregion
            #region 分单
            if (kitOrderCollect.IsPrintSingelBill)
            {
                stopwatch.Restart();
                // Must run before the extension step for the same reason, for
                // _listSinglePrintAllotBill.
                List<KitPrtQueueInfo> listSingelQueue = GetSingelBill(kitOrderCollect);
                listSingelQueue.ForEach(o =>
                {
                    listStr.Add(new LocalPrintReturnResult()
                    {
                        Type = KitPrintWayType.KitSigleBill,
                        PrintContent = o.PrintContent
                    });
                });
                listQueue.AddRange(listSingelQueue);
                stopwatch.Stop();
                LogUtil.Debug("生成分单耗时：" + stopwatch.ElapsedMilliseconds + "ms");
            }
            #endregion
            #region 附加打印机
            // Scheme headers, scheme items and printers are read once and shared by both extension
            // passes below.
            var listKitOfferMaster = PrintBiz.Instance.GetPrtKitOfferList();
            var listKitOfferItem = PrintBiz.Instance.GetAllKitOfferDetailList();
            var listPrinter = ObjectCopyUtil.DeepCloneByEmit<List<PosPrinterInfo>>(PrintBiz.Instance.FindPrinterList());

            // The local printer model is added so an extension scheme whose PrinterId points to it
            // still finds a printer.
            listPrinter.Add(PrtUnitl.LocalPrinterModel);
            #endregion
            #region 总单附加打印机
            if (kitOrderCollect.IsPrintTotalBill)
            {
                // Extension total bills are collected from dishes in both the total-scheme copies
                // and the single-scheme copies; only schemes whose own type is TotalBill are used.
                _addedTotalPrintAllotBill = GetExtendPrintAllotBill(kitOrderCollect, _listTotalPrintAllotBill, listKitOfferMaster, listKitOfferItem, listPrinter, PrtBillType.TotalBill);
                _addedTotalPrintAllotBill.AddRange(GetExtendPrintAllotBill(kitOrderCollect, _listSinglePrintAllotBill, listKitOfferMaster, listKitOfferItem, listPrinter, PrtBillType.TotalBill));

                List<KitPrtQueueInfo> listTotalQueue = new List<KitPrtQueueInfo>();
                _addedTotalPrintAllotBill.ForEach(printAllot =>
                {
                    listTotalQueue.AddRange(printAllot.GetTotalBill());
                });
                listTotalQueue.ForEach(o =>
                {
                    listStr.Add(new LocalPrintReturnResult()
                    {
                        Type = KitPrintWayType.KitTotalBill,
                        PrintContent = o.PrintContent
                    });
                });
                listQueue.AddRange(listTotalQueue);
            }

            #endregion
            #region 分单附加打印机
            if (kitOrderCollect.IsPrintSingelBill)
            {
                // Same as the total pass, but only extension schemes of type SigleBill are used.
                _addedSinglePrintAllotBill = GetExtendPrintAllotBill(kitOrderCollect, _listTotalPrintAllotBill, listKitOfferMaster, listKitOfferItem, listPrinter, PrtBillType.SigleBill);
                _addedSinglePrintAllotBill.AddRange(GetExtendPrintAllotBill(kitOrderCollect, _listSinglePrintAllotBill, listKitOfferMaster, listKitOfferItem, listPrinter, PrtBillType.SigleBill));

                List<KitPrtQueueInfo> listSigelQueue = new List<KitPrtQueueInfo>();
                _addedSinglePrintAllotBill.ForEach(printAllot =>
                {
                    listSigelQueue.AddRange(printAllot.GetSigelBill());
                });
                listSigelQueue.ForEach(o =>
                {
                    listStr.Add(new LocalPrintReturnResult()
                    {
                        Type = KitPrintWayType.KitSigleBill,
                        PrintContent = o.PrintContent
                    });
                });
                listQueue.AddRange(listSigelQueue);
            }
            #endregion
            // PrtSort numbers entries from 1 in build order: table, total, single, extension
            // total, extension single. For example, 2 table and 3 total entries get sorts 1 to 5.
            int sort = 1;
            listQueue.ForEach(o =>
            {
                o.PrtSort = sort;
                o.CreatedBy = kitOrderCollect.OperaterPersonUserId;
                // Every entry gets its own RMSDateTime.Now read; the stamps are not shared.
                o.CreatedOn = RMSDateTime.Now;
                o.TerminalId = kitOrderCollect.TerminalId;
                sort++;
            });
            if (_isLocalPrint)
            {
                PrintBiz.Instance.CreateLocalKitPrtQueue(listQueue);
            }
            else
            {
                PrintBiz.Instance.CreateKitPrtQueue(listQueue);
            }
            // The returned list holds only total and single bill content, in the same order as
            // those bills were queued.
            return listStr;
        }

        #region 总单
        /// <summary>
        /// 获取总单
        /// </summary>
        private List<KitPrtQueueInfo> GetTotalBill(KitOrderCollection kitOrderCollect)
        {
            List<KitPrtQueueInfo> listTotalQueue = new List<KitPrtQueueInfo>();
            // With KitTotalMultiTable on, the orders are merged and the original scheme wrappers
            // take the merged order directly; wrappers whose SetKitOrder returns false add
            // nothing.
            if (PrintSetting.Instance.KitTotalMultiTable)
            {
                KitOrderInfo kitOrderInfo = kitOrderCollect.MergeListKitOrders();
                _listTotalPrintAllotBill.ForEach(printAllot =>
                {
                    if (printAllot.SetKitOrder(kitOrderInfo))
                    {
                        listTotalQueue.AddRange(printAllot.GetTotalBill());
                    }
                });
            }
            else
            {
                // Without merging, each order is paired with each scheme through a fresh copy. For
                // example, 2 orders and 3 schemes give up to 6 copies.
                if (_listTotalPrintAllotBill.Count > 0)
                {
                    List<PrintAllotBill> listPrintAllotBill = new List<PrintAllotBill>();
                    for (int i = 0; i < kitOrderCollect.ListKitOrders.Count; i++)
                    {
                        _listTotalPrintAllotBill.ForEach(printAllot =>
                        {
                            // Skips an order and scheme pair already made in this pass. After an
                            // earlier call, the list holds several copies of each scheme, and this
                            // keeps one bill per order and scheme. Copies with a null KitOrder are
                            // not counted.
                            if (listPrintAllotBill.Exists(t => t.KitOrder != null && t.KitOrder.OrderInfo.OrderId == kitOrderCollect.ListKitOrders[i].OrderInfo.OrderId
                                && t.KitOffer.KitOfferMaster.KitchenOfferId == printAllot.KitOffer.KitOfferMaster.KitchenOfferId))
                            {
                                return;
                            }
                            PrintAllotBill tmpPrintAllot = new PrintAllotBill(printAllot.KitOffer);
                            // A copy is kept even when SetKitOrder fails, so the list size does
                            // not depend on which orders matched.
                            if (tmpPrintAllot.SetKitOrder(kitOrderCollect.ListKitOrders[i]))
                            {
                                listTotalQueue.AddRange(tmpPrintAllot.GetTotalBill());
                            }
                            listPrintAllotBill.Add(tmpPrintAllot);
                        });
                    }
                    // The list is replaced by the copies, so it carries the orders that
                    // GetExtendPrintAllotBill reads later in the same call.
                    _listTotalPrintAllotBill = listPrintAllotBill;
                }
            }
            return listTotalQueue;
        }


        /// <summary>
        /// 创建需要附加打印机的模型
        /// </summary>
        private List<PrintAllotBill> GetExtendPrintAllotBill(KitOrderCollection kitOrderCollect, List<PrintAllotBill> list, List<PosKitchenOfferInfo> listKitOfferMaster, List<PosKitchenOfferDetailInfo> listKitOfferItem, List<PosPrinterInfo> listPrinter, PrtBillType printType)
        {

            //只有分单和总单有附加打印机
            if ((printType != PrtBillType.TotalBill
                && printType != PrtBillType.SigleBill) ||
                list == null || list.Count == 0)
            {
                // This early return also means the list is non-empty when FirstOrDefault is used
                // further down.
                return new List<PrintAllotBill>();
            }

            List<PrintAllotBill> results = new List<PrintAllotBill>();

            #region 构建
            list.ForEach(o =>
            {
                // A scheme copy with no order, or one whose order is not in this collection, is
                // skipped. Copies that did not take an order can have a null KitOrder, so the
                // lookup is only made when SetKitOrder has set it.
                KitOrderInfo cloneOrder = o.KitOrder == null ? null : kitOrderCollect.ListKitOrders.Find(t => t.OrderInfo.OrderId == o.KitOrder.OrderInfo.OrderId);
                if (cloneOrder == null)
                {
                    return;
                }

                // Merged-order lines already given to an extension bill; its scope is one source
                // scheme copy, so each line goes to at most one extension bill per copy.
                List<long> usedMergeOrderDishIds = new List<long>();
                foreach (OrderDish dish in cloneOrder.ListOrderLine)
                {

                    // The source scheme must accept the dish, leaving extensions aside, for the
                    // dish's floor; otherwise none of its extensions apply.
                    if (!o.KitOffer.CanPrintOrderDishExcludeExtend(dish, cloneOrder.DiningTable.FloorId))
                    {
                        continue;
                    }

                    o.KitOffer.ListExtendDishColl.ListAddDishExtend.ForEach(dishExtend =>
                    {
                        // An extension matches by dish id or by dish type id, and each check
                        // counts only when that id is positive.
                        if (!((dishExtend.extendInfo.DishId > 0 && dishExtend.extendInfo.DishId == dish.Dish.DishId) || (dishExtend.extendInfo.DishTypeId > 0 && dishExtend.extendInfo.DishTypeId == dish.Dish.DishTypeId)))
                        {
                            return;
                        }

                        // The target scheme must have the requested bill type, so a total pass
                        // never uses a single scheme and the reverse.
                        var kitoffer = listKitOfferMaster.Find(m => m.KitchenOfferId == dishExtend.NewOfferId && m.PrintBillType == (int)printType);
                        if (kitoffer == null)
                        {
                            return;
                        }

                        // Targets with no print format, no detail items or a missing printer are
                        // skipped; the last two cases are logged.
                        if (kitoffer.PrintFormatId <= 0)
                        {
                            return;
                        }

                        var items = listKitOfferItem.FindAll(item => item.KitchenOfferId.Equals(kitoffer.KitchenOfferId));

                        var printer = listPrinter.Find(p => p.PrinterId.Equals(kitoffer.PrinterId));

                        if (items == null || items.Count <= 0)
                        {
                            LogUtil.Warn(string.Format("打印方案：{0} 无商品打印项！", kitoffer.OfferName));
                            return;
                        }

                        if (printer == null)
                        {
                            LogUtil.Warn(string.Format("打印方案：{0} 打印机：{1}  未找到！", kitoffer.OfferName, kitoffer.PrinterId));
                            return;
                        }

                        // Each matching dish and extension makes its own bill, built from the
                        // source copy's order and the dish id.
                        PrintAllotBill bill = new PrintAllotBill(new KitchenOffer(kitoffer, items, new KitchenOfferCollection(), printer), o.KitOrder, dish.OrderDishId);

                        // A comma in SerialNo marks a merged order. Its lines become the current
                        // dishes that are this dish or were merged into it and are not yet used.
                        // If that set is empty, the dish itself is used.
                        if (bill.KitOrder.SerialNo.Contains(","))
                        {
                            bill.KitOrder.ListOrderLine = o.CurrentOrderDishes.FindAll(m => (m.OrderDishId == dish.OrderDishId || m.MergeOrderDishIds.Contains(dish.OrderDishId))
                            && !usedMergeOrderDishIds.Contains(m.OrderDishId));
                            usedMergeOrderDishIds.AddRange(bill.KitOrder.ListOrderLine.Select(m => m.OrderDishId));
                            if (bill.KitOrder.ListOrderLine.Count == 0)
                            {
                                bill.KitOrder.ListOrderLine.Add(dish);
                            }
                        }
                        results.Add(bill);
                    });
                }
            });
            #endregion

            //未开启总单多单合并打印，且存在分组订单的情况
            if (kitOrderCollect.ListKitOrders.Exists(a => a.OrderInfo.GroupSerial > 0) && PrintSetting.Instance.KitTotalMultiTable == false)
            {
                return results;
            }
            //开启了总单多单合并打印，需要和原来相同的总单打印合并，例如购物车和单独开单的情景 
            if (list.FirstOrDefault().KitOffer.KitOfferMaster.PrintBillType == (int)PrtBillType.TotalBill && printType == PrtBillType.TotalBill)
            {
                Dictionary<IGrouping<long, PrintAllotBill>, List<PrintAllotBill>> totalDicBill = results.GroupBy(k => k.KitOffer.KitOfferMaster.KitchenOfferId).ToDictionary(k => k, v => v.ToList());
                //过滤同方案数据
                List<PrintAllotBill> totalResults = new List<PrintAllotBill>();
                foreach (IGrouping<long, PrintAllotBill> mealHead in totalDicBill.Keys)
                {
                    if (totalDicBill[mealHead].Count > 0)
                    {
                        // The first bill of each scheme takes the lines of the others through
                        // MergeOrderList, and only that first bill is returned.
                        PrintAllotBill totalPrintBillData = totalDicBill[mealHead].First();
                        for (int i = 1; i < totalDicBill[mealHead].Count; i++)
                        {
                            totalPrintBillData.KitOrder.MergeOrderList(totalDicBill[mealHead][i].KitOrder.ListOrderLine);
                        }
                        totalResults.Add(totalPrintBillData);
                    }
                }
                return totalResults;

            }
            return results;
        }

        #endregion

        #region 分单

        /// <summary>
        /// 获取分单
        /// </summary>
        private List<KitPrtQueueInfo> GetSingelBill(KitOrderCollection kitOrderCollect)
        {
            // Works like GetTotalBill, but uses KitSingleMultiTable, the single-scheme list and
            // GetSigelBill.
            List<KitPrtQueueInfo> listSigelQueue = new List<KitPrtQueueInfo>();
            if (PrintSetting.Instance.KitSingleMultiTable)
            {
                KitOrderInfo kitOrderInfo = kitOrderCollect.MergeListKitOrders();
                _listSinglePrintAllotBill.ForEach(printAllot =>
                {
                    if (printAllot.SetKitOrder(kitOrderInfo))
                    {
                        listSigelQueue.AddRange(printAllot.GetSigelBill());
                    }
                });
            }
            else
            {
                if (_listSinglePrintAllotBill.Count > 0)
                {
                    List<PrintAllotBill> listPrintAllotBill = new List<PrintAllotBill>();
                    for (int i = 0; i < kitOrderCollect.ListKitOrders.Count; i++)
                    {
                        _listSinglePrintAllotBill.ForEach(printAllot =>
                        {
                            if (listPrintAllotBill.Exists(t => t.KitOrder != null && t.KitOrder.OrderInfo.OrderId == kitOrderCollect.ListKitOrders[i].OrderInfo.OrderId && t.KitOffer.KitOfferMaster.KitchenOfferId == printAllot.KitOffer.KitOfferMaster.KitchenOfferId))
                            {
                                return;
                            }

                            PrintAllotBill tmpPrintAllot = new PrintAllotBill(printAllot.KitOffer);
                            if (tmpPrintAllot.SetKitOrder(kitOrderCollect.ListKitOrders[i]))
                            {
                                listSigelQueue.AddRange(tmpPrintAllot.GetSigelBill());
                            }
                            listPrintAllotBill.Add(tmpPrintAllot);
                        });
                    }
                    _listSinglePrintAllotBill = listPrintAllotBill;
                }
            }
            return listSigelQueue;
        }
        #endregion

        /// <summary>
        /// 重新打印台单
        /// </summary>
        public bool RePrintKitTableBill(KitOrderCollection orderColl)
        {
            // Reprints always go to CreateKitPrtQueue, whatever _isLocalPrint is. Exceptions are
            // logged and turned into false, and true means only that the queue call returned.
            try
            {
                List<KitPrtQueueInfo> tablePrintQueue = new List<KitPrtQueueInfo>();
                // The orders are passed uncloned, so ValidateTableBill may clear or replace their
                // lines in the caller's collection.
                if (PrintSetting.Instance.TableBillMerge)
                {
                    KitOrderInfo kitOrderInfo = orderColl.MergeListKitOrders();
                    tablePrintQueue.AddRange(GetTableBillQueue(kitOrderInfo));
                }
                else
                {
                    foreach (KitOrderInfo kitOrderInfo in orderColl.ListKitOrders)
                    {
                        tablePrintQueue.AddRange(GetTableBillQueue(kitOrderInfo));
                    }
                }
                PrintBiz.Instance.CreateKitPrtQueue(tablePrintQueue);
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("重新打印台单出错（Method：RePrintKitTableBill）：" + ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// 获取本地台单打印Grid
        /// </summary>
        public List<PGrid> GetTableBillLocalGrid(KitOrderCollection orderColl, long tableBillFormat, bool forcePrint = false)
        {
            try
            {
                // One order failing validation or the local filter makes the whole result null,
                // and no grids are built for the other orders.
                foreach (KitOrderInfo kitOrderInfo in orderColl.ListKitOrders)
                {
                    if (!ValidateTableBill(kitOrderInfo))
                    {
                        return null;
                    }

                    if (!FilterLocalTableBill(kitOrderInfo))
                    {
                        return null;
                    }
                }

                // Grids are built only after every order has passed, from lines already reduced by
                // FilterLocalTableBill.
                if (PrintSetting.Instance.TableBillMerge)
                {
                    KitOrderInfo kitOrderInfo = orderColl.MergeListKitOrders();
                    return new List<PGrid>() { PrintUnitl.GetTableBillPrintGrid(tableBillFormat, kitOrderInfo) };
                }
                else
                {
                    List<PGrid> tableBillGrid = new List<PGrid>();
                    foreach (KitOrderInfo kitOrderInfo in orderColl.ListKitOrders)
                    {
                        tableBillGrid.Add(PrintUnitl.GetTableBillPrintGrid(tableBillFormat, kitOrderInfo));
                    }
                    return tableBillGrid;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取本地台单出错（Method：GetTableBillLocalGrid）：" + ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 获取开台单打印Grid
        /// </summary>
        public List<PGrid> GetOpenTableBillLocalGrid(KitOrderCollection orderColl, long tableBillFormat)
        {
            try
            {
                // Open-table grids skip validation and filtering: one grid per order, or null
                // after a logged exception.
                List<PGrid> tableBillGrid = new List<PGrid>();
                foreach (KitOrderInfo kitOrderInfo in orderColl.ListKitOrders)
                {
                    tableBillGrid.Add(PrintUnitl.GetOpenTableBillPrintGrid(tableBillFormat, kitOrderInfo));
                }
                return tableBillGrid;
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取本地台单出错（Method：GetTableBillLocalGrid）：" + ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Decides whether an order gets a table bill, and may change its lines. Only ReturnDish
        /// and TableBill print types can pass.
        /// </summary>
        private bool ValidateTableBill(KitOrderInfo kitOrderInfo)
        {
            if (kitOrderInfo.KitPrintType == KitPrintType.ReturnDish && !PrintSetting.Instance.KitTableReturnEnable)
            {
                // A return order with return table bills disabled has its lines cleared before
                // false is returned.
                kitOrderInfo.ListOrderLine.Clear();
                return false;
            }

            if (kitOrderInfo.KitPrintType == KitPrintType.ReturnDish
                || kitOrderInfo.KitPrintType == KitPrintType.TableBill)
            {
                // KitTableNumber decides how often to print: EveryTime always passes, FirstTime
                // passes only for the first order, and other values fail.
                switch (PrintSetting.Instance.KitTableNumber)
                {
                    case (int)PrintNumberType.EveryTime:
                        return true;
                    case (int)PrintNumberType.FirstTime:
                        if (kitOrderInfo.IsFirstOrder())
                        {
                            return true;
                        }
                        break;
                    case (int)PrintNumberType.Accumulate:
                        // Accumulate prints every dish ordered so far by replacing the current
                        // lines with a deep clone of ListAllOrderLine.
                        kitOrderInfo.ListOrderLine = ObjectCopyUtil.DeepClone(kitOrderInfo.ListAllOrderLine);
                        return true;
                }
            }

            return false;
        }

        private bool FilterLocalTableBill(KitOrderInfo kitOrderInfo)
        {
            // Local extension entries act as exclusions. An entry with DishTypeId 0 removes that
            // dish, and an entry with DishId 0 removes every dish of that type.
            var listLocalTableExtend = PrintBiz.Instance.GetLocalTablePrtKitOfferExtendList();
            if (listLocalTableExtend != null && listLocalTableExtend.Count > 0)
            {
                kitOrderInfo.ListOrderLine.RemoveAll(o => listLocalTableExtend.Exists(e => e.DishId == o.DishId && e.DishTypeId == 0) ||
                                                         listLocalTableExtend.Exists(e => e.DishId == 0 && e.DishTypeId == o.Dish.DishTypeId));
            }
            // Returns false when exclusion, or earlier changes, left the order with no lines, so
            // no empty table bill is built.
            if (kitOrderInfo.ListOrderLine.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty list when validation fails or when table bills are set to print from
        /// the kitchen side.
        /// </summary>
        private List<KitPrtQueueInfo> GetTableBillQueue(KitOrderInfo kitOrderInfo)
        {
            List<KitPrtQueueInfo> listTableQueue = new List<KitPrtQueueInfo>();
            if (!ValidateTableBill(kitOrderInfo))
            {
                return listTableQueue;
            }

            // A setting that does not convert to an int falls back to Kit, which queues nothing;
            // only POS builds table bills here.
            TableBillControlType tableControl = (TableBillControlType)TryConvertUtil.ToInt(PrintSetting.Instance.KitTablePrintMonent, (int)TableBillControlType.Kit);
            switch (tableControl)
            {
                case TableBillControlType.Kit:
                    break;
                case TableBillControlType.POS:
                    // The same table-scheme wrappers are reused for every order, and
                    // SetTableKitOrder reassigns them before each GetTableBill.
                    _listTablePrintAllotBill.ForEach(tablePrintAllotBill =>
                    {
                        if (tablePrintAllotBill.SetTableKitOrder(kitOrderInfo))
                        {
                            listTableQueue.AddRange(tablePrintAllotBill.GetTableBill());
                        }
                    });
                    break;
            }
            return listTableQueue;
        }
    }
}
