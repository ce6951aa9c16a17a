using DALLALIN.RMS.BusinessLogicCommon.Interfaces;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 点菜明细数据：各点菜明细模型的公共基类，价格与金额由 DishPriceLogicBiz 计算
    /// </summary>
    [Serializable]
    public class AbstractOrderDishData : IOrderDishData
    {
        /// <summary>
        ///     点菜明细Id
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        ///     对应菜谱Id
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        ///     点菜菜品的类型，可为空，可以与菜类型ID不一致
        /// </summary>
        public int DishTypeId { get; set; }

        /// <summary>
        ///     点单名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        ///     点菜单Id
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        ///     菜单折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        ///     会员折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        public decimal MemberDiscount { get; set; }

        /// <summary>
        ///     （新）普通折扣 1 无折扣 当是反结账时 他是负值 算最终结账的折扣
        /// </summary>
        public decimal NormalDiscount { get; set; }

        /// <summary>
        ///     创建的菜品的ID
        /// </summary>
        public long BelongOrderDishId { get; set; }

        /// <summary>
        ///     点菜数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        ///     做法加价,折后价
        /// </summary>
        public decimal CookingPrice { get; set; }

        /// <summary>
        ///     做法加价，实际做法加价（未折扣时等于折后的做法加价）
        /// </summary>
        public decimal ActualCookingPrice { get; set; }

        /// <summary>
        ///     菜品价格
        /// </summary>
        public decimal DishPrice { get; set; }

        /// <summary>
        ///     套餐菜ID（预留）
        /// </summary>
        public int PackageDishId { get; set; }

        /// <summary>
        ///     是否赠送菜 0:非赠送菜 1：赠送（付费）2：赠送（免费）3：可转赠
        /// </summary>
        public int IsFreeDish { get; set; }

        /// <summary>
        ///     被退的OrderdishId
        /// </summary>
        public long ReturnOrderDishId { get; set; }

        /// <summary>
        ///     退菜数量
        /// </summary>
        public decimal DishReturnCount { get; set; }

        /// <summary>
        ///     点菜当时的菜品单价
        /// </summary>
        public decimal DishPriceOrg { get; set; }

        /// <summary>
        ///     点菜当时的做法加价
        /// </summary>
        public decimal DishPriceAdd { get; set; }

        /// <summary>
        ///     菜规格Id（预留）
        /// </summary>
        public int DishPortionsId { get; set; }

        /// <summary>
        ///     是否确认称重(OrderDishConfirmWeighType)
        /// </summary>
        public int IsConfirmWeight { get; set; }

        /// <summary>
        ///     菜的类型  0标记正常菜，1标记为茶位费，2标识该菜品是小吃类型,3包装盒
        /// </summary>
        public int TeaType { get; set; }

        /// <summary>
        ///     菜价格的类型（包含计价方式） 原价：1（price不计） 特价：2（special）；会员价：3（Member，需要看看会员模块）；折后价：4（AfterDiscountPrice）
        /// </summary>
        public int PriceType { get; set; }

        /// <summary>
        ///     对应的特价方案的Id，产生的时候特价、会员价、折后价可能会记录一个PriceOfferId与MemberCouponOfferId
        /// </summary>
        public int PriceOfferId { get; set; }

        /// <summary>
        ///     促销项目ID（折扣方案Id）：折扣方案 折扣方案可能会产生一个 MemberCouponOfferId
        /// </summary>
        public int MemberCouponOfferId { get; set; }

        /// <summary>
        ///     折扣类型：0无折扣 1普通折扣 2会员折扣（DiscountType）
        /// </summary>
        public int DiscountType { get; set; }

        /// <summary>
        ///     优惠券Id
        /// </summary>
        public int CouponOfferId { get; set; }

        /// <summary>
        ///     菜品金额(宴会菜最终优惠后的金额,宴会菜折扣，单位元，null算作1，宴会菜的人头费录在OrgCookingCost)
        /// </summary>
        public decimal DishSaleAmount { get; set; }

        /// <summary>
        ///     计算参考金额（正常菜等于点菜当时的消费金额，宴会菜等于该菜品的参考菜价，单位元）
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }

        /// <summary>
        ///     点菜的原因 0:正常点菜 1:整单反结账中的反结账菜(相当于退菜) 2：反结账中的点菜
        /// </summary>
        public int DishProperty { get; set; }

        /// <summary>
        ///     结账方案Id
        /// </summary>
        public long DiningOrderLogId { get; set; }

        /// <summary>
        ///     会员折减金额
        /// </summary>
        public decimal MemberDiscountAmount { get; set; }

        /// <summary>
        ///     普通折减金额
        /// </summary>
        public decimal NormalDiscountAmount { get; set; }

        /// <summary>
        ///     特价
        /// </summary>
        public decimal SpecialPrice { get; set; }

        /// <summary>
        ///     特价折减金额
        /// </summary>
        public decimal SpecialAmount { get; set; }

        /// <summary>
        ///     会员价
        /// </summary>
        public decimal MemberPrice { get; set; }

        /// <summary>
        ///     会员折减金额
        /// </summary>
        public decimal MemberAmount { get; set; }

        /// <summary>
        ///     折后单价
        /// </summary>
        public decimal AfterDiscountPrice { get; set; }

        /// <summary>
        ///     折后金额
        /// </summary>
        public decimal AfterDiscountAmount { get; set; }

        /// <summary>
        ///     优惠金额（折扣券、满减券、手动改价等优惠券）
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        ///     赠送金额
        /// </summary>
        public decimal PresentAmount { get; set; }

        /// <summary>
        ///     特价优惠金额(总,包括做法的部分，算上退菜,暂时无用，参考OrgPriceAndMemberFreeAmount算法)
        /// </summary>
        public decimal SpecialPreferentialAmount { get; set; }

        /// <summary>
        ///     会员优惠金额（总,包括做法的部分，算上退菜，暂时无用，参考OrgPriceAndMemberFreeAmount算法）
        /// </summary>
        public decimal MemberPreferentialAmount { get; set; }

        /// <summary>
        ///     特价菜的会员价格，真正售卖的价格（为宴会计算工作辅助准备的）
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        ///     折扣方案Id
        /// </summary>
        public int DiscountSchemeId { get; set; }

        /// <summary>
        ///     特价优惠金额
        /// </summary>
        public decimal BargainedPreferentialAmount { get; set; }

        /// <summary>
        ///     其它优惠金额
        /// </summary>
        public decimal OtherPreferentialAmount { get; set; }

        /// <summary>
        ///     是否由用券拆分产生的菜品
        /// </summary>
        public bool IsDerivedByTicketUsing { get; set; }
    }
}
