/*
 * Reads the shift handover mode and the shift start-time rule from System dictionary settings on
 * every property read. Nothing is cached, so a changed setting applies at the next read. A
 * missing, zero, negative or non-numeric value falls back to the default.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 交班参数：交班方式与班次开始时间的取法，读自系统设置（字典表 System 类）。
    /// 没有设置时按操作员交班、从上一班次开始统计。
    /// </summary>
    public static class ShiftParm
    {
        /// <summary>
        /// 交班方式的设置键（值为 ShiftExchangeType 的数值）
        /// </summary>
        public const string ShiftTypeKey = "shift_exchange_mode";

        /// <summary>
        /// 班次开始时间取法的设置键（值为 ShiftExchangeTimeType 的数值）
        /// </summary>
        public const string ShiftBeginTimeTypeKey = "shift_begin_time_type";

        public static ShiftExchangeType ShiftType
        {
            get
            {
                int value = ReadSetting(ShiftTypeKey);
                // Any positive number is cast directly to the enum; 0 selects Operator.
                return value > 0 ? (ShiftExchangeType)value : ShiftExchangeType.Operator;
            }
        }

        public static ShiftExchangeTimeType ShiftBeginTimeType
        {
            get
            {
                int value = ReadSetting(ShiftBeginTimeTypeKey);
                // Any positive number is cast directly; 0 selects LastShift.
                return value > 0 ? (ShiftExchangeTimeType)value : ShiftExchangeTimeType.LastShift;
            }
        }

        private static int ReadSetting(string key)
        {
            var item = DictionaryDataBiz.Instance.GetDictionaryItemByKey(key, DictionaryDataTypeEnums.System);
            // A missing item or an unparsable DataValue both give 0, which the callers map to
            // their defaults.
            return item == null ? 0 : TryConvertUtil.ToInt(item.DataValue, 0);
        }
    }
}
