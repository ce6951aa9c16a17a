using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_consumption_pay_refund表的实体类：消费支付退款记录（列与ConsumptionPayRefundData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_consumption_pay_refund")]
    public class PosConsumptionPayRefundInfo : Model
    {
        /// <summary>
        /// 消费支付记录id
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
        /// 支付id
        /// </summary>
        [TableMapping(FieldName = "payment_id")]
        public long PaymentId { get; set; }

        /// <summary>
        /// 消费记录id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 交班id
        /// </summary>
        [TableMapping(FieldName = "handover_id")]
        public long HandoverId { get; set; }

        /// <summary>
        /// 支付方式类别
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_type")]
        public int PaymentPatternType { get; set; }

        /// <summary>
        /// 账户系统类型
        /// </summary>
        [TableMapping(FieldName = "payment_account_type")]
        public long PaymentAccountType { get; set; }

        /// <summary>
        /// 支付方式Id
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_id")]
        public long PaymentPatternId { get; set; }

        /// <summary>
        /// 支付类型名称
        /// </summary>
        [TableMapping(FieldName = "payment_name")]
        public string PaymentName { get; set; }

        /// <summary>
        /// 支付类型子类型名称
        /// </summary>
        [TableMapping(FieldName = "payment_sub_name")]
        public string PaymentSubName { get; set; }

        /// <summary>
        /// 券面值
        /// </summary>
        [TableMapping(FieldName = "coupon_face_amount")]
        public decimal CouponFaceAmount { get; set; }

        /// <summary>
        /// 券标准售价
        /// </summary>
        [TableMapping(FieldName = "coupon_cost_price")]
        public decimal CouponCostPrice { get; set; }

        /// <summary>
        /// 券标准售价小计
        /// </summary>
        [TableMapping(FieldName = "coupon_cost_amount")]
        public decimal CouponCostAmount { get; set; }

        /// <summary>
        /// 券结算价
        /// </summary>
        [TableMapping(FieldName = "coupon_charge_price")]
        public decimal CouponChargePrice { get; set; }

        /// <summary>
        /// 券结算价小计
        /// </summary>
        [TableMapping(FieldName = "coupon_charge_amount")]
        public decimal CouponChargeAmount { get; set; }

        /// <summary>
        /// 券核销张数
        /// </summary>
        [TableMapping(FieldName = "coupon_counts")]
        public int CouponCounts { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        [TableMapping(FieldName = "coupon_no")]
        public string CouponNo { get; set; }

        /// <summary>
        /// 券id
        /// </summary>
        [TableMapping(FieldName = "coupon_id")]
        public long CouponId { get; set; }

        /// <summary>
        /// 券名称
        /// </summary>
        [TableMapping(FieldName = "coupon_name")]
        public string CouponName { get; set; }

        /// <summary>
        /// 参考 RetailCouponType  枚举类型
        /// </summary>
        [TableMapping(FieldName = "coupon_type")]
        public int CouponType { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        [TableMapping(FieldName = "refund_amount")]
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 本金退款金额
        /// </summary>
        [TableMapping(FieldName = "refund_principal_amount")]
        public decimal RefundPrincipalAmount { get; set; }

        /// <summary>
        /// 退赠送金额
        /// </summary>
        [TableMapping(FieldName = "refund_gift_amount")]
        public decimal RefundGiftAmount { get; set; }

        /// <summary>
        /// 退款交易号 系统流水号
        /// </summary>
        [TableMapping(FieldName = "refund_trade_no")]
        public string RefundTradeNo { get; set; }

        /// <summary>
        /// 第三方交易号
        /// </summary>
        [TableMapping(FieldName = "third_trade_no")]
        public string ThirdTradeNo { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        [TableMapping(FieldName = "trade_time")]
        public DateTime TradeTime { get; set; }

        /// <summary>
        /// 失败信息
        /// </summary>
        [TableMapping(FieldName = "fail_msg")]
        public string FailMsg { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 授权人ID
        /// </summary>
        [TableMapping(FieldName = "auth_id")]
        public int AuthId { get; set; }

        /// <summary>
        /// 授权人姓名
        /// </summary>
        [TableMapping(FieldName = "auth_name")]
        public string AuthName { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 终端Id
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public long TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
        public string TerminalName { get; set; }

        /// <summary>
        /// 修改状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 记录状态
        /// </summary>
        [TableMapping(FieldName = "refund_status")]
        public int RefundStatus { get; set; }
    }
}
