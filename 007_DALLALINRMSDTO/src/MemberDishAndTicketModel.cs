using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 会员卡金额可用的菜、券（总部 GetDishesAndTicketsByMemberId 的结果）
    /// </summary>
    [Serializable]
    public class MemberDishAndTicketModel
    {
        /// <summary>
        /// 可用券张数
        /// </summary>
        public int TicketCount { get; set; }
    }
}
