namespace DALLALIN.RMS.DTO.ViewModel
{
	using Evt.Framework.Common;
	using Evt.Framework.DataAccess;
    using DALLALIN.RMS.DTO.DataModel;

    /// <summary>
    /// Sold-out quantities for one dish portion: the total share and the share still available.
    /// </summary>
    public class DishSaleOutPortionsView
    {
        /// <summary>
        /// 规格ID
        /// </summary>
        public int DishPortionsId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string DishPortionsName { get; set; }

        /// <summary>
        /// 总可用份额
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// 剩余可用份额
        /// </summary>
        public decimal AvailableNum { get; set; }
    }
}
