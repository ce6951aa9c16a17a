using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 快餐对菜品操作的权限类型
    /// </summary>
    public enum SnackOrderDishFuncType
    {
        /// <summary>
        /// Implicit numbering runs Delete=1 through HangOrder=13. DishCommissionStaff is pinned to
        /// 16 and PrepareAmount to 17, leaving 14 and 15 unused. OrderMutilDish and IsUrgent then
        /// follow as 18 and 19. Adding a member before a pinned one can collide with 14-16 or shift
        /// later values, so append at the end. Order and numbers differ from
        /// RestaurantOrderDishFuncType (for example, Delete is 1 here and 2 there), so convert by
        /// name rather than by value.
        /// </summary>
        None = 0,
        /// <summary>
        /// 删除
        /// </summary>
        [Description("删除")]
        Delete,
        /// <summary>
        /// 退菜
        /// </summary>
        [Description("退菜")]
        ReturnDish,
        /// <summary>
        /// 编辑菜品规格
        /// </summary>
        [Description("规格")]
        Spec,
        /// <summary>
        /// 点菜时选做法和加料
        /// </summary>
        [Description("做法_加料")]
        Cooking_Feeding,
        /// <summary>
        /// 单品备注
        /// </summary>
        [Description("单品备注")]
        ItemRemarks,
        /// <summary>
        /// 改价
        /// </summary>
        [Description("改价")]
        EditPrice,
        /// <summary>
        /// 打包
        /// </summary>
        [Description("打包")]
        Pack,
        /// <summary>
        /// 打折(单品)
        /// </summary>
        [Description("单品折扣")]
        ItemDiscount,
        /// <summary>
        /// 赠送(赠菜)
        /// </summary>
        [Description("赠送")]
        Give,
        /// <summary>
        /// 修改重量
        /// </summary>
        [Description("修改重量")]
        EditWeigh,
        /// <summary>
        /// 拆菜
        /// </summary>
        [Description("拆菜")]
        DismantleDish,
        /// <summary>
        /// 整单备注
        /// </summary>
        [Description("整单备注")]
        OrderRemark,
        /// <summary>
        /// 挂单
        /// </summary>
        [Description("挂单")]
        HangOrder,
        /// <summary>
        /// 菜品提成
        /// </summary>
        [Description("菜品提成人")]
        DishCommissionStaff = 16,
        /// <summary>
        /// 押金
        /// </summary>
        [Description("押金")]
        PrepareAmount = 17,
        /// <summary>
        /// 一品多吃
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("一品多吃")]
        OrderMutilDish,
        /// <summary>
        /// 催菜
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("加急")]
        IsUrgent,
    }
}
