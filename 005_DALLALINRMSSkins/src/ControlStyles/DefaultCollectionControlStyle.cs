/*
 * Adds a selectable per-item style to the body-or-dialog style. The constructor creates an empty
 * SelectedControlStyle, so ItemStyle is non-null until a caller assigns another.
 */
namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 默认集合控件样式
    /// </summary>
    public class DefaultCollectionControlStyle : DefaultBodyOrDialogControlStyle
    {
        #region [ Constructors ]

        public DefaultCollectionControlStyle()
            : base()
        {
            this.ItemStyle = new SelectedControlStyle();
        }
        #endregion

        #region [ Properties ]

        /// <summary>
        /// Item样式
        /// </summary>
        public SelectedControlStyle ItemStyle
        {
            get;
            set;
        }
        #endregion
    }
}
