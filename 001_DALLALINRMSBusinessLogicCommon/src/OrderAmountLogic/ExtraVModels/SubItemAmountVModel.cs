namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 子项的状态值
    /// </summary>
    public class SubItemAmountVModel
    {
        /// <summary>
        /// 子菜的点菜单价
        /// </summary>
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 协从菜的点菜单价
        /// </summary>
        public decimal CompOriginAmount { get; set; }

        /// <summary>
        /// 当前子菜和下面所有协从菜的点菜总价
        /// </summary>
        public decimal TotalOriginAmount { get; set; }
    }
}
