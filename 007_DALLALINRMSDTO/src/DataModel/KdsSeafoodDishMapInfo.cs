/*
 * Records which dishes count as seafood, with one row per link in the kds_seafood_dish_map table.
 * DataType selects the meaning of DataId: 0 makes it a dish category ID and 1 a dish ID, so
 * DataType 0 with DataId 7 marks the whole category 7. Column names come from the TableMapping
 * attributes, Id is the primary key, and the remaining fields hold shared audit and sync state.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  海鲜菜品和海鲜类别的关系
    /// </summary>
    [TableMapping(TableName = "kds_seafood_dish_map")]
    public class KdsSeafoodDishMapInfo : Model
    {
        /// <summary>
        /// Starts with DataType 0, so an instance whose type is never set reads as a category link,
        /// with DataId 0 and both dates at DateTime.MinValue.
        /// </summary>
        public KdsSeafoodDishMapInfo() { }

        /// <summary>
        ///  附属category表和seafood_dish_id自增
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        ///  菜品类别ID或海鲜菜品ID
        /// </summary>
        [TableMapping(FieldName = "data_id")]
        public int DataId { get; set; }

        /// <summary>
        ///  数据类型 0菜品类别 1菜品
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public int DataType { get; set; }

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
