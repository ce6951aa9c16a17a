using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeout;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 第三方外卖订单信息（外卖订单的 OrderInfoJson）
    /// </summary>
    public class ThirdTakeoutOrderInfoModel
    {
        /// <summary>
        /// 订单主信息
        /// </summary>
        public TakeoutOrderModel Order { get; set; }

        /// <summary>
        /// 商品
        /// </summary>
        public List<OrderItemModel> OrderItems { get; set; } = new List<OrderItemModel>();

        /// <summary>
        /// 费用（包装费、餐盒费）
        /// </summary>
        public List<OrderFeeModel> OrderFees { get; set; } = new List<OrderFeeModel>();

        /// <summary>
        /// 平台优惠
        /// </summary>
        public List<OrderPromoModel> OrderPromos { get; set; } = new List<OrderPromoModel>();

        /// <summary>
        /// 支付信息
        /// </summary>
        public PaymentModel Payment { get; set; }

        /// <summary>
        /// 取消/退单信息
        /// </summary>
        public CancelInfoModel CancelInfo { get; set; }

        /// <summary>
        /// 订单主信息
        /// </summary>
        public class TakeoutOrderModel
        {
            /// <summary>
            /// 平台订单号
            /// </summary>
            public string ThirdOrderId { get; set; }

            /// <summary>
            /// 平台日流水号（取餐号）
            /// </summary>
            public string ThirdDaySeq { get; set; }

            /// <summary>
            /// 订单备注
            /// </summary>
            public string OrderRemark { get; set; }

            /// <summary>
            /// 期望送达时间
            /// </summary>
            public DateTime? ExpectTime { get; set; }

            /// <summary>
            /// 下单时间
            /// </summary>
            public DateTime OrderTime { get; set; }

            /// <summary>
            /// 配送方式（2 到店自取）
            /// </summary>
            public int DeliveryType { get; set; }

            /// <summary>
            /// 是否预约单
            /// </summary>
            public bool IsBook { get; set; }

            /// <summary>
            /// 订单原价
            /// </summary>
            public decimal TotalOriginAmount { get; set; }

            /// <summary>
            /// 顾客实付
            /// </summary>
            public decimal TotalActualAmount { get; set; }

            /// <summary>
            /// 商家实收
            /// </summary>
            public decimal MerchantIncomeAmount { get; set; }

            /// <summary>
            /// 配送费
            /// </summary>
            public decimal DeliveryFeeAmount { get; set; }

            /// <summary>
            /// 配送地址
            /// </summary>
            public string DeliveryAddress { get; set; }

            /// <summary>
            /// 收货人
            /// </summary>
            public string ReceiverName { get; set; }

            /// <summary>
            /// 收货人电话
            /// </summary>
            public string ReceiverPhone { get; set; }
        }

        /// <summary>
        /// 商品（套餐子商品、加料同结构）
        /// </summary>
        public class OrderItemModel
        {
            /// <summary>
            /// 平台商品Id
            /// </summary>
            public string DishId { get; set; }

            /// <summary>
            /// 平台规格Id
            /// </summary>
            public string SpecId { get; set; }

            /// <summary>
            /// 门店商品Id（平台返回的商家编码）
            /// </summary>
            public string ThirdDishId { get; set; }

            /// <summary>
            /// 门店规格Id（平台返回的商家编码）
            /// </summary>
            public string ThirdSpecId { get; set; }

            public string DishName { get; set; }

            public string SpecName { get; set; }

            public decimal Price { get; set; }

            public decimal Quantity { get; set; }

            /// <summary>
            /// 套餐子商品
            /// </summary>
            public List<OrderItemModel> SubItems { get; set; }

            /// <summary>
            /// 属性（做法）
            /// </summary>
            public List<ItemPropertyModel> ItemProperties { get; set; }

            /// <summary>
            /// 加料
            /// </summary>
            public List<OrderItemModel> ToppingItems { get; set; }
        }

        /// <summary>
        /// 商品属性
        /// </summary>
        public class ItemPropertyModel
        {
            public string PropertyValue { get; set; }

            public decimal Price { get; set; }
        }

        /// <summary>
        /// 订单费用
        /// </summary>
        public class OrderFeeModel
        {
            public ThirdTakeoutOrderFeeType FeeType { get; set; }

            public decimal FeeAmount { get; set; }
        }

        /// <summary>
        /// 平台优惠
        /// </summary>
        public class OrderPromoModel
        {
            public decimal PromoAmount { get; set; }
        }

        /// <summary>
        /// 支付信息
        /// </summary>
        public class PaymentModel
        {
            public decimal PaidAmount { get; set; }

            public DateTime SuccessTime { get; set; }
        }

        /// <summary>
        /// 取消/退单信息
        /// </summary>
        public class CancelInfoModel
        {
            public string Reason { get; set; }

            public string Operator { get; set; }

            public DateTime OperateTime { get; set; }

            public ThirdTakeoutOrderStatus TakeoutOrderStatus { get; set; }
        }
    }
}
