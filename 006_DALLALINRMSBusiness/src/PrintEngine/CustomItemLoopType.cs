namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 自定义栏位拼接类型（PosPrintFormatItemInfo.CustomJoinType）
    /// </summary>
    public enum CustomItemLoopType
    {
        /// <summary>
        /// 横向拼接：子项的数值相加
        /// </summary>
        horizontal = 1,

        /// <summary>
        /// 纵向拼接：子项的文本依次连接
        /// </summary>
        vertical = 2
    }
}
