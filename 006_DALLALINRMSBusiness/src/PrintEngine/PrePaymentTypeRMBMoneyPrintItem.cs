/*
 * Prints the payment record's PaymentTypeRMBMoney under the PrePaymentTypeRMBMoney key. The field
 * is the same one that PaymentTypeRMBMoneyPrintItem reads, and only the key differs.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PrePaymentTypeRMBMoneyPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PrePaymentTypeRMBMoney";
            }
        }
        public PrePaymentTypeRMBMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeRMBMoney;
        }
    }
}
