/*
 * Holds a request terminal, login info, shop and an int authorizer id in one mutable object; the
 * empty constructor leaves every reference null and the int at 0.
 */
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Entities.BussinesModel
{
    public class TempServiceContext
    {
        public TempServiceContext()
        {
        }
        public DefaultRequestTerminal RequestTerminal { get; set; }
        public LoginInfo User { get; set; }
        public BaseShop Shop { get; set; }
        public int LastOperateAuthorizer { get; set; }
    }
}
