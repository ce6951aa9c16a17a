/*
 * Posts a settled consumption to an external system and returns its mapping record; it also
 * exposes the system flag, enabled switch, code creator and post-status handlers.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface IPostConsumption2ExternalSystem
    {
        ConsumptionExternalSysMapInfo PostConsumption2(ConsumptionSettlement consumption);

        IPostStaus2ExternalSystem CreateHandle();
      
        IPostStaus2ExternalSystem PostEndHandle { get; }

        string ExternalSystemFlag { get; }

        bool Enabled { get; }

        IExternalSysCodeCreator CodeCreator { get; }
    }
}
