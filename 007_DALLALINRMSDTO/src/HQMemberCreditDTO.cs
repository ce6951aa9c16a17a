using System;

namespace DALLALIN.RMS.DTO
{

    /// <summary>
    /// 组件化:挂账会员交易信息
    /// </summary>
    public class HQMemberCreditDTO
    {
        /// <summary>
        /// 组件化:挂账会员交易编码
        /// </summary>
        public uint CreditDetailId { get; set; }

        /// <summary>
        /// 组件化:组织编码
        /// </summary>
        public uint OrganizationId { get; set; }

        /// <summary>
        /// 组件化:消费单据编码
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 组件化:个人编码
        /// </summary>
        public uint MemberId { get; set; }

        /// <summary>
        /// 组件化:是否会员（1 、会员 2 、散客）
        /// </summary>
        public int IsMember { get; set; }

        /// <summary>
        /// 组件化:挂账对象编号
        /// </summary>
        public uint CreditorId { get; set; }

        /// <summary>
        /// 组件化:交易金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 组件化:营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 组件化:操作员编码
        /// </summary>
        public uint OperationId { get; set; }

        /// <summary>
        /// 组件化:营业时段编码
        /// </summary>
        public uint BusinessTimespanId { get; set; }
    }
}
