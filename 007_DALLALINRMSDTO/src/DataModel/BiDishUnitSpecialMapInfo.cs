using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// BiDishUnitSpecialMap model class
	/// </summary>
	[Serializable]
    [TableMapping(TableName = "bi_dish_unit_special_map")]
    public class BiDishUnitSpecialMapInfo : Model
	{
	    /// <summary>
        /// 菜式规格关联ID
        /// </summary>
        [TableMapping(FieldName = "dish_unit_special_map_id", PrimaryKey = true)]
       	public int DishUnitSpecialMapId{ get; set; }

	    /// <summary>
        /// 菜式ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
       	public int DishId{ get; set; }

	    /// <summary>
        /// 规格ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
       	public int UnitId{ get; set; }

	    /// <summary>
        /// 最小出品份数
        /// </summary>
        [TableMapping(FieldName = "min_order_num")]
       	public decimal MinOrderNum{ get; set; }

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
