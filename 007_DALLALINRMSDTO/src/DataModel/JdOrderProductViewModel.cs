using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// One product line from a JD order. JSON money fields such as skuJdPrice and canteenMoney are
    /// read as received, and JdTakeoutOrderViewModel then divides them by 100.
    /// </summary>
    [Serializable]
    public class JdOrderProductViewModel
    {
        /// <summary>
        /// 带包装的sku规格（禁止使用单位、规格区分同一SKU），如 100g 瓶装，20支 礼盒
        /// </summary>
        public string skuCostumeProperty { get; set; }
        /// <summary>
        /// 调整单id
        /// </summary>
        public long adjustId { get; set; }
        /// <summary>
        /// skuId(京东id) 如果查询的是普通订单返回：6379359  如果查询的是京邀单返回：7989310:6379359
        /// 不是接京东商品保存0，或者是临时商品，对应京东平台的编号
        /// </summary>
        public long skuId { get; set; }
        /// <summary>
        /// 特殊服务标记,130是满折，818是返现，818，130多种优惠标记用逗号分隔
        /// </summary>
        public string specialServiceTag { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string skuName { get; set; }
        /// <summary>
        /// 商家skuId(商家定义的id) 自营商品需传入
        /// </summary>
        public string skuIdIsv { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal skuJdPrice { get; set; }
        /// <summary>
        /// 进货价格
        /// </summary>
        public decimal skuPurchasePrice { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public int skuCount { get; set; }
        /// <summary>
        /// 调整方式 0:无差异 1:售后退货 2:配送缺货 3: 用户拒收 4:其它
        /// </summary>
        public int adjustMode { get; set; }
        /// <summary>
        /// 条形码
        /// </summary>
        public string upcCode { get; set; }
        /// <summary>
        /// 门店价格
        /// </summary>
        public decimal skuStorePrice { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public decimal skuCostPrice { get; set; }
        /// <summary>
        /// 价格类型类型 0 零售价出售 1 会员价出售
        /// </summary>
        public int promotionType { get; set; }
        /// <summary>
        /// 供应名称
        /// </summary>
        public string supplyName { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string skuTaxRate { get; set; }
        /// <summary>
        /// 优惠编号
        /// </summary>
        public long promotionId { get; set; }
        /// <summary>
        /// 必须包含的配套商品
        /// </summary>
        public string relatedSkus { get; set; }
        /// <summary>
        /// 商品重量
        /// </summary>
        public double skuWeight { get; set; }
        /// <summary>
        /// 此商品可以使用的食堂卡（菜金）的金额
        /// </summary>
        public decimal canteenMoney { get; set; }
        /// <summary>
        /// Null when the JSON leaves it out.
        /// </summary>
        public ProductExtendInfoMap productExtendInfoMap { get; set; }

        [Serializable]
        public class ProductExtendInfoMap
        {
            /// <summary>
            /// 商品spuId
            /// </summary>
            public string spuId { get; set; }
            /// <summary>
            /// 商品外部系统spuId
            /// </summary>
            public string outSpuId { get; set; }
        }
    }
}
