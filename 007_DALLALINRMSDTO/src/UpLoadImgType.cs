using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// No values are given explicitly, so each member's number is its position from 0; inserting a
    /// member shifts every value after it.
    /// </summary>
    public enum UpLoadImgType
    {
        /// <summary>
        /// 双屏logo
        /// </summary>
        DoubleScreenLogo,

        /// <summary>
        /// 打印小票
        /// </summary>
        Print,

        /// <summary>
        /// 商品
        /// </summary>
        Dish,

        /// <summary>
        /// pad
        /// </summary>
        IpadLogo,

        /// <summary>
        /// 空
        /// </summary>
        None,
        
        /// <summary>
        /// 外卖客户端END_OEM
        /// </summary>
        OemLogo
    }
}
