/*
 * Recharge activity with its recharge amount and rewards; each reward also carries an activity id.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataDTO.Member
{
    public class RechargeRewardActivityDTO
    {
        public uint MarketingActivityId { get; set; }
        public string ActivityName { get; set; }
        public decimal RechargeMoney { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add rewards at once; it is null only if set so.
        /// </summary>
        public List<RewardDetail> RewardDetails { get; set; } = new List<RewardDetail>();

        public class RewardDetail
        {
            public int RewardType { get; set; }
            public string RewardName { get; set; }
            public string RewardValue { get; set; }
            public string RewardUint { get; set; }
            public string ValidDateInfo { get; set; }
            public uint MarketingActivityId { get; set; }
        }
    }
}
