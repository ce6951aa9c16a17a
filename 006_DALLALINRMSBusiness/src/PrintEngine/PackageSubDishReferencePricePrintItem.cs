/*
 * Prints the portion price of a package sub-dish, taken from the DishPortionMap of the current
 * dish.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PackageSubDishReferencePricePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PackageSubDishReferencePrice";
            }
        }

        public PackageSubDishReferencePricePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // Dishes that are not package children print the fixed text "--" in place of a price,
            // so their DishPortionMap is never read.
            if (this.CurrentOrderDish.IsPackageChild)
            {
                this.Value = this.CurrentOrderDish.DishPortionMap.Price;
            }
            else
            {
                this.Value = "--";
            }
        }
    }
}
