using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 电子菜单 其他配置
/// </summary>
public class EMenuConfigVModel
{
    /// <summary>
    /// 未注册用户是否显示会员价标签
    /// </summary>
    public bool ShowMemberPriceForNonMember { get; set; }

    /// <summary>
    /// 会员价类型 权限 赠送 或者 本金
    /// </summary>
    public int MemberPriceCouponType { get; set; } = 1;

    /// <summary>
    /// 会员价显示的卡类型
    /// </summary>
    public long MemberPriceCardTypeId { get; set; }

    /// <summary>
    /// 首页轮播图
    /// </summary>
    public List<string> OrderFirstHomePageConverImages { get; set; } = new List<string>();
}
