using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.Interfaces
{
    /// <summary>
    /// Contract for one ordered-dish line. Discount factors use 1 for no discount and turn negative
    /// on a reversed-checkout line. Quantities and amounts are decimal so weighed dishes can hold
    /// fractional counts. Int fields carry codes from the enums in this namespace: IsFreeDish
    /// against IsFreeDishType, TeaType against OrderDishTeaType, and IsConfirmWeight against
    /// OrderDishConfirmWeighType. DishPriceOrg and DishPriceAdd keep the prices as they were at
    /// ordering time, so later menu changes do not alter the line. A returned line points back at
    /// its source through ReturnOrderDishId.
    /// </summary>
    public interface IOrderDishData
    {
        /// <summary>
        ///     点菜明细Id
        /// </summary>
        long OrderDishId { get; set; }

        /// <summary>
        ///     对应菜谱Id
        /// </summary>
        int DishId { get; set; }

        /// <summary>
        ///     点菜菜品的类型，可为空，可以与菜类型ID不一致
        /// </summary>
        int DishTypeId { get; set; }

        /// <summary>
        ///     点单名称
        /// </summary>
        string DishName { get; set; }

        /// <summary>
        ///     点菜单Id
        /// </summary>
        long DiningOrderId { get; set; }

        /// <summary>
        ///     菜单折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        decimal Discount { get; set; }

        /// <summary>
        ///     会员折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        decimal MemberDiscount { get; set; }

        /// <summary>
        ///     （新）普通折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        decimal NormalDiscount { get; set; }

        /// <summary>
        ///     创建的菜品的ID
        /// </summary>
        long BelongOrderDishId { get; set; }

        /// <summary>
        ///     点菜数量
        /// </summary>
        decimal DishNum { get; set; }

        /// <summary>
        ///     做法加价,折后价
        /// </summary>
        decimal CookingPrice { get; set; }

        /// <summary>
        ///     做法加价，实际做法加价（未折扣时等于折后的做法加价）
        /// </summary>
        decimal ActualCookingPrice { get; set; }

        /// <summary>
        ///     菜品价格
        /// </summary>
        decimal DishPrice { get; set; }

        /// <summary>
        ///     套餐菜ID（预留）
        /// </summary>
        int PackageDishId { get; set; }

        /// <summary>
        ///     是否赠送菜 0:非赠送菜 1：赠送（付费）2：赠送（免费）3：可转赠
        /// </summary>
        int IsFreeDish { get; set; }

        /// <summary>
        ///     被退的OrderdishId
        /// </summary>
        long ReturnOrderDishId { get; set; }

        /// <summary>
        ///     退菜数量
        /// </summary>
        decimal DishReturnCount { get; set; }

        /// <summary>
        ///     点菜当时的菜品单价
        /// </summary>
        decimal DishPriceOrg { get; set; }

        /// <summary>
        ///     点菜当时的做法加价
        /// </summary>
        decimal DishPriceAdd { get; set; }

        /// <summary>
        ///     菜规格Id（预留）
        /// </summary>
        int DishPortionsId { get; set; }

        /// <summary>
        ///     是否确认称重(OrderDishConfirmWeighType)
        /// </summary>
        int IsConfirmWeight { get; set; }

        /// <summary>
        ///     菜的类型  0标记正常菜，1标记为茶位费，2标识该菜品是小吃类型,3包装盒
        /// </summary>
        int TeaType { get; set; }

        /// <summary>
        ///     菜价格的类型（包含计价方式） 原价：1（price不计） 特价：2（special）；会员价：3（Member，需要看看会员模块）；折后价：4（AfterDiscountPrice）
        /// </summary>
        int PriceType { get; set; }

        /// <summary>
        ///     对应的特价方案的Id，产生的时候特价、会员价、折后价可能会记录一个PriceOfferId与MemberCouponOfferId
        /// </summary>
        int PriceOfferId { get; set; }

        /// <summary>
        ///     促销项目ID（折扣方案Id）：折扣方案 折扣方案可能会产生一个 MemberCouponOfferId
        /// </summary>
        int MemberCouponOfferId { get; set; }

        /// <summary>
        ///     折扣类型：0无折扣 1普通折扣 2会员折扣（DiscountType）
        /// </summary>
        int DiscountType { get; set; }

        /// <summary>
        ///     优惠券Id
        /// </summary>
        int CouponOfferId { get; set; }

        /// <summary>
        ///     菜品金额(宴会菜最终优惠后的金额,宴会菜折扣，单位元，null算作1，宴会菜的人头费录在OrgCookingCost)
        /// </summary>
        decimal DishSaleAmount { get; set; }

        /// <summary>
        ///     计算参考金额（正常菜等于点菜当时的消费金额，宴会菜等于该菜品的参考菜价，单位元）
        /// </summary>
        decimal DishOrgSaleAmount { get; set; }

        /// <summary>
        ///     点菜的原因 0:正常点菜 1:整单反结账中的反结账菜(相当于退菜) 2：反结账中的点菜
        /// </summary>
        int DishProperty { get; set; }

        /// <summary>
        ///     结账方案Id
        /// </summary>
        long DiningOrderLogId { get; set; }

        /// <summary>
        ///     会员折减金额
        /// </summary>
        decimal MemberDiscountAmount { get; set; }

        /// <summary>
        ///     普通折减金额
        /// </summary>
        decimal NormalDiscountAmount { get; set; }

        /// <summary>
        ///     特价
        /// </summary>
        decimal SpecialPrice { get; set; }

        /// <summary>
        ///     特价折减金额
        /// </summary>
        decimal SpecialAmount { get; set; }

        /// <summary>
        ///     会员价
        /// </summary>
        decimal MemberPrice { get; set; }

        /// <summary>
        ///     会员折减金额
        /// </summary>
        decimal MemberAmount { get; set; }

        /// <summary>
        ///     折后单价
        /// </summary>
        decimal AfterDiscountPrice { get; set; }

        /// <summary>
        ///     折后金额
        /// </summary>
        decimal AfterDiscountAmount { get; set; }

        /// <summary>
        ///     优惠金额（折扣券、满减券、手动改价等优惠券）
        /// </summary>
        decimal DiscountAmount { get; set; }

        /// <summary>
        ///     赠送金额
        /// </summary>
        decimal PresentAmount { get; set; }

        /// <summary>
        ///     特价优惠金额(总,包括做法的部分，算上退菜,暂时无用，参考OrgPriceAndMemberFreeAmount算法)
        /// </summary>
        decimal SpecialPreferentialAmount { get; set; }

        /// <summary>
        ///     会员优惠金额（总,包括做法的部分，算上退菜，暂时无用，参考OrgPriceAndMemberFreeAmount算法）
        /// </summary>
        decimal MemberPreferentialAmount { get; set; }

        /// <summary>
        ///     特价菜的会员价格，真正售卖的价格（为宴会计算工作辅助准备的）
        /// </summary>
        decimal SalePrice { get; set; }

        /// <summary>
        ///     折扣方案Id
        /// </summary>
        int DiscountSchemeId { get; set; }

        /// <summary>
        ///     特价优惠金额
        /// </summary>
        decimal BargainedPreferentialAmount { get; set; }

        /// <summary>
        ///     其它优惠金额
        /// </summary>
        decimal OtherPreferentialAmount { get; set; }
    }
}
