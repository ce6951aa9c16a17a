using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 套餐分摊方式
    /// </summary>
    public enum PackageAmountApportionmentType
    {
        /// <summary>
        /// 按照商品参考价
        /// </summary>
        [EnumDescription("按照商品参考价")]
        ByDishReference = 1,

        /// <summary>
        /// 按照手动比例
        /// </summary>
        [EnumDescription("按照手动比例")]
        ByManual = 2,
    }
}
