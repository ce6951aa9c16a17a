using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Not ordered by size: FourHeightWidth is 20, and the driver sizes reuse their point sizes 10,
    /// 12 and 16.
    /// </summary>
    public enum FontSizeType
    {
        /// <summary>
        /// 普通
        /// </summary>
        [EnumDescription("普通")]
        Normal = 1,

        /// <summary>
        /// 字体高度扩大一倍
        /// </summary>
        [EnumDescription("双倍高")]
        DoubleHeight = 2,

        /// <summary>
        /// 字体宽度扩大一倍
        /// </summary>
        [EnumDescription("双倍宽")]
        DoubleWidth = 3,

        /// <summary>
        /// 字体长宽扩大一倍
        /// </summary>
        [EnumDescription("双倍高宽")]
        DoubleHeightWidth = 4,

        /// <summary>
        /// 字体长度扩大两倍
        /// </summary>
        [EnumDescription("三倍高")]
        ThreeHeight = 5,

        /// <summary>
        /// 字体宽度扩大两倍
        /// </summary>
        [EnumDescription("三倍宽")]
        ThreeWidth = 6,

        /// <summary>
        /// 字体长宽扩大两倍
        /// </summary>
        [EnumDescription("三倍高宽")]
        ThreeHeightWidth = 7,

        /// <summary>
        /// 字体长宽扩大四倍
        /// </summary>
        [EnumDescription("四倍高宽")]
        FourHeightWidth = 20,

        /// <summary>
        /// 10号字体(专用，需要打印机支持驱动设置)
        /// </summary>
        [EnumDescription("10号(驱动)")]
        Driver_10 = 10,

        /// <summary>
        /// 12号字体(专用，需要打印机支持驱动设置)
        /// </summary>
        [EnumDescription("12号(驱动)")]
        Driver_12 = 12,

        /// <summary>
        /// 16号字体(专用，需要打印机支持驱动设置)
        /// </summary>
        [EnumDescription("16号(驱动)")]
        Driver_16 = 16,
        QuintupleHeight = 21,
        QuintupleWidth = 22,
    }
}
