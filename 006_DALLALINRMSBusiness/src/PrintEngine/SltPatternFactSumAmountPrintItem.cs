/*
 * Totals SltPatternFactAmount over every row of the page's CashConsumptionList, with no pattern
 * filter; GetOriginalValue computes it when called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternFactSumAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternFactSumAmount"; }
        }
        
        public SltPatternFactSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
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
            return list.Sum(o => o.SltPatternFactAmount);
        }
    }
}
