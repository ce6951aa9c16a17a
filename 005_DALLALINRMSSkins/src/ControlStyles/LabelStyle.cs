namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// Label样式
    /// </summary>
    public class LabelStyle : ControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 区域样式
        /// </summary>
        public LabelRegionType RegionType { get; set; }
        #endregion
    }
}
