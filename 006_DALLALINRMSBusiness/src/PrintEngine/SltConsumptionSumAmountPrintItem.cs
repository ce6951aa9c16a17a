/*
 * Totals SltPatternAmount over the page's CashConsumptionList. It overrides GetOriginalValue
 * rather than setting Value in the constructor, so the sum is taken when that method is called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltConsumptionSumAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltConsumptionSumAmount"; }
        }
        
        public SltConsumptionSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
           
        }
        
        protected override object GetOriginalValue()
        {
            var list = PrintPage.DataSource.CashConsumptionList;
            // A null or empty list yields 0, so a page without consumption rows prints zero
            // instead of failing on null.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }
            return list.Sum(o => o.SltPatternAmount);
        }
    }
}
