namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 后台左边树形菜单样式
    /// </summary>
    public class BMLeftMenuStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 父菜单项样式
        /// </summary>
        public BMLeftMenuItemStyle ParentItemStyle { get; set; }

        /// <summary>
        /// 子菜单项样式
        /// </summary>
        public BMLeftMenuItemStyle SubItemStyle { get; set; }
        #endregion
    }
}
