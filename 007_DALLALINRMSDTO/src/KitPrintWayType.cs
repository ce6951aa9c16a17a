using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印方式类型
    /// </summary>
    public enum KitPrintWayType
    {
        /// <summary>
        /// 总单
        /// </summary>
        [EnumDescription("总单")]
        KitTotalBill = 1,

        /// <summary>
        /// 分单
        /// </summary>
        [EnumDescription("分单")]
        KitSigleBill = 2,

        /// <summary>
        /// 台单
        /// </summary>
        [EnumDescription("台单")]
        KitTableBill = 3,

        /// <summary>
        /// 送餐单
        /// </summary>
        [EnumDescription("送餐单")]
        SendDishBill = 11,

        /// <summary>
        /// 预结单
        /// </summary>
        [EnumDescription("预结单")]
        ReadyPayBill = 13,

        /// <summary>
        /// 划菜单
        /// </summary>
        [EnumDescription("划单单")]
        CrossDishBill = 12,
    }
}
