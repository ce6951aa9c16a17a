using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 第三方外卖订单模型
    /// </summary>
    public class ThirdTakeoutOrderViewModel
    {
        /// <summary>
        /// 外卖订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 配送地址
        /// </summary>
        public string RecipientAddress { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int OrderStatus { get; set; }

        /// <summary>
        /// 外卖订单总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 订单内部顺序号
        /// </summary>
        public int DaySeq { get; set; }
        /// <summary>
        /// 外卖订单类型
        /// </summary>
        public int TakeoutType { get; set; }
        /// <summary>
        /// 第三方订单ID
        /// </summary>
        public string ThirdOrderId { get; set; }
        /// <summary>
        /// 一对一订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 订单来源0微商城点餐1饿了么2美团3赞小外4其他
        /// </summary>
        public int PlaftForm { get; set; }
    }

    /// <summary>
    /// 门店支付失败返回模型
    /// </summary>
    public class StorePayFailedViewModel
    {
        /// <summary>
        /// 会员充值支付ID
        /// </summary>
        public long MemRechargeOnlinePayId { get; set; }

        /// <summary>
        /// 支付码
        /// </summary>
        public int PayType { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public string StoreDesc { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        public string StatusDesc { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 订单日期
        /// </summary>
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// 美团API请求返回结果
    /// </summary>
    public class WeMallApiResult
    {
        /// <summary>
        /// 状态，0成功 -1网络问题 -2返回值格式错误 -3返回逻辑错误
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 结果描述或者订单信息
        /// </summary>
        public object result { get; set; }
    }

    /// <summary>
    /// API取订单信息传入参数
    /// </summary>
    public class ApiOrderModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string order_id { get; set; }

        /// <summary>
        /// 当日订单序号
        /// </summary>
        public int daysn { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal original_amount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal deduction_money { get; set; }

        /// <summary>
        /// 实付金额
        /// </summary>
        public decimal payable { get; set; }

        /// <summary>
        /// 配送类型
        /// </summary>
        public int logistic_type { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string contact_name { get; set; }

        /// <summary>
        /// 收件地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string contact_mobile { get; set; }

        /// <summary>
        /// 配送时间
        /// </summary>
        public string expect_deliver_time { get; set; }

        //orders下多出去的属性
        /// <summary>
        /// 支付方式
        /// </summary>
        public int pay_way { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public string pay_time { get; set; }

        /// <summary>
        /// 合计
        /// </summary>
        public decimal total_amount { get; set; }

        /// <summary>
        /// 配送费
        /// </summary>
        public decimal logistics_fee { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal commissions { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int order_status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<ApiOrderDetailModel> products { get; set; }
    }

    /// <summary>
    /// API订单详情传入参数
    /// </summary>
    public class ApiOrderDetailModel
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public int goods_id { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string goods_name { get; set; }

        /// <summary>
        /// 规格单位
        /// </summary>
        public string unit_name { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal original_price { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal deduction_money { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public int goods_num { get; set; }

        /// <summary>
        /// 第三方商品编码，外卖商家ERP商品SKU
        /// </summary>
        public string third_goods_sku { get; set; }
    }

    /// <summary>
    /// API取订单信息返回结果
    /// </summary>
    public class ApiOrderResponseSimpleModel
    {
        /// <summary>
        /// 时间，用于下次调用时传参
        /// </summary>
        public string last_request_time { get; set; }

        /// <summary>
        /// 订单信息
        /// </summary>
        public List<ApiOrderSimpleModel> orders { get; set; } = new List<ApiOrderSimpleModel>();
    }

    /// <summary>
    /// 订单模型
    /// </summary>
    public class ApiOrderSimpleModel
    {
        /// <summary>
        /// Numeric here, while ApiOrderModel.order_id is a string, so values passed between the two
        /// need conversion.
        /// </summary>
        public long order_id { get; set; }
        public int order_type { get; set; }
    }

}
