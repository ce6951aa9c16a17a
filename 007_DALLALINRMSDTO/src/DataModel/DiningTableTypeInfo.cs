using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 餐桌类型信息
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_table_type")]
    public class DiningTableTypeInfo : Model
    {
        /// <summary>
        /// 餐桌类型编码
        /// </summary>
        [TableMapping(FieldName = "dining_table_type_id", PrimaryKey = true)]
        public int DiningTableTypeId { get; set; }

        /// <summary>
        /// 餐桌类型序号
        /// </summary>
        [TableMapping(FieldName = "type_serial")]
        public string TypeSerial { get; set; }

        /// <summary>
        /// 餐桌类型名称
        /// </summary>
        [TableMapping(FieldName = "type_name")]
        public string TypeName { get; set; }

        /// <summary>
        /// 推荐用餐人数
        /// </summary>
        [TableMapping(FieldName = "type_people_num")]
        public int TypePeopleNum { get; set; }

        /// <summary>
        /// 用餐费用
        /// </summary>
        [TableMapping(FieldName = "type_fee")]
        public decimal TypeFee { get; set; }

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
        /// 最后修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 特殊餐台费计算方式
        /// </summary>
        [TableMapping(FieldName = "type_fee_calculate_type")]
        public int TypeFeeCalculateType { get; set; }

        /// <summary>
        /// 低消金额
        /// </summary>
        [TableMapping(FieldName = "minimum_charge")]
        public decimal MinimumCharge { get; set; }

        /// <summary>
        /// 低消模式
        /// </summary>
        [TableMapping(FieldName = "minimum_charge_type")]
        public int MinimumChargeType { get; set; }

        /// <summary>
        /// 免最低消费 0为关 1为开
        /// </summary>
        [TableMapping(FieldName = "is_free_minimum_charge")]
        public int IsFreeMinimumCharge { get; set; }

        /// <summary>
        /// 菜价计费方式(1.会员价,2.市场价,3.合计价,4.成本价)
        /// </summary>
        [TableMapping(FieldName = "dish_price_type")]
        public int DishPriceType { get; set; }


        /// <summary>
        /// 餐台费计时方式
        /// </summary>
        [TableMapping(FieldName = "time_charge_type")]
        public int TimeChargeType { get; set; }

        /// <summary>
        /// 计时id
        /// </summary>
        [TableMapping(FieldName = "time_charge_offer_id")]
        public string TimeChargeOfferId { get; set; }

        /// <summary>
        /// 是否启用餐台费开关
        /// </summary>
        [TableMapping(FieldName = "enable_ignore_time")]
        public int EnableIgnoreTime { get; set; }

        /// <summary>
        /// 餐台费标记金额
        /// </summary>
        [TableMapping(FieldName = "ignore_time_amount")]
        public decimal IgnoreTimeAmount { get; set; }

        /// <summary>
        /// 自动计费 1.整场自动计费 2.无自动计费 3.订单自动计费
        /// </summary>
        [TableMapping(FieldName = "auto_time_charge")]
        public int AutoTimeCharge { get; set; }

        /// <summary>
        /// 适用范围
        /// </summary>
        [TableMapping(FieldName = "is_all_organization")]
        public int IsAllOrganization { get; set; }
    }
}
