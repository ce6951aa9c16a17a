using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MemPromotionStrategyInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mem_promotion_strategy")]
	public class MemPromotionStrategyInfo:Model
	{
		#region Model
		/// <summary>
		/// 优惠策略ID
		/// </summary>
		[TableMapping(FieldName="promotion_id",PrimaryKey=true)]
		public int PromotionId {get;set;}
		/// <summary>
		/// 流水号
		/// </summary>
		[TableMapping(FieldName="serial_number")]
		public string SerialNumber {get;set;}
		/// <summary>
		/// 优惠方式
		/// </summary>
		[TableMapping(FieldName="promotion_type")]
		public int PromotionType {get;set;}
		/// <summary>
		/// 优惠策略名称
		/// </summary>
		[TableMapping(FieldName="promotion_name")]
		public string PromotionName {get;set;}
		/// <summary>
		/// 描述
		/// </summary>
		[TableMapping(FieldName="description")]
		public string Description {get;set;}
		/// <summary>
		/// 品牌ID，0表示通用，其他表示区域类型
		/// </summary>
		[TableMapping(FieldName="brand_id")]
		public int BrandId {get;set;}
		/// <summary>
		/// 开始日期/有效期
		/// </summary>
		[TableMapping(FieldName="begin_time")]
		public DateTime BeginTime {get;set;}
		/// <summary>
		/// 结束日期/有效期
		/// </summary>
		[TableMapping(FieldName="end_time")]
		public DateTime EndTime {get;set;}
		/// <summary>
		/// 节日优惠是否同步享受节日优惠
		/// </summary>
		[TableMapping(FieldName="is_use_festival")]
		public int IsUseFestival {get;set;}
		/// <summary>
		/// 是否与计时挂账同步
		/// </summary>
		[TableMapping(FieldName="is_use_with_ticket")]
		public int IsUseWithTicket {get;set;}
		/// <summary>
		/// 是否与折扣方案同享
		/// </summary>
		[TableMapping(FieldName="is_share_with_discount")]
		public int IsShareWithDiscount {get;set;}
		/// <summary>
		/// 适应卡种适应卡种，0表示所有卡，非0则表示适合的卡种ID
		/// </summary>
		[TableMapping(FieldName="is_all_cardtype")]
		public int IsAllCardtype {get;set;}
		/// <summary>
		/// 适应组织，1=所有，0=限定
		/// </summary>
		[TableMapping(FieldName="is_all_organization")]
		public int IsAllOrganization {get;set;}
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
		/// 审核人
		/// </summary>
		[TableMapping(FieldName="auditor_id")]
		public int AuditorId {get;set;}
		/// <summary>
		/// 审核时间
		/// </summary>
		[TableMapping(FieldName="audit_time")]
		public DateTime AuditTime {get;set;}
		/// <summary>
		/// 审核状态
		/// </summary>
		[TableMapping(FieldName="audit_status")]
		public int AuditStatus {get;set;}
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
