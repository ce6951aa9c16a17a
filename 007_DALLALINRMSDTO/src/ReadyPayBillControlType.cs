namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预结单打印设置类型
    /// </summary>
    public enum ReadyPayBillControlType
    {
        /// <summary>
        /// 设置POS打印接口
        /// </summary>
        POS = 1,
        /// <summary>
        /// 设置厨打打印接口
        /// </summary>
        Kit = 2
    }
}
