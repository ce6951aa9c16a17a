using Mapster;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
///     订单操作记录数据实体
/// </summary>
[GenerateMapper]
public class OrderOperateData
{
    /// <summary>
    ///     Id
    /// </summary>
    public long Id
    {
        get;
        set;
    }

    /// <summary>
    ///     品牌Id
    /// </summary>
    public long BrandId
    {
        get;
        set;
    }

    /// <summary>
    ///     机构Id
    /// </summary>
    public long OrgId
    {
        get;
        set;
    }

    /// <summary>
    ///     店铺编码
    /// </summary>
    public string? ShopCode
    {
        get;
        set;
    }

    /// <summary>
    ///     店铺名称
    /// </summary>
    public string? ShopName
    {
        get;
        set;
    }

    /// <summary>
    ///     业务日期
    /// </summary>
    public DateTime BusinessDate
    {
        get;
        set;
    }

    /// <summary>
    ///     菜品订单Id
    /// </summary>
    public long OrderDishId
    {
        get;
        set;
    }

    /// <summary>
    ///     订单Id
    /// </summary>
    public long OrderId
    {
        get;
        set;
    }

    /// <summary>
    ///     消费Id
    /// </summary>
    public long ConsumptionId
    {
        get;
        set;
    }

    /// <summary>
    ///     订单号
    /// </summary>
    public string? ConsumptionSerialNumber
    {
        get;
        set;
    }

    /// <summary>
    ///     操作类型
    /// </summary>
    public int OperateType
    {
        get;
        set;
    }

    /// <summary>
    ///     操作内容
    /// </summary>
    public string? OperateContent
    {
        get;
        set;
    }

    /// <summary>
    ///     操作附加信息
    /// </summary>
    public string? OperateExtra
    {
        get;
        set;
    }

    /// <summary>
    ///     操作人Id
    /// </summary>
    public long StaffId
    {
        get;
        set;
    }

    /// <summary>
    ///     操作人名称
    /// </summary>
    public string? StaffName
    {
        get;
        set;
    }

    /// <summary>
    ///     授权人Id
    /// </summary>
    public int AuthId
    {
        get;
        set;
    }

    /// <summary>
    ///     授权人名称
    /// </summary>
    public string? AuthName
    {
        get;
        set;
    }

    /// <summary>
    ///     操作来源
    /// </summary>
    public string? OperateSource
    {
        get;
        set;
    }

    /// <summary>
    ///     状态码
    /// </summary>
    public int StatusCode
    {
        get;
        set;
    }

    /// <summary>
    ///     创建时间
    /// </summary>
    public DateTime CreatedOn
    {
        get;
        set;
    }
}
