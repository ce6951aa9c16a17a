/*
 * Unmapped view model for a print bill area, holding its number, bill type number, name, sort
 * value and loop type.
 */
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    public class PrintBillAreaVModel
    {
        public int PrintBillAreaNo { get; set; }
        public int PrintBillTypeNo { get; set; }
        public string AreaName { get; set; }
        /// <summary>
        /// Decimal, unlike the integer sort fields on the mapped print format classes.
        /// </summary>
        public decimal Sort { get; set; }

        public int LoopType { get; set; }

    }
}
