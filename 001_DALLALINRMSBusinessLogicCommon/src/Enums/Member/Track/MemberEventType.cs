using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.Track;

/// <summary>
/// 会员维度，发生的事件标识类型
/// </summary>
public enum MemberEventType
{
    /// <summary>
    /// 无
    /// </summary>
    [Description("无")]
    None = 0,

    #region 页面事件
    /// <summary>
    /// 非会员访问
    /// </summary>
    [Description("非会员访问")]
    CustomerVisit = 1,
    #endregion


    #region 充值相关类型
    /// <summary>
    /// 会员自由充值
    /// </summary>
    [Description("会员自由充值")]
    MemberRecharge = 400,

    /// <summary>
    /// 会员活动充值
    /// </summary>
    [Description("会员活动充值")]
    MemberActivityRecharge = 401,

    /// <summary>
    /// 会员充值退款
    /// </summary>
    [Description("会员充值退款")]
    MemberRechargeRefund = 402,

    /// <summary>
    /// 礼品卡售卖
    /// </summary>
    [Description("礼品卡售卖")]
    GiftMemberSales = 403,

    /// <summary>
    /// 会员卡售卖
    /// </summary>
    [Description("会员卡售卖")]
    MemberCardSales = 404,

    /// <summary>
    /// 批量充值
    /// </summary>
    [Description("批量充值")]
    BatchRecharge = 405,

    /// <summary>
    /// 售卡并充值
    /// </summary>
    [Description("会员卡售卖并充值")]
    MemberCardSaleAndRecharge = 406,

    /// <summary>
    /// 固定档位充值
    /// </summary>
    [Description("固定档位充值")]
    TopPositionRecharge = 407,

    /// <summary>
    /// 余额调整(储值)
    /// </summary>
    [Description("余额调整(增加)")]
    ManageBalanceStored = 410,

    /// <summary>
    /// 余额调整(扣减)
    /// </summary>
    [Description("余额调整(减少)")]
    ManageBalanceDeduct = 411,

    /// <summary>
    /// 余额导入调整(储值)
    /// </summary>
    [Description("余额导入调整(增加)")]
    ManageBalanceImportStored = 412,

    /// <summary>
    /// 余额导入调整(扣减)
    /// </summary>
    [Description("余额导入调整(减少)")]
    ManageBalanceImportDeduct = 413,
    #endregion

    #region 积分相关类型
    /// <summary>
    /// 积分调整(添加)
    /// </summary>
    [Description("积分调整(添加)")]
    ManageScoreStored = 420,

    /// <summary>
    /// 积分调整(扣除)
    /// </summary>
    [Description("积分调整(扣除)")]
    ManageScoreDeduct = 421,

    /// <summary>
    /// 积分抵现
    /// </summary>
    [Description("积分抵现")]
    ScoreOffset = 422,

    /// <summary>
    /// 积分抵现退回
    /// </summary>
    [Description("积分抵现退回")]
    ScoreOffsetRefund = 423,

    /// <summary>
    /// 消费赠送积分
    /// </summary>
    [Description("消费赠送积分")]
    ConsumeScoreGive = 424,

    /// <summary>
    /// 消费赠送积分退回
    /// </summary>
    [Description("消费赠送积分退回")]
    ConsumeScoreGiveRefund = 425,
    #endregion

    #region 售卡相关类型
    /// <summary>
    /// 礼品卡售卡
    /// </summary>
    [Description("礼品卡")]
    GiftCard = 430,

    /// <summary>
    /// 礼品卡退款
    /// </summary>
    [Description("礼品卡退款")]
    GiftCardRefund = 431,

    /// <summary>
    /// 礼品卡充值
    /// </summary>
    [Description("礼品卡充值")]
    GiftCardRecharge = 432,

    /// <summary>
    /// 礼品卡售卖并充值
    /// </summary>
    [Description("礼品卡售卖并充值")]
    GiftCardSaleAndRecharge = 433,

    /// <summary>
    /// 权益卡售卡
    /// </summary>
    [Description("权益卡")]
    EquitiesCard = 440,

    /// <summary>
    /// 权益卡退款
    /// </summary>
    [Description("权益卡退款")]
    EquitiesCardRefund = 441,

    /// <summary>
    /// 券包
    /// </summary>
    [Description("券包")]
    CouponPackage = 450,

    /// <summary>
    /// 券包退款
    /// </summary>
    [Description("券包退款")]
    CouponPackageRefund = 451,

    /// <summary>
    /// 优惠券发放
    /// </summary>
    [Description("优惠券发放")]
    CouponPush = 452,
    #endregion

    #region 消费
    /// <summary>
    /// 储值消费成功
    /// </summary>
    [Description("储值消费")]
    BalanceConsume = 460,

    /// <summary>
    /// 储值消费退款
    /// </summary>
    [Description("储值消费退款")]
    BalanceConsumeRefund = 461,
    #endregion

    #region 会员行为
    /// <summary>
    /// 会员开卡
    /// </summary>
    [Description("会员开卡")]
    OpenCard = 470,

    /// <summary>
    /// 会员退卡
    /// </summary>
    [Description("会员退卡")]
    RefundCard = 471,

    /// <summary>
    /// 会员换卡
    /// </summary>
    [Description("会员换卡")]
    ChangeCard = 472,

    /// <summary>
    /// 优惠券核销
    /// </summary>
    [Description("优惠券核销")]
    CouponVerification = 453,
    #endregion

    #region 订单
    /// <summary>
    /// 消费
    /// </summary>
    [Description("会员消费")]
    MemberConsume = 462,

    /// <summary>
    /// 消费退款
    /// </summary>
    [Description("会员消费退款")]
    MemberConsumeRefund = 463,

    #endregion

    #region 等级
    /// <summary>
    /// Values are grouped by tens: 400s are recharge and balance, 420s are score, 430s are gift
    /// cards, 440s are equity cards, 450s are coupon packages and coupons, 460s are consumption,
    /// 470s are card actions, 480s are level changes and 490s are crowds. Declaration order does
    /// not follow value order. CouponVerification is 453 although it is listed under member
    /// behavior. MemberConsume and its refund (462, 463) follow the 460s balance values. Check
    /// every member before picking a new number, because each must stay unique.
    /// </summary>
    [Description("会员升级")]
    MemberLevelUpgrade= 480,

    /// <summary>
    /// Downgrade is adjacent to upgrade, at 481 within the 480s level range.
    /// </summary>
    [Description("会员降级")]
    MemberLevelDowngrade = 481,

    #endregion

    #region 分群
    /// <summary>
    /// 进入人群
    /// </summary>
    [Description("进入人群")]
    CrowdEnter = 490,

    /// <summary>
    /// 离开人群
    /// </summary>
    [Description("离开人群")]
    CrowdExit = 491
    #endregion
}
