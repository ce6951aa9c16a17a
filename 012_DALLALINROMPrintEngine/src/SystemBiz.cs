/*
 * Holds one shared SystemBiz instance. It exposes a read-only IsBaking flag backed by a static
 * field that starts as false.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class SystemBiz
    {
        private SystemBiz() { }
        private static SystemBiz _instance = new SystemBiz();
        public static SystemBiz Instance
        {
            get
            {
                return _instance;
            }
        }

        private const string UpdateAppFolderName = "UpdateApp";

        /// <summary>
        /// Static, so the flag has one value for the whole process, whatever instance reads it.
        /// </summary>
        private static bool _isBaking = false;
        public bool IsBaking
        {
            get { return _isBaking; }
        }
    }
}
