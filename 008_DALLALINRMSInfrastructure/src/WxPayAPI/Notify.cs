/*
 * Base class whose ProcessNotify does nothing until a subclass overrides it.
 */
using System.Web;

namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    public class Notify
    {
        public virtual void ProcessNotify()
        {

        }
    }
}
