/*
 * Empty repository base holding a static string-keyed object dictionary and a static lock object
 * shared by every instance.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;

namespace DALLALIN.ROM.PrintEngine
{
    public class BaseRepository
    {
        static Dictionary<string, object> dic = new Dictionary<string, object>();
        static object locker = new object();

        public BaseRepository()
        {
      
        }
    }
}
