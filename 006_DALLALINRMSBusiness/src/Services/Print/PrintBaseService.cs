/*
 * Holds the state shared by the print services: a per-printer async lock so only one caller at a
 * time works with a given printer id, a flag that switches between main-service and terminal mode,
 * and a lookup of the printer ids that mode may use.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Print.PrinterService;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.Print
{
    public class PrintBaseService : BaseService
    {
        /// <summary>
        /// Nothing in this class removes entries, so each printer id keeps the same semaphore
        /// across calls.
        /// </summary>
        private static Dictionary<long, System.Threading.SemaphoreSlim> _printerLockDic = new Dictionary<long, System.Threading.SemaphoreSlim>();

        private static object _lockObj = new object();

        protected static System.Threading.SemaphoreSlim GetPrinterLock(long printerId)
        {
            // The outer lock makes check-then-add atomic, so two threads asking for a new id get
            // the same semaphore instead of racing on Add.
            lock(_lockObj)
            {
                if(_printerLockDic.ContainsKey(printerId))
                {
                    return _printerLockDic[printerId];
                }
                else
                {
                    // Initial and maximum count of 1 makes this a mutex that callers can await
                    // with WaitAsync.
                    var semaphore = new System.Threading.SemaphoreSlim(1, 1);
                    _printerLockDic.Add(printerId, semaphore);
                    return semaphore;
                }
            }
        }

        /// <summary>
        /// True means this process handles network printers of every terminal; false means only the
        /// current terminal's non-network printers.
        /// </summary>
        public static bool IsMainServicePrint{get;set;}  = false;

        /// <summary>
        /// Hours subtracted from now to build a cutoff time; 0.5 gives a cutoff 30 minutes back.
        /// </summary>
        protected static double _printHour = 0.5;

        /// <summary>
        /// 获取当前终端可用的打印机ID列表
        /// </summary>
        /// <returns></returns>
        public static List<long> GetCanUsePrintIds()
        {
            // Stays 0 when no terminal is known, so terminal mode then matches only printers whose
            // TerminalId is 0.
            var terminalId = 0L;
            
            if (ServiceContext.CurrentRunTerminalInfo != null)
            {
                terminalId = ServiceContext.CurrentRunTerminalInfo.TerminalId;
            }

            var canUsePrintIds = new List<long>();

            // WhereIF applies its predicate only when the condition is true, so exactly one of the
            // two filters takes effect.
            var currentPrinters = DataCache.Instance.PrinterInfos
                                  .WhereIF(IsMainServicePrint,e=>e.ConnectType == (int)PrinterConnectTypeEnum.Net)
                                  .WhereIF(!IsMainServicePrint, e=>e.TerminalId == terminalId 
                                                                        && e.ConnectType != (int)PrinterConnectTypeEnum.Net)
                                  .Select(e=>e.PrinterId).ToList();

            return currentPrinters;
        }
        
    }
}
