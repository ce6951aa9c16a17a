using DALLALIN.RMS.Common;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 账单数据源
    /// </summary>
    [Serializable]
    public class CashDataSource : BaseDataSource
    {
        /// <summary>
        /// Public fields, not properties, so a property-based binder will not see them. The class
        /// is [Serializable], so binary serialization still includes them.
        /// </summary>
        public int currentTableId;

        public bool isCurrentTable;

        /// <summary>
        /// 流水号
        /// </summary>
        public string TranFlowNo { get; set; }
        /// <summary>
        /// 流水号 条码
        /// </summary>
        public string TranFlowNoBarcode { get; set; }
        /// <summary>
        /// 账单类型
        /// </summary>
        public string SnackBillType { get; set; }
        /// <summary>
        /// 员工号
        /// </summary>
        public string WaiterNo { get; set; }
        /// <summary>
        /// 员工姓名
        /// </summary>
        public string WaiterName { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public string CashierNo { get; set; }
        /// <summary>
        /// 收银员姓名
        /// </summary>
        public string CashierName { get; set; }
        /// <summary>
        /// 点餐员代码
        /// </summary>
        public string OrderDisher { get; set; }
        /// <summary>
        /// 点餐员名称
        /// </summary>
        public string OrderDisherName { get; set; }
        /// <summary>
        /// 账单开始时间
        /// </summary>
        public DateTime OpenTableTime { get; set; }
        /// <summary>
        /// 账单结束时间
        /// </summary>
        public DateTime SettleTime { get; set; }
        /// <summary>
        /// 台位
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 桌卡编号
        /// </summary>
        public string TableCardNo { get; set; }
        /// <summary>
        /// 就餐时的备注
        /// </summary>
        public string DiningRemark { get; set; }
        /// <summary>
        /// 开台单号
        /// </summary>
        public string OpenTableNo { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public decimal PersonNum { get; set; }

        /// <summary>
        /// 人均消费，当前订单的实际消费除以就餐人数
        /// </summary>
        public decimal PersonConsumption
        {
            get
            {
                // Zero diners would make the division throw, so the per-person figure is shown as
                // 0 instead. Example: 300 across 4 people gives 75. The result is not rounded, so
                // 100 across 3 gives 33.333…
                if (PersonNum == 0)
                {
                    return 0;
                }
                return ConsumptionAmount / PersonNum;
            }
        }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string MerchantName { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandNo { get; set; }
        /// <summary>
        /// 消费单号
        /// </summary>
        public string SerialNo { get; set; }
        /// <summary>
        /// 账单份数
        /// </summary>
        public decimal BillCount { get; set; }
        /// <summary>
        /// 还款状态
        /// </summary>
        public string RepaymentStatus { get; set; }
        /// <summary>
        /// 基础服务费
        /// </summary>
        public decimal ServiceCost { get; set; }
        /// <summary>
        /// 是否免服务费
        /// </summary>
        public bool IsFreeServiceCost { get; set; }
        /// <summary>
        /// 最低消费
        /// </summary>
        public decimal FillMinimumChargeCost { get; set; }
        /// <summary>
        /// 是否免最低消费
        /// </summary>
        public bool IsFreeFillMinimumChargeCost { get; set; }
        /// <summary>
        /// 加工费
        /// </summary>
        public decimal OtherCost { get; set; }
        /// <summary>
        /// 优惠金额(菜品优惠，抹零，手工折扣优惠)
        /// </summary>
        public decimal TotalDiscountAmount { get; set; }
        /// <summary>
        /// 账单优惠
        /// </summary>
        public decimal BillDiscount { get; set; }
        /// <summary>
        /// 手工折扣金额
        /// </summary>
        public decimal ManualCutMoney { get; set; }
        /// <summary>
        /// 消费金额(菜品合计金额)
        /// </summary>
        public decimal ConsumptionAmount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 其他优惠金额
        /// </summary>
        public decimal OtherPreferentialAmount { get; set; }


        /// <summary>
        /// 服务费优惠
        /// </summary>
        public decimal FreeServiceAmount { get; set; }

        /// <summary>
        /// 最低消费优惠
        /// </summary>
        public decimal FreeMinAmount { get; set; }
        /// <summary>
        /// 优惠后标准价金额
        /// </summary>
        public decimal SmallAmount { get; set; }
        /// <summary>
        /// 实际应付
        /// </summary>
        public decimal ShowPayAmount { get; set; }
        /// <summary>
        /// 特价菜金额
        /// </summary>
        public decimal SpecialDishSumConsumption { get; set; }
        /// <summary>
        /// 已收
        /// </summary>
        public decimal ReceivedAmount { get; set; }
        /// <summary>
        /// 应收
        /// </summary>
        public decimal TotalObligationAmount { get; set; }
        /// <summary>
        /// 预约金
        /// </summary>
        public decimal BookMoney { get; set; }
        /// <summary>
        ///  预约金退金额
        /// </summary>
        public decimal BookMoneyRefund { get; set; }
        /// <summary>
        /// 销售收入总额
        /// </summary>
        public decimal SaleIncomeSum { get; set; }
        /// <summary>
        /// 消费自有金额
        /// </summary>
        public decimal ConsumeSelfMoney { get; set; }
        /// <summary>
        /// 消费赠送金额
        /// </summary>
        public decimal ConsumeGiveMoney { get; set; }
        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal PaymentChangeMoney { get; set; }
        /// <summary>
        /// This is a text label kept separately from PaymentChangeMoney, so the amount and the
        /// wording printed before it can be set on their own.
        /// </summary>
        public string PaymentChangePrefix { get; set; }
        /// <summary>
        /// 会员id
        /// </summary>
        public int member_card_id { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string VipName { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string VipCardNo { get; set; }
        /// <summary>
        /// 会员卡类型
        /// </summary>
        public string VipCardType { get; set; }
        /// <summary>
        /// 允许折扣的消费
        /// </summary>
        public decimal AllowDiscountAmount { get; set; }
        /// <summary>
        /// 不让折扣的消费
        /// </summary>
        public decimal NoDiscountAmount { get; set; }

        /// <summary>
        /// 会员手机
        /// </summary>
        public string VipPhone { get; set; }
        /// <summary>
        /// 本次赠送积分
        /// </summary>
        public decimal CardScroe { get; set; }

        /// <summary>
        /// 会员折扣描述
        /// </summary>
        public string CardPreferentialRemark { get; set; }

        /// <summary>
        /// 代金券
        /// </summary>
        public decimal CardTicketCanUsedCount { get; set; }

        /// <summary>
        /// 累计积分
        /// </summary>
        public decimal CardTotolScroe { get; set; }
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal CardLeftAmount { get; set; }

        public decimal InvoiceMoney { get; set; }

        public string AlreadyInvoicing
        {
            get
            {
                // Any positive invoice amount shows the "invoiced" label. Zero or a negative
                // amount prints an empty string.
                if (InvoiceMoney > 0)
                {
                    return "已开";
                }
                return "";
            }
        }

        /// <summary>
        /// 图片
        /// </summary>
        public Bitmap Picture { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintCount { get; set; }
        /// <summary>
        /// 扩展标题
        /// </summary>
        public string ExtendTitle { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime PrintTime { get; set; }

        /// <summary>
        /// 微信扫码支付的二维码
        /// </summary>
        public string WxPayQRCode { get; set; }

        /// <summary>
        /// 微信扫桌码点餐的二维码
        /// </summary>
        public string WxTableQrCode { get; set; }

        /// <summary>
        /// 折抵卷兑换金额
        /// </summary>
        public decimal TicketExchangeNum { get; set; }

        public string DiscountSchemeName { get; set; }

        public string DiscountDesc { get; set; }

        public string ConDiscountDesc { get; set; }

        public decimal DishCookingTotPrice { get; set; }

        /// <summary>
        /// 外卖订单号
        /// </summary>
        public string TakeoutNo { get; set; }

        /// <summary>
        /// 发票二维码
        /// </summary>
        public string FPQRCode { get; set; }

        /// <summary>
        /// 快餐押金二维码
        /// </summary>
        public string SnackDepositQrCode { get; set; }

        /// <summary>
        /// 会员卡面卡号
        /// </summary>
        public string CardFaceNumber { get; set; }

        /// <summary>
        /// 会员到期日期
        /// </summary>
        public string ExpireDate { get; set; }

        /// <summary>
        /// 消费积分
        /// </summary>
        public decimal Scroe { get; set; }

        /// <summary>
        /// 消费自有金额
        /// </summary>
        public decimal SelfMoney { get; set; }

        /// <summary>
        /// 消费赠送金额
        /// </summary>
        public decimal GiveMoney { get; set; }
        /// <summary>
        /// 当前订单会员折扣优惠
        /// </summary>
        public decimal MemberEstimatePreferentialAmount { get; set; }

        /// <summary>
        /// 快餐取餐号
        /// </summary>
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 储值记录描述（充值、赠送占比）
        /// </summary>
        public string StoredRecordDesc { get; set; }

        /// <summary>
        /// 储值值充值余额
        /// </summary>
        public string StoredValues { get; set; }

        /// <summary>
        /// 订单来源类型在线点餐/聚合点餐
        /// </summary>
        public string BillSourceType { get; set; }

        /// <summary>
        /// 时价消费时段名称
        /// </summary>
        public string TimeSpanName { get; set; }
        /// <summary>
        /// 时价消费时段优惠方案
        /// </summary>
        public string TimeChargeOfferNameForHead { get; set; }
        /// <summary>
        /// 时价消费总金额
        /// </summary>
        public decimal TimeChargeTotalAmount { get; set; }
        /// <summary>
        /// 时价消费优惠金额
        /// </summary>
        public decimal TimeChargeDiscountAmount { get; set; }
        /// <summary>
        /// 时价消费优惠后金额
        /// </summary>
        public decimal TimeChargePayAmount { get; set; }

        /// <summary>
        /// 时价消费服务费
        /// </summary>
        public decimal TimeChargetTotalServiceFee { get; set; }

        /// <summary>
        /// 时价消费优惠后服务费(未用)
        /// </summary>
        public decimal TimeChargeAfterDiscountServiceFee { get; set; }

        /// <summary>
        /// 时价消费优惠后服务费(未用)
        /// </summary>
        public decimal TimeChargeDiscountServiceFee { get; set; }

        /// <summary>
        /// 时价消费服务费
        /// </summary>
        public decimal Taxes { get; set; }

        /// <summary>
        /// 包厢区域
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// Sum of the reference prices of a package's sub-dishes. It is kept separately from
        /// ConsumptionAmount.
        /// </summary>
        public decimal PackageSubDishReferencePriceSumAmount { get; set; }

        /// <summary>
        /// 会员地址
        /// </summary>
        public string MemberAddress { get; set; }

        /// <summary>
        /// 时价折扣
        /// </summary>
        public int TimeChargeDiscount { get; set; } = 100;
        /// <summary>
        /// 时价消费（按时长）分时段消费数据
        /// </summary>
        public List<TimeChargeAmountItem> TimeChargeItems { get; set; } = new List<TimeChargeAmountItem>();

        public CashDataSource() { }
    }

    /// <summary>
    /// One time band of a time-based charge. It holds the band's minutes, unit price, discount on
    /// the same 0–100 scale, and the amounts before and after the discount. It is marked
    /// [Serializable] because CashDataSource holds a list of these items and is itself serialized.
    /// </summary>
    [Serializable]
    public class TimeChargeAmountItem
    {
        /// <summary>
        /// 时段
        /// </summary>
        public string TimeSpan { get; set; }
        /// <summary>
        /// 金额单价
        /// </summary>
        public decimal UnitOfAmount { get; set; }
        /// <summary>
        /// 分钟数
        /// </summary>
        public decimal TimeMinutes { get; set; }

        /// <summary>
        /// 时段折扣
        /// </summary>
        public int TimeChargeItemDiscount { get; set; }
        /// <summary>
        /// 时段优惠后金额
        /// </summary>
        public decimal AfterDiscountAmount { get; set; }
        /// <summary>
        /// 时段优惠前金额
        /// </summary>
        public decimal BeforeDiscountAmount { get; set; }

        /// <summary>
        /// 时段优惠方案
        /// </summary>
        public string TimeChargeOfferName { get; set; }
    }
}
