/*
 * Holds one detail row of a member score strategy for mem_score_strategy_detail, linked to its
 * parent strategy through ScoreStrategyId. Each stored property is tagged with its column name.
 * ScoreRate has no column tag: it is worked out from ExpendMoney and AwardScore each time it is
 * read, so it is derived rather than stored.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员消费积分策略明细表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_score_strategy_detail")]
    public class MemScoreStrategyDetailInfo : Model
    {
        /// <summary>
        /// 积分策略详细表ID
        /// </summary>
        [TableMapping(FieldName = "score_strategy_detail_id", PrimaryKey = true)]
        public int ScoreStrategyDetailId { get; set; }

        /// <summary>
        /// 积分策略ID
        /// </summary>
        [TableMapping(FieldName = "score_strategy_id")]
        public int ScoreStrategyId { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        [TableMapping(FieldName = "score_money")]
        public decimal ScoreMoney { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        [TableMapping(FieldName = "expend_money")]
        public decimal ExpendMoney { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        [TableMapping(FieldName = "award_score")]
        public decimal AwardScore { get; set; }

        /// <summary>
        /// 积分比率
        /// </summary>
        public decimal ScoreRate
        {
            // Nothing is cached, so the value always follows the current ExpendMoney and
            // AwardScore. ScoreMoney plays no part in it, even though its comment reads the same
            // as ExpendMoney's.
            get
            {
                // A zero or negative AwardScore skips the division. This keeps a zero divisor from
                // throwing DivideByZeroException.
                if (AwardScore > decimal.Zero)
                {
                    // Gives the money spent per point awarded. ExpendMoney 100 with AwardScore 10
                    // gives 10. ExpendMoney 100 with AwardScore 3 gives 33.333… at full decimal
                    // precision, with no rounding done here.
                    return ExpendMoney / AwardScore;
                }
                // Zero means there is no usable ratio, and it is returned for both zero and
                // negative AwardScore, so callers can't tell those two cases apart from this
                // value.
                return decimal.Zero;
            }
        }

        /// <summary>
        /// 创建人部门ID
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态（1-可用；0-禁用）
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态{0：未同步；1：已同步}
        /// </summary>	
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
