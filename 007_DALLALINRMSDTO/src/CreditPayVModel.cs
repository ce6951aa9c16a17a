using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Repayment of credit (on-account) bills. The three lists start empty rather than null, so
    /// callers can add to them or enumerate them without a null check; assigning null to a list
    /// property removes that guarantee. Money fields are decimal, so sums of detail rows stay exact
    /// to the cent. CreditPayBillId and MemberID are unsigned and cannot hold negative values.
    /// IsMember is an int flag, not a bool, so any value other than the ones callers test for
    /// passes through unchecked. AuditTime is nullable and stays null until the bill is audited,
    /// while CreatedOn and BusinessDate are non-nullable and default to DateTime.MinValue if never
    /// set. PayOrderName and ReferenceInfo are plain strings carried beside their codes, so nothing
    /// here keeps them consistent with PayOrder. The nested detail classes use int ids, unlike the
    /// uint bill id. isPrint and formatMasterId begin with lowercase letters, so any serializer or
    /// binder matching names by case will see them spelled that way.
    /// </summary>
    public class CreditPayVModel
    {
        /// <summary>
        /// 挂账还款Id
        /// </summary>
        public uint CreditPayBillId { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 会员Id
        /// </summary>
        public uint MemberID { get; set; }
        /// <summary>
        /// 是否会员
        /// </summary>
        public int IsMember { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalMoney { get; set; }
        /// <summary>
        /// 实际支付金额
        /// </summary>
        public decimal PayMoney { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal CouponMoney { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 付款顺序（开台付款/单钱付款）
        /// </summary>
        public int PayOrder { get; set; }
        /// <summary>
        /// 付款顺序名称
        /// </summary>
        public string PayOrderName { get; set; }
        /// <summary>
        /// 关联信息（静态数据字典[Id:2002024]）
        /// </summary>
        public string ReferenceInfo { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 审批人
        /// </summary>
        public string Auditor { get; set; }
        /// <summary>
        /// 审批时间
        /// </summary>
        public DateTime? AuditTime { get; set; }
        /// <summary>
        /// 审批状态
        /// </summary>
        public int AuditStatus { get; set; }


        /// <summary>
        /// 挂账详情
        /// </summary>
        public List<CreditDetailModel> CreditDetail { get; set; } = new List<CreditDetailModel>();

        /// <summary>
        /// 还款详情
        /// </summary>
        public List<CreditPayBillDetailModel> CreditPayDetail { get; set; } = new List<CreditPayBillDetailModel>();
        /// <summary>
        /// 支付明细
        /// </summary>
        public List<PaymentPatternDetailModel> PaymentPatternDetail { get; set; } = new List<PaymentPatternDetailModel>();

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool isPrint { get; set; }
        /// <summary>
        /// 打印格式
        /// </summary>
        public uint formatMasterId { get; set; }
        /// <summary>
        /// 打印数据
        /// </summary>
        public string PrintData { get; set; }
        /// <summary>
        /// 营业日期
        /// </summary>
        public System.DateTime BusinessDate { get; set; }

        /// <summary>
        /// 挂账明细
        /// </summary>
        public class CreditDetailModel
        {
            /// <summary>
            /// 挂账明细Id
            /// </summary>
            public int CreditDetailId { get; set; }

            /// <summary>
            /// 已还金额
            /// </summary>
            public decimal PaidMoney { get; set; }
            /// <summary>
            /// 剩余金额
            /// </summary>
            public decimal RemainMoney { get; set; }
        }
        /// <summary>
        /// 挂账还款明细
        /// </summary>
        public class CreditPayBillDetailModel
        {
            /// <summary>
            /// 挂账明细Id
            /// </summary>
            public int CreditDetailId { get; set; }
            /// <summary>
            /// 营业日期
            /// </summary>
            public DateTime BusinessDate { get; set; }
            /// <summary>
            /// 消费流水
            /// </summary>
            public string ConsumptionSerial { get; set; }
            /// <summary>
            /// 挂账金额
            /// </summary>
            public decimal CreditMoney { get; set; }
            /// <summary>
            /// 已还金额
            /// </summary>
            public decimal PaidMoney { get; set; }
            /// <summary>
            /// 实收金额
            /// </summary>
            public decimal PayMoney { get; set; }
            /// <summary>
            /// 挂账部门
            /// </summary>
            public string CreatedOrgName { get; set; }
            /// <summary>
            /// 优惠金额
            /// </summary>
            public decimal CouponMoney { get; set; }
            /// <summary>
            /// 剩余金额
            /// </summary>
            public decimal RemainMoney { get; set; }
        }
        /// <summary>
        /// 付款方式明细
        /// </summary>
        public class PaymentPatternDetailModel
        {
            /// <summary>
            /// 付款方式Id
            /// </summary>
            public int PaymentPatternId { get; set; }
            /// <summary>
            /// 付款方式名称
            /// </summary>
            public string PaymentPatternName { get; set; }
            /// <summary>
            /// 付款方式金额
            /// </summary>
            public decimal PayMoney { get; set; }
            /// <summary>
            /// 关联卡Id
            /// </summary>
            public int CardId { get; set; }
        }
    }
}
