namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页的方式
    /// </summary>
    public enum PagingContainerPageControlType
    {
        /// <summary>
        /// 自动的
        /// </summary>
        Auto = 0,
        /// <summary>
        /// 循环的
        /// </summary>
        Loop = 1,
        /// <summary>
        /// 固定的
        /// </summary>
        Fixed
    }
}
