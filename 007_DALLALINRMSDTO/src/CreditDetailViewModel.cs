using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Stores one member's credit-account entry with an amount owed, an amount paid and an amount
    /// remaining; these amounts are not linked by any code in this model.
    /// </summary>
    public class CreditDetailViewModel
    {
        public int CreditDetailId { get; set; }//	int	挂账明细Id
        public int MemberId { get; set; }//	int	会员编号
        public string MemberName { get; set; }//	string	会员名称
        /// <summary>
        /// Only the values 1 (repayment) and 2 (settlement) carry a meaning, and any other number
        /// passes through without being checked.
        /// </summary>
        public int CreditType { get; set; }//	int	挂账类型1：还款2：结算
        public long ConsumptionId { get; set; }//	long	消费Id
        public int CreatedOrg { get; set; }//	int	门店Id
        public decimal CreditMoney { get; set; }//	decimal	挂账金额
        public decimal PaidMoney { get; set; }//	decimal	已付金额
        public decimal RemainMoney { get; set; }//	decimal	剩余金额
        public string Remark { get; set; }//	string	备注
        public DateTime CreatedOn { get; set; }//	datetime	创建时间
        public string OrganizationName { get; set; }//	string	机构名称
        public DateTime BusinessDate { get; set; }//	datetime	yyyy-MM-dd
        public string SerialNumber { get; set; }//	string	流水号
    }
}
