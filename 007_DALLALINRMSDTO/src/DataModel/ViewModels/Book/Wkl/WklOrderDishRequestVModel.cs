namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl;

/// <summary>
/// 点菜做法请求视图
/// </summary>
public class WklOrderDishRequestVModel
{
    /// <summary>
    /// 做法APIID
    /// </summary>
    public string method_idapi { get; set; } = null!;
    /// <summary>
    /// 做法菜品名
    /// </summary>
    public string method_name { get; set; } = null!;
    /// <summary>
    /// 0单价计算方式
    ///0-不加价、1-菜品数量变化只乘以系数、2-菜品数量变化便会递增
    /// </summary>
    public int method_addpricetype { get; set; }
    /// <summary>
    /// 做法价格
    /// </summary>
    public decimal method_addpricevalue { get; set; }
}
