/*
 * Maps one row of the bm_dining_table_type_org_map table to a serializable object, linking a
 * dining table type to an organization. Every property is bound to its column by name, and
 * dining_table_type_org_map_id is the primary key. The audit, status and sync columns follow the
 * same layout as the other mapping classes here.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bm_dining_table_type_org_map")]
    public class BmDiningTableTypeOrgMapInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "dining_table_type_org_map_id")]
        public int DiningTableTypeOrgMapId { get; set; }


        /// <summary>
        /// Nothing in the class keeps the pair of type id and organization id unique.
        /// </summary>
        [TableMapping(FieldName = "dining_table_type_id")]
        public int DiningTableTypeId { get; set; }


        [TableMapping(FieldName = "organization_id")]
        public int OrganizationId { get; set; }


        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }


        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }


        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }


        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }


        [TableMapping(FieldName = "modified_on")]
        public System.DateTime ModifiedOn { get; set; }


        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }


        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
