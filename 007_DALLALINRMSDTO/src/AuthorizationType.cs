using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 授权码权限类型
    /// </summary>
    public enum AuthorizationType
    {
        /// <summary>
        /// 增加临时商品
        /// </summary>
        [EnumDescription("增加临时商品")]
        AddTemporaryDishAuthorization = 0,

        /// <summary>
        /// 反结账
        /// </summary>
        [EnumDescription("反结账")]
        RepaymentAuthorization = 1,

        /// <summary>
        /// 手动舍入
        /// </summary>
        [EnumDescription("手动舍入")]
        ManualCutChangeAuthorization = 2,
    }
}
