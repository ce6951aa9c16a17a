using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 操作日志
    /// </summary>
    [Serializable]
	[TableMapping(TableName="operation_log")]
	public class OperationLogInfo : Model
	{
        /// <summary>
        /// 日志编号
        /// </summary>		
        [TableMapping(FieldName="log_id",PrimaryKey=true)]
        public long LogId
		{ get; set; }

        /// <summary>
        /// 模块类型:MODULE_TYPE
        /// </summary>     
        [TableMapping(FieldName="module_type")]
		public int ModuleType
		{ get; set; }

        /// <summary>
        /// 功能类型:FUNCTION_TYPE
        /// </summary>     
        [TableMapping(FieldName="function_type")]
		public int FunctionType
		{ get; set; }

        /// <summary>
        /// 操作类型:OPERATION_TYPE
        /// </summary>     
        [TableMapping(FieldName="operation_type")]
		public int OperationType
		{ get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>     
        [TableMapping(FieldName="operation_time")]
		public DateTime OperationTime
		{ get; set; }

        /// <summary>
        /// 操作人:0-admin
        /// </summary>     
        [TableMapping(FieldName="operator")]
		public int Operator
		{ get; set; }

        /// <summary>
        /// 操作内容
        /// </summary>     
        [TableMapping(FieldName="operation_detail")]
		public string OperationDetail
		{ get; set; }

        /// <summary>
        /// 关联账单编号
        /// </summary>     
        [TableMapping(FieldName="bill_id")]
		public long BillId
		{ get; set; }

        /// <summary>
        /// 关联账单流水号
        /// </summary>     
        [TableMapping(FieldName="bill_serial")]
		public string BillSerial
		{ get; set; }

        /// <summary>
        /// 授权人:0-无授权人
        /// </summary>     
        [TableMapping(FieldName="authorizer")]
		public int Authorizer
		{ get; set; }

        /// <summary>
        /// 终端机编号
        /// </summary>     
        [TableMapping(FieldName="terminal_id")]
		public int TerminalId
		{ get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>     
        [TableMapping(FieldName="device_name")]
		public string DeviceName
		{ get; set; }

        /// <summary>
        /// 营业日
        /// </summary>     
        [TableMapping(FieldName="business_date")]
		public DateTime BusinessDate
		{ get; set; }

        /// <summary>
        /// 创建人
        /// </summary>     
        [TableMapping(FieldName="created_by")]
		public int CreatedBy
		{ get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>     
        [TableMapping(FieldName="created_on")]
		public DateTime CreatedOn
		{ get; set; }

        /// <summary>
        /// 状态代码
        /// </summary>     
        [TableMapping(FieldName="status_code")]
		public int StatusCode
		{ get; set; }

    }
}
