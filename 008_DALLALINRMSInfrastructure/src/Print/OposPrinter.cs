/*
 * Keeps one wrapper per OPOS logical printer name around a POS for .NET PosPrinter and drives
 * receipt printing through it. Connect finds, opens, claims and enables the device, and attaches
 * completion, error and status-update handlers by reflection; Close undoes those steps. Printing
 * runs as a transaction: BeginTransactionPrint marks _result as printing, the text, bitmap and
 * barcode calls queue output, and EndTransactionPrint waits until the completion or error handler
 * changes _result. The status handler, SetOffline and DealFault keep Status and the reason list in
 * step, so the printer reads OK again only once every recorded cause has been removed. The Status
 * setter locks the same static object that guards instance creation, so all instances share that
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.PointOfService;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// OPOS 1.13 打印机类
    /// </summary>
    public class OposPrinter
    {
        #region Members

        /// <summary>
        /// Use double-checked locking
        /// </summary>
        private static object objLock = new object();
        /// <summary>
        /// Registry of every wrapper created so far, keyed by logical name. Entries are never
        /// removed, so CloseOpos closes each one, and a later GetInstance for the same name returns
        /// the same object, which Connect can reopen.
        /// </summary>
        private static Dictionary<string, OposPrinter> _dicPrinter = new Dictionary<string, OposPrinter>();

        #endregion

        #region Single Instance

        /// <summary>
        /// Returns the single wrapper for logicalName and creates it on first use. The name is
        /// checked once without the lock and again inside it, so two threads racing on a new name
        /// cannot both add an entry. The constructor only sets fields and does not touch the
        /// device, so Connect must run before printing.
        /// </summary>
        public static OposPrinter GetInstance(string logicalName)
        {
            if (!_dicPrinter.ContainsKey(logicalName))
            {
                lock (objLock)
                {
                    if (!_dicPrinter.ContainsKey(logicalName))
                    {
                        _dicPrinter.Add(logicalName, new OposPrinter(logicalName));
                    }
                }
            }
            return _dicPrinter[logicalName];
        }
        #endregion

        #region Private Constructors

        /// <summary>
        /// Values of _result: BeginTransactionPrint sets PRINTING, then the completion handler
        /// replaces it with SUCCESS or the error handler with FAILED. EndTransactionPrint polls for
        /// that change.
        /// </summary>
        private const string PRINTING = "printing";
        private const string FAILED = "failed";
        private const string SUCCESS = "success";

        /// <summary>
        /// 打印机异步打印的错误编码
        /// </summary>
        private ErrorCode _errorCode;

        /// <summary>
        /// 打印机异步打印的扩展错误编码
        /// </summary>
        private int _errorExtened;

        /// <summary>
        /// Starts as OffLine, so the first Connect calls Close, which returns at once because
        /// Opened is still false.
        /// </summary>
        private PrinterStatus _status = PrinterStatus.OffLine;

        /// <summary>
        /// Empty until the first transaction. The completion handler ignores any completion while
        /// this is not PRINTING, for example one that arrives after the error handler has already
        /// set FAILED.
        /// </summary>
        private string _result = string.Empty;

        private string _errorMsg = string.Empty;

        /// <summary>
        /// 打印机无效原因，当是0的时候打印机状态才会是正常
        /// </summary>
        private List<string> reason = new List<string>();
        /// <summary>
        /// Records only the name and marks the device closed and offline; no device object exists
        /// until Connect.
        /// </summary>
        private OposPrinter(string logicalName)
        {
            LogicalName = logicalName;
            Opened = false;
            Status = PrinterStatus.OffLine;
        }
        #endregion

        #region Properties

        public string LogicalName { get; private set; }

        public PrinterStatus Status
        {
            get { return _status; }

            private set
            {
                lock (objLock)
                {
                    _status = value;
                }
            }
        }

        public bool Opened { get; private set; }

        /// <summary>
        /// Created by Connect through PosExplorer and not cleared by Close, so after the first
        /// Connect the Cap and print methods reach the closed object. Before any Connect it is
        /// null, and those methods throw NullReferenceException.
        /// </summary>
        private PosPrinter m_Printer;

        public PosPrinter Printer
        {
            get { return m_Printer; }
        }

        /// <summary>
        /// Read by GetFontSize. When true, each size sequence is preceded by an extra escape
        /// sequence.
        /// </summary>
        public bool Deepen { get; set; }

        /// <summary>
        /// Copied from CapCoverSensor at the end of a successful Connect.
        /// </summary>
        private bool m_bConverSensor;


        #endregion

        #region Private Methods

        #region Event Handler
        /// <summary>
        /// 注册打印结束事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void AddOutputCompleteEvent(object eventSource)
        {
            // Looks up the event by name through reflection and attaches the handler only if the
            // device type exposes that event. Without it, only the error handler can end
            // EndTransactionPrint's wait.
            EventInfo _eventInfo = eventSource.GetType().GetEvent("OutputCompleteEvent");

            if (_eventInfo != null)
            {
                _eventInfo.AddEventHandler(eventSource, new OutputCompleteEventHandler(OnOutputCompleteEvent));
            }
        }

        /// <summary>
        /// 注销打印结束事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void RemoveOutputCompleteEvent(object eventSource)
        {
            EventInfo _eventInfo = eventSource.GetType().GetEvent("OutputCompleteEvent");

            if (_eventInfo != null)
            {
                // A new delegate for the same instance method compares equal to the one that was
                // added, so this detaches the handler attached by AddOutputCompleteEvent. The
                // other Remove methods rely on the same rule.
                _eventInfo.RemoveEventHandler(eventSource, new OutputCompleteEventHandler(OnOutputCompleteEvent));
            }
        }

        /// <summary>
        /// 打印结束的响应处理程序
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void OnOutputCompleteEvent(object source, OutputCompleteEventArgs e)
        {
            // Acts only during a transaction. It issues the paper cut before it sets SUCCESS, so
            // EndTransactionPrint, which waits for _result to leave PRINTING, returns only after
            // the cut call has been made.
            if (_result.Equals(PRINTING))
            {
                LogUtil.Debug($"{LogicalName}打印成功！");
                CutPaper();
                _result = SUCCESS;
            }
        }

        /// <summary>
        /// 注册打印出错事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void AddErrorEvent(object eventSource)
        {
            EventInfo _eventInfo = eventSource.GetType().GetEvent("ErrorEvent");

            if (_eventInfo != null)
            {
                _eventInfo.AddEventHandler(eventSource, new DeviceErrorEventHandler(OnErrorEvent));
            }
        }

        /// <summary>
        /// 注销打印出错事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void RemoveErrorEvent(object eventSource)
        {
            EventInfo _eventInfo = eventSource.GetType().GetEvent("ErrorEvent");

            if (_eventInfo != null)
            {
                _eventInfo.RemoveEventHandler(eventSource, new DeviceErrorEventHandler(OnErrorEvent));
            }
        }

        /// <summary>
        /// 打印出错的响应处理程序
        /// 
        /// 一旦打印中出现异常，所有等待打印的作业都会被删除
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void OnErrorEvent(object source, DeviceErrorEventArgs e)
        {
            LogUtil.Debug($"{LogicalName}打印失败 \n\n错误代码 = {e.ErrorCode}\n扩展错误代码 = {e.ErrorCodeExtended}");

            // The codes are stored before _result changes, so when EndTransactionPrint sees FAILED
            // it can pass these values to DealFault.
            _errorCode = e.ErrorCode;

            _errorExtened = e.ErrorCodeExtended;

            _result = FAILED;

            try
            {
                // Discards the queued output. A PosControlException here is swallowed, so the
                // FAILED result stays in place.
                Printer.ClearOutput();
            }
            catch (PosControlException)
            {
            }
        }

        /// <summary>
        /// 注册打印机状态更新事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void AddStatusUpdateEvent(object eventSource)
        {
            EventInfo _eventInfo = eventSource.GetType().GetEvent("StatusUpdateEvent");

            if (_eventInfo != null)
            {
                _eventInfo.AddEventHandler(eventSource, new StatusUpdateEventHandler(OnStatusUpdateEvent));
            }
        }

        /// <summary>
        /// 注销打印机状态更新事件
        /// </summary>
        /// <param name="eventSource"></param>
        protected void RemoveStatusUpdateEvent(object eventSource)
        {
            EventInfo _eventInfo = eventSource.GetType().GetEvent("StatusUpdateEvent");

            if (_eventInfo != null)
            {
                _eventInfo.RemoveEventHandler(eventSource, new StatusUpdateEventHandler(OnStatusUpdateEvent));
            }
        }

        /// <summary>
        /// 打印机状态更新事件的响应处理程序
        /// 
        /// 打印机脱机、在线、缺纸、上盖子都会触发此事件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void OnStatusUpdateEvent(object source, StatusUpdateEventArgs e)
        {
            // Each cause is kept as a string in reason. A clearing event removes its own cause and
            // sets OK only if nothing else remains. Example: with cover open and paper out both
            // recorded, closing the cover leaves PaperOut in the list, so Status does not return
            // to OK.
            switch (e.Status)
            {
                case 11:
                    // Opening the cover does not overwrite PaperOut, so a printer that is already
                    // out of paper keeps reporting PaperOut.
                    if (Status != PrinterStatus.PaperOut)
                    {
                        Status = PrinterStatus.Fault;
                    }
                    // This Add is not guarded, so each repeated cover-open event adds another
                    // entry, and each cover-closed event removes only one. Status returns to OK
                    // only after as many close events as open events.
                    reason.Add("CoverOpen");
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机盖子掀开");
                    break;
                case 12:
                    reason.Remove("CoverOpen");
                    if (reason.Count == 0)
                    {
                        Status = PrinterStatus.OK;
                    }
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机盖子盖上");
                    break;
                case 24:
                    // Paper out replaces any Fault set by an open cover.
                    Status = PrinterStatus.PaperOut;
                    reason.Add("PaperOut");
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机缺纸");
                    break;
                case 25:
                // Both of these codes clear the paper-out cause in the same way.
                case 26:
                    reason.Remove("PaperOut");
                    if (reason.Count == 0)
                    {
                        Status = PrinterStatus.OK;
                    }
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机有纸了");
                    break;
                case 2002:
                case 2003:
                case 2004:
                    // Going offline discards every other recorded cause. After the online event
                    // that follows, Status returns to OK even if cover-open or paper-out had been
                    // recorded earlier.
                    reason.Clear();
                    reason.Add("offline");
                    Status = PrinterStatus.OffLine;
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机脱机了");
                    break;
                case 2001:
                    reason.Remove("offline");
                    if (reason.Count == 0)
                    {
                        Status = PrinterStatus.OK;
                    }
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机在线了");
                    break;
                // Unknown status codes are only logged, and Status is left unchanged.
                default:
                    LogUtil.Debug($"OnStatusUpdateEvent {LogicalName}打印机发生未知的状态变更{e.Status}");
                    break;
            }
        }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// 连接打印机
        /// 
        /// 此方法只负责检查连接时是否正常，不处理延迟打印问题
        /// </summary>
        public ActionMessage Connect()
        {
            // A printer marked OffLine is closed first, so the steps below rebuild the device
            // object. Several failure paths below set Opened without closing, and this check is
            // what releases those devices.
            if (Status == PrinterStatus.OffLine)
            {
                Close();
            }
            // Any open device counts as connected, whatever its Status, and the hardware is not
            // queried.
            if (Opened)
            {
                return new ActionMessage(true);
            }
            // Each step below returns a failed ActionMessage whose third argument is "offline" or
            // "fault". The early steps mark Status OffLine through SetOffline.
            PosExplorer explorer = new PosExplorer();
            DeviceInfo device = null;

            #region 查询打印机
            try
            {
                LogUtil.Debug($"{LogicalName}Begin GetDevice");
                device = explorer.GetDevice("PosPrinter", LogicalName);
            }
            catch (Exception)
            {
                SetOffline();
                return new ActionMessage(false, $"无法获得设备{LogicalName}信息", "offline");
            }
            #endregion

            #region 访问打印机实例
            try
            {
                LogUtil.Debug($"{LogicalName}Begin CreateInstance");
                m_Printer = (PosPrinter)explorer.CreateInstance(device);
            }
            catch (Exception)
            {
                SetOffline();
                return new ActionMessage(false, $"无法创建设备对象{LogicalName}实例", "offline");
            }
            #endregion

            #region 注册异步打印事件

            // Handlers are attached before the device is opened and enabled, and Close detaches
            // them again.
            AddOutputCompleteEvent(Printer);
            AddErrorEvent(Printer);
            AddStatusUpdateEvent(Printer);

            #endregion

            #region 连接打印机实例

            try
            {
                LogUtil.Debug($"{LogicalName}Begin Open");
                Printer.Open();
            }
            catch (PosControlException)
            {
                SetOffline();
                return new ActionMessage(false, $"打开设备对象{LogicalName}失败", "offline");
            }

            #endregion

            #region 获得打印机的独占使用权
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                LogUtil.Debug($"{LogicalName}Begin Claim");
                // Waits at most 3000 ms for exclusive access. On failure Opened is set, so the
                // next Connect, seeing OffLine, calls Close to release the opened device.
                Printer.Claim(3000);
                sw.Stop();
                LogUtil.Debug($"{LogicalName}End Claim, waste time:{sw.ElapsedMilliseconds}");
            }
            catch (PosControlException)
            {
                SetOffline();
                Opened = true;
                return new ActionMessage(false, $"无法获得设备{LogicalName}的独占使用权", "offline");
            }

            #endregion

            #region 启用打印机
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                LogUtil.Debug($"{LogicalName}Begin DeviceEnabled");
                Printer.DeviceEnabled = true;
                // AsyncMode is switched on here, so later print calls are queued and report back
                // through the completion and error handlers.
                Printer.AsyncMode = true;
                sw.Stop();
                long elapsedTime = sw.ElapsedMilliseconds;
                LogUtil.Debug($"{LogicalName}End DeviceEnabled, waste time:{sw.ElapsedMilliseconds}");
                // The time taken to enable the device serves as a health probe: over 8500 ms
                // counts as offline, over 2300 ms as out of paper, and anything faster as healthy.
                // For example, 3000 ms returns the paper-out fault and closes the device, while
                // 9000 ms leaves it open but OffLine for the next Connect to close.
                if (elapsedTime > 8500)
                {
                    SetOffline();
                    Opened = true;
                    return new ActionMessage(false, "脱机", "offline");
                }
                else if (elapsedTime > 2300)
                {
                    // An existing Fault or PaperOut is kept; otherwise PaperOut is recorded in
                    // both Status and reason.
                    if (Status != PrinterStatus.Fault && Status != PrinterStatus.PaperOut)
                    {
                        Status = PrinterStatus.PaperOut;
                        reason.Add("PaperOut");
                    }
                    Opened = true;
                    Close();
                    return new ActionMessage(false, "打印机缺纸", "fault");
                }
            }
            catch (PosControlException)
            {
                // An existing Fault or PaperOut is kept; any other state becomes Fault.
                if (Status != PrinterStatus.Fault && Status != PrinterStatus.PaperOut)
                {
                    Status = PrinterStatus.Fault;
                }
                // Opened is set so that Close releases the opened and claimed device.
                Opened = true;
                Close();
                return new ActionMessage(false, $"无法启用设备{LogicalName}", "fault");
            }

            #endregion

            #region 设置字符集
            try
            {
                // If the device rejects this character set, the printer is reported as a fault
                // with the message that it cannot print Chinese, and the device is closed.
                Printer.CharacterSet = 936;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                if (Status != PrinterStatus.Fault)
                {
                    Status = PrinterStatus.Fault;
                }
                Opened = true;
                Close();
                return new ActionMessage(false, $"OPOS中设置的打印机{LogicalName}不支持打印中文，请选择相应的型号", "fault");
            }

            #endregion
            #region 初始化打印机的状态
            // Failures while setting print quality, map mode or power notification are ignored,
            // and the connection still succeeds. MapMode.Metric sets the units in which
            // PrintLineSpacing writes its value.
            try
            {
                Printer.RecLetterQuality = true;

                Printer.MapMode = MapMode.Metric;

                m_Printer.PowerNotify = PowerNotification.Enabled;
            }
            catch (PosControlException)
            {
            }
            #endregion
            m_bConverSensor = Printer.CapCoverSensor;
            Opened = true;
            // On success Status is reset to OK and every recorded cause is cleared, including any
            // that status events added during this call.
            Status = PrinterStatus.OK;
            reason.Clear();
            return new ActionMessage(true);
        }



        private void SetOffline()
        {
            // Adds "offline" only on the change into OffLine, so repeated failed Connect calls do
            // not stack duplicate entries.
            if (Status != PrinterStatus.OffLine)
            {
                reason.Add("offline");
                Status = PrinterStatus.OffLine;
            }
        }


        /// <summary>
        /// 关闭打印机实例
        /// </summary>
        public void Close()
        {
            // Returns at once when the device is not open, so a second call does nothing.
            if (!Opened)
            {
                return;
            }
            var sw = new Stopwatch();
            sw.Start();
            LogUtil.Debug($"{LogicalName}Begin Close");
            if (Printer != null)
            {
                try
                {
                    // Detaches the three handlers, then disables and releases the device. A
                    // PosControlException from any of these skips the rest, but the finally block
                    // still closes the device and clears Opened.
                    RemoveOutputCompleteEvent(Printer);
                    RemoveErrorEvent(Printer);
                    RemoveStatusUpdateEvent(Printer);
                    Printer.DeviceEnabled = false;
                    Printer.Release();
                }
                catch (PosControlException)
                {
                }
                finally
                {
                    Printer.Close();
                    Opened = false;
                }
            }
            sw.Stop();
            LogUtil.Debug($"{LogicalName}End Close, waste time:{sw.ElapsedMilliseconds}");
        }

        /// <summary>
        /// 关闭所有的OPOS设备
        /// </summary>
        public static void CloseOpos()
        {
            // Closes each wrapper created through GetInstance; the entries stay in the dictionary.
            foreach (OposPrinter oposPrinter in _dicPrinter.Values)
            {
                oposPrinter.Close();
            }
        }

        /// <summary>
        /// 关闭某个OPOS设备实例
        /// </summary>
        public static void CloseOpos(string logicalName)
        {
            // An unknown name is ignored.
            if (_dicPrinter.ContainsKey(logicalName))
            {
                _dicPrinter[logicalName].Close();
            }
        }

        /// <summary>
        /// 设置打印机的行间距
        /// </summary>
        /// <param name="lineSpacing">行间距（单位为毫米）</param>
        public void PrintLineSpacing(int lineSpacing)
        {
            // Multiplies the argument by 10 before storing it, for example 3 is written as 30, in
            // the units of the map mode that Connect sets.
            Printer.RecLineSpacing = lineSpacing * 10;
        }

        /// <summary>
        /// 获取打印机的行间距
        /// </summary>
        /// <returns>行间距（单位为毫米）</returns>
        public int GetLineSpacing()
        {
            // Returns the device value as stored, without dividing by 10, so it reads 30 after
            // PrintLineSpacing(3) if the device keeps the value unchanged.
            return Printer.RecLineSpacing;
        }

        /// <summary>
        /// 打印图片，传入一个位图对象
        /// </summary>
        /// <returns></returns>
        public ActionMessage PrintPhoto(Bitmap bitmap)
        {
            // Tries the print up to five times. Only the failure whose message is "It is not
            // initialized." waits 1000 ms before the next try; any other PosControlException
            // retries at once, and success breaks out. After five failures printFlag is still
            // false and a failed message is returned.
            if (Printer.CapRecBitmap)
            {
                bool printFlag = false;
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        Printer.PrintMemoryBitmap(PrinterStation.Receipt, bitmap, PosPrinter.PrinterBitmapAsIs, 1);
                        printFlag = true;
                    }
                    catch (PosControlException error)
                    {
                        if (error.ErrorCode == ErrorCode.Failure && error.ErrorCodeExtended == 0 && error.Message == "It is not initialized.")
                        {
                            Thread.Sleep(1000);
                        }
                        continue;
                    }
                    break;
                }
                if (!printFlag)
                {
                    return new ActionMessage(false, string.Format("无法打印位图"));
                }
                return new ActionMessage(true);
            }
            else
            {
                return new ActionMessage(false, "此打印机不支持OPOS驱动打印图片");
            }
        }

        /// <summary>
        /// 打印图片，传入图片路径
        /// </summary>
        /// <returns></returns>
        public ActionMessage PrintPhoto(string photoPath)
        {
            // Uses the same retry rule as the bitmap overload, but the loop only stores the file
            // as bitmap 1. The escape sequence after the loop prints it, and that call is outside
            // the try, so its exceptions reach the caller.
            if (Printer.CapRecBitmap)
            {
                bool printFlag = false;
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        // Stores the file as bitmap 1 at half the receipt line width, with -2 as
                        // the alignment (the value GetPhotoAlignment uses for centre). The bitmap
                        // escape sequence printed after the loop prints it.
                        Printer.SetBitmap(1, PrinterStation.Receipt, photoPath, Printer.RecLineWidth / 2, -2);
                        printFlag = true;
                    }
                    catch (PosControlException error)
                    {
                        if (error.ErrorCode == ErrorCode.Failure && error.ErrorCodeExtended == 0 && error.Message == "It is not initialized.")
                        {
                            Thread.Sleep(1000);
                        }
                        continue;
                    }
                    break;
                }
                if (!printFlag)
                {
                    return new ActionMessage(false, string.Format("无法打印图片{0}", photoPath));
                }
                Printer.PrintNormal(PrinterStation.Receipt, "\x1b|1B");
                return new ActionMessage(true);
            }
            else
            {
                return new ActionMessage(false, "此打印机不支持OPOS驱动打印图片");
            }
        }

        /// <summary>
        /// 打印条码
        /// </summary>
        /// <returns></returns>
        public ActionMessage PrintBarCode(string barCode, int height, int width)
        {
            // Uses the same five-try retry. The symbology is fixed to EAN/JAN-13 with the text
            // below, so barCode must be valid for that symbology; height and width are passed to
            // the device unchanged.
            if (Printer.CapRecBarCode)
            {
                bool printFlag = false;
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        Printer.PrintBarCode(PrinterStation.Receipt, barCode, BarCodeSymbology.EanJan13, height, width,0, BarCodeTextPosition.Below);
                        printFlag = true;
                    }
                    catch (PosControlException error)
                    {
                        if (error.ErrorCode == ErrorCode.Failure && error.ErrorCodeExtended == 0 && error.Message == "It is not initialized.")
                        {
                            Thread.Sleep(1000);
                        }
                        continue;
                    }
                    break;
                }
                if (!printFlag)
                {
                    return new ActionMessage(false, string.Format("无法打印条码{0}", barCode));
                }
                return new ActionMessage(true);
            }
            else
            {
                return new ActionMessage(false, "此打印机不支持OPOS驱动打印条码");
            }
        }

        /// <summary>
        /// 判断是否支持打印票据
        /// </summary>
        /// <returns></returns>
        public bool CapReceiptPresent()
        {
            // Like the other capability checks, this needs the device object that Connect creates.
            return m_Printer.CapRecPresent;
        }

        /// <summary>
        /// 判断是否支持打印图片
        /// </summary>
        /// <returns></returns>
        public bool CapBitmapPresent()
        {
            return m_Printer.CapRecBitmap;
        }

        /// <summary>
        /// 切纸
        /// </summary>
        public void CutPaper()
        {
            // Cuts only when the device reports a receipt cutter, and passes 100 as the cut
            // percentage.
            if (m_Printer.CapRecPaperCut)
            {
                m_Printer.CutPaper(100);
            }
        }

        #region Event Handler
        /// <summary>
        /// Begins a transaction print.
        /// 
        /// This method can only used after added the event handlers
        /// </summary>
        public ActionMessage BeginTransactionPrint()
        {
            try
            {
                // Refuses to start while the device reports Busy.
                if (m_Printer.State == ControlState.Busy)
                {
                    return new ActionMessage(false, "打印机正忙");
                }

                var sw = new Stopwatch();
                sw.Start();
                LogUtil.Debug($"{LogicalName}Begin BeginTransactionPrint");
                // _result is set before the transaction starts, so the completion handler, which
                // acts only while PRINTING is set, treats the next completion as the end of this
                // receipt. Output from the print calls is held until EndTransactionPrint ends the
                // transaction.
                _result = PRINTING;
                m_Printer.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction);
                sw.Stop();
                LogUtil.Debug($"{LogicalName}End BeginTransactionPrint, waste time:{sw.ElapsedMilliseconds}");
                return new ActionMessage(true);
            }
            catch (PosControlException)
            {
                return new ActionMessage(false, "无法使用POS打印机");
            }
        }

        /// <summary>
        /// Ends a transaction print
        /// 
        /// This method can only used after added the event handlers
        /// </summary>
        public ActionMessage EndTransactionPrint()
        {
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                LogUtil.Debug($"{LogicalName}Begin EndTransactionPrint");
                m_Printer.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal); //结束打印
                // Ending the transaction releases the queued output. After a fixed 2000 ms the
                // loop polls every 500 ms with no time limit. It ends only when the completion
                // handler sets SUCCESS or the error handler sets FAILED. On SUCCESS it waits
                // another 1000 ms before returning.
                System.Threading.Thread.Sleep(2000);
                while (_result.Equals(PRINTING))
                {
                    System.Threading.Thread.Sleep(500);
                }
                sw.Stop();
                LogUtil.Debug($"{LogicalName}End EndTransactionPrint, waste time:{sw.ElapsedMilliseconds}");
                if (_result.Equals(SUCCESS))
                {
                    System.Threading.Thread.Sleep(1000); //暂停1000毫秒
                    return new ActionMessage(true);
                }
                else
                {
                    // Passes on the codes stored by the error handler.
                    return DealFault(_errorCode, _errorExtened, _errorMsg);
                }
            }
            catch (PosControlException ex)
            {
                // An exception thrown while ending the transaction goes through the same fault
                // handling, using the exception's own codes.
                return DealFault(ex.ErrorCode, ex.ErrorCodeExtended, ex.Message);
            }
        }

        private ActionMessage DealFault(ErrorCode errorCode, int errorCodeExtended, string errorMsg)
        {
            // Updates Status from the error code and always returns a failed message whose third
            // field is the extended code as text, for example "10015". Codes not listed here leave
            // Status unchanged.
            switch (errorCode)
            {
                case ErrorCode.Offline:
                    // Offline and NoHardware are handled alike: OffLine and its reason are
                    // recorded only once, as in SetOffline.
                    if (Status != PrinterStatus.OffLine)
                    {
                        reason.Add("offline");
                        Status = PrinterStatus.OffLine;
                    }
                    break;
                case ErrorCode.NoHardware:
                    if (Status != PrinterStatus.OffLine)
                    {
                        reason.Add("offline");
                        Status = PrinterStatus.OffLine;
                    }
                    break;
                case ErrorCode.Illegal:
                case ErrorCode.Failure:
                    //NCR RP240 有客户报过故障，错误代码为106，扩展代码为10019.这个有可能是打印机本身的机械原因，它一上电就要切纸。
                    if (errorCodeExtended == 10019)
                    {
                        // Closes the device without changing Status, so printing needs another
                        // Connect.
                        Close();
                    }
                    else if (errorCodeExtended == 10015)
                    {
                        // Only when the printer was OK does this error switch it to OffLine and
                        // close it; otherwise the error is only logged.
                        if (Status == PrinterStatus.OK)
                        {
                            LogUtil.Debug($"串口打印机{LogicalName}发生10015错误，显示脱机");
                            Status = PrinterStatus.OffLine;
                            reason.Add("offline");
                            Close();
                        }
                        else
                        {
                            LogUtil.Debug($"网口打印机{LogicalName}发生10015错误");
                        }
                    }
                    break;
            }
            return new ActionMessage(false, "OPOS打印遇到故障", errorCodeExtended.ToString());
        }

        #endregion

        #region PrintText

        /// <summary>
        /// Prints given text with specified font.
        /// 
        /// Call EndTransactionPrint() method to terminate a transaction
        /// </summary>
        /// <param name="text">Text to print</param>
        /// <param name="fontSize">The font size of given text</param>
        /// <param name="fontColor">The font color of given text</param>
        public void PrintText(string text, char fontSize, Color fontColor)
        {
            // Puts the size and color sequences in front of the text, so each call carries its own
            // formatting. The text is queued on the receipt station.
            m_Printer.PrintNormal(PrinterStation.Receipt, GetFontSize(fontSize) + GetFontColor(fontColor) + text);
        }

        /// <summary>
        /// Sends the text unchanged, with no prefix and no line feed.
        /// </summary>
        public void PrintText(string text)
        {
            m_Printer.PrintNormal(PrinterStation.Receipt, text);
        }

        /// <summary>
        /// Prints given text with specified font and line feed.
        /// 
        /// Call EndTransactionPrint() method to terminate a transaction
        /// </summary>
        /// <param name="text">Text to print</param>
        /// <param name="fontSize">The font size of given text</param>
        /// <param name="fontColor">The font color of given text</param>
        public void PrintLine(string text, char fontSize, Color fontColor)
        {
            // Uses the same prefix as PrintText and appends a newline.
            m_Printer.PrintNormal(PrinterStation.Receipt, GetFontSize(fontSize) + GetFontColor(fontColor) + text + "\n");
        }

        /// <summary>
        /// Prints given photo.
        /// 
        /// Call EndTransactionPrint() method to terminate a transaction
        /// </summary>
        public void PrintPhoto(string photoPath, char alignment)
        {
            // Reports nothing back: a missing file or five failed tries simply return without
            // printing. Unlike the other photo overloads, it does not check CapRecBitmap.
            if (!File.Exists(photoPath))
            {
                return;
            }
            bool printFlag = false;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    // The alignment comes from GetPhotoAlignment, so 'R' gives -3.
                    m_Printer.SetBitmap(1, PrinterStation.Receipt, photoPath, m_Printer.RecLineWidth / 2, GetPhotoAlignment(alignment));
                    printFlag = true;
                }
                catch (PosControlException error)
                {
                    if (error.ErrorCode == ErrorCode.Failure && error.ErrorCodeExtended == 0 && error.Message == "It is not initialized.")
                    {
                        Thread.Sleep(1000);
                    }
                    continue;
                }
                break;
            }
            if (!printFlag)
            {
                return;
            }
            m_Printer.PrintNormal(PrinterStation.Receipt, "\x1b|1B");
        }

        /// <summary>
        /// 获取本机所有的OPOS打印机名称
        /// </summary>
        /// <returns>所有的打印机名称</returns>
        public static List<string> GetPrintersName()
        {
            //获取本机所有的OPOS打印机设备
            List<string> printerNames = new List<string>();
            try
            {
                PosExplorer explorer = new PosExplorer();
                DeviceCollection devicebase = explorer.GetDevices(DeviceType.PosPrinter);
                for (int i = 1; i < devicebase.Count; i++)
                {
                    try
                    {
                        // When a device has no readable first logical name, an empty string takes
                        // its place, so the list keeps one entry for each device visited.
                        printerNames.Add(devicebase[i].LogicalNames[0]);
                    }
                    catch
                    {
                        printerNames.Add(string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while looking up the devices is logged, and the list is returned as
                // collected, which is empty in that case.
                LogUtil.Error("获取OPOS驱动出错：", ex);
            }
            return printerNames;
        }

        /// <summary>
        /// 打印机:打印图片时，对齐方式
        /// L表示左对齐
        /// R表示右对齐
        /// 其他表示居中
        /// </summary>
        private static int GetPhotoAlignment(char alignment)
        {
            // Matching is case-sensitive, so 'l' or any other character gives the centre value -2.
            switch (alignment)
            {
                case 'L':
                    return -1;
                case 'R':
                    return -3;
                default:
                    return -2;
            }
        }

        #endregion

        #region Format Control

        private string GetFontColor(Color fontColor)
        {
            // Only the named Color.Black gives no prefix; every other color gets the same single
            // sequence, so red and blue print alike. Color equality also compares the name state,
            // so Color.FromArgb(0, 0, 0) does not equal Color.Black here.
            if (fontColor == Color.Black)
            {
                return "";
            }
            else
            {
                return "\x1b|rC";
            }
        }

        private string GetFontSize(char fontSize)
        {
            // When Deepen is set, each size sequence is preceded by the same extra sequence. The
            // four size characters are case-sensitive.
            if (Deepen)
            {
                switch (fontSize)
                {
                    case 'N':
                        return "\x1b|bC\x1b|1C";
                    case 'H':
                        return "\x1b|bC\x1b|3C";
                    case 'W':
                        return "\x1b|bC\x1b|2C";
                    case 'D':
                        return "\x1b|bC\x1b|4C";
                }
            }
            else
            {
                switch (fontSize)
                {
                    case 'N':
                        return "\x1b|1C";
                    case 'H':
                        return "\x1b|3C";
                    case 'W':
                        return "\x1b|2C";
                    case 'D':
                        return "\x1b|4C";

                }
            }
            // Any other character, including lowercase, ends up here and returns a readable
            // message instead of an escape sequence. PrintText and PrintLine place that string in
            // front of the printed text.
            return string.Format("字体参数{0}不合法", fontSize);
        }

        #endregion

        #endregion
    }
}
