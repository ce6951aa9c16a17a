namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页控件是否总是显示
    /// </summary>
    public enum PagingContainerPageBtnShowType
    {
        /// <summary>
        /// 总是显示的
        /// </summary>
        Alway=0,
        /// <summary>
        /// 自动显示或是隐藏的
        /// </summary>
        Auto
    }
}
