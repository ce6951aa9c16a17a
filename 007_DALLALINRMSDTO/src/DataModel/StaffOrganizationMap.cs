using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// Links a staff member to each extra store the staff member may work in, so one staff row can
/// belong to several organizations. StatusCode follows the same rule, 1 for live and 101 for
/// deleted. The mapped column name staff_organization_map_id differs from the class name, so keep
/// the attribute if the class is renamed.
/// </summary>
[Serializable]
[TableMapping(TableName = "bi_staff_organization_map")]
 public class StaffOrganizationMap : Model
{
		///<Comment>
		///店长营业机构编号
		///</Comment>
		[TableMapping(FieldName = "staff_organization_map_id", PrimaryKey = true)]
		public int StaffOrganizationMapId { get; set; }
		///<Comment>
		///员工编号
		///</Comment>
		[TableMapping(FieldName = "staff_id")]
		public int StaffId { get; set; }
		///<Comment>
		///是否系统用户
		///</Comment>
		[TableMapping(FieldName = "is_system_user")]
		public int IsSystemUser { get; set; }
		///<Comment>
		///关联机构编号
		///</Comment>
		[TableMapping(FieldName = "organization_id")]
		public int OrganizationId { get; set; }
		///<Comment>
		///创建机构编号
		///</Comment>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg { get; set; }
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

}
}
