/*
 * Carries the ID and name of one dining remark extra value.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Order;

/// <summary>
/// 用餐备注附加值
/// </summary>
public class TableRemarkExtraVModel
{
    public long Id { get; set; }

    public string Name { get; set; }
}
