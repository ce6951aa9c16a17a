using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_consumption_promo表的实体类：消费优惠记录（列与ConsumptionPromoData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_consumption_promo")]
    public class PosConsumptionPromoInfo : Model
    {
        /// <summary>
        /// ConsumptionPromoData Id
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public long OrgId { get; set; }

        /// <summary>
        /// 门店代码
        /// </summary>
        [TableMapping(FieldName = "shop_code")]
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TableMapping(FieldName = "shop_name")]
        public string ShopName { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 消费主表Id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 订单行项目Id
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }

        /// <summary>
        /// 当前项目标志
        /// </summary>
        [TableMapping(FieldName = "item_group_uni_flag")]
        public string ItemGroupUniFlag { get; set; }

        /// <summary>
        /// 活动Id
        /// </summary>
        [TableMapping(FieldName = "activity_id")]
        public long ActivityId { get; set; }

        /// <summary>
        /// 活动类型名称
        /// </summary>
        [TableMapping(FieldName = "activity_type_name")]
        public string ActivityTypeName { get; set; }

        /// <summary>
        /// 活动类型
        /// </summary>
        [TableMapping(FieldName = "activity_type")]
        public long ActivityType { get; set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        [TableMapping(FieldName = "activity_name")]
        public string ActivityName { get; set; }

        /// <summary>
        /// 活动批次号
        /// </summary>
        [TableMapping(FieldName = "batch_id")]
        public string BatchId { get; set; }

        /// <summary>
        /// 优惠主体所属批次号 (套餐的批次号时所有时套餐子品的批次号)
        /// </summary>
        [TableMapping(FieldName = "item_batch_id")]
        public string ItemBatchId { get; set; }

        /// <summary>
        /// 该优惠方式的名称
        /// </summary>
        [TableMapping(FieldName = "promo_name")]
        public string PromoName { get; set; }

        /// <summary>
        /// 菜品属性
        /// </summary>
        [TableMapping(FieldName = "item_property")]
        public int ItemProperty { get; set; }

        /// <summary>
        /// 只品id
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        public long ItemId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 菜品口味
        /// </summary>
        [TableMapping(FieldName = "spec_id")]
        public long SpecId { get; set; }

        /// <summary>
        /// 菜品口味名称
        /// </summary>
        [TableMapping(FieldName = "spec_name")]
        public string SpecName { get; set; }

        /// <summary>
        /// 菜品价格
        /// </summary>
        [TableMapping(FieldName = "item_price")]
        public decimal ItemPrice { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        [TableMapping(FieldName = "item_num")]
        public decimal ItemNum { get; set; }

        /// <summary>
        /// 项目本身优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_promo_amount")]
        public decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 子项目优惠金额
        /// </summary>
        [TableMapping(FieldName = "sub_item_promo_amount")]
        public decimal SubItemPromoAmount { get; set; }

        /// <summary>
        /// 赠送项目优惠金额
        /// </summary>
        [TableMapping(FieldName = "comp_item_promo_amount")]
        public decimal CompItemPromoAmount { get; set; }

        /// <summary>
        /// 总的优惠金额
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount")]
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 是否人工折扣
        /// </summary>
        [TableMapping(FieldName = "is_manual")]
        public int IsManual { get; set; }

        /// <summary>
        /// 券id
        /// </summary>
        [TableMapping(FieldName = "coupon_id")]
        public long CouponId { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        [TableMapping(FieldName = "coupon_no")]
        public string CouponNo { get; set; }

        /// <summary>
        /// 券类型
        /// </summary>
        [TableMapping(FieldName = "coupon_type")]
        public int CouponType { get; set; }

        /// <summary>
        /// 券模板名称
        /// </summary>
        [TableMapping(FieldName = "coupon_template_name")]
        public string CouponTemplateName { get; set; }

        /// <summary>
        /// 券模板Id
        /// </summary>
        [TableMapping(FieldName = "coupon_template_id")]
        public long CouponTemplateId { get; set; }

        /// <summary>
        /// 卡Id
        /// </summary>
        [TableMapping(FieldName = "card_id")]
        public long CardId { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public long MemberId { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        [TableMapping(FieldName = "card_no")]
        public string CardNo { get; set; }

        /// <summary>
        /// 附加信息内容 JSON格式
        /// </summary>
        [TableMapping(FieldName = "extra_info")]
        public string ExtraInfo { get; set; }

        /// <summary>
        /// 授权人Id
        /// </summary>
        [TableMapping(FieldName = "auth_id")]
        public long AuthId { get; set; }

        /// <summary>
        /// 授权人名称
        /// </summary>
        [TableMapping(FieldName = "auth_name")]
        public string AuthName { get; set; }

        /// <summary>
        /// 原因Id
        /// </summary>
        [TableMapping(FieldName = "reason_id")]
        public long ReasonId { get; set; }

        /// <summary>
        /// 折扣原因
        /// </summary>
        [TableMapping(FieldName = "reason")]
        public string Reason { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// CreatedBy
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// creator
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// CreatedOn
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// ModifiedOn
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 活动唯一标识
        /// </summary>
        [TableMapping(FieldName = "activity_unique_id")]
        public string ActivityUniqueId { get; set; }

        /// <summary>
        /// 当前核销次数
        /// </summary>
        [TableMapping(FieldName = "current_use_num")]
        public int CurrentUseNum { get; set; }

        /// <summary>
        /// 权益卡Id
        /// </summary>
        [TableMapping(FieldName = "equities_card_id")]
        public long EquitiesCardId { get; set; }

        /// <summary>
        /// 权益卡名称
        /// </summary>
        [TableMapping(FieldName = "equities_card_name")]
        public string EquitiesCardName { get; set; }

        /// <summary>
        /// 作用域类型
        /// </summary>
        [TableMapping(FieldName = "promo_dimension")]
        public int PromoDimension { get; set; }

        /// <summary>
        /// 折扣方式编号
        /// </summary>
        [TableMapping(FieldName = "promo_code")]
        public int PromoCode { get; set; }

        /// <summary>
        /// 下单菜品优惠类型
        /// </summary>
        [TableMapping(FieldName = "promo_type")]
        public int PromoType { get; set; }
    }
}
