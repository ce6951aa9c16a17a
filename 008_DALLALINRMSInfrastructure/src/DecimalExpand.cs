/*
 * Decimal extension methods for rounding and display text; the first four delegate to CommonUtil,
 * while DecimalFormatCutDot trims trailing zeros on its own.
 */
namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 数值格式扩展
    /// </summary>
    public static class DecimalExpand
    {
        /// <summary>
        /// 四舍五入到指定小数位
        /// </summary>
        public static decimal ToFixed(this decimal value, int decimals = 2)
        {
            return CommonUtil.ToFixed(value, decimals);
        }

        /// <summary>
        /// 四舍五入并格式化为指定小数位的文本
        /// </summary>
        public static string ToFixedStr(this decimal value, int decimals = 2)
        {
            return CommonUtil.ToFixedStr(value, decimals);
        }

        /// <summary>
        /// 菜品数量：保留3位小数并去掉末尾的0
        /// </summary>
        public static decimal ToFixDishNum(this decimal value)
        {
            return CommonUtil.ToFixDishNum(value);
        }

        /// <summary>
        /// 数量显示：最多3位小数，去掉末尾的0，如 2.500 为 "2.5"
        /// </summary>
        public static string NumFormat(this decimal value)
        {
            // Same value as ToFixDishNum, converted to text with the current culture's decimal
            // separator.
            return CommonUtil.ToFixDishNum(value).ToString();
        }

        /// <summary>
        /// 去掉小数末尾的0和小数点，如 2.00 为 "2"、1.50 为 "1.5"
        /// </summary>
        public static string DecimalFormatCutDot(this decimal value)
        {
            // Decimal division yields the exact quotient at the smallest scale that holds it, so
            // dividing by one drops zeros the scale carried: 1.50m has scale 2, the quotient 1.5m
            // has scale 1.
            return (value / 1.000000000000000000000000000000000m).ToString();
        }
    }
}
