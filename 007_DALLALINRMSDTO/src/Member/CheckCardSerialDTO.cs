/*
 * Carries an error message plus card-type and member-grade lists, and both lists start null.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Member
{
    public class CheckCardSerialDTO
    {
        public string ErrMsg { get; set; }
        public List<CardTypeDTO> CardTypes { get; set; }
        public List<MemberGradeDTO> MemberGrades { get; set; }
    }
}
