#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS全场满减优惠明细
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "bi_preferential_deduction")]
	public class PreferentialDeductionModel : Model
	{
		#region 属性

		/// <summary>
		/// 优惠明细Id
		/// </summary>
		[TableMapping(FieldName = "deduction_id", PrimaryKey = true)]
		public int DeductionId { get; set; }

		/// <summary>
		/// 优惠活动Id
		/// </summary>
		[TableMapping(FieldName = "preferential_id")]
		public int PreferentialId { get; set; }

		/// <summary>
		/// 门槛金额
		/// </summary>
		[TableMapping(FieldName = "threshold")]
		public decimal Threshold { get; set; }

		/// <summary>
		/// 立减金额
		/// </summary>
		[TableMapping(FieldName = "subtraction")]
		public decimal Subtraction { get; set; }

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
		public PreferentialDeductionModel()
		{
			// A new threshold discount starts unsynchronised, SyncStatus 0. Threshold and
			// Subtraction are decimal, so money amounts keep exact cents, for example a threshold
			// of 100.00 with a subtraction of 20.00. Nothing here checks that Subtraction stays
			// below Threshold or that either amount is positive.
			this.SyncStatus = 0;
		}

		#endregion

	}
}
