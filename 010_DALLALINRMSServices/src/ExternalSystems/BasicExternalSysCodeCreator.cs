/*
 * Base code creator: the external code for a settlement is its serial number, unchanged.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public abstract class BasicExternalSysCodeCreator : IExternalSysCodeCreator
    {
        public virtual string GetNextCode(ConsumptionSettlement consumption)
        {
            return consumption.SerialNumber;
        }
    }
}
