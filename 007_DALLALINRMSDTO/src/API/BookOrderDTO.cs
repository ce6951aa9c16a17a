using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 查询预订单列表
    /// </summary>
    public class FindBookOrderListQueryModel
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 营业时间段Id
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 预订单状态
        /// </summary>
        public int OrderStatus { get; set; }

    }

    /// <summary>
    /// 查询预订单
    /// </summary>
    public class FindBookOrderQueryModel
    {
        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

    }

    /// <summary>
    /// 取消预订单
    /// </summary>
    public class CancelBookOrderQueryModel
    {
        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 原因备注Id
        /// </summary>
        public int ReasonId { get; set; }

    }

    /// <summary>
    /// 修改预订单销售员
    /// </summary>
    public class EditBookOrderSalesmanQueryModel
    {
        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 销售员Id
        /// </summary>
        public int StaffId { get; set; }

    }

    /// <summary>
    /// 预订单退定金
    /// </summary>
    public class RefundBookAmountQueryModel
    {
        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 退定金
        /// </summary>
        public decimal ReturnMoney { get; set; }

        /// <summary>
        /// 付款方式Id
        /// </summary>
        public int PaymentPatternId { get; set; }

    }

    /// <summary>
    /// 更新预订单信息
    /// </summary>
    public class BookOrderQueryModel
    {
        /// <summary>
        /// 预定桌台Id集合
        /// </summary>
        public List<int> TableIds { get; set; }

        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "用户Id不能小于0")]
        public int UserId { get; set; }

        /// <summary>
        /// 用户类型(会员、散客、锁定)
        /// </summary>
        [Range(0, 2, ErrorMessage = "用户类型只能在0-2之间")]
        public int UserType { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 预计到达时间
        /// </summary>
        public DateTime ExpectedArrivalTime { get; set; }

        /// <summary>
        /// 预留时间（分钟）
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "预留时间不能小于0")]
        public int ExpectedReserveMinute { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "用餐人数不能小于1")]
        public int PeopleNum { get; set; }

        /// <summary>
        /// 定金
        /// </summary>
        [Range(0.01, 9999999999.99, ErrorMessage = "定金范围不正确")]
        public decimal Deposit { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "付款方式Id错误")]
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 销售员
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "服务员Id错误")]
        public int WaiterId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "订单状态错误")]
        public int OrderStatus { get; set; }

        /// <summary>
        /// 菜品
        /// </summary>
        public List<OrderDishViewModel> OrderDishList { get; set; }
    }

    /// <summary>
    /// Request to start a box payment for one consumption. Amount is a decimal, so cents are kept
    /// exactly and not rounded as a floating-point value would be.
    /// </summary>
    public class CreateBoxPayQueryModel
    {
        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 支付类型（微信、支付宝）
        /// </summary>
        public int PaymentType { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Result report for a box payment started through CreateBoxPayQueryModel.
    /// </summary>
    public class UpdateBoxPayQueryModel
    {
        /// <summary>
        /// 在线支付ID
        /// </summary>
        public long OnlineBankPayId { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsOk { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string TradeNo { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrMessage { get; set; }

        /// <summary>
        /// 支付方式ID
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 实际使用的支付类型
        /// </summary>
        public int UsedPaymentType { get; set; }
    }

    /// <summary>
    /// Request to cancel a box payment. PaymentId and ConsumptionId are both long, so they can hold
    /// ids beyond the int range.
    /// </summary>
    public class CancelBoxPayQueryModel
    {
        /// <summary>
        /// 支付ID
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }
    }

    /// <summary>
    /// Records the outcome of a box-payment cancel. OutTradeNo is kept as text and is never parsed
    /// here.
    /// </summary>
    public class UpdateCancelBoxPayQueryModel
    {
        /// <summary>
        /// 支付ID
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 本地订单号
        /// </summary>
        public string OutTradeNo { get; set; }
    }

    /// <summary>
    /// Takes the id of an already opened order. It is long to match the order ids used throughout
    /// these models.
    /// </summary>
    public class GetPrepayBillQrQueryModel
    {
        /// <summary>
        /// A value of zero is passed on unchanged. No range check is applied to this id.
        /// </summary>
        public long OrderId { get; set; }
    }

    /// <summary>
    /// Only the Url text is carried. Nothing here parses or checks it.
    /// </summary>
    public class QueryShopDiningTableQrcodeQueryModel
    {
        /// <summary>
        /// 路径
        /// </summary>
        public string Url { get; set; }
    }

    /// <summary>
    /// Paged query of consumption messages. Per the type comment, 65535 selects all message types.
    /// The field is long, so values above the int range also bind.
    /// </summary>
    public class FindConsumptionMessagesQueryModel
    {
        /// <summary>
        /// 消息类型 1:系统公告2：订单消息3：活动促销 65535：全部
        /// </summary>
        public long ConsumptionMessageType { get; set; }

        /// <summary>
        /// 页码大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }
    }

    /// <summary>
    /// MessageId marks the highest message read so far. It is an int, unlike the long ids used
    /// elsewhere.
    /// </summary>
    public class SetMessageQueryModel
    {
        /// <summary>
        /// 已读最大ID
        /// </summary>
        public int MessageId { get; set; }
    }

    /// <summary>
    /// 验证密码
    /// </summary>
    public class VerifyMemberCardPasswordQueryModel
    {
        /// <summary>
        /// 会员卡ID
        /// </summary>
        public int MemberCardId { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
    }


    /// <summary>
    /// Error text reported from the client script, with an integer log type. Neither field is
    /// checked here.
    /// </summary>
    public class SaveJsLogQueryModel
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public int LogType { get; set; }
    }
}
