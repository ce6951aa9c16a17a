using DALLALIN.RMS.DTO.DataModel;
using System;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 支付实体
    /// </summary>
    public interface IPaymentItem
    {
        /// <summary>
        /// 支付对象名称
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// 消费id
        /// </summary>
        long ConsumptionId { get; set; }

        /// <summary>
        /// 支付方式信息
        /// </summary>
        PaymentPatternInfo PatternInfo { get; set; }

        /// <summary>
        /// 面额
        /// </summary>
        decimal FaceAmount { get; set; }

        /// <summary>
        /// 实付
        /// </summary>
        decimal Amount { get; set; }
        /// <summary>
        /// 本身目前支付项金额的交易为具体价值被支付了多少金额的时候,该属性为被支付的数额 目前用于储值卡支付的时候会发生本金被付掉了多少。
        /// </summary>
        decimal ChangeAmount { get; }

        /// <summary>
        /// 备注
        /// </summary>
        string Remark { get; set; }

        /// <summary>
        /// 授权人
        /// </summary>
        int AuthorUserId { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        PaymentPatternType PatternType { get; }

        /// <summary>
        /// Identifies the payment record.
        /// </summary>
        long PaymentId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>      
        DateTime CreatedOn { get; set; }

        /// <summary>
        /// 用哪个前台进行支付
        /// </summary>     
        Int32 CreatedBy { get; set; }

        /// <summary>
        /// Unsigned, so it cannot hold a negative number.
        /// </summary>
        uint FixedTicketNumber { get; set; }
        /// <summary>
        /// Per the inline note, this holds the voucher Id or the points-pay order number.
        /// </summary>
        int TicketId { get; set; }//以付定赠券Id ---积分支付顺序 号码
        /// <summary>
        /// Declared as int, not bool.
        /// </summary>
        int IsFromOnline { get; set; }//是否出自于O2O平台
        int OnlinePayOrderId { get; set; }
        decimal SaleIncome { get; set; }

        /// <summary>
        /// Paired with the read-only ChangeAmount, which the note above ties to stored-value
        /// principal.
        /// </summary>
        decimal PrincipalAmount { get; set; }
        /// <summary>
        /// 验证
        /// </summary>
        void Validate();

        /// <summary>
        /// Builds a payment record from this item; RestoreFromPayment loads one back.
        /// </summary>
        ConsumptionPaymentInfo CreatePaymentInfo();

        /// <summary>
        /// 刷新验证
        /// </summary>
        void Refresh();

        /// <summary>
        /// This overload lets the caller choose the source: ROM, an empty instance or the cache.
        /// </summary>
        void RestoreFromPayment(ConsumptionPaymentInfo payment, LoadROMDataType dataLoadType);
        void RestoreFromPayment(ConsumptionPaymentInfo payment);

        /// <summary>
        /// 克隆
        /// </summary>
        IPaymentItem Clone();

        /// <summary>
        /// 是否是以付定赠卡券
        /// </summary>
        bool IsTicketPay { get; }
        /// <summary>
        /// Read-only voucher data, used along with IsTicketPay.
        /// </summary>
        TickPaymentModel TicketData { get; }
        int TicketPatternType { get; }

        int TicketUseTimes { get; set; }
    }
}
