/*
 * Adds nothing to BaseSmsDTO; it only gives those fields a distinct type.
 */
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    public class CallSmsDTO : BaseSmsDTO
    {
    }
}
