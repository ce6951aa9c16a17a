/*
 * Builds the list of print items for one receipt page from a stored print format and a data
 * source, then turns them into a print grid. The constructor loads the format master and its
 * detail rows, groups the details by bill area number, and looks up each area's loop type in a
 * static area list that the static constructor loads once per process. A plain area yields one
 * item per detail row; a loop area yields one item per detail row for every element of a list
 * taken from the data source. Each item's class is found by building a name from the detail's
 * ItemCode in this namespace, and it is created through a cached IL-emitted constructor delegate.
 * GetPrintGrid then pairs each non-null item's detail model with its value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.PrintModel.ROM;
using PrtLoopType = DALLALIN.RMS.PrintModel.ROM.PrtLoopType;

namespace DALLALIN.ROM.PrintEngine
{
    /// <summary>
    /// 打印页
    /// </summary>
    public sealed class PrintPageROM
    {
        /// <summary>
        /// Detail rows of the current format; InitPrintFormatData guarantees this is never null
        /// afterwards.
        /// </summary>
        private List<PrintFormatDetailModel> PrintItemDataStruct = null;

        public List<IPrintItemROM> PrintItems { get; set; }
        public BaseDataSource DataSource { get; set; }

        public Func<List<PrintFormatDetailModel>, List<IPrintItemROM>> CreateDishPrintItemFunc = null;
        /// <summary>
        /// 找不到IPrintItemROM类型直接抛出异常
        /// </summary>
        public bool ThrowExceptionWhenNoPrintItem { get; set; }

        public PrintFormatMasterModel PrintFormatMaster { get; set; }
        private static object locker = new object();

        /// <summary>
        /// Prefix for item class names, so item classes are looked up only in this namespace.
        /// </summary>
        private static readonly string nameSpace = typeof(PrintPageROM).Namespace;

        static PrintPageROM()
        {
            _listPrintBillArea = PrintBizROM.Instance.FindPrintBillAreaList();
        }

        private static List<PrintBillAreaModel> _listPrintBillArea = new List<PrintBillAreaModel>();

        /// <summary>
        /// Order matters: DataSource must be set and the format data loaded before
        /// InitializePrintItem, because the loop cases read DataSource and the grouping reads
        /// PrintItemDataStruct.
        /// </summary>
        public PrintPageROM(int printFormatMasterId, BaseDataSource dataSource, bool throwExceptionWhenNoPrintItem)
        {
            DataSource = dataSource;
            InitPrintFormatData(printFormatMasterId);
            ThrowExceptionWhenNoPrintItem = throwExceptionWhenNoPrintItem;
            InitializePrintItem();
        }

        private void InitPrintFormatData(int printFormatMasterId)
        {
            //1.获取PrintFormatMasterModel
            PrintFormatMaster = PrintBizROM.Instance.FindPrintFormatMasterById(printFormatMasterId);
            // An unknown master id stops construction with a BusinessException, so no page exists
            // without a format.
            if (PrintFormatMaster == null)
            {
                throw new BusinessException("自定义格式未找到");
            }
            //2.获取PrintFormatDetailModel
            PrintItemDataStruct = FindPrintFormatDetailList();
            // A null detail list becomes empty, so the page is built with no items instead of
            // failing in the grouping.
            if (PrintItemDataStruct == null)
            {
                PrintItemDataStruct = new List<PrintFormatDetailModel>();
            }
        }

        private void InitializePrintItem()
        {
            try
            {
                //获取打印项
                PrintItems = new List<IPrintItemROM>();
                //按小票区域编号分组循环
                Dictionary<int, List<PrintFormatDetailModel>> dicGroupByPrtBillAreaNo =
                    PrintItemDataStruct.GroupBy(o => o.BillAreaNo)
                        .ToDictionary(o => o.Key, o => o.ToList());
                // Details are bucketed by BillAreaNo, e.g. rows with areas 1, 1 and 3 give key 1
                // with two rows and key 3 with one row.
                foreach (int key in dicGroupByPrtBillAreaNo.Keys)
                {
                    //根据小票区域编号查找PrintLineArea对象
                    PrintBillAreaModel modelPrtLineArea =
                        _listPrintBillArea.Find(o => o.PrintBillAreaNo == key);
                    // Details whose area number has no matching bill area record are skipped and
                    // produce no items.
                    if (modelPrtLineArea == null)
                    {
                        continue;
                    }
                    // Loop types not handled by the switch below produce no items for their area.
                    PrtLoopType loopType = (PrtLoopType)modelPrtLineArea.LoopType;
                    switch (loopType)
                    {
                        case PrtLoopType.None:
                            dicGroupByPrtBillAreaNo[key].ForEach(o =>
                            {
                                var item = CreatePrintItem(o, this, loopType, null);
                                // Items that could not be created are dropped here, so plain areas
                                // add only non-null items.
                                if (item != null)
                                {
                                    PrintItems.Add(item);
                                }
                            });
                            break;
                        case PrtLoopType.ExchangeDishLoop:
                            // This case expects DataSource to be a
                            // MemberCardExchangeDishDataSource; any other type makes the cast null
                            // and the member access throw, which the catch below rewraps.
                            var memberCardExchangeDishDataSource = DataSource as MemberCardExchangeDishDataSource;
                            GetLoopPrintItem(dicGroupByPrtBillAreaNo[key], loopType, memberCardExchangeDishDataSource.DishList);
                            break;
                        case PrtLoopType.CreditDetailLoop:
                            var memberCardCreditPay = DataSource as MemberCardCreditPayDataSource;
                            GetLoopPrintItem(dicGroupByPrtBillAreaNo[key], loopType, memberCardCreditPay.CreditList);
                            break;
                        case PrtLoopType.PaymentPatternLoop:
                            // Payment pattern loops also expect a MemberCardCreditPayDataSource,
                            // the same type as credit detail loops.
                            var paymentPatternDataSource = DataSource as MemberCardCreditPayDataSource;
                            GetLoopPrintItem(dicGroupByPrtBillAreaNo[key], loopType, paymentPatternDataSource.PaymentPatternList);
                            break;
                    }
                }
                    
            }
            catch (Exception ex)
            {
                // Any failure while building items surfaces as a BusinessException carrying the
                // inner message.
                throw new BusinessException("初始化打印项出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Outer loop over data elements, inner loop over detail rows, so items are grouped per
        /// element: 2 dishes with 3 detail rows give 6 items, dish one's three first. A null list
        /// adds nothing, and null items are added as-is; GetPrintGrid skips them.
        /// </summary>
        private void GetLoopPrintItem<T>(List<PrintFormatDetailModel> listPrtFormatDetail, PrtLoopType prtLoopType, List<T> list)
        {
            if (list != null)
            {
                list.ForEach(obj =>
                {
                    listPrtFormatDetail.ForEach(o =>
                    {
                        PrintItems.Add(CreatePrintItem(o, this, prtLoopType, obj));
                    });
                });
            }
        }

        /// <summary>
        /// 获取打印打印格式详细列表
        /// </summary>
        /// <returns></returns>
        private List<PrintFormatDetailModel> FindPrintFormatDetailList()
        {
            return PrintBizROM.Instance.FindPrintFormatDetailList(PrintFormatMaster.PrintFormatMasterId);
        }

        /// <summary>
        /// The two delegate shapes match the two constructor shapes an item class may have: detail
        /// only, or detail plus loop element.
        /// </summary>
        public delegate object CreatePrintItemDelegate(PrintFormatDetailModel format);
        public delegate object CreateLoopPrintItemDelegate(PrintFormatDetailModel format, object obj);
        /// <summary>
        /// 根据类型创建实例
        /// </summary>
        private static readonly ConcurrentDictionary<Type, CreatePrintItemDelegate> _createInstanceDelegateList = new ConcurrentDictionary<Type, CreatePrintItemDelegate>();

        /// <summary>
        /// Separate caches are needed because the delegate signatures differ; a type used both with
        /// and without a loop gets an entry in each.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, CreateLoopPrintItemDelegate> _createLoopPrintItemDelegateList = new ConcurrentDictionary<Type, CreateLoopPrintItemDelegate>();
        /// <summary>
        /// 根据类型创建实例
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="prtLoopType"></param>
        /// <returns></returns>
        public static object ObjectInstantiaterNew(Type objectType, PrtLoopType prtLoopType)
        {
            // Returns the delegate typed as object; CreatePrintItem casts it back according to the
            // same loop type. Loop types not listed here return null.
            switch (prtLoopType)
            {
                case PrtLoopType.None:
                    // Two threads that miss at the same time may both build a delegate, but only
                    // the first one stored is kept and returned to both, so each type has one.
                    return _createInstanceDelegateList.GetOrAdd(objectType, type =>
                    {
                        DynamicMethod method = new DynamicMethod("Create_" + type.Name, type, new Type[] { typeof(PrintFormatDetailModel) });
                        // The item class needs a public constructor taking a
                        // PrintFormatDetailModel; without one, emitting Newobj with a null
                        // constructor throws, nothing is cached, and CreatePrintItem logs and
                        // returns null.
                        var ctor = type.GetConstructor(new Type[] { typeof(PrintFormatDetailModel) });
                        var generator = method.GetILGenerator();
                        // The IL loads the detail argument, calls the constructor and returns the
                        // new object, which works like d => new T(d) without reflection on each
                        // call.
                        generator.Emit(OpCodes.Ldarg_0);
                        generator.Emit(OpCodes.Newobj, ctor);
                        generator.Emit(OpCodes.Ret);
                        return
                            (CreatePrintItemDelegate)
                                method.CreateDelegate(typeof(CreatePrintItemDelegate));
                    });
                case PrtLoopType.ExchangeDishLoop:
                case PrtLoopType.CreditDetailLoop:
                case PrtLoopType.PaymentPatternLoop:
                    return _createLoopPrintItemDelegateList.GetOrAdd(objectType, type =>
                    {
                        DynamicMethod method = new DynamicMethod("Create_" + type.Name, type, new Type[] { typeof(PrintFormatDetailModel), typeof(object) });
                        // Loop item classes need a public constructor taking
                        // (PrintFormatDetailModel, object); the second argument receives the
                        // current loop element.
                        var ctor = type.GetConstructor(new Type[] { typeof(PrintFormatDetailModel), typeof(object) });
                        var generator = method.GetILGenerator();
                        generator.Emit(OpCodes.Ldarg_0);
                        generator.Emit(OpCodes.Ldarg_1);
                        generator.Emit(OpCodes.Newobj, ctor);
                        generator.Emit(OpCodes.Ret);
                        return
                            (CreateLoopPrintItemDelegate)
                                method.CreateDelegate(typeof(CreateLoopPrintItemDelegate));
                    });
            }
            return null;
        }

        /// <summary>
        /// 根据打印格式模型创建打印项实体
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="page"></param>
        /// <param name="prtLoopType"></param>
        /// <param name="modelObj"></param>
        /// <returns></returns>
        public static IPrintItemROM CreatePrintItem(PrintFormatDetailModel printFormatDetailInfo, PrintPageROM page, PrtLoopType prtLoopType, object modelObj)
        {
            try
            {
                //用深copy 防止同一种打印项在打印格式中出现两次以上的时候会出现bug
                var newPrintFormatDetailModel = ObjectCopyUtil.DeepCloneByEmit(printFormatDetailInfo);
                // A blank ItemCode produces no item and returns null without logging.
                if (!string.IsNullOrWhiteSpace(newPrintFormatDetailModel.ItemCode))
                {
                    IPrintItemROM printItem;
                    //反射类名
                    string sClsName = nameSpace + "." + newPrintFormatDetailModel.ItemCode + "PrintItem";
                    //获取对应的Type
                    Type oPrintClsType = Type.GetType(sClsName);
                    // Unknown item codes return null silently, unlike the failed cast below, which
                    // is logged.
                    if (oPrintClsType == null)
                    {
                        return null;
                    }
                    if (prtLoopType == PrtLoopType.None)
                    {
                        var instanceDelegate = (CreatePrintItemDelegate)ObjectInstantiaterNew(oPrintClsType, prtLoopType);
                        // The as cast yields null when the class does not implement IPrintItemROM,
                        // which leads to the log entry below.
                        printItem = instanceDelegate(newPrintFormatDetailModel) as IPrintItemROM;
                    }
                    else
                    {
                        var loopinstanceDelegate = (CreateLoopPrintItemDelegate)ObjectInstantiaterNew(oPrintClsType, prtLoopType);
                        printItem = loopinstanceDelegate(newPrintFormatDetailModel, modelObj) as IPrintItemROM;
                    }
                    if (printItem != null)
                    {
                        // Gives the item a reference back to its page.
                        printItem.PrintPage = page;
                    }
                    else
                    {
                        LogUtil.Error("未找到" + newPrintFormatDetailModel.ItemCode + "PrintItem 构造函数资源！");
                    }
                    return printItem;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the detail id and item code and swallowed, so the
                // caller gets null instead of an error.
                LogUtil.Error(string.Format("构建小票打印项--[PrintFormatDetailId:{0} ItemCode:{1}] -->失败：", printFormatDetailInfo.PrintFormatDetailId, printFormatDetailInfo.ItemCode), ex);
            }
            return null;
        }

        /// <summary>
        /// 取得打印格子
        /// </summary>
        /// <returns></returns>
        public PGrid GetPrintGrid()
        {
            // Builds two parallel lists that are matched by index; null items are skipped in both
            // lists together so the indices stay aligned, e.g. items [A, null, B] give details [A,
            // B] and values [A.Value, B.Value].
            var printGridUtil = new PGridUtil();
            List<PrintFormatDetailModel> listPrintItem = new List<PrintFormatDetailModel>();
            List<object> listValue = new List<object>();
            PrintItems.ForEach(o =>
            {
                if (o != null)
                {
                    listPrintItem.Add(o.PrintFormatDetailModel);
                    listValue.Add(o.Value);
                }
            });
            return printGridUtil.GetPrintGrid(listPrintItem, listValue);
        }
    }
}
