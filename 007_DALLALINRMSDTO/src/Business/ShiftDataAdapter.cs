/*
 * Declares one abstract method per shift item, covering recharge, card sale, adjustment, return
 * card, ticket, credit and booking deposit, plus their cash breakdowns and ID or operator lists.
 * Code holding this base type feeds the figures through these methods, and each subclass decides
 * which model fields receive them. The base class enforces no call order. The settlement subclass
 * accumulates in some methods and overwrites in others, so order and repeats affect its results.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 交班数据适配器基类：云端交班数据逐项填入，由子类决定写到哪个模型
    /// </summary>
    public abstract class ShiftDataAdapter
    {
        /// <summary>
        /// The online recharge figures have their own method, separate from the recharge method
        /// below, so a subclass can keep online and local recharges apart.
        /// </summary>
        public abstract void OnlineFillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount);

        public abstract void FillRecharge(decimal rechargeCount, decimal rechargeAmout, decimal rechargePresentAmount);

        public abstract void FillSendCard(decimal sendCardCount, decimal sendCardAmout, decimal sendCardCostAmount, decimal rechargePresentAmount);

        public abstract void FillAdjust(decimal adjustCount, decimal adjustAmout, decimal adjustPresentAmount);

        public abstract void FillRechargeCash(List<ShiftPattern> listRechargeCash);

        public abstract void FillReturnCard(decimal returnCardCount, decimal returnCardAmount);

        public abstract void FillTicket(decimal ticketCount, decimal ticketAmount);

        /// <summary>
        /// Methods that take ID lists may be empty in a subclass, as they are in the settlement
        /// adapter.
        /// </summary>
        public abstract void FillID(List<int> listID);

        public abstract void FillCreatedBy(List<int> listCreatedBy);

        public abstract void FillCreditAmount(decimal money, int count);

        public abstract void FillCreditCustomer(List<DrpCreditCustomerLine> creditCustomerList);

        public abstract void FillCreditMember(List<DrpCreditMemberLine> creditMemberList);

        public abstract void FillCreditDetailIdList(List<int> creditDetailIdList);

        public abstract void FillCreditId(List<int> listId);

        public abstract void FillCreditCash(List<ShiftPattern> listCreditCash);

        public abstract void FillBookDepositCash(List<ShiftPattern> listDepositCash);

        public abstract void FillBookDeposit(decimal depositPaymentCount, decimal depositPaymentAmount, decimal depositReturnAmount);

        public abstract void FillBookReceiveDepositId(List<int> listId);

        public abstract void FillBookReturnDepositId(List<int> listId);

        public abstract void FillBookDepositCreatedBy(List<int> listCreatedBy);
    }
}
