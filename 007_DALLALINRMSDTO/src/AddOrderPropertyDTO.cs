using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Optional settings for a new order. Default() fills only the source, property and table flag;
    /// MainTableId and MainOrder stay 0 and null.
    /// </summary>
    public class AddOrderPropertyDTO
    {
        /// <summary>
        /// 订单默认属性
        /// </summary>
        /// <returns>默认属性DTO</returns>
        public static AddOrderPropertyDTO Default()
        {
            return new AddOrderPropertyDTO()
            {
                orderSource = OrderSourceType.None//默认
                ,orderProperty = OrderPropertyType.Normal//默认
                ,isCutTable = false//默认
            };
        }

        /// <summary>
        /// 默认订单来源
        /// </summary>
        public OrderSourceType orderSource { get; set; }
        /// <summary>
        /// 默认订单性质
        /// </summary>
        public OrderPropertyType orderProperty { get; set; }
        /// <summary>
        /// 默认并台
        /// </summary>
        public bool isCutTable { get; set; }
        /// <summary>
        /// 主台Id
        /// </summary>
        public int MainTableId { get; set; }
        /// <summary>
        /// 主订单
        /// </summary>
        public DiningOrderInfo MainOrder { get; set; }
    }
}
