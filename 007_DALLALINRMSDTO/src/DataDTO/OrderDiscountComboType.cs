using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 订单折扣启动方式
    /// </summary>
    public enum OrderDiscountComboType
    {
        /// <summary>
        /// 不共用
        /// </summary>
        None = 0,
        /// <summary>
        /// 启用后会计算菜品折扣或会员折扣
        /// </summary>
        UseDishDiscount,

        /// <summary>
        /// 禁用菜品折扣和会员折扣
        /// </summary>
        NotUseDishDiscount,
        MemberCard = 3,
    }
}
