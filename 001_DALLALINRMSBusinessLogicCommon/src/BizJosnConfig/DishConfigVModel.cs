using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 菜品配置
/// </summary>
public class DishConfigVModel
{
    /// <summary>
    /// 允许改价
    /// </summary>
    public int IsAllowModifyPrice { get; set; }

    /// <summary>
    /// 后厨打印
    /// </summary>
    public int IsKitPrint { get; set; } = 1;

    /// <summary>
    /// 后厨打印时间段(餐段设置)
    /// </summary>
    public List<DishConfigKitPrintTimespanVModel> KitPrintTimespanList { get; set; }

    /// <summary>
    /// 打印预结单
    /// </summary>
    public int IsPrintPreBill { get; set; } = 1;

    /// <summary>
    /// 打印结账单
    /// </summary>
    public int IsPrintBill { get; set; } = 1;

    /// <summary>
    /// 打印桌台单
    /// </summary>
    public int IsPrintTableBill { get; set; } = 1;

    /// <summary>
    /// 菜品打包盒计算模式
    /// </summary>
    public int PackagePackingBoxMode { get; set; }

    /// <summary>
    /// 打印标签
    /// </summary>
    public int IsAllowPrintLabel { get; set; }

    /// <summary>
    /// 允许单点销售
    /// </summary>
    public int IsAllowAloneSale { get; set; } = 1;


    /// <summary>
    /// 推荐搭配菜品(菜品id为 配置主键菜品 搭配的菜品，不具有双向性)
    /// </summary>
    public List<DishConfigRecommendVModel> RecommendMatchingDishList { get; set; }
}

/// <summary>
/// 后厨打印时间段
/// </summary>
public class DishConfigKitPrintTimespanVModel
{
    //开始时间
    public string BeginTimespan { get; set; }

    //结束时间
    public string EndTimespan { get; set; }
}

/// <summary>
/// 榜单菜品搭配
/// </summary>
public class DishConfigRecommendVModel
{
    //菜品id
    public long DishId { get; set; }

    //规格id
    public long SpecId { get; set; }
}
