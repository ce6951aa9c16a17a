/*
 * Writes cloud shift figures into a DailySummaryDataSource by overriding the ShiftDataAdapter fill
 * callbacks. Some callbacks add to running totals, others overwrite single fields, and those that
 * would receive record or operator ids do nothing, since the daily report only prints. Several
 * cash callbacks feed the same DrpTotalFactAmount and DrpFactSumAmountNoCard totals, so calling
 * one of them twice counts its income twice.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 日结单数据适配器：云端营业数据填入日结单打印数据源
    /// </summary>
    public class DailyDataAdapter : ShiftDataAdapter
    {
        /// <summary>
        /// The model is filled in place, and the caller reads the results from its own reference to
        /// it.
        /// </summary>
        private DailySummaryDataSource _model;

        /// <summary>
        /// A null model is not checked here; the first fill that touches it throws
        /// NullReferenceException.
        /// </summary>
        public DailyDataAdapter(DailySummaryDataSource model)
        {
            this._model = model;
        }

        /// <summary>
        /// 填充线上结算充值（日结单不单列线上充值）
        /// </summary>
        public override void OnlineFillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount)
        {
        }

        /// <summary>
        /// 填充会员充值
        /// </summary>
        public override void FillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount)
        {
            // Recharge figures accumulate with +=, unlike the send-card, adjust and return-card
            // fills, which overwrite. Several recharge batches can therefore add up on one report.
            _model.DrpRechargeCount += rechargeCount;
            _model.DrpRechargeAmout += rechargeAmout;
            _model.DrpRechargePresentAmount += rechargePresentAmount;
        }

        /// <summary>
        /// 填充售卡充值
        /// </summary>
        public override void FillSendCard(decimal sendCardCount, decimal sendCardAmout, decimal sendCardCostAmount, decimal rechargePresentAmount)
        {
            // These assignments replace earlier values. The send-card cost goes into
            // DrpRechargeCostAmount, and the present amount goes into its own send-card field.
            _model.DrpSendCardCount = sendCardCount;
            _model.DrpSendCardAmout = sendCardAmout;
            _model.DrpRechargeCostAmount = sendCardCostAmount;
            _model.DrpSendCardPresentAmount = rechargePresentAmount;
        }

        /// <summary>
        /// 填充调整设置
        /// </summary>
        public override void FillAdjust(decimal adjustCount, decimal adjustAmout, decimal adjustPresentAmount)
        {
            _model.DrpAdjustCount = adjustCount;
            _model.DrpAdjustAmout = adjustAmout;
            _model.DrpAdjustPresentAmount = adjustPresentAmount;
        }

        /// <summary>
        /// 填充会员充值收银
        /// </summary>
        public override void FillRechargeCash(List<ShiftPattern> listRechargeCash)
        {
            // The list is kept by reference for line-by-line printing, and its SltActualIncome sum
            // is added to the card, grand and no-card totals. Example: lines of 100 and 50 add 150
            // to each of the three. A null list throws in Sum.
            _model.CashRechargeList = listRechargeCash;
            _model.DrpCardFactAmount += listRechargeCash.Sum(o => o.SltActualIncome);
            _model.DrpTotalFactAmount += listRechargeCash.Sum(o => o.SltActualIncome);
            _model.DrpFactSumAmountNoCard += listRechargeCash.Sum(o => o.SltActualIncome);
        }

        /// <summary>
        /// 填充退卡
        /// </summary>
        public override void FillReturnCard(decimal returnCardCount, decimal returnCardAmount)
        {
            _model.DrpReturnCardCount = returnCardCount;
            _model.DrpReturnCardAmount = returnCardAmount;
        }

        /// <summary>
        /// 填充点钟费
        /// </summary>
        public override void FillTicket(decimal ticketCount, decimal ticketAmount)
        {
            _model.DrpTicketCount = ticketCount;
            _model.DrpTicketAmount = ticketAmount;
        }

        /// <summary>
        /// 填充充值ID集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillID(List<int> listID)
        {
        }

        /// <summary>
        /// 填充操作员ID集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillCreatedBy(List<int> listCreatedBy)
        {
        }

        /// <summary>
        /// 填充结算支付挂账
        /// </summary>
        public override void FillCreditAmount(decimal money, int count)
        {
            _model.DrpPayBMCreditAmount = money;
            _model.DrpPayBMCreditCount = count;
        }

        /// <summary>
        /// 填充结算支付挂账-客户
        /// </summary>
        public override void FillCreditCustomer(List<DrpCreditCustomerLine> creditCustomerList)
        {
            // The list is stored even when it is null or empty. The totals are recomputed only for
            // a non-empty list, so otherwise the model keeps whatever totals it already had.
            _model.CreditCustomerList = creditCustomerList;
            if (_model.CreditCustomerList != null && _model.CreditCustomerList.Count > 0)
            {
                _model.DrpCreditCustomerTotalNum = _model.CreditCustomerList.Sum(x => x.DrpCreditCustomerNum);
                _model.DrpCreditCustomerTotalAmount = _model.CreditCustomerList.Sum(x => x.DrpCreditCustomerAmount);
            }
        }

        /// <summary>
        /// 填充结算支付挂账-会员
        /// </summary>
        public override void FillCreditMember(List<DrpCreditMemberLine> creditMemberList)
        {
            // The same rule applies as for customers: the member totals change only when the list
            // has entries.
            _model.CreditMemberList = creditMemberList;
            if (_model.CreditMemberList != null && _model.CreditMemberList.Count > 0)
            {
                _model.DrpCreditMemberTotalNum = _model.CreditMemberList.Sum(x => x.DrpCreditMemberNum);
                _model.DrpCreditMemberTotalAmount = _model.CreditMemberList.Sum(x => x.DrpCreditMemberAmount);
            }
        }

        /// <summary>
        /// 填充挂账收回详细记录标识id集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillCreditDetailIdList(List<int> creditDetailIdList)
        {
        }

        /// <summary>
        /// 填充挂账收回标识id集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillCreditId(List<int> listId)
        {
        }

        /// <summary>
        /// 填充结算支付挂账收银
        /// </summary>
        public override void FillCreditCash(List<ShiftPattern> listCreditCash)
        {
            // Credit cash adds to the grand and no-card totals but not to DrpCardFactAmount.
            // SltCreditFactSumAmount is overwritten with this list's sum rather than added to.
            _model.CashCreditList = listCreditCash;
            _model.DrpTotalFactAmount += listCreditCash.Sum(a => a.SltActualIncome);
            _model.DrpFactSumAmountNoCard += listCreditCash.Sum(a => a.SltActualIncome);
            _model.SltCreditFactSumAmount = listCreditCash.Sum(a => a.SltActualIncome);
        }

        /// <summary>
        /// 填充结算支付预订定金收银
        /// </summary>
        public override void FillBookDepositCash(List<ShiftPattern> listDepositCash)
        {
            // Deposit cash works like credit cash: its sum is added to the two shared totals, and
            // SltBookFactSumAmount is replaced with that sum.
            _model.CashBookList = listDepositCash;
            _model.DrpTotalFactAmount += listDepositCash.Sum(a => a.SltActualIncome);
            _model.DrpFactSumAmountNoCard += listDepositCash.Sum(a => a.SltActualIncome);
            _model.SltBookFactSumAmount = listDepositCash.Sum(a => a.SltActualIncome);
        }

        /// <summary>
        /// 填充结算支付预订定金
        /// </summary>
        public override void FillBookDeposit(decimal depositPaymentCount, decimal depositPaymentAmount, decimal depositReturnAmount)
        {
            // Like the adjust and return-card fills, these three fields are overwritten, so only
            // the last call's deposit figures reach the report.
            _model.DrpDownPaymentCount = depositPaymentCount;
            _model.DrpDownPaymentAmount = depositPaymentAmount;
            _model.DrpDownPaymentReturnAmount = depositReturnAmount;
        }

        /// <summary>
        /// 填充预订定金缴纳标识id集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillBookReceiveDepositId(List<int> listId)
        {
        }

        /// <summary>
        /// 填充预订定金退回标识id集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillBookReturnDepositId(List<int> listId)
        {
        }

        /// <summary>
        /// 预订定金-填充操作员ID集合（日结单只打印，不标记记录）
        /// </summary>
        public override void FillBookDepositCreatedBy(List<int> listCreatedBy)
        {
        }
    }
}
