#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 促销活动
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "mem_marketing_activity")]
	public class MarketingActivityModel : Model
	{
		#region 属性

		/// <summary>
		/// 促销活动Id
		/// </summary>
		[TableMapping(FieldName = "marketing_activity_id", PrimaryKey = true)]
		public int MarketingActivityId { get; set; }

		/// <summary>
		/// 活动编号
		/// </summary>
		[TableMapping(FieldName = "activity_name")]
		public string ActivityName { get; set; }

		/// <summary>
		/// 活动标题
		/// </summary>
		[TableMapping(FieldName = "activity_title")]
		public string ActivityTitle { get; set; }

		/// <summary>
		/// 活动类型
		/// </summary>
		[TableMapping(FieldName = "activity_type")]
		public int ActivityType { get; set; }

		/// <summary>
		/// 适用门店
		/// </summary>
		[TableMapping(FieldName = "activity_object")]
		public string ActivityObject { get; set; }

		/// <summary>
		/// 活动状态
		/// </summary>
		[TableMapping(FieldName = "activity_status")]
		public int ActivityStatus { get; set; }

		/// <summary>
		/// 业务类型
		/// </summary>
		[TableMapping(FieldName = "business_id")]
		public int BusinessId { get; set; }

		/// <summary>
		/// 关联推送活动
		/// </summary>
		[TableMapping(FieldName = "group_send_message_id")]
		public int GroupSendMessageId { get; set; }

		/// <summary>
		/// 红包奖励发放时间
		/// </summary>
		[TableMapping(FieldName = "reward_time")]
		public TimeSpan? RewardTime { get; set; }

		/// <summary>
		/// 活动连接
		/// </summary>
		[TableMapping(FieldName = "activity_link")]
		public string ActivityLink { get; set; }

		/// <summary>
		/// 开始时间
		/// </summary>
		[TableMapping(FieldName = "begin_time")]
		public DateTime BeginTime { get; set; }

		/// <summary>
		/// 结束时间
		/// </summary>
		[TableMapping(FieldName = "end_time")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
		[TableMapping(FieldName = "remark")]
		public string Remark { get; set; }

		/// <summary>
		/// 创建组织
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
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 同步标记,0未同步,1已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus { get; set; }

		#endregion

		#region 构造方法

		/// <summary>
		/// 初始
		/// </summary>
		public MarketingActivityModel()
		{
			// SyncStatus starts at 0, marking a freshly built activity as not yet synchronised, so
			// a new record is picked up by whatever sync pass reads this flag. Rows loaded from
			// the table get their stored value instead. Only SyncStatus is set here; the other int
			// fields keep the language default of 0 and the DateTime fields keep
			// DateTime.MinValue, so BeginTime, EndTime, CreatedOn and ModifiedOn must be assigned
			// before saving if the column cannot hold that minimum date.
			this.SyncStatus = 0;
		}

		#endregion
	}

}
