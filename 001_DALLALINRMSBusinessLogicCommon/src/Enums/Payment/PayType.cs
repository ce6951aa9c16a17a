using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Payment
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public enum PayType
    {
        /// <summary>
        /// 商家主扫
        /// </summary>
        [Description("商家主扫")]
        B2C = 1,
        /// <summary>
        /// 用户主扫
        /// </summary>
        [Description("用户主扫")]
        C2B = 2,
        /// <summary>
        /// 公众号支付
        /// </summary>
        [Description("公众号支付")]
        Public = 3,
        /// <summary>
        /// 小程序支付
        /// </summary>
        [Description("小程序支付")]
        MiniProgram = 4
    }
}
