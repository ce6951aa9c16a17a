/*
 * Declares AsyncCallWebApi, a delegate type that takes no arguments and returns nothing.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Web;
using System.Web.Hosting;

namespace DALLALIN.RMS.API
{
    public delegate void AsyncCallWebApi();
}
