/*
 * Prints the loop row's before-discount amount under key "BeforeDiscountAmount"; after the base
 * constructor has handled the format detail and row, CurrentItemData.BeforeDiscountAmount is read
 * into Value once.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 优惠前金额
    /// </summary>
    public class BeforeDiscountAmountPrintItem : BaseTimeChargeItemLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "BeforeDiscountAmount";
            }
        }

        public BeforeDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object item)
            : base(printFormatDetailInfo, item)
        {
            this.Value = this.CurrentItemData.BeforeDiscountAmount;
        }
    }
}
