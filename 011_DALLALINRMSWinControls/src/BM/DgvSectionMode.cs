namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// Gridview的选择模式
    /// </summary>
    public enum DgvSectionMode
    {
        /// <summary>
        /// 只选择一个Cell
        /// </summary>
        CellSelect,
        /// <summary>
        /// 选择整行
        /// </summary>
        FullRowSelect,
        /// <summary>
        /// 选择整列
        /// </summary>
        FullColumnSelect
    }
}
