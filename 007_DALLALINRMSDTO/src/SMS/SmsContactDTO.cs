/*
 * Holds one SMS contact: serial, name, phone number, contact group type, integer gender and an
 * integer enable flag.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    public class SmsContactDTO
    {
        public string Serial { get; set; }
        public string Name { get; set; }
        public string PhoneNum { get; set; }
        public SmsContactGroupType GroupType { get; set; }
        public int Gender { get; set; }
        public int IsEnable { get; set; }
    }
}
