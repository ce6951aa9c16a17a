/*
 * Wraps the ticket-out endpoints for fetching related dish details, saving a ticket-out
 * configuration and deleting one. Each method posts to a dotted endpoint name through the
 * inherited PostData helper and awaits the typed result. SaveTicketOut is the only method that
 * reshapes its input before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class TicketOutApi : BaseApi
    {
        public async Task<List<BiTicketOutDetailInfo>> RelatedDish(TicketOutRelatedDishParamModel param)
        {
            return await PostData<List<BiTicketOutDetailInfo>>("TicketOut.RelatedDish", param);
        }

        public async Task<TicketOutResponseModel> SaveTicketOut(TicketOutViewModel ticketOutView)
        {
            // Flattens the view model into the save payload. Most Related* lists are renamed to
            // their plain names here. Only ticket configs with PrintCount above zero are sent, so
            // a config with count 0 is dropped rather than saved as zero. Order types are sent as
            // their integer values. If TicketConfigs or RelatedOrderTypes is null, LINQ throws
            // before any request is made.
            var param = new TicketOutSaveParamModel
            {
                DishIds = ticketOutView.RelatedDishIds,
                DishMappingType = ticketOutView.DishMappingType,
                DishMerge = ticketOutView.DishMerge,
                DishSortType = ticketOutView.DishSortType,
                DishTypeIds = ticketOutView.RelatedDishTypeIds,
                RelatedDiningTable = ticketOutView.RelatedDiningTable,
                IsPrintDishAlias = ticketOutView.IsPrintDishAlias,
                IsPrintNetDish = ticketOutView.IsPrintNetDish,
                RelatedTerminal = ticketOutView.RelatedTerminal,
                TerminalIds = ticketOutView.RelatedTerminalIds,
                OrgId = ticketOutView.OrgId,
                TicketOutType = ticketOutView.TicketOutType,
                RelatedTicketList = ticketOutView.TicketConfigs.Where(c => c.PrintCount > 0).ToList(),
                TableIds = ticketOutView.RelatedTableIds,
                FloorIds = ticketOutView.RelatedFloorIds,
                RemoveTableIds = ticketOutView.RemoveTableIds,
                RequestIds = ticketOutView.RelatedRequestIds,
                TicketOutId = ticketOutView.TicketOutId,
                TicketOutName = ticketOutView.TicketOutName,
                OrderTypeList = ticketOutView.RelatedOrderTypes.Select(c => (int)c).ToList(),
                OrderSourceList = ticketOutView.RelatedOrderSourceTypes,
                PrinterIds = ticketOutView.RelatedPrinterIds
            };

            return await PostData<TicketOutResponseModel>("TicketOut.SaveTicketOut", param);
        }

        public async Task<bool> DeleteTicketOut(long id)
        {
            // The id is posted as the bare payload, without a wrapper model.
            return await PostData<bool>("TicketOut.DeleteTicketOut", id);
        }
    }
}
