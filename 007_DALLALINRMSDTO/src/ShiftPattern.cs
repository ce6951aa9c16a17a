/*
 * Holds one payment pattern's shift totals, including the recorded amount and the amount entered
 * at settlement. The difference between the two is derived on each read.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class ShiftPattern
    {
        public int SltPatternId { get; set; }
        public string SltPatternName { get; set; }
        public decimal SltPatternCount { get; set; }
        public decimal SltPatternAmount { get; set; }
        public decimal SltActualIncome { get; set; }
        public decimal SltPatternFactAmount { get; set; }
        public decimal SltPatternVritualAmount { get; set; }
        public decimal SltPatternInputAmount { get; set; }
        public decimal SltPatternDifAmount
        {
            get
            {
                // Input minus recorded amount: an input of 980 against a recorded 1000 gives −20.
                // A positive value means more was entered than recorded.
                return this.SltPatternInputAmount - this.SltPatternAmount;
            }
        }
        public decimal SltPatternFixedTicketNumber { get; set; }
    }
}
