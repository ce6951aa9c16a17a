/*
 * Totals SltPatternFactAmount over every row of the page's CashSummaryList, with no pattern
 * filter; GetOriginalValue computes it when called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternFactTotalAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternFactTotalAmount"; }
        }
        
        public SltPatternFactTotalAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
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
            return list.Sum(o => o.SltPatternFactAmount);
        }
    }
}
