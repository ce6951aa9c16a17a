/*
 * Maps the holidays_setting table, one row per holiday_date with a free-text description. Each row
 * also carries creator, modifier and status columns like several other models here. Each property
 * is bound to its column by TableMapping, with holidays_setting_id as primary key, and the class
 * holds no logic.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// HolidayDate is a full DateTime, and nothing here strips its time part, so code that matches
    /// holidays by day must compare the dates itself. No defaults are assigned, so an unset
    /// HolidayDate, CreatedOn or ModifiedOn reads as DateTime.MinValue and the int ids read as 0.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "holidays_setting")]
    public class HolidaysSettingInfo : Model
    {

        /// <summary>
        /// holidays_setting_id
        /// </summary>		
        [TableMapping(FieldName = "holidays_setting_id", PrimaryKey = true)]
        public int HolidaysSettingId { get; set; }

        /// <summary>
        /// holiday_date
        /// </summary>		
        [TableMapping(FieldName = "holiday_date")]
        public DateTime HolidayDate { get; set; }

        /// <summary>
        /// description
        /// </summary>		
        [TableMapping(FieldName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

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
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
