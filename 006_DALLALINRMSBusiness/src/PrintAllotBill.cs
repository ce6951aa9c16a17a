/*
 * Turns one order into kitchen print jobs (KitPrtQueueInfo entries) for a single kitchen print
 * station: a table bill, a total bill, one ticket per dish line, or a cross-dish slip. The station
 * is fixed by the constructor, and a filtered deep clone of the order is loaded into _kitOrder by
 * SetKitOrder, SetTableKitOrder or the three-argument constructor; the first constructor leaves
 * _kitOrder null, so one of the Set methods must run before any Get method. Each Get method reads
 * _kitOrder, the station's KitOfferMaster settings and PrintSetting.Instance flags, and fills a
 * bill data source. PrtEngine renders that source to a PGrid, which GetPrintContent turns into the
 * string stored on the queue entry. Several steps change _kitOrder in place (filtering, sorting,
 * quantity overrides), so results depend on which methods already ran on the same instance.
 */
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using KitOfferInfo = DALLALIN.RMS.DTO.DataModel.KitchenOfferInfo;

namespace DALLALIN.RMS.Business
{
    public class PrintAllotBill
    {
        /// <summary>
        /// Station whose master settings (printer, format, copy count, per-type print switches)
        /// drive every bill built here.
        /// </summary>
        private KitchenOffer _kitOffer = null;
        /// <summary>
        /// Working copy of the order; the methods below filter, sort and change its lines in place.
        /// </summary>
        private KitOrderInfo _kitOrder = null;
        public KitOrderInfo KitOrder { get { return _kitOrder; } }

        public KitchenOffer KitOffer { get { return _kitOffer; } }

        /// <summary>
        /// Copy of the order lines taken in SetKitOrder before station filtering, so it still holds
        /// lines that this station does not print.
        /// </summary>
        public List<OrderDish> CurrentOrderDishes = new List<OrderDish>();

        /// <summary>
        /// Leaves _kitOrder null; call SetKitOrder or SetTableKitOrder before building any bill.
        /// </summary>
        public PrintAllotBill(KitchenOffer kitOffer)
        {
            this._kitOffer = kitOffer;
        }

        /// <summary>
        /// 转台时打印的构造，依据转台菜品转单
        /// </summary>
        /// <param name="kitOffer"></param>
        /// <param name="kitOrder"></param>
        /// <param name="orderDishId"></param>
        public PrintAllotBill(KitchenOffer kitOffer, KitOrderInfo kitOrder, long orderDishId)
        {
            // No station filter is applied here; the single dish line is chosen only by its id.
            this._kitOffer = kitOffer;
            _kitOrder = kitOrder.DeepClone();
            // Lines are taken from OrgListOrderLine rather than ListOrderLine, and every line
            // whose OrderDishId matches is kept.
            _kitOrder.ListOrderLine = _kitOrder.OrgListOrderLine.FindAll(orderDish => orderDish.OrderDishId == orderDishId);
        }

        public bool SetKitOrder(KitOrderInfo kitOrder)
        {
            // The floor is read from the caller's order before cloning; the filter below compares
            // each dish against it.
            int floorId = kitOrder.DiningTable.FloorId;
            //只是浅拷贝，会导致自己的order对象被修改。但修改的是orderDish的值，如数量，构建新的list
            _kitOrder = kitOrder.DeepClone();
            // Snapshot taken before the station filter, so it keeps all lines of the cloned order.
            CurrentOrderDishes = ObjectCopyUtil.DeepCloneByEmit(_kitOrder.ListOrderLine);
            // Without a station master record no filter runs and every line is kept.
            if (_kitOffer.KitOfferMaster != null)
            {
                //根据菜品的配送方式和private_floor过滤
                _kitOrder.ListOrderLine = _kitOrder.ListOrderLine.FindAll(new Predicate<OrderDish>((orderDish) => _kitOffer.CanPrintOrderDish(orderDish, floorId)));
            }
            // False tells the caller this station has nothing to print for the order.
            if (_kitOrder.ListOrderLine.Count <= 0)
                return false;
            return true;
        }

        public bool SetTableKitOrder(KitOrderInfo kitOrder)
        {
            // Returns before cloning, so an unconfigured table leaves _kitOrder as it was (null on
            // a fresh instance).
            if (!_kitOffer.IsExistsTableItemId(kitOrder.OrderInfo.DiningTableId))
            {
                return false;
            }
            _kitOrder = kitOrder.DeepClone();
            int floorId = kitOrder.DiningTable.FloorId;
            // Unlike SetKitOrder, this filters through CanTablePrintOrderDish with no check on
            // KitOfferMaster and does not refresh CurrentOrderDishes.
            _kitOrder.ListOrderLine = _kitOrder.ListOrderLine.FindAll(new Predicate<OrderDish>((orderDish) => _kitOffer.CanTablePrintOrderDish(orderDish, floorId)));
            if (_kitOrder.ListOrderLine.Count <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Builds the queue header shared by every bill type from the station master and the order;
        /// KitOfferMaster must be set because PrinterId and KitchenOfferId come from it.
        /// </summary>
        private KitPrtQueueInfo GetKitPrtQueueInfo(KitPrintWayType kitPrintWayType)
        {
            KitPrtQueueInfo kitPrtQueue = new KitPrtQueueInfo()
            {
                KitType = (int)_kitOrder.KitPrintType,
                BillType = (int)kitPrintWayType,
                PrinterId = _kitOffer.KitOfferMaster.PrinterId,
                BackPrinterId = 0,
                SerialNo = _kitOrder.SerialNo,
                OrderTime = _kitOrder.OrderDishTime,
                DiningTableName = _kitOrder.TableName,
                KitOfferId = _kitOffer.KitOfferMaster.KitchenOfferId,
                StatusCode = 1,
            };
            // At most one reprint flag is set; any other RePrintType leaves all three at their
            // default.
            switch (_kitOrder.RePrintType)
            {
                case RePrintType.PrintAgain:
                    kitPrtQueue.IsPrintAgain = 1;
                    break;
                case RePrintType.AutoReprint:
                    kitPrtQueue.IsAutoReprint = 1;
                    break;
                case RePrintType.Reprint:
                    kitPrtQueue.IsReprint = 1;
                    break;
                default:
                    break;
            }
            return kitPrtQueue;
        }

        /// <summary>
        /// Returns one table bill repeated PrintNum times, or an empty list when no lines are left
        /// after filtering.
        /// </summary>
        public List<KitPrtQueueInfo> GetTableBill()
        {
            List<KitPrtQueueInfo> result = new List<KitPrtQueueInfo>();
            try
            {
                // The early return happens inside the try, so the caller gets an empty list rather
                // than an error.
                if (_kitOrder.ListOrderLine.Count <= 0)
                    return result;
                KitPrtQueueInfo queueInfo = GetKitPrtQueueInfo(KitPrintWayType.KitTableBill);
                queueInfo.BillDishNames = PrintUnitl.GetOrderDishNames(_kitOrder.ListOrderLine);
                // DishSumCount of the order is used for the count, while names and units come from
                // the line list.
                queueInfo.BillDishCount = _kitOrder.DishSumCount;
                queueInfo.BillDishUnit = PrintUnitl.GetOrderDishUnits(_kitOrder.ListOrderLine);

                PGrid prtPage = PrintUnitl.GetTableBillPrintGrid(_kitOffer.KitOfferMaster.PrintFormatId, _kitOrder);

                queueInfo.PrintContent = GetPrintContent(prtPage);
                // A copy count of zero or less is written back as 1 on the shared master record,
                // so later calls see 1 as well; e.g. PrintNum 0 gives one entry, PrintNum 3 gives
                // three.
                if (_kitOffer.KitOfferMaster.PrintNum <= 0)
                    _kitOffer.KitOfferMaster.PrintNum = 1;
                for (int i = 0; i < _kitOffer.KitOfferMaster.PrintNum; i++)
                {
                    // The same queueInfo object is added each time, so all entries in the list
                    // refer to one instance.
                    result.Add(queueInfo);
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("台单组合出错：" + ex.Message, ex);
                // Only database errors reach the caller; any other error is logged and the list
                // built so far (empty here) is returned.
                if (ex is DataAccessException || ex is MySqlException)
                    throw ex;
            }
            return result;
        }

        /// <summary>
        /// Adds package main lines, then multi-dish main lines, then sorts; each step works on the
        /// list returned by the step before it.
        /// </summary>
        private List<OrderDish> GetOrderDishListWithPckAdnMul(List<OrderDish> list)
        {
            List<OrderDish> listOrderLine = _kitOrder.GetOrderDishListWithPackageMain(list);
            listOrderLine = _kitOrder.GetOrderDishListWithMultiMain(listOrderLine);
            listOrderLine = PrintUnitl.SortListOrderDish(listOrderLine);
            return listOrderLine;
        }

        /// <summary>
        /// Groups lines for the total bill using the configured KitTotalGroup grouping, with
        /// ListAllOrderLine passed as the full order context.
        /// </summary>
        private Dictionary<GroupOrderDish, List<OrderDish>> GetTotalDic(List<OrderDish> listOrderLine)
        {
            //所有的单项
            return PrintUnitl.GroupListOrderDish(listOrderLine, _kitOrder.ListAllOrderLine, (PrintDishGroupType)PrintSetting.Instance.KitTotalGroup,
                PrintDishGroupTypeList.GroupType, PrtGroupLineType.SortCode, true, true);
        }

        /// <summary>
        /// Same grouping as GetTotalDic, but it also returns a second map from a long key to
        /// grouped sub-dishes, used for package detail.
        /// </summary>
        private (Dictionary<GroupOrderDish, List<OrderDish>>, Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>>) GetTotalDicWithPackageDetail(List<OrderDish> listOrderLine)
        {
            //所有的单项
            return PrintUnitl.GroupListOrderDishWithPackageDetail(listOrderLine, _kitOrder.ListAllOrderLine, (PrintDishGroupType)PrintSetting.Instance.KitTotalGroup,
                PrintDishGroupTypeList.GroupType, PrtGroupLineType.SortCode, true, true);
        }

        /// <summary>
        /// Builds the total bill: one rendered page listing all of the station's lines, repeated
        /// PrintNum times.
        /// </summary>
        public List<KitPrtQueueInfo> GetTotalBill()
        {
            List<KitPrtQueueInfo> result = new List<KitPrtQueueInfo>();
            try
            {
                // Stops when this print type is switched off for the station or no lines remain.
                if (!ValidatePrint())
                    return result;
                // Package filtering must run before the data source and grouped lists are built so
                // that they reflect it; any value other than "0" or "2" keeps every line.
                if (PrintSetting.Instance.KitTotalPackageDetail.Equals("0"))
                {
                    //仅始祖套餐
                    _kitOrder.FilterPackageChild();
                }
                else if (PrintSetting.Instance.KitTotalPackageDetail.Equals("2"))
                {
                    //仅原套餐
                    _kitOrder.FilterPackageChild();
                    _kitOrder.FillPackageReplace();
                }

                KitPrtQueueInfo queueInfo = GetKitPrtQueueInfo(KitPrintWayType.KitTotalBill);
                TotalBillDataSource totalBill = new TotalBillDataSource();
                PrintUnitl.GetKitBaseDataSource(totalBill, _kitOrder);
                totalBill.OrderDishTime = _kitOrder.OrderDishTime;
                totalBill.SerialNo = _kitOrder.SerialNo;
                totalBill.ExtendTitle = PrintUnitl.GetTitleSuffix(_kitOrder.KitPrintType);
                // A fresh bill number is requested for this station on each call.
                totalBill.BillNo = (long)PrintBiz.Instance.GetBillNo(_kitOffer.KitOfferMaster.KitchenOfferId);

                var listOrderLine = GetOrderDishListWithPckAdnMul(_kitOrder.ListOrderLine);
                // Any value other than 1 fills both dictionaries; with 1 only DicOrderDish is set
                // and DicSubOrderDishGroup is not assigned here.
                if (PrintSetting.Instance.PosPackageDetailGroupType != 1)
                {
                    var dics = GetTotalDicWithPackageDetail(listOrderLine);
                    totalBill.DicOrderDish = dics.Item1;
                    totalBill.DicSubOrderDishGroup = dics.Item2;
                }
                else
                {
                    totalBill.DicOrderDish = GetTotalDic(listOrderLine);
                }                
                queueInfo.BillDishNames = PrintUnitl.GetOrderDishNames(listOrderLine);
                // The count is read from the bill data source, filled from the order by
                // GetKitBaseDataSource, not from the expanded line list.
                queueInfo.BillDishCount = totalBill.DishSumCount;
                queueInfo.BillDishUnit = PrintUnitl.GetOrderDishUnits(listOrderLine);

                //如果所有菜品都是外卖待叫号菜品，打印字样
                bool isAllWaitCallUp = listOrderLine.All(t => t.KitchenRemark == (int)KitchenStatus.WaitCallUp);
                // The wait-call-up suffix is added only when no type suffix exists and every
                // listed line is WaitCallUp; the single & evaluates both sides.
                if (string.IsNullOrWhiteSpace(totalBill.ExtendTitle) & isAllWaitCallUp)
                {
                    totalBill.ExtendTitle = "-" + ROMConfig.WaitCallUpDescption;
                }

                // Called after every field above is set, because later edits to the data source
                // are not part of the saved keys and values.
                totalBill.SaveToPrintItemKeysAndValues();
                PGrid prtPage = new PGrid();
                // Print types not named in this switch keep the empty PGrid, which is still
                // serialized and queued.
                switch (_kitOrder.KitPrintType)
                {
                    case KitPrintType.CreateDish:
                    case KitPrintType.Quit:
                    case KitPrintType.ReturnDish:
                    case KitPrintType.SendDish:
                    case KitPrintType.ModifyDishNum:
                    case KitPrintType.QuickDish:
                    case KitPrintType.AddDishs:
                    case KitPrintType.RemoveDishs:
                        prtPage = PrtEngine.Instance.GetKitTotalBill(totalBill, _kitOffer.KitOfferMaster.PrintFormatId);
                        // Return-dish bills are rendered with the grid turned red.
                        if (_kitOrder.KitPrintType == KitPrintType.ReturnDish)
                        {
                            prtPage.MakeGridRed();
                        }
                        break;
                    case KitPrintType.SwapTable:
                        prtPage = PrtEngine.Instance.GetKitSwapTableBill(totalBill);
                        break;
                    case KitPrintType.CallUpAll:
                        prtPage = PrtEngine.Instance.GetKitCallUpAllBill(totalBill);
                        break;
                    case KitPrintType.ChangeDishTable:
                        prtPage = PrtEngine.Instance.GetChangeDishTable(totalBill);
                        break;
                }
                queueInfo.PrintContent = GetPrintContent(prtPage);

                // Same copy rule as the table bill: values of zero or less are written back as 1
                // and the same object is added PrintNum times.
                if (_kitOffer.KitOfferMaster.PrintNum <= 0)
                    _kitOffer.KitOfferMaster.PrintNum = 1;
                for (int i = 0; i < _kitOffer.KitOfferMaster.PrintNum; i++)
                {
                    result.Add(queueInfo);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取总单出错：" + ex.Message, ex);
                // Non-database errors are swallowed after logging and the list is returned as it
                // stands.
                if (ex is DataAccessException || ex is MySqlException)
                    throw ex;
            }
            return result;
        }

        /// <summary>
        /// Holds only the order-level header fields; GetSigelBill fills the per-ticket fields
        /// afterwards and saves keys and values again before each render.
        /// </summary>
        public SigelBillDataSource GetSigelBillDataSource()
        {
            SigelBillDataSource sigelKitBill = new SigelBillDataSource();
            PrintUnitl.GetKitBaseDataSource(sigelKitBill, _kitOrder);
            sigelKitBill.SerialNo = _kitOrder.SerialNo;
            sigelKitBill.ExtendTitle = PrintUnitl.GetTitleSuffix(_kitOrder.KitPrintType);
            sigelKitBill.SaveToPrintItemKeysAndValues();
            return sigelKitBill;
        }

        /// <summary>
        /// Builds and renders the slip for one crossed dish; it changes the matching line in
        /// _kitOrder and re-sorts ListOrderLine in place.
        /// </summary>
        public PGrid GetCrossDishBillDataSource(CrossOrderDishInfo crossDishInfo, long printFormatId)
        {
            CrossDishBillDataSource dataSource = new CrossDishBillDataSource();
            PrintUnitl.GetKitBaseDataSource(dataSource, _kitOrder);
            dataSource.SerialNo = _kitOrder.SerialNo;

            // A missing staff record is replaced by an empty StaffInfo, so name and serial are
            // taken from that default object.
            StaffInfo staff = StaffBiz.Instance.GetStaffById(crossDishInfo.CreatedBy);
            if (staff == null)
                staff = new StaffInfo();
            dataSource.OrderDisherName = staff.StaffName;
            dataSource.OrderDisher = staff.StaffSerial;

            // Only the first line whose OrderDishId matches the crossed dish is used; with no
            // match ListOrderDish is not assigned here.
            foreach (var dish in _kitOrder.ListOrderLine)
            {
                if (dish.OrderDishId == crossDishInfo.OrderDishId)
                {
                    dataSource.ListOrderDish = new List<OrderDish>();

                    //仅当堂退打印的时候，由于orderdish再查询时是relatorder统计出来的，菜品可能被堂退，只打印未退数量
                    if (dish.DishNum != crossDishInfo.DishNum)
                    {
                        // The line in _kitOrder itself is overwritten with the crossed quantity,
                        // its returned count cleared and its amounts recalculated, so later use of
                        // this instance sees the new values.
                        dish.DishNum = crossDishInfo.DishNum;
                        dish.DishReturnCount = 0;
                        OrderBiz.Instance.CalculateDishInfoAmount(dish);
                    }

                    //单独显示套餐包含的其它子菜品
                    if (dish.DishProperty == (short)DishPropertyType.GroupPackageDish)
                    {
                        // Fetches every child of the package the dish belongs to and lists the
                        // others as name*quantity pairs joined by commas, leaving out the dish
                        // itself.
                        var listPackageChild = OrderBiz.Instance.GetPackageChildDishByPackageDishId(dish.BelongOrderDishId);
                        if (listPackageChild != null && listPackageChild.Count > 0)
                            dish.PackageOtherChildDish = string.Join(",", listPackageChild.Where(x => x.OrderDishId != dish.OrderDishId).Select(x => string.Format("{0}*{1}", x.DishName, x.DishNum.ToFixed(2))).ToList());
                    }

                    dataSource.ListOrderDish.Add(dish);
                    break;
                }
            }
            // Sorting first makes the serial below follow print order.
            _kitOrder.ListOrderLine = PrintUnitl.SortListOrderDish(_kitOrder.ListOrderLine);
            dataSource.DishTotalCount = _kitOrder.ListOrderLine.Count();
            // One-based position of the crossed dish in the sorted lines; e.g. third line gives 3,
            // and a dish not found gives 0.
            dataSource.DishSerialNo = _kitOrder.ListOrderLine.FindIndex(a => a.OrderDishId == crossDishInfo.OrderDishId) + 1;
            dataSource.DicOrderDish = PrintUnitl.GroupListOrderDish(dataSource.ListOrderDish, _kitOrder.ListAllOrderLine, PrintDishGroupType.None,
                PrintDishGroupTypeList.GroupType, PrtGroupLineType.SortCode, true, false);

            var listCrossDish = CrossDishBiz.Instance.FindByOrderId(_kitOrder.OrderInfo.OrderId);
            // Keeps only crossed records for the order, ordered by when crossing ended.
            listCrossDish = listCrossDish.FindAll(o => o.CrossStatus == (short)CrossDishStatus.Crossed).OrderBy(o => o.CrossEndTime).ToList();

            // One-based rank among distinct crossed dish ids; e.g. crossed ids A, B, A in time
            // order give distinct [A, B], so B gets 2; an id not found gives 0.
            dataSource.CrossDishSerial = listCrossDish.Select(o => o.OrderDishId).Distinct().ToList().FindIndex(o => o == crossDishInfo.OrderDishId) + 1; 
            dataSource.CrossTime = crossDishInfo.CrossEndTime;
            // Total counts all lines of the order except temporary package dishes.
            dataSource.CrossTotalDishCount = _kitOrder.ListAllOrderLine.Count(o => o.DishProperty != (short)DishPropertyType.TempPackageDish);
            // Whole minutes, truncated toward zero; e.g. 12.9 minutes gives 12.
            dataSource.ElapsedTime = (int)(crossDishInfo.CrossEndTime - crossDishInfo.CrossBeginTime).TotalMinutes;
            // Barcode and QR code carry the same text: the "C000" prefix followed by the line id
            // passed through CommonUtil.ConvertTo62.
            dataSource.CrossDishBarCode = dataSource.CrossDishQRCode = "C000" + CommonUtil.ConvertTo62(crossDishInfo.OrderDishId);
            dataSource.SaveToPrintItemKeysAndValues();

            return PrtEngine.Instance.GetCrossDishBill(dataSource, printFormatId);
        }

        /// <summary>
        /// Renders a single-ticket data source and serializes it; in this file it is called only
        /// for call-up-all tickets.
        /// </summary>
        public string GetSigelSerializeTextWithOneBill(SigelBillDataSource dataSource)
        {
            PGrid prtPage = new PGrid();
            // CreateDish, ModifyDishNum and any type not named here leave the empty PGrid, so an
            // empty page string is returned.
            switch (_kitOrder.KitPrintType)
            {
                case KitPrintType.ChangeDishTable:
                    prtPage = PrtEngine.Instance.GetChangeDishTable(dataSource);
                    break;
                case KitPrintType.QuickDish:
                case KitPrintType.AddDishs:
                    prtPage = PrtEngine.Instance.GetKitSigelBill(dataSource, _kitOffer.KitOfferMaster.PrintFormatId);
                    break;
                case KitPrintType.Quit:
                case KitPrintType.RemoveDishs:
                    prtPage = PrtEngine.Instance.GetKitSigelBill(dataSource, _kitOffer.KitOfferMaster.PrintFormatId);
                    break;
                case KitPrintType.SwapTable:
                    prtPage = PrtEngine.Instance.GetKitSwapTableBill(dataSource);
                    break;
                case KitPrintType.CallUpAll:
                    prtPage = PrtEngine.Instance.GetKitCallUpAllBill(dataSource);
                    break;
                case KitPrintType.CreateDish:
                    break;
                case KitPrintType.ModifyDishNum:
                    break;
                default:
                    break;
            }
            return GetPrintContent(prtPage);
        }

        /// <summary>
        /// Unlike GetSigelSerializeTextWithOneBill, every type not matched here falls back to the
        /// station's single-ticket format, so no empty page is produced.
        /// </summary>
        public PGrid GetSigelGridBySource(SigelBillDataSource dataSource)
        {
            PGrid prtPage = new PGrid();
            switch (_kitOrder.KitPrintType)
            {
                case KitPrintType.ChangeDishTable:
                    prtPage = PrtEngine.Instance.GetChangeDishTable(dataSource);
                    break;
                case KitPrintType.SwapTable:
                    prtPage = PrtEngine.Instance.GetKitSwapTableBill(dataSource);
                    break;
                case KitPrintType.CallUpAll:
                    prtPage = PrtEngine.Instance.GetKitCallUpAllBill(dataSource);
                    break;
                default:
                    prtPage = PrtEngine.Instance.GetKitSigelBill(dataSource, _kitOffer.KitOfferMaster.PrintFormatId);
                    break;
            }
            return prtPage;
        }

        /// <summary>
        /// Builds per-dish tickets: for most print types one or more tickets per line, each
        /// repeated PrintNum times; for call-up-all a single ticket covering the whole order.
        /// </summary>
        public List<KitPrtQueueInfo> GetSigelBill()
        {
            List<KitPrtQueueInfo> listSigelBill = new List<KitPrtQueueInfo>();
            try
            {
                if (!ValidatePrint())
                    return listSigelBill;
                // Decides whether package main lines or package child lines are dropped before
                // tickets are built.
                if (PrintSetting.Instance.KitSinglePackageDetail)
                {
                    //仅始祖套餐
                    _kitOrder.FilterPackageMain();
                }
                else
                {
                    //不选或不过滤
                    _kitOrder.FilterPackageChild();
                }

                SigelBillDataSource sigelKitBill = GetSigelBillDataSource();

                _kitOrder.ListOrderLine = PrintUnitl.SortListOrderDish(_kitOrder.ListOrderLine);
                // By default the total is the number of lines, and each ticket shows its line's
                // position out of this total.
                sigelKitBill.DishTotalCount = _kitOrder.ListOrderLine.Count();

                if (PrintSetting.Instance.KitSingleDishSerialNoByRealDishNum)
                {
                    // With real-quantity numbering the total is the summed quantity truncated to
                    // int; e.g. quantities 2 and 1.5 give 3.
                    sigelKitBill.DishTotalCount = (int)_kitOrder.ListOrderLine.Sum(a => a.DishNum);
                }

                // Print types not named in either branch produce no tickets.
                switch (_kitOrder.KitPrintType)
                {

                    case KitPrintType.CreateDish:
                    case KitPrintType.Quit:
                    case KitPrintType.ReturnDish:
                    case KitPrintType.ModifyDishNum:
                    case KitPrintType.QuickDish:
                    case KitPrintType.AddDishs:
                    case KitPrintType.RemoveDishs:
                    case KitPrintType.ChangeDishTable:
                    case KitPrintType.SwapTable:
                    case KitPrintType.SendDish:
                        // The data source object is shared by all lines and tickets, so any field
                        // not reset per ticket carries over from the previous one.
                        _kitOrder.ListOrderLine.ForEach(o =>
                        {
                            // Lines without waiter info keep the waiter of an earlier line.
                            if (o.WaiterInfo != null)
                            {
                                sigelKitBill.WaiterName = o.WaiterInfo.StaffName;
                                sigelKitBill.WaiterNo = o.WaiterInfo.StaffSerial;
                            }

                            //当菜品是换台转来时，判定菜品是否是原台位菜品
                            bool isOminousOrderDish = false;
                            if (_kitOrder.KitPrintType == KitPrintType.SwapTable)
                            {
                                // On a table swap a line is skipped when all lines with the same
                                // dish and portion sum to zero; e.g. +2 and -2 give 0, so both are
                                // skipped.
                                if (_kitOrder.ListOrderLine.FindAll(a => a.DishId == o.DishId && a.DishPortionsId == o.DishPortionsId).Sum(a => a.DishNum) == 0)
                                {
                                    isOminousOrderDish = true;
                                }
                            }
                            if (!isOminousOrderDish)
                            {
                                if (!PrintSetting.Instance.KitSingleDishSerialNoByRealDishNum)
                                    sigelKitBill.DishSerialNo = _kitOrder.ListOrderLine.FindIndex(a => a == o) + 1;
                                sigelKitBill.CrossDishBarCode = sigelKitBill.CrossDishQRCode = "C000" + CommonUtil.ConvertTo62(o.OrderDishId);
                                
                                // One queue header per line; its PrintContent is overwritten for
                                // each split ticket and the header is deep-copied when added.
                                KitPrtQueueInfo queueInfo = GetKitPrtQueueInfo(KitPrintWayType.KitSigleBill);

                                queueInfo.BillDishNames = o.DishName;
                                queueInfo.BillDishCount = o.ValidateQuantity;
                                queueInfo.BillDishUnit = o.DishPortionsId;

                                List<OrderDish> listWithPackageMain = new List<OrderDish>();
                                //处理任意一只套餐无主套餐的打印
                                if (o.IsPackage)
                                {
                                    // With the setting off, a package line is printed together
                                    // with its package main; with it on, the line prints alone.
                                    if (!PrintSetting.Instance.KitSingleNoWithPackageMain)
                                    {
                                        listWithPackageMain = _kitOrder.GetOrderDishWithPackageMain(o);
                                    }
                                    else
                                    {
                                        listWithPackageMain.Add(o);
                                    }
                                }
                                else if (o.IsMultiDish)
                                {
                                    listWithPackageMain = _kitOrder.GetOrderDishWithMultiDishMain(o);
                                }
                                else
                                {
                                    listWithPackageMain.Add(o);
                                }

                                // SplitDish returns one group of lines per ticket, usually one
                                // group, or one per unit when splitting applies.
                                SplitDish(o, listWithPackageMain).ForEach(l =>
                                {
                                    if (PrintSetting.Instance.KitSinglePackageDetail)
                                    {
                                        l.ForEach(t =>
                                        {
                                            if (t.IsPackageMain)
                                            {
                                                // With package detail on, package main lines in this
                                                // ticket get decimal.MinValue as quantity before
                                                // grouping.
                                                t.DishNum = decimal.MinValue;
                                            }
                                        });
                                    }

                                    if (PrintSetting.Instance.KitSingleDishSerialNoByRealDishNum)
                                    {
                                        // Counts tickets, not lines, so the serial keeps rising
                                        // across every ticket produced for the order.
                                        sigelKitBill.DishSerialNo++;
                                    }

                                    // Each ticket gets its own bill number from the station.
                                    sigelKitBill.BillNo = PrintBiz.Instance.GetBillNo(_kitOffer.KitOfferMaster.KitchenOfferId);
                                    sigelKitBill.ListOrderDish = l;
                                    sigelKitBill.DicOrderDish = PrintUnitl.GroupListOrderDish(sigelKitBill.ListOrderDish, _kitOrder.ListAllOrderLine, PrintDishGroupType.None, PrintDishGroupTypeList.GroupType, PrtGroupLineType.SortCode, true, false);

                                    //判断该单是否全为待叫号菜品
                                    string extendTitle = sigelKitBill.ExtendTitle;
                                    // All returns true for an empty list, so an empty group counts
                                    // as all waiting for call-up.
                                    bool isAllWaitCallUp = l.All(t => t.KitchenRemark == (int)KitchenStatus.WaitCallUp);
                                    //当本单不完全为待叫号菜品时
                                    if (!isAllWaitCallUp)
                                    {
                                        //当分单全部是整单赠送时，说明该单据上的所有菜品都是该处理方式
                                        if (l.Exists(t => t.DishProperty == (short)DishPropertyType.CouponDish
                                            || t.DishProperty == (short)DishPropertyType.GroupPackageDish))
                                        {
                                            //若整单赠送全部设置为：待叫号时  
                                            if (l.Exists(t => ((t.DishProperty == (short)DishPropertyType.CouponDish
                                            || t.DishProperty == (short)DishPropertyType.GroupPackageDish) && t.KitchenRemark == (int)KitchenStatus.WaitCallUp)))
                                            {
                                                //待叫号属性需强制改为true
                                                isAllWaitCallUp = true;
                                            }
                                        }
                                    }
                         
                                    if (string.IsNullOrWhiteSpace(sigelKitBill.ExtendTitle) & isAllWaitCallUp)
                                    {
                                        sigelKitBill.ExtendTitle = "-" + ROMConfig.WaitCallUpDescption;
                                    }
                                    // Saved before rendering so the temporary suffix is part of
                                    // the printed keys.
                                    sigelKitBill.SaveToPrintItemKeysAndValues();
                                    System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                                    sw1.Start();
                                    PGrid prtPage = GetSigelGridBySource(sigelKitBill);
                                    // Restores the title taken before the suffix was added so it
                                    // does not carry over into the next ticket.
                                    sigelKitBill.ExtendTitle = extendTitle;
                                    if (_kitOrder.KitPrintType == KitPrintType.ReturnDish)
                                    {
                                        prtPage.MakeGridRed();
                                    }
                                    queueInfo.PrintContent = GetPrintContent(prtPage);

                                    // Logs render time in milliseconds at debug level.
                                    LogUtil.Debug("生成分单PGrid耗时2：" + sw1.ElapsedMilliseconds);
                                    sw1.Restart();

                                    // Same copy rule as the other bills: values of zero or less
                                    // are written back as 1 on the shared master record.
                                    if (_kitOffer.KitOfferMaster.PrintNum <= 0)
                                        _kitOffer.KitOfferMaster.PrintNum = 1;
                                    for (int i = 0; i < _kitOffer.KitOfferMaster.PrintNum; i++)
                                    {
                                        // Deep copy is required because queueInfo is reused;
                                        // without it every entry would show the last ticket's
                                        // content.
                                        listSigelBill.Add(ObjectCopyUtil.DeepCloneByEmit(queueInfo));
                                    }
                                });

                            }
                        });
                        break;
                    case KitPrintType.CallUpAll:
                        // Call-up-all builds a single ticket for the whole order and adds it once,
                        // without PrintNum copies.
                        sigelKitBill.BillNo = PrintBiz.Instance.GetBillNo(_kitOffer.KitOfferMaster.KitchenOfferId);
                        var listOrderLine = GetOrderDishListWithPckAdnMul(_kitOrder.ListOrderLine);

                        sigelKitBill.DicOrderDish = GetSingleDic(listOrderLine);
                        KitPrtQueueInfo queueInfo1 = GetKitPrtQueueInfo(KitPrintWayType.KitSigleBill);
                        queueInfo1.BillDishNames = PrintUnitl.GetOrderDishNames(listOrderLine);
                        queueInfo1.BillDishCount = sigelKitBill.DishSumCount;
                        queueInfo1.BillDishUnit = PrintUnitl.GetOrderDishUnits(listOrderLine);
                        sigelKitBill.SaveToPrintItemKeysAndValues();

                        // GetSigelSerializeTextWithOneBill selects the call-up-all layout for this
                        // print type.
                        queueInfo1.PrintContent = GetSigelSerializeTextWithOneBill(sigelKitBill);
                        listSigelBill.Add(queueInfo1);
                        break;

                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("获取分单出错：" + ex.Message, ex);
                // Non-database errors are swallowed after logging; tickets added before the
                // failure are still returned.
                if (ex is DataAccessException || ex is MySqlException)
                    throw ex;
            }
            return listSigelBill;
        }

        /// <summary>
        /// Splits a line into one ticket per unit only for new orders on stations with IsSplitDish
        /// == 1, for lines with quantity above 1 that are weighed (IsConfirmWeight == 1) or package
        /// children, and only when quantity and returned count are whole numbers; otherwise one
        /// group holding the input list is returned.
        /// </summary>
        private List<List<OrderDish>> SplitDish(OrderDish currentOrderDish, List<OrderDish> listWithPackageMain)
        {
            if (_kitOrder.KitPrintType == KitPrintType.CreateDish && _kitOffer.KitOfferMaster.IsSplitDish == 1  
                && currentOrderDish.ValidateQuantity > 1 )           
            {
                if (currentOrderDish.IsConfirmWeight == 1 || currentOrderDish.IsPackageChild)
                {
                    //称重菜品，数取整
                    if (currentOrderDish.DishNum == Math.Floor(currentOrderDish.DishNum) &&
                        currentOrderDish.DishReturnCount == Math.Floor(currentOrderDish.DishReturnCount))
                    {
                        // The package parent is searched in all order lines, skipping TeaDown
                        // lines.
                        OrderDish pMain = _kitOrder.ListAllOrderLine.Find(o => o.OrderDishId == currentOrderDish.BelongOrderDishId && o.TeaType != (int)DishTeaType.TeaDown);
                        List<List<OrderDish>> listPackageSplit = new List<List<OrderDish>>();
                        // Default: one ticket per unit with the current line at quantity 1 on
                        // each; e.g. quantity 3 gives three tickets.
                        decimal splitNum = currentOrderDish.ValidateQuantity;
                        decimal splitPer = 1;
                        if (currentOrderDish.IsPackageChild && currentOrderDish.IsConfirmWeight > 1)
                        {
                            // For a package child with IsConfirmWeight > 1 the ticket count is the
                            // parent's quantity (1 if no parent was found), and each ticket gets
                            // that child's share; e.g. parent 2 and child 6 give two tickets with
                            // quantity 3.
                            splitNum = pMain == null ? 1 : pMain.ValidateQuantity;
                            OrderDish pChildMainSave = listWithPackageMain.Find(o => o.BelongOrderDishId == pMain.OrderDishId && o.TeaType != (int)DishTeaType.TeaDown);

                            splitPer = splitNum == 0 ? 1 : (pChildMainSave.ValidateQuantity / splitNum);

                        }                        
                        // The loop compares an int counter with a decimal, so a fractional count
                        // rounds up; e.g. 2.5 gives three tickets.
                        for (int i = 0; i < splitNum; i++)
                        {
                            List<OrderDish> listSplitWithPackage = new List<OrderDish>();

                            listWithPackageMain.ForEach(d =>
                            {
                                // Clones each line so that per-ticket quantities do not change the
                                // order's own lines; returned count is cleared on every clone.
                                OrderDish nDish =  ObjectCopyUtil.DeepCloneByEmit(d);

                                nDish.DishReturnCount = 0;
                                if (d.OrderDishId == currentOrderDish.OrderDishId)
                                {
                                    nDish.DishNum = splitPer;
                                }
                                else
                                {
                                    // Other lines in the group, such as the package main, get an
                                    // even share; e.g. main quantity 3 over 3 tickets gives 1
                                    // each.
                                    nDish.DishNum = splitNum == 0 ? 0 : d.ValidateQuantity / splitNum;
                                }

                                // Each amount is the source line's amount divided by the clone's
                                // new quantity, or 0 when that quantity is 0; with quantity 1 the
                                // clone keeps the full source amount.
                                nDish.DishDiscountAmount = nDish.DishNum == 0 ? 0 : d.DishDiscountAmount / nDish.DishNum;
                                nDish.DishOrgSaleAmount = nDish.DishNum== 0 ? 0 : d.DishOrgSaleAmount / nDish.DishNum;
                                nDish.DishSaleAmount = nDish.DishNum == 0 ? 0 : d.DishSaleAmount / nDish.DishNum;
                                nDish.AfterDiscountAmount  = nDish.DishNum == 0 ? 0 : d.AfterDiscountAmount / nDish.DishNum;
                                nDish.DiscountAmount  = nDish.DishNum == 0 ? 0 : d.DiscountAmount / nDish.DishNum;
                                nDish.SpecialPreferentialAmount  = nDish.DishNum == 0 ? 0 : d.SpecialPreferentialAmount / nDish.DishNum;
                                nDish.MemberPreferentialAmount  = nDish.DishNum == 0 ? 0 : d.MemberPreferentialAmount / nDish.DishNum;
                                nDish.MemberAmount  = nDish.DishNum == 0 ? 0 : d.MemberAmount / nDish.DishNum;
                                nDish.SpecialAmount  = nDish.DishNum == 0 ? 0 : d.SpecialAmount / nDish.DishNum;
                                nDish.NormalDiscountAmount  = nDish.DishNum == 0 ? 0 : d.NormalDiscountAmount / nDish.DishNum;
                                nDish.MemberDiscountAmount  = nDish.DishNum == 0 ? 0 : d.MemberDiscountAmount / nDish.DishNum;
                                nDish.DishPriceAdd  = nDish.DishNum == 0 ? 0 : d.DishPriceAdd / nDish.DishNum;
                                nDish.CookingPrice = nDish.DishNum == 0 ? 0 : d.CookingPrice / nDish.DishNum;
                                nDish.ActualCookingPrice = nDish.DishNum == 0 ? 0 : d.ActualCookingPrice / nDish.DishNum;

                                listSplitWithPackage.Add(nDish);
                            });

                            listPackageSplit.Add(listSplitWithPackage);
                        }
                        return listPackageSplit;
                    }
                }

            }
            return new List<List<OrderDish>>() { listWithPackageMain };
        }
      
        /// <summary>
        /// Groups lines without a group type for the call-up-all ticket, using ListAllOrderLine as
        /// the full order context.
        /// </summary>
        private Dictionary<GroupOrderDish, List<OrderDish>> GetSingleDic(List<OrderDish> listOrderLine)
        {
            //所有的单项
            return PrintUnitl.GroupListOrderDish(listOrderLine, _kitOrder.ListAllOrderLine, PrintDishGroupType.None,
                PrintDishGroupTypeList.GroupType, PrtGroupLineType.SortCode, true, false);
        }

        public string GetPrintContent(PGrid prtPage)
        {
            return prtPage.ConvertToStringFormat();
        }

        /// <summary>
        /// Checks the station's switch for the current print type; types not listed stay false.
        /// </summary>
        public bool ValidatePrint()
        {
            bool isPrint = false;
            switch (_kitOrder.KitPrintType)
            {
                case KitPrintType.CreateDish:
                    isPrint = (_kitOffer.KitOfferMaster.PrintOrderDishBill == 1);
                    break;

                case KitPrintType.ModifyDishNum:
                    isPrint = (_kitOffer.KitOfferMaster.PrintModifyDishNumBill == 1);
                    break;
                case KitPrintType.ChangeDishTable:
                    isPrint = (_kitOffer.KitOfferMaster.PrintDishSwapBill == 1);
                    break;
                case KitPrintType.Quit:
                case KitPrintType.RemoveDishs:
                case KitPrintType.QuickDish:
                case KitPrintType.AddDishs:
                    // Removal, quick-dish and add-dish changes share the quit-dish switch.
                    isPrint = (_kitOffer.KitOfferMaster.PrintQuitDishBill == 1);
                    break;
                case KitPrintType.ReturnDish:
                    isPrint = (_kitOffer.KitOfferMaster.PrintReturnDishBill == 1);
                    break;
                case KitPrintType.SwapTable:
                    isPrint = (_kitOffer.KitOfferMaster.PrintSwapTableBill == 1);
                    break;
                case KitPrintType.SendDish:
                // Send-dish and call-up-all share the take-dish switch.
                case KitPrintType.CallUpAll:
                    isPrint = (_kitOffer.KitOfferMaster.PrintTakeDishBill == 1);
                    break;
            }

            // Even when the type is switched on, an order with no lines left is not printed.
            if (_kitOrder.ListOrderLine.Count <= 0)
                return false;
            return isPrint;
        }


    }
}
