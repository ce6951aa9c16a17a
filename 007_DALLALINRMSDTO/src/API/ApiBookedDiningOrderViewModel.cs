/*
 * Pairs an order id with its dish lines as ApiBookDetailModel records, so each line works out its
 * own Amount.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 即将到时订餐订单
    /// </summary>
    public class ApiBookedDiningOrderViewModel
    {

        /// <summary>
        /// 订单ID
        /// </summary>
        [DataMember]
        public string DiningOrderId { get; set; }

        [DataMember]
        public IList<ApiBookDetailModel> DishList { get; set; }

    }
}
