/*
 * Flat spec row with a numeric IsDefault where DishSpecModel uses a bool. Besides DishPrice it has
 * five numbered prices whose meaning is not set here. Packing box fields use a dish id and count.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

[Serializable]
public class DishSpecViewModel
{
    public DishSpecViewModel()
    {
    }

    public long Id { get; set; }

    public long SpecId { get; set; }

    public string SpecName { get; set; }

    public string SpecSerial { get; set; }

    public long DishId { get; set; }

    /// <summary>
    /// Integer flag here, so code moving values to or from DishSpecModel.IsDefault must convert
    /// between int and bool.
    /// </summary>
    public int IsDefault { get; set; }

    public decimal DishPrice { get; set; }

    /// <summary>
    /// 标准预估成本，目前只有中台在维护
    /// </summary>
    public decimal EstimatedCosts { get; set; } = 0;

    /// <summary>
    /// 包装盒Id
    /// </summary>
    public long PackingBoxDishId { get; set; }

    /// <summary>
    /// 包装盒数量
    /// </summary>
    public decimal PackingBoxDishNum { get; set; }

    public decimal DishPrice1 { get; set; }

    public decimal DishPrice2 { get; set; }

    public decimal DishPrice3 { get; set; }

    public decimal DishPrice4 { get; set; }

    public decimal DishPrice5 { get; set; }

    public string Barcode { get; set; }

    public int SortIndex { get; set; }
}
