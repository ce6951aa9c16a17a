/*
 * Groups the colors for two kinds of element, cook-type buttons and cook items. It also declares a
 * DishDataResionType RegionType that hides the inherited ControlStyle.RegionType, so the two
 * region values are stored separately, and which one is read depends on the reference type used.
 * There is no logic here: every member is an auto-property with no initial value, so an unassigned
 * Color reads as Color.Empty.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 菜品样式
    /// </summary>
    public class DishCookStyle : ControlStyle
    {

        #region [ Properties ]

        /// <summary>
        /// 区域样式
        /// </summary>
        public DishDataResionType RegionType
        {
            get;
            set;
        }

        /// <summary>
        /// 分配按钮的边框
        /// </summary>
        public Color BelongBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调方式背景色
        /// </summary>
        public Color CookTypeBackColor
        {
            // Cook types use a normal back/fore pair and a separate click back/fore pair. A change
            // to one state's colors leaves the other's untouched.
            get;
            set;
        }

        /// <summary>
        /// 烹调方式单击背景色
        /// </summary>
        public Color CookTypeClickBackColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调方式前景色
        /// </summary>
        public Color CookTypeForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调方式单击时的前景色
        /// </summary>
        public Color CookTypeClickForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征面板背景色
        /// </summary>
        public Color CookItemPanelBackColor
        {
            // Cook items have a panel color and two border colors, CookItemBorderColor and
            // CookItemBorderColor2 (the selected border per its summary). They also have normal,
            // pressed and selected backgrounds, plus separate disabled fore colors for unselected
            // and selected items.
            get;
            set;
        }

        /// <summary>
        /// 烹调特征边框颜色
        /// </summary>
        public Color CookItemBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征选中的边框颜色
        /// </summary>
        public Color CookItemBorderColor2
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征背景色
        /// </summary>
        public Color CookItemBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征按下背景色
        /// </summary>
        public Color CookItemClickBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征选中背景色
        /// </summary>
        public Color CookItemSelectedBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征禁用前景色
        /// </summary>
        public Color CookItemDisabledForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// 烹调特征选中时禁用前景色
        /// </summary>
        public Color CookItemSelDisabledForeColor
        {
            get;
            set;
        }

        #endregion

    }
}
