/*
 * Sets the TicktMoney print item to the TicktMoney of the ticket record that
 * BaseLoopTicketPrintItem exposes as TicketPrt, without change.
 */
using DALLALIN.RMS.DTO.DataModel;
namespace DALLALIN.RMS.Business.PrintEngine
{
    public class TicktMoneyPrintItem : BaseLoopTicketPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TicktMoney";
            }
        }

        public TicktMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object ticketPrt)
            : base(printFormatDetailInfo, ticketPrt)
        {
            this.Value = TicketPrt.TicktMoney;
        }
    }
}
