using System;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// IsCredit is Int32 here but SByte in MemberGradeModel, so converting between the two must
    /// narrow explicitly.
    /// </summary>
    public class MemberGradeDTO
    {
		/// <summary>
		/// 会员等级ID
		/// </summary>                
		public Int32 MemberGradeId { get; set; }

		/// <summary>
		/// 等级名称
		/// </summary>                
		public String GradeName { get; set; }

		/// <summary>
		/// 是否可续充
		/// </summary>                
		public Int32 IsCredit { get; set; }

		/// <summary>
		/// 等级编号
		/// </summary>                
		public String GradeSerial { get; set; }
    }
}
