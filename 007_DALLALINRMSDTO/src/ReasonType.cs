using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 原因类型
    /// </summary>
    public enum ReasonType
    {
        /// <summary>
        /// 退货原因
        /// </summary>
        [EnumDescription("退货原因")]
        ReturnDish = 1,

        /// <summary>
        /// 赠送原因
        /// </summary>
        [EnumDescription("赠送原因")]
        Present = 2,

        /// <summary>
        /// 折扣原因
        /// </summary>
        [EnumDescription("折扣原因")]
        Discount = 3,

        /// <summary>
        /// 预订取消原因
        /// </summary>
        [EnumDescription("预订取消原因")]
        BookCancel = 4,

        /// <summary>
        /// 反结账原因
        /// </summary>
        [EnumDescription("反结账原因")]
        AntiPayment = 5,

        /// <summary>
        /// 改价原因
        /// </summary>
        [EnumDescription("改价原因")]
        ChangePrice = 6,

        /// <summary>
        /// 反日结原因
        /// </summary>
        [EnumDescription("反日结原因")]
        AntiDaySettlement = 7,

        /// <summary>
        /// 修改卡状态原因
        /// </summary>
        [EnumDescription("修改卡状态原因")]
        ChangeCardStatus = 9,

        /// <summary>
        /// 退卡原因
        /// </summary>
        [EnumDescription("退卡原因")]
        ReturnCard = 10,

        /// <summary>
        /// 余额调整
        /// </summary>
        [EnumDescription("余额调整")]
        CardAdjustBalance = 8,
        WithDraw = 8,
    }
}
