using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 订单视图
    /// </summary>
    public class PosOrderVModel
    {
        /// <summary>
        /// 未导入的数量
        /// </summary>
        public Int32 RecordCount { get; set; }
        /// <summary>
        /// 订单列表（分包处理）
        /// </summary>
        public List<OnlineOrderVModel> Orders { get; set; }
    }

    /// <summary>
    /// 微信点单业务数据返回视图
    /// </summary>
    public class WxBusinessVModel
    {
        /// <summary>
        /// 砍价菜看
        /// </summary>
        public List<BargainedDishPriceResult> BargainResults { get; set; }
        /// <summary>
        /// 微信扫一扫结果
        /// </summary>
        public List<WXQRCodeScanResult> ScanResults { get; set; }
        /// <summary>
        /// 线上订单
        /// </summary>
        public List<OnlineOrderVModel> SelfOrders { get; set; }
        /// <summary>
        /// 线上支付
        /// </summary>
        public List<OnlinePayVModel> OrderPayments { get; set; }
        /// <summary>
        /// 人工服务
        /// </summary>
        public List<CallingServiceResultVModel> CallServices { get; set; }
        /// <summary>
        /// 预点单
        /// </summary>
        public List<PollingBook> BookOrders { get; set; }
        /// <summary>
        /// 未同步的微信订单数量
        /// </summary>
        public int NotImportedOrderCount { get; set; }
        /// <summary>
        /// 微信预先点单未处理的订单数量
        /// </summary>
        public int WxPreOrderCount { get; set; }
    }

    /// <summary>
    /// 人工服务
    /// </summary>
    public class CallingServiceResultVModel
    {
        /// <summary>
        /// 线上ID
        /// </summary>
        public Int64 PId { get; set; }
        /// <summary>
        /// 本地ID
        /// </summary>
        public uint Id { get; set; }
        /// <summary>
        /// 订单
        /// </summary>
        public Int64 DiningOrderId { get; set; }
        /// <summary>
        /// 呼叫设置ID
        /// </summary>
        public uint CallingServiceId { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public Int32 DataType { get; set; }
    }
    /// <summary>
    /// 线上订单实体视图
    /// </summary>
    public class OnlineOrderVModel
    {
        /// <summary>
        /// 线上ID
        /// </summary>
        public Int64 PId { get; set; }
        /// <summary>
        /// 订单
        /// </summary>
        public OnlineOrderModel Order { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public MemberCardVModel Card { get; set; }
        /// <summary>
        /// 菜品
        /// </summary>
        public List<OrderDishView> Dishes { get; set; }
        /// <summary>
        /// 线上支付
        /// </summary>
        public List<OnlinePayVModel> Payments { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public Int32 DataType { get; set; }
    }

    /// <summary>
    /// 会员卡数据视图
    /// </summary>
    public class MemberCardVModel
    {
        /// <summary>
        /// 优惠券类型的枚举值,0是不限,1是折扣优惠券,2是代金
        /// </summary>
        public MemberCouponType CouponType { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public Int32 MemberTypeId { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public Int32 MemberId { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public Int32 MemberCardId { get; set; }
        /// <summary>
        /// 会员级别
        /// </summary>
        public Int32 CardLevelId { get; set; }
        /// <summary>
        /// 优惠券只能指定门店使用
        /// 微信函数-DiscountCoupon_Get
        /// </summary>
        public Int32 OnlyStorePayForCoupon { get; set; }
        /// <summary>
        /// 会员类别
        /// </summary>
        public Int32 MemberType { get; set; }
    }

    /// <summary>
    /// 订单菜品<->要求<->口味
    /// </summary>
    public class OrderDishView
    {
        /// <summary>
        /// 菜品
        /// </summary>
        public OnlineOrderDishModel Dish { get; set; }
        /// <summary>
        /// 菜品要求<->口味列表
        /// </summary>
        public List<OnlineOrderDishRequestMappingModel> DishRequestes { get; set; }
    }

    /// <summary>
    /// 需要轮询的预点单视图
    /// </summary>
    public class PollingBook
    {
        /// <summary>
        /// 线上预点单ID
        /// </summary>
        public Int64 PId { get; set; }
        /// <summary>
        /// 在线API订单ID
        /// </summary>
        public uint OnlineOrderId { get; set; }
        /// <summary>
        /// 检测最终状态的标识(线上单->同步统一修改为这个值)
        /// </summary>
        public Int64 DataVersion { get; set; }
        /// <summary>
        /// 需要轮询预点单的都是餐厅已有的餐台ID
        /// </summary>
        public uint DiningTableId { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public Int32 DataType { get; set; }
    }

    /// <summary>
    /// 线上订单实体
    /// </summary>
    [Serializable]
    public class OnlineOrderModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public uint OlOrderId { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNum { get; set; }
        /// <summary>
        /// 门店单号
        /// </summary>
        public Int64 DiningOrderId { get; set; }
        /// <summary>
        /// 粉丝ID
        /// </summary>
        public uint FansId { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public sbyte Sex { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public sbyte OrderStatus { get; set; }
        /// <summary>
        /// 创建的时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string DiningRemark { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public uint PeopleNum { get; set; }
        /// <summary>
        /// 就餐方式
        /// </summary>
        public uint DiningTableId { get; set; }
        /// <summary>
        /// 微信下单方式
        /// </summary>
        public Int32 WechatOrderMode { get; set; }
        /// <summary>
        /// 提交的时间
        /// </summary>
        public DateTime? SubmitTime { get; set; }
        /// <summary>
        /// 下单平台
        /// </summary>
        public Int32 OrderPlatform { get; set; }
        /// <summary>
        /// 是否点餐付(线上是否已经支付了)
        /// </summary>
        public sbyte IsMiniPayBeforeOrder { get; set; }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal NeedPayAmount { get; set; }
        /// <summary>
        /// 合伙人ID(1:合伙人;0:普通会员)
        /// </summary>
        public Int32 ContentType { get; set; }
        /// <summary>
        /// 性别名称
        /// </summary>
        public string SexName
        {
            // SexName is derived from Sex and has no setter, so it is never stored or assigned.
            get
            {
                // Sex is an sbyte, so its values range from -128 to 127. Only 1 and 2 are mapped.
                if (this.Sex == 1)
                {
                    return "先生";
                }
                else if (this.Sex == 2)
                {
                    return "女士";
                }

                // Everything else falls back to 未知, including the default 0 and any negative
                // value.
                return "未知";
            }
        }
        /// <summary>
        /// 合伙人分摊金额
        /// </summary>
        public decimal ShareCutMoney { get; set; }
        /// <summary>
        /// 实际订单时间
        /// </summary>
        public DateTime OrderDate
        {
            // OrderDate prefers SubmitTime and falls back to CreatedOn for an order never
            // submitted. Example: created 10:00 and submitted 10:05 gives 10:05, while created
            // 10:00 with SubmitTime null gives 10:00.
            get
            {
                // SubmitTime is nullable and CreatedOn is not, so this getter never returns null.
                // An unset CreatedOn comes back as DateTime.MinValue.
                if (this.SubmitTime.HasValue)
                {
                    return this.SubmitTime.Value;
                }

                return this.CreatedOn;
            }
        }
    }
}
