namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 获取布局的类型
    /// </summary>
    public enum PagingContainerItemZoomType
    {
        /// <summary>
        /// 没有缩放，默认情况下采用该类型：固定个数和自动的尺寸
        /// </summary>
        None,
        /// <summary>
        /// 固定个数和自动的尺寸
        /// </summary>
        FixedNumAndAutoSize,

        /// <summary>
        /// 固定尺寸和自动的个数
        /// </summary>
        FixedSizeAndAutoNum,
        /// <summary>
        /// 固定的大小和个数
        /// </summary>
        FixedNumAndFixedSize
    }
}
