/*
 * Adds a drop-down icon and a BodyOrDialogRegionType RegionType, which hides the inherited
 * RegionType as a separate value.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class DateTimePickerStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 区域样式
        /// </summary>
        public BodyOrDialogRegionType RegionType { get; set; }

        /// <summary>
        /// 下拉框图片
        /// </summary>
        public Image DropDownIcon { get; set; }
        #endregion
    }
}
