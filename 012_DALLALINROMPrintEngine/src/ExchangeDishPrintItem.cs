/*
 * Loop item for the ExchangeDish column: given an ExchangeDishDataSource row, the constructor
 * takes that row's ExchangeDish as Value; with no row, or another row type, Value comes from the
 * data source's ExchangeDish property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class ExchangeDishPrintItem : ExchangeDishLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "ExchangeDish"; }
        }

        public ExchangeDishPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public ExchangeDishPrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDish)
            : base(printFormatDetailInfo, exchangeDish)
        {
            if (!ReferenceEquals(this.ExchangeDishPrt, null))
            {
                this.Value = this.ExchangeDishPrt.ExchangeDish;
            }
        }
    }
}
