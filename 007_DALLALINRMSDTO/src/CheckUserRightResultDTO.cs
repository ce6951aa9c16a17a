/*
 * Carries a user-rights check result as a flag, a message text and a list of long values.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    public class CheckUserRightResultDTO
    {
        public bool flag { get; set; }
        public string Message { get; set; }

        public List<long> Results { get; set; }
    }
}
