using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// JD order data in a flat form for saving and syncing. The fields described as hwmoney keep
    /// the platform's cent-precision storage, and nothing here converts them.
    /// </summary>
    [Serializable]
    public class JdReceiveOrderViewModel
    {
        #region 方便保存和同步数据

        /// <summary>
        /// 订单ID
        /// </summary>
        public long orderId { get; set; }

        /// <summary>
        /// 自动接单
        /// </summary>
        public bool IsAutoAcceptOrder { get; set; }

        /// <summary>
        /// 订单业务属型
        /// </summary>
        public string BusinessTag { get; set; }

        /// <summary>
        /// 收货人市
        /// </summary>
        public string BuyerCity { get; set; }

        /// <summary>
        /// 收货人市
        /// </summary>
        public string BuyerCityName { get; set; }

        /// <summary>
        /// 收货人国家
        /// </summary>
        public string BuyerCountry { get; set; }

        /// <summary>
        /// 收货人国家
        /// </summary>
        public string BuyerCountryName { get; set; }

        /// <summary>
        /// 收货人地址
        /// </summary>
        public string BuyerFullAddress { get; set; }

        /// <summary>
        /// 收货人名称
        /// </summary>
        public string BuyerFullName { get; set; }

        /// <summary>
        /// 收货人移动电话
        /// </summary>
        public string BuyerMobile { get; set; }

        /// <summary>
        /// 收货人备注
        /// </summary>
        public string BuyerRemark { get; set; }

        /// <summary>
        /// 收货人固定电话
        /// </summary>
        public string BuyerTelephone { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.Nullable<System.DateTime> CreatedOn { get; set; }

        /// <summary>
        /// 订单运单号
        /// </summary>
        public string DeliveryBillNo { get; set; }

        /// <summary>
        /// 订单物流名称
        /// </summary>
        public string DeliveryCarrierName { get; set; }

        /// <summary>
        /// 订单物流商家号
        /// </summary>
        public string DeliveryCarrierNo { get; set; }

        /// <summary>
        /// 订单确认时间
        /// </summary>
        public System.Nullable<System.DateTime> DeliveryConfirmTime { get; set; }

        /// <summary>
        /// 订单其它扩展信息
        /// </summary>
        public string Extras { get; set; }

        /// <summary>
        /// Local record id. It is separate from orderId and JdOrderId.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// 订单ID(京东顺时达)
        /// </summary>
        public long JdOrderId { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public uint ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public System.Nullable<System.DateTime> ModifiedOn { get; set; }

        /// <summary>
        /// 订单时效类型
        /// </summary>
        public int OrderAgingType { get; set; }

        /// <summary>
        /// 运费金额(hwmoney是精度到分的金额存储方式，含包装费、配送费-商品参与的配送费满减优惠价金额、运费活动优惠金额)
        /// </summary>
        public decimal OrderBaseFreightMoney { get; set; }

        /// <summary>
        /// 顾客支付金额(hwmoney是精度到分的金额存储方式，顾客实际支付金额，即在线支付的订单，顾客实际支付的款项)
        /// </summary>
        public decimal OrderBuyerPayableMoney { get; set; }

        /// <summary>
        /// 订单取消原因
        /// </summary>
        public string OrderCancelRemark { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public System.Nullable<System.DateTime> OrderCancelTime { get; set; }

        /// <summary>
        /// 折扣金额(hwmoney是精度到分的金额存储方式，优惠总金额，含商品优惠金额、配送费满减金额、运费优惠金额)
        /// </summary>
        public decimal OrderDiscountMoney { get; set; }

        /// <summary>
        /// 运费(hwmoney是精度到分的金额存储方式，用户实际支付的配送费[未包含优惠]+ 商品参与的配送费满减优惠价金额)
        /// </summary>
        public decimal OrderFreightMoney { get; set; }

        /// <summary>
        /// 订单商品总数
        /// </summary>
        public long OrderNum { get; set; }

        /// <summary>
        /// 订单支付类型 0-货到付款 1-在线支付 2-门店自提
        /// </summary>
        public int OrderPayType { get; set; }

        /// <summary>
        /// 期望送达时间结束
        /// </summary>
        public System.Nullable<System.DateTime> OrderPreEndDeliveryTime { get; set; }

        /// <summary>
        /// 期望送达时间开始
        /// </summary>
        public System.Nullable<System.DateTime> OrderPreStartDeliveryTime { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public System.Nullable<System.DateTime> OrderPurchaseTime { get; set; }

        /// <summary>
        /// 接单时间
        /// </summary>
        public System.Nullable<System.DateTime> OrderStartTime { get; set; }

        /// <summary>
        /// 订单状态 1-待出库 2-变更单 3-已取消，4-已完成
        /// </summary>
        public int OrderStatus { get; set; }

        /// <summary>
        /// 订单总价(含有餐盒等费用，订单费用item总和)
        /// </summary>
        public decimal OrderTotalMoney { get; set; }

        /// <summary>
        /// 机构编码
        /// </summary>
        public string OrgCode { get; set; }

        /// <summary>
        /// 机构ID
        /// </summary>
        public uint OrgId { get; set; }

        /// <summary>
        /// 餐盒金额（hwmoney是精度到分的金额存储方式）
        /// </summary>
        public decimal PackagingMoney { get; set; }

        /// <summary>
        /// 商品信息
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// 商家外部订单号 
        /// </summary>
        public string SrcOrderId { get; set; }

        /// <summary>
        /// 来源订单类型
        /// </summary>
        public string SrcOrderType { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string StationNo { get; set; }

        /// <summary>
        /// 外部门店标，一般是第三方门店ID
        /// </summary>
        public string StationNoIsv { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public sbyte StatusCode { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        public sbyte SyncStatus { get; set; }

        /// <summary>
        /// 商品信息
        /// </summary>
        public List<JdOrderProductViewModel> Products { get; set; }

        /// <summary>
        /// 是否京东闪送订单
        /// </summary>
        public bool IsDjAgingImmediately
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.BusinessTag))
                {
                    // BusinessTag is a list split on ';'. The match is exact per tag, compares the
                    // enum name without regard to case, and does not trim spaces. For example,
                    // "a;DJ_AGING_IMMEDIATELY" gives true, but " dj_aging_immediately" with a
                    // leading space does not.
                    return this.BusinessTag.Split(';').Contains(JdTakeoutBusinessTag.dj_aging_immediately.ToString(), StringComparer.OrdinalIgnoreCase);
                }

                // A null, empty or whitespace BusinessTag counts as not an immediate order.
                return false;
            }
        }

        #endregion
    }
}
