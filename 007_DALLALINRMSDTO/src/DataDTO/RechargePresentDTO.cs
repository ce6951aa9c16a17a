/*
 * Describes one recharge gift: ticket strategy, recharge strategy, ticket type and package
 * identifiers, the ticket count and a gifted amount.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 赠送券对象
    /// </summary>
    public class RechargePresentDTO
    {
        #region 属性
        public int TicketStrategyId { get; set; }//赠送的券对应的策略ID（后台生成的券需要） 

        public int RechargeStrategyId { get; set; }//优惠策略ID（来自充值优惠策略的需要）

        public int TicketTypeId { get; set; }//赠送的券类型ID

        public int IsWxTicket { get; set; }//是否微信优惠券

        public string TicketTypeName { get; set; }//券类型名称
         
        public string PackageName { get; set; } = string.Empty;//优惠包名称

        public int TicketCount { get; set; }//赠送数量

        public decimal PresentAmount { get; set; }//赠送金额

        public int TicketPackageId { get; set; }//赠送优惠包id

        #endregion

        /// <summary>
        /// Sets TicketTypeName to empty while PackageName gets empty from its initializer, so both
        /// strings are non-null on a new object.
        /// </summary>
        public RechargePresentDTO()
        {
            TicketTypeName = string.Empty;
        }
    }
}
