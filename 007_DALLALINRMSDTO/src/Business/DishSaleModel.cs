namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 统计类型
    /// </summary>
    public enum SaleReportStatisType
    {
        /// <summary>
        /// 商品大类
        /// </summary>
        [Infrastructure.EnumDescription("商品大类")]
        DishBigType = 1,
        /// <summary>
        /// 商品小类
        /// </summary>
        [Infrastructure.EnumDescription("商品小类")]
        DishSmallType,
        /// <summary>
        /// 出品部统计
        /// </summary>
        [Infrastructure.EnumDescription("出品部")]
        Department,
        /// <summary>
        /// 收银员商品统计
        /// </summary>
        [Infrastructure.EnumDescription("收银员+商品")]
        CashierDish = 5,
        /// <summary>
        /// 收银员+小类统计
        /// </summary>
        [Infrastructure.EnumDescription("收银员+小类")]
        CashierSmalDishType,
        /// <summary>
        /// 收银员+大类统计
        /// </summary>
        [Infrastructure.EnumDescription("收银员+大类")]
        CashierBigDishType
    }

    /// <summary>
    /// 基于商品统计的类型
    /// </summary>
    public enum SaleReportDishQueryType
    {
        /// <summary>
        /// 商品+套餐明细
        /// </summary>
        [Infrastructure.EnumDescription("商品+套餐明细")]
        Dish = 1,
        /// <summary>
        /// 商品+套餐
        /// </summary>
        [Infrastructure.EnumDescription("商品+套餐")]
        DishAndPackageMain,
        /// <summary>
        /// 仅商品
        /// </summary>
        [Infrastructure.EnumDescription("仅商品")]
        OnlyDish
    }
}
