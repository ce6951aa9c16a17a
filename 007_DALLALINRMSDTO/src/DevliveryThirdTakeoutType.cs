namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 餐道第三方平台外卖
    /// </summary>
    public enum DevliveryThirdTakeoutType
    {
        /// <summary>
        /// Values are not in code order: CdElem is 5 while CdMeituan is 4, and 7 is unused.
        /// </summary>
        Tel = 0,
        Wx = 1,
        Elem = 2,
        Meituan = 3,
        CdElem = 5,
        CdMeituan = 4,
        Cd = 6,
        /// <summary>
        /// 聚微量
        /// </summary>
        Wemall = 8,
        /// <summary>
        /// 抖音外卖
        /// </summary>
        DYWM = 9,

        /// <summary>
        /// 京东外卖
        /// </summary>
        JdTakeout = 10,
        BaiduTakeout = 11,
    }
}
