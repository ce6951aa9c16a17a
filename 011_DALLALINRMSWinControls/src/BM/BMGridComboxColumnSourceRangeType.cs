namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 对BMGridComboxColumn中的规则设定
    /// </summary>
    public enum BMGridComboxColumnSourceRangeType
    {
        /// <summary>
        /// 在整个列中有效
        /// </summary>
        FullColumn=1,
        /// <summary>
        /// 在一行中有效
        /// </summary>
        SingleRow=2
    }
}
