/*
 * Holds one per-dish row of a member score strategy for mem_score_strategy_dish. ScoreStrategyId
 * ties the row to its parent strategy, and ItemType, ItemId and UnitId pick the dish and unit it
 * covers. Each stored property is tagged with its column name. ScoreRate has no tag and is
 * computed from ExpendMoney and AwardScore each time it is read, the same way as in the strategy
 * detail model.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员消费积分策略菜品表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_score_strategy_dish")]
    public class MemScoreStrategyDishInfo : Model
    {
        /// <summary>
        /// 积分策略详细表ID
        /// </summary>
        [TableMapping(FieldName = "score_strategy_dish_id", PrimaryKey = true)]
        public int ScoreStrategyDishId { get; set; }

        /// <summary>
        /// 积分策略ID
        /// </summary>
        [TableMapping(FieldName = "score_strategy_id")]
        public int ScoreStrategyId { get; set; }

        /// <summary>
        /// 积分类型
        /// </summary>
        [TableMapping(FieldName = "item_type")]
        public int ItemType { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        public int ItemId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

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
            // Recomputed on every read with no stored copy, so changing ExpendMoney or AwardScore
            // changes the result straight away. ScoreMoney is not used here.
            get
            {
                // Only a positive AwardScore reaches the division. Zero never divides, so
                // DivideByZeroException can't be thrown, and negative values are treated as having
                // no ratio.
                if (AwardScore > decimal.Zero)
                {
                    // Gives the money spent per point awarded for this dish. ExpendMoney 50 with
                    // AwardScore 5 gives 10. ExpendMoney 10 with AwardScore 4 gives 2.5, because
                    // decimal division keeps the fraction.
                    return ExpendMoney / AwardScore;
                }
                // The zero result covers both a zero and a negative AwardScore, so a caller that
                // needs to tell them apart must read AwardScore itself.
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
