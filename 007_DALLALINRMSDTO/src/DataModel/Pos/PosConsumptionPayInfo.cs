using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_consumption_pay表的实体类：消费支付记录（列与ConsumptionPayData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_consumption_pay")]
    public class PosConsumptionPayInfo : Model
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
        /// 支付方式id
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_id")]
        public long PaymentPatternId { get; set; }

        /// <summary>
        /// 支付方式Serial
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_serial")]
        public string PaymentPatternSerial { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [TableMapping(FieldName = "payment_name")]
        public string PaymentName { get; set; }

        /// <summary>
        /// 支付方式子类型
        /// </summary>
        [TableMapping(FieldName = "payment_sub_name")]
        public string PaymentSubName { get; set; }

        /// <summary>
        /// 支付方式汇率
        /// </summary>
        [TableMapping(FieldName = "exchange_rate")]
        public decimal ExchangeRate { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        [TableMapping(FieldName = "pay_no")]
        public string PayNo { get; set; }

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
        /// 消费定金记录id
        /// </summary>
        [TableMapping(FieldName = "consumption_deposit_id")]
        public long ConsumptionDepositId { get; set; }

        /// <summary>
        /// 交班id
        /// </summary>
        [TableMapping(FieldName = "handover_id")]
        public long HandoverId { get; set; }

        /// <summary>
        /// 支付合计金额
        /// </summary>
        [TableMapping(FieldName = "total_paid_amount")]
        public decimal TotalPaidAmount { get; set; }

        /// <summary>
        /// 应付金额
        /// </summary>
        [TableMapping(FieldName = "paid_amount")]
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 找零金额
        /// </summary>
        [TableMapping(FieldName = "change_amount")]
        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        [TableMapping(FieldName = "paid_promo_amount")]
        public decimal PaidPromoAmount { get; set; }

        /// <summary>
        /// 收款溢出金额(制定收款方式找零和溢出的情况)
        /// </summary>
        [TableMapping(FieldName = "paid_income_amount")]
        public decimal PaidIncomeAmount { get; set; }

        /// <summary>
        /// 本金支付金额
        /// </summary>
        [TableMapping(FieldName = "principal_paid_amount")]
        public decimal PrincipalPaidAmount { get; set; }

        /// <summary>
        /// 赠送支付金额
        /// </summary>
        [TableMapping(FieldName = "gift_paid_amount")]
        public decimal GiftPaidAmount { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        [TableMapping(FieldName = "member_name")]
        public string MemberName { get; set; }

        /// <summary>
        /// 会员id
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public long MemberId { get; set; }

        /// <summary>
        /// 会员手机
        /// </summary>
        [TableMapping(FieldName = "member_mobile")]
        public string MemberMobile { get; set; }

        /// <summary>
        /// 是否礼品卡
        /// </summary>
        [TableMapping(FieldName = "is_gift_card")]
        public int IsGiftCard { get; set; }

        /// <summary>
        /// 卡id
        /// </summary>
        [TableMapping(FieldName = "card_id")]
        public long CardId { get; set; }

        /// <summary>
        /// 卡类型id
        /// </summary>
        [TableMapping(FieldName = "card_type_id")]
        public long CardTypeId { get; set; }

        /// <summary>
        /// 卡类型名称
        /// </summary>
        [TableMapping(FieldName = "card_type_name")]
        public string CardTypeName { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        [TableMapping(FieldName = "card_no")]
        public string CardNo { get; set; }

        /// <summary>
        /// 卡号附加信息
        /// </summary>
        [TableMapping(FieldName = "card_extra")]
        public string CardExtra { get; set; }

        /// <summary>
        /// 使用的积分
        /// </summary>
        [TableMapping(FieldName = "used_score")]
        public decimal UsedScore { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 是否挂账
        /// </summary>
        [TableMapping(FieldName = "is_member_credit")]
        public int IsMemberCredit { get; set; }

        /// <summary>
        /// 挂账人
        /// </summary>
        [TableMapping(FieldName = "creditor_id")]
        public long CreditorId { get; set; }

        /// <summary>
        /// 挂账人名称
        /// </summary>
        [TableMapping(FieldName = "creditor_name")]
        public string CreditorName { get; set; }

        /// <summary>
        /// 挂账人电话
        /// </summary>
        [TableMapping(FieldName = "creditor_phone")]
        public string CreditorPhone { get; set; }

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
        /// 参考 RetailCouponType
        /// </summary>
        [TableMapping(FieldName = "coupon_type")]
        public int CouponType { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        [TableMapping(FieldName = "coupon_no")]
        public string CouponNo { get; set; }

        /// <summary>
        /// 门店购买金额
        /// </summary>
        [TableMapping(FieldName = "coupon_buy_amount")]
        public decimal CouponBuyAmount { get; set; }

        /// <summary>
        /// 平台补贴
        /// </summary>
        [TableMapping(FieldName = "coupon_platform_amount")]
        public decimal CouponPlatformAmount { get; set; }

        /// <summary>
        /// 付款码
        /// </summary>
        [TableMapping(FieldName = "pay_barcode")]
        public string PayBarcode { get; set; }

        /// <summary>
        /// 付款账号
        /// </summary>
        [TableMapping(FieldName = "pay_account")]
        public string PayAccount { get; set; }

        /// <summary>
        /// 付款账号MD5
        /// </summary>
        [TableMapping(FieldName = "pay_account_md5")]
        public string PayAccountMd5 { get; set; }

        /// <summary>
        /// 第三方交易号
        /// </summary>
        [TableMapping(FieldName = "third_trade_no")]
        public string ThirdTradeNo { get; set; }

        /// <summary>
        /// 成功时间
        /// </summary>
        [TableMapping(FieldName = "success_time")]
        public DateTime SuccessTime { get; set; }

        /// <summary>
        /// 失败信息
        /// </summary>
        [TableMapping(FieldName = "pay_fail_msg")]
        public string PayFailMsg { get; set; }

        /// <summary>
        /// 退款次数
        /// </summary>
        [TableMapping(FieldName = "refund_times")]
        public int RefundTimes { get; set; }

        /// <summary>
        /// 退款总金额
        /// </summary>
        [TableMapping(FieldName = "refund_amount")]
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 本金退款总金额
        /// </summary>
        [TableMapping(FieldName = "refund_principal_amount")]
        public decimal RefundPrincipalAmount { get; set; }

        /// <summary>
        /// 赠送金退款总额
        /// </summary>
        [TableMapping(FieldName = "refund_gift_amount")]
        public decimal RefundGiftAmount { get; set; }

        /// <summary>
        /// 最近退款时间
        /// </summary>
        [TableMapping(FieldName = "last_refund_time")]
        public DateTime LastRefundTime { get; set; }

        /// <summary>
        /// 从三方返回的数据解析
        /// </summary>
        [TableMapping(FieldName = "is_from_online")]
        public int IsFromOnline { get; set; }

        /// <summary>
        /// 是否是储值
        /// </summary>
        [TableMapping(FieldName = "is_for_deposit")]
        public int IsForDeposit { get; set; }

        /// <summary>
        /// 线上支付交易号
        /// </summary>
        [TableMapping(FieldName = "online_trade_id")]
        public long OnlineTradeId { get; set; }

        /// <summary>
        /// 授权人id
        /// </summary>
        [TableMapping(FieldName = "auth_id")]
        public int AuthId { get; set; }

        /// <summary>
        /// 授权人姓名
        /// </summary>
        [TableMapping(FieldName = "auth_name")]
        public string AuthName { get; set; }

        /// <summary>
        /// 整个支付明细关于会员卡(BIGCARD)、礼品卡(GIFTCARD) 券类退 及其它额外的支付信息
        /// </summary>
        [TableMapping(FieldName = "business_extra")]
        public string BusinessExtra { get; set; }

        /// <summary>
        /// 本次支付方式的附加信息, 跟支付方式配置时的附加信息数据结构一样
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_extra")]
        public string PaymentPatternExtra { get; set; }

        /// <summary>
        /// 是否是测试流水
        /// </summary>
        [TableMapping(FieldName = "is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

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
        /// 旅游团成本 (直接从支付信息带过来的)
        /// </summary>
        [TableMapping(FieldName = "group_commiss_amount")]
        public decimal GroupCommissAmount { get; set; }

        /// <summary>
        /// 溢出收入(找零、溢付金额)
        /// </summary>
        [TableMapping(FieldName = "overflow_income_amount")]
        public decimal OverflowIncomeAmount { get; set; }

        /// <summary>
        /// 是否对账 (品牌默认足入账)
        /// </summary>
        [TableMapping(FieldName = "is_reconciliation")]
        public int IsReconciliation { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 交易状态
        /// </summary>
        [TableMapping(FieldName = "pay_status")]
        public int PayStatus { get; set; }

        /// <summary>
        /// 支付方式类型Id
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_type")]
        public int PaymentPatternType { get; set; }

        /// <summary>
        /// 支付账户类型
        /// </summary>
        [TableMapping(FieldName = "payment_account_type")]
        public long PaymentAccountType { get; set; }
    }
}
