/*
 * Computes the summary difference from CashSummaryList by summing, for each row,
 * SltPatternInputAmount minus SltPatternAmount.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternSumDifAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternSumDifAmount"; }
        }
        
        public SltPatternSumDifAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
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
            // Rows of input 100 with amount 90, and input 50 with amount 60, give 10 + (-10) = 0,
            // so the differences can offset each other.
            return list.Sum(o => o.SltPatternInputAmount - o.SltPatternAmount);
        }
    }
}
