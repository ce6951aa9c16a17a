/*
 * Kinds of dish label, each tagged with a fully qualified Description attribute for its display
 * text.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Basic
{
    public enum DishLabelType
    {
        [System.ComponentModel.Description("销售标签")]
        SaleLable = 1,

        [System.ComponentModel.Description("菜品角标")]
        DishSubscript = 2,

        [System.ComponentModel.Description("点餐标签")]
        OrderLabel = 3
    }
}
