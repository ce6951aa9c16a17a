using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;


namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// BmFloorStrategyMap model class
	/// </summary>
	[Serializable]
    [TableMapping(TableName = "bm_floor_strategy_map")]
    public class BmFloorStrategyMapInfo : Model
	{
	    /// <summary>
        /// 编号
        /// </summary>
        [TableMapping(FieldName = "floor_strategy_map_id", PrimaryKey = true)]
       	public int FloorStrategyMapId{ get; set; }

	    /// <summary>
        /// 台位区域设置编号
        /// </summary>
        [TableMapping(FieldName = "floor_setting_id")]
       	public int FloorSettingId{ get; set; }

	    /// <summary>
        /// 策略类型
        /// </summary>
        [TableMapping(FieldName = "strategy_type")]
       	public int StrategyType{ get; set; }

	    /// <summary>
        /// 策略编号
        /// </summary>
        [TableMapping(FieldName = "strategy_id")]
       	public int StrategyId{ get; set; }

	    /// <summary>
        /// 创建组织
        /// </summary>
        [TableMapping(FieldName = "created_org")]
       	public int CreatedOrg{ get; set; }

	    /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
       	public int CreatedBy{ get; set; }

	    /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
       	public DateTime CreatedOn{ get; set; }

	    /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
       	public int ModifiedBy{ get; set; }

	    /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
       	public DateTime ModifiedOn{ get; set; }

	    /// <summary>
        /// 状态代码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
       	public int StatusCode{ get; set; }

	    /// <summary>
        /// 数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
       	public int SyncStatus{ get; set; }
    }
}
