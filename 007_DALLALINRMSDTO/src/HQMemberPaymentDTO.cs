namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 组件化:付款参数模型
    /// </summary>
    public class HQMemberPaymentDTO
    {
        /// <summary>
        /// 组件化:消费单据编码
        /// </summary>
        public long ComsunptionId { get; set; }
        /// <summary>
        /// 组件化:个人编码
        /// </summary>
        public uint MemberId { get; set; }
        /// <summary>
        /// 组件化:会员卡编码
        /// </summary>
        public uint MemberCardId { get; set; }
        /// <summary>
        /// 组件化:品牌编码
        /// </summary>
        public uint BrandId { get; set; }

        /// <summary>
        /// 组件化:交易额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 组件化:订单请款额
        /// </summary>
        public decimal SelfMoney { get; set; }

        /// <summary>
        /// 组件化:订单退款额
        /// </summary>
        public decimal ReturnMoney { get; set; }

        /// <summary>
        /// 组件化:是否整单退款
        /// </summary>
        public bool IsReturnAll { get; set; }

        /// <summary>
        /// 组件化:组织编码
        /// </summary>
        public uint OrganizationId { get; set; }

        /// <summary>
        /// 组件化:操作人编码
        /// </summary>
        public uint OperationId { get; set; }

        /// <summary>
        /// 组件化:是否付款
        /// </summary>
        public bool IsPay { get; set; }
    }
}
