namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 固定的 SpecialId 类型
/// </summary>
public enum SpecialIdEnum
{
    /// <summary>
    /// 第三方平台默认菜品ID
    /// </summary>
    ThirdTakeoutDefaultDishId = 90000000,
    /// <summary>
    /// 第三方平台默认菜品规格ID
    /// </summary>
    ThirdTakeoutDefaultSpecId = 90000001,
    /// <summary>
    /// 第三方平台默认菜品小类ID
    /// </summary>
    ThirdTakeoutDefaultSmallTypeId = 90000002,
    /// <summary>
    /// 第三方平台默认菜品大类ID
    /// </summary>
    ThirdTakeoutDefaultBigTypeId = 90000003,
    /// <summary>
    /// 第三方平台默认加料大类ID
    /// </summary>
    ThirdTakeoutDefaultFeedingBigTypeId = 90000004,
    /// <summary>
    /// 第三方平台默认加料小类ID
    /// </summary>
    ThirdTakeoutDefaultFeedingSmallTypeId = 90000005,
    /// <summary>
    /// 第三方平台默认加料菜品ID
    /// </summary>
    ThirdTakeoutDefaultFeedingDishId = 90000006,
    /// <summary>
    /// 第三方平台默认加料菜品规格ID
    /// </summary>
    ThirdTakeoutDefaultFeedingSpecId = 90000007,
    /// <summary>
    /// 第三方平台默认做法ID
    /// </summary>
    ThirdTakeoutDefaultFeedingRequestTypeId = 90000008,
    /// <summary>
    /// 第三方平台默认烹饪方式ID
    /// </summary>
    ThirdTakeoutCookingId = 90000009,
    /// <summary>
    /// 第三方平台默认烹饪方式类型ID
    /// </summary>
    ThirdTakeoutCookingTypeId = 90000010,
    /// <summary>
    /// 第三方平台默认加料ID
    /// </summary>
    ThirdTakeoutDefaultFeedingId = 90000011,
}
