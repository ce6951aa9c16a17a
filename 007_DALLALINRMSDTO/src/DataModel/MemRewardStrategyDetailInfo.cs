/*
 * Maps one row of the mem_reward_strategy_detail table, a detail line under the reward strategy
 * whose id it stores. A line can carry a score, a ticket strategy detail and ticket type, a
 * recharge type with a fixed recharge money, and a random money range given by a minimum and a
 * maximum. It also has audit, status and sync columns. Each property binds to its column by name,
 * and reward_strategy_detail_id is the primary key.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "mem_reward_strategy_detail")]
    public class MemRewardStrategyDetailInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "reward_strategy_detail_id")]
        public int RewardStrategyDetailId { get; set; }


        [TableMapping(FieldName = "reward_strategy_id")]
        public int RewardStrategyId { get; set; }


        [TableMapping(FieldName = "score")]
        public int Score { get; set; }


        [TableMapping(FieldName = "ticket_strategy_dtl_id")]
        public int TicketStrategyDtlId { get; set; }


        [TableMapping(FieldName = "ticket_type_id")]
        public int TicketTypeId { get; set; }


        [TableMapping(FieldName = "recharge_type")]
        public int RechargeType { get; set; }


        [TableMapping(FieldName = "recharge_money")]
        public decimal RechargeMoney { get; set; }


        /// <summary>
        /// Nothing here keeps RandomMinMoney at or below RandomMaxMoney; both are independent
        /// decimals set separately.
        /// </summary>
        [TableMapping(FieldName = "random_min_money")]
        public decimal RandomMinMoney { get; set; }


        [TableMapping(FieldName = "random_max_money")]
        public decimal RandomMaxMoney { get; set; }


        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }


        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }


        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }


        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }


        [TableMapping(FieldName = "modified_on")]
        public System.DateTime ModifiedOn { get; set; }


        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }


        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
