/*
 * Shared SMS parameters: shop name, operation date, operation time and operator, all strings,
 * implementing ISmsDTO.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    public class BaseSmsDTO : ISmsDTO
    {
        public string ShopName { get; set; }
        public string OperationDate { get; set; }    
        public string OperationTime { get; set; }    
        public string Operatior { get; set; }    
    }
}
