
namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Saleout
{
    /// <summary>
    /// 售罄检查结果对象
    /// </summary>
    public class SaleoutCheckResult
    {
        /// <summary>
        /// 检查是否售罄
        /// </summary>
        public bool IsSaleout { get; set; }
        /// <summary>
        /// 剩余可用数量
        /// </summary>
        public decimal LeftNum { get; set; } = decimal.MinusOne;
        /// <summary>
        /// 售罄配置
        /// </summary>
        public SaleOutVModel Saleout { get; set; }

        /// <summary>
        /// 空的返回值，说明：无售罄配置或者无售罄信息，可以正常售卖
        /// </summary>
        public static readonly SaleoutCheckResult Empty = new SaleoutCheckResult()
        {
            IsSaleout= false,
            LeftNum= decimal.MinusOne,
            Saleout= null,
        };
    }
}
