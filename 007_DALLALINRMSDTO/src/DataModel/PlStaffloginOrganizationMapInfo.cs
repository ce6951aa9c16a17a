/*
 * Maps pl_stafflogin_organization_map, a link table keyed by stafflogin_organization_id. Each row
 * pairs a staff_id with an organization_id and carries status, creator, modifier and sync columns.
 * Each property is bound to its column by the FieldName in its TableMapping attribute, and the
 * class holds no logic.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// The audit columns are declared in a different order than in the other models: status_code
    /// comes first and created_org comes after modified_on. Each of them still carries its own
    /// FieldName. No defaults are assigned, so unset ids read as 0 and unset dates as
    /// DateTime.MinValue.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pl_stafflogin_organization_map")]
    public class PlStaffloginOrganizationMapInfo : Model
    {

        /// <summary>
        /// stafflogin_organization_id
        /// </summary>		
        [TableMapping(FieldName = "stafflogin_organization_id", PrimaryKey = true)]
        public int StaffloginOrganizationId { get; set; }

        /// <summary>
        /// staff_id
        /// </summary>		
        [TableMapping(FieldName = "staff_id")]
        public int StaffId { get; set; }

        /// <summary>
        /// organization_id
        /// </summary>		
        [TableMapping(FieldName = "organization_id")]
        public int OrganizationId { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
