using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataDTO.Business;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 饿了么推送或拉取到的订单（属性名与饿了么订单一致，由ElmApiResult.OOrder复制）
    /// </summary>
    public class ElmReceiveOrderViewModel
    {
        /// <summary>
        /// 菜品
        /// </summary>
        public List<ElmApiResult.OOrder.OGoodsGroup> groups { get; set; }

        /// <summary>
        /// 订单活动细节
        /// </summary>
        public List<ElmApiResult.OOrder.OActivity> orderActivities { get; set; }

        /// <summary>
        /// 激活时间(支付时间)
        /// </summary>
        public DateTime activeAt { get; set; }

        /// <summary>
        /// 活动支出总和
        /// </summary>
        public decimal activityTotal { get; set; }

        /// <summary>
        /// 配送地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 是否预约
        /// </summary>
        public bool book { get; set; }

        /// <summary>
        /// 买家姓名
        /// </summary>
        public string consignee { get; set; }

        /// <summary>
        /// 创建时间戳
        /// </summary>
        public DateTime createdAt { get; set; }

        /// <summary>
        /// 订单序号
        /// </summary>
        public int daySn { get; set; }

        /// <summary>
        /// 配送费
        /// </summary>
        public decimal deliverFee { get; set; }

        /// <summary>
        /// 配送时间
        /// </summary>
        public string deliverTime { get; set; }

        /// <summary>
        /// 配送地址坐标
        /// </summary>
        public string deliveryGeo { get; set; }

        /// <summary>
        /// 配送地址坐标–场景地址
        /// </summary>
        public string deliveryPoiAddress { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 是否降级
        /// </summary>
        public bool downgraded { get; set; }

        /// <summary>
        /// 饿了么红包支出
        /// </summary>
        public decimal elemePart { get; set; }

        /// <summary>
        /// 店铺代金券
        /// </summary>
        public decimal hongbao { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 收入
        /// </summary>
        public decimal income { get; set; }

        /// <summary>
        /// 发票
        /// </summary>
        public string invoice { get; set; }

        /// <summary>
        /// 是否已开发票
        /// </summary>
        public bool invoiced { get; set; }

        /// <summary>
        /// 订单发票类型，注：仅查询订单时该字段有意义， "ENTERPRISE" 企业发票 "普通发票"  个人发票 "电子发票" 不能开发票
        /// </summary>
        public string invoiceType { get; set; }

        /// <summary>
        /// 是否在线支付
        /// </summary>
        public bool onlinePaid { get; set; }

        /// <summary>
        /// 授权应用下店铺的openId，即该应用的appId
        /// </summary>
        public string openId { get; set; }

        /// <summary>
        /// 原始价格（退多少钱/收入）
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 打包费用
        /// </summary>
        public decimal packageFee { get; set; }

        /// <summary>
        /// 收货人手机号码(唯品会订单为143开头回拨号码)
        /// </summary>
        public List<string> phoneList { get; set; }

        /// <summary>
        /// 退单状态 [ "applied"--退款申请中; "agreed"--退款申请通过; refused–退款申请拒绝; refundFailed–退款失败; ""--不存在该值，表示没有对应的退单状态]
        /// </summary>
        public string refundStatus { get; set; }

        /// <summary>
        /// 隐私号码保护--过期时间
        /// </summary>
        public string secretPhoneExpireTime { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal serviceFee { get; set; }

        /// <summary>
        /// 服务费费率
        /// </summary>
        public decimal serviceRate { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public long shopId { get; set; }

        /// <summary>
        /// 店铺名称
        /// </summary>
        public string shopName { get; set; }

        /// <summary>
        /// 商家活动优惠
        /// </summary>
        public decimal shopPart { get; set; }

        /// <summary>
        /// 订单状态 [ "unprocessed"--未处理; "processing"--处理中; "completed"--订单完成; "cancelled"--代表取消（用户已取消再退款，需要和退款申请中状态相区分）;
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 订单发票税号，注：仅查询订单时该字段有意义， 当发票类型为企业发票的发票类型的值为纳税人识别码信息。如果填写了发票类型可以不填写发票类型 只有企业发票选情况下才有税号信息 如果填写了发票类型可以不填写发票类型 只有企业发票选情况下才有税号信息
        /// </summary>
        public string taxpayerId { get; set; }

        /// <summary>
        /// 订单总价
        /// </summary>
        public decimal totalPrice { get; set; }

        /// <summary>
        /// 订单用户Id
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 配送费优惠
        /// </summary>
        public decimal vipDeliveryFeeDiscount { get; set; }
    }
}
