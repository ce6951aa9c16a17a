/*
 * Lists two online ordering platforms; Alipay takes implicit value 2.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataDTO
{
    public enum OnlineOrderPlatform
    {
        Wechat = 1,
        Alipay
    }
}
