using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

/// <summary>
/// 菜品按钮显示文本计算结果
/// </summary>
public class MPosDishOperationDisplayResult
{
    /// <summary>
    /// 菜品操作类型
    /// </summary>
    public DishOperationType OperationType { get; set; }

    /// <summary>
    /// 显示文本
    /// </summary>
    public string DisplayText { get; set; }

    /// <summary>
    /// 按钮是否可用
    /// </summary>
    public bool Enabled { get; set; } = true;
}
