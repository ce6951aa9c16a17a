/*
 * Builds two per-dish loop print items: the dish's original sale amount and the average cooking
 * price per request unit. Both read the order dish through the base class and fix Value once, in
 * the constructor. The amount item can replace a package child's amount with "--" on two bill
 * areas.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品原价金额
    /// </summary>
    public class DishAmountPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishAmount"; }
        }

        public DishAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.IsPackageChild)
            {
                // The right side is string concatenation, not addition: the enum's number followed
                // by "200". An enum value of 3 therefore matches a BillAreaNo of 3200.
                if (printFormatDetailInfo.BillAreaNo.ToString() == ((int)DALLALIN.RMS.DTO.PrtBillType.CashBill).ToString() + 200 ||
                    printFormatDetailInfo.BillAreaNo.ToString() == ((int)DALLALIN.RMS.DTO.PrtBillType.ReadyPayBill).ToString() + 200)
                {
                    if (PrintSetting.Instance.HideSubPackageDishOrgAmount)
                    {
                        Value = "--";
                    }
                    else
                    {
                        Value = CurrentOrderDish.DishOrgSaleAmount;
                    }
                }
                else
                {
                    Value = CurrentOrderDish.DishOrgSaleAmount;
                }
            }
            else
            {
                Value = CurrentOrderDish.DishOrgSaleAmount;
            }
        }
    }

    /// <summary>
    /// 做法金额
    /// </summary>
    public class CookingPricePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "CookingPrice"; }
        }

        public CookingPricePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            var requestNum = CurrentOrderDish.DishRequestList.Sum(x => x.RequestNum); // 总的做法数量
            // Divides the total cooking price by the summed request quantities. For example,
            // CookingPrice 6 over requests of 1 and 2 gives 2. A dish with no requests, or
            // quantities summing to 0, prints 0 instead of dividing by zero.
            Value = requestNum == 0 ? 0 : CurrentOrderDish.CookingPrice / requestNum;
        }
    }
}
