namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 套餐金额分摊方式（菜品的 package_amount_apportionment_type）
/// </summary>
public enum OrderDishPackageAmountApportionmentType
{
    /// <summary>
    /// 按照商品参考价
    /// </summary>
    YuanJia = 1,

    /// <summary>
    /// 按照手动比例
    /// </summary>
    DishPrice = 2,

    /// <summary>
    /// 按照子菜品售价
    /// </summary>
    SubitemPrice = 3
}
