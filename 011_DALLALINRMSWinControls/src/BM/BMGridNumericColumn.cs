/*
 * Numeric column. It adds settings for sums, decimals, the thousands separator, range and empty
 * values, and right-aligns its cells instead of centring them as the base does.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 数值列
    /// </summary>
    public class BMGridNumericColumn:BMGridColumn
    {
        /// <summary>
        /// 是否需要合计
        /// </summary>
        public bool IsNeedSum { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalLength { get; set; }

        /// <summary>
        /// 是否显示千分符
        /// </summary>
        public bool IsSplit { get; set; }

        /// <summary>
        /// 为零或为空时显示的字符串
        /// </summary>
        public string ZeroOrEmptyString { get; set; }

        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.Numeric;
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public Double MaxValue { get; set; }

        /// <summary>
        /// 是否允许为负数
        /// </summary>
        public bool IsAllowNegative { get; set; }

        public bool IsAllowZero { get; set; }

        /// <summary>
        /// 输入检查
        /// </summary>
        public bool IsNeedCheckNumeric { get; set; }

        /// <summary>
        /// 是否允许为空
        /// </summary>
        public bool IsAllowEmpty { get; set; }

        /// <summary>
        /// 空值时是否应用设置的格式掩码
        /// </summary>
        public bool IsEmptyApplyMask { get; set; }

        public BMGridNumericColumn()
        {
            // The base constructor runs first, so these assignments replace its MaxLength of 32767
            // and its CenterCenter alignment.
            this.IsSplit = true;
            // 14 is the length of the default maximum written with separators: 999,999,999.99 has
            // 9 digits, 2 commas, a point and 2 decimals.
            this.MaxLength = 14;
            // By default neither zero nor negative values are allowed, while empty is.
            // DecimalLength and IsNeedSum are not set, so they start at 0 and false.
            this.IsAllowZero = false;
            this.IsAllowNegative = false;
            this.MaxValue = 999999999.99;
            this.IsNeedCheckNumeric = false;
            this.ZeroOrEmptyString = null;
            this.DefaultAlignMent = FlexCell.AlignmentEnum.RightCenter;
            this.IsEmptyApplyMask = true;
            this.IsAllowEmpty = true;
        } 
    }
}
