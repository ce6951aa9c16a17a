/*
 * Lists printer vendor platforms; every member carries an EnumDescription whose text is the
 * member's own name, starting with a general entry.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 打印机厂商平台
    /// </summary>
    public enum PrintBrandType
    {
        [EnumDescription("通用")]
        通用,
        [EnumDescription("佳博")]
        佳博,
        [EnumDescription("芯烨")]
        芯烨,
        [EnumDescription("新北洋")]
        新北洋,
        [EnumDescription("爱普生")]
        爱普生,
        [EnumDescription("思普瑞特")]
        思普瑞特,
        [EnumDescription("容大")]
        容大,
    }

}
