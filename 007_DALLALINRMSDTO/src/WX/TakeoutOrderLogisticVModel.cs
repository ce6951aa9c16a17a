using System;

namespace DALLALIN.RMS.DTO.WX
{
    /// <summary>
    /// 获取外卖订单配送信息视图模型
    /// </summary>
    public class TakeoutOrderLogisticVModel
    {
        /// <summary>
        /// 外卖订单ID
        /// </summary>
        public long MaiyatianOrderId { set; get; }
        /// <summary>
        /// 外卖订单状态
        /// </summary>
        public int Status { set; get; }
        /// <summary>
        /// 外卖订单状态描述
        /// </summary>
        public string StatusDesc { set; get; }
        /// <summary>
        /// 配送方式Key
        /// </summary>
        public string Logistic { set; get; }
        /// <summary>
        /// 配送方式
        /// </summary>
        public string LogisticName { set; get; }
        /// <summary>
        /// 物流单号（配送单号）
        /// </summary>
        public string LogisticNo { set; get; }
        /// <summary>
        /// 配送员姓名
        /// </summary>
        public string RiderName { set; get; }
        /// <summary>
        /// 配送员手机号
        /// </summary>
        public string RiderPhone { set; get; }
        /// <summary>
        /// 配送员经度
        /// </summary>
        public string RiderLongitude { set; get; }
        /// <summary>
        /// 配送员纬度
        /// </summary>
        public string RiderLatitude { set; get; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime? OrderTime { set;get; }
        /// <summary>
        /// 配送方接单时间
        /// </summary>
        public DateTime? AcceptTime { set; get; }
        /// <summary>
        /// 取件时间
        /// </summary>
        public DateTime? FetchTime { set; get; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? FinishTime { set; get; }
    }
}
