/*
 * Builds the external code as "S" followed by the consumption id, left-padded with zeros.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class COCOCityExternalSysCodeCreator : BasicExternalSysCodeCreator
    {
        private string _prefix = "S";
        private int _numWidth = 9;

        public override string GetNextCode(ConsumptionSettlement consumption)
        {
            // For example, id "123" gives "S000000123". PadLeft never truncates, so an id longer
            // than nine characters is kept whole.
            return this._prefix + consumption.ConsumptionId.PadLeft(this._numWidth, '0');
        }
    }
}
