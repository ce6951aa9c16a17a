using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using Newtonsoft.Json;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费支付的退款记录数据
    /// </summary>
    [Mapster.GenerateMapper]
    public class ConsumptionPayRefundData
    {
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
        /// 支付id
        /// </summary>
        public long PaymentId { get; set; }
        /// <summary>
        /// 消费记录id
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 消费单号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 交班id
        /// </summary>
        public long HandoverId { get; set; }
        /// <summary>
        /// 支付方式类别
        /// </summary>
        public int PaymentPatternType { get; set; }
        /// <summary>
        /// 账户系统类型
        /// </summary>
        public long PaymentAccountType { get; set; }
        /// <summary>
        /// 支付方式Id
        /// </summary>
        public long PaymentPatternId { get; set; }
        /// <summary>
        /// 支付类型名称
        /// </summary>
        public string PaymentName { get; set; }
        /// <summary>
        /// 支付类型子类型名称
        /// </summary>
        public string PaymentSubName { get; set; }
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
        /// 券码
        /// </summary>
        public string CouponNo { get; set; }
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
        /// 参考 RetailCouponType  枚举类型
        /// </summary>
        public int CouponType { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal RefundAmount { get; set; }
        /// <summary>
        /// 本金退款金额
        /// </summary>
        public decimal RefundPrincipalAmount { get; set; }
        /// <summary>
        /// 退赠送金额
        /// </summary>
        public decimal RefundGiftAmount { get; set; }
        /// <summary>
        /// 退款交易号 系统流水号
        /// </summary>
        public string RefundTradeNo { get; set; }
        /// <summary>
        /// 第三方交易号
        /// </summary>
        public string ThirdTradeNo { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public DateTime TradeTime { get; set; }
        /// <summary>
        /// 失败信息
        /// </summary>
        public string FailMsg { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long CreatedBy { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string CreatedName { get; set; }
        /// <summary>
        /// 授权人ID
        /// </summary>
        public int AuthId { get; set; }
        /// <summary>
        /// 授权人姓名
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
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
        /// 记录状态
        /// </summary>
        public RefundStatus RefundStatus { get; set; }
    }
}
