namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 下单或加菜的请求实体
    /// </summary>
    public class IPADDoOrderQueryModel : BaseModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string TableNames { get; set; }
        /// <summary>
        /// 点菜信息,以“|”分割每个菜，以“,”分割每个字段，具体意义为由数量+菜品ID+点菜途径（0为现场下单，1为IPAD下单）+规格Id+中带菜品Id+口味加价金额合并成的字符串.
        /// </summary>
        public string DishInfo { get; set; }
        /// <summary>
        /// 就餐餐台ID列表
        /// </summary>
        public string TableIds { get; set; }
        /// <summary>
        /// 整单令牌
        /// </summary>
        public string OrderToken { get; set; }
        /// <summary>
        /// 订单ID列表
        /// </summary>
        public string DiningOrderIds { get; set; }
    }
}
