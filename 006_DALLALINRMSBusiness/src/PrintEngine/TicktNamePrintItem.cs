/*
 * Sets the TicktName print item to the TicktName of the ticket record that BaseLoopTicketPrintItem
 * exposes as TicketPrt, without change.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class TicktNamePrintItem : BaseLoopTicketPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TicktName";
            }
        }

        public TicktNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object ticketPrt)
            : base(printFormatDetailInfo, ticketPrt)
        {
            this.Value = TicketPrt.TicktName;
        }
    }
}
