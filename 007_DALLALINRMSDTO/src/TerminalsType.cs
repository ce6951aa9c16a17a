using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero means Other, so an unset field reads as Other. The POS member has the caption PC, and
    /// DCB keeps its name as written. Captions come from EnumDescription, so renaming a member
    /// keeps its displayed text.
    /// </summary>
    public enum TerminalsType
    {
        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("其他")]
        Other = 0,

        /// <summary>
        /// PC
        /// </summary>
        [EnumDescription("PC")]
        POS = 1,

        /// <summary>
        /// PAD
        /// </summary>
        [EnumDescription("PAD")]
        PAD = 2,

        /// <summary>
        /// 手机MPOS
        /// </summary>
        [EnumDescription("移动POS")]
        MPOS = 3,

        /// <summary>
        /// 点菜宝
        /// </summary>
        [EnumDescription("传统点菜宝")]
        DCB = 4,

        /// <summary>
        /// android pad
        /// </summary>
        [EnumDescription("android PAD")]
        AndroidPAD = 5,

        /// <summary>
        /// ios pad
        /// </summary>
        [EnumDescription("IOS PAD")]
        IOSPAD = 6
    }
}
