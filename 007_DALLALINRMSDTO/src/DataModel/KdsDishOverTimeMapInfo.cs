/*
 * Stores overtime limits per dish and unit from the kds_dish_over_time_map table. DishId and
 * UnitId together name the dish portion, and OverTime1, OverTime2 and OverTime3 give the weighing,
 * expected finish and expected return times in seconds. These three are decimal here, while
 * KdsCrossOrderDishInfo holds fields of the same names as int. Moving a value across needs an
 * explicit cast, which drops the fraction, so 90.7 seconds becomes 90. The class has no behaviour
 * beyond attribute-mapped properties, with Id as the primary key.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  菜品的超时时间
    /// </summary>
    [TableMapping(TableName = "kds_dish_over_time_map")]
    public class KdsDishOverTimeMapInfo : Model
    {
        /// <summary>
        /// Creates an empty row in which DishId and UnitId are 0 and all three overtime values are
        /// 0m, so a caller must fill them before the row describes a real limit.
        /// </summary>
        public KdsDishOverTimeMapInfo() { }

        /// <summary>
        ///  菜品的超时时间ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        ///  菜品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        ///  单位ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        ///  菜品称重超时时间(秒)
        /// </summary>
        [TableMapping(FieldName = "over_time1")]
        public decimal OverTime1 { get; set; }

        /// <summary>
        ///  菜品预计完成超时时间(秒)
        /// </summary>
        [TableMapping(FieldName = "over_time2")]
        public decimal OverTime2 { get; set; }

        /// <summary>
        ///  菜品预计回传时间(秒)
        /// </summary>
        [TableMapping(FieldName = "over_time3")]
        public decimal OverTime3 { get; set; }

        /// <summary>
        ///  创建者业务实体Id
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        ///  创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        ///  创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        ///  修改人ID
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        ///  修改日期
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        ///  信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        ///  数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
