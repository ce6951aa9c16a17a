/*
 * Totals SltPatternAmount over the page's CashRechargeList; GetOriginalValue computes the sum when
 * called.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltRechargeSumAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltRechargeSumAmount"; }
        }
        
        public SltRechargeSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
           
        }
        
        protected override object GetOriginalValue()
        {
            var list = PrintPage.DataSource.CashRechargeList;
            // A null or empty recharge list yields 0 instead of failing on null.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }
            return list.Sum(o => o.SltPatternAmount);
        }
    }
}
