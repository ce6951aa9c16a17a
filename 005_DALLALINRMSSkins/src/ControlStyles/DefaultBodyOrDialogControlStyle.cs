namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 默认Body或对话框中按钮的样式
    /// </summary>
    public class DefaultBodyOrDialogControlStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 区域样式
        /// </summary>
        public BodyOrDialogRegionType RegionType { get; set; }
        #endregion
    }
}
