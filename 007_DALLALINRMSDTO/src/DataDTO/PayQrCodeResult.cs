using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 微信订单Model
    /// </summary>
    public class WXPayOrderInfo
    {
        /// <summary>
        /// 桌台Id
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 交易订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime PayDateTime { get; set; }

        /// <summary>
        /// 支付的金额
        /// </summary>
        public decimal PayMoney { get; set; }
    }

    /// <summary>
    /// This type only carries two strings; nothing shown here reads or builds them.
    /// </summary>
    [Serializable]
    public class WXReturnAmountResult
    {
        public string Sql { get; set; }
        public string Salt { get; set; }
    }

    /// <summary>
    /// 订单的入口, 有可能需要排队或者订座。
    /// </summary>
    [Serializable]
    public class OrderEntranceResult
    {
        /// <summary>
        /// 排队的Url
        /// </summary>
        public string EntranceUrl { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
    }

    /// <summary>
    /// 扫码购物的返回结果
    /// </summary>
    [Serializable]
    public class PayQrCodeResult
    {
        /// <summary>
        /// 商家端生成的支付二维码的地址
        /// </summary>
        public string QrCodeUrl { get; set; }

        /// <summary>
        /// 桌台联网码
        /// </summary>
        public string TableQrCode { get; set; }

        /// <summary>
        /// 预付充值规则
        /// </summary>
        public List<StoreValueModel> StoredValueRules { get; set; }

        /// <summary>
        /// 预付卡充值规则
        /// </summary>
        public string StoredValueRulesDes
        {
            // This property is computed on every read and has no setter, so it is rebuilt from
            // StoredValueRules each time.
            get
            {
                // A null or empty rule list gives an empty string, so no disclaimer line is shown
                // when there are no rules.
                if(StoredValueRules==null || StoredValueRules.Count==0)
                    return string.Empty;
                // Each rule becomes one line with both amounts fixed to two decimals, for example
                // SelfMoney 100 and GiveMoney 20 give " 充100.00,送20.00", with a leading space.
                var lists = StoredValueRules.Select(o => $" 充{CommonUtil.ToFixedStr(o.SelfMoney, 2)},送{CommonUtil.ToFixedStr(o.GiveMoney, 2)}").ToList();

                // The disclaimer is appended after the rules, so it is always the last line
                // whenever at least one rule exists.
                lists.Add("**实际以支付结果为准**");

                // The lines are joined with CRLF, and no separator is left after the last line.
                return string.Join("\r\n", lists);
            }
        }
    }

    /// <summary>
    /// 预付款卡充值规则--云端
    /// 这个是门店设置
    /// </summary>
    public class StoreValueModel
    {
        /// <summary>
        /// 本金
        /// </summary>
        public decimal SelfMoney { get; set; }

        /// <summary>
        /// 赠送
        /// </summary>
        public decimal GiveMoney { get; set; }

        /// <summary>
        /// 加密值
        /// </summary>
        public string Sign { get; set; }
    }

    /// <summary>
    /// 扫描描二维码结果
    /// </summary>
    [Serializable]
    public class WXQRCodeScanResult
    {
        /// <summary>
        /// 订单的Id
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        /// CardId sits beside the order and fan ids in the scan result.
        /// </summary>
        public int CardId { get; set; }

        /// <summary>
        /// 数据版本号
        /// </summary>
        public long DataVersion { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 当前的FansId
        /// </summary>
        public uint FansId { get; set; }
        /// <summary>
        /// 在线单的Id
        /// </summary>
        public uint OlOrderId { get; set; }

        /// <summary>
        /// 扫码购物类型支付从没有开桌就开始。顾需要传一个外部标记号到pos端去。
        /// </summary>
        public long PId { get; set; }
    }

    /// <summary>
    /// 返回议价结果
    /// </summary>
    [Serializable]
    public class BargainedDishPriceResult
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long DiningOrderId { get; set; } = 0;

        /// <summary>
        /// 订单菜的Id
        /// </summary>
        public long OrderDishId { get; set; } = 0;

        /// <summary>
        /// 议价之前的价格
        /// </summary>
        public decimal PriceBefore { get; set; }

        /// <summary>
        /// 议价的金额
        /// </summary>
        public decimal BargainedAmount { get; set; }

        /// <summary>
        /// 议价之后的价格
        /// </summary>
        public decimal PriceAfter { get; set; }

        /// <summary>
        /// 数据版本号
        /// </summary>
        public long DataVersion { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 外部跟踪号
        /// </summary>
        public long PId { get; set; }
    }

    /// <summary>
    /// 付款信息
    /// onlinePay转成OnlinePayVModel存储到PayInfo字段中
    /// </summary>
    [Serializable]
    public class OnlinePayVModel
    {
        /// <summary>
        /// PId is the outside tracking number that ties this payment back to the POS side.
        /// </summary>
        public long PId { get; set; }

        /// <summary>
        /// DiningOrderId is the in-store order this payment belongs to.
        /// </summary>
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 在线订单的账单Id
        /// </summary>
        public uint OrderTradePaymentId { get; set; } = 0;

        /// <summary>
        /// 实际付款金额
        /// </summary>
        public decimal ActualPayMoney { get; set; }

        /// <summary>
        /// 收银了的金额, 营业入账数 = 收银 - 优惠券
        /// </summary>
        public decimal PaymentMoney { get; set; } = 0;
        /// <summary>
        /// 营业实收入
        /// </summary>
        public decimal SaleIncome { get; set; } = 0;

        /// <summary>
        /// 支付方式
        /// </summary>
        public uint PaymentPatternId { get; set; }

        /// <summary>
        /// 会员ID， FansId
        /// </summary>
        public uint MemberId { get; set; }

        /// <summary>
        /// 会员卡Id
        /// </summary>
        public uint CardId { get; set; } = 0;

        /// <summary>
        /// 优惠劵ID
        /// </summary>
        [Obsolete("暂时是一单只能用一个优惠券，故折前为0； 将不再使用")]
        public uint TicketId { get; set; } = 0;

        /// <summary>
        /// 数据类型  预付款类型、店铺优惠券ID、会员折扣id、会员卡ID
        /// <see cref="DataTypeOptions"/>
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 优惠劵方式
        /// <see cref="CouponPatternOptions"/>
        /// </summary>
        [Obsolete("暂时是一单只能用一个优惠券，故折前为0； 将不再使用")]
        public int TicketPattern { get; set; }

        /// <summary>
        /// 收款时间 
        /// </summary>
        public string TradeTime { get; set; }

        /// <summary>
        /// 折扣组扣类型
        /// </summary>
        public OrderDiscountComboType DiscountComboType { get; set; } = 0;

        /// <summary>
        /// 额外描述
        /// </summary>
        public string StoredRecordDesc { get; set; }

        /// <summary>
        /// 分摊的抹零金额
        /// </summary>
        public decimal ShareCutMoney { get; set; }

        /// <summary>
        /// 线上支付重新获取菜价标记： 0 为默认值， 1 代表 视为线下支付，标记为2
        /// </summary>
        public int IsOnlinePayRefetchPrice { get; set; }
    }

    /// <summary>
    /// 轮询的已经处理的消息
    /// </summary>
    [Serializable]
    public class PollingHandledMessage
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 数据版本
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 数据版本号
        /// </summary>
        public long DataVersion { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 跟踪号， 预付卡支付使用
        /// </summary>
        public long PId { get; set; }

        /// <summary>
        /// 消费数据，用于判断端上数据是否正确
        /// </summary>
        public string ConsumptionData { get; set; }
    }

    /// <summary>
    /// 消费奖赏
    /// </summary>
    [Serializable]
    public class ConsumptionRewardModel
    {
        /// <summary>
        /// These three values pair a fan with one consumption record and its amount.
        /// </summary>
        public uint FansId { get; set; }

        public long ConsumptionId { get; set; }

        public decimal Money { get; set; }
    }

    /// <summary>
    /// 向POS机发送消费消息
    /// </summary>
    [Serializable]
    public class SendPosConsumptionMsgModel
    {
        /// <summary>
        /// 会员Id
        /// </summary>
        public uint FansId { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionMoney { get; set; }

        /// <summary>
        /// 会员卡消费金额
        /// </summary>
        public decimal CardConsumptionMoney { get; set; }

        /// <summary>
        /// 用户余额
        /// </summary>
        public decimal CardUsableMoney { get; set; }

        /// <summary>
        /// 本次消费获取赠送的积分
        /// </summary>
        public int ConsumptionGetScore { get; set; }

        /// <summary>
        /// 用户积分
        /// </summary>
        public int CardUsableScore { get; set; }
    }

    /// <summary>
    /// This type bundles the orders, dishes, consumption and payments of one consumption as they
    /// are sent to the POS. Unlike its neighbours it is not marked Serializable.
    /// </summary>
    public class PosConsumptionData
    {
        /// <summary>
        /// 订单数据
        /// </summary>
        public List<DiningOrderInfo> Orders { get; set; }


        /// <summary>
        /// 消费菜数据
        /// </summary>
        public List<OrderDishInfo> Dishes { get; set; }

        /// <summary>
        /// 消费数据消费流水
        /// </summary>
        public ConsumptionInfo Consumption { get; set; }

        /// <summary>
        /// 会员消费支付记录
        /// </summary>
        public List<ConsumptionPaymentInfo> Payments { get; set; }
        /// <summary>
        /// 微信消费时同步额外的数据 整单附加做法    14_1 桌牌管家没有发这个字段
        /// </summary>
        public List<OrderDishRequestMappingInfo> DishRequests { get; set; }
    }

    /// <summary>
    /// 预付款付款消费
    /// </summary>
    [Serializable]
    public class OfflineStoredPayPModel
    {
        /// <summary>
        /// 第三方支付交易单号
        /// </summary>
        public string ThirdTradeNo { get; set; }

        /// <summary>
        /// 支付渠道ID
        /// <para>线下微信：750001，线上微信支付出现异常后的降级方式，需要额外扣除5%手续费</para>
        /// <para>支付宝：750002，如果是门店使用商户号支持境外消费，需要额外扣除15%手续费</para>
        /// </summary>
        public int PayPatternId { get; set; }

        /// <summary>
        /// 实际支付金额
        /// </summary>
        public decimal SelfMoney { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal GiveMoney { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string Sign { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        public int CardId { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        public int DiningTableId { get; set; }

        /// <summary>
        /// FansId
        /// </summary>
        public int FansId { get; set; }
    }
}
