using System;
using System.ComponentModel.DataAnnotations;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// IsMember is a plain int, so values other than the documented 1 and 0 are accepted without
    /// any check. The quota fields are decimal and have no lower bound here.
    /// </summary>
    [Serializable]
    public class MemberCreditDTO
    {
        /// <summary>
        ///我的主键编号
        /// </summary>
        public int MemberId { get; set; }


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


        /// <summary>
        ///会员名称
        /// </summary>
        public string MemberName { get; set; }


        /// <summary>
        ///授权人编号
        /// </summary>
        public int Authorizer { get; set; }


        /// <summary>
        ///每日额度
        /// </summary>
        public decimal DayQuota { get; set; }


        /// <summary>
        ///当前余额
        /// </summary>
        public decimal TotalQuota { get; set; }

        /// <summary>
        ///当前余额(每天汇总到头一天)
        /// </summary>
        public decimal UsedDayQuota { get; set; }

        /// <summary>
        /// 是否是会员（1是，0不是）
        /// </summary>
        public int IsMember { get; set; }
    }    
}
