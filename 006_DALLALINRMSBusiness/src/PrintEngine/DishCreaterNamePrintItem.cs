/*
 * Prints the name of the staff member who created the dish. The name is looked up by the dish's
 * CreatedBy id through StaffBiz.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishCreaterNamePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishCreaterName";
            }
        }

        public DishCreaterNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            string value = string.Empty;
            // An id of zero or below skips the lookup, and a lookup that returns null also leaves
            // Value as the empty string.
            if (this.CurrentOrderDish.CreatedBy > 0)
            {
                StaffInfo staff = StaffBiz.Instance.GetStaffById(this.CurrentOrderDish.CreatedBy);
                if (staff != null)
                {
                    value = staff.StaffName;
                }
            }

            this.Value = value;
        }
    }
}
