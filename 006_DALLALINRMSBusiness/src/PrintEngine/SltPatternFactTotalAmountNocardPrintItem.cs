/*
 * Totals SltPatternFactAmount over the page's CashSummaryList rather than the consumption list,
 * leaving out one pattern id; GetOriginalValue computes it when called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternFactTotalAmountNocardPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternFactTotalAmountNocard"; }
        }
        
        public SltPatternFactTotalAmountNocardPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            
        }
        
        protected override object GetOriginalValue()
        {
            var list = PrintPage.DataSource.CashSummaryList;
            // A null or empty summary list yields 0 instead of failing on null.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }
            // Rows with SltPatternId 2 are skipped. For example, 50 (id 2) and 70 (id 4) give 70.
            return list.Where(a=>a.SltPatternId != 2).Sum(o => o.SltPatternFactAmount);
        }
    }
}
