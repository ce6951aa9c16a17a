using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataDTO.Business
{
    /// <summary>
    /// The lower-case member names follow the platform's JSON fields, so renaming a member breaks
    /// binding unless a name mapping is added.
    /// </summary>
    public class DyApiResult
    {
        /// <summary>
        /// 抖音用户模型
        /// </summary>
        public class OUser
        {
            /// <summary>
            /// 抖音账号id
            /// </summary>
            public long userId { get; set; }

            /// <summary>
            /// 账号名称
            /// </summary>
            public string userName { get; set; }

            /// <summary>
            /// 授权的门店信息
            /// </summary>
            public List<OAuthorizedShop>? authorizedShops { get; set; }

            /// <summary>
            /// This is one shop the account has authorised, identified by its long platform id.
            /// </summary>
            public class OAuthorizedShop
            {
                /// <summary>
                /// 门店id
                /// </summary>
                public long id { get; set; }

                /// <summary>
                /// 门店名称
                /// </summary>
                public string name { get; set; }
            }
        }

        /// <summary>
        /// 门店信息
        /// </summary>
        public class OShop
        {
            /// <summary>
            /// 门店id
            /// </summary>
            public long id { get; set; }

            /// <summary>
            /// 门店地址
            /// </summary>
            public string addressText { get; set; }

            /// <summary>
            /// 代客点单配送费
            /// </summary>
            public double agentFee { get; set; }

            /// <summary>
            /// 门店运力转发情况（HIGH/MIDDLE/NORMAL）
            /// </summary>
            public string? busyLevel { get; set; }

            /// <summary>
            /// 城市id
            /// </summary>
            public int cityId { get; set; }

            /// <summary>
            /// 城市编码
            /// </summary>
            public string? cityCode { get; set; }

            /// <summary>
            /// 门店休息时弹窗（str）
            /// </summary>
            public string? closeDescription { get; set; }

            /// <summary>
            /// 覆盖区域配送费金额
            /// </summary>
            public double deliverAmount { get; set; }

            /// <summary>
            /// 配送区域描述
            /// </summary>
            public string? deliverDescription { get; set; }

            /// <summary>
            /// 门店覆盖范围经纬度信息
            /// </summary>
            public string? deliverGeoJson { get; set; }

            /// <summary>
            /// 配送预计时长
            /// </summary>
            public int deliverSpent { get; set; }

            /// <summary>
            /// 门店简介
            /// </summary>
            public string? description { get; set; }

            /// <summary>
            /// 口味描述
            /// </summary>
            public string? flavors { get; set; }

            /// <summary>
            /// 门店头图
            /// </summary>
            public string? imageUrl { get; set; }

            /// <summary>
            /// 是否开发票
            /// </summary>
            public int invoice { get; set; }

            /// <summary>
            /// 门店最低开票额
            /// </summary>
            public double invoiceMinAmount { get; set; }

            /// <summary>
            /// 是否接受预约派送 0：否 1：是
            /// </summary>
            public int isBookable { get; set; }

            /// <summary>
            /// 门店正常营业时的位图
            /// </summary>
            public string openTimeBitmap { get; set; }

            /// <summary>
            /// 门店预约营业时的位图
            /// </summary>
            public string? bookTimeBitmap { get; set; }

            /// <summary>
            /// 支持的派送时间
            /// </summary>
            public List<string>? deliverTimes { get; set; }

            /// <summary>
            /// 门店是否开业
            /// </summary>
            public int isOpen { get; set; }

            /// <summary>
            /// 是否隐藏电话号码
            /// </summary>
            public int isPhoneHidden { get; set; }

            /// <summary>
            /// 是否是优质门店
            /// </summary>
            public int isPremium { get; set; }

            /// <summary>
            /// 是否闯红/限时必得门店
            /// </summary>
            public int isTimeEnsure { get; set; }

            /// <summary>
            /// 闯红/限时必得门店，时间担保描述
            /// </summary>
            public string? timeEnsureFullDescription { get; set; }

            /// <summary>
            /// 门店纬度
            /// </summary>
            public double latitude { get; set; }

            /// <summary>
            /// 门店经度
            /// </summary>
            public double longitude { get; set; }

            /// <summary>
            /// 门店联系手机号
            /// </summary>
            public string? mobile { get; set; }

            /// <summary>
            /// 不计入起送价的金额
            /// </summary>
            public double noAgentFeeTotal { get; set; }

            /// <summary>
            /// 星级
            /// </summary>
            public List<int>? numRatings { get; set; }

            /// <summary>
            /// 门店是否支持在线支付
            /// </summary>
            public int onlinePayment { get; set; }

            /// <summary>
            /// 门店联系座机
            /// </summary>
            public List<string>? phones { get; set; }

            /// <summary>
            /// 门店促销信息
            /// </summary>
            public string? promotionInfo { get; set; }

            /// <summary>
            /// 店铺近期热度
            /// </summary>
            public int recentFoodPopularity { get; set; }

            /// <summary>
            /// 门店名称
            /// </summary>
            public string? name { get; set; }

            /// <summary>
            /// IOS定位
            /// </summary>
            public string? mobileUrl { get; set; }

            /// <summary>
            /// 门店营业时间
            /// </summary>
            public List<string>? servingTime { get; set; }

            /// <summary>
            /// 是否支持在线支付
            /// </summary>
            public bool supportOnline { get; set; }

            /// <summary>
            /// 门店服务类型
            /// 服务类型位图：二进制切分 ( 起送服务类型 | 配送服务类型 ) 12个0，第10位展示的是是否支持外卖配送，第11位展示的是是否支持到店自取，第12位展示的是是否支持预约
            /// </summary>
            public int serviceCategory { get; set; }

            /// <summary>
            /// 包装费
            /// </summary>
            public double packingFee { get; set; }

            /// <summary>
            /// 门店授权主体的openid
            /// </summary>
            public string openId { get; set; }
        }

        /// <summary>
        /// 抖音商品订单
        /// </summary>
        public class OOrder
        {
            /// <summary>
            /// 订单ID
            /// </summary>
            public string id { get; set; }

            /// <summary>
            /// 组织id
            /// </summary>
            public int orgId { get; set; }

            /// <summary>
            /// 门店ID
            /// </summary>
            public string poiId { get; set; }

            /// <summary>
            /// 订单号
            /// </summary>
            public string orderId { get; set; }


            /// <summary>
            /// 验码券数量
            /// </summary>
            public int certificateCount { get; set; }


            /// <summary>
            /// 验码券列表
            /// </summary>
            public string certificates { get; set; }

            /// <summary>
            /// 序列号(后4位)
            /// </summary>
            public string shopNumber { get; set; }


            /// <summary>
            /// 是否为预定单
            /// </summary>
            public int isBook { get; set; }

            /// <summary>
            /// 是否为自配送订单
            /// </summary>
            public int isSelfDeliver { get; set; }

            /// <summary>
            /// 送达时间
            /// </summary>
            public string sysExpectTime { get; set; }

            /// <summary>
            /// 备注描述
            /// </summary>
            public string remark { get; set; }

            /// <summary>
            /// 收货人姓名(星号隐藏)
            /// </summary>
            public string receiverName { get; set; }

            /// <summary>
            /// 收货人手机号(星号隐藏)
            /// </summary>
            public string receiverPhone { get; set; }

            /// <summary>
            /// 第三方配送单号
            /// </summary>
            public string secretNumber { get; set; }


            /// <summary>
            /// 省
            /// </summary>
            public string province { get; set; }

            /// <summary>
            /// 市
            /// </summary>
            public string city { get; set; }

            /// <summary>
            /// 区
            /// </summary>
            public string district { get; set; }

            /// <summary>
            /// 街道
            /// </summary>
            public string? town { get; set; }


            /// <summary>
            /// 收货地址(星号隐藏)
            /// </summary>
            public string locationAddress { get; set; }


            /// <summary>
            /// 配送状态枚举 -1 配送初始化 1-派单中 2-骑士接单 3-用户取消 4-店家取消 5-骑士冲等待取货 6-骑手到店 7-骑手取货 8-骑手送货中 9-运力取消 10-骑手已送达<
            /// </summary>
            public int deliveryStatus { get; set; }


            /// <summary>
            /// 骑手姓名，第三方配送信息(当第三方配送信息未接入时不展示)
            /// </summary>
            public string? riderName { get; set; }


            /// <summary>
            /// 骑手手机号，第三方配送信息(当第三方配送信息未接入时不展示)
            /// </summary>
            public string? riderPhone { get; set; }


            /// <summary>
            /// 物流推送时间，第三方配送信息(当第三方配送信息未接入时不展示)
            /// </summary>
            public DateTime? deliveryUpdateTime { get; set; }


            /// <summary>
            /// 商品快照列表
            /// </summary>
            public List<Product> products { get; set; }

            /// <summary>
            /// 实付金额
            /// </summary>
            public decimal payAmount { get; set; }


            /// <summary>
            /// 商㡏价金额
            /// </summary>
            public decimal originAmount { get; set; }


            /// <summary>
            /// 商家优惠金额
            /// </summary>
            public decimal merchantDiscountAmount { get; set; }


            /// <summary>
            /// 平台优惠金额
            /// </summary>
            public decimal platformDiscountAmount { get; set; }


            /// <summary>
            /// 商品原价金额
            /// </summary>
            public decimal productOriginAmount { get; set; }


            /// <summary>
            /// 实付金额
            /// </summary>
            public decimal payDiscountAmount { get; set; }


            /// <summary>
            /// 原始配送费
            /// </summary>
            public decimal originDeliverFee { get; set; }


            /// <summary>
            /// 实付配送费
            /// </summary>
            public decimal payDeliverFee { get; set; }


            /// <summary>
            /// 订单创建时间
            /// </summary>
            public DateTime? orderCreateTime { get; set; }


            /// <summary>
            ///  订单支付时间
            /// </summary>
            public DateTime? orderPayTime { get; set; }


            /// <summary>
            /// 订单修改时间（订单状态修改时间）
            /// </summary>
            public DateTime? orderUpdateTime { get; set; }


            /// <summary>
            /// 原：状态码（1-待接单 2-已接单 3-已完成(客户已确认收货)  4-取消单 5-已完成(用户点击完成订单) 7-通过预约区域选中门店之后该订单标记为预约单（仅在下单时会传该状态，查询时传入该状态无效) 10-审核中 11-配送中 15-已完成(客户已确认收货) 16-已完成(用户点击完成订单) 20-结算中）
            /// 新版：订单的状态码字段，1-待接单 2-已接单 3-已完成(客户已取餐，订单已完结) 4-取消单 5-已完成(用户点击完成订单) 7-通过预约区域选中门店之后该订单标记为预约单（仅在下单时会传该状态，查询时传入该状态无效) 10-合单审核中 11-已完成（配送完成）  12-确认成单  14-送达（全部出餐） 15-出餐完成 16-id验证 18- 核销验证 20-配送中 21-已完成（到店或配送）22-合单完成
            /// </summary>
            public int orderStatus { get; set; }


            /// <summary>
            /// 仅当取消申请时才会返回。UNKNOWN-"无相关信息"    USER-"用户申请取消"   MERCHANT-"门店商家申请取消"  PLATFORM-"平台客服介入"  此次退单入口来源，公共过来的时候 USER_BLOCK= "用户风控申请取消"
            /// </summary>
            public string? cancelApplySource { get; set; }


            /// <summary>
            /// 用户取消原因
            /// </summary>
            public string? cancelReasons { get; set; }


            /// <summary>
            /// 商家取消原因
            /// </summary>
            public string? poiCancelReasons { get; set; }


            /// <summary>
            /// 驳回原因
            /// </summary>
            public string? rejectReasons { get; set; }


            /// <summary>
            /// 拒绝原因
            /// 商家拒绝取消申请返回驳回原因refuseAuditReasons。其他商家操作，拒绝原因返回rejectReasons。
            /// </summary>
            public string? refuseAuditReasons { get; set; }


            /// <summary>
            /// 退款（100-不通过 200-通过）
            /// </summary>
            public int isRefundPass { get; set; }

            /// <summary>
            /// 状态描述  仅做展示使用，请以status为准
            /// </summary>
            public string status { get; set; }

            /// <summary>
            /// 退款状态描述
            /// </summary>
            public string refundStatus { get; set; }

            /// <summary>
            /// 抖音商品订单详情-菜品
            /// </summary>
            public class Product
            {
                /// <summary>
                /// 商品ID
                /// </summary>
                public string product_id { get; set; }


                /// <summary>
                /// skuID
                /// </summary>
                public string sku_id { get; set; }


                /// <summary>
                /// 商品名称
                /// </summary>
                public string product_name { get; set; }


                /// <summary>
                /// 数量
                /// </summary>
                public int num { get; set; }


                /// <summary>
                /// 套餐列表
                /// </summary>
                public List<Commodit> commodities { get; set; }

                /// <summary>
                /// 菜品扩展id
                /// </summary>
                public string ext_sku_id { get; set; }


                /// <summary>
                /// 商品价格
                /// 数量大于1时需要*数量计算餐品总价
                /// </summary>
                public decimal product_origin_amount { get; set; }


                /// <summary>
                /// 原价金额
                /// 数量大于1时需要*数量计算餐品总价
                /// </summary>
                public decimal origin_amount { get; set; }

                /// <summary>
                /// 抖音商品订单详情-菜品-套餐
                /// </summary>
                public class Commodit
                {
                    /// <summary>
                    /// 分组名称
                    /// </summary>
                    public string? group_name { get; set; }


                    /// <summary>
                    /// 总选择份数
                    /// </summary>
                    public int total_count { get; set; }


                    /// <summary>
                    /// 可选数量
                    /// total:-1，没有限制 3.可选数量optional:1，只能选一个
                    /// </summary>
                    public int option_count { get; set; }


                    /// <summary>
                    /// 套餐里列表
                    /// </summary>
                    public List<Item> items { get; set; }

                    /// <summary>
                    /// 抖音商品订单详情-菜品-套餐-详情
                    /// </summary>
                    public class Item
                    {
                        /// <summary>
                        /// 名称
                        /// </summary>
                        public string name { get; set; }


                        /// <summary>
                        /// 数量
                        /// </summary>
                        public int count { get; set; }

                        /// <summary>
                        /// 单位
                        /// </summary>
                        public string? unit { get; set; }


                        /// <summary>
                        /// 价格
                        /// </summary>
                        public decimal price { get; set; }
                    }
                }
            }
        }

        /// <summary>
        /// 门店自动接单详情
        /// </summary>
        public class OShopResult
        {
            /// <summary>
            /// 是否自动接单
            /// </summary>
            public bool IsAutoTakeOrder { get; set; }

            /// <summary>
            /// 是否门店开门
            /// </summary>
            public int IsOpen { get; set; }
        }

        /// <summary>
        /// 抖音订单结果
        /// </summary>
        public class OOrderResult
        {
            /// <summary>
            /// 以订单创建时间降序排序，对应获取门店订单列表
            /// </summary>
            public class OrderList
            {
                /// <summary>
                /// 订单
                /// </summary>
                public List<OOrder>? list { get; set; }

                /// <summary>
                /// 数目
                /// </summary>
                public int total { get; set; }
            }

            /// <summary>
            /// 对应批量查询可退款原因列表接口
            /// </summary>
            public class OStringType
            {
                /// <summary>
                /// 原因编码
                /// </summary>
                public string? typeKey { get; set; }

                /// <summary>
                /// 描述
                /// </summary>
                public string? typeValue { get; set; }
            }

            /// <summary>
            /// 订单数量信息
            /// </summary>
            public class OOrderCount
            {
                /// <summary>
                /// 未处理
                /// </summary>
                public int UnprocessOrdersCount { get; set; }

                /// <summary>
                /// 超时催单
                /// </summary>
                public int UnreplyRemindersCount { get; set; }


                /// <summary>
                /// 超时取消
                /// </summary>
                public int CancelOrdersCount { get; set; }

                /// <summary>
                /// 超时退款
                /// </summary>
                public int RefundOrdersCount { get; set; }

                /// <summary>
                /// 新单
                /// </summary>
                public List<OOrder> NewOrders { get; set; }

                /// <summary>
                /// 退款订单
                /// </summary>
                public List<OOrder> RefundOrders { get; set; }

                /// <summary>
                /// 所有取消订单
                /// </summary>
                public List<OOrder> CancelOrders { get; set; }
            }
        }
    }
}
