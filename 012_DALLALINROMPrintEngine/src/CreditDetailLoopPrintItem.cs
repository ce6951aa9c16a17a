/*
 * Base for credit-detail loop items: the two-argument constructor keeps the row as CreditDetailPrt
 * when it is a CreditDetailDataSource and leaves it null for any other object.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public abstract class CreditDetailLoopPrintItem : BasePrintItemROM
    {
        public CreditDetailDataSource CreditDetailPrt { get; set; }
        public CreditDetailLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public CreditDetailLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDishPrt)
            : base(printFormatDetailInfo)
        {
            this.CreditDetailPrt = exchangeDishPrt as CreditDetailDataSource;
        }
    }
}
