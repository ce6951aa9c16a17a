using Evt.Framework.DataAccess;
using System;
using System.Linq;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// JdTakeoutOrderInfo
	/// </summary>
    [Serializable]
    [TableMapping(TableName = "jd_takeout_order")]
	public class JdTakeoutOrderInfo : Model
	{
        #region Model
        /// <summary>
        /// 是否达到京东配置的订单时效范围
        /// </summary>
        public bool IsDjAgingImmediately
        {
            // True only when BusinessTag lists the dj_aging_immediately tag. Null, empty or
            // whitespace BusinessTag gives false without splitting.
            get
            {
                //共配等级 http://jos.jd.com/standard?menu=8&methodId=2026

                if (!string.IsNullOrWhiteSpace(this.BusinessTag))
                {
                    // Tags are separated by ';' as the BusinessTag column stores them. Empty
                    // pieces from a trailing ';' are kept but never match the tag.
                    var items = this.BusinessTag.Split(';');

                    // The match is whole-token and ignores case, so "LD;DJ_AGING_IMMEDIATELY" is
                    // true, while "dj_aging_immediately_x" or a token with surrounding spaces is
                    // false.
                    return items.Contains(JdTakeoutBusinessTag.dj_aging_immediately.ToString(), StringComparer.OrdinalIgnoreCase);
                }

                // This property has no TableMapping, so it is computed on read and not stored.
                return false;
            }
        }

        /// <summary>
        /// TakeoutOrderId is the primary key of jd_takeout_order; the class also keeps JdOrderId
        /// and DiningOrderId as separate non-key columns.
        /// </summary>
        [TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
        public int TakeoutOrderId { get; set; }
        /// <summary>
        /// 订单号(四个三位数+6位时间串+3位随机数+5位顺序，3位京东pin中ascii码字符的和（财务要求按pin标记流水）) 取app_id+订单时间+订单id
        /// 京东服务单该值不存在
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }
        /// <summary>
        /// LD-物流配 ,DJ-店铺配送 ,SZ-自提 （按 ; 拼接）
        /// </summary>
        [TableMapping(FieldName = "business_tag")]
        public string BusinessTag { get; set; }
        /// <summary>
        /// 配送市
        /// </summary>
        [TableMapping(FieldName = "buyer_city")]
        public string BuyerCity { get; set; }
        /// <summary>
        /// 配送市名称
        /// </summary>
        [TableMapping(FieldName = "buyer_city_name")]
        public string BuyerCityName { get; set; }
        /// <summary>
        /// 配送国
        /// </summary>
        [TableMapping(FieldName = "buyer_country")]
        public string BuyerCountry { get; set; }
        /// <summary>
        /// 配送国名称
        /// </summary>
        [TableMapping(FieldName = "buyer_country_name")]
        public string BuyerCountryName { get; set; }
        /// <summary>
        /// 配送完整地址
        /// </summary>
        [TableMapping(FieldName = "buyer_full_address")]
        public string BuyerFullAddress { get; set; }
        /// <summary>
        /// 收货人
        /// </summary>
        [TableMapping(FieldName = "buyer_full_name")]
        public string BuyerFullName { get; set; }
        /// <summary>
        /// 购买人手机
        /// </summary>
        [TableMapping(FieldName = "buyer_mobile")]
        public string BuyerMobile { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "buyer_remark")]
        public string BuyerRemark { get; set; }
        /// <summary>
        /// 购买人固定电话
        /// </summary>
        [TableMapping(FieldName = "buyer_telephone")]
        public string BuyerTelephone { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime? CreatedOn { get; set; }
        /// <summary>
        /// 配送单号
        /// </summary>
        [TableMapping(FieldName = "delivery_bill_no")]
        public string DeliveryBillNo { get; set; }
        /// <summary>
        /// 配送厂商名称
        /// </summary>
        [TableMapping(FieldName = "delivery_carrier_name")]
        public string DeliveryCarrierName { get; set; }
        /// <summary>
        /// 配送厂商ID
        /// </summary>
        [TableMapping(FieldName = "delivery_carrier_no")]
        public string DeliveryCarrierNo { get; set; }
        /// <summary>
        /// 配送商妥投时间
        /// </summary>
        [TableMapping(FieldName = "delivery_confirm_time")]
        public DateTime? DeliveryConfirmTime { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        [TableMapping(FieldName = "extras")]
        public string Extras { get; set; }
        /// <summary>
        /// JDorderID(服务单ID)
        /// </summary>
        [TableMapping(FieldName = "jd_order_id")]
        public long JdOrderId { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public uint ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime? ModifiedOn { get; set; }
        /// <summary>
        /// 0 普通（默认类型） 1 即时配
        /// </summary>
        [TableMapping(FieldName = "order_aging_type")]
        public int OrderAgingType { get; set; }
        /// <summary>
        /// 基础运费金额内部结算，不需要商家关注此字段
        /// </summary>
        [TableMapping(FieldName = "order_base_freight_money")]
        public decimal OrderBaseFreightMoney { get; set; }
        /// <summary>
        /// 【扣除优惠券之后的订单实付金额】订单总金额-订单优惠金额-平台优惠金额+订单运费，buyer_payable_money=total_money-discount_money-platform_discount_money+freight_money
        /// </summary>
        [TableMapping(FieldName = "order_buyer_payable_money")]
        public decimal OrderBuyerPayableMoney { get; set; }
        /// <summary>
        /// 取消原因
        /// </summary>
        [TableMapping(FieldName = "order_cancel_remark")]
        public string OrderCancelRemark { get; set; }
        /// <summary>
        /// 取消时间
        /// </summary>
        [TableMapping(FieldName = "order_cancel_time")]
        public DateTime? OrderCancelTime { get; set; }
        /// <summary>
        /// 订单优惠金额
        /// </summary>
        [TableMapping(FieldName = "order_discount_money")]
        public decimal OrderDiscountMoney { get; set; }
        /// <summary>
        /// 客户实际支付运费金额,订单总运费实际为9.99，而配送是免费减免的，运费补贴为9.99，那么配送费减免为-9.99
        /// </summary>
        [TableMapping(FieldName = "order_freight_money")]
        public decimal OrderFreightMoney { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        [TableMapping(FieldName = "order_num")]
        public long OrderNum { get; set; }
        /// <summary>
        /// 支付类型 1：货到付款；2：在线支付
        /// </summary>
        [TableMapping(FieldName = "order_pay_type")]
        public int OrderPayType { get; set; }
        /// <summary>
        /// 预计送达最后时刻
        /// </summary>
        [TableMapping(FieldName = "order_pre_end_delivery_time")]
        public DateTime? OrderPreEndDeliveryTime { get; set; }
        /// <summary>
        /// 预计送达时间最早时刻
        /// </summary>
        [TableMapping(FieldName = "order_pre_start_delivery_time")]
        public DateTime? OrderPreStartDeliveryTime { get; set; }
        /// <summary>
        /// 客户下单时间，格式为2010-10-11 11:11:11
        /// </summary>
        [TableMapping(FieldName = "order_purchase_time")]
        public DateTime? OrderPurchaseTime { get; set; }
        /// <summary>
        /// 订单开始时间
        /// </summary>
        [TableMapping(FieldName = "order_start_time")]
        public DateTime? OrderStartTime { get; set; }
        /// <summary>
        /// 订单状态 1 下单未付款 2 下单成功 3 京东物流确认 3.6 确认出货 4 等待配送 5 配送中6 买家拒收7 买家拒收待终审8 配送完成 24 全部出库完成 9 已取消（运营人员取消）21 京东仓已取消 15 京东仓-出库取消 10 等待审核 91 自提待审核 25 客户端确认收货
        /// </summary>
        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }
        /// <summary>
        /// TakeoutOrderStatus is a separate column from OrderStatus, so a change to one is not
        /// reflected in the other.
        /// </summary>
        [TableMapping(FieldName = "takeout_order_status")]
        public int TakeoutOrderStatus { get; set; }
        /// <summary>
        /// 【总金额】订单商品总金额总额（含商品价和打包费，不含运费）
        /// </summary>
        [TableMapping(FieldName = "order_total_money")]
        public decimal OrderTotalMoney { get; set; }
        /// <summary>
        /// 配送站编号
        /// </summary>
        [TableMapping(FieldName = "org_code")]
        public string OrgCode { get; set; }
        /// <summary>
        /// 配送站ID
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public uint OrgId { get; set; }
        /// <summary>
        /// 打包金额
        /// </summary>
        [TableMapping(FieldName = "packaging_money")]
        public decimal PackagingMoney { get; set; }
        /// <summary>
        /// 商品信息。商品信息编码方式为: id1,num1,price1;id2,num2,price2。单个商品之间用“;” 分隔，商品ID，商品数量，商品单价之间通过 “,” 分隔。
        /// </summary>
        [TableMapping(FieldName = "product")]
        public string Product { get; set; }
        /// <summary>
        /// [对接的时候最重要]商家ERP的ID,用来与京东服务单进行对应
        /// </summary>
        [TableMapping(FieldName = "src_order_id")]
        public string SrcOrderId { get; set; }
        /// <summary>
        /// 订单类型 LBP：常低配单   DYJ-达达配送   共配，当order_statue=91时为到家业务到店自提待审核订单。 当order_status=92 时，为到店业务到家业务有库存待发货订单
        /// </summary>
        [TableMapping(FieldName = "src_order_type")]
        public string SrcOrderType { get; set; }
        /// <summary>
        /// 配送站编号
        /// </summary>
        [TableMapping(FieldName = "station_no")]
        public string StationNo { get; set; }
        /// <summary>
        /// 商家自有配送站ID
        /// </summary>
        [TableMapping(FieldName = "station_no_isv")]
        public string StationNoIsv { get; set; }
        /// <summary>
        /// 实体状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }
        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
	    #endregion Model
    }
}
