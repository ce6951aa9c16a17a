namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页按钮的展示模式
    /// </summary>
    public enum PagingContainerPageButtonLocationType
    {
        /// <summary>
        /// 分页按钮在内容之前，和内容一起滚动
        /// </summary>
        BeforeBodyIetm=0,
        /// <summary>
        /// 分页按钮在内容之后，并且和内容一起滚动：分页按钮不固定
        /// </summary>
        AfterBodyItem = 1,
        /// <summary>
        /// 分页按钮在内容之后，分页按钮固定：分页按钮固定
        /// </summary>
        AfterBodyItemAndFixed = 2
    }
}
