/*
 * These types produce the value printed for one field of a print format. On the first read of
 * Value, BasePrintItem looks up its ItemKey in the page's data source. It tries the
 * PrintItemKeysAndValues dictionary first, then a public property of the same name, and caches
 * that property's getter per data-source type. The PrintPage and its DataSource must be set before
 * that first read. DataSourceInvoke<T> keeps a similar per-type cache of getters and getter
 * delegates. The BaseLoop-style classes add the current row of a repeated section to the usual
 * lookup.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Infrastructure;
using System.Reflection;
using System.Windows.Forms;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// Like the four items after it, this class only supplies a key, and its value comes from the
    /// base lookup under "WineStoreRemark".
    /// </summary>
    public class WineStoreRemarkPrintItem : BasePrintItem
    {
        public override string ItemKey => "WineStoreRemark";

        public WineStoreRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        { }
    }

    public class SaveNumPrintItem : BasePrintItem
    {
        public override string ItemKey => "SaveNum";

        public SaveNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        { }
    }

    public class FetchNumPrintItem : BasePrintItem
    {

        public override string ItemKey => "FetchNum";

        public FetchNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        { }
    }

    public class LeftNumPrintItem : BasePrintItem
    {

        public override string ItemKey => "LeftNum";

        public LeftNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        { }
    }

    public class CurrentDateTimePrintItem : BasePrintItem
    {

        /// <summary>
        /// The value is not taken from the clock here; it comes from the data source entry or
        /// property named CurrentDateTime.
        /// </summary>
        public override string ItemKey => "CurrentDateTime";

        public CurrentDateTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        { }
    }
    /// <summary>
    /// Every print item in these files derives from this base. A subclass supplies ItemKey, and it
    /// may override GetOriginalValue or assign Value directly to skip the data-source lookup.
    /// </summary>
    public abstract class BasePrintItem : IPrintItem, ICloneable
    {
        /// <summary>
        /// Holds the cached resolved value. Null means not yet resolved, so a lookup that yields
        /// null is repeated on every read of Value.
        /// </summary>
        private object _value = null;
        private PosPrintFormatDetailInfo _PrintFormatDetailInfo = null;
        /// <summary>
        /// Shared by all items and threads. It maps "&lt;data source type&gt;_&lt;ItemKey&gt;" to
        /// that type's property getter, or to null when no such public property exists, so misses
        /// are cached too.
        /// </summary>
        private static readonly ConcurrentDictionary<string, MethodInfo> methodList = new ConcurrentDictionary<string, MethodInfo>();
        public abstract string ItemKey { get; }

        public virtual object Value
        {
            get
            {
                if (_value != null)
                {
                    return _value;
                }
                // Only the first non-null result is kept; a Value assigned earlier wins and the
                // data source is never consulted.
                _value = this.GetOriginalValue();
                return _value;
            }

            set
            {
                // Assigning null clears the cache, so the next read resolves from the data source
                // again.
                _value = value;
            }
        }

        /// <summary>
        /// 值是否为空，如果为空返回true
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                // Null counts as empty for every data type; this read may itself trigger the lazy
                // lookup.
                if (Value == null)
                {
                    return true;
                }
                // Items whose format ItemCode is "Custom", in any letter case, are never reported
                // empty, even when their text is blank.
                if (PrintFormatDetailInfo.ItemCode.Equals("Custom", StringComparison.CurrentCultureIgnoreCase))
                {
                    //自定义，则无法判断空
                    return false;
                }
                else
                {
                    bool result = false;
                    // Emptiness follows the format's declared data type, not the runtime type of
                    // Value. Integeter, PicType and any other type fall through with result false.
                    switch ((DataFormatType)_PrintFormatDetailInfo.DataType)
                    {
                        case DataFormatType.StringType:
                            result = Value == null || string.IsNullOrWhiteSpace(Value.ToString());
                            break;
                        case DataFormatType.DecimalType:
                            // Zero counts as empty: a Value of 0m gives true, while 0.01m gives
                            // false.
                            result = (TryConvertUtil.ToDecimal(Value) == 0);
                            break;
                        case DataFormatType.DateType:
                            // A value that fails to convert falls back to DateTime.MinValue and so
                            // counts as empty, as does MinValue itself.
                            if (Value == null || DateTime.Compare(TryConvertUtil.ToDateTime(Value, DateTime.MinValue), DateTime.MinValue) <= 0)
                            {
                                result = true;
                            }
                            else
                            {
                                // A value that converts to a real date is empty only if its text
                                // is blank.
                                result = string.IsNullOrWhiteSpace(Value.ToString());
                            }
                            break;
                        case DataFormatType.Integeter:
                            break;
                        case DataFormatType.PicType:
                            break;
                        default:
                            break;
                    }
                    return result;
                }
            }
        }


        /// <summary>
        /// This must be set, together with its DataSource, before the default lookup runs, or
        /// GetOriginalValue throws.
        /// </summary>
        public virtual PrintPage PrintPage { get; set; }

        public PosPrintFormatDetailInfo PrintFormatDetailInfo
        {
            get
            {
                return _PrintFormatDetailInfo;
            }

            set
            {
                _PrintFormatDetailInfo = value;
            }
        }


        public List<IPrintItem> Cells { get; set; }

        public BasePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
        {
            _PrintFormatDetailInfo = printFormatDetailInfo;
        }

        /// <summary>
        /// 数据源数据类型与打印项数据类型之间的转换，请继承实现
        /// 目前只支持Dictionary<prop, prop.getVlaue> 类
        /// </summary>
        /// <returns></returns>
        protected virtual object GetOriginalValue()
        {
            // This check sits outside the try block, so a missing page or data source escapes as
            // BusinessException instead of becoming null.
            if (this.PrintPage == null || this.PrintPage.DataSource == null)
            {
                throw new BusinessException("未设置数据原");
            }

            try
            {
                // An explicit dictionary entry takes precedence over a property of the same name
                // on the data source.
                if (this.PrintPage.DataSource.PrintItemKeysAndValues.ContainsKey(ItemKey))
                {
                    return this.PrintPage.DataSource.PrintItemKeysAndValues[ItemKey];
                }
                else
                {
                    // This is the reflection fallback. For ItemKey "Telephone" it calls the data
                    // source's public Telephone getter if one exists.
                    MethodInfo getValueMethodInfo = GetDataSourceValue(this);

                    if (getValueMethodInfo != null)
                    {
                        return getValueMethodInfo.Invoke(this.PrintPage.DataSource, null);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                // Any failure, including an exception thrown inside the getter, yields null. Value
                // does not cache null, so the lookup runs again on the next read.
                return null;
            }
        }

        /// <summary>
        /// The key combines the runtime data-source type with ItemKey, so two data-source classes
        /// that share a property name get separate entries.
        /// </summary>
        private static MethodInfo GetDataSourceValue(IPrintItem printItem)
        {
            Type type = printItem.PrintPage.DataSource.GetType();
            string keystr = type.ToString() + "_" + printItem.ItemKey;
            // When threads race, GetOrAdd may run the factory more than once, but only one result
            // is kept.
            return methodList.GetOrAdd(keystr, k =>
            {
                PropertyInfo propInfo = type.GetProperty(printItem.ItemKey);
                // GetGetMethod returns only a public getter, so a property whose getter is not
                // public maps to null, just like a missing property.
                return propInfo != null ? propInfo.GetGetMethod() : null;
            });
        }

        public object Clone()
        {
            // This is a shallow copy. The clone shares PrintFormatDetailInfo, PrintPage and Cells
            // with the original and starts with the same cached Value, so it does not re-resolve
            // unless Value is set to null.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Resolves getters for a data-source type known at compile time. Static fields belong to each
    /// closed generic type, so every T has its own caches and locks.
    /// </summary>
    public class DataSourceInvoke<T> where T : BaseDataSource
    {
        private Type dataSourceType;
        private static object methodListLocker = new object();
        private static object methodFuncListLocker = new object();
        /// <summary>
        /// Stores null for a missing property, so that search is not repeated.
        /// </summary>
        private static Dictionary<string, MethodInfo> methodList = new Dictionary<string, MethodInfo>();
        private static Dictionary<string, Func<T, object>> methodFuncList = new Dictionary<string, Func<T, object>>();
        public DataSourceInvoke()
        {
            dataSourceType = typeof(T);
        }
        private MethodInfo GetDataSourceValue(IPrintItem printItem)
        {
            string keystr = dataSourceType.ToString() + "_" + printItem.ItemKey;
            // The check runs without the lock, so two threads may both reflect; the later write
            // stores the same result.
            if (!methodList.ContainsKey(keystr))
            {
                lock (methodListLocker)
                {
                    PropertyInfo propInfo = dataSourceType.GetProperty(printItem.ItemKey);

                    if (propInfo != null)
                    {
                        methodList[keystr] = propInfo.GetGetMethod();
                    }
                    else
                    {
                        methodList[keystr] = null;
                    }
                }
            }
            return methodList[keystr];
        }
        public Func<T, object> GetDataSourcePropertyDelegate(IPrintItem printItem)
        {
            MethodInfo method = GetDataSourceValue(printItem);
            // The key uses the getter name, for example "get_Telephone". When T has no property
            // named ItemKey, method is null and this line throws NullReferenceException, before
            // any cache entry or try block.
            string keystr = dataSourceType.ToString() + "_" + method.Name;
            if (!methodFuncList.ContainsKey(keystr))
            {
                try
                {
                    lock (methodFuncListLocker)
                    {
                        Func<T, object> methodFunc_T = ReflectionHelper.CreateGetDelegate<T>(method);
                        methodFuncList[keystr] = methodFunc_T;
                    }

                }
                catch (Exception ex)

                {

                    // A failed delegate build is logged and returns null without being cached, so
                    // the next call tries again.
                    LogUtil.Error($"创建反射打印项失败！", ex);
                    return null;
                }
            }
            return methodFuncList[keystr];
        }
    }

    /// <summary>
    /// Base for items printed once per ordered dish in a repeated section; the dish arrives as an
    /// object.
    /// </summary>
    public abstract class BaseLoopPrintItem : BasePrintItem
    {
        public OrderDish CurrentOrderDish { get; set; }
        public BaseLoopPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo)
        {
            // The as cast leaves CurrentOrderDish null, without throwing, when the argument is
            // null or not an OrderDish. The casts in each sibling base class below behave the same
            // way.
            CurrentOrderDish = orderDish as OrderDish;
        }
    }
    public abstract class BaseLoopPayTypePrintItem : BasePrintItem
    {
        public PaymentPatternPrt PaymentPatternPrt { get; set; }

        public BaseLoopPayTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo)
        {
            PaymentPatternPrt = paymentPatternPrt as PaymentPatternPrt;
        }
    }

    public abstract class BaseTimeChargeItemLoopPrintItem : BasePrintItem
    {
        public TimeChargeAmountItem CurrentItemData { get; set; }
        public BaseTimeChargeItemLoopPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo)
        {
            // The parameter is named orderDish but is cast to TimeChargeAmountItem; passing an
            // OrderDish leaves CurrentItemData null.
            CurrentItemData = orderDish as TimeChargeAmountItem;
        }
    }
    public abstract class BaseLoopTicketPrintItem : BasePrintItem
    {
        public TicketPrt TicketPrt { get; set; }

        public BaseLoopTicketPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object ticketPrt)
            : base(printFormatDetailInfo)
        {
            TicketPrt = ticketPrt as TicketPrt;
        }
    }
    public abstract class BaseLoopCashPatternPrintItem : BasePrintItem
    {
        public ShiftPattern CurrentShiftPattern { get; set; }

        public BaseLoopCashPatternPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object shiftPattern)
            : base(printFormatDetailInfo)
        {
            CurrentShiftPattern = shiftPattern as ShiftPattern;
        }
    }
    public abstract class BaseLoopShifDepartmentPrintItem : BasePrintItem
    {
        public ShifDepartment CurrentShifDepartment { get; set; }
        public BaseLoopShifDepartmentPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object shifDepartment)
            : base(printFormatDetailInfo)
        {
            CurrentShifDepartment = shifDepartment as ShifDepartment;
        }
    }
    public abstract class BaseLoopDrpCardTypeChargePrintItem : BasePrintItem
    {
        public DrpCardTypeChargeSale CurrentDrpCardTypeCharge { get; set; }
        public BaseLoopDrpCardTypeChargePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object cardTypeCharge)
            : base(printFormatDetailInfo)
        {
            CurrentDrpCardTypeCharge = cardTypeCharge as DrpCardTypeChargeSale;
        }
    }
    public abstract class BaseLoopDrpCreditCustomerPrintItem : BasePrintItem
    {
        public DrpCreditCustomerLine CurrentCreditCustomer { get; set; }
        public BaseLoopDrpCreditCustomerPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditCusomter)
            : base(printFormatDetailInfo)
        {
            CurrentCreditCustomer = creditCusomter as DrpCreditCustomerLine;
        }
    }
    public abstract class BaseLoopDrpCreditMemberPrintItem : BasePrintItem
    {
        public DrpCreditMemberLine CurrentCreditMember { get; set; }
        public BaseLoopDrpCreditMemberPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditMember)
            : base(printFormatDetailInfo)
        {
            CurrentCreditMember = creditMember as DrpCreditMemberLine;
        }
    }
    public abstract class BaseLoopDrpDiscountSchemePrintItem : BasePrintItem
    {
        public DrpDiscountSchemeLine CurrentDiscountScheme { get; set; }
        public BaseLoopDrpDiscountSchemePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object discountScheme)
            : base(printFormatDetailInfo)
        {
            CurrentDiscountScheme = discountScheme as DrpDiscountSchemeLine;
        }
    }
    public abstract class BaseLoopDirectDishPrintItem : BasePrintItem
    {
        public ShiftDirectDishSale CurrentShiftDirectDishSale { get; set; }
        public BaseLoopDirectDishPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object shiftDirectDishSale)
            : base(printFormatDetailInfo)
        {
            CurrentShiftDirectDishSale = shiftDirectDishSale as ShiftDirectDishSale;
        }
    }
    public abstract class BaseLoopDrpDishTypePrintItem : BasePrintItem
    {
        public DrpDishTypeSale CurrentDrpDishTypeSale { get; set; }
        public BaseLoopDrpDishTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishTypeSale)
            : base(printFormatDetailInfo)
        {
            CurrentDrpDishTypeSale = drpDishTypeSale as DrpDishTypeSale;
        }
    }
    public abstract class BaseLoopDrpDishReturnPrintItem : BasePrintItem
    {
        public DrpDishReturnLine CurrentDrpDishReturnLine { get; set; }
        public BaseLoopDrpDishReturnPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishReturnLine)
            : base(printFormatDetailInfo)
        {
            CurrentDrpDishReturnLine = drpDishReturnLine as DrpDishReturnLine;
        }
    }
    public abstract class BaseLoopDrpDishPresenPrintItem : BasePrintItem
    {
        public DrpDishPresentLine CurrentDrpDishPresentLine { get; set; }
        public BaseLoopDrpDishPresenPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object drpDishPresentLine)
            : base(printFormatDetailInfo)
        {
            CurrentDrpDishPresentLine = drpDishPresentLine as DrpDishPresentLine;
        }
    }
    public abstract class BaseWineStoreSaveLoopPrintItem : BasePrintItem
    {
        public WineStoreSaveDetail CurrentItemData { get; set; }
        public BaseWineStoreSaveLoopPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo)
        {
            // The argument must be a WineStoreSaveDetail, or CurrentItemData stays null.
            CurrentItemData = orderDish as WineStoreSaveDetail;
        }
    }

    public abstract class BaseWineStoreFetchLoopPrintItem : BasePrintItem
    {
        public WineStoreFetchDetail CurrentItemData { get; set; }
        public BaseWineStoreFetchLoopPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo)
        {
            // The argument must be a WineStoreFetchDetail here, or CurrentItemData stays null.
            CurrentItemData = orderDish as WineStoreFetchDetail;
        }
    }

    public abstract class BaseDepositPaymentLoopPrintItem : BasePrintItem
    {
        public DepositPaymentData CurrentItemData { get; set; }
        public BaseDepositPaymentLoopPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo)
        {
            // Only a DepositPaymentData fills CurrentItemData; anything else leaves it null.
            CurrentItemData = orderDish as DepositPaymentData;
        }
    }
}
