/*
 * Pairs an integer UpdatedKey with a Result typed only as object, so readers must cast it.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO {
    public class CacheDataResult {
        public int UpdatedKey {
            get;
            set;
        }

        public object Result { get; set; }
    }
}
