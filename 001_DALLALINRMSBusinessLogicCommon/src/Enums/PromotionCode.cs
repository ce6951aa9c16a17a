using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 优惠方式编码-全局唯一：1100_0001  商家省钱方式=11  活动来源=00  具体的优惠方式=001  用户扩展带2位=01
/// 用户扩展位第一位定义不同的平台优惠 第二位定义自定义
/// 比如
/// 自定义企业优惠方式：自定义方式=1 平台来源=1 具体的优惠方式=001
///  自定义企业优惠方式：   自定义方式=0 平台来源=0 具体的优惠方式=003
/// </summary>
public enum PromotionCode
{
    /// <summary>
    /// Codes are seven-digit numbers whose leading two digits mark the group: 10 manual, 30
    /// activity, 40 member, 50 coupon, 60 platform, 70 payment, 80 platform fee. For example,
    /// 7000011 splits as 70_00_11.
    /// </summary>
    None = 0,
    /// <summary>
    /// 手动优惠--手动赠送 10_00_01
    /// </summary>
    [Description("手动赠送")]
    POS_MANUAL_FREE = 1000001,
    /// <summary>
    /// 手动优惠--手动单品折扣 10_00_02
    /// </summary>
    [Description("手动单品折扣")]
    POS_SINGLE_MANUAL_DISCOUNT = 1000002,

    /// <summary>
    /// 手动优惠--手动整单折扣 10_00_04
    /// </summary>
    [Description("手动整单折扣")]
    POS_WHOLE_MANUAL_DISCOUNT = 1000004,

    /// <summary>
    /// 手动优惠--手动单品减免 10_00_06
    /// </summary>
    [Description("手动单品减免")]
    POS_SINGLE_MANUAL_REDUCE = 1000006,

    /// <summary>
    /// 手动优惠--手动整单减免 10_00_07
    /// </summary>
    [Description("手动整单减免")]
    POS_WHOLE_MANUAL_REDUCE = 1000007,

    /// <summary>
    /// 手动优惠--自动舍入 10_01_01
    /// </summary>
    [Description("自动舍入")]
    POS_AUTO_ROUNDOFF = 1000101,

    /// <summary>
    /// 手动优惠--手动舍入 10_01_02
    /// </summary>
    [Description("手动舍入")]
    POS_MANUAL_ROUNDOFF = 1000102,

    /// <summary>
    /// 手动优惠--免单 10_01_03
    /// </summary>
    [Description("免单")]
    POS_FREE_ORDER = 1000103,

    /// <summary>
    /// 促销活动优惠--特价优惠  30_00_01
    /// </summary>
    [Description("特价优惠")]
    ACTIVITE_SPECIAL_PRICE = 3000001,

    /// <summary>
    /// 促销活动优惠--整单折扣优惠 30_00_03
    /// </summary> 
    [Description("整单折扣优惠")]
    ACTIVITE_WHOLE_DISCOUNT = 3000003,

    /// <summary>
    /// 促销活动优惠--类别折扣优惠 30_00_04
    /// </summary> 
    [Description("类别折扣优惠")]
    ACTIVITE_CATEGORY_DISCOUNT = 3000004,

    /// <summary>
    /// 促销活动优惠--菜品折扣优惠 30_00_05
    /// </summary> 
    [Description("菜品折扣优惠")]
    ACTIVITE_SINGLE_DISCOUNT = 3000005,

    /// <summary>
    /// 促销活动优惠--满减优惠 30_00_06
    /// </summary>
    [Description("满减优惠")]
    ACTIVITE_FULL_REDUCE = 3000006,

    /// <summary>
    /// 促销活动优惠--会员日优惠 40_00_01
    /// </summary> 
    [Description("会员日优惠")]
    ACTIVITE_MEMBER_DAY = 4000001,

    /// <summary>
    /// 促销活动优惠--会员价优惠 40_00_02
    /// </summary> 
    [Description("会员价优惠")]
    ACTIVITE_MEMBER_PRICE = 4000002,

    /// <summary>
    /// 促销活动优惠--优惠券 50_00_01
    /// </summary> 
    [Description("优惠券")]
    COUPON = 5000001,

    /// <summary>
    /// 平台补贴优惠--美团券 60_00_01
    /// </summary>
    [Description("美团商家优惠")]
    MEITUAN_MERCHANT_PROMO = 6000001,

    /// <summary>
    /// 平台补贴优惠--饿了么 60_00_02   
    /// </summary>
    [Description("淘宝闪购优惠")]
    ELEME_PROMO = 6000002,

    /// <summary>
    /// 支付优惠--抵用券 70_00_01
    /// </summary>
    [Description("抵用券")]
    PAY_CASH_COUPON_PROMO = 7000001,


    /// <summary>
    /// 支付优惠--抵用券 70_00_10
    /// </summary>
    [Description("美团券支付优惠")]
    PAY_GROUP_MeiTuan_COUPON_PROMO = 7000010,

    /// <summary>
    /// 支付优惠--抵用券 70_00_11
    /// </summary>
    [Description("抖音券支付优惠")]
    PAY_GROUP_DouYin_COUPON_PROMO = 7000011,

    /// <summary>
    /// 支付优惠--抵用券 70_00_12
    /// </summary>
    [Description("淘宝券支付优惠")]
    PAY_GROUP_TaoBao_COUPON_PROMO = 7000012,

    /// <summary>
    /// 支付优惠--抵用券 70_00_13
    /// </summary>
    [Description("京东券支付优惠")]
    PAY_GROUP_JingDong_COUPON_PROMO = 7000013,

    /// <summary>
    /// 支付优惠--抵用券 70_00_14
    /// </summary>
    [Description("高德券支付优惠")]
    PAY_GROUP_GaoDe_COUPON_PROMO = 7000014,


    /// <summary>
    /// 支付优惠--商家优惠 70_00_03
    /// </summary>
    [Description("支付商家优惠")]
    PAY_MERCHANT_PROMO = 7000003,

    /// <summary>
    /// 支付优惠--积分 70_00_04
    /// </summary>
    [Description("积分支付优惠")]
    PAY_MEMBER_SCORE_PROMO = 7000004,


    /// <summary>
    /// 平台服务费--团购服务费 80_00_01
    /// </summary>
    [Description("团购抽佣优惠")]
    GROUP_COMMISSION_PROMO = 8000001,

    /// <summary>
    /// 平台服务费--外卖服务费 80_00_02
    /// </summary>
    [Description("美团外卖抽佣优惠")]
    MEITUAN_TAKEOUT_COMMISSION_PROMO = 8000002,

    /// <summary>
    /// 平台服务费--外卖服务费 80_00_03
    /// </summary>
    [Description("淘宝外卖抽佣优惠")]
    TAOBAO_COMMISSION_PROMO = 8000003,

    /// <summary>
    /// 平台服务费--外卖服务费 80_00_04
    /// </summary>
    [Description("京东外卖抽佣优惠")]
    JINDONG_COMMISSION_PROMO = 8000004,
}
