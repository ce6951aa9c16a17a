/*
 * Writes a shift handover's recharge, card, credit and booking-deposit figures into one
 * ROMShiftDTO by overriding the ShiftDataAdapter fill hooks. The caller passes that DTO in and
 * later reads the results back from it. The constructor seeds the running total
 * DrpFactSumAmountNoCard from DrpConsumptionFactAmount. The three cash-list fills (recharge,
 * credit, deposit) then add each list's SltActualIncome sum to it and to DrpTotalFactAmount. Most
 * fills overwrite fields, but FillRecharge and the two created-by fills accumulate, so calling
 * them again adds to earlier values instead of replacing them.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 交班数据适配器
    /// </summary>
    public class ReplaceShiftDataAdapter : ShiftDataAdapter
    {
        /// <summary>
        /// Shared state: every fill writes into this one instance, so the caller sees the results
        /// on the same object it handed to the constructor.
        /// </summary>
        private ROMShiftDTO _model;

        public ReplaceShiftDataAdapter(ROMShiftDTO model)
        {
            this._model = model;
            // The later cash fills build on this seed; e.g. consumption 1000, recharge cash 200,
            // credit cash 50 and deposit cash 30 leave DrpFactSumAmountNoCard at 1280 once all
            // three have run.
            _model.DrpFactSumAmountNoCard = _model.DrpConsumptionFactAmount;//总计(不含会员充值卡售卡)=营业收入
        }
        /// <summary>
        /// 填充线上结算充值
        /// </summary>
        /// <param name="rechargeCount"></param>
        /// <param name="rechargeAmout"></param>
        /// <param name="rechargePresentAmount"></param>
        public override void OnlineFillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount)
        {
            // Unlike FillRecharge, these online settlement figures are overwritten, so only the
            // last call's values remain.
            _model.OnlineSltRechargeCount = rechargeCount;
            _model.OnlineSltRechargeAmout = rechargeAmout;
            _model.OnlineSltRechargePresentAmount = rechargePresentAmount;
        }


        /// <summary>
        /// 填充会员充值
        /// </summary>
        /// <param name="rechargeCount">笔数</param>
        /// <param name="rechargeAmout">充值金额</param>
        /// <param name="rechargePresentAmount">赠送金额</param>
        public override void FillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount)
        {
            // Adds to what the model already holds, so several calls sum up; e.g. counts of 3 then
            // 2 give RechargeCount 5.
            _model.RechargeCount += rechargeCount;
            _model.RechargeAmout += rechargeAmout;
            _model.RechargePresentAmount += rechargePresentAmount;
        }
        /// <summary>
        /// 填充售卡充值
        /// </summary>
        public override void FillSendCard(decimal sendCardCount, decimal sendCardAmout, decimal sendCardCostAmount, decimal rechargePresentAmount)
        {
            _model.SendCardCount = sendCardCount;
            _model.SendCardAmout = sendCardAmout;
            _model.RechargeCostAmount = sendCardCostAmount;
            _model.SendCardPresentAmount = rechargePresentAmount;
        }
        /// <summary>
        /// 填充调整设置
        /// </summary>
        /// <param name="adjustCount"></param>
        /// <param name="adjustAmout"></param>
        /// <param name="adjustPresentAmount"></param>
        public override void FillAdjust(decimal adjustCount, decimal adjustAmout, decimal adjustPresentAmount)
        {
            _model.AdjustCount = adjustCount;
            _model.AdjustAmout = adjustAmout;
            _model.AdjustPresentAmount = adjustPresentAmount;
        }
        /// <summary>
        /// 填充会员充值收银
        /// </summary>
        /// <param name="listRechargeCash">会员充值收银记录集合</param>
        public override void FillRechargeCash(List<ShiftPattern> listRechargeCash)
        {
            // listRechargeCash must not be null, since Sum on a null source throws
            // ArgumentNullException. The same income total goes into the card, overall and running
            // totals, so calling this twice with the same list counts that income twice.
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
            _model.ReturnCardCount = returnCardCount;
            _model.ReturnCardAmount = returnCardAmount;
        }
        /// <summary>
        /// 填充点钟费
        /// </summary>
        public override void FillTicket(decimal ticketCount, decimal ticketAmount)
        {
        }

        /// <summary>
        /// 填充充值ID集合
        /// </summary>
        public override void FillID(List<int> listID)
        {
            // After this call ListRechargeIds is never null, so readers can enumerate it without a
            // check.
            if (listID == null)
                listID = new List<int>();
            _model.ListRechargeIds = listID;
        }
        /// <summary>
        /// 填充操作员ID集合
        /// </summary>
        public override void FillCreatedBy(List<int> listCreatedBy)
        {
            if (listCreatedBy == null)
                listCreatedBy = new List<int>();
            // Appends rather than replaces, so ids from successive calls collect together and
            // duplicates are kept; ListCreatedBy itself must already exist on the model.
            _model.ListCreatedBy.AddRange(listCreatedBy);
        }
        /// <summary>
        /// 填充结算支付挂账
        /// </summary>
        public override void FillCreditAmount(decimal money, int count)
        {
            _model.PayROMCreditAmount = money;
            _model.PayROMCreditCount = count;
        }

        /// <summary>
        /// 填充结算支付挂账-客户
        /// </summary>
        /// <param name="creditCustomerList"></param>
        public override void FillCreditCustomer(List<DrpCreditCustomerLine> creditCustomerList)
        {
            _model.CreditCustomerList = creditCustomerList;
            // Totals are recomputed only for a non-empty list; a null or empty list leaves any
            // earlier totals as they were, while the list field itself is still replaced.
            if (_model.CreditCustomerList != null && _model.CreditCustomerList.Count > 0)
            {
                _model.DrpCreditCustomerTotalNum = _model.CreditCustomerList.Sum(x => x.DrpCreditCustomerNum);
                _model.DrpCreditCustomerTotalAmoun = _model.CreditCustomerList.Sum(x => x.DrpCreditCustomerAmount);
            }
        }

        /// <summary>
        /// 填充结算支付挂账-会员
        /// </summary>
        /// <param name="creditMemberList"></param>
        public override void FillCreditMember(List<DrpCreditMemberLine> creditMemberList)
        {
            _model.CreditMemberList = creditMemberList;
            // Same rule as the customer fill: the member totals change only when the list has
            // entries.
            if (_model.CreditMemberList != null && _model.CreditMemberList.Count > 0)
            {
                _model.DrpCreditMemberTotalNum = _model.CreditMemberList.Sum(x => x.DrpCreditMemberNum);
                _model.DrpCreditMemberTotalAmount = _model.CreditMemberList.Sum(x => x.DrpCreditMemberAmount);
            }
        }
        /// <summary>
        /// 填充挂账收回详细记录标识id集合
        /// </summary>
        public override void FillCreditDetailIdList(List<int> creditDetailIdList)
        {
            // Stored as given, null included, replacing any earlier list.
            _model.ListCreditDetailIds = creditDetailIdList;
        }
        /// <summary>
        /// 填充挂账收回标识id集合
        /// </summary>
        /// <param name="listId"></param>
        public override void FillCreditId(List<int> listId)
        {
            _model.ListCreditId = listId;
        }

        /// <summary>
        /// 填充结算支付挂账收银
        /// </summary>
        /// <param name="listCreditCash">挂账收回收银集合</param>
        public override void FillCreditCash(List<ShiftPattern> listCreditCash)
        {
            _model.PayROMCreditList = listCreditCash;
            // Credit income raises the overall and running totals but, unlike recharge cash, not
            // DrpCardFactAmount. SltCreditFactSumAmount is assigned, not added, so it reflects
            // only this list.
            _model.DrpTotalFactAmount += _model.PayROMCreditList.Sum(a => a.SltActualIncome);
            _model.DrpFactSumAmountNoCard += _model.PayROMCreditList.Sum(a => a.SltActualIncome);
            _model.SltCreditFactSumAmount = _model.PayROMCreditList.Sum(a => a.SltActualIncome);
        }
        /// <summary>
        /// 填充结算支付预订定金
        /// </summary>
        /// <param name="listDepositCash">预订定金收银记录集合</param>
        public override void FillBookDepositCash(List<ShiftPattern> listDepositCash)
        {
            _model.PayROMBookDepositList = listDepositCash;
            // Follows the credit-cash pattern: deposit income adds to both totals, while
            // SltBookFactSumAmount holds just this list's sum. A null list throws from Sum.
            _model.DrpTotalFactAmount += _model.PayROMBookDepositList.Sum(a => a.SltActualIncome);
            _model.DrpFactSumAmountNoCard += _model.PayROMBookDepositList.Sum(a => a.SltActualIncome);
            _model.SltBookFactSumAmount = _model.PayROMBookDepositList.Sum(a => a.SltActualIncome);
        }
        /// <summary>
        /// 填充结算支付预订定金
        /// </summary>
        public override void FillBookDeposit(decimal depositPaymentCount, decimal depositPaymentAmount, decimal depositReturnAmount)
        {
            _model.DepositPaymentAmount = depositPaymentAmount;
            _model.DepositPaymentCount = depositPaymentCount;
            _model.DepositReturnAmount = depositReturnAmount;
        }
        /// <summary>
        /// 填充预订定金缴纳标识id集合
        /// </summary>
        public override void FillBookReceiveDepositId(List<int> listId)
        {
            _model.ListBookReceiveDepositIds = listId;
        }
        /// <summary>
        /// 填充预订定金退回标识id集合
        /// </summary>
        public override void FillBookReturnDepositId(List<int> listId)
        {
            _model.ListBookReturnDepositIds = listId;
        }
        /// <summary>
        /// 预订定金-填充操作员ID集合
        /// </summary>
        public override void FillBookDepositCreatedBy(List<int> listCreatedBy)
        {
            if (listCreatedBy == null)
                listCreatedBy = new List<int>();
            // Appends like FillCreatedBy but into the separate booking-deposit operator list, so
            // the two operator sets stay apart.
            _model.ListBookDepositCreatedBy.AddRange(listCreatedBy);
        }
    }
}
