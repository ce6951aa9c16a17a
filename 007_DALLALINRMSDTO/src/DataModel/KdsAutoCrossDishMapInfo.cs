/*
 * Holds one row of the kds_auto_cross_dish_map table, a rule that ties a cross stage to either a
 * dish category or a single dish. DataType says how to read DataId: 0 makes it a category ID and 1
 * a dish ID, so DataType 1 with DataId 42 points at dish 42. The property CorssStage takes its
 * column name, cross_stage, from its attribute, so database queries use cross_stage. The remaining
 * fields are the shared audit and sync columns.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  菜品划菜规则表
    /// </summary>
    [TableMapping(TableName = "kds_auto_cross_dish_map")]
    public class KdsAutoCrossDishMapInfo : Model
    {
        /// <summary>
        /// Leaves every property at its default, so CorssStage, DataId and DataType all read 0
        /// until set, and 0 in DataType already means a category.
        /// </summary>
        public KdsAutoCrossDishMapInfo() { }

        /// <summary>
        ///  菜品划菜规则表id
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        ///  划菜阶段。
        /// </summary>
        [TableMapping(FieldName = "cross_stage")]
        public int CorssStage { get; set; }

        /// <summary>
        ///  规则数据分类数据ID。
        /// </summary>
        [TableMapping(FieldName = "data_id")]
        public int DataId { get; set; }

        /// <summary>
        ///  分类数据类型 0 菜品类别 1 菜品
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
