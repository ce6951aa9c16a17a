using MessagePack;
using Newtonsoft.Json;
using System;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费支付记录数据
    /// </summary>
    [Mapster.GenerateMapper]
    public class ConsumptionPayData
    {
        #region prop
        /// <summary>
        /// 消费支付记录id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 品牌id
        /// </summary>
        public long BrandId { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 门店代码
        /// </summary>
        public string ShopCode { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }
        /// <summary>
        /// 支付方式id
        /// </summary>
        public long PaymentPatternId { get; set; }
        /// <summary>
        /// 支付方式Serial
        /// </summary>
        public string PaymentPatternSerial { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PaymentName { get; set; }
        /// <summary>
        /// 支付方式子类型
        /// </summary>
        public string PaymentSubName { get; set; }
        /// <summary>
        /// 支付方式汇率
        /// </summary>
        public decimal ExchangeRate { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string PayNo { get; set; }
        /// <summary>
        /// 消费记录id
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 消费单号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }
        /// <summary>
        /// 消费定金记录id
        /// </summary>
        public long ConsumptionDepositId { get; set; }
        /// <summary>
        /// 交班id
        /// </summary>
        public long HandoverId { get; set; }
        /// <summary>
        /// 支付合计金额
        /// </summary>
        public decimal TotalPaidAmount { get; set; }
        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal PaidAmount { get; set; }
        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal ChangeAmount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PaidPromoAmount { get; set; }
        /// <summary>
        /// 收款溢出金额(制定收款方式找零和溢出的情况)
        /// </summary>
        public decimal PaidIncomeAmount { get; set; }
        /// <summary>
        /// 本金支付金额
        /// </summary>
        public decimal PrincipalPaidAmount { get; set; }
        /// <summary>
        /// 赠送支付金额
        /// </summary>
        public decimal GiftPaidAmount { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 会员id
        /// </summary>
        public long MemberId { get; set; }
        /// <summary>
        /// 会员手机
        /// </summary>
        public string MemberMobile { get; set; }
        /// <summary>
        /// 是否礼品卡
        /// </summary>
        public int IsGiftCard { get; set; }
        /// <summary>
        /// 卡id
        /// </summary>
        public long CardId { get; set; }
        /// <summary>
        /// 卡类型id
        /// </summary>
        public long CardTypeId { get; set; }
        /// <summary>
        /// 卡类型名称
        /// </summary>
        public string CardTypeName { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }
        /// <summary>
        /// 卡号附加信息
        /// </summary>
        public string CardExtra { get; set; }
        /// <summary>
        /// 使用的积分
        /// </summary>
        public decimal UsedScore { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否挂账
        /// </summary>
        public int IsMemberCredit { get; set; }
        /// <summary>
        /// 挂账人
        /// </summary>
        public long CreditorId { get; set; }
        /// <summary>
        /// 挂账人名称
        /// </summary>
        public string CreditorName { get; set; }
        /// <summary>
        /// 挂账人电话
        /// </summary>
        public string CreditorPhone { get; set; }
        /// <summary>
        /// 券面值
        /// </summary>
        public decimal CouponFaceAmount { get; set; }
        /// <summary>
        /// 券标准售价
        /// </summary>
        public decimal CouponCostPrice { get; set; }
        /// <summary>
        /// 券标准售价小计
        /// </summary>
        public decimal CouponCostAmount { get; set; }
        /// <summary>
        /// 券结算价
        /// </summary>
        public decimal CouponChargePrice { get; set; }
        /// <summary>
        /// 券结算价小计
        /// </summary>
        public decimal CouponChargeAmount { get; set; }
        /// <summary>
        /// 券核销张数
        /// </summary>
        public int CouponCounts { get; set; }
        /// <summary>
        /// 券id
        /// </summary>
        public long CouponId { get; set; }
        /// <summary>
        /// 券名称
        /// </summary>
        public string CouponName { get; set; }
        /// <summary>
        /// 券类型
        /// 参考 RetailCouponType
        /// </summary>
        public int CouponType { get; set; }
        /// <summary>
        /// 券码
        /// </summary>
        public string CouponNo { get; set; }
        /// <summary>
        /// 门店购买金额
        /// </summary>
        public decimal CouponBuyAmount { get; set; }
        /// <summary>
        /// 平台补贴
        /// </summary>
        public decimal CouponPlatformAmount { get; set; }
        /// <summary>
        /// 付款码
        /// </summary>
        public string PayBarcode { get; set; }
        /// <summary>
        /// 付款账号
        /// </summary>
        public string PayAccount { get; set; }
        /// <summary>
        /// 付款账号MD5
        /// </summary>
        public string PayAccountMd5 { get; set; }
        /// <summary>
        /// 第三方交易号
        /// </summary>
        public string ThirdTradeNo { get; set; }
        /// <summary>
        /// 成功时间
        /// </summary>
        public DateTime SuccessTime { get; set; }
        /// <summary>
        /// 失败信息
        /// </summary>
        public string PayFailMsg { get; set; }
        /// <summary>
        /// 退款次数
        /// </summary>
        public int RefundTimes { get; set; }
        /// <summary>
        /// 退款总金额
        /// </summary>
        public decimal RefundAmount { get; set; }
        /// <summary>
        /// 本金退款总金额
        /// </summary>
        public decimal RefundPrincipalAmount { get; set; }
        /// <summary>
        /// 赠送金退款总额
        /// </summary>
        public decimal RefundGiftAmount { get; set; }
        /// <summary>
        /// 最近退款时间
        /// </summary>
        public DateTime LastRefundTime { get; set; }
        /// <summary>
        /// 是否在线支付 
        /// 从三方返回的数据解析
        /// </summary>
        public int IsFromOnline { get; set; }
        /// <summary>
        /// 是否是储值
        /// </summary>
        public int IsForDeposit { get; set; }
        /// <summary>
        /// 线上支付交易号
        /// </summary>
        public long OnlineTradeId { get; set; }
        /// <summary>
        /// 授权人id
        /// </summary>
        public int AuthId { get; set; }
        /// <summary>
        /// 授权人姓名
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 支付的业务扩展附加信息 json格式
        /// 整个支付明细关于会员卡(BIGCARD)、礼品卡(GIFTCARD) 券类退 及其它额外的支付信息
        /// </summary>
        public string BusinessExtra {  get; set; }
        /// <summary>
        /// 本次支付方式的附加信息, 跟支付方式配置时的附加信息数据结构一样
        /// </summary>
        public string PaymentPatternExtra { get; set; }
        /// <summary>
        /// 是否是测试流水
        /// </summary>
        public int IsTest { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreatedBy { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatedName { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }
        /// <summary>
        /// 终端Id
        /// </summary>
        public long TerminalId { get; set; }
        /// <summary>
        /// 终端名称
        /// </summary>
        public string TerminalName { get; set; }
        /// <summary>
        /// 修改状态
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// 旅游团成本 (直接从支付信息带过来的)
        /// </summary>
        public decimal GroupCommissAmount { get; set; }
        /// <summary>
        /// 溢出收入(找零、溢付金额)
        /// </summary>
        public decimal OverflowIncomeAmount { get; set; }
        /// <summary>
        /// 是否对账 (品牌默认足入账)
        /// </summary>
        public int IsReconciliation { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 交易状态
        /// </summary>
        public PayStatus PayStatus { get; set; }
        /// <summary>
        /// 支付方式类型Id
        /// </summary>
        public PaymentPatternType PaymentPatternType { get; set; }
        /// <summary>
        /// 支付账户类型
        /// </summary>
        public long PaymentAccountType { get; set; }
        /// <summary>
        /// 是否支付成功
        /// </summary>
        /// <returns></returns>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        [CompareIgnore]
        public bool IsSuccessPay => PayStatus == PayStatus.PaySuccess || PayStatus == PayStatus.PartRefund;

        /// <summary>
        /// Cache for PaymentPatternExtraVm. It is cleared only by
        /// RefreshBizExtra(PaymentPatternExtraVModel). Assigning PaymentPatternExtra directly
        /// leaves a stale object here.
        /// </summary>
        private PaymentPatternExtraVModel _paymentPatternExtraVm;
        /// <summary>
        /// 支付方式附加属性内容
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        [CompareIgnore]
        public PaymentPatternExtraVModel PaymentPatternExtraVm
        {
            // Lazily parses PaymentPatternExtra and never returns null.
            get
            {
                if (_paymentPatternExtraVm == null)
                {
                    // A blank string returns a new object without caching it. Each read then gets
                    // a different instance, so changes made to it are lost unless passed back
                    // through RefreshBizExtra.
                    if (string.IsNullOrWhiteSpace(PaymentPatternExtra))
                    {
                        return new PaymentPatternExtraVModel();
                    }
                    // Parsed once and reused on later reads until the cache is cleared.
                    _paymentPatternExtraVm = SystemJsonConvert.Deserialize<PaymentPatternExtraVModel>(PaymentPatternExtra);
                }

                // Deserializing text such as "null" can yield null. An empty model is cached
                // instead, so callers can read members without null checks.
                if (_paymentPatternExtraVm == null)
                {
                    _paymentPatternExtraVm = new PaymentPatternExtraVModel();
                }

                return _paymentPatternExtraVm;
            }
        }
        /// <summary>
        /// 刷新支付方式挂靠对象
        /// </summary>
        /// <param name="model"></param>
        public void RefreshBizExtra(PaymentPatternExtraVModel model)
        {
            // The JSON text is the stored source of truth. The cache is dropped on the next line
            // so the following read parses this new text, rather than returning an object that may
            // differ from what was saved.
            PaymentPatternExtra = SystemJsonConvert.Serialize(model);
            _paymentPatternExtraVm = null;
        }

        /// <summary>
        /// Cache for BizExtraInfo. It is cleared by RefreshBizExtra(PayBizExtraVModel). Unlike the
        /// pattern cache, it is also re-parsed whenever all six sub-objects are null.
        /// </summary>
        private PayBizExtraVModel _bizExtraInfo;
        /// <summary>
        /// 考虑 现个字段存储的JSON信息会添加扩展属性，属性就为空了，这个属性可以避免查询后对于json属性的为空，导致的异常
        /// </summary>
        [JsonIgnore]
        [System.Text.Json. Serialization.JsonIgnore]
        [IgnoreMember]
        [CompareIgnore]
        public PayBizExtraVModel BizExtraInfo
        {
            // Never returns null. Because of the all-null check, an extra that holds none of the
            // six sub-objects is deserialized again on every read and never stays cached. The &&
            // terms bind tighter than ||, so the condition means "no cache, or every sub-object
            // null".
            get
            {
                // Read into a local before the checks, so the blank test and the parse use the
                // same text.
                string json = BusinessExtra;
                if (_bizExtraInfo == null
                    || _bizExtraInfo.CouponExtraInfo == null
                    && _bizExtraInfo.CardTradeExtraInfo == null
                    && _bizExtraInfo.CreditTradeExtraInfo == null
                    && _bizExtraInfo.GiftCardTradeExtrInfo == null
                    && _bizExtraInfo.ScorePayInfo == null
                    && _bizExtraInfo.ThridGroupCouponExtraInfo == null)
                {
                    // As with PaymentPatternExtraVm, a blank BusinessExtra gives a fresh, uncached
                    // object each time. Changes to it are not kept.
                    if (string.IsNullOrWhiteSpace(json))
                    {
                        return new PayBizExtraVModel();
                    }
                    _bizExtraInfo = SystemJsonConvert.Deserialize<PayBizExtraVModel>(json);
                }

                // Covers JSON that deserializes to null, so callers always get an instance.
                if (_bizExtraInfo == null)
                {
                    _bizExtraInfo = new PayBizExtraVModel();
                }
                return _bizExtraInfo;
            }
        }
        /// <summary>
        /// 券附加信息
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        [CompareIgnore]
        public CouponPayExtraVModel CouponExtraVm
        {
            get
            {
                // When the coupon section is absent, a new empty object is returned on each read
                // and is not attached to BizExtraInfo. Changes made to it are not saved; set it on
                // BizExtraInfo and call RefreshBizExtra instead.
                return BizExtraInfo?.CouponExtraInfo ?? new CouponPayExtraVModel();
            }
        }

        /// <summary>
        /// 支付明细的第三方券补贴信息
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        [CompareIgnore]
        public ThirdGroupCouponPayExtraVModel? ThirdCouponExtraVm
        {
            // Same rule as CouponExtraVm: a missing third-party coupon section yields a detached
            // empty object, so this never actually returns null despite the nullable type.
            get { return BizExtraInfo?.ThridGroupCouponExtraInfo ?? new ThirdGroupCouponPayExtraVModel(); }
        }
        /// <summary>
        /// 刷新挂靠对象
        /// </summary>
        /// <param name="model"></param>
        public void RefreshBizExtra(PayBizExtraVModel model)
        {
            // Serializes the whole model, so any section left null in it is stored as missing. The
            // cache is cleared so the next BizExtraInfo read reflects exactly this text.
            BusinessExtra = SystemJsonConvert.Serialize(model);
            _bizExtraInfo = null;
        }
        #endregion
    }
}
