/*
 * Holds four colors for list items: default, selected and pressed backgrounds plus a focus border.
 * There is no logic, and any color left unassigned reads as Color.Empty.
 */
using DALLALIN.RMS.DTO;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 口味 + 做法
    /// </summary>
    public class PackageDoneDishStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 点菜列表项默认背景色
        /// </summary>
        public Color ItemDefaultBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 点菜列表项选中背景色
        /// </summary>
        public Color ItemSelectedBackgroundColor
        {
            get;
            set;
        }
        /// <summary>
        /// 点菜列表项按下背景色
        /// </summary>
        public Color ItemClickBackgroundColor
        {
            get;
            set;
        }
        /// <summary>
        /// 点菜列表项边框颜色
        /// </summary>
        public Color ItemFocusBorderColor
        {
            // Only the focused state gets a border color. The other states have no border color of
            // their own.
            get;
            set;
        }

        #endregion
    }
}
