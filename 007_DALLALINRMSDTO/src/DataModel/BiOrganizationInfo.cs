/*
 * Declares a serializable organization record tied to the bi_organization table, keyed by
 * organization_id. Its columns cover identity, hierarchy, contact details, enable and management
 * flags, and audit fields. EnterpriseBrandId and GeographicAreaId carry the same column names as
 * the primary keys of BiEnterpriseBrandInfo and BiGeographicAreaInfo, which is how an organization
 * row names its brand and area.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_organization")]
    public class BiOrganizationInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "organization_id", PrimaryKey = true)]
        public int OrganizationId { get; set; }
        [TableMapping(FieldName = "organization_serial")]
        public string OrganizationSerial { get; set; }
        [TableMapping(FieldName = "organization_name")]
        public string OrganizationName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        /// <summary>
        /// Both references are plain ints. Nothing in this class checks that the brand or area row
        /// exists, and an unset reference stays 0.
        /// </summary>
        [TableMapping(FieldName = "enterprise_brand_id")]
        public int EnterpriseBrandId { get; set; }
        [TableMapping(FieldName = "geographic_area_id")]
        public int GeographicAreaId { get; set; }
        [TableMapping(FieldName = "management_type")]
        public int ManagementType { get; set; }
        /// <summary>
        /// IsEnable, IsRegister, IsSystem and IsCurrentOrg are held as int, while the IsManage
        /// flags further down are sbyte. Changing either type changes what values the property can
        /// carry.
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }
        [TableMapping(FieldName = "is_register")]
        public int IsRegister { get; set; }
        [TableMapping(FieldName = "organization_type")]
        public int OrganizationType { get; set; }
        [TableMapping(FieldName = "parent_id")]
        public int ParentId { get; set; }
        [TableMapping(FieldName = "level_id")]
        public int LevelId { get; set; }
        [TableMapping(FieldName = "organization_code")]
        public string OrganizationCode { get; set; }
        /// <summary>
        /// RegisteredDate and OpenDate are non-nullable. An organization built in code without them
        /// holds DateTime.MinValue rather than an empty value.
        /// </summary>
        [TableMapping(FieldName = "registered_date")]
        public DateTime RegisteredDate { get; set; }
        [TableMapping(FieldName = "open_date")]
        public DateTime OpenDate { get; set; }
        /// <summary>
        /// Linkman, Mobile and Address are free strings with no format check here, and they are
        /// null until set.
        /// </summary>
        [TableMapping(FieldName = "linkman")]
        public string Linkman { get; set; }
        [TableMapping(FieldName = "mobile")]
        public string Mobile { get; set; }
        [TableMapping(FieldName = "address")]
        public string Address { get; set; }
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }
        [TableMapping(FieldName = "is_current_org")]
        public int IsCurrentOrg { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// The four IsManage flags use sbyte, so each value must fit from -128 to 127.
        /// </summary>
        [TableMapping(FieldName = "is_manage_cooking")]
        public sbyte IsManageCooking { get; set; }
        [TableMapping(FieldName = "is_manage_dish")]
        public sbyte IsManageDish { get; set; }
        [TableMapping(FieldName = "is_manage_strategy")]
        public sbyte IsManageStrategy { get; set; }
        [TableMapping(FieldName = "is_manage_unit")]
        public sbyte IsManageUnit { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        #endregion
    }
}
