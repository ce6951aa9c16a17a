using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    ///门店信息
    /// </summary>
    public class GetStoreInfoResult
    {
        /// <summary>
        /// 配送时间
        /// </summary>
        public class DeliveryTimes
        {
            /// <summary>
            /// 开始时间
            /// </summary>
            public string begstringime { get; set; }

            /// <summary>
            /// 结束时间
            /// </summary>
            public string endTime { get; set; }
        }


        public class FieldTypeStatus
        {
            public string fieldType { get; set; }
            public bool isSameOfParent { get; set; }
        }

        /// <summary>
        /// 层级信息
        /// </summary>
        public class LevelMap
        {
            public string dataType { get; set; }
            public string dataId { get; set; }
            public List<FieldTypeStatus> fieldTypeStatus { get; set; }
            public string parentId { get; set; }
        }

        /// <summary>
        /// 配送范围
        /// </summary>
        public class DeliveryRanges
        { 
            public string deliverId { get; set; }
            public string brandId { get; set; }
            public string storeId { get; set; }
            /// <summary>
            /// Points of the delivery fence given as coordinate pairs. It is used when rangeType is
            /// "1".
            /// </summary>
            public List<List<double>> coordinate { get; set; }
            public string rangeName { get; set; }
            /// <summary>
            /// 1=电子围栏 2=配送半径
            /// </summary>
            public string rangeType { get; set; }
            /// <summary>
            /// 配送半径
            /// </summary>
            public string radius { get; set; }
            /// <summary>
            /// 配送时间
            /// </summary>
            public List<DeliveryTimes> deliveryTimes { get; set; }
            public string weight { get; set; }
            /// <summary>
            /// 配送方式
            /// </summary>
            public string deliveryType { get; set; }
            /// <summary>
            /// 起送金额
            /// </summary>
            public string reachPart { get; set; }
            /// <summary>
            /// 每满配送
            /// </summary>
            public string reachFee { get; set; }
            /// <summary>
            /// 配送费
            /// </summary>
            public string fee { get; set; }
           
            /// <summary>
            /// 状态(1=启用，0=禁用)
            /// </summary>
            public string status { get; set; }
            public bool forthwith { get; set; }
            public LevelMap levelMap { get; set; }
            public string fitBrand { get; set; }
            public string platformKey { get; set; }
            /// <summary>
            /// DateTime fields fail to read if the platform sends a format that Newtonsoft cannot
            /// parse.
            /// </summary>
            public DateTime createTime { get; set; }
            public DateTime createDate { get; set; }
            public DateTime updateTime { get; set; }
            public DateTime updateDate { get; set; }
        }

        /// <summary>
        /// 营业时间
        /// </summary>
        public class BusinessTimes
        {
            /// <summary>
            /// Same as DeliveryTimes.begstringime: the spelling is the bound key.
            /// </summary>
            public string begstringime { get; set; }

            public string endTime { get; set; }
        }
        /// <summary>
        /// 预约时间段
        /// </summary>
        public class AppostringmentTime
        {
            public DateTime date { get; set; }
            public List<string> times { get; set; }
        }

        /// <summary>
        /// 预约
        /// </summary>
        public class Appostringment
        {
            /// <summary>
            /// The spelling is kept because it is the bound JSON key.
            /// </summary>
            public string mstringime { get; set; }
            public string maxTime { get; set; }
        }
         
        /// <summary>
        /// 自提
        /// </summary>
        public class TakeSelf
        {
            public string mstringime { get; set; }
            public string maxTime { get; set; }
        }

        /// <summary>
        /// 门店
        /// </summary>
        public class Root
        {
            public string storeId { get; set; }
            public string brandId { get; set; }
            public string brandName { get; set; }
            /// <summary>
            /// 门店名称
            /// </summary>
            public string storeName { get; set; }
            /// <summary>
            /// 省份ID
            /// </summary>
            public string provinceId { get; set; }
            /// <summary>
            /// 省份名称
            /// </summary>
            public string provinceName { get; set; }
            /// <summary>
            /// 城市ID
            /// </summary>
            public string cityId { get; set; }
            /// <summary>
            /// 城市名称
            /// </summary>
            public string cityName { get; set; }
            /// <summary>
            /// 区县ID
            /// </summary>
            public string districtId { get; set; }
            /// <summary>
            /// 区县名称
            /// </summary>
            public string districtName { get; set; }
            /// <summary>
            /// 门店地址
            /// </summary>
            public string storeAddress { get; set; }
           
            /// <summary>
            /// 经纬度
            /// </summary>
            public List<double>  coordinate { get; set; }
            /// <summary>
            /// 手机号
            /// </summary>
            public List<string> phoneNumberList { get; set; }
            /// <summary>
            /// 客服电话
            /// </summary>
            public string customerHotline { get; set; }
            /// <summary>
            /// 联系邮箱
            /// </summary>
            public string contactEmail { get; set; }
            /// <summary>
            /// 公告
            /// </summary>
            public string  announcement { get; set; }
            /// <summary>
            /// 状态（0=门店停用，1=门店启用）
            /// </summary>
            public string status { get; set; }
            /// <summary>
            /// 配送范围
            /// </summary>
            public List<DeliveryRanges> deliveryRanges { get; set; }
            /// <summary>
            /// 是否营业中
            /// </summary>
            public bool isServiceTime { get; set; }
            /// <summary>
            /// 是否繁忙
            /// </summary>
            public bool isBusy { get; set; }
            /// <summary>
            /// 营业时间
            /// </summary>
            public List<BusinessTimes> businessTimes { get; set; }
            /// <summary>
            /// 支持业务模式 delivery外送 callSelf自提 appostringment预约
            /// </summary>
            public List<string> businessType { get; set; }
            /// <summary>
            /// Maps each code in businessType to a display name. Reading a code that is not present
            /// throws a KeyNotFoundException.
            /// </summary>
            public Dictionary<string, string> businessTypeName { get; set; }
            /// <summary>
            /// 配送方式
            /// </summary>
            public string deliveryType { get; set; }
            /// <summary>
            /// 起送金额
            /// </summary>
            public string reachPart { get; set; }


            /// <summary>
            /// 每满配送
            /// </summary>
            public string reachFee { get; set; }


            /// <summary>
            /// 配送费
            /// </summary>
            public string fee { get; set; }
            /// <summary>
            /// 出餐时间(分钟)
            /// </summary>
            public string waitTime { get; set; }

            /// <summary>
            /// 预约时间段
            /// </summary>
            public List<AppostringmentTime> appostringmentTime { get; set; }
            /// <summary>
            /// appostringment and takeSelf can be null when their mode is off.
            /// </summary>
            public Appostringment appostringment { get; set; }
            public TakeSelf takeSelf { get; set; }
            /// <summary>
            /// 接受订单方式 0 外卖平台
            /// </summary>
            public string receiveType { get; set; }
            /// <summary>
            /// 线下接单开启状态
            /// </summary>
            public bool offlineReceive { get; set; }
            /// <summary>
            /// 支付方式
            /// </summary>
            public List<string> payType { get; set; }
            public List<string> onLinePayType { get; set; }
            /// <summary>
            /// Maps each code in payType to a display name. payTypeName and invoiceTypeName work
            /// the same way as businessTypeName.
            /// </summary>
            public Dictionary<string, string> payTypeName { get; set; }
            /// <summary>
            /// 计价方式
            /// </summary>
            public string chargeType { get; set; }
            /// <summary>
            /// 发票类型
            /// </summary>
            public List<string> invoiceType { get; set; }
            public Dictionary<string, string> invoiceTypeName { get; set; }
            public bool isCoupon { get; set; }
            public bool isNormal { get; set; }
            /// <summary>
            /// 企业logo
            /// </summary>
            public string iconPath { get; set; }
            /// <summary>
            /// 企业全称
            /// </summary>
            public string fullName { get; set; }
            /// <summary>
            /// 商家是否开箱自动确认制作
            /// </summary>
            public bool autoPrepare { get; set; }
            /// <summary>
            /// 开箱自动制作时长
            /// </summary>
            public string prepareTime { get; set; }
            /// <summary>
            /// 商家是否开启出箱自动确认配送
            /// </summary>
            public bool autoSend { get; set; }
            /// <summary>
            /// 开箱自动出箱时长
            /// </summary>
            public string sendTime { get; set; }
            /// <summary>
            /// 商家是否开启开箱自动确认送达
            /// </summary>
            public bool autoFinish { get; set; }
            /// <summary>
            /// A string, like prepareTime and sendTime. Parse it before treating it as a length of
            /// time.
            /// </summary>
            public string finishTime { get; set; }
            /// <summary>
            /// 打包费
            /// </summary>
            public string packingCharges { get; set; }
            /// <summary>
            /// 开票公司ID
            /// </summary>
            public string invoiceCompanyId { get; set; }
            /// <summary>
            /// 开票公司名称
            /// </summary>
            public string invoiceCompanyName { get; set; }
            /// <summary>
            /// 收款公司ID
            /// </summary>
            public string payCompanyId { get; set; }
            /// <summary>
            /// 收款公司名称
            /// </summary>
            public string payCompanyName { get; set; }
            /// <summary>
            /// 是否开启饿百配送
            /// </summary>
            public bool eleDelivery { get; set; }
            /// <summary>
            /// 支持自动转自送 饿百新接口
            /// </summary>
            public bool autoChangeDeliver { get; set; }
             
        }
    }
}
