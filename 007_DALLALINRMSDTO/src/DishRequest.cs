/*
 * Describes one dish request with its id, name, type, quantities and price, and gives it value
 * equality so lists and dictionaries treat two requests with the same id, name and type as one.
 */
using System;

namespace DALLALIN.RMS.DTO {
    [Serializable]
    public class DishRequest {
        public Int32 RequestId {
            get;
            set;
        }

        public String RequestName {
            get;
            set;
        }

        public RequestType RequestType {
            get;
            set;
        }

        public Int32 IsRequestNum {
            get;
            set;
        }

        public decimal RequestNum { get; set; }

        public decimal ReturnRequestNum { get; set; }

        /// <summary>
        /// Any RequestId of zero or below counts as manual: an id of 0 or -1 gives true, an id of 5
        /// gives false.
        /// </summary>
        public Boolean IsManual {
            get {
                return RequestId <= 0;
            }
        }

        public decimal RequestPrice { get; set; }

        /// <summary>
        /// Returns false for null or for any non-DishRequest object; names match ignoring case
        /// under the current culture, so "Spicy" equals "spicy".
        /// </summary>
        public override bool Equals(object obj) {
            DishRequest request = obj as DishRequest;
            if (request == null) {
                return false;
            }
            return this.RequestId == request.RequestId && string.Equals(this.RequestName, request.RequestName, StringComparison.CurrentCultureIgnoreCase) && this.RequestType == request.RequestType;
        }

        /// <summary>
        /// Leaves RequestType out of the hash, which is still consistent with Equals because equal
        /// requests share id and case-insensitive name, so they always hash alike.
        /// </summary>
        public override int GetHashCode() {
            int nameHash = this.RequestName == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(this.RequestName);
            return this.RequestId.GetHashCode() ^ nameHash;
        }
    }
}
