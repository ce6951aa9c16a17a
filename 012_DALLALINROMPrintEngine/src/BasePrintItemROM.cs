/*
 * Base for print items: each subclass names an ItemKey, and Value, unless assigned first, is
 * fetched lazily by calling the public getter of the same-named property on PrintPage.DataSource.
 * Getters are looked up once per data-source type and key and kept in a static cache shared by
 * every item. IsEmpty judges the current Value by the format's data type, and Clone makes a
 * shallow copy. PrintPage and its DataSource must be set before Value is first read, unless a
 * value was assigned.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.PrintModel.ROM;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
namespace DALLALIN.ROM.PrintEngine
{
    public abstract class BasePrintItemROM : IPrintItemROM, ICloneable
    {
        /// <summary>
        /// Cached Value; null means not fetched yet, so a null result is fetched again on the next
        /// read.
        /// </summary>
        private object _value;
        /// <summary>
        /// Set only through the PrintFormatDetailInfo property; the data-type switch in IsEmpty
        /// needs it assigned.
        /// </summary>
        private PrintFormatDetailInfo _PrintFormatDetailInfo;
        private PrintFormatDetailModel _PrintFormatDetailModel;
        /// <summary>
        /// Getter cache shared by all items, keyed by "&lt;data source type&gt;_&lt;ItemKey&gt;",
        /// so each pair keeps the first getter stored for it; a missing property is cached as null.
        /// </summary>
        private static readonly ConcurrentDictionary<string, MethodInfo> methodList = new ConcurrentDictionary<string, MethodInfo>();
        public abstract string ItemKey { get; }
        public virtual object Value
        {
            get
            {
                if (ReferenceEquals(_value, null))
                {
                    _value = GetOriginalValue();
                }
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        public virtual bool IsEmpty
        {
            get
            {
                var ret = false;
                // Order matters: a null Value is empty for every item, then an item coded Custom
                // in any letter case is never empty, and only then does the data type decide.
                if (ReferenceEquals(Value, null))
                    return true;
                else if (PrintFormatDetailModel.ItemCode.Equals("Custom", StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
                switch ((DataFormatType)_PrintFormatDetailInfo.DataType)
                {
                    case DataFormatType.StringType:
                        ret = ReferenceEquals(this.Value, null) || string.IsNullOrWhiteSpace(this.Value.ToString());
                        break;
                    case DataFormatType.DecimalType:
                        // Example: 0.00m, or anything TryConvertUtil turns into zero, is empty;
                        // 0.01m is not.
                        ret = TryConvertUtil.ToDecimal(this.Value) == decimal.Zero;
                        break;
                    case DataFormatType.DateType:
                        // Dates at or before DateTime.MinValue are empty, which includes values
                        // that fail to convert and fall back to MinValue.
                        if (this.Value == null || ConvertUtil.ToDateTime(this.Value, DateTime.MinValue).CompareTo(DateTime.MinValue) <= 0)
                            ret = true;
                        else
                            ret = string.IsNullOrWhiteSpace(this.Value.ToString());
                        break;
                    // Pictures and unlisted types are never empty once Value is non-null.
                    case DataFormatType.PicType:
                        break;
                    default:
                        break;
                }
                return ret;
            }
        }
        public virtual PrintPageROM PrintPage { get; set; }
        public PrintFormatDetailInfo PrintFormatDetailInfo
        {
            get
            {
                return this._PrintFormatDetailInfo;
            }
            set
            {
                this._PrintFormatDetailInfo = value;
            }
        }
        public PrintFormatDetailModel PrintFormatDetailModel
        {
            get
            {
                return this._PrintFormatDetailModel;
            }
            set
            {
                this._PrintFormatDetailModel = value;
            }
        }
        public List<IPrintItemROM> Cells { get; set; }
        public BasePrintItemROM(PrintFormatDetailModel PrintFormatDetailModel)
        {
            this._PrintFormatDetailModel = PrintFormatDetailModel;
        }
        protected virtual object GetOriginalValue()
        {
            // Checked outside the try, so a missing page or data source throws BusinessException
            // instead of yielding null.
            if (ReferenceEquals(PrintPage, null) || ReferenceEquals(PrintPage.DataSource, null))
            {
                throw new BusinessException("未设置数据原");
            }
            try
            {
                MethodInfo methodInfo = GetDataSourceValue(this);
                return ReferenceEquals(methodInfo, null) ? null : methodInfo.Invoke(PrintPage.DataSource, null);
            }
            catch
            {
                // Any reflection or getter failure yields null, which Value treats as not fetched
                // and retries on its next read.
                return null;
            }
        }
        private static MethodInfo GetDataSourceValue(IPrintItemROM printItem)
        {
            Type type = printItem.PrintPage.DataSource.GetType();
            // Type.ToString gives the full type name, e.g. type X.CardSource with ItemKey CardNo
            // gives key "X.CardSource_CardNo".
            string key = type.ToString() + "_" + printItem.ItemKey;
            return methodList.GetOrAdd(key, k =>
            {
                PropertyInfo property = type.GetProperty(printItem.ItemKey);
                // Only public properties with a public getter are found; otherwise null is cached
                // and every item with this key reads null.
                return ReferenceEquals(property, null) ? null : property.GetGetMethod();
            });
        }
        public object Clone()
        {
            // Shallow copy: the clone shares the cached value, page, format models and Cells list
            // with the original.
            return this.MemberwiseClone();
        }
    }
}
