namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印分组显示类型
    /// </summary>
    public enum PrtGroupLineType
    {
        /// <summary>
        /// Values start at one, so zero is not a valid display type.
        /// </summary>
        ShowAmount = 1,

        ShowLine = 2
    }

}
