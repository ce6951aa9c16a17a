namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 订单属性查询枚举
    /// </summary>
    public enum OrderPropertyType
    {
        /// <summary>
        /// 酒楼账
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 快餐账
        /// </summary>
        Snack = 3,
        Book = 2,
        TakeOut = 4,
        OnlineOrder = 5,
        Payment = 6,
        AXT = 7,
    }
}
