/*
 * Totals SltPatternFactAmount over the page's CashConsumptionList, leaving out one pattern id;
 * GetOriginalValue computes it when called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternFactSumAmountNocardPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternFactSumAmountNocard"; }
        }
        
        public SltPatternFactSumAmountNocardPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            
        }
        
        protected override object GetOriginalValue()
        {
            var list = PrintPage.DataSource.CashConsumptionList;
            // A null or empty list yields 0 instead of failing on null.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }
            // Rows whose SltPatternId is 2 are excluded. For example, fact amounts 30 (id 1), 20
            // (id 2) and 10 (id 3) give 40.
            return list.Where(a=>a.SltPatternId != 2).Sum(o => o.SltPatternFactAmount);
        }
    }
}
