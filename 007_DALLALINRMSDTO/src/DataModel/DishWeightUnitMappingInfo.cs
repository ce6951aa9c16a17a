/*
 * Maps one row of the dish_weight_unit_mapping table, linking a dish id to an integer unit weight,
 * with creation, modification and status columns. mapping_id is the primary key.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "dish_weight_unit_mapping")]
    public class DishWeightUnitMappingInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "mapping_id")]
        public int MappingId { get; set; }


        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }


        /// <summary>
        /// UnitWeight is an int, so fractional weights cannot be stored in it.
        /// </summary>
        [TableMapping(FieldName = "unit_weight")]
        public int UnitWeight { get; set; }


        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }


        [TableMapping(FieldName = "modified_on")]
        public System.DateTime ModifiedOn { get; set; }


        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        
    }
}
