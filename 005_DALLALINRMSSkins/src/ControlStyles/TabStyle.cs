namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class TabStyle : ControlStyle
    {
        /// <summary>
        /// Tab kinds a style applies to. None (0) means no kind is set.
        /// </summary>
        public enum TabControlType
        {
            /// <summary>
            /// 没有
            /// </summary>
            None = 0,
            /// <summary>
            /// 区域右侧选项卡
            /// </summary>
            LeftTab = 1,
            /// <summary>
            /// 报表按钮卡
            /// </summary>
            RptButtonTab = 2,
            /// <summary>
            /// 沽清按钮卡
            /// </summary>
            SaleOutTab = 3,
            /// <summary>
            /// 订位按钮卡
            /// </summary>
            BookTab = 4,
            /// <summary>
            /// 性别卡
            /// </summary>
            SexTab = 5
        }
        /// <summary>
        /// Selects which tab kind this style applies to.
        /// </summary>
        public TabControlType TabType { get; set; }
        /// <summary>
        /// Look of the individual tab items, including their selected and hover states.
        /// </summary>
        public SelectedControlStyle ItemStyle { get; set; }
    }
}
