/*
 * Carries one row of the consumption_pre_settle_log table, keyed by ConsumptionPreSettleId and
 * tied to a consumption through ConsumptionId. It only holds values and does no work of its own.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 消费表预结日志 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_pre_settle_log")]
    public class ConsumptionPreSettleLogInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "consumption_pre_settle_id", PrimaryKey = true)]
        public long ConsumptionPreSettleId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        [TableMapping(FieldName = "authorizer")]
        public int Authorizer { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// OperationType is a bare int with no enum or range check here.
        /// </summary>
        [TableMapping(FieldName = "operation_type")]
        public int OperationType { get; set; }
        /// <summary>
        /// ConsumptionData is kept as a plain string; this class does not parse or check its
        /// contents.
        /// </summary>
        [TableMapping(FieldName = "consumption_data")]
        public string ConsumptionData { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        #endregion

    }
}
