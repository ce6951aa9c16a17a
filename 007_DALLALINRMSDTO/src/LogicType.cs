namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 逻辑值
    /// </summary>
    public enum LogicType
    {
        /// <summary>
        /// 不控制源数据赋值
        /// </summary>
        None=-1,

        /// <summary>
        /// 假
        /// </summary>
        No=0,

        /// <summary>
        /// 真
        /// </summary>
        Yes=1
    }
}
