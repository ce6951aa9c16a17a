using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 页面宽度类型
    /// </summary>
    public enum PageWidthType
    {
        /// <summary>
        /// 58mm
        /// </summary>
        [EnumDescription("58mm")]
        Width58 = 1,

        /// <summary>
        /// 76mm
        /// </summary>
        [EnumDescription("76mm")]
        Width76 = 2,

        /// <summary>
        /// 80mm
        /// </summary>
        [EnumDescription("80mm")]
        Width80 = 3,

        /// <summary>
        /// 40*30
        /// </summary>
        [EnumDescription("40*30")]
        Width4030 = 6,

        /// <summary>
        /// 35*25
        /// </summary>
        [EnumDescription("35*25")]
        Width3525 = 7,

        /// <summary>
        /// 35*45
        /// </summary>
        [EnumDescription("35*45")]
        Width3545 = 8,

        /// <summary>
        /// 35*58
        /// </summary>
        [EnumDescription("35*58")]
        Width3558 = 9,

        /// <summary>
        /// 45*25
        /// </summary>
        [EnumDescription("45*25")]
        Width4525 = 10,

        /// <summary>
        /// 60*37
        /// </summary>
        [EnumDescription("60*37")]
        Width6037 = 11
    }
}
