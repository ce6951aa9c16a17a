/*
 * Loop item for the CostScore column: given an ExchangeDishDataSource row, the constructor takes
 * that row's CostScore as Value; with no row, or another row type, Value comes from the data
 * source's CostScore property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CostScorePrintItem : ExchangeDishLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "CostScore"; }
        }

        public CostScorePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
        public CostScorePrintItem(PrintFormatDetailModel printFormatDetailInfo, object exchangeDish)
            : base(printFormatDetailInfo, exchangeDish)
        {
            if (!ReferenceEquals(this.ExchangeDishPrt, null))
            {
                this.Value = this.ExchangeDishPrt.CostScore;
            }
        }
    }
}
