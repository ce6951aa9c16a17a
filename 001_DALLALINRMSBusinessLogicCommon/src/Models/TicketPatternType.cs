using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 票券类型
    /// </summary>
    public enum TicketPatternType
    {
        /// <summary>
        /// 实物券
        /// </summary>
        [Description("实物券")]
        ExchangeDish = 1,

        /// <summary>
        /// 代金券
        /// </summary>
        [Description("代金券")]
        ExchangeMoney = 2,

        /// <summary>
        /// 抵扣券
        /// </summary>
        [Description("抵扣券")]
        ExchangeDishMoney = 3,

        /// <summary>
        /// 满减券
        /// </summary>
        [Description("满减券")]
        FullCut = 4,

        /// <summary>
        /// 次卡券
        /// </summary>
        [Description("次卡券")]
        TimesTicket = 5,

        /// <summary>
        /// 折扣券
        /// </summary>
        [Description("折扣券")]
        Discount = 6
    }
}
