using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
///     优惠计算上下文
///     将异步数据加载和计算结果封装为不可变对象
/// </summary>
public class PromoContext
{
    /// <summary>
    ///     订单信息
    /// </summary>
    public required OrderData Order
    {
        get;
        init;
    }

    /// <summary>
    ///     订单菜品项
    /// </summary>
    public required List<OrderItemData> OrderItems
    {
        get;
        init;
    }

    /// <summary>
    ///     费用项
    /// </summary>
    public required List<OrderFeeData> FeeItems
    {
        get;
        init;
    }

    /// <summary>
    ///     会员卡信息
    /// </summary>
    public CardVModel? CardInfo
    {
        get;
        init;
    }

    /// <summary>
    ///     会员支付状态
    /// </summary>
    public MemberPayStatus MemberPayStatus
    {
        get;
        init;
    }

    /// <summary>
    ///     节假日列表
    /// </summary>
    public List<DateTime>? Holidays
    {
        get;
        init;
    }

    /// <summary>
    ///     渠道类型
    /// </summary>
    public ChannelType ChannelType
    {
        get;
        init;
    }

    /// <summary>
    ///     支付信息
    /// </summary>
    public IEnumerable<ConsumptionPayVModel> Pays
    {
        get;
        init;
    }

    /// <summary>
    ///     请求开始时间（用于判断数据时效性）
    /// </summary>
    public DateTime FetchTime
    {
        get;
        set;
    } = DateTime.Now;
}
