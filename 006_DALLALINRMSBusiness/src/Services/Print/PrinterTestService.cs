/*
 * Runs a periodic health check of the printers this process is responsible for and records status
 * changes. A singleton owns one ScheduledTask whose task function picks printers from DataCache,
 * probes each one concurrently under its per-printer lock, and writes the new status onto the
 * cached object. Changed statuses other than NoConnect are saved and logged. Printers found Normal
 * are then passed to PrintRecordService with a cutoff time. StartPrinterTestTask must run before
 * ManualRunPrinterTest, because the timer is only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Print.PrinterService;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.Print
{
    public class PrinterTestService : PrintBaseService
    {
        #region 单例
        /// <summary>
        /// 定义一个线程锁用于打印服务构造
        /// </summary>
        private static object _lockObject = new object();
        /// <summary>
        /// Instance creates this lazily with double-checked locking: the unlocked check skips
        /// locking once it is set, and the check inside the lock stops two threads from both
        /// constructing it.
        /// </summary>
        private static PrinterTestService _instance = null;

        private PrinterTestService()
        {

        }

        public static PrinterTestService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new PrinterTestService();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// False both when the timer was never created and when it exists but is not running.
        /// </summary>
        public bool PrinterTestTimerIsRun { get => _printerTestTimer?.IsRun ?? false; }

        private ScheduledTask _printerTestTimer;

        /// <summary>
        /// 手动启动打印机测试任务
        /// </summary>
        /// <returns></returns>
        public Task ManualRunPrinterTest()
        {
            // _printerTestTimer is assigned only in StartPrinterTestTask, so that method has to be
            // called first.
            return _printerTestTimer.ManualRun();
        }

        /// <summary>
        /// 启动打印测试任务
        /// </summary>
        public void StartPrinterTestTask()
        {
            // The timer is built once and reused, so a start after a stop restarts the same
            // ScheduledTask.
            if (_printerTestTimer == null)
            {
                _printerTestTimer = new ScheduledTask();
                _printerTestTimer.TaskFunc = PrinterAutoTestTaskFunc;
            }

            // Start is called only on a timer that is not already running.
            if (!_printerTestTimer.IsRun)
            {
                _printerTestTimer.Start();
            }
        }

        /// <summary>
        /// 停止打印测试任务
        /// </summary>
        /// <returns></returns>
        public void StopPrinterTestTask()
        {
            _printerTestTimer?.Stop();
        }

        /// <summary>
        /// 自动打印机测试
        /// </summary>
        /// <returns></returns>
        private async Task PrinterAutoTestTaskFunc()
        {
            var canUsePrinters = new List<BiPrinterInfo>();

            // Without a known, non-zero terminal the run ends without probing or updating any
            // printer.
            if (ServiceContext.CurrentRunTerminalInfo == null || ServiceContext.CurrentRunTerminalInfo.TerminalId == 0)
            {
                return;
            }

            var terminalId = ServiceContext.CurrentRunTerminalInfo.TerminalId;

            if(!IsMainServicePrint)
            {
                // Terminal mode selects enabled non-network printers attached to this terminal.
                canUsePrinters = DataCache.Instance.PrinterInfos
                                  .Where(e=>e.TerminalId == terminalId 
                                                && e.IsEnable == (int)YesOrNoEnum.Yes
                                                && e.ConnectType != (int)PrinterConnectTypeEnum.Net)
                                  .ToList();
            }
            else
            {
                // Main-service mode selects enabled network printers of any terminal, plus every
                // printer of this terminal; the enable check applies only to the network branch of
                // the OR.
                canUsePrinters = DataCache.Instance.PrinterInfos
                                  .Where(e=>(e.IsEnable == (int)YesOrNoEnum.Yes 
                                                && e.ConnectType == (int)PrinterConnectTypeEnum.Net)
                                                || e.TerminalId == terminalId)
                                  .ToList();
            }
            if (canUsePrinters.Count > 0)
            {
                // Snapshot taken before probing: the status int is copied into the tuple, while
                // the BiPrinterInfo reference is shared and will later carry the new status.
                var oldPrinterInfos =  canUsePrinters.Select(e=>new Tuple<long, int, BiPrinterInfo>(e.PrinterId, e.PrinterStatus, e)).ToList();

                var tasks = new List<Task>();
                foreach(var item in canUsePrinters)
                {
                    // All printers are probed concurrently; only probes of the same printer id
                    // wait on each other through the per-printer lock.
                    tasks.Add(PrinterTestTask(item));
                }
                
                await  Task.WhenAll(tasks);

                // Taken after WhenAll, once PrinterTestTask has written each new status onto the
                // same objects.
                var computePrinterInfos = canUsePrinters.Select(e=>new Tuple<long, int, BiPrinterInfo>(e.PrinterId, e.PrinterStatus, e)).ToList();

                // 过滤出需要保存的数据
                var savePrinterInfos = computePrinterInfos.Where(e=>e.Item3.PrinterStatus != (int)PrinterStatus.NoConnect
                                                                    && oldPrinterInfos.Exists(item=> e.Item1 == item.Item1 && e.Item2 != item.Item2))
                                                                     .Select(e=>e.Item3).ToList();
                // Only printers whose status changed and is not NoConnect are kept; for example,
                // Normal to Error is saved, while Normal to NoConnect or Error to Error is not.
                if(savePrinterInfos.Count > 0)
                {
                    await new CommonBusiness().UpdateAsync(savePrinterInfos);

                    // 检查状态发生改变的打印机记录日志
                    foreach(var item in savePrinterInfos)
                    {
                        // The pre-test status is looked up so the log reads old-->new; if no
                        // snapshot matches, only the new status is logged.
                        var tmpPrinterInfo = oldPrinterInfos.FirstOrDefault(e=>e.Item1 == item.PrinterId);
                        var tmpStatusDesc = "";
                        if(tmpPrinterInfo != null)
                        {
                            tmpStatusDesc = $"{((PrinterStatus)tmpPrinterInfo.Item2).GetDescription()}-->";
                        }
                        LogUtil.WritePrintLog($"修改打印机【{item.PrinterName}】状态为：{tmpStatusDesc}{((PrinterStatus)item.PrinterStatus).GetDescription()}", PrintLogEnum.Printer);
                    }

                    // Reached only when something was saved, after UpdateAsync has completed.
                    DataCache.Instance.RemoveCache<BiPrinterInfo>(false);
                }

                // 处理打印机状态正常的相关任务
                var printNormalPrinterIds = canUsePrinters.Where(e=>e.PrinterStatus == (int)PrinterStatus.Normal).Select(e=>e.PrinterId).ToList();
                // Uses the post-test status of every probed printer, saved or not, so a printer
                // that was Normal and stayed Normal also qualifies.
                if(printNormalPrinterIds.Count > 0)
                {
                    // With _printHour at 0.5, a run at 10:00 passes a cutoff of 9:30.
                    var batchCreateTime = DateTime.Now.AddHours(-_printHour);

                    await PrintRecordService.UpdateErrorPrintRecordStatus(printNormalPrinterIds, batchCreateTime);
                }
            }   
        }

        private async Task PrinterTestTask(BiPrinterInfo printerInfo)
        {
            // The connect type picks the IPrinter implementation: Usb, Drive and Net each map to
            // their own class.
            IPrinter iPrinter = null;
            if (printerInfo.ConnectType == (int)PrinterConnectTypeEnum.Usb)
            {
                iPrinter = new UsbPrinter();
            }
            else if (printerInfo.ConnectType == (int)PrinterConnectTypeEnum.Drive)
            {
                iPrinter = new DrivePrinter();
            }
            else if (printerInfo.ConnectType == (int)PrinterConnectTypeEnum.Net)
            {
                iPrinter = new NetPrinter();
            }
            iPrinter.PrinterInfo = printerInfo;

            // This cached value is always replaced below, either by the probe result or by Error
            // in the catch.
            var printerStatus = (PrinterStatus)printerInfo.PrinterStatus;

            var printerlock = GetPrinterLock(printerInfo.PrinterId);
            // Waits until no other holder of this printer's lock is active, so the test does not
            // talk to the printer while other code holding the same lock does.
            await printerlock.WaitAsync();
            try
            {
                if(printerInfo.ConnectType == (int)PrinterConnectTypeEnum.Net)
                {
                    // 网口打印机不要占用太长时间
                    printerStatus = await iPrinter.GetStatus(5);
                }
                else
                {
                    // Non-network printers are connected first; the status query runs only when
                    // the connect reports Normal, otherwise the connect result is kept.
                    printerStatus = await iPrinter.Connect();

                    if (printerStatus == PrinterStatus.Normal)
                    {
                        printerStatus = await iPrinter.GetStatus(5);
                    }
                }

                if (printerStatus != PrinterStatus.Normal)
                {
                    LogUtil.WritePrintLog($"【{printerInfo.PrinterName}】打印机检测状态为：{printerStatus.GetDescription()}：{iPrinter.ErrorMsg}", PrintLogEnum.Printer);
                }

                // Close is skipped when an earlier step throws, because control jumps straight to
                // the catch.
                await iPrinter.Close();
            }
            catch (Exception ex)
            {
                LogUtil.WritePrintLog("TestPrinter异常："+ex.ToString(), PrintLogEnum.WriteLog);
                // Any exception during connect, query or close marks the printer as Error.
                printerStatus = PrinterStatus.Error;
            }
            finally
            {
                // Runs on every path, so the cached object always receives the result and the lock
                // is always released, even after an exception.
                printerInfo.PrinterStatus = (int)printerStatus;

                // 将此次检查的打印机状态进行更新
                printerlock.Release();
            }
        }
    }
}
