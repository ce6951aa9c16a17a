/*
 * Maps one row of data_log, keyed by data_log_id, pairing a business date with an int data check
 * status and an operation time; the class has no created or modified audit columns.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel{
    [TableMappingAttribute(TableName = "data_log")]
    [Serializable]
    public class DataLogInfo : Model
    {
		[TableMappingAttribute(FieldName="data_log_id", PrimaryKey = true)]
		public int DataLogId { get; set; }

		[TableMappingAttribute(FieldName="business_date")]
		public DateTime BusinessDate { get; set; }

		/// <summary>
		/// 不准确的数据校验的状态 
		/// </summary>
		[TableMappingAttribute(FieldName="data_status")]
		public int DataStatus { get; set; }

		[TableMappingAttribute(FieldName="operation_time")]
		public DateTime OperationTime { get; set; }

    }
}
