/*
 * Two per-dish price items: the current unit price and the original unit price. For a package
 * child, both print only the add-on price in brackets, or "--" when there is none. The
 * current-price item spreads the add-on over units not returned, while the base-price item prints
 * it whole. Top-level dishes print DishPrice or DishPriceOrg respectively.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品单价
    /// </summary>
    public class DishPricePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishPrice"; }
        }

        public DishPricePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.IsPackageChild)
            {
                if (CurrentOrderDish.DishPriceAdd > 0)
                {
                    // Appending to the format detail's prefix and suffix wraps the printed add-on
                    // in square brackets.
                    printFormatDetailInfo.Prefix += "[";
                    printFormatDetailInfo.Suffix += "]";
                    // Shows the add-on price per remaining unit. Example: add 20 over 3 ordered
                    // less 1 returned gives 10; a fully returned child shows the whole add-on price.
                    var remainingNum = CurrentOrderDish.DishNum - CurrentOrderDish.DishReturnCount;
                    Value = remainingNum != 0 ? (CurrentOrderDish.DishPriceAdd / remainingNum) : CurrentOrderDish.DishPriceAdd;
                }
                else
                {
                    // A package child with no positive add-on has no price of its own to show.
                    Value = "--";
                }
            }
            else
            {
                Value = CurrentOrderDish.DishPrice;
            }
        }

    }
    /// <summary>
    /// 菜品原价
    /// </summary>
    public class DishPriceBasePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishPriceBase"; }
        }

        public DishPriceBasePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.IsPackageChild)
            {
                if (CurrentOrderDish.DishPriceAdd > 0)
                {
                    printFormatDetailInfo.Prefix += "[";
                    printFormatDetailInfo.Suffix += "]";
                    // Unlike DishPricePrintItem, the add-on is not divided by remaining units: an
                    // add-on of 20 prints as [20] whatever the returned count.
                    Value = (CurrentOrderDish.DishPriceAdd);
                }
                else
                {
                    Value = "--";
                }
            }
            else
            {
                Value = CurrentOrderDish.DishPriceOrg;
            }
        }

    }
}
