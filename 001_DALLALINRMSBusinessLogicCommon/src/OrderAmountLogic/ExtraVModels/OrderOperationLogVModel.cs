namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

/// <summary>
/// 订单操作日志Model
/// </summary>
public class OrderOperationLogVModel
{
    /// <summary>
    /// 日志级别
    /// </summary>
    public int LogLevel { get; set; }

    /// <summary>
    ///  功能类型编码
    /// </summary>
    public string FunctionType { get; set; }

    /// <summary>
    /// 操作类型编码
    /// </summary>
    public string OperationType { get; set; }

    /// <summary>
    /// 操作员Id
    /// </summary>
    public long OperatorId { get; set; }

    /// <summary>
    /// 操作员名称
    /// </summary>
    public string OperatorName { get; set; }

    /// <summary>
    /// 操作时间
    /// </summary>
    public DateTime OperationTime { get; set; }

    /// <summary>
    /// 授权人Id
    /// </summary>
    public long AuthorizerId { get; set; }

    /// <summary>
    /// 授权人名称
    /// </summary>
    public string AuthorizerName { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Content { get; set; }

    /// <summary>
    /// 营业日
    /// </summary>
    public DateTime BusinessDate { get; set; }

    /// <summary>
    /// 终端名称
    /// </summary>
    public string TerminalName { get; set; }

    /// <summary>
    /// 终端Id
    /// </summary>
    public long TerminalId { get; set; }

    /// <summary>
    /// 终端类型
    /// </summary>
    public int TerminalType { get; set; }

    /// <summary>
    /// 终端类型名称
    /// </summary>
    public string TerminalTypeName { get; set; }

    /// <summary>
    /// 终端设备Mac码
    /// </summary>
    public string TerminalMac { get; set; }

    /// <summary>
    /// 终端IP地址
    /// </summary>
    public string TerminalIp { get; set; }

    /// <summary>
    /// 餐次Id
    /// </summary>
    public long ConsumptionId { get; set; }

    /// <summary>
    /// 餐次流水号
    /// </summary>
    public string ConsumptionSerialNumber { get; set; }

    /// <summary>
    /// 订单Id
    /// </summary>
    public long OrderId { get; set; }

    /// <summary>
    /// 订单流水号
    /// </summary>
    public string OrderSerialNumber { get; set; }

    /// <summary>
    /// 订单明细Id
    /// </summary>
    public long OrderItemId { get; set; }

    /// <summary>
    /// 组唯一标识
    /// </summary>
    public string GroupUniFlag { get; set; }

    /// <summary>
    /// 额外扩展属性（目前暂定明细是一般菜、套餐子菜、加料、搭配）
    /// </summary>
    public string ExtraJson { get; set; }
}
