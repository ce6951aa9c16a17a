#region using

using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 线上订单菜品
/// </summary>
public class OlDishExtraConfig
{
    /// <summary>
    /// 线上订单Id
    /// </summary>
    public long OrderFansId { get; set; }

    /// <summary>
    /// 订单类型
    /// </summary>
    public ThirdPlatformType ThirdPlatformType { get; set; }

    /// <summary>
    /// 第三方套餐子菜品列表
    /// </summary>
    public string PackageSubDishListJson { get; set; } = string.Empty;

    /// <summary>
    /// 第三方优惠券码
    /// </summary>
    public string ThirdCouponCode { get; set; } = string.Empty;

    /// <summary>
    /// 第三方优惠券信息
    /// </summary>
    public string ThirdCouponInfo { get; set; } = string.Empty;
}
