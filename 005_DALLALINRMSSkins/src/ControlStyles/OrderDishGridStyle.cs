/*
 * Carries the colors and fonts for the dish-ordering list: header, totals row, dish rows in
 * normal, already-ordered and selected states, and a top line. Its OrderDishResionType RegionType
 * hides the inherited ControlStyle.RegionType, so each is a separate value. All members are
 * auto-properties without defaults. Font members stay null and Color members read as Color.Empty
 * until assigned, and nothing here checks for either.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 点菜界面的列表样式
    /// </summary>
    public class OrderDishGridStyle : ControlStyle
    {

        /// <summary>
        /// 点菜列表样式类型
        /// </summary>
        public OrderDishResionType RegionType
        {
            get;
            set;
        }

        /// <summary>
        /// 列表标头字体
        /// </summary>
        public Font GridHeadFont
        {
            // The header font and colors are separate from the inherited Font, ForeColor and
            // BackColor, so setting those does not change the header.
            get;
            set;
        }

        /// <summary>
        /// 列表标头字体颜色
        /// </summary>
        public Color GridHeadForeColor
        {
            get;
            set;
        }
        /// <summary>
        /// 列表标头背景颜色
        /// </summary>
        public Color GridHeadBackColor
        {
            get;
            set;
        }
        /// <summary>
        /// 料单合计背景色
        /// </summary>
        public Color GridTotalBackColor
        {
            get;
            set;
        }

        /// <summary>
        /// 料单合计行中“合计（1月）”标签字体属性描述
        /// </summary>
        public Font GridTotalFont
        {
            // The totals row uses two fonts: GridTotalFont for the label and GridTotalAmountFont
            // for the quantity and weight values, each with its own fore color.
            get;
            set;
        }
        /// <summary>
        /// 料单合计行中“合计（1月）”标签前景色
        /// </summary>
        public Color GridTotalForeColor
        {
            get;
            set;
        }
        /// <summary>
        /// 料单合计行中数量和重量字体属性
        /// </summary>
        public Font GridTotalAmountFont
        {
            get;
            set;
        }
        /// <summary>
        /// 料单合计行中数量和重量前景色
        /// </summary>
        public Color GridTotalAmountForeColor
        {
            get;
            set;
        }
        /// <summary>
        /// 正常菜品名颜色
        /// </summary>
        public System.Drawing.Color RowDishTextColor
        {
            get;
            set;
        }
        /// <summary>
        /// 菜品行背景色
        /// </summary>
        public System.Drawing.Color RowBackColor
        {
            get;
            set;
        }
        /// <summary>
        /// 已下单菜品背景色
        /// </summary>
        public System.Drawing.Color RowHasDoneBackColor
        {
            // Already-ordered rows have their own back color, text color and strike-through line
            // color, separate from RowBackColor and RowDishTextColor.
            get;
            set;
        }
        /// <summary>
        /// 菜品属性列文本颜色
        /// </summary>
        public System.Drawing.Color RowDishPropertyFontColor
        {
            get;
            set;
        }

        /// <summary>
        /// 已下单菜品文本颜色
        /// </summary>
        public System.Drawing.Color RowHasDoneDishTextColor
        {
            get;
            set;
        }
        /// <summary>
        /// 已下单菜品行删除线颜色
        /// </summary>
        public System.Drawing.Color RowDoDoneDishLineColor
        {
            get;
            set;
        }

        /// <summary>
        /// 被选中的菜品文本颜色
        /// </summary>
        public System.Drawing.Color RowSelFontColor
        {
            get;
            set;
        }
        /// <summary>
        /// 被选中的菜品背景色
        /// </summary>
        public System.Drawing.Color RowSelBackColor
        {
            // Selected rows use RowSelFontColor with this back color instead of the normal or
            // already-ordered row colors.
            get;
            set;
        }
        /// <summary>
        /// 顶部线条色
        /// </summary>
        public System.Drawing.Color TopLineColor
        {
            get;
            set;
        }

    }
}
