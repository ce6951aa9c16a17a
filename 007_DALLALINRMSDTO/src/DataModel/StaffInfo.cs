using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// A staff member. StatusCode 1 marks a live row and 101 marks a deleted one. IsSystem and IsOther
/// flag built-in staff that must not be edited. IsMoreOrganization is 1 for a single store and 2
/// for a chain. StaffDisplayName has no TableMapping, so it is never stored. It is computed each
/// time as serial then name in brackets, for example "0012[Li]". When either part is null it drops
/// out as an empty string.
/// </summary>
[Serializable]
[TableMapping(TableName = "staff")]
 public class StaffInfo : Model
{
		///<Comment>
		///员工编号
		///</Comment>
		[TableMapping(FieldName = "staff_id", PrimaryKey = true)]
		public int StaffId { get; set; }
		///<Comment>
		///员工号
		///</Comment>
		[TableMapping(FieldName = "staff_serial")]
		public string StaffSerial { get; set; }
		///<Comment>
		///助记码
		///</Comment>
		[TableMapping(FieldName = "mnemonic_code")]
		public string MnemonicCode { get; set; }
		///<Comment>
		///员工姓名
		///</Comment>
		[TableMapping(FieldName = "staff_name")]
		public string StaffName { get; set; }
		///<Comment>
		///所属部门编号
		///</Comment>
		[TableMapping(FieldName = "department_id")]
		public int DepartmentId { get; set; }
		///<Comment>
		///辅助属性编号
		///</Comment>
		[TableMapping(FieldName = "auxiliary_property_id")]
		public int AuxiliaryPropertyId { get; set; }
		///<Comment>
		///手机号码
		///</Comment>
		[TableMapping(FieldName = "mobile")]
		public string Mobile { get; set; }
		///<Comment>
		///性别
		///</Comment>
		[TableMapping(FieldName = "sex")]
		public int Sex { get; set; }
		///<Comment>
		///生：日
		///</Comment>
		[TableMapping(FieldName = "birthday")]
		public DateTime Birthday { get; set; }
		///<Comment>
		///是否启用
		///</Comment>
		[TableMapping(FieldName = "is_enable")]
		public int IsEnable { get; set; }
		///<Comment>
		///地址
		///</Comment>
		[TableMapping(FieldName = "address")]
		public string Address { get; set; }
		///<Comment>
		///备注
		///</Comment>
		[TableMapping(FieldName = "remark")]
		public string Remark { get; set; }
		///<Comment>
		///创建人编号
		///</Comment>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///修改人编号
		///</Comment>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		///<Comment>
		///修改时间
		///</Comment>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		///<Comment>
		///状态码:1为新增，修改，101为删除
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		///<Comment>
		///卡号
		///</Comment>
		[TableMapping(FieldName = "staff_card")]
		public string StaffCard { get; set; }
		///<Comment>
		///是否允许推手
		///</Comment>
		[TableMapping(FieldName = "is_allow_push_money")]
		public int IsAllowPushMoney { get; set; }
		///<Comment>
		///门店编号
		///</Comment>
		[TableMapping(FieldName = "organization_id")]
		public int OrganizationId { get; set; }
		///<Comment>
		///是否多门店使用(1为门店，2为连锁)
		///</Comment>
		[TableMapping(FieldName = "is_more_organization")]
		public int IsMoreOrganization { get; set; }
		///<Comment>
		///是否内置参数(系统保留的不可修改)
		///</Comment>
		[TableMapping(FieldName = "is_system")]
		public int IsSystem { get; set; }
		///<Comment>
		///是否是外卖员
		///</Comment>
		[TableMapping(FieldName = "is_take_out")]
		public int IsTakeOut { get; set; }
		///<Comment>
		///是否其他(内置员工不可改)
		///</Comment>
		[TableMapping(FieldName = "is_other")]
		public int IsOther { get; set; }
		///<Comment>
		///创建机构
		///</Comment>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg { get; set; }
		///<Comment>
		///展示类名
		///</Comment>
		public string StaffDisplayName{get{ return $"{StaffSerial}[{StaffName}]";}}

}
}
