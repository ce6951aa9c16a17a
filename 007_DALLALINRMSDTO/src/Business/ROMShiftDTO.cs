/*
 * Carries cloud shift totals and the ids of the records behind them, grouped into recharge,
 * totals, credit repayment and deposit sections. The constructor creates every id list empty so
 * callers can add to them without null checks. The ShiftPattern and credit-line lists start as
 * null. HasShiftData reports whether any record id was collected.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 云端（ROM）交班数据：会员充值、售卡、调账、挂账还款和预订定金的汇总，以及参与交班的记录ID
    /// </summary>
    public class ROMShiftDTO
    {
        public ROMShiftDTO()
        {
            // ListCreatedBy and ListBookDepositCreatedBy are created here but are not checked by
            // HasShiftData, so operator ids alone do not count as shift data.
            ListCreatedBy = new List<int>();
            ListBookDepositCreatedBy = new List<int>();
            ListRechargeIds = new List<int>();
            ListCreditId = new List<int>();
            ListBookReceiveDepositIds = new List<int>();
            ListBookReturnDepositIds = new List<int>();
            ListCreditDetailIds = new List<int>();
        }

        /// <summary>
        /// 是否有云端交班数据（任一记录ID列表不为空）
        /// </summary>
        public bool HasShiftData()
        {
            // Only the five record-id lists are checked, and amounts are ignored, so an object
            // with nonzero totals but no ids returns false. A list set to null through its setter
            // counts as empty.
            return new[] { ListRechargeIds, ListCreditId, ListBookReceiveDepositIds, ListBookReturnDepositIds, ListCreditDetailIds }
                .Any(o => o != null && o.Count > 0);
        }

        #region 会员充值
        public decimal RechargeCount { get; set; }
        public decimal RechargeAmout { get; set; }
        public decimal RechargePresentAmount { get; set; }
        public decimal RechargeCostAmount { get; set; }
        public decimal OnlineSltRechargeCount { get; set; }
        public decimal OnlineSltRechargeAmout { get; set; }
        public decimal OnlineSltRechargePresentAmount { get; set; }
        public decimal SendCardCount { get; set; }
        public decimal SendCardAmout { get; set; }
        public decimal SendCardPresentAmount { get; set; }
        public decimal AdjustCount { get; set; }
        public decimal AdjustAmout { get; set; }
        public decimal AdjustPresentAmount { get; set; }
        public decimal ReturnCardCount { get; set; }
        public decimal ReturnCardAmount { get; set; }
        /// <summary>
        /// This list is left null by the constructor, so readers must check it before enumerating
        /// or summing it.
        /// </summary>
        public List<ShiftPattern> CashRechargeList { get; set; }
        #endregion

        #region 合计
        /// <summary>
        /// 营业收入
        /// </summary>
        public decimal DrpConsumptionFactAmount { get; set; }
        /// <summary>
        /// 总计(不含会员充值卡售卡)
        /// </summary>
        public decimal DrpFactSumAmountNoCard { get; set; }
        public decimal DrpCardFactAmount { get; set; }
        public decimal DrpTotalFactAmount { get; set; }
        #endregion

        #region 挂账还款
        public decimal PayROMCreditAmount { get; set; }
        public int PayROMCreditCount { get; set; }
        public List<ShiftPattern> PayROMCreditList { get; set; }
        public decimal SltCreditFactSumAmount { get; set; }
        public List<DrpCreditCustomerLine> CreditCustomerList { get; set; }
        public int DrpCreditCustomerTotalNum { get; set; }
        public decimal DrpCreditCustomerTotalAmoun { get; set; }
        public List<DrpCreditMemberLine> CreditMemberList { get; set; }
        public int DrpCreditMemberTotalNum { get; set; }
        public decimal DrpCreditMemberTotalAmount { get; set; }
        #endregion

        #region 预订定金
        /// <summary>
        /// The deposit counts and amounts sit beside the deposit ShiftPattern list.
        /// SltBookFactSumAmount is set separately here and is not computed from that list.
        /// </summary>
        public decimal DepositPaymentCount { get; set; }
        public decimal DepositPaymentAmount { get; set; }
        public decimal DepositReturnAmount { get; set; }
        public List<ShiftPattern> PayROMBookDepositList { get; set; }
        public decimal SltBookFactSumAmount { get; set; }
        #endregion

        #region 记录ID
        /// <summary>
        /// These two lists hold operator ids rather than record ids, one for the recharge and
        /// credit side and one for the deposit side.
        /// </summary>
        public List<int> ListCreatedBy { get; set; }
        public List<int> ListBookDepositCreatedBy { get; set; }
        public List<int> ListRechargeIds { get; set; }
        public List<int> ListCreditId { get; set; }
        public List<int> ListBookReceiveDepositIds { get; set; }
        public List<int> ListBookReturnDepositIds { get; set; }
        public List<int> ListCreditDetailIds { get; set; }
        #endregion
    }
}
