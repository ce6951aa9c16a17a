/*
 * Holds one dish specification: name, barcode, packing box, price, cost and ordering quantities.
 * IsDefault marks the spec treated as the dish default. SortIndex orders specs in descending
 * order. StartNum and StepNum give the minimum order and the increment.
 */
using Mapster;
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

[Serializable]
[GenerateMapper]
public class DishSpecModel
{
    // 规格名称
    public string SpecName { get; set; } = "";

    // 条码(用于称重时的搜索，打印标签条码)
    public string Barcode { get; set; } = "";

    // 包装盒Id
    public long PackingBoxId { get; set; }

    // 包装盒数量
    public decimal PackingBoxNum { get; set; }

    /// <summary>
    /// 0 - 否，1 - 是
    /// </summary>
    public bool IsDefault { get; set; } = false;

    // 原始价格用于循环拷贝数据
    [Mapster.AdaptMember(nameof(OriginPrice))]
    public decimal OriginPrice { get; set; } = 0;

    // 规格ID
    public long SpecId { get; set; }

    // 排序，降序
    public decimal SortIndex { get; set; } = 0;

    // 预估成本
    public decimal EstimatedCosts { get; set; } = 0;

    // 起售份数
    public decimal StartNum { get; set; }

    // 步长（每次增加的量）
    public decimal StepNum { get; set; }

    public decimal SaleShowDefaultCount { get; set; } = 0;
}
