/*
 * Maps one row of the bi_dish_related_department_map table to a serializable object. Each property
 * is bound to its column by name, and dish_related_department_map_id is flagged as the primary
 * key. A row links a related record, given by a type code and an id, to a department within an
 * organization, and carries audit, status and sync columns.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Serializable covers .NET runtime serialization only; the column binding comes from the
    /// TableMapping attributes.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_dish_related_department_map")]
    public class BiDishRelatedDepartmentMapInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "dish_related_department_map_id")]
        public int DishRelatedDepartmentMapId { get; set; }


        /// <summary>
        /// RelatedType and RelatedDataId together identify the linked record, and the class puts no
        /// range on either value.
        /// </summary>
        [TableMapping(FieldName = "related_type")]
        public int RelatedType { get; set; }


        [TableMapping(FieldName = "related_data_id")]
        public int RelatedDataId { get; set; }


        [TableMapping(FieldName = "department_id")]
        public int DepartmentId { get; set; }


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
