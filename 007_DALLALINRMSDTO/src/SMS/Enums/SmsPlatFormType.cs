/*
 * Selects the SMS provider platform; values start at 1, so 0 names none.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS.Enums
{
    /// <summary>
    /// 短信平台类型
    /// </summary>
    public enum SmsPlatFormType
    {
        [EnumDescription("梦网")]
        DreamNet = 1,
        [EnumDescription("三三得玖")]
        Supper339 = 2,
    }
}
