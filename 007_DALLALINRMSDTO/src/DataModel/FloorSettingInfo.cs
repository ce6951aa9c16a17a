using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	///<summary>
	///FloorSettingInfo
	///</summary>
	[TableMapping( TableName = "floor_setting" )]
	[Serializable]
	public class FloorSettingInfo : Model
	{
		/// <summary>
		/// 状态列名
		/// </summary>
		public const string FieldStatusCode = "status_code";
		/// <summary>
		/// 创建机构列名
		/// </summary>
		public const string FieldCreatedOrg = "created_org";
		/// <summary>
		/// 创建时间列名
		/// </summary>
		public const string FieldCreatedOn = "created_on";

		///<summary>
		///
		///<para>楼层ID:</para>
		///</summary>
		[TableMapping( FieldName = "floor_setting_id",PrimaryKey=true )]
		public int FloorSettingId{ get; set; }

		///<summary>
		///
		///<para>楼层号:</para>
		///</summary>
		[TableMapping( FieldName = "serial_number")]
		public string SerialNumber {get; set;}

		///<summary>
		///
		///<para>楼层名称:</para>
		///</summary>
		[TableMapping( FieldName = "floor_name")]
		public string FloorName {get; set;}

		///<summary>
		///
		///<para>楼层就餐人数:</para>
		///</summary>
		[TableMapping( FieldName = "floor_people_num")]
		public int FloorPeopleNum{ get; set; }

		///<summary>
		///
		///<para>排序号:</para>
		///</summary>
		[TableMapping( FieldName = "sort_index")]
		public decimal SortIndex{ get; set; }

		///<summary>
		///
		///<para>企业分店ID:</para>
		///</summary>
		[TableMapping( FieldName = "enterprise_brand_id")]
		public int EnterpriseBrandId{ get; set; }

		///<summary>
		///
		///<para>创建者:</para>
		///</summary>
		[TableMapping( FieldName = "created_by")]
		public int CreatedBy{ get; set; }
		
		///<summary>
		///
		///<para>创建时间:</para>
		///</summary>
		[TableMapping( FieldName = "created_on")]
		public DateTime CreatedOn{ get; set; }
		
		///<summary>
		///
		///<para>修改者:</para>
		///</summary>
		[TableMapping( FieldName = "modified_by")]
		public int ModifiedBy{ get; set; }
		
		///<summary>
		///
		///<para>修改时间:</para>
		///</summary>
		[TableMapping( FieldName = "modified_on")]
		public DateTime ModifiedOn{ get; set; }
		
		///<summary>
		///
		///<para>数据状态:</para>
		///</summary>
		[TableMapping( FieldName = "status_code")]
		public int StatusCode{ get; set; }
		
		///<summary>
		///
		///<para>门店机构号:</para>
		///</summary>
		[TableMapping( FieldName = "created_org")]
		public uint CreatedOrg{ get; set; }
	}
}
