/*
 * Base for payment-pattern loop items: the two-argument constructor keeps the row as
 * PaymentPatternPrt when it is a PaymentPatternDataSource and leaves it null for any other object.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public abstract class PaymentPatternLoopPrintItem : BasePrintItemROM
    {
        public PaymentPatternDataSource PaymentPatternPrt { get; set; }
        public PaymentPatternLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public PaymentPatternLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDishPrt)
            : base(printFormatDetailInfo)
        {
            this.PaymentPatternPrt = exchangeDishPrt as PaymentPatternDataSource;
        }
    }
}
