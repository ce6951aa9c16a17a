using DALLALIN.RMS.BusinessLogicCommon.Enums;
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 票券支付信息（云端票券核销后用于结账支付）
/// </summary>
public class TickPaymentModel
{
    /// <summary>
    /// 票券Id
    /// </summary>
    public int TicketId { get; set; }

    /// <summary>
    /// 票券类型Id
    /// </summary>
    public int TicketTypeId { get; set; }

    /// <summary>
    /// 票券类型名称
    /// </summary>
    public string TicketTypeName { get; set; }

    /// <summary>
    /// 票券消费码
    /// </summary>
    public string TicketConsumeNo { get; set; }

    /// <summary>
    /// 票券状态（2 未使用）
    /// </summary>
    public int TicketStatus { get; set; }

    /// <summary>
    /// 票券类型（1、5 为兑换类，不计面额）
    /// </summary>
    public int Pattern { get; set; }

    /// <summary>
    /// 面额
    /// </summary>
    public decimal Amt { get; set; }

    /// <summary>
    /// 售价
    /// </summary>
    public decimal SoldAmt { get; set; }

    /// <summary>
    /// 最低消费金额，-1 不限
    /// </summary>
    public decimal SpendingMoney { get; set; }

    /// <summary>
    /// 最高抵扣金额
    /// </summary>
    public decimal DiscountMaxAmt { get; set; }

    /// <summary>
    /// 每单限用张数，-1 不限
    /// </summary>
    public int PerOrderUseNum { get; set; }

    /// <summary>
    /// 不可同时使用的支付方式Id
    /// </summary>
    public List<int> PaymentPatternLimit { get; set; }

    /// <summary>
    /// 互斥的票券类型Id
    /// </summary>
    public List<int> MutexTicketTypeIds { get; set; }

    /// <summary>
    /// 是否只兑换一份菜品（1 是）
    /// </summary>
    public int UseOneDish { get; set; }

    /// <summary>
    /// 可兑换菜品
    /// </summary>
    public List<TicketExchangeDishModel> ExchangeDishes { get; set; }

    /// <summary>
    /// 发券门店
    /// </summary>
    public int OrgId { get; set; }

    /// <summary>
    /// 会员Id
    /// </summary>
    public int MemberId { get; set; }

    /// <summary>
    /// 核销时间
    /// </summary>
    public DateTime VerifyDate { get; set; }

    /// <summary>
    /// 生效日期
    /// </summary>
    public DateTime ValidBeginDate { get; set; }

    /// <summary>
    /// 过期日期（当天仍可用）
    /// </summary>
    public DateTime ExpriedDate { get; set; }

    /// <summary>
    /// 已占用该券的消费单，0 为未占用
    /// </summary>
    public long ConsumptionId { get; set; }

    /// <summary>
    /// 是否与其他票券互斥（TicketUsingMutexEnabled）
    /// </summary>
    public int IsUsedOther { get; set; }

    /// <summary>
    /// 互斥方式
    /// </summary>
    public TicketUsingMutexType MutexType { get; set; }

    /// <summary>
    /// 可用星期（0 周日，1 周一 ...），为空不限
    /// </summary>
    public List<int> WeekLimit { get; set; }

    /// <summary>
    /// 使用方式（堂食/外带/都可，TicketUsedTypeEnum）
    /// </summary>
    public int UsedType { get; set; }

    /// <summary>
    /// 使用场景（TicketUsageScenarios）
    /// </summary>
    public int UsageScenarios { get; set; }

    /// <summary>
    /// 限定餐台类型，0 不限
    /// </summary>
    public int TableTypeId { get; set; }

    /// <summary>
    /// 是否全部门店可用（TicketUseAllOrgType）
    /// </summary>
    public int UseAllOrg { get; set; }

    /// <summary>
    /// 可用门店，UseAllOrg 为否时有效
    /// </summary>
    public List<int> OrganizationLimit { get; set; }

    /// <summary>
    /// 限定营业时段，0 不限
    /// </summary>
    public int BusinessTimespanId { get; set; }

    /// <summary>
    /// 是否允许与其他优惠同时使用，0 不允许
    /// </summary>
    public int AllowUseWithOtherPreferential { get; set; }

    /// <summary>
    /// 节假日是否可用（EnableOnHolidaysType）
    /// </summary>
    public int EnableOnHolidays { get; set; }
}

/// <summary>
/// 票券可兑换菜品
/// </summary>
public class TicketExchangeDishModel
{
    /// <summary>
    /// 菜品Id
    /// </summary>
    public int DishId { get; set; }

    /// <summary>
    /// 规格（份量）Id
    /// </summary>
    public int UnitId { get; set; }

    /// <summary>
    /// 兑换数量
    /// </summary>
    public decimal DishNum { get; set; }

    /// <summary>
    /// 可兑换范围：按菜类或菜品（份量）允许或排除，为空不限
    /// </summary>
    public List<TicketExchangeDishFilter> Filters { get; set; } = new List<TicketExchangeDishFilter>();
}
