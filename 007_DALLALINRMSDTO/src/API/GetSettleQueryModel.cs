namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 获取结账信息请求模型
    /// </summary>
    public class GetSettleQueryModel : BaseModel {
        /// <summary>
        /// Defaults: dishes are loaded and the order is treated as dine-in unless the caller says
        /// otherwise.
        /// </summary>
        public GetSettleQueryModel() {
            // True by default, so a caller must set false to skip loading dishes.
            AllowGetDish = true;
            // AllowGetPayment keeps its bool default of false.
            IsSnackSettle = false;
        }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 快餐订单标识
        /// </summary>
        public bool IsSnackSettle { get; set; }
        /// <summary>
        /// 是否允许加载菜品信息
        /// </summary>
        public bool AllowGetDish { get; set; }

        /// <summary>
        /// 是否允许加载其他账单
        /// </summary>
        public bool AllowGetPayment { get; set; }
    }
}
