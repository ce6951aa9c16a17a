namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 数据状态（status_code）：1 有效，0 删除
    /// </summary>
    public enum StatusCodeEnum
    {
        /// <summary>
        /// 删除
        /// </summary>
        Deleted = 0,
        /// <summary>
        /// 有效
        /// </summary>
        Normal = 1,
        Active = Normal,
        Common = Normal,
        Avaliable = Normal,
        OK = Normal,
        /// <summary>
        /// 新建的数据，有效
        /// </summary>
        New = Normal
    }
}
