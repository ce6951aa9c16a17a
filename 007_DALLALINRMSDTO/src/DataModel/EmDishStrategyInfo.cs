/*
 * Carries one row of the em_dish_strategy table, a dish marketing strategy, between code and
 * database. The TableMapping attribute on the class names the table, and the one on each property
 * names its column, with StrategyId marked as the primary key. The class holds no logic, so every
 * value is only what a caller or loader sets. IsEnable and IsAllFloor are int flags, with
 * IsAllFloor using 0 for no and 1 for yes, next to the shared audit columns for creator, modifier,
 * status and sync state.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  菜品营销策略
    /// </summary>
    [TableMapping(TableName = "em_dish_strategy")]
    public class EmDishStrategyInfo : Model
    {
        /// <summary>
        /// Sets nothing, so a new instance starts with 0 in every numeric field, null in
        /// StrategyName and DateTime.MinValue in both date fields until they are assigned.
        /// </summary>
        public EmDishStrategyInfo() { }

        /// <summary>
        ///  id
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "strategy_id")]
        public long StrategyId { get; set; }

        /// <summary>
        ///  营销策略名称
        /// </summary>
        [TableMapping(FieldName = "strategy_name")]
        public string StrategyName { get; set; }

        /// <summary>
        ///  是否启用
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }

        /// <summary>
        ///  是否适用该门店所有楼层, 0:否，1: 是
        /// </summary>
        [TableMapping(FieldName = "is_all_floor")]
        public int IsAllFloor { get; set; }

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
