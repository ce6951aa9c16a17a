using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;
namespace DALLALIN.RMS.DTO.DataMode
{
	/// <summary>
	/// MemActivityFiltersSetting model class
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "mem_activity_filters_setting")]
    public class MemActivityFiltersSettingInfo : Model
    {
        /// <summary>
        /// 活动过滤设置ID
        /// </summary>
        [TableMapping(FieldName = "activity_filters_setting_id", PrimaryKey = true)]
        public int ActivityFiltersSettingId { get; set; }

        /// <summary>
        /// 是否开启活动过滤
        /// </summary>
        [TableMapping(FieldName = "is_filtered")]
        public int IsFiltered { get; set; }

        /// <summary>
        /// 允许的菜品计算方式
        /// </summary>
        [TableMapping(FieldName = "allow_dishes_way")]
        public int AllowDishesWay { get; set; }

        /// <summary>
        /// 不允许的菜品计算方式
        /// </summary>
        [TableMapping(FieldName = "not_allow_dishes_way")]
        public int NotAllowDishesWay { get; set; }

        /// <summary>
        /// 有多个菜品是否全部支付
        /// </summary>
        [TableMapping(FieldName = "not_all_payment")]
        public int NotAllPayment { get; set; }

        /// <summary>
        /// 特价只带一份
        /// </summary>
        [TableMapping(FieldName = "repeat_dishes_calc_way")]
        public int RepeatDishesCalcWay { get; set; }

        /// <summary>
        /// 允许与其他优惠共存
        /// </summary>
        [TableMapping(FieldName = "allow_use_with_other_preferential")]
        public int AllowUseWithOtherPreferential { get; set; }

        /// <summary>
        /// 带菜品的统计方式
        /// </summary>
        [TableMapping(FieldName = "minimun_fee_in_coupon")]
        public int MinimunFeeInCoupon { get; set; }

        /// <summary>
        /// 设置类型
        /// </summary>
        [TableMapping(FieldName = "setting_type")]
        public int SettingType { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态代码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        }
}
