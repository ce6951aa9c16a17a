using System;
using System.ComponentModel.DataAnnotations;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// This has the same ID, name and remark members as MemberCreditDTO, which adds member and
    /// quota fields on top.
    /// </summary>
    [Serializable]
    public class MemberCreditorModel
    {
        /// <summary>
        ///主键编号
        /// </summary>
        public int MemberCreditorID { get; set; }


        /// <summary>
        ///授权人名称
        /// </summary>
        public string CreditorName { get; set; }


        /// <summary>
        ///备注
        /// </summary>
        public string Remark { get; set; }
    }    
}
