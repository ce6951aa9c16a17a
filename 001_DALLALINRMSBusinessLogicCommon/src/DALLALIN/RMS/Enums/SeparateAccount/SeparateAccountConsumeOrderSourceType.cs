using System.ComponentModel;

namespace DALLALIN.RMS.Enums.SeparateAccount
{
    /// <summary>
    /// 核销类型 店内
    /// </summary>
    public enum SeparateAccountConsumeOrderSourceType
    {
        /// <summary>
        /// 店内订单
        /// </summary>
        [Description("店内订单")]
        InStoreOrder = 1,
        /// <summary>
        /// 美团外卖
        /// </summary>
        [Description("美团外卖")]
        MTTakeout = 40,
        /// <summary>
        /// 淘宝闪购外卖
        /// </summary>
        [Description("淘宝闪购外卖")]
        ELETakeout = 41,
    }
}
