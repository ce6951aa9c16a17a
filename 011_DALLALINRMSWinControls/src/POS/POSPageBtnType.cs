namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// POS的分页按钮事件
    /// </summary>
    public enum POSPageBtnType
    {
        /// <summary>
        /// 只有分页按钮，并且只向下触发事件
        /// </summary>
        OnlyPageBtn,
        /// <summary>
        /// 有上一页，下一页
        /// </summary>
        PreviousAndNext
    }
}
