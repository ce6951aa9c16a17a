/*
 * Produces POS print output. This covers cashier receipts and tag labels printed locally in a
 * background task, and ready-to-pay bills that are either rendered to PGrid pages or queued for
 * kitchen printers. It also covers wine storage and retrieval slips and a pre-order dish bill.
 * Each path gets a data source from a business class and renders it through PrtEngine or PrintPage
 * with a print format id. The grids are then returned to the caller or sent to LocalPrint or the
 * kitchen queue. Receipt, tag and wine printing catch and log their print failures with LogUtil.
 * Several methods return null when there is nothing to print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.Services
{
    public class Printer
    {
        private static object _singleLock = new object();

        /// <summary>
        /// 重载方法，增加结账小票即时打印模板ID
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="openCash"></param>
        /// <param name="consumptionId"></param>
        /// <param name="isPrintTagBill"></param>
        /// <param name="isReprint"></param>
        /// <param name="config"></param>
        /// <param name="cashBillFormat"></param>
        public static void PrintOfCashierRelateAsync(long orderId, Action openCash, long consumptionId = 0, bool isPrintTagBill = false, bool isReprint = false, DeviceConfig config = null, long cashBillFormat = 0)
        {
            // Returns as soon as the task is scheduled; printing and the callback run later on a
            // pool thread. This outer catch only sees failures to start the task, not errors
            // raised inside it.
            try
            {
                Task.Factory.StartNew((data) =>
                {
                    PrintThreadArg arg = (PrintThreadArg)data;
                    try
                    {
                        // A reprint uses the configured reprint format. Otherwise an explicit
                        // cashBillFormat wins when positive: with isReprint false, cashBillFormat
                        // 0 and config.CashBillFormat 12 the result is 12, while cashBillFormat 7
                        // gives 7.
                        var cashBackFormatId = isReprint ? config.RePrintCashBillFormat : (cashBillFormat > 0 ? cashBillFormat : config.CashBillFormat);
                        // A zero format or zero PrintType skips the receipt, but tag printing and
                        // the callback still run.
                        if (cashBackFormatId > 0 && config.PrintType > 0)
                        {
                            var cashSources = ConsumptionSettle.GetPrintSourceOfCashier(arg.DiningOrderId, true, cashBackFormatId);
                            var pGrid = PrtEngine.Instance.GetCashBill(cashSources, cashBackFormatId);
                            var billType = isReprint ? PrtBillType.CashBill : PrtBillType.CashBill;
                            LocalPrint.Instance.PrintPOS(pGrid, billType, config);
                        }
                        /**
                         * 结账成功后，存在开启配置 即时打印标签 则进行即时打印
                         */
                        if (arg.IsPrintTagBill && arg.ConsumptionId > 0)
                        {
                            // Tag labels print only when the flag is set and the consumption id is
                            // positive; PrintTagBill looks up each order's data source and format
                            // itself.
                            var ods = OrderBiz.Instance.GetOrdersByConsumptionId(arg.ConsumptionId);
                            if (ods != null && ods.Count > 0)
                            {
                                // Each order under the consumption triggers a tag print with its
                                // own order id and business date.
                                ods.ForEach(order =>
                                {
                                    // An exception from PrintTagBill's data lookup escapes the
                                    // ForEach, so later orders are skipped and the error lands in
                                    // the catch below.
                                    PrintTagBill(order.OrderId, order.BusinessDate);
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("打印小票异常：" + ex.ToString());
                    }
                    // Runs after the catch, so the callback fires whether or not the receipt
                    // printed.
                    if (openCash != null)
                    {
                        openCash();
                    }
                }, new PrintThreadArg()
                {
                    DiningOrderId = orderId,
                    ConsumptionId = consumptionId,
                    IsPrintTagBill = isPrintTagBill
                });
            }
            catch (Exception ex)
            {
                LogUtil.Error("打印小票异常：" + ex.ToString());
            }
        }

        public static void PrintTagBill(long orderId, DateTime bizDate)
        {
            // The lookup sits outside the try, so its exceptions reach the caller; only rendering
            // and printing failures are logged here.
            var dataSource = PrintBiz.Instance.GetSnackTagDataSource(orderId, bizDate);

            try
            {
                if (dataSource != null && dataSource.Count > 0)
                {
                    // The tag format comes from DeviceConfig.Default, and each rendered grid is
                    // sent on its own with no device config.
                    PrtEngine.Instance.GetTagBill(dataSource, DeviceConfig.Default.TagBillFormat).ForEach(pGrid =>
                     {
                         LocalPrint.Instance.PrintPOS(pGrid, PrtBillType.TagBill, null);
                     });
                }
            }
            catch (Exception exception)
            {
                LogUtil.Error("打印标签小票异常：" + exception.ToString());
            }
        }

        /// <summary>
        /// 打印已下单账单
        /// </summary>
        /// <param name="orderId">账单Id</param>
        /// <param name="mergePrtType">桌位是否合并的打印类型</param>
        /// <param name="exTitle">扩展标题</param>
        /// <param name="tableName">桌架名，如果不为空，则桌架名为not null的桌体需要显示当前写单桌架</param>
        /// <returns>单据渲染后的图片集合</returns>
        public static List<PGrid> PrintOfReadyPay(long orderId, MergeTablePrtType mergePrtType, string exTitle, string tableName, PayQrCodeResult qrModel, bool isKitPrint = true, long readyPayFormatId = 0)
        {
            // Also returns null for an empty data source and after queuing to the kitchen, so a
            // null result does not by itself mean failure.
            if (orderId <= 0)
            {
                return null;
            }
            //判断是否需要会员预估优惠打印结账单
            bool isNeedPreerentialAmount = PrintBiz.Instance.FindPrintFormatDetailList(readyPayFormatId == 0 ? DeviceConfig.Default.ReadyPayFormat : readyPayFormatId).Exists(o => o.ItemCode == "MemberEstimatePreferentialAmount");
            var cashBillSource = ConsumptionSettle.GetPrintSourceOfReadPay(orderId, isNeedPreerentialAmount);
            if (cashBillSource == null || cashBillSource.Count == 0)
            {
                return null;
            }
            if (!String.IsNullOrWhiteSpace(exTitle))
            {
                // Every table's source gets the extra title, so all merged tables show it.
                cashBillSource.ForEach(p => p.ExtendTitle = exTitle);
            }
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                // Only the first source whose table name matches exactly is flagged as the current
                // table.
                var cashSource = cashBillSource.Find(o => string.Equals(o.TableName, tableName));
                if (cashSource != null)
                {
                    cashSource.isCurrentTable = true;//将该桌台标为正在写单桌台
                }
            }
            if (qrModel != null)
            {
                cashBillSource.ForEach(o =>
                {
                    // A QR value of "-1" is replaced with the text for network error, so the slip
                    // shows that instead of a code.
                    o.WxPayQRCode = (qrModel.QrCodeUrl == "-1" ? "网络异常" : qrModel.QrCodeUrl);
                    o.WxTableQrCode = (qrModel.TableQrCode == "-1" ? "网络异常" : qrModel.TableQrCode);
                    o.StoredValues = qrModel.StoredValueRulesDes;
                });
            }
            //根据系统参数来确定是打印结账单还是喜宴精品单
            if (PrintBiz.Instance.GetPrintParamConfig().PRINT_READYPAY_BILL_TYPE == 1 || !isKitPrint)
            {
                // Direct rendering happens when the system parameter is 1 or the caller turns off
                // kitchen printing. Any other parameter value sends the bill to kitchen printers
                // instead and returns null.
                return PrtEngine.Instance.GetReadyPayBill(cashBillSource, readyPayFormatId == 0 ? DeviceConfig.Default.ReadyPayFormat : readyPayFormatId, mergePrtType);
            }
            else
            {
                //1、处理已下单结账账单的票据头，并放入厨打队列
                CreateKitReadyPayBill(mergePrtType, cashBillSource);
                return null;
            }
        }

        /// <summary>
        /// 生成已下单账单，并放入厨打队列
        /// </summary>
        /// <param name="mergePrtType"></param>
        /// <param name="printSource"></param>
        private static void CreateKitReadyPayBill(MergeTablePrtType mergePrtType, List<CashDataSource> printSource)
        {
            // Only kitchen offers set up for table bills are considered. All offer details are
            // loaded once here and filtered per offer below.
            List<PosKitchenOfferInfo> kitList = PrintBiz.Instance.GetPrtKitOfferList().FindAll(o => o.PrintBillType == (int)PrtBillType.TableBill);
            List<PosKitchenOfferDetailInfo> detailList = PrintBiz.Instance.GetAllKitOfferDetailList();
            // The sources are regrouped according to the merge type. Rendering uses the regrouped
            // list, while matching against kitchen offers uses the original per-table sources.
            List<CashDataSource> currentPrintSource = PrtEngine.Instance.DisposeReadyPayBill(printSource, mergePrtType);
            var queueList = new List<KitPrtQueueInfo>();
            foreach (PosKitchenOfferInfo kit in kitList)
            {
                List<PosKitchenOfferDetailInfo> kitDetail = detailList.FindAll(o => o.KitchenOfferId == kit.KitchenOfferId);
                bool isPrint = false;
                foreach (var source in printSource)
                {
                    // An offer qualifies when any original source's table id appears among its
                    // detail ItemIds; the loop goes on after a match, but the result stays true.
                    if (kitDetail.Exists(o => o.ItemId == source.currentTableId))
                    {
                        isPrint = true;
                    }
                }
                if (isPrint)
                {
                    foreach (var cSource in currentPrintSource)
                    {
                        // Every regrouped source is rendered with the offer's own format, and a
                        // null grid is skipped.
                        PGrid pGrid = PrtEngine.Instance.GetPrintGrid(cSource, kit.PrintFormatId);
                        if (pGrid != null)
                        {
                            // Nothing is printed here; the entry only records the rendered content
                            // as a string, with NoPrint status, zero fail count and the offer's
                            // printer as both target and real printer.
                            var kPrintQueue = new KitPrtQueueInfo
                            {
                                KitType = -1,
                                BillType = (int)PrtBillType.TableBill,
                                PrinterId = kit.PrinterId,
                                BackPrinterId = 0,
                                SerialNo = cSource.SerialNo,
                                OrderTime = cSource.OpenTableTime,
                                DiningTableName = cSource.TableName,
                                KitOfferId = kit.KitchenOfferId,
                                StatusCode = (int)PrintStatus.NoPrint,
                                BillDishCount = cSource.ListOrderDish.Count,
                                BillDishNames = string.Empty,
                                BillDishUnit = 0,
                                CreatedBy = 0,
                                CreatedOn = DateTime.Now,
                                FailCount = 0,
                                FailReason = string.Empty,
                                IsAutoReprint = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                IsBackPrint = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                IsPrintAgain = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                IsReprint = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                PrintContent = pGrid.ConvertToStringFormat(),
                                PrintStatus = (int)PrintStatus.NoPrint,
                                PrintTime = DateTime.MinValue,
                                RealPrinterId = kit.PrinterId,
                            };
                            // A non-positive PrintNum is treated as 1, and that value is written
                            // back onto the offer object.
                            if (kit.PrintNum <= 0) kit.PrintNum = 1;
                            for (int i = 0; i < kit.PrintNum; i++)
                            {
                                // The same entry object is added PrintNum times; for example,
                                // PrintNum 2 puts it in the list twice.
                                queueList.Add(kPrintQueue);
                            }
                        }

                    }
                }

            }
            // All entries across offers and sources are created in one call, and nothing is
            // created when no offer matched.
            if (queueList.Count > 0)
            {
                PrintBiz.Instance.CreateKitPrtQueue(queueList);
            }
        }

        /// <summary>
        /// 打印存酒单
        /// </summary>
        /// <param name="saveId"></param>
        /// <param name="printBillId"></param>
        /// <returns></returns>
        public static List<PGrid> PrintSaveWine(long saveId, long printBillId)
        {
            // Outcomes differ: null when no data source exists, an empty list when printBillId is
            // not positive or rendering failed and was logged, otherwise one grid.
            List<PGrid> list = new List<PGrid>();

            var service = new WineStoreService(saveId);
            var source = service.GetWineStoreSavePrintDataSource();
            if (source == null)
            {
                return null;
            }

            if (printBillId > 0)
            {
                try
                {
                    var page = new PrintPage(printBillId, source, false);
                    PGrid pGrid = page.GetPrintGrid();
                    list.Add(pGrid);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("打印存酒单错误", ex);
                }
            }
            return list;
        }

        /// <summary>
        /// 打印取酒单
        /// </summary>
        /// <param name="fetchId"></param>
        /// <param name="printBillId"></param>
        /// <returns></returns>
        public static List<PGrid> PrintFetchWine(long fetchId, long printBillId)
        {
            List<PGrid> list = new List<PGrid>();

            // Same result rules as PrintSaveWine, but the data source is read by fetch id from
            // WineStoreBiz.
            var source = WineStoreBiz.Instance.GetFetchBillDataSource(fetchId);

            if (source == null)
            {
                return null;
            }

            if (printBillId > 0)
            {
                try
                {
                    var page = new PrintPage(printBillId, source, false);
                    PGrid pGrid = page.GetPrintGrid();
                    list.Add(pGrid);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("打印取酒单错误", ex);
                }
            }
            return list;
        }

        public static PGrid GetHuangOrPreOrderDishBillGrid(DiningOrderInfo orderInfo, DiningTableInfo table, List<OrderDishViewModel> currentOrderDishes, long printFormatId)
        {
            // The view models are converted once, and that list feeds the kitchen base source, the
            // sorting and the discount description below.
            var currentDishList = PrintUnitl.ConvertToOrderDishList(currentOrderDishes);
            var dataSource = new HuangOrderBillDataSource();

            // The logged-in user's staff id is cast to int and used both as the order taker and as
            // the operator.
            var currentOrderDisher = StaffBiz.Instance.GetStaffById((int)ServiceContext.Current.User.StaffId);
            var waiter = StaffBiz.Instance.GetStaffById(orderInfo.Waiter);
            PrintUnitl.GetKitBaseDataSource(dataSource, new KitOrderInfo()
            {
                CurrentOrderDisher = currentOrderDisher,
                DiningTable = table,
                IsMainTable = false,
                KitPrintType = KitPrintType.All,
                ListAllOrderLine = currentDishList.DeepCloneByEmit(),
                ListOrderLine = currentDishList.DeepCloneByEmit(),
                OpenTablePerson = StaffBiz.Instance.GetStaffById(orderInfo.CreatedBy).DeepCloneByEmit(),
                OperaterPerson = currentOrderDisher.DeepCloneByEmit(),
                OperatorTime = RMSDateTime.Now,
                OrderDisherList = new List<StaffInfo>() { currentOrderDisher },
                OrderInfo = orderInfo.DeepCloneByEmit(),
                RePrintType = RePrintType.None,
                ShopName = ShopConfig.Instance.ShopName,
                TableName = table?.TableName ?? "",
                TargetTabName = string.Empty,
                Waiter = waiter.DeepCloneByEmit(),
                OnlineOrder = null,
                Takeout = null,
                MtTakeout = null,
                ElmTakeout = null,
                OrgListOrderLine = currentDishList.DeepCloneByEmit(),
                WemallTakeout = null
            });
            dataSource.OrderDishTime = RMSDateTime.Now;
            dataSource.TableCardNo = orderInfo.TableCardNo;
            dataSource.DiningRemark = orderInfo.DiningRemark;
            dataSource.OrderDisherName = UserBiz.Instance.GetLoginNameAndRealNameByUserId((int)ServiceContext.Current.User.StaffId);
            dataSource.WaiterName = UserBiz.Instance.GetLoginNameAndRealNameByUserId(orderInfo.Waiter);
            // Package child lines are excluded, so a package counts only through its parent's sale
            // amount; both amount fields receive the same total.
            dataSource.ConsumptionAmount = currentOrderDishes.Where(t => !t.IsPackageDishChild).Sum(t => t.DishSaleAmount);
            dataSource.ConsumptionAmountAllDish = currentOrderDishes.Where(t => !t.IsPackageDishChild).Sum(t => t.DishSaleAmount);

            var orderDishList = PrintUnitl.SortListOrderDish(currentDishList);
            //预点单打印菜单按类型打印，需要重排序
            var prtByDishOrType = PrintSetting.Instance.PosBookPrtByDishOrType;
            var prtOrderType = (PrintDishGroupType)PrintSetting.Instance.PosBookGroup;
            // When pre-order printing is by type and the grouping is same dish same cook, each
            // line takes its dish's SortIndex as its type sort and its own SortIndex is set to
            // zero. The list is then reordered by type sort. Every line's Dish must be set here,
            // because .Value on a null throws.
            if (prtByDishOrType && prtOrderType == PrintDishGroupType.SameDishSameCook)
            {
                DishBiz.Instance.FindAllDishList();
                foreach (var OrderDish in orderDishList)
                {
                    OrderDish.OrderTypeSort = (int)(OrderDish?.Dish?.SortIndex).Value;
                    OrderDish.SortIndex = 0;
                }
                orderDishList = orderDishList.OrderBy(a => a.OrderTypeSort).ToList(); ;
            }
            dataSource.ListOrderDish = orderDishList;

            string discountDesc = string.Empty;
            string condiscountDesc = string.Empty;
            var cs = new ConsumptionSettle(orderInfo.OrderId);
            // Both descriptions come back through out parameters, and the first argument is passed
            // as null.
            ConsumptionBiz.Instance.GetConsumptionDiscountDesc(null, currentDishList, orderInfo, out discountDesc, out condiscountDesc);
            dataSource.DiscountDesc = discountDesc;
            dataSource.ConDiscountDesc = condiscountDesc;
            var timerCharges = DiningOrderTimerBiz.Instance.FindByOrderId(orderInfo.OrderId);
            //增加服务费
            var serviceFee = ConsumptionSettle.CalculateServiceFee(orderInfo, currentOrderDishes, table?.DiningTableTypeId ?? 0, cs.IsServiceFreeUseDiscounted, POSLocalDataCache.Instance.Dishes, timerCharges);
            // The fee uses the table's type id (0 when there is no table), whether the consumption
            // discounts the service fee, the cached dish list and the order's timer charges.
            dataSource.ServiceCost = serviceFee;
            // Called after every field is set, so the saved keys and values hold the final data
            // passed to the renderer.
            dataSource.SaveToPrintItemKeysAndValues();

            return PrtEngine.Instance.GetHuangOrderOrPreOrderDishBill(dataSource, printFormatId);
        }
    }
}
