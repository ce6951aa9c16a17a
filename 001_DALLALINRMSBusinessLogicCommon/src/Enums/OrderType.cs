namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单类型
/// </summary>
public enum OrderType
{
    /// <summary>
    /// 堂食
    /// </summary>
    DineIn = 1,

    /// <summary>
    /// 整单打包
    /// </summary>
    AllPackage = 2,

    /// <summary>
    /// 部分打包
    /// </summary>
    PartPackage = 3
}
