using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl;

/// <summary>
/// 点菜记录
/// </summary>
public class WklOrderDishVModel
{
    /// <summary>
    /// 点菜记录id
    /// </summary>
    public int menuorder_id { get; set; }
    /// <summary>
    /// 菜品sku名称
    /// </summary>
    public string menuorder_menuname { get; set; } = null!;
    /// <summary>
    /// 单位
    /// </summary>
    public string menuorder_menuunit1 { get; set; } = null!;
    /// <summary>
    /// 菜品分类幷ID
    /// </summary>
    public string menuorder_cateidapi { get; set; } = null!;
    /// <summary>
    /// 菜品类型ID
    /// </summary>
    public string menuorder_menuidapi { get; set; } = null!;
    /// <summary>
    /// 规格名称
    /// </summary>
    public string menuorder_menuitemname { get; set; } = null!;
    /// <summary>
    /// 规格ID
    /// </summary>
    public string menuorder_menuitemidapi { get; set; } = null!;
    /// <summary>
    /// 数量
    /// </summary>
    public decimal menuorder_numbe { get; set; }
    /// <summary>
    /// 单价
    /// </summary>
    public decimal menuorder_price { get; set; }
    /// <summary>
    /// 备注
    /// </summary>
    public string menuorder_memo { get; set; } = null!;
    /// <summary>
    /// 做法lits
    /// </summary>
    public List<WklOrderDishRequestVModel> menuorder_methodlist { get; set; } = null!;
    /// <summary>
    /// 默认0 自增ID；如果是新加点菜传此字段为1
    /// 测试：系统自增ID
    /// </summary>
    public int menuorder_istmp {get; set; }
    /// <summary>
    /// 套餐id
    /// </summary>
    public string menuorder_pkgid { get; set; } = null!;
    /// <summary>
    /// 套餐List
    /// </summary>
    public List<WklOrderDishVModel>? children { get; set; }
}
