using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MemStrategyTimespanInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mem_strategy_timespan")]
	public class MemStrategyTimespanInfo:Model
	{
		#region Model
		/// <summary>
		/// 营业策略时段圈id
		/// </summary>
		[TableMapping(FieldName="strategy_timespan_id",PrimaryKey=true)]
		public int StrategyTimespanId {get;set;}
		/// <summary>
		/// 营业类型
		/// </summary>
		[TableMapping(FieldName="strategy_type")]
		public int StrategyType {get;set;}
		/// <summary>
		/// 优惠策略id
		/// </summary>
		[TableMapping(FieldName="strategy_id")]
		public int StrategyId {get;set;}
		/// <summary>
		/// 营业时段id
		/// </summary>
		[TableMapping(FieldName="business_timespan_id")]
		public int BusinessTimespanId {get;set;}
		/// <summary>
		/// 创建单位
		/// </summary>
		[TableMapping(FieldName="created_org")]
		public int CreatedOrg {get;set;}
		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName="created_by")]
		public int CreatedBy {get;set;}
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime CreatedOn {get;set;}
		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName="modified_by")]
		public int ModifiedBy {get;set;}
		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName="modified_on")]
		public DateTime ModifiedOn {get;set;}
		/// <summary>
		/// 状态码
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName="sync_status")]
		public int SyncStatus {get;set;}
		#endregion Model

	}
}
