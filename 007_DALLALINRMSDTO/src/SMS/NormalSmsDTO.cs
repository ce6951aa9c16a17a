/*
 * Implements ISmsDTO directly, not through BaseSmsDTO, so it carries only name, honorific, gender
 * and shop name.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 预定自定义短信用到的参数
    public class NormalSmsDTO : ISmsDTO
    {
        public string Name { get; set; }    
        public string Honorific { get; set; }    
        public string Gender { get; set; }    
        public string ShopName { get; set; }    
    }
}
