using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 条码（付款码）支付请求
    /// </summary>
    public class BarCodePayModel
    {
        /// <summary>
        /// 付款码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 订单失效时间
        /// </summary>
        public DateTime ExpireTime { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal GoosNum { get; set; }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public string OperatorId { get; set; }

        /// <summary>
        /// 卖家ID
        /// </summary>
        public string SellerId { get; set; }

        /// <summary>
        /// 支付流水号（商户订单号）
        /// </summary>
        public string SerialNum { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// 终端ID
        /// </summary>
        public string TerminalId { get; set; }

        /// <summary>
        /// 商品明细
        /// </summary>
        public List<GoodDetailInfo> GoodsDetail { get; set; }
    }
}
