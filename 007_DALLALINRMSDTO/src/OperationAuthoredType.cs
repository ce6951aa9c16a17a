using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values start at 1. ChangePrice is a staff edit, while CustomerChangePrice is customer
    /// bargaining.
    /// </summary>
    public enum OperationAuthoredType
    {
        /// <summary>
        /// 赠送操作授权类型
        /// </summary>
        [EnumDescription("赠送")]
        Present = 1, 

        /// <summary>
        /// 退货操作授权类型
        /// </summary>
        [EnumDescription("退货")]
        Return = 2, 

        /// <summary>
        /// '折扣授权'
        /// </summary>
        [EnumDescription("折扣")]
        Discount = 3,

        /// <summary>
        /// 改价
        /// </summary>
        [EnumDescription("改价")]
        ChangePrice = 4,

        /// <summary>
        /// 砍价
        /// </summary>
        [EnumDescription("砍价")]
        CustomerChangePrice = 5,
        MemberPriceDish = 6,
        SpecialPriceDish = 7,
        IndependentChangePrice = 8,
    }
}
