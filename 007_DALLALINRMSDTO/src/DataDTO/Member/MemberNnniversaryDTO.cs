/*
 * Serializable record of a dated memo for a member, with the creating organisation stored as an
 * unsigned id.
 */
using System;

namespace DALLALIN.RMS.DTO.DataDTO.Member
{
    [Serializable]
    public class MemberNnniversaryDTO
    {
        public int MemberId { get; set; }
        public DateTime Date { get; set; }
        public string Memo { get; set; }
        public uint CreatedOrg { get; set; }
    }
}
