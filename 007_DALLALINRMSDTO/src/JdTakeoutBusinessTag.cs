namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 京东外卖订单业务类型
    /// </summary>
    public enum JdTakeoutBusinessTag
    {
        /// <summary>
        /// Names match the platform's tag strings; the numbers are local.
        /// </summary>
        dj_aging_immediately = 0,//当前订单立即送货
        one_dingshida = 1,//下一次订印单的送达时间
        dj_aging_nextday = 2,//次日达
        OC00085= 3,//限时达
    }
}
