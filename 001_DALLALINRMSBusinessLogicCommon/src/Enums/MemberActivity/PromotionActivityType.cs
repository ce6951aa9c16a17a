using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 优惠活动类型
    /// </summary>
    public enum PromotionActivityType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 满减/每满减
        /// </summary>
        [Description("满减/每满减")]
        ActivitySatisfiedPreferential = 2001002,

        /// <summary>
        /// 特价菜
        /// </summary>
        [Description("特价菜")]
        AcitivySpecialPrice = 2001003,

        /// <summary>
        /// 整单折扣
        /// </summary>
        [Description("整单折扣")]
        ActivityOrderDiscount = 2001004,

        /// <summary>
        /// 菜品折扣
        /// </summary>
        [Description("菜品折扣")]
        ActivityDishDiscount = 2001005,

        /// <summary>
        /// 菜品分类折扣
        /// </summary>
        [Description("菜品分类折扣")]
        ActivityDishTypeDiscount = 2001006,

        /// <summary>
        /// 会员日
        /// </summary>
        [Description("会员日")]
        ActivityMemberDay = 4001001,

        /// <summary>
        /// 会员价
        /// </summary>
        [Description("会员价")]
        ActivityMemberPrice = 5001001
    }
}
