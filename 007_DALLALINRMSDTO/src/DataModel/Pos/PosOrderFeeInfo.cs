using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_order_fee表的实体类：订单费用记录（列与OrderFeeData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_order_fee")]
    public class PosOrderFeeInfo : Model
    {
        /// <summary>
        /// 服务费用Id
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        [TableMapping(FieldName = "shop_code")]
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TableMapping(FieldName = "shop_name")]
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }

        /// <summary>
        /// 消费Id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 费用方案Id
        /// </summary>
        [TableMapping(FieldName = "fee_config_id")]
        public long FeeConfigId { get; set; }

        /// <summary>
        /// 费用类型
        /// </summary>
        [TableMapping(FieldName = "fee_type")]
        public int FeeType { get; set; }

        /// <summary>
        /// 费用类型名称
        /// </summary>
        [TableMapping(FieldName = "fee_type_name")]
        public string FeeTypeName { get; set; }

        /// <summary>
        /// 是否改价(1-是 0-否)
        /// </summary>
        [TableMapping(FieldName = "is_changed_amount")]
        public int IsChangedAmount { get; set; }

        /// <summary>
        /// 改价员工Id
        /// </summary>
        [TableMapping(FieldName = "change_amount_staff_id")]
        public long ChangeAmountStaffId { get; set; }

        /// <summary>
        /// 改价员工名称
        /// </summary>
        [TableMapping(FieldName = "change_amount_staff_name")]
        public string ChangeAmountStaffName { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        [TableMapping(FieldName = "origin_amount")]
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        [TableMapping(FieldName = "promo_amount")]
        public decimal PromoAmount { get; set; }

        /// <summary>
        /// 实际服务费金额
        /// </summary>
        [TableMapping(FieldName = "actual_amount")]
        public decimal ActualAmount { get; set; }

        /// <summary>
        /// 内部使用 优惠金额
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount")]
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 收入金额
        /// </summary>
        [TableMapping(FieldName = "income_amount")]
        public decimal IncomeAmount { get; set; }

        /// <summary>
        /// 优惠记录
        /// </summary>
        [TableMapping(FieldName = "promo_extra")]
        public string PromoExtra { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 支付优惠
        /// </summary>
        [TableMapping(FieldName = "pay_promo_amount")]
        public decimal PayPromoAmount { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        [TableMapping(FieldName = "print_count")]
        public int PrintCount { get; set; }

        /// <summary>
        /// 是否退了备料金
        /// </summary>
        [TableMapping(FieldName = "is_prepare_amount_refund")]
        public int IsPrepareAmountRefund { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 是否测试数据
        /// </summary>
        [TableMapping(FieldName = "is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 收银优惠金额
        /// </summary>
        [TableMapping(FieldName = "other_income_promo_amount")]
        public decimal OtherIncomePromoAmount { get; set; }

        /// <summary>
        /// 服务费类型
        /// </summary>
        [TableMapping(FieldName = "service_fee_type")]
        public int ServiceFeeType { get; set; }
    }
}
