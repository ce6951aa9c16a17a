using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.KDS;

/// <summary>
/// 换档 ViewModel
/// </summary>
public class KdsOrderDishCrossStageViewModel
{
    /// <summary>
    /// 明细ID
    /// </summary>
    public long OrderDishId { get; set; }

    /// <summary>
    /// 要换到的目标阶段
    /// </summary>
    public CrossDishFlowStatus CrossStage { get; set; }

    /// <summary>
    /// 换档模式：0-上菜模式，1-推送模式
    /// </summary>
    public int CrossMode { get; set; }
}
