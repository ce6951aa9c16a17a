/*
 * Base style plus a selectable item style. The constructor fills ItemStyle with a new
 * SelectedControlStyle, so it starts non-null.
 */
namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 弹出面板默认样式
    /// </summary>
    public class PopPanelStyle : ControlStyle
    {
        #region [ Properties ]
         /// <summary>
        /// Item样式
        /// </summary>
        public SelectedControlStyle ItemStyle { get; set; }
        #endregion

        public PopPanelStyle()
            : base()
        {
            this.ItemStyle = new SelectedControlStyle();
        }
    }
}
