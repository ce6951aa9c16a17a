/*
 * Sends day-settlement consumption data outward and resends earlier failed posts, gated by
 * IsEnabled.
 */
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface INewExternalDataForDaySettlement
    {
        bool IsEnabled { get; }

        void PostData(ConsumptionExternalDTO consumptions);

        void PostFailData();
    }
}
