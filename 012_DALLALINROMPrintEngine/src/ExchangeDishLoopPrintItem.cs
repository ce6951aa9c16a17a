/*
 * Base for exchange-dish loop items: the two-argument constructor keeps the row as ExchangeDishPrt
 * when it is an ExchangeDishDataSource and leaves it null for any other object.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public abstract class ExchangeDishLoopPrintItem : BasePrintItemROM
    {
        public ExchangeDishDataSource ExchangeDishPrt { get; set; }
        public ExchangeDishLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public ExchangeDishLoopPrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDishPrt)
            : base(printFormatDetailInfo)
        {
            this.ExchangeDishPrt = exchangeDishPrt as ExchangeDishDataSource;
        }
    }
}
