using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Grants a role permission to carry out one operation type on one item. The item is a dish, a
	/// cooking method or a flavour, depending on ItemType.
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "pl_role_dish_operation")]
	public class RoleDishOperationInfo : Model
	{
		/// <summary>
		/// Property names as strings, for building queries by name. Each must match its property
		/// name exactly, so renaming a property means changing its string here too.
		/// </summary>
		public class Properties
		{
			/// <summary>
			/// 创建人
			/// </summary>
			public static string CreatedBy { get { return "CreatedBy"; } }

			/// <summary>
			/// 创建时间
			/// </summary>
			public static string CreatedOn { get { return "CreatedOn"; } }

			/// <summary>
			/// 创建机构
			/// </summary>
			public static string CreatedOrg { get { return "CreatedOrg"; } }

			/// <summary>
			/// 对象ID
			/// </summary>
			public static string ItemId { get { return "ItemId"; } }

			/// <summary>
			/// 对象类型:0菜品,1做法，2口味
			/// </summary>
			public static string ItemType { get { return "ItemType"; } }

			/// <summary>
			/// 修改人
			/// </summary>
			public static string ModifiedBy { get { return "ModifiedBy"; } }

			/// <summary>
			/// 修改时间
			/// </summary>
			public static string ModifiedOn { get { return "ModifiedOn"; } }

			/// <summary>
			/// 操作类型:0会员折,1打折优惠,2赠送,3加料,4改价,5入厨,6退菜,7变量,8预约,9撤单,10换菜,11催菜,12取消撤台,13催菜折扣,14更改桌台,15转赠,16锁台,17解台,18并单,19挂单,20解挂,21转单,22直接锁台,23紧急连锁,24低谷会员折,25低谷会员赠送
			/// </summary>
			public static string OperationType { get { return "OperationType"; } }

			/// <summary>
			/// The only entry without a doc comment. It names the primary key property.
			/// </summary>
			public static string RoleDishOperationId { get { return "RoleDishOperationId"; } }

			/// <summary>
			/// 角色Id
			/// </summary>
			public static string RoleId { get { return "RoleId"; } }

			/// <summary>
			/// 状态:1正常，2临时，8逻辑删除，9物理删除
			/// </summary>
			public static string StatusCode { get { return "StatusCode"; } }

			/// <summary>
			/// 同步状态:0未同步,1正在同步,2已同步
			/// </summary>
			public static string SyncStatus { get { return "SyncStatus"; } }

			/// <summary>
			/// 菜品规格Id
			/// </summary>
			public static string UnitId { get { return "UnitId"; } }

		}

		/// <summary>
		/// Ids here are unsigned and the type codes are sbyte, unlike the int used by the other
		/// models. Values copied from those models need a cast, and a negative int will not fit in
		/// a uint.
		/// </summary>
		public RoleDishOperationInfo ()
		{
		}

		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public uint CreatedBy { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 创建机构
		/// </summary>
		[TableMapping(FieldName = "created_org")]
		public uint CreatedOrg { get; set; }

		/// <summary>
		/// 对象ID
		/// </summary>
		[TableMapping(FieldName = "item_id")]
		public uint ItemId { get; set; }

		/// <summary>
		/// 对象类型:0菜品,1做法，2口味
		/// </summary>
		[TableMapping(FieldName = "item_type")]
		public sbyte ItemType { get; set; }

		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public uint ModifiedBy { get; set; }

		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }

		/// <summary>
		/// 操作类型:0会员折,1打折优惠,2赠送,3加料,4改价,5入厨,6退菜,7变量,8预约,9撤单,10换菜,11催菜,12取消撤台,13催菜折扣,14更改桌台,15转赠,16锁台,17解台,18并单,19挂单,20解挂,21转单,22直接锁台,23紧急连锁,24低谷会员折,25低谷会员赠送
		/// </summary>
		[TableMapping(FieldName = "operation_type")]
		public sbyte OperationType { get; set; }

		/// <summary>
		/// Key of the permission row. Item, unit, role and operation type are plain columns, so
		/// nothing shown here stops duplicate grants.
		/// </summary>
		[TableMapping(FieldName = "role_dish_operation_id", PrimaryKey = true)]
		public uint RoleDishOperationId { get; set; }

		/// <summary>
		/// 角色Id
		/// </summary>
		[TableMapping(FieldName = "role_id")]
		public uint RoleId { get; set; }

		/// <summary>
		/// 状态:1正常，2临时，8逻辑删除，9物理删除
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public sbyte StatusCode { get; set; }

		/// <summary>
		/// 同步状态:0未同步,1正在同步,2已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public sbyte SyncStatus { get; set; }

		/// <summary>
		/// 菜品规格Id
		/// </summary>
		[TableMapping(FieldName = "unit_id")]
		public uint UnitId { get; set; }

	}
}
