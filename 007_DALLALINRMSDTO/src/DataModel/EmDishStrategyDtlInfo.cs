/*
 * Maps rows of em_dish_strategy_dtl. Each row ties a long StrategyId to an int DataId, holds
 * DataType alongside as an int, and adds audit, status and sync columns. The class carries no
 * validation, so it accepts any combination of values.
 */
using Evt.Framework.DataAccess;
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [TableMapping(TableName = "em_dish_strategy_dtl")]
	public class EmDishStrategyDtlInfo:Model
	{
        public EmDishStrategyDtlInfo()
		{
		}
        #region Model
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        /// StrategyId is long while DataId is int, so a value above 2,147,483,647 fits the first
        /// but not the second.
        /// </summary>
        [TableMapping(FieldName = "strategy_id")]
        public long StrategyId { get; set; }

        [TableMapping(FieldName = "data_id")]
        public int DataId { get; set; }

        [TableMapping(FieldName = "data_type")]
        public int DataType { get; set; }

        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        #endregion Model
    }
}
