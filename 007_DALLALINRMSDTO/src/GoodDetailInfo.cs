namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 支付宝条码支付的商品明细（字段名与支付宝接口一致）
    /// </summary>
    public class GoodDetailInfo
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        public string goods_id { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string goods_name { get; set; }

        /// <summary>
        /// 商品类目
        /// </summary>
        public string goods_category { get; set; }

        /// <summary>
        /// 商品描述
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
    }
}
