using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 菜品样式
    /// </summary>
    public class DishDataStyle : ControlStyle
    {
        #region [ Properties ]
        /// <summary>
        /// 区域样式
        /// </summary>
        public DishDataResionType RegionType { get; set; }

        /// <summary>
        /// dishclass叫th的底色
        /// </summary>
        public Color BelongPanelBackColor { set; get; }

        ///<summary>
        ///单击时的底色
        /// </summary>
        public Color ClickBackColor { set; get; }
        #endregion

    }
}
