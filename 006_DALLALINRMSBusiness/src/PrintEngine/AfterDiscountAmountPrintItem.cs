/*
 * Prints the loop row's after-discount amount under key "AfterDiscountAmount": the base
 * constructor takes the format detail and row first, then CurrentItemData.AfterDiscountAmount is
 * read into Value once.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 优惠后金额
    /// </summary>
    public class AfterDiscountAmountPrintItem : BaseTimeChargeItemLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "AfterDiscountAmount";
            }
        }

        public AfterDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object item)
            : base(printFormatDetailInfo, item)
        {
            this.Value = this.CurrentItemData.AfterDiscountAmount;
        }
    }
}
