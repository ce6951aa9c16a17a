using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// reason表的实体类：退菜、赠送、反结账等操作原因
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "reason")]
    public class ReasonInfo : Model
    {
        /// <summary>
        /// 状态列名
        /// </summary>
        public const string FieldStatusCode = "status_code";
        /// <summary>
        /// 原因编码列名
        /// </summary>
        public const string FieldReasonSerial = "reason_serial";
        /// <summary>
        /// 原因ID
        /// </summary>
        [TableMapping(FieldName = "reason_id", PrimaryKey = true)]
        public int ReasonId { get; set; }

        /// <summary>
        /// 原因编码
        /// </summary>
        [TableMapping(FieldName = "reason_serial")]
        public string ReasonSerial { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        [TableMapping(FieldName = "reason")]
        public string Reason { get; set; }

        /// <summary>
        /// 原因类型(ReasonType)
        /// </summary>
        [TableMapping(FieldName = "reason_type")]
        public int ReasonType { get; set; }

        /// <summary>
        /// 是否损耗原料 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_lost_material")]
        public int IsLostMaterial { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
