/*
 * Prints one combined preferential figure per dish for the DishPreferentialAmount key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishPreferentialAmountPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishPreferentialAmount";
            }
        }

        public DishPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            OrderDishInfo dish = this.CurrentOrderDish;
            // Sums the member, discount and special preferential amounts. The member and special
            // parts are also printed on their own by separate items.
            this.Value = dish.MemberPreferentialAmount + dish.DiscountAmount + dish.SpecialPreferentialAmount;
        }
    }
}
