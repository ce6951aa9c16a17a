/*
 * Posts one settled consumption with its payments and dishes to an external system; IsEnabled
 * gates posting and PostFailData resends failures.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface INewExternalDataForSettled
    {
        bool IsEnabled { get; }

        void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes);

        void PostFailData();
    }
}
