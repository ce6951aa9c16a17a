using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

/// <summary>
/// 优惠活动分组与关系配置
/// </summary>
public class PromoGroupRelationConfig
{
    /// <summary>
    /// 分组列表
    /// </summary>
    public List<PromoGroupDefine> Groups { get; set; } = new List<PromoGroupDefine>();

    /// <summary>
    /// 组间关系列表
    /// </summary>
    public List<GroupRelationItem> GroupRelations { get; set; } = new List<GroupRelationItem>();

    /// <summary>
    /// 类型级关系列表
    /// </summary>
    public List<TypeRelationItem> TypeRelations { get; set; } = new List<TypeRelationItem>();
}

/// <summary>
/// 优惠活动分组定义
/// </summary>
public class PromoGroupDefine
{
    /// <summary>
    /// 分组ID
    /// </summary>
    public long GroupId { get; set; }
    /// <summary>
    /// 分组名称
    /// </summary>
    public string GroupName { get; set; }
    /// <summary>
    /// 组内策略
    /// </summary>
    public GroupIntraPolicy IntraPolicy { get; set; }
}

/// <summary>
/// 优惠活动组间关系项
/// </summary>
public class GroupRelationItem
{
    /// <summary>
    /// 分组A ID
    /// </summary>
    public long GroupIdA { get; set; }
    /// <summary>
    /// 分组B ID
    /// </summary>
    public long GroupIdB { get; set; }
    /// <summary>
    /// 关系类型
    /// </summary>
    public PromoRelationType Relation { get; set; }
}

/// <summary>
/// 优惠活动类型级关系项
/// </summary>
public class TypeRelationItem
{
    /// <summary>
    /// 活动编码A
    /// </summary>
    public PromotionCode PromoCodeA { get; set; }
    /// <summary>
    /// 活动编码B
    /// </summary>
    public PromotionCode PromoCodeB { get; set; }
    /// <summary>
    /// 关系类型
    /// </summary>
    public PromoRelationType Relation { get; set; }
}
