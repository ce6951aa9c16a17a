/*
 * Builds the list of print items for one receipt from a stored print-format layout and a data
 * source, and turns that list into a print grid. The constructor loads the layout's master record
 * and its detail rows, groups the detail rows by bill area, and uses each area's loop type to
 * choose how the rows become items. The loop type decides whether a row makes one item, one item
 * per dish, or one item per element of a data-source list. Items are made by looking up a type
 * named from the row's ItemCode and calling its constructor through an emitted delegate, cached
 * per type in static dictionaries shared by every page. GetPrintGrid must be called after
 * construction, because it reads the PrintItems list that the constructor fills.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// Each instance is filled once by its constructor; the static bill-area list and delegate
    /// caches are shared by all instances and threads.
    /// </summary>
    public sealed class PrintPage
    {
        /// <summary>
        /// Filled once by the static constructor and never reloaded. InitializePrintItem matches
        /// each detail group's BillAreaNo against PrintBillAreaNo here to learn the area's loop
        /// type.
        /// </summary>
        private static List<PrintBillAreaVModel> _listPrintBillArea = new List<PrintBillAreaVModel>();

        /// <summary>
        /// 打印项集合
        /// </summary>
        public List<IPrintItem> PrintItems { get; set; }

        /// <summary>
        /// 数据来源对象
        /// </summary>
        public BaseDataSource DataSource { get; set; }

        /// <summary>
        /// 当没有打印数据时是否中断
        /// </summary>
        public bool ThrowExceptionWhenNoPrintItem { get; set; }

        /// <summary>
        /// 打印格式配置主表数据
        /// </summary>
        public PosPrintFormatMasterInfo PrintFormatMaster { get; set; }

        /// <summary>
        /// 打印格式配置详细结构获取结合
        /// </summary>
        private List<PosPrintFormatDetailInfo> PrintItemDataStruct;

        /// <summary>
        /// 自定义菜式打印项
        /// </summary>
        public Func<List<PosPrintFormatDetailInfo>, List<IPrintItem>> CreateDishPrintItemFunc;

        /// <summary>
        /// Shape of the emitted factory for item types built only from their format row.
        /// </summary>
        public delegate object CreatePrintItemDelegate(PosPrintFormatDetailInfo format);

        /// <summary>
        /// Keyed by item type. Only used for the None loop type, so each type's one-argument
        /// constructor is looked up and emitted once per process.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, CreatePrintItemDelegate> _createInstanceDelegateList = new ConcurrentDictionary<Type, CreatePrintItemDelegate>();

        /// <summary>
        /// Shape of the emitted factory for item types that also take the row's data object (a
        /// dish, payment, summary line and so on).
        /// </summary>
        public delegate object CreateLoopPrintItemDelegate(PosPrintFormatDetailInfo format, object obj);

        /// <summary>
        /// Keyed by item type like the cache above but separate from it, so a type can sit in both
        /// if it is used with and without a loop.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, CreateLoopPrintItemDelegate> _createLoopPrintItemDelegateList = new ConcurrentDictionary<Type, CreateLoopPrintItemDelegate>();

        /// <summary>
        /// Prefix for the item type name built in CreatePrintItem, so every item class must live in
        /// this same namespace.
        /// </summary>
        private static readonly string nameSpace = typeof(PrintPage).Namespace;

        /// <summary>
        /// Runs once before the first use of PrintPage. An exception here surfaces as a
        /// TypeInitializationException on every later use of the type.
        /// </summary>
        static PrintPage()
        {
            _listPrintBillArea = PrintBiz.Instance.FindPrintBillAreaList();
        }

        /// <summary>
        /// Steps run in a fixed order: DataSource is set first, because InitializePrintItem reads
        /// it. If the master record is missing, the constructor logs and returns early, leaving
        /// PrintItems null and ThrowExceptionWhenNoPrintItem false; GetPrintGrid then returns null
        /// because it checks PrintFormatMaster first.
        /// </summary>
        public PrintPage(long printFormatMasterId, BaseDataSource dataSource, bool throwExceptionWhenNoPrintItem)
        {
            this.DataSource = dataSource;
            this.InitPrintFormatData(printFormatMasterId);
            if (this.PrintFormatMaster == null)
            {
                LogUtil.Error(string.Format("小票格式{0}不存在！", printFormatMasterId));
                return;
            }
            this.ThrowExceptionWhenNoPrintItem = throwExceptionWhenNoPrintItem;
            this.InitializePrintItem();
        }

        /// <summary>
        /// 打印小票格式配置
        /// </summary>
        /// <param name="printFormatMasterId"></param>
        private void InitPrintFormatData(long printFormatMasterId)
        {
            #region 小票格式配置信息

            this.PrintFormatMaster = PrintBiz.Instance.FindPrintFormatMasterById(printFormatMasterId);	//小票格式配置主表信息

            if (this.PrintFormatMaster == null) return;

            // The detail rows are only fetched once the master is known, because the query uses
            // the master's PrintFormatMasterId.
            this. PrintItemDataStruct = this.FindPrintFormatDetailList(); //打印信息格式配置明细

            // A null result becomes an empty list so that the GroupBy in InitializePrintItem runs
            // and simply yields no areas.
            if (this.PrintItemDataStruct == null)
            {
                this.PrintItemDataStruct = new List<PosPrintFormatDetailInfo>();
            }

            #endregion

        }

        /// <summary>
        /// 初始化打印项
        /// </summary>
        private void InitializePrintItem()
        {
            // Any failure while building items is rethrown as a BusinessException that carries the
            // original message text.
            try
            {
                PrintItems = new List<IPrintItem>();

                // The title is added before any area, so when the setting is on it is always the
                // first item.
                if (PrintSetting.Instance.PrintDefaultShopName)
                {
                    AddSecurityTitle(PrintItems); //打印小票顶部
                }

                // GroupBy yields one group per distinct BillAreaNo in order of first appearance,
                // and the rows inside each group keep their list order, which becomes the print
                // order within an area.
                Dictionary<int, List<PosPrintFormatDetailInfo>> dic = PrintItemDataStruct.GroupBy(o => o.BillAreaNo)
                                                                                         .ToDictionary(o => o.Key, o => o.ToList());

                foreach (var key in dic.Keys)
                {
                    // A group whose area number is not in the static area list is skipped, and
                    // none of its rows are printed.
                    PrintBillAreaVModel area = _listPrintBillArea.Find(o => o.PrintBillAreaNo == key);

                    if(area != null)
                    {
                        PrtLoopType loopType = (PrtLoopType)area.LoopType;

                        switch (loopType)
                        {
                            // Each row makes exactly one item with no data object; rows whose item
                            // cannot be built are dropped.
                            case PrtLoopType.None:
                                dic[key].ForEach(o =>
                                {
                                    IPrintItem printItem = PrintPage.CreatePrintItem(o, this, loopType, null);

                                    if (printItem != null) PrintItems.Add(printItem);
                                });
                                break;
                            case PrtLoopType.OrderDishLoop://获取菜式打印项
                                // A caller-supplied builder takes precedence over the default dish
                                // layout. Its whole result is appended, and the DataSource check
                                // below is not reached.
                                if (CreateDishPrintItemFunc != null)
                                {
                                    PrintItems.AddRange(CreateDishPrintItemFunc(dic[key]));
                                    break;
                                }

                                if (DataSource == null) break;
                                GetDishPrintItem(dic[key]);
                                break;
                            case PrtLoopType.PayPatternLoop:
                                // Each loop case hands the area's rows and one DataSource list to
                                // GetLoopPrintItem, which repeats the rows once per element; a
                                // null list adds nothing.
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.ListPaymentPattern);
                                break;
                            case PrtLoopType.CashSummaryLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashSummaryList);
                                break;
                            case PrtLoopType.CashRechargeAmountLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashRechargeList);
                                break;
                            case PrtLoopType.CashCreditAmountLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashCreditList);
                                break;
                            case PrtLoopType.CashConsumptionAmountLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashConsumptionList);
                                break;
                            case PrtLoopType.CashBookAmountLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashBookList);
                                break;
                            case PrtLoopType.DepartmentSummaryLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.DepartmentList);
                                break;
                            case PrtLoopType.DishTypeLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.DrpDishTypeSaleList);
                                break;
                            case PrtLoopType.DishSmallTypeLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.DrpDishSmallTypeSaleList);
                                break;
                            case PrtLoopType.DishReturnLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.ReturnDishList);
                                break;
                            case PrtLoopType.DishPresentLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.PersentDishList);
                                break;
                            case PrtLoopType.PreparePaymentLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.ListPreparePaymentPattern);
                                break;
                            case PrtLoopType.DirectDishSaleLoop:
                                // The "as" cast gives null when DataSource is of another type; the
                                // member access then throws, and the catch below turns that into a
                                // BusinessException. The wine, deposit and time-charge cases
                                // behave the same way.
                                SettlementShiftDataSource dataSource = this.DataSource as SettlementShiftDataSource;
                                this.GetLoopPrintItem(dic[key], loopType, dataSource.DirectDishList);
                                break;
                            // In C# the position of default does not matter, so the cases written
                            // after it are still matched by value.
                            default:
                                break;
                            case PrtLoopType.WineStoreSaveDetailLoop:
                                var ds1 = this.DataSource as WineStoreSaveDataSource;
                                this.GetLoopPrintItem(dic[key], loopType, ds1.Details);
                                break;
                            case PrtLoopType.WineStoreFetchDetailLoop:
                                var ds2 = this.DataSource as WineStoreFetchDataSource;
                                this.GetLoopPrintItem(dic[key], loopType, ds2.Details);
                                break;
                            case PrtLoopType.DepositPayLoop:
                                {
                                    var dataSource1 = this.DataSource as DepositDataSource;
                                    this.GetLoopPrintItem(dic[key], loopType, dataSource1.Payments);
                                }
                                break;
                            case PrtLoopType.CardTypeChargeLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CardTypeChargeList);
                                break;
                            case PrtLoopType.CashFactSummaryLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashFactSummaryList);
                                break;
                            case PrtLoopType.CashVritualSummaryLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashVritualSummaryList);
                                break;
                            case PrtLoopType.CashFactConsumptionLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashFactConsumptionList);
                                break;
                            case PrtLoopType.CashVritualConsumptionLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CashVritualConsumptionList);
                                break;
                            case PrtLoopType.TimeChargeItmsLoop:
                                {
                                    var dataSource2 = this.DataSource as CashDataSource;
                                    this.GetLoopPrintItem(dic[key], loopType, dataSource2.TimeChargeItems);
                                }
                                break;
                            case PrtLoopType.CreditCustomerLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CreditCustomerList);
                                break;
                            case PrtLoopType.CreditMemberLoop:
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource.CreditMemberList);
                                break;
                            case PrtLoopType.DiscountSchemeLoop:
                                // Only this case uses the null-conditional, so a null DataSource
                                // passes a null list and GetLoopPrintItem returns without adding
                                // items.
                                this.GetLoopPrintItem(dic[key], loopType, this.DataSource?.DiscountSchemeList);
                                break;

                        }
                    }
                    
                }
            }
            catch(Exception e)
            {
                throw new Evt.Framework.Common.BusinessException("初始化打印项出错：" + e.Message);
            }
        }

        /// <summary>
        /// 获取菜式打印项
        /// </summary>
        private void GetDishPrintItem(List<PosPrintFormatDetailInfo> listPrtFormatDetail)
        {
            var ds = DataSource;
            // True only for BillTypeNo 500 with the setting on; such dishes later get FontColor 1
            // when their quantity is not exactly 1.
            bool isKitSingleRed = PrintFormatMaster.BillTypeNo == 500 && PrintSetting.Instance.KitSingleRedMultDish;//厨单，数量不为1的菜式为红色
            // Heading font size defaults to 9 and is replaced by the configured size only for
            // BillTypeNo 100 and 200.
            int groupPirntFontSize = 9;
            // Package grouping needs the setting to be non-zero and at least one entry in
            // DicSubOrderDishGroup. With an empty dictionary, dishes print in the plain flow.
            bool isPakcageDetailGroup = PrintSetting.Instance.PosPackageDetailGroupType != 0 && ds.DicSubOrderDishGroup != null&& ds.DicSubOrderDishGroup.Count > 0;

            if (PrintFormatMaster.BillTypeNo == 100 || PrintFormatMaster.BillTypeNo == 200)
            {
                groupPirntFontSize = PrintSetting.Instance.PosPrtGroupFontSize;
            }

            // With no dish dictionary the area adds nothing, and the title and other areas are
            // unaffected.
            if (ds.DicOrderDish == null) return;

            // Each key is a dish group. Its heading is printed only when the key is non-null and
            // has a non-blank name, and its dishes are printed after it either way.
            foreach (var group in ds.DicOrderDish.Keys)
            {

                #region 菜式组

                if (group != null && !string.IsNullOrWhiteSpace(group.Name))
                {
                    // Top-level headings pass null as the parent dish. Sub-group headings below
                    // pass the package dish instead.
                    var printItem = new GroupOrderDishPrintItem(new PosPrintFormatDetailInfo()
                    {
                        ItemCode = "GroupOrderDish",
                        FontSize = groupPirntFontSize,
                        OverCutType = 0,
                        ItemAlign = 1,
                        DataType = 0,
                        Title = "",
                        EnableLine = 1,
                        LineSpacing = 30
                    }, null, group, this);

                    printItem.PrintPage = this;
                    PrintItems.Add(printItem);
                }

                #endregion

                // CreateDishLinePrintItem turns every row of the area into one item bound to this
                // dish, so a dish with 3 rows gives up to 3 items.
                ds.DicOrderDish[group].ForEach(orderDish =>
                {
                    var currentPriintItem = PrintPage.CreateDishLinePrintItem(listPrtFormatDetail, this, orderDish);

                    #region 按照打印设置对套餐和子菜进行分组（如果菜式是套餐 子菜需要跟着打印到一起）

                    // Inside this lambda, "return" only ends the current dish; the loop continues
                    // with the next dish.
                    if (isPakcageDetailGroup)
                    {
                        // A DishProperty 5 dish adds its own lines and then, for each sub-group
                        // stored under its OrderDishId, a heading and the lines of each sub-dish.
                        // These lines never pass through the red-colour step below.
                        if (orderDish.DishProperty == 5)
                        {
                            this.PrintItems.AddRange(currentPriintItem);
                            var sonGruop = ds.DicSubOrderDishGroup;
                            Dictionary<GroupOrderDish, List<OrderDish>> group1;
                            // A package dish with no entry in DicSubOrderDishGroup prints only
                            // its own lines.
                            sonGruop.TryGetValue(orderDish.OrderDishId, out group1);
                            if (group1 == null) return;

                            foreach (var sdish in group1.Keys)
                            {

                                #region 子菜菜式组

                                if (sdish != null && !string.IsNullOrWhiteSpace(sdish.Name))
                                {
                                    var printItem = new GroupOrderDishPrintItem(new PosPrintFormatDetailInfo()
                                    {
                                        ItemCode = "GroupOrderDish",
                                        FontSize = groupPirntFontSize,
                                        OverCutType = 0,
                                        ItemAlign = 1,
                                        DataType = 0,
                                        Title = "",
                                        EnableLine = 1,
                                        LineSpacing = 30
                                    }, orderDish, sdish, this);

                                    printItem.PrintPage = this;
                                    this.PrintItems.Add(printItem);
                                }

                                #endregion

                                group1[sdish].ForEach(subOrderDish =>
                                {
                                    var temp = CreateDishLinePrintItem(listPrtFormatDetail, this, subOrderDish);
                                    this.PrintItems.AddRange(temp);
                                });
                            }

                            return;
                        }

                        // With grouping on, DishProperty 2 dishes add nothing at this point in the
                        // flow; they are only printed when found in a package's sub-group list.
                        if (orderDish.DishProperty == 2)
                        {
                            return;
                        }

                    }

                    #endregion

                    // The check is on exact equality, so a quantity of 2 or 0.5 turns the lines
                    // red and a quantity of 1 leaves them unchanged.
                    if (isKitSingleRed && orderDish.DishNum != 1)
                    {
                        currentPriintItem.ForEach(item => {

                            // The item gets a new FontColor 1 copy of its row in place of the one
                            // it held, rather than having that row changed in place.
                            var clone = item.PrintFormatDetailInfo.DeepCloneByEmit();
                            clone.FontColor = 1;
                            item.PrintFormatDetailInfo = clone;
                        });
                    }

                    PrintItems.AddRange(currentPriintItem); //打印小票菜式部分

                });
            }
        }

        /// <summary>
        /// 获取非菜式打印项
        /// </summary>
        private void GetLoopPrintItem<T>(List<PosPrintFormatDetailInfo> listPrtFormatDetail, PrtLoopType prtLoopType, List<T> list)
        {
            // A null list means the data source has no such section, so no items are added.
            if (list == null)
            {
                return;
            }

            // Data elements form the outer loop and rows the inner one. With 3 payments and 2 rows
            // the order is p1r1, p1r2, p2r1, p2r2, p3r1, p3r2. Unlike the None case, a null item
            // is added as is, and GetPrintGrid later skips it.
            list.ForEach(obj =>
            {
                listPrtFormatDetail.ForEach(o =>
                {
                    this.PrintItems.Add(CreatePrintItem(o, this, prtLoopType, obj));
                });
            });
        }
        /// <summary>
        /// 增加标题打印项
        /// </summary>
        /// <param name="listPrtItems"></param>
        public void AddSecurityTitle(List<IPrintItem> listPrtItems)
        {
            // The title item is only made for BillTypeNo 100, 200 and 1100. For any other bill
            // type this method adds nothing.
            if (PrintFormatMaster.BillTypeNo == 100 || PrintFormatMaster.BillTypeNo == 200 || PrintFormatMaster.BillTypeNo == 1100)
            {
                SecurityTitlePrintItem printItem = new SecurityTitlePrintItem(new PosPrintFormatDetailInfo()
                {
                    ItemCode = "SecurityTitle",
                    FontSize = PrintFormatMaster.TitleFontSize,
                    OverCutType = 3,
                    ByteWidth = DALLALIN.RMS.Print.PrtUnitl.GetByteLengthByPageWidth((DALLALIN.RMS.DTO.PageWidthType)PrintFormatMaster.PageWidthType),
                    ItemAlign = 1,
                    DataType = 0,
                    Title = string.Empty,
                    EnableLine = 1,
                    LineSpacing = 30
                });

                printItem.PrintPage = this;
                PrintItems.Add(printItem);

            }
        }

        /// <summary>
        /// 获取小票格式配置明细
        /// </summary>
        /// <returns></returns>
        private List<PosPrintFormatDetailInfo> FindPrintFormatDetailList()
        {
            return PrintBiz.Instance.FindPrintFormatDetailList(this.PrintFormatMaster.PrintFormatMasterId);
        }

        /// <summary>
        /// 创建打印项构造函数
        /// </summary>
        /// <param name="objectType">类型</param>
        /// <param name="prtLoopType">循环类型</param>
        /// <returns>构造函数委托</returns>
        public static object ObjectInstantiaterNew(Type objectType, PrtLoopType prtLoopType)
        {
            // Returns the cached factory as object, and the caller casts it to the delegate type
            // that matches the loop type it passed. Loop types not listed in either branch return
            // null.
            switch (prtLoopType)
            {
                case PrtLoopType.None:
                    {
                        // The first lookup of a type emits its method and the stored delegate is
                        // reused for every later page. Two threads that miss at the same time may
                        // both emit one, but only the first stored is kept and returned to both.
                        return _createInstanceDelegateList.GetOrAdd(objectType, type =>
                        {
                            // The emitted body loads the format argument, calls the matching
                            // constructor with newobj and returns the new object. If the type has
                            // no constructor taking PosPrintFormatDetailInfo, c is null and Emit
                            // throws, so no delegate is cached for it.
                            DynamicMethod dynamicMethod = new DynamicMethod("Create_" + type.Name, type, new Type[] { typeof(PosPrintFormatDetailInfo) });
                            ConstructorInfo c = type.GetConstructor(new Type[] { typeof(PosPrintFormatDetailInfo) });
                            ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
                            iLGenerator.Emit(OpCodes.Ldarg_0);
                            iLGenerator.Emit(OpCodes.Newobj, c);
                            iLGenerator.Emit(OpCodes.Ret);
                            return (CreatePrintItemDelegate)dynamicMethod.CreateDelegate(typeof(CreatePrintItemDelegate));
                        });
                    }
                case PrtLoopType.OrderDishLoop:
                case PrtLoopType.PayPatternLoop:
                case PrtLoopType.BillDiscount:
                case PrtLoopType.CashSummaryLoop:
                case PrtLoopType.DepartmentSummaryLoop:
                case PrtLoopType.DishTypeLoop:
                case PrtLoopType.DishReturnLoop:
                case PrtLoopType.DishPresentLoop:
                case PrtLoopType.CashConsumptionAmountLoop:
                case PrtLoopType.CashRechargeAmountLoop:
                case PrtLoopType.CashCreditAmountLoop:
                case PrtLoopType.CashBookAmountLoop:
                case PrtLoopType.PreparePaymentLoop:
                case PrtLoopType.DirectDishSaleLoop:
                case PrtLoopType.DishSmallTypeLoop:
                case PrtLoopType.WineStoreSaveDetailLoop:
                case PrtLoopType.WineStoreFetchDetailLoop:
                case PrtLoopType.CardTypeChargeLoop:
                case PrtLoopType.CashFactSummaryLoop:
                case PrtLoopType.CashVritualSummaryLoop:
                case PrtLoopType.CashFactConsumptionLoop:
                case PrtLoopType.CashVritualConsumptionLoop:
                case PrtLoopType.DepositPayLoop:
                case PrtLoopType.TimeChargeItmsLoop:
                case PrtLoopType.CreditCustomerLoop:
                case PrtLoopType.CreditMemberLoop:
                case PrtLoopType.DiscountSchemeLoop:
                    {
                        // Same caching as the None branch, but it targets the two-argument
                        // constructor (format row, data object) in its own dictionary.
                        return _createLoopPrintItemDelegateList.GetOrAdd(objectType, type =>
                        {
                            // Arguments 0 and 1 are pushed in constructor order, and a type
                            // lacking this exact (PosPrintFormatDetailInfo, object) constructor
                            // fails here.
                            DynamicMethod dynamicMethod = new DynamicMethod("Create_" + type.Name, type, new Type[] { typeof(PosPrintFormatDetailInfo), typeof(object) });
                            ConstructorInfo c = type.GetConstructor(new Type[] { typeof(PosPrintFormatDetailInfo), typeof(object) });
                            ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
                            iLGenerator.Emit(OpCodes.Ldarg_0);
                            iLGenerator.Emit(OpCodes.Ldarg_1);
                            iLGenerator.Emit(OpCodes.Newobj, c);
                            iLGenerator.Emit(OpCodes.Ret);
                            return (CreateLoopPrintItemDelegate)dynamicMethod.CreateDelegate(typeof(CreateLoopPrintItemDelegate));
                        });
                    }
            }
            return null;
        }

        /// <summary>
        /// 创建打印项
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <returns></returns>
        public static IPrintItem CreatePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, PrintPage page, PrtLoopType prtLoopType, object modelObj)
        {
            try
            {
                // The item is built from the result of DeepCloneByEmit rather than from the row
                // held in the page's detail list.
                var cloneFormatDetail = printFormatDetailInfo.DeepCloneByEmit();

                // A row with a blank ItemCode gives null without logging.
                if (!string.IsNullOrWhiteSpace(cloneFormatDetail.ItemCode))
                {
                    IPrintItem printItem;
                    // For ItemCode "GroupOrderDish" this resolves
                    // "DALLALIN.RMS.Business.PrintEngine.GroupOrderDishPrintItem". With no
                    // assembly name, Type.GetType searches only the calling assembly and the core
                    // library, and gives null when nothing matches.
                    Type objectType = Type.GetType(nameSpace + "." + cloneFormatDetail.ItemCode + "PrintItem");
                    if (prtLoopType == PrtLoopType.None)
                    {
                        // The "as" cast gives null when the built object is not an IPrintItem, and
                        // that case is logged below.
                        printItem = ((CreatePrintItemDelegate)PrintPage.ObjectInstantiaterNew(objectType, PrtLoopType.None))(cloneFormatDetail) as IPrintItem;
                    }
                    else
                    {
                        // modelObj is passed untyped, so each loop item class must cast it to the
                        // element type of the list it is used with.
                        printItem = ((CreateLoopPrintItemDelegate)PrintPage.ObjectInstantiaterNew(objectType, prtLoopType))(cloneFormatDetail, modelObj) as IPrintItem;
                    }
                    if (printItem != null)
                        printItem.PrintPage = page;
                    else
                    {
                        LogUtil.Error("未找到" + cloneFormatDetail.ItemCode + "PrintItem 构造函数资源！");
                    }

                    return printItem;
                }
            }
            catch (Exception ex)
            {
                // A null type, missing constructor or constructor exception all end here. The
                // failure is logged with the row's id and ItemCode, and the method returns null.
                DALLALIN.RMS.Infrastructure.LogUtil.Error(string.Format("构建小票打印项--[PrintFormatDetailId:{0} ItemCode:{1}] -->失败：", printFormatDetailInfo.PrintFormatDetailId, printFormatDetailInfo.ItemCode), ex);
            }
            return null;
        }

        /// <summary>
        /// 创建菜式项
        /// </summary>
        public static List<IPrintItem> CreateDishLinePrintItem(List<PosPrintFormatDetailInfo> list, PrintPage page, OrderDish orderDish)
        {
            // Rows whose item cannot be built are left out, so the returned list can be shorter
            // than the row list.
            List<IPrintItem> listPrintItem = new List<IPrintItem>();
            list.ForEach(o =>
            {
                IPrintItem printItem = CreatePrintItem(o ,page, PrtLoopType.OrderDishLoop, orderDish);

                if (printItem != null)
                {
                    listPrintItem.Add(printItem);
                }
            });

            return listPrintItem;
        }

        /// <summary>
        /// Returns null when construction stopped early because the master record was missing.
        /// </summary>
        public PGrid GetPrintGrid()
        {
            if (this.PrintFormatMaster == null)
            { 
                return null;
            }

            PGridUtil printGridUtil = new PGridUtil();
            List<PosPrintFormatDetailInfo> listPrintItem = new List<PosPrintFormatDetailInfo>();
            List<object> listValue = new List<object>();
            // The two lists stay index-aligned: each non-null item adds its format row and its
            // value at the same position, and null items are skipped in both.
            PrintItems.ForEach(o =>
            {
                if (o != null)
                {
                    listPrintItem.Add(o.PrintFormatDetailInfo);
                    listValue.Add(o.Value);
                }
            });
            // PGridUtil lays out each value using the format row at the same index.
            return printGridUtil.GetPrintGrid(listPrintItem, listValue);
        }
    }
}
