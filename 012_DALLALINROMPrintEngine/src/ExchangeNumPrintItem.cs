/*
 * Loop item for the ExchangeNum column: given an ExchangeDishDataSource row, the constructor takes
 * that row's ExchangeNum as Value; with no row, or another row type, Value comes from the data
 * source's ExchangeNum property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class ExchangeNumPrintItem : ExchangeDishLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "ExchangeNum"; }
        }

        public ExchangeNumPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public ExchangeNumPrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDish)
            : base(printFormatDetailInfo, exchangeDish)
        {
            if (!ReferenceEquals(this.ExchangeDishPrt, null))
            {
                this.Value = this.ExchangeDishPrt.ExchangeNum;
            }
        }
    }
}
