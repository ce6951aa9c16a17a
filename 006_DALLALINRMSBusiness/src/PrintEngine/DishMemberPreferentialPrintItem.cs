/*
 * Sets the DishMemberPreferential print item to the dish's MemberPreferentialAmount alone.
 * DishPreferentialAmountPrintItem adds this same amount to the discount and special amounts.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishMemberPreferentialPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishMemberPreferential";
            }
        }

        public DishMemberPreferentialPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            this.Value = this.CurrentOrderDish.MemberPreferentialAmount;
        }
    }
}
