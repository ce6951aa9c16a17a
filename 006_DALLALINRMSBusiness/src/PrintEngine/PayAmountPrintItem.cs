/*
 * Prints one deposit payment row's amount under key "PayAmount"; once
 * BaseDepositPaymentLoopPrintItem has taken the format detail and row, CurrentItemData.PayAmount
 * is read into Value a single time.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 付款金额
    /// </summary>
    public class PayAmountPrintItem : BaseDepositPaymentLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PayAmount";
            }
        }

        public PayAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object item)
            : base(printFormatDetailInfo, item)
        {
            this.Value = this.CurrentItemData.PayAmount;
        }
    }
}
