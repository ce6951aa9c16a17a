using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.Track;

/// <summary>
/// 会员-事件类目
/// </summary>
public enum MemberEventCategory
{
    /// <summary>
    /// 页面行为
    /// </summary>
    [Description("页面行为")]
    PageBehavior = 10,

    /// <summary>
    /// 充值
    /// </summary>
    [Description("充值")]
    Recharge = 20,

    /// <summary>
    /// 积分
    /// </summary>
    [Description("积分")]
    Score = 30,

    /// <summary>
    /// 消费
    /// </summary>
    [Description("消费")]
    Consume = 40,

    /// <summary>
    /// 储值消费
    /// </summary>
    [Description("储值消费")]
    BalanceConsume = 45,

    /// <summary>
    /// 券
    /// </summary>
    [Description("券相关")]
    Coupon = 50,

    /// <summary>
    /// 等级变动
    /// </summary>
    [Description("等级变更")]
    LevelChange = 60,

    /// <summary>
    /// 分群
    /// </summary>
    [Description("分群")]
    Crowd = 70
}
