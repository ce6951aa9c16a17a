namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

/// <summary>
/// 菜类点击参数 - 用于传递菜类和子类信息
/// </summary>
public class DishTypeClickArg
{
    /// <summary>
    /// 是否显示方案菜
    /// </summary>
    public bool IsShowPlan { get; set; } = false;

    /// <summary>
    /// 大类ID
    /// </summary>
    public long BigDishTypeId { get; set; }

    /// <summary>
    /// 小类ID
    /// </summary>
    public long SmallDishTypeId { get; set; }

    /// <summary>
    /// 是否为活动
    /// </summary>
    public bool IsActivity { get; set; } = false;
}
