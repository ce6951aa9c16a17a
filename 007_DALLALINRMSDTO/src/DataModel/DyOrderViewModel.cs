/*
 * Pairs a stored Douyin order with its dish list, which is decoded from the order's products JSON
 * only when first read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 抖音订单+商品
    /// </summary>
    public class DyOrderViewModel
    {
        /// <summary>
        /// 订单接单数据
        /// </summary>
        public DouyinTakeoutOrderInfo Order { get; set; }
        /// <summary>
        /// 商品
        /// </summary>
        private List<DyReceiveOrderViewModel.Product> _products;
        public List<DyReceiveOrderViewModel.Product> Products
        {
            get
            {
                if (_products == null)
                {
                    // Order must be set before the first read. The parsed list is cached, so later
                    // reads skip parsing; if the JSON is the literal null, the field stays null
                    // and the next read parses again.
                    _products = JsonConvert.DeserializeObject<List<DyReceiveOrderViewModel.Product>>(this.Order.products);
                }

                return _products;
            }
            set
            {
                _products = value;
            }
        }
    }
}
