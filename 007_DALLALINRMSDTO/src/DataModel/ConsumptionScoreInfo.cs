/*
 * Holds one row of the consumption_score table: an int key, a score payload kept as raw text in
 * ScoreData, a SyncStatus int and a creation time.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 消费积分信息表 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_score")]
    public class ConsumptionScoreInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "consumption_score_id", PrimaryKey = true)]
        public int ConsumptionScoreId { get; set; }

        [TableMapping(FieldName = "score_data")]
        public string ScoreData { get; set; }

        /// <summary>
        /// SyncStatus defaults to 0 on a new instance; the class sets no other value.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        #endregion

    }
}
