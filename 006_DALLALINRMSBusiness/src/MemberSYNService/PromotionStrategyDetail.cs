/*
 * Plain data holder pairing a promotion strategy detail record with its strategy id, name, audit
 * time and quantity already given.
 */
using DALLALIN.RMS.DTO.DataModel;
using System;

namespace DALLALIN.RMS.Business.MemberSYNService
{
    /// <summary>
    /// 指定参与有礼详情
    /// </summary>
    public class PromotionStrategyDetail
    {
        public MemPromotionStrategyDetailInfo Detail { get; set; }

        public int PromotionStrategyId { get; set; }

        public string PromotionStrategyName { get; set; }

        public DateTime AuditTime { get; set; }

        /// <summary>
        /// Decimal, so fractional quantities are allowed.
        /// </summary>
        public decimal HasGiveQty { get; set; }
    }
}
