/*
 * Groups one main wine storage record with its list of detail records.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageSaveView
    {
        public WineStorageSaveInfo MainStorage { get; set; }

        public System.Collections.Generic.List<WineStorageSaveDetailInfo> Details { get; set; }
    }
}
