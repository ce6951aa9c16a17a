/*
 * Sets the PaymentTypeRMBMoney print item to the payment record's PaymentTypeRMBMoney field.
 * PrePaymentTypeRMBMoneyPrintItem reads the same field under another key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeRMBMoneyPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeRMBMoney";
            }
        }
        public PaymentTypeRMBMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeRMBMoney;
        }
    }
}
