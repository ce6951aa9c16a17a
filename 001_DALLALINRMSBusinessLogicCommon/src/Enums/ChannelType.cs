namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单渠道类型
/// </summary>
public enum ChannelType
{
    /// <summary>
    /// 未知
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// 堂食
    /// </summary>
    DineIn = 1,

    /// <summary>
    /// 扫码点餐
    /// </summary>
    ScanOrder = 2,

    /// <summary>
    /// 预订
    /// </summary>
    BookOrder = 3,

    /// <summary>
    /// 外卖
    /// </summary>
    Takeout = 4,

    /// <summary>
    /// 自提
    /// </summary>
    SelfTakeout = 5,

    /// <summary>
    /// 三方外卖
    /// </summary>
    ThirdTakeout = 6
}
