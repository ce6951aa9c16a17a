using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 整单折扣优惠奖励配置
/// </summary>
public class OrderDiscountRewardConfig
{
    /// <summary>
    /// true：全部菜品；false：部分菜品
    /// </summary>
    public bool IsAllDish { get; set; }

    /// <summary>
    /// 优惠券共享设置
    /// </summary>
    public ShareExcludeType CouponShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 活动共享设置
    /// </summary>
    public ShareExcludeType MemberActivityShareType { get; set; } = ShareExcludeType.NoShare;
    /// <summary>
    /// 计价范围
    /// </summary>
    public PaymentLimitType PaymentLimitType { get; set; }
    /// <summary>
    /// 优惠折扣
    /// </summary>
    public decimal Discount { get; set; }
    /// <summary>
    /// 包含加料
    /// </summary>
    public bool IsHaveFeedingDish { get; set; }
}

/// <summary>
/// Pairs a store with one of its floors; used in ExcludeOrgFloors to exclude a floor in a given
/// store.
/// </summary>
public class OrgFloor
{
    /// <summary>
    /// Store the floor belongs to.
    /// </summary>
    public long OrgId { get; set; }
    
    /// <summary>
    /// Floor inside that store.
    /// </summary>
    public long FloorId { get; set; }
}

/// <summary>
/// 活动菜品
/// </summary>
public class ActivityDish
{
    /// <summary>
    /// 菜品ID
    /// </summary>
    public long DishId { get; set; }

    /// <summary>
    /// 菜品规格ID
    /// </summary>
    public long DishSpecId { get; set; }
}

/// <summary>
/// 活动菜品折扣
/// </summary>
public class ActivityDishDiscount
{
    /// <summary>
    /// 菜品ID
    /// </summary>
    public long DishId { get; set; }

    /// <summary>
    /// 菜品规格ID
    /// </summary>
    public long DishSpecId { get; set; }

    /// <summary>
    /// 折扣
    /// </summary>
    public decimal Discount { get; set; }
}

/// <summary>
/// 活动菜品类别折扣
/// </summary>
public class ActivityDishTypeDiscount
{
    /// <summary>
    /// 菜品类别ID
    /// </summary>
    public long DishTypeId { get; set; }

    /// <summary>
    /// 折扣
    /// </summary>
    public decimal Discount { get; set; }
}
