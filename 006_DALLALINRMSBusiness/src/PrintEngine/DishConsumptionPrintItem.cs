/*
 * Per-dish loop print items for money figures: consumption amount, amount after discounts,
 * discount amount and discount rate. Each constructor reads one field or method result from the
 * base class's CurrentOrderDish and stores it in Value. The consumption item treats package
 * children differently: it prints only their add-on price in brackets, or a dash.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品消费金额
    /// </summary>
    public class DishConsumptionPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishConsumption"; }
        }

        public DishConsumptionPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // A package child's own sale amount is not printed here, only a positive add-on price.
            // A child with a DishPriceAdd of 0 or less shows "--".
            if (CurrentOrderDish.IsPackageChild)
            {
                if (CurrentOrderDish.DishPriceAdd > 0)
                {
                   
                    // Appending to the format detail's prefix and suffix makes the add-on amount
                    // print in square brackets, e.g. [5].
                    printFormatDetailInfo.Prefix += "[";
                    printFormatDetailInfo.Suffix += "]";
                    Value = CurrentOrderDish.DishPriceAdd;
                }
                else
                {
                    Value = "--";
                }
            }
            else
            {
                Value = CurrentOrderDish.DishSaleAmount;
            }
        }
    }

    /// <summary>
    /// 菜品消费金额(除赠送和服务费后的金额累和)
    /// </summary>
    public class DishConsumptionWithOutDisPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishConsumptionWithOutDis"; }
        }

        public DishConsumptionWithOutDisPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // The after-discount sum is worked out by SumAterDiscountMoney on the order dish; this
            // item only copies the result.
            Value = CurrentOrderDish.SumAterDiscountMoney();
        }
    }


    /// <summary>
    /// 菜品折扣金额
    /// </summary>
    public class DishDiscountMoneyPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishDiscountMoney"; }
        }

        public DishDiscountMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = CurrentOrderDish.DiscountAmount;
        }

    }


    /// <summary>
    /// 菜品折扣
    /// </summary>
    public class DishDiscountPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishDiscount"; }
        }

        public DishDiscountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // Discount is printed raw; DishDiscountTagPrintItem treats values below 100 as
            // discounted.
            Value = CurrentOrderDish.Discount;
        }

    }




}
