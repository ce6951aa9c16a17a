/*
 * Prints a dish's cooking-request price, recomputed every time Value is read rather than only at
 * construction. The getter prints 0 for a dish with no requests. For bill type 550 it prints the
 * summed RequestPriceAmount of the requests, and otherwise ActualCookingPrice.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 烹饪要求不为空时，才打印当前的做法金额
    /// </summary>
    public class DishCookingPricePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishCookingPrice"; }
        }

        public DishCookingPricePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = CurrentOrderDish.ActualCookingPrice;
        }

        public override object Value
        {
            get
            {
                if (CurrentOrderDish.DishRequestList == null || CurrentOrderDish.DishRequestList.Count == 0)
                {
                    Value = 0;
                    return 0;
                }

                // RequestPriceAmount is written by DishRequestPrintItem's tag rule, as price times
                // quantity or 0. This sum reflects whatever that item last stored on the requests.
                if (PrintPage.PrintFormatMaster != null && PrintPage.PrintFormatMaster.BillTypeNo == 550)
                {
                    return CurrentOrderDish.DishRequestList.Sum(a => a.RequestPriceAmount);
                }

                Value = CurrentOrderDish.ActualCookingPrice;
                return base.Value;
            }
            set { base.Value = value; }
        }
    }
}
