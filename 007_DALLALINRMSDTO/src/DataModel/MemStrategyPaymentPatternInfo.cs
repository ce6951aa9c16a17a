using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员积分或优惠券策略支付方式表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_strategy_payment_pattern")]
    public class MemStrategyPaymentPatternInfo : Model
    {

        /// <summary>
        /// ID
        /// </summary>
        [TableMapping(FieldName = "strategy_payment_pattern_id", PrimaryKey = true)]
        public int StrategyPaymentPatternId { get; set; }

        /// <summary>
        /// 积分或券策略明细ID
        /// </summary>
        [TableMapping(FieldName = "strategy_id")]
        public int StrategyId { get; set; }

        /// <summary>
        /// 类型（1：赠送策略；2：优惠券策略）
        /// </summary>
        [TableMapping(FieldName = "strategy_type")]
        public int StrategyType { get; set; }

        /// <summary>
        /// 支付方式 
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_id")]
        public int PaymentPatternId { get; set; }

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
