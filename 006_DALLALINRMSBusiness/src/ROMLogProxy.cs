/*
 * Provides one lazily created ROMLogProxy instance built on ROMBase. It declares no methods of its
 * own, so callers use only what ROMBase supplies.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class ROMLogProxy : ROMBase
    {
        private static object _instanceLock = new object();
        
        private static ROMLogProxy _instance = null;
        
        private ROMLogProxy() { }
        
        /// <summary>
        /// The double-checked lock over _instanceLock creates the instance at most once across
        /// threads.
        /// </summary>
        public static ROMLogProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMLogProxy();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
