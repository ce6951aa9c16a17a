/*
 * Maps mem_reward_strategy_map, a link table keyed by reward_strategy_map_id. Each row pairs one
 * reward_strategy_id with one organization_id. The strategy id has the same int type as the key of
 * MemRewardStrategyInfo, so the rows that share a reward_strategy_id list the organization ids
 * tied to that strategy. Creator, modifier, status and sync columns follow the same pattern as in
 * the strategy model.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Every property is a non-nullable int or DateTime with no default. A new instance therefore
    /// has 0 in each id and DateTime.MinValue in CreatedOn and ModifiedOn until the caller sets
    /// them. Nothing in this class checks that both ids have been filled in.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_reward_strategy_map")]
    public class MemRewardStrategyMapInfo : Model
    {

        /// <summary>
        /// reward_strategy_map_id
        /// </summary>		
        [TableMapping(FieldName = "reward_strategy_map_id", PrimaryKey = true)]
        public int RewardStrategyMapId { get; set; }

        /// <summary>
        /// reward_strategy_id
        /// </summary>		
        [TableMapping(FieldName = "reward_strategy_id")]
        public int RewardStrategyId { get; set; }

        /// <summary>
        /// organization_id
        /// </summary>		
        [TableMapping(FieldName = "organization_id")]
        public int OrganizationId { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
