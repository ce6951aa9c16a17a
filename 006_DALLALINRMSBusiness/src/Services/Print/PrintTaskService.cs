/*
 * Runs as a single shared instance that moves pending print records into per-printer queues and
 * sends raw command bytes to printers. The constructor sets up three timed jobs. A print scheduler
 * runs SchedulePrintAsync but only starts when StartPrintTask is called. A record-timeout job
 * starts and runs at once. A record-delete job runs only when IsMainServicePrint is set.
 * SchedulePrintAsync loads waiting records for printers whose queue is not backed up, attaches
 * cached printer info, marks them Used and hands them to each printer's PrintQueueService.
 * PrinterPrint, OpenCashBox and the test-print helpers share a per-printer lock from
 * GetPrinterLock, so jobs for one printer never overlap.
 */
using DALLALIN.RMS.Business.Infrastructure;
using System.Collections.Concurrent;
using DALLALIN.RMS.Print.Tool;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrinterService;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using SystemPrinter = DALLALIN.RMS.Models.Entitys.Printer;


namespace DALLALIN.RMS.Business.Services.Print
{
    public class PrintTaskService : PrintBaseService
    {
        /// <summary>
        /// Static lock used only by Instance to create the single PrintTaskService.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Set lazily by Instance and never reset, so the constructor's timed jobs are created once
        /// per process.
        /// </summary>
        private static PrintTaskService _instance = null;

        /// <summary>
        /// Drives SchedulePrintAsync. It is built in the constructor but stays idle until
        /// StartPrintTask starts it.
        /// </summary>
        private ScheduledTask _scheduledTask;

        /// <summary>
        /// Runs UpdatePrintRecord with an interval of 120000 and once immediately at construction.
        /// </summary>
        private ScheduledTask _updateRecordTask;

        /// <summary>
        /// Instance-level lock that guards _printQueueDic. It is separate from the static
        /// _lockObject used for singleton creation.
        /// </summary>
        private readonly object _scheduledTaskLockObj = new object();

        /// <summary>
        /// One queue per printer id, created on demand by GetPrinterTask; entries are added but
        /// never removed here.
        /// </summary>
        private Dictionary<long, PrintQueueService> _printQueueDic = new Dictionary<long, PrintQueueService>();

        /// <summary>
        /// Returns the queue registered for printerId, creating and registering an empty one on
        /// first use. The lookup and Add happen under one lock, so two concurrent callers for the
        /// same id always get the same queue instead of racing to add two.
        /// </summary>
        protected PrintQueueService GetPrinterTask(long printerId)
        {
            lock (_scheduledTaskLockObj)
            {
                if (_printQueueDic.ContainsKey(printerId))
                {
                    return _printQueueDic[printerId];
                }
                var item = new PrintQueueService();
                _printQueueDic.Add(printerId, item);
                return item;
            }
        }

        /// <summary>
        /// The record-timeout job is started and run at construction, so stale records are handled
        /// before any printing begins.
        /// </summary>
        private PrintTaskService()
        {           
            _scheduledTask = new ScheduledTask();
            _scheduledTask.TaskFunc = SchedulePrintAsync;
            _updateRecordTask = new ScheduledTask();
            _updateRecordTask.SetInterval(120000);
            _updateRecordTask.TaskFunc = UpdatePrintRecord;
            _updateRecordTask.Start();
            _updateRecordTask.ManualRun();
            if (IsMainServicePrint)
            {
                // The delete job exists only on the main print service. It runs with an interval
                // of 3600000 and once immediately.
                var _deleteRecordTask = new ScheduledTask();
                _deleteRecordTask.SetInterval(3600000);
                _deleteRecordTask.TaskFunc = DeletePrintRecord;
                _deleteRecordTask.Start();
                _deleteRecordTask.ManualRun();
            }
        }
            
        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists. The
        /// inner check stops a thread that waited on the lock from building a second instance.
        /// </summary>
        public static PrintTaskService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new PrintTaskService();
                        }
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Does nothing until terminal info is available or when no printer ids are usable. The
        /// cutoff reaches 0.2 hours (12 minutes) past the scheduler's window. With _printHour = 2,
        /// for example, it passes now minus 2.2 hours, while SchedulePrintAsync uses now minus 2
        /// hours.
        /// </summary>
        private async Task UpdatePrintRecord()
        {
            if (ServiceContext.CurrentRunTerminalInfo != null)
            {
                var terminalId = ServiceContext.CurrentRunTerminalInfo.TerminalId;
                var priIds = GetCanUsePrintIds();
                if (priIds.Count > 0)
                {
                    await PrintRecordService.UpdateTimeOutPrintRecordStatus(priIds, DateTime.Now.AddHours(-_printHour - 0.2f));
                }
            }
        }

        /// <summary>
        /// Skipped while no terminal info is set; the deletion rule itself lives in
        /// PrintRecordService.DeletePrintRecord.
        /// </summary>
        private async Task DeletePrintRecord()
        {
            if (ServiceContext.CurrentRunTerminalInfo != null)
            {
                await PrintRecordService.DeletePrintRecord();
            }
        }

        /// <summary>
        /// The IsRun check avoids starting an already-running scheduler a second time.
        /// </summary>
        public void StartPrintTask()
        {
            if (!_scheduledTask.IsRun)
            {
                _scheduledTask.Start();
            }
        }

        public Task ManualRunPrint()
        {
            return _scheduledTask?.ManualRun();
        }

        /// <summary>
        /// Stops only the print scheduler; the record update and delete jobs keep running.
        /// </summary>
        public void StopPrintTask()
        {
            _scheduledTask?.Stop();
        }

        /// <summary>
        /// 计划任务:获取待打印记录，更新为已使用状态并加入对应打印机队列
        /// </summary>
        /// <returns></returns>
        private async Task SchedulePrintAsync()
        {
            // Cutoff of _printHour hours before now, passed to GetWaitPrintData together with the
            // filtered printer ids.
            var date = DateTime.Now.AddHours(-_printHour);
            new Business.Dals.CommonBusiness().GetDb();
            var priIds = GetCanUsePrintIds();
            if (priIds.Count > 0)
            {
                // Backpressure step: a printer whose queue holds more than 20 items is dropped
                // from this round. A count of 21 excludes it, while 20 still lets new records in.
                // The i-- offsets the index shift caused by RemoveAt. This call also creates empty
                // queues for printers not seen before.
                for (int i = 0; i < priIds.Count; i++)
                {
                    var q = GetPrinterTask(priIds[i]);
                    if (q.Queue.Count > 20)
                    {
                        priIds.RemoveAt(i);
                        i--;
                    }
                }
                var list = await PrintRecordService.GetWaitPrintData(date, priIds);
                if(list.Count > 0)
                {
                    var printerInfos = DataCache.Instance.PrinterInfos;
                    // Each record gets its printer info from DataCache. A record whose printer is
                    // no longer cached is logged and removed here, so it is neither marked Used
                    // nor queued this round.
                    for (int i = 0; i < list.Count; i++)
                    {
                        var item = list[i];
                        item.PrinterInfo = printerInfos.FirstOrDefault(f => f.PrinterId == item.UsePrinterId);
                        if (item.PrinterInfo == null)
                        {
                            LogUtil.WritePrintLog($"[{item.UsePrinterId}]打印机被删除", PrintLogEnum.Book);
                            list.RemoveAt(i);
                            i--;
                            continue;
                        }                        
                        // A standby equal to the main printer is cleared so there is no fallback
                        // to the same device. Otherwise a standby is attached only if it is cached
                        // with PrinterStatus 1.
                        if (item.UsePrinterId == item.StandbyPrinterId)
                        {
                            item.StandbyPrinterInfo = null;
                        }
                        else
                        {
                            item.StandbyPrinterInfo = printerInfos.FirstOrDefault(f => f.PrinterId == item.StandbyPrinterId && f.PrinterStatus == 1);
                        }
                    }
                    // Groups records by printer so each queue receives its records in one batch,
                    // after one status update for that batch.
                    var dict = list.GroupBy(g => g.UsePrinterId).ToDictionary(d => d.Key, d => d.ToList());
                    foreach (var item in dict)
                    {
                        var q = GetPrinterTask(item.Key);
                        // 这里的状态需要修改成used
                        await PrintRecordService.UpdatePrintRecordListStatus(item.Value, PrintStatusEnum.Used);
                        foreach (var item2 in item.Value)
                        {
                            q.Queue.Enqueue(item2);
                        }
                        // Triggers the queue's timer right away instead of waiting for its next
                        // interval.
                        q.PrintTimer.ManualRun();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the cash drawer under the same per-printer lock as PrinterPrint, so it cannot
        /// interleave with a print job. A null printer or PrinterId 0 is ignored. A failed Connect
        /// is logged and returns, with the lock still released in finally.
        /// </summary>
        public async Task OpenCashBox(BiPrinterInfo printerInfo)
        {
            if (printerInfo == null || printerInfo.PrinterId == 0L)
            {
                return;
            }
            var printerReset = PrintBaseService.GetPrinterLock(printerInfo.PrinterId);
            await printerReset.WaitAsync();
            try
            {
                IPrinter printer = null;
                // ConnectType 2 picks UsbPrinter and 3 picks DrivePrinter; any other value,
                // including 1, falls through to NetPrinter.
                if (printerInfo.ConnectType == 2)
                {
                    printer = new UsbPrinter();
                }
                else if (printerInfo.ConnectType == 3)
                {
                    printer = new DrivePrinter();
                }
                else
                {
                    printer = new NetPrinter();
                }
                printer.PrinterInfo = printerInfo;
                var isSuccess = await printer.Connect();
                if (isSuccess != PrinterStatus.Success)
                {
                    LogUtil.Warn("开钱箱:" + printer.ErrorMsg + "--打印机" + printerInfo.PrinterName);
                    return;
                }
                // PrinterType 2 selects the 58 command set for EscPosCommandHelper.
                var is58 = printerInfo.PrinterType == 2 ? true : false;
                var pri = EscPosCommandHelper.GetCommandByPrinterBrand((PrinterBrandType)printerInfo.PrinterBrand, is58, true);

                List<byte[]> commands = new(1);
                // The brand's cash-box command goes through DecimalToCommand and is sent as a
                // single byte array.
                commands.Add(PrintTool.DecimalToCommand(pri.CashboxCommand).ToArray());
                await printer.Print(commands);
                await printer.Close();
                printer = null;
            }
            catch (Exception exx)
            {
                // Wraps any failure in a plain Exception whose message is the full original text.
                // The original exception type is not kept.
                throw new Exception(exx?.ToString());
            }
            finally
            {
                printerReset.Release();
            }
           
        }

        /// <summary>
        /// Sends commands with retries. Attempts = 1 + RetryCount when RetryCount is positive, so
        /// RetryCount 2 gives 3 tries. Each failed step closes the printer and waits 1000 ms before
        /// the next try. If every try fails, the result holds the last failing status.
        /// </summary>
        public async Task<PrintResult> PrinterPrint(List<byte[]> commands, BiPrinterInfo printerInfo)
        {
            var res = new PrintResult();
            IPrinter printer = null;
            if (printerInfo.ConnectType == 2)
            {
                printer = new UsbPrinter();
            }
            else if (printerInfo.ConnectType == 3)
            {
                printer = new DrivePrinter();
            }
            else
            {
                printer = new NetPrinter();
            }
            printer.PrinterInfo = printerInfo;

            int num = 1;
            if (printer.PrinterInfo.RetryCount > 0)
            {
                num += printer.PrinterInfo.RetryCount;
            }
            bool isSuccess = false;
            PrinterStatus status = PrinterStatus.Success;
            int waitTime = 1000;
            // Taken after the printer object is built but before any I/O, so all connect, status
            // and print calls for this printer id are serialized.
            var printerReset = PrintBaseService.GetPrinterLock(printer.PrinterInfo.PrinterId);
            await printerReset.WaitAsync();
            try
            {
                for (int i = 0; i < num; i++)
                {
                    // Cleared per attempt so the returned ErrorMsg reflects only the last attempt.
                    printer.ErrorMsg = "";
                    // For ConnectType 1 the status is checked before Connect; for other types it
                    // is checked after Connect.
                    if (printerInfo.ConnectType == 1)
                    {
                        status = await printer.GetStatus(5);
                        if (status != PrinterStatus.Success)
                        {
                            await printer.Close();
                            await Task.Delay(waitTime);
                            continue;
                        }
                    }
                    status = await printer.Connect();
                    if (status != PrinterStatus.Success)
                    {
                        await printer.Close();
                        await Task.Delay(waitTime);
                        continue;
                    }
                    if (printerInfo.ConnectType != 1)
                    {
                        status = await printer.GetStatus(5);
                        if (status != PrinterStatus.Success)
                        {
                            await printer.Close();
                            await Task.Delay(waitTime);
                            continue;
                        }
                    }
                    // Print returns false on a failed send, which counts as a failed attempt and
                    // is retried.
                    if (!await printer.Print(commands))
                    {
                        await printer.Close();
                        await Task.Delay(waitTime);
                        continue;
                    }
                    // Status is read once more after printing. The loop breaks here either way, so
                    // a bad post-print status ends with IsSuccess false and no further tries.
                    status = await printer.GetStatus(5);
                    await printer.Close();
                    if (status == PrinterStatus.Success)
                    {
                        isSuccess = true;
                    }
                    break;
                }
                res.IsSuccess = isSuccess;
                res.PrinterStatus = status;
                res.ErrorMsg = printer.ErrorMsg;
            }
            catch (Exception ex)
            {
                // On an exception only ErrorMsg is set; IsSuccess and PrinterStatus keep the
                // defaults of a new PrintResult.
                res.ErrorMsg = ex.Message;
            }
            // The extra 1000 ms wait is spent while still holding the lock, spacing jobs on the
            // same printer by at least one second.
            await Task.Delay(waitTime);
            printerReset.Release();
            return res;
        }

        /// <summary>
        /// Prints three fixed text rows stacked at Y 0, 24 and 48, using paper type 200 when
        /// PaperType is missing. BottomBlankCount is capped at 20, so 35 becomes 20. The
        /// PrintResult is not inspected, so only an escaping exception reaches PrintTestData.
        /// </summary>
        private async Task PrintLabelTestData(BiPrinterInfo printerInfo)
        {
            var labelTool = new LabelPrintTool();
            var paperType = (PrinterPaperType)(printerInfo?.PaperType ?? 200);
            labelTool.SetPaperType(paperType);
            var width = labelTool.BitmapWidth;
            var ticket = new LabelTicket();
            ticket.Rows = new List<LabelTicketRow>()
            {
                new LabelTicketRow()
                {
                    Data="大号字体",
                    Height = 24,
                    Width = width,
                    RowType = LabelTicketRowType.Text,
                    Style = new LabelTicketStyle()
                },
                new LabelTicketRow()
                {
                    Data="中号字体",
                    Height = 24,
                    Width = width,
                    RowType = LabelTicketRowType.Text,
                    Y = 24,
                    Style = new LabelTicketStyle()
                    {
                        Align = 1,
                    }
                },
                new LabelTicketRow()
                {
                    Data="小号字体",
                    Height = 48,
                    Width = width,
                    RowType = LabelTicketRowType.Text,
                    Y = 48,
                    Style = new LabelTicketStyle()
                    {
                        Align = 1,
                    }
                }
            };
            labelTool.SetPaperType(paperType);
            var printData = labelTool.GetPrintData(ticket, null);  //获取打印数据

            labelTool.PrinterInfo = printerInfo;
            var is58 = printerInfo.PrinterType == 2 ? true : false;
            labelTool.PosCommands = EscPosCommandHelper.GetCommandByPrinterBrand((PrinterBrandType)printerInfo.PrinterBrand, is58, true);

            List<byte[]> commands = new List<byte[]>();
            var alimCount = printerInfo.BottomBlankCount <= 20 ? printerInfo.BottomBlankCount : 20;
            commands = await labelTool.PrintDataToByte(printData, printerInfo.PrintMode, alimCount);
            await PrintTaskService.Instance.PrinterPrint(commands, printerInfo);
        }

        /// <summary>
        /// Receipt counterpart of PrintLabelTestData. Its three rows show FontSize 2/1/0 with Align
        /// 0/1/2, and it uses paper type 100 as the default. The same 20-line cap on bottom blank
        /// lines applies, and the result of PrinterPrint is likewise ignored.
        /// </summary>
        private async Task PrintReceiptsTestData(BiPrinterInfo printerInfo)
        {
            var printTool = new PrintTool();
            var paperType = (PrinterPaperType)(printerInfo?.PaperType ?? 100);
            printTool.SetPaperType(paperType);
            var ticket = new Ticket();
            ticket.Rows = new List<TicketRow>()
            {
                new TicketRow()
                {
                    Cells = new List<TicketCell>()
                    {
                          new TicketCell()
                          {
                               Data="大号字体加粗",
                               IsVisible=0,
                               Style = new TicketStyle()
                               {
                                    Align = 0,FontSize = 2,IsBold = 1,
                               }
                          }
                    }
                },
                new TicketRow()
                {
                    Cells = new List<TicketCell>()
                    {
                        new TicketCell()
                          {
                               Data="中号字体居中",
                               IsVisible=0,
                               Style = new TicketStyle()
                               {
                                    Align = 1,FontSize = 1,IsBold = 0,
                               }
                          }
                    }
                },
                new TicketRow()
                {
                    Cells = new List<TicketCell>()
                    {
                        new TicketCell()
                          {
                               Data="小号字体靠右",
                               IsVisible=0,
                               Style = new TicketStyle()
                               {
                                    Align = 2,FontSize = 0,IsBold = 0,
                               }
                          }
                    }
                }
            };
            printTool.SetPaperType(paperType);
            var printData = printTool.GetPrintData(ticket, null);  //获取打印数据

            printTool.PrinterInfo = printerInfo;
            var is58 = printerInfo.PrinterType == 2 ? true : false;
            printTool.PosCommands = EscPosCommandHelper.GetCommandByPrinterBrand((PrinterBrandType)printerInfo.PrinterBrand, is58, true);

            List<byte[]> commands = new List<byte[]>();
            var alimCount = printerInfo.BottomBlankCount <= 20 ? printerInfo.BottomBlankCount : 20;
            commands = await printTool.PrintDataToByte(printData, printerInfo.PrintMode, alimCount);
            await PrintTaskService.Instance.PrinterPrint(commands, printerInfo);
        }

        /// <summary>
        /// Returns a status message rather than throwing. A printer that is not ConnectType 1 and
        /// is bound to a different terminal (TerminalId above 0) is refused. TerminalId 0 or less,
        /// or ConnectType 1, is allowed from any terminal. PrinterType 3 prints the label test;
        /// anything else prints the receipt test.
        /// </summary>
        public async Task<string> PrintTestData(BiPrinterInfo printerInfo)
        {
            if (printerInfo == null)
            {
                return "打印机不存在";
            }
            var terminalId = ServiceContext.CurrentRunTerminalInfo.TerminalId;
            if(printerInfo.ConnectType != 1 && printerInfo.TerminalId != terminalId && printerInfo.TerminalId > 0)
            {
                return "非本机打印机，不能发送打印测试单";
            }
            try
            {
                if (printerInfo.PrinterType == 3)
                {
                    await PrintLabelTestData(printerInfo);
                }
                else
                {
                    await PrintReceiptsTestData(printerInfo);
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the test data comes back as its message.
                return ex?.Message;
            }
            return "已发送打印机指令";
        }
    }
}
