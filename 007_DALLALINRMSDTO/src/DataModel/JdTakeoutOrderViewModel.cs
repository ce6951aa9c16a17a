/*
 * Pairs a stored JD takeout order with its product list, which is parsed from the order's Product
 * JSON on first read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>    
    /// 京东订单+商品
    /// </summary>  
    public class JdTakeoutOrderViewModel
    {

        /// <summary>
        /// 订单接单数据
        /// </summary>
        public JdTakeoutOrderInfo Order { get; set; }

        /// <summary>
        /// 商品
        /// </summary>
        private List<JdOrderProductViewModel> _products;
        public List<JdOrderProductViewModel> Products
        {
            get
            {
                if (_products == null)
                {
                    // After parsing, skuJdPrice and canteenMoney are divided by 100 once, so a
                    // stored 1250 becomes 12.50. Caching stops later reads from dividing again. A
                    // list passed to the setter is returned unscaled.
                    _products = JsonConvert.DeserializeObject<List<JdOrderProductViewModel>>(this.Order.Product);
                    _products.ForEach(m =>
                    {
                        m.skuJdPrice = m.skuJdPrice / 100; m.canteenMoney = m.canteenMoney / 100;
                    });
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
