/*
 * Bundles one master record with its detail list. The constructor stores both references as given,
 * with no null check or copy, and the setters allow either to be replaced.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Member
{
    public class MemberFormatDTO
    {
        public MemberFormatDTO(MemberFormatMasterInfo masterModel, List<MemberFormatDetailInfo> listDetail)
        {
            this.MasterModel = masterModel;
            this.ListDetail = listDetail;
        }
        public MemberFormatMasterInfo MasterModel { get; set; }
        public List<MemberFormatDetailInfo> ListDetail { get; set; }
    }
}
