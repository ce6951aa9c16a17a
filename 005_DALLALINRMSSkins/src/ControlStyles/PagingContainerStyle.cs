using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 分页容器样式
    /// </summary>
    public class PagingContainerStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// Item样式
        /// </summary>
        public SelectedControlStyle ItemStyle { get; set; }

        /// <summary>
        /// 区分图片
        /// </summary>
        public Image SpiltItemImage { get; set; }
        #endregion
    }
}
