using System;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 美团外卖订单详情模型
    /// </summary>
    [Serializable]
    public class MTOrderDetailViewModel
    {
        /// <summary>
        /// 对应系统菜品编码
        /// </summary>
        public string app_food_code { get; set; }

        /// <summary>
        /// 餐盒数量
        /// </summary>
        public decimal box_num { get; set; }

        /// <summary>
        /// 餐盒单价，单位：元
        /// </summary>
        public decimal box_price { get; set; }

        /// <summary>
        /// 菜名
        /// </summary>
        public string food_name { get; set; }

        /// <summary>
        /// 菜品单价，单位：元
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 第三方匹配菜品串码
        /// </summary>
        public string sku_id { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 菜品单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 菜品规格
        /// </summary>
        public string spec { get; set; }

        /// <summary>
        /// 菜品折扣，单位：元
        /// </summary>
        public decimal food_discount { get; set; }

        /// <summary>
        /// 属性，例如辣度、甜度
        /// </summary>
        public string food_property { get; set; }

        /// <summary>
        /// 套餐/多规格菜品组成
        /// </summary>
        public List<MTOrderDetailViewModel_SubDish> sub_detail_list { get; set; }

        /// <summary>
        /// One component of a set meal or multi-spec dish; it carries the same fields as the parent
        /// line but has no sub_detail_list of its own, so nesting stops at one level.
        /// </summary>
        [Serializable]
        public class MTOrderDetailViewModel_SubDish
        {
            /// <summary>
            /// 对应系统菜品编码
            /// </summary>
            public string app_food_code { get; set; }

            /// <summary>
            /// 餐盒数量
            /// </summary>
            public decimal box_num { get; set; }

            /// <summary>
            /// 餐盒单价，单位：元
            /// </summary>
            public decimal box_price { get; set; }

            /// <summary>
            /// 菜名
            /// </summary>
            public string food_name { get; set; }

            /// <summary>
            /// 菜品单价，单位：元
            /// </summary>
            public decimal price { get; set; }

            /// <summary>
            /// 第三方匹配菜品串码
            /// </summary>
            public string sku_id { get; set; }

            /// <summary>
            /// 菜品数量
            /// </summary>
            public decimal quantity { get; set; }

            /// <summary>
            /// 菜品单位
            /// </summary>
            public string unit { get; set; }

            /// <summary>
            /// 菜品规格
            /// </summary>
            public string spec { get; set; }

            /// <summary>
            /// 菜品折扣，单位：元
            /// </summary>
            public decimal food_discount { get; set; }

            /// <summary>
            /// 属性，例如辣度、甜度
            /// </summary>
            public string food_property { get; set; }

            /// <summary>
            /// 转成普通dto
            /// </summary>
            /// <returns></returns>
            public MTOrderDetailViewModel ToMTOrderDetailViewModel()
            {
                // Copies every field except sub_detail_list, which stays null on the result, so a
                // converted component never brings back nested children.
                return new MTOrderDetailViewModel
                {
                    app_food_code = this.app_food_code,
                    box_num = this.box_num,
                    box_price = this.box_price,
                    food_discount = this.food_discount,
                    food_name = this.food_name,
                    food_property = this.food_property,
                    price = this.price,
                    quantity = this.quantity,
                    sku_id = this.sku_id,
                    spec = this.spec,
                    unit = this.unit
                };
            }
        }
    }

    /// <summary>
    /// 美团外卖订单优惠模型
    /// </summary>
    [Serializable]
    public class MTOrderExtrasViewModel
    {
        /// <summary>
        /// 美团收费，单位：元
        /// </summary>
        public decimal mt_charge { get; set; }

        /// <summary>
        /// 商家承担配送费，单位：元
        /// </summary>
        public decimal poi_charge { get; set; }

        /// <summary>
        /// 减配送费金额，单位：元，仅当type=24或30时有值
        /// </summary>
        public decimal reduce_fee { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 菜品优惠类型，1：新客立减,11：满减优惠,24：商家代金券,4：贺卡,6：商家赠菜,23：平台满返红包,30：商家配送费减免,32：无接触配送配送费减免
        /// </summary>
        public int type { get; set; }
    }

    /// <summary>
    /// 查询结果
    /// </summary>
    public class MTOrderQueryResult
    {
        /// <summary>
        /// 数据集合
        /// </summary>
        public List<MTOrderListQueryModel> Data { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// 订单列表数据查询 模型类
    /// </summary>
    public class MTOrderListQueryModel
    {
        /// <summary>
        /// 订单id,唯一索引
        /// </summary>
        public long MtOrderId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string DaySeq { get; set; }

        /// <summary>
        /// 订单创建时间,10位unix时间戳
        /// </summary>
        public DateTime Ctime { get; set; }

        /// <summary>
        /// 0:普通订单 8:货到付款 14:pos付款 28:商家已配送（自配送，订单状态16）订单
        /// </summary>
        public sbyte PayType { get; set; }

        /// <summary>
        /// 订单总金额（单位为分）
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 配送人姓名
        /// </summary>
        public string RecipientName { get; set; }

        /// <summary>
        /// 配送人电话
        /// </summary>
        public string RecipientPhone { get; set; }

        /// <summary>
        /// 配送人地址
        /// </summary>
        public string RecipientAddress { get; set; }

        /// <summary>
        /// 订单状态1-4、订单类型2 8 14 20 28
        /// </summary>
        public int Status { get; set; }
    }

    /// <summary>
    /// 退款相关信息
    /// </summary>
    [Serializable]
    public class MTOrderRefundViewModel
    {
        /// <summary>
        /// 申请类型：1-退款（完整退款）;2-退款（部分退款）;3-取消订单
        /// </summary>
        public int applyType { get; set; }

        /// <summary>
        /// 申请原因
        /// </summary>
        public string applyReason { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public long applyTime { get; set; }

        /// <summary>
        /// 回复类型：0-拒绝 1-同意
        /// </summary>
        public int resType { get; set; }

        /// <summary>
        /// 回复申请原因
        /// </summary>
        public string resReason { get; set; }

        /// <summary>
        /// 回复申请时间
        /// </summary>
        public long resTime { get; set; }

        /// <summary>
        /// 退款申请 ID
        /// </summary>
        public long id { get; set; }
    }

    /// <summary>
    /// 美团外卖订单模型
    /// </summary>
    [Serializable]
    public class MTOrderViewModel
    {
        /// <summary>
        /// Caches the parsed detail; it is filled on first read and is not cleared when detail is
        /// later reassigned, so changing detail after a read leaves the old parsed list in place.
        /// </summary>
        private List<MTOrderDetailViewModel> _detailModel;
        /// <summary>
        /// Caches the parsed extras the same way; reassigning extras after the first read does not
        /// refresh it.
        /// </summary>
        private List<MTOrderExtrasViewModel> _extrasModel;

        /// <summary>
        /// 商品信息反序列化对象
        /// </summary>
        public List<MTOrderDetailViewModel> detailModel
        {
            // Read-only and parsed lazily from the detail JSON string; there is no setter, so the
            // list can only be changed through detail before the first read.
            get
            {
                try
                {
                    // A null or whitespace detail is never parsed, and the getter returns null in
                    // that case.
                    if (_detailModel == null && !string.IsNullOrWhiteSpace(this.detail))
                    {
                        // The parsed result is stored only when parsing succeeds; if it returns
                        // null, the next read tries again.
                        _detailModel = SerializerUtil.DeserializeWithJSON<List<MTOrderDetailViewModel>>(this.detail);
                    }
                    return _detailModel;
                }
                catch
                {
                    // A parse failure is swallowed and reported as null, so callers cannot tell
                    // bad JSON from an absent detail. Nothing is cached, so every later read
                    // parses again and fails again.
                    return null;
                }
            }
        }

        /// <summary>
        /// 订单优惠信息反序列化对象
        /// </summary>
        public List<MTOrderExtrasViewModel> extrasModel
        {
            // Parsed lazily from the extras JSON string, following the same rules as detailModel.
            get
            {
                try
                {
                    // A null or whitespace extras is never parsed, and the getter returns null in
                    // that case.
                    if (_extrasModel == null && !string.IsNullOrWhiteSpace(this.extras))
                    {
                        // The parsed list is kept for all later reads of this instance.
                        _extrasModel = SerializerUtil.DeserializeWithJSON<List<MTOrderExtrasViewModel>>(this.extras);
                    }
                    return _extrasModel;
                }
                catch
                {
                    // Bad extras JSON yields null rather than an exception, and is parsed again on
                    // every read.
                    return null;
                }
            }
        }

        /// <summary>
        /// 退款相关信息反序列化对象
        /// </summary>
        public List<MTOrderRefundViewModel> refundList { get; set; }

        /// <summary>
        /// 备注信息，下单时用户填写的备注信息
        /// </summary>
        public string caution { get; set; }

        /// <summary>
        /// 城市 ID
        /// </summary>
        public long cityId { get; set; }

        /// <summary>
        /// 订单创建时间（10 位时间戳）
        /// </summary>
        public long ctime { get; set; }

        /// <summary>
        /// 每日订单号
        /// </summary>
        public string daySeq { get; set; }

        /// <summary>
        /// 预期送达时间（10 位时间戳），仅支持预约单查询
        /// </summary>
        public long deliveryTime { get; set; }

        /// <summary>
        /// 订单明细
        /// </summary>
        public string detail { get; set; }

        /// <summary>
        /// APP 门店 ID，即下单门店的门店代码
        /// </summary>
        public string ePoiId { get; set; }

        /// <summary>
        /// 订单减免的费用
        /// </summary>
        public string extras { get; set; }

        /// <summary>
        /// 是否需要开发票
        /// </summary>
        public sbyte hasInvoiced { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string invoiceTitle { get; set; }

        /// <summary>
        /// 发票税号
        /// </summary>
        public string taxpayerId { get; set; }

        /// <summary>
        /// 是否为第三方配送 0:商家自配送 1:平台配送
        /// </summary>
        public sbyte isThirdShipping { get; set; }

        /// <summary>
        /// 配送状态编码
        /// </summary>
        public uint logisticsCode { get; set; }

        /// <summary>
        /// 配送状态，仅在配送相关回调中有效
        /// </summary>
        public uint logisticsStatus { get; set; }

        /// <summary>
        /// 订单 ID，只能保证同一个门店内订单不重复
        /// </summary>
        public long orderId { get; set; }

        /// <summary>
        /// 订单 ID 展示 id，展示给商家的 id，方便统一，不做门店内去重
        /// </summary>
        public long orderIdView { get; set; }

        /// <summary>
        /// 订单总价，单位元，已经减去了商家优惠部分，为实付价格
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// payType(订单标记)
        /// </summary>
        public sbyte payType { get; set; }

        /// <summary>
        /// 0 用户选择无接触配送，1 非无接触配送
        /// </summary>
        public sbyte pickType { get; set; }

        /// <summary>
        /// 商家地址
        /// </summary>
        public string poiAddress { get; set; }

        /// <summary>
        /// 表示是否门店的首个订单。1：门店首个订单；空或非1：非门店首个订单
        /// </summary>
        public string poiFirstOrder { get; set; }

        /// <summary>
        /// 商家名称
        /// </summary>
        public string poiName { get; set; }

        /// <summary>
        /// 商家电话
        /// </summary>
        public string poiPhone { get; set; }

        /// <summary>
        /// 商家自送配送员信息
        /// </summary>
        public string poiReceiveDetail { get; set; }

        /// <summary>
        /// 配送人地址
        /// </summary>
        public string recipientAddress { get; set; }

        /// <summary>
        /// 配送人姓名
        /// </summary>
        public string recipientName { get; set; }

        /// <summary>
        /// 配送人电话
        /// </summary>
        public string recipientPhone { get; set; }

        /// <summary>
        /// 配送员电话
        /// </summary>
        public string shipperPhone { get; set; }

        /// <summary>
        /// 配送费用，单位元
        /// </summary>
        public decimal shippingFee { get; set; }

        /// <summary>
        /// 的订单状态值
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 订单总价，单位元，未减商家优惠
        /// </summary>
        public decimal total { get; set; }

        /// <summary>
        /// 菜品总数
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public uint utime { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int dinnersNumber { get; set; }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 订单更新时间
        /// </summary>
        public DateTime updateTime { get; set; }

        /// <summary>
        /// 美团返回退款类型
        /// </summary>
        public string refundType { get; set; }

        /// <summary>
        /// 美团返回退款原因
        /// </summary>
        public string refundReason { get; set; }

        /// <summary>
        /// 拒接订单的原因
        /// </summary>
        public string cancleReason { get; set; }

        /// <summary>
        /// 是否是自动接单
        /// </summary>
        public bool IsAutoAcceptOrder { get; set; }

        /// <summary>
        /// 缓存表的数据是否是新数据
        /// </summary>
        public int syncStatus { get; set; }
    }
}
