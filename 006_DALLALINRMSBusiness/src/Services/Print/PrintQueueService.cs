/*
 * Drains a shared queue of pending print jobs on a scheduled timer and takes each job through
 * rendering, device output and print-record status updates. RunPrinter dequeues jobs one at a time
 * and tries the main printer, then the standby printer, but only when their ids are among those
 * returned by GetCanUsePrintIds. It then records success or failure, or hands the job to the
 * standby printer. Print rebuilds the ticket data from the stored template and model JSON, falling
 * back to the stored compressed content, turns it into byte commands with a label or receipt tool,
 * and passes them to PrinterPrint. PrinterPrint holds a lock obtained per printer id from the base
 * class while it retries the device up to three times.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrinterService;
using DALLALIN.RMS.Print.Tool;
using PrintService = DALLALIN.RMS.Print.PrintService;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 打印队列服务(单例)
    /// 使用方式：
    /// 1.将待打印数据加入队列：Queue.Enqueue(new PrintRecordService.WaitPrintData());
    /// 2.监听打印通知事件:PrintService.NoticePrintAction委托事件
    /// </summary>
    public class PrintQueueService : PrintBaseService
    {
        /// <summary>
        /// Jobs are added by callers and removed only by RunPrinter; the concurrent queue lets
        /// enqueueing happen on other threads while the timer drains it.
        /// </summary>
        public ConcurrentQueue<PrintRecordService.WaitPrintData> Queue { get; set; } = new ConcurrentQueue<PrintRecordService.WaitPrintData>();
        public ScheduledTask PrintTimer { get; set; }

        public PrintQueueService()
        {
            // The timer is created, given an interval of 10000 and RunPrinter as its task, and
            // started right in the constructor, so draining begins as soon as the service exists.
            PrintTimer = new ScheduledTask();
            PrintTimer.SetInterval(10000);
            PrintTimer.TaskFunc = RunPrinter;
            PrintTimer.Start();
        }

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <returns></returns>
        private async Task RunPrinter()
        {
            //有数据再执行打印
            if (this.Queue.Count > 0)
            {
                // The loop keeps dequeuing until the queue is empty, pausing 200 ms between jobs,
                // so jobs added during a run are handled in the same run.
                do
                {
                    var lockingPrinterIds = new List<long>();
                    // The usable printer ids are fetched again for every job, so a printer that
                    // becomes usable or unusable between jobs is seen by the next one.
                    lockingPrinterIds = GetCanUsePrintIds();

                    // If another consumer emptied the queue first, continue jumps to the while
                    // condition, which then ends the loop when nothing is left.
                    if (this.Queue.TryDequeue(out var waitPrintData) == false)
                    {
                        continue;
                    }

                    try
                    {
                        BiPrinterInfo standbyPrinter = waitPrintData.StandbyPrinterInfo;

                        PrintResult printResult = new PrintResult { IsSuccess = false };

                        //备用打印机不为空：则打印一次主打印机，打印失败则立即打印备用
                        bool hasStandbyPrinter = standbyPrinter != null;
                        // Set whenever a print was attempted and logged, so the final failure
                        // branch does not write a second log line for the same attempt.
                        bool isErrorPrint = false;

                        //原始打印机可以打印
                        if (lockingPrinterIds.Contains(waitPrintData.PrinterInfo.PrinterId))
                        {
                            // The record is marked in progress with a start time only when the
                            // main printer is actually tried; a standby-only attempt skips this
                            // update.
                            var updateUpdateTime = DateTime.Now;
                            //更新打印时间
                            await PrintRecordService.UpdatePrintRecordStatus(waitPrintData, PrintStatusEnum.打印中, startTime: updateUpdateTime);

                            //执行打印
                            printResult = await Print(waitPrintData);

                            PrintLog(waitPrintData, printResult);
                            isErrorPrint = true;
                        }

                        //如果主打印机打印失败 并且备打印机有数据，则立即更换为备打印机
                        if (hasStandbyPrinter && false == printResult.IsSuccess)
                        {
                            //重置打印机状态
                            if (lockingPrinterIds.Contains(standbyPrinter.PrinterId))
                            {
                                // The job is rewritten to target the standby printer with
                                // UsePrinterSource 1, which PrintLog uses to label the line as a
                                // standby printer.
                                waitPrintData.PrinterInfo = standbyPrinter;
                                waitPrintData.UsePrinterSource = 1;
                                printResult = await Print(waitPrintData);
                                // Clearing the flag after the standby attempt keeps the hand-off
                                // branch below from firing for a standby that was already tried.
                                hasStandbyPrinter = false;
                                PrintLog(waitPrintData, printResult);
                                isErrorPrint = true;
                            }
                        }

                        // Three outcomes follow: success; a standby printer that was not tried but
                        // reports idle, which gets the job handed over; or failure.
                        if (printResult.IsSuccess)
                        {
                            //打印成功 1.更新打印记录状态为打印成功
                            await PrintRecordService.UpdatePrintRecordStatus(waitPrintData, PrintStatusEnum.打印成功, endTime: DateTime.Now);
                        }
                        else if (hasStandbyPrinter && standbyPrinter.PrinterStatus == (int)PrinterStatus.空闲)
                        {
                            //打印失败 如果用户自主使用了备用打印机，则以备用打印机为主
                            waitPrintData.PrinterInfo = standbyPrinter;
                            // The record is reset to not started with the standby as its printer,
                            // and the standby is notified through NoticePrintAction instead of
                            // being printed here.
                            waitPrintData.UsePrinterSource = 1;

                            //将打印状态更新为未开始
                            await PrintRecordService.UpdatePrintRecordStatus(waitPrintData, PrintStatusEnum.未开始, endTime: DateTime.Now);

                            //通知备打印机打印
                            PrintService.NoticePrintAction?.Invoke(
                                new List<BiPrinterInfo>
                                {
                                    standbyPrinter
                                });
                        }
                        else
                        {
                            //其他情况
                            await PrintRecordService.UpdatePrintRecordStatus(waitPrintData, PrintStatusEnum.打印失败, printResult.ErrorMsg ?? "", endTime: DateTime.Now);

                            // Reached when neither printer was tried, for example when the main
                            // printer id is not usable and no standby exists, so the failure is
                            // logged here once.
                            if (!isErrorPrint)
                            {
                                PrintLog(waitPrintData, printResult);
                            }
                        }
                        standbyPrinter = null;
                        printResult = null;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from rendering, printing or status updates lands here; the
                        // record is marked failed with the exception message and the loop moves on
                        // to the next job.
                        LogUtil.WritePrintLog($"打印机【{waitPrintData.PrinterInfo.PrinterName}】打印异常：{ex}");
                        //打印异常 更新打印记录状态为打印失败
                        await PrintRecordService.UpdatePrintRecordStatus(waitPrintData, PrintStatusEnum.打印失败, ex.Message, endTime: DateTime.Now);
                    }

                    //线程休息0.2秒
                    await Task.Delay(200);
                    lockingPrinterIds = null;
                    waitPrintData = null;
                } while (this.Queue.Count > 0);
            }
        }

        /// <summary>
        /// 执行打印任务
        /// </summary>
        /// <param name="waitPrintData"></param>
        private async Task<PrintResult> Print(PrintRecordService.WaitPrintData waitPrintData)
        {
            BasePrintData printData = new BasePrintData();
            //打印票据类型是标签的时候的反序列化对象
            bool isLabelPrint = waitPrintData.PrintTicketType >= PrintTicketTypeEnum.标签开始 && waitPrintData.PrintTicketType < PrintTicketTypeEnum.标签结束;
            // For receipt jobs ticket stays null; only the label path keeps the deserialized
            // template on the print tool.
            PrintResult printResult = new PrintResult();
            BaseTicket ticket = null;

            #region 序列化票据

            // The template and model are rendered again first; if that throws, the precomputed
            // content stored with the job is LZ4-decompressed and deserialized as the matching
            // data type.
            if (isLabelPrint)
            {
                try
                {
                    var data = JsonConvert.DeserializeObject<LabelTicket>(waitPrintData.PrintTicketStyle);
                    ticket = data;
                    printData = GetPrintData(waitPrintData, data);
                }
                catch (Exception ex)
                {
                    LogUtil.WritePrintLog("重新获取打印数据异常：" + ex);
                    printData = JsonConvert.DeserializeObject<LabelPrintData>(CompressUtil.UnCompressStrByLZ4(waitPrintData.PrintContent));
                }
            }
            else
            {
                try
                {
                    printData = GetPrintData(waitPrintData);
                }
                catch (Exception ex)
                {
                    LogUtil.WritePrintLog("重新获取打印数据异常：" + ex);
                    printData = JsonConvert.DeserializeObject<PrintData>(CompressUtil.UnCompressStrByLZ4(waitPrintData.PrintContent));
                }
            }
            #endregion

            BaseTool printTool = null;
            //票据打印
            if (isLabelPrint)
            {
                printTool = new LabelPrintTool();
            }
            else
            {
                printTool = new PrintTool();
            }

            var printerInfo = waitPrintData.PrinterInfo;

            printTool.BaseTicket = ticket;
            printTool.PrinterInfo = printerInfo;
            // PrinterType 2 selects the newer command set for the brand; any other value passes 0.
            var isNew = printerInfo.PrinterType == 2 ? 1 : 0;
            printTool.PosCommands = EscPosCommandHelper.GetCommandByPrinterBrand((PrinterBrandType)printerInfo.PrinterBrand, isNew, true);
            printTool.SetPaperType((PrinterPaperType)printerInfo.PaperType);

            var lines = new List<byte[]>();
            // Bottom blank lines are capped at 20, so a configured 35 feeds 20 and a configured 5
            // stays 5.
            var btBlankLines = printerInfo.BottomBlankCount > 20 ? 20 : printerInfo.BottomBlankCount;
            int printMode = printerInfo.PrintMode;

            // The tool turns the print data into a list of byte arrays, which is sent to the
            // device unchanged.
            lines = await printTool.PrintDataToByte(printData, printMode, btBlankLines);
            printResult = await PrinterPrint(lines, printerInfo);

            return printResult;
        }

        /// <summary>
        /// 重新获取标签打印任务数据:为了后台运营模式的时候能正常输出标签数据
        /// </summary>
        /// <param name="waitPrintData"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        private static BasePrintData GetPrintData(PrintRecordService.WaitPrintData waitPrintData, LabelTicket ticket)
        {
            var baseTool = new LabelPrintTool();

            // The model JSON passes the "$type" check in DeserializePrintModel before any typed
            // object is built.
            var printModelData = DeserializePrintModel(waitPrintData.PrintModelData);
            // The print time is always the moment of rendering, not the time the job was queued,
            // so reprints show the reprint time.
            printModelData.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // A blank operator name falls back to the display name of the current service user.
            if (string.IsNullOrWhiteSpace(printModelData.OperatorName))
            {
                printModelData.OperatorName = ServiceContext.Current.User.DisplayName;
            }

            return baseTool.GetPrintData(ticket, printModelData);
        }

        /// <summary>
        /// 重新获取票据打印任务数据:为了后台运营模式的时候能正常输出标签数据
        /// </summary>
        /// <param name="waitPrintData"></param>
        /// <returns></returns>
        private static BasePrintData GetPrintData(PrintRecordService.WaitPrintData waitPrintData)
        {
            var baseTool = new PrintTool();

            // The receipt template is deserialized fresh for each job, so inserting a title row
            // below does not change the stored template string.
            var ticket = JsonConvert.DeserializeObject<Ticket>(waitPrintData.PrintTicketStyle);

            var printModelData = DeserializePrintModel(waitPrintData.PrintModelData);

            // Example: IsManualRepair false, IsErrorRepair true and an empty Title give the title
            // "自动补打" printed in reverse colour; a manual reprint with title "X" prints "X" in
            // normal colour.
            var title = waitPrintData.Title;
            //非手动补打、并且是自动补打的添加 “自动补打”标记
            if (waitPrintData.IsManualRepair == false && waitPrintData.IsErrorRepair && string.IsNullOrWhiteSpace(title))
            {
                title = "自动补打";
            }
            //不为空就追加一个标题在最上面
            if (string.IsNullOrWhiteSpace(title) == false)
            {
                //是否是补打
                int isReverseColor = 0;
                if (waitPrintData.IsManualRepair == false)
                {
                    isReverseColor = waitPrintData.IsErrorRepair ? 1 : 0;
                }

                TicketRow row = new TicketRow
                {
                    Cells = new List<TicketCell> {
                        new TicketCell
                        {
                            Title = title,
                            Percent = 100,
                            DataType = 1,
                            Style = new TicketStyle
                            {
                                Align = (int) TicketAlignType.Center,
                                FontSize = (int)TicketFontType.Two,
                                IsReverseColor = isReverseColor
                            }
                        }
                    }
                };
                // Inserting at index 0 places the centred title row above every row of the
                // template.
                ticket.Rows.Insert(0, row);
            }

            printModelData.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (string.IsNullOrWhiteSpace(printModelData.OperatorName))
            {
                printModelData.OperatorName = ServiceContext.Current.User.DisplayName;
            }

            return baseTool.GetPrintData(ticket, printModelData);
        }

        /// <summary>
        /// 反序列化打印模型数据，仅允许本系统的模型类型
        /// </summary>
        private static BasePrintModel DeserializePrintModel(string printModelData)
        {
            // Every "$type" property at any depth is checked before deserializing; a JSON value
            // that is not an object or array skips the check.
            if (JToken.Parse(printModelData) is JContainer container)
            {
                foreach (var property in container.DescendantsAndSelf().OfType<JProperty>().Where(p => p.Name == "$type"))
                {
                    // Type.GetType with throwOnError false returns null for names it cannot
                    // resolve, and those are rejected the same way as disallowed types.
                    var type = Type.GetType(property.Value.ToString(), false);
                    if (type == null || !IsPrintModelType(type))
                    {
                        throw new JsonSerializationException($"不支持的打印数据类型：{property.Value}");
                    }
                }
            }

            // Type names are honoured on objects only after every "$type" in the text has passed
            // IsPrintModelType.
            var deserializerSetting = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
            };
            return JsonConvert.DeserializeObject<BasePrintModel>(printModelData, deserializerSetting);
        }

        private static bool IsPrintModelType(Type type)
        {
            // Arrays, nullable types and System.Collections.Generic generics are judged by their
            // element or type arguments, so List<SomeModel> passes only if SomeModel does.
            if (type.IsArray)
            {
                return IsPrintModelType(type.GetElementType());
            }
            if (Nullable.GetUnderlyingType(type) is Type underlyingType)
            {
                return IsPrintModelType(underlyingType);
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                return type.GetGenericArguments().All(IsPrintModelType);
            }
            // Primitives, string, decimal and DateTime are always allowed.
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            // Any other type must live under the first namespace segment of BasePrintModel plus a
            // dot; if that namespace were "X.Y", "X.Z" would pass and "XY.Z" would not. Its
            // generic arguments must also pass.
            var rootNamespace = typeof(BasePrintModel).Namespace.Split('.')[0] + ".";
            return type.Namespace != null && type.Namespace.StartsWith(rootNamespace, StringComparison.Ordinal)
                && (!type.IsGenericType || type.GetGenericArguments().All(IsPrintModelType));
        }

        /// <summary>
        /// 执行打印机打印
        /// </summary>
        public async Task<PrintResult> PrinterPrint(List<byte[]> commands, BiPrinterInfo printerInfo)
        {
            var printResult = new PrintResult();

            IPrinter printer = null;

            //打印机类型（1:网口打印机，2:USB打印机,3:驱动打印机）
            if (printerInfo.ConnectType == 2)
            {
                // ConnectType 2 selects USB and 3 a driver printer; 1 and any other value fall to
                // the network printer.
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
            // Up to three attempts, each failure closing the device and waiting span (1000 ms)
            // before the next try.
            var reCount = 3;
            bool status = false;
            var printerStatus = PrinterStatus.空闲;
            var span = 1000;

            var printerId = printer.PrinterInfo.PrinterId;
            // All print calls for one printer id wait on the same lock, so two jobs never send to
            // the same device at once.
            var locker = PrintBaseService.GetPrinterLock(printerId);
            await locker.WaitAsync();

            try
            {
                for (var reIndex = 0; reIndex < reCount; reIndex++)
                {
                    // The error text is cleared per attempt, so the result carries only the
                    // message from the last attempt.
                    printer.ErrorMsg = "";
                    //网口打印机连接前先做一次打印机状态检测
                    if (printerInfo.ConnectType == 1)
                    {
                        // Network printers are checked before connecting; the other types are
                        // checked after connecting, at 407.
                        printerStatus = await printer.GetStatus(5);
                        if (printerStatus != PrinterStatus.空闲)
                        {
                            //关闭网口连接，1秒钟后再尝试下一次连接
                            await printer.Close();
                            await Task.Delay(span);
                            continue;
                        }
                    }

                    //连接打印机
                    printerStatus = await printer.Connect();
                    if (printerStatus != PrinterStatus.空闲)
                    {
                        await printer.Close();
                        await Task.Delay(span);
                        continue;
                    }

                    //非网口打印机连接后检测打印机状态
                    if (printerInfo.ConnectType != 1)
                    {
                        printerStatus = await printer.GetStatus(5);
                        if (printerStatus != PrinterStatus.空闲)
                        {
                            await printer.Close();
                            await Task.Delay(span);
                            continue;
                        }
                    }

                    //执行打印
                    var printStatus = await printer.Print(commands);
                    if (!printStatus)
                    {
                        await printer.Close();
                        await Task.Delay(span);
                        continue;
                    }

                    // The device is closed on success as well as on each failed step before the
                    // loop exits.
                    await printer.Close();
                    //打印完成，当前直接视为成功
                    status = true;
                    break;
                }
                // After three failed attempts IsSuccess stays false and PrinterStatus holds the
                // status from the last check.
                printResult.IsSuccess = status;
                printResult.PrinterStatus = printerStatus;
                printResult.ErrorMsg = printer.ErrorMsg;
            }
            catch (Exception ex)
            {
                // On an exception IsSuccess keeps its default and only the message is recorded.
                printResult.ErrorMsg = ex.Message;
            }
            //线程休息1秒
            await Task.Delay(span);

            // The lock is released only after the one-second pause, so consecutive jobs on the
            // same printer are at least a second apart.
            locker.Release();
            return printResult;
        }

        /// <summary>
        /// 打印日志
        /// </summary>
        private static void PrintLog(PrintRecordService.WaitPrintData waitPrintData, PrintResult printResult)
        {
            var dishInfo = "";
            var orderNo = "";
            // The log line reads: [ticket type][repair tag][title][status]: printer; error; order
            // number; dishes.
            var status = printResult.IsSuccess ? "【成功】" : "【失败】";
            var printTicketType = waitPrintData.PrintTicketType.GetDescription();
            var errorMsg = printResult.IsSuccess ? "" : $"{printResult.ErrorMsg}；";
            var repairTag = "";
            var printTitle = waitPrintData.Title;
            // UsePrinterSource 1 marks jobs moved to the standby printer by RunPrinter.
            var printerInfo = waitPrintData.UsePrinterSource == 1 ? $"备用打印机：{waitPrintData.PrinterInfo.PrinterName}；" : $"打印机：{waitPrintData.PrinterInfo.PrinterName}；";
            // Only one repair tag is used, checked in order: manual, then automatic error repair,
            // then order repair.
            if (waitPrintData.IsManualRepair)
            {
                repairTag = "【手动补打】";
            }
            else if (waitPrintData.IsErrorRepair)
            {
                repairTag = "【自动补打】";
            }
            else if (waitPrintData.IsOrderRepair)
            {
                repairTag = "【订单补打】";
            }
            // Titles already containing '【' are left as they are, so they are not wrapped in
            // brackets twice.
            if (!string.IsNullOrWhiteSpace(printTitle) && !printTitle.Contains('【'))
            {
                printTitle = $"【{printTitle}】";
            }

            // Dish details are added only when an order number is present.
            if (!string.IsNullOrWhiteSpace(waitPrintData.OrderNo))
            {
                orderNo = $"单号：{waitPrintData.OrderNo}；";
                if (!string.IsNullOrWhiteSpace(waitPrintData.DishJson))
                {
                    try
                    {
                        // Each dish prints as name*quantity, joined with '、'; malformed dish JSON
                        // is ignored and leaves the dish part empty.
                        var dishInfos = JsonConvert.DeserializeObject<List<PrintService.PrintOrderDishData>>(waitPrintData.DishJson);
                        dishInfo = $"菜品：{string.Join("、", dishInfos.Select(e => e.DishName + "*" + e.DishNum.DecimalToStr()))}；";
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            LogUtil.WritePrintLog($@"【{printTicketType}】{repairTag}{printTitle}{status}：{printerInfo}{errorMsg}{orderNo}{dishInfo}", PrintLogEnum.Record);
        }
    }
}
