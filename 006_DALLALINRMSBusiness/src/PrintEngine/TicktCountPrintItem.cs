/*
 * Sets the TicktCount print item to the TicktCount of the ticket record that
 * BaseLoopTicketPrintItem exposes as TicketPrt, without change.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class TicktCountPrintItem : BaseLoopTicketPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TicktCount";
            }
        }

        public TicktCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object ticketPrt)
            : base(printFormatDetailInfo, ticketPrt)
        {
            this.Value = TicketPrt.TicktCount;
        }
    }
}
