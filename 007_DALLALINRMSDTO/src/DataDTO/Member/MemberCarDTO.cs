/*
 * Serializable data holder tying one car's licence plate, colour and brand to a member through
 * MemberId.
 */
using System;

namespace DALLALIN.RMS.DTO.DataDTO.Member
{
    [Serializable]
    public class MemberCarDTO
    {
        public int MemberId { get; set; }
        public string CarLicense { get; set; }
        public string CarColor { get; set; }
        public string CarBrand { get; set; }
    }
}
