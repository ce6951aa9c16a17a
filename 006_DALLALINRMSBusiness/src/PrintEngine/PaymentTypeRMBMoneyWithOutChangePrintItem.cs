/*
 * Sets the PaymentTypeRMBMoneyWithOutChange print item to its own field on the payment record.
 * That field is separate from the PaymentTypeRMBMoney and PaymentTypeRMBChangeMoney fields used by
 * the neighbouring items.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeRMBMoneyWithOutChangePrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeRMBMoneyWithOutChange";
            }
        }
        public PaymentTypeRMBMoneyWithOutChangePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeRMBMoneyWithOutChange;
        }
    }
}
