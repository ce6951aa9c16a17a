namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 上一页下一页的位置
    /// </summary>
    public enum ExBtns4PagingContainerLocationType
    {
        /// <summary>
        /// right top
        /// </summary>
        BeforePageBtn,
        /// <summary>
        /// left down.
        /// </summary>
        AfterPageBtn
    }
}
