/*
 * Queues tag print, regular print and cash-box jobs and sends them to USB printers from a single
 * background task. Callers add PrintDataInfo items to the shared _queue under locker. The static
 * constructor starts a loop that pops the oldest item and routes it to UsbOpen, UsbPrintForTag or
 * UsbPrint. Each send method either goes through UsbCommonPrint for the generic printer type or
 * opens the device by its two USB ids with LibUsbDotNet, probing write endpoints 1 to 15 until one
 * accepts data. The endpoint that worked is stored in _currentSelectEp and tried first on the next
 * job, and opened devices are released in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

using LibUsbDotNet;
using LibUsbDotNet.Main;

using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Print;
using DALLALIN.RMS.Print.PrintEngine;

namespace DALLALIN.RMS.Print.PrintDevice
{
    /// <summary>
    /// 仅支持WinIN接口的打印机，在业务系统中管理队列，连续打印
    /// </summary>
    public class UsbPrinterManager
    {
        #region ==变量==
        /// <summary>
        /// First-in, first-out job list shared by all producers and the background loop; AddQueue
        /// and Pop change it only while holding locker.
        /// </summary>
        public static List<PrintDataInfo> _queue = new List<PrintDataInfo>();
        /// <summary>
        /// One queued job: a cash-box job uses pid, vid and OpenCashBoxCmd, while a print job uses
        /// Data, copies and printer.
        /// </summary>
        public class PrintDataInfo
        {
            public PGrid Data { get; set; }
            /// <summary>
            /// Declared as a byte, so a single job can request at most 255 copies.
            /// </summary>
            public byte copies { get; set; }

            public int pid { get; set; }

            public int vid { get; set; }

            public PosPrinterInfo printer { get; set; }

            /// <summary>
            /// 是否打开钱箱
            /// </summary>
            public bool IsOpenCashBox { get; set; }

            public string OpenCashBoxCmd { get; set; }
        }
        #endregion

        #region ==构造方法==
        /// <summary>
        /// Runs once, on first use of the class, so the background loop is running before the first
        /// job can be queued.
        /// </summary>
        static UsbPrinterManager()
        {
            StartPrint();
        }
        #endregion

        #region ==成员方法==

        /// <summary>
        /// Guards every change to _queue made by AddQueue and Pop.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// IsOpenCashBox is false, so the loop dispatches this job by printer.IsTagPrint; pid and
        /// vid are left at 0 and are not used on this path.
        /// </summary>
        public static void AddPrintQueue(PGrid data, byte copies, PosPrinterInfo printer)
        {

            AddQueue(new PrintDataInfo
            {
                copies = copies,
                Data = data,
                IsOpenCashBox = false,
                printer = printer,
            });
        }


        /// <summary>
        /// The two ids are handed to UsbOpen; passing -1 for both selects the UsbCommonPrint path
        /// there.
        /// </summary>
        public static void AddCashBoxQueue(int usbDevicePid, int usbDeviceVid, string cashBoxCmd)
        {
            AddQueue(new PrintDataInfo
            {
                IsOpenCashBox = true,
                pid = usbDevicePid,
                vid = usbDeviceVid,
                OpenCashBoxCmd = cashBoxCmd
            });
        }

        /// <summary>
        /// 添加打印数据到打印队列
        /// 如果已经在执行打印任务，将会等待上一个打印任务完成后才执行新的打印任务，保证打印的连贯性。
        /// </summary>
        public static void AddQueue(PrintDataInfo info)
        {
            // Items are appended under the lock, so they are handled strictly in the order they
            // were added.
            lock (locker)
            {
                _queue.Add(info);
            }
        }


        /// <summary>
        /// Last write endpoint that accepted data, or -1 when none is known; all three send methods
        /// read and update it, so an endpoint found by one job is tried first by the next.
        /// </summary>
        private static int _currentSelectEp = -1;
        /// <summary>
        /// Returns the oldest job and removes it, or null when the queue is empty.
        /// </summary>
        private static PrintDataInfo Pop()
        {
            if (_queue.Count > 0)
            {
                lock (locker)
                {
                    // Checked again inside the lock because the first count check runs without it.
                    if (_queue.Count > 0)
                    {
                        var info = _queue[0];
                        _queue.RemoveAt(0);
                        return info;
                    }
                }
            }
            return null;
        }

        private static void StartPrint()
        {
            // Starts a single endless consumer task, so jobs never run in parallel and each one
            // finishes before the next is popped.
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        var data = Pop();
                        if (data == null)
                        {
                            // With nothing queued, the task sleeps 500 ms and then the finally
                            // block adds 30 ms, so an idle queue is polled about every 530 ms.
                            Thread.Sleep(500);
                            continue;
                        }

                        // The cash-box flag is checked first; a print job whose printer is null is
                        // popped and nothing is sent.
                        if (data.IsOpenCashBox)
                        {
                            UsbOpen(data.pid, data.vid, data.OpenCashBoxCmd);
                        }
                        else if (data.printer != null)
                        {
                            if (data.printer.IsTagPrint)
                            {
                                UsbPrintForTag(data.Data, data.copies, data.printer);
                            }
                            else
                            {
                                UsbPrint(data.Data, data.copies, data.printer);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged and the loop goes on with the next job; the
                        // ActionMessage results of the send methods are not used here.
                        LogUtil.Error("usb打印错误", ex);

                    }
                    finally
                    {
                        // Runs after every pass, including the idle continue, and spaces
                        // consecutive jobs 30 ms apart.
                        Thread.Sleep(30);
                    }
                }
            });
        }

        /// <summary>
        /// Sends tag print data either through UsbCommonPrint or to a device found by the ids in
        /// PrinterTypeName. A copies value of 0 on the LibUsb path returns success without opening
        /// the device.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static ActionMessage UsbPrintForTag(PGrid data, byte copies, PosPrinterInfo printer)
        {
            int writeTimeOut = 2000;
            ActionMessage res = null;
            // The 通用USB模式 type name and the "-1_-1" id pair both select the generic USB port
            // instead of LibUsbDotNet.
            if (printer.PrinterTypeName == "通用USB模式" || printer.PrinterTypeName == "-1_-1")
            {
                var printPort = new UsbCommonPrint();
                var portRes = printPort.Connect();
                if (!portRes.Success)
                {
                    return portRes;
                }
                try
                {
                    // The tag bytes are built from the grid and printer.TagPageSize; a null result
                    // is raised as an exception and logged by the catch below.
                    var dataContent = PrintCommon.GetTagPrintData(data, printer.TagPageSize);
                    if (dataContent == null)
                        throw new Exception("获取打印数据错误");
                    printPort.Write(dataContent);
                    printPort.Close();
                    res = new ActionMessage(true);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("usb打印错误", ex);
                }
                finally
                {
                    printPort.Close();
                }
            }
            else
            {
                // PrinterTypeName must hold exactly two parts separated by an underscore, as in
                // "a_b"; any other count returns a configuration error without touching the
                // device.
                String[] vidAndPid = printer.PrinterTypeName.Split('_');
                if (vidAndPid.Length != 2)
                {
                    return new ActionMessage(false, "打印机配置错误");
                }
                int pid = TryConvertUtil.ToInt(vidAndPid[0]);
                int vid = TryConvertUtil.ToInt(vidAndPid[1]);
                UsbDevice.ForceLibUsbWinBack = false;
                var usbFinder = new UsbDeviceFinder(vid, pid);

                UsbDevice usbDevice = null;
                UsbEndpointWriter writer = null;
               
                UsbEndpointReader reader = null;
                // Starts as an I/O error, not None, so the probing loop below runs at least once.
                ErrorCode ec = ErrorCode.LibUSB_IO_ERROR;
                try
                {
                    if (copies == 0)
                    {
                        return new ActionMessage(true);
                    }
                    // A null result means no matching device was opened; the finally block then
                    // has nothing to release.
                    usbDevice = UsbDevice.OpenUsbDevice(usbFinder);
                    if (usbDevice == null)
                    {
                        return new ActionMessage(false, "无法找到打印机");
                    }

                    // Configuration 1 is selected and interface 0 claimed only when the device
                    // exposes IUsbDevice; the finally block releases the same interface.
                    var wholeUsbDevice = usbDevice as IUsbDevice;
                    if (!ReferenceEquals(wholeUsbDevice, null))
                    {
                        wholeUsbDevice.SetConfiguration(1);
                        wholeUsbDevice.ClaimInterface(0);
                    }

                    int endPoint = 1;
                    if (_currentSelectEp > 0)
                    {
                        endPoint = _currentSelectEp;
                    }

                    // The writer starts on endpoint 1 or on the endpoint that last succeeded. If the
                    // remembered endpoint fails a write, it is forgotten and the search restarts at
                    // 1; any other endpoint that fails bumps the number and reopens, up to 15.
                    writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                    // Reads always use endpoint 1 IN, whatever write endpoint is chosen.
                    reader = usbDevice.OpenEndpointReader(ReadEndpointID.Ep01);

                    int bytesWrite;
                    List<int> hasTryIndexes = new List<int>();
                    hasTryIndexes.Add(endPoint);
                    var tagData = PrintCommon.GetTagPrintData(data, printer.TagPageSize);
                    if (tagData == null)
                        throw new Exception("获取打印数据错误");

                    // Example: the remembered endpoint is 4 and the write fails. The code tries 1,
                    // then 2, and so on up to 15; when 15 also fails, endPoint becomes 16 and the
                    // loop exits with an error code.
                    while (ec != ErrorCode.None)
                    {
                        if (endPoint > 15)
                            break;
                        hasTryIndexes.Add(endPoint);
                        ec = writer.Write(tagData, writeTimeOut, out bytesWrite);
                        if (ec != ErrorCode.None)
                        {
                            if (_currentSelectEp > 0)
                            {
                                endPoint = 1;
                                _currentSelectEp = -1;
                            }
                            else
                            {
                                endPoint++;
                            }
                            writer.Dispose();
                            writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                        }
                    }

                    if (ec == ErrorCode.None)
                    {
                        // The probe write printed one copy, so only the remaining copies are sent
                        // in the loop below. Copies is at least 1 here, because a job with no
                        // copies returns before the device is opened.
                        copies--;
                        _currentSelectEp = endPoint;
                    }

                    // Only the last attempt's error code is checked here, so a timeout on an
                    // earlier endpoint does not stop the search.
                    if (ec == ErrorCode.IoTimedOut)
                    {
                        throw new Exception("连接超时");
                    }

                    if (ec != ErrorCode.None)
                    {
                        throw new Exception("连接打印机失败");
                    }
                    // The wrapper is used here only to set auto-response for the printer's control
                    // type and brand; the copies below are written directly through writer.
                    UsbPrint wport = new UsbPrint(writer, reader);
                    //根据打印机型号更新是否支持自动打印查询方式
                    wport.EnableAutoResponse((PrintControlType)printer.ControlType, printer.PrinterBrand);

                    // The error codes of these copy writes are not checked.
                    for (; copies > 0; copies--)
                    {
                        writer.Write(tagData, writeTimeOut, out bytesWrite);
                    }

                    try
                    {
                        // A failed flush is swallowed, so res is not set to success in that case.
                        writer.Flush();
                        res = new ActionMessage(true);
                    }
                    catch (Exception)
                    {

                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error("打印错误", e);
                    res = new ActionMessage(false, e.Message);
                }
                finally
                {
                    // Releases in reverse order: endpoints first, then interface 0, then the
                    // device, and finally the LibUsb session; errors during cleanup are ignored.
                    try
                    {
                        if (usbDevice != null)
                        {
                            if (reader != null)
                            {
                                reader.Dispose();
                                reader = null;
                            }
                            if (writer != null)
                            {
                                writer.Dispose();
                                writer = null;
                            }
                            if (usbDevice.IsOpen)
                            {
                                IUsbDevice wholeUsbDevice = usbDevice as IUsbDevice;
                                if (!ReferenceEquals(wholeUsbDevice, null))
                                {
                                    wholeUsbDevice.ReleaseInterface(0);
                                    wholeUsbDevice.Close();
                                }
                                usbDevice.Close();
                            }
                            usbDevice = null;
                            UsbDevice.Exit();
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Sends the cash-box command and returns success unless opening the device or every
        /// endpoint write fails.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        internal static ActionMessage UsbOpen(int usbDevicePid, int usbDeviceVid, string cashBoxCmd)
        {
            ActionMessage res = new ActionMessage(true);

            // With both ids at -1, a fixed sequence parsed by ParseToESCByte is sent through
            // UsbCommonPrint, and cashBoxCmd is not used.
            if (usbDevicePid == -1 && usbDeviceVid == -1)
            {
                var printPort = new UsbCommonPrint();
                var portRes = printPort.Connect();
                if (!portRes.Success)
                {
                    return portRes;
                }
                try
                {
                    printPort.Write(printPort.ParseToESCByte("27,112,48,100,100"));
                    printPort.Close();

                    res = new ActionMessage(true);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("usb打印错误", ex);
                }
                finally
                {
                    printPort.Close();
                }
            }
            else
            {
                // The finder takes the vendor id first and the product id second.
                var usbFinder = new UsbDeviceFinder(usbDeviceVid, usbDevicePid);
                UsbDevice.ForceLibUsbWinBack = false;
                UsbDevice usbDevice = null;
                UsbEndpointWriter writer = null;
                UsbEndpointReader reader = null;
                ErrorCode ec = ErrorCode.None;

                try
                {
                    usbDevice = UsbDevice.OpenUsbDevice(usbFinder);
                    if (usbDevice == null)
                    {
                        return new ActionMessage(false, "无法找到打印机");
                    }

                    var wholeUsbDevice = usbDevice as IUsbDevice;
                    if (!ReferenceEquals(wholeUsbDevice, null))
                    {
                        wholeUsbDevice.SetConfiguration(1);
                        wholeUsbDevice.ClaimInterface(0);
                    }

                    int endPoint = 1;
                    if (_currentSelectEp > 0)
                    {
                        endPoint = _currentSelectEp;
                    }
                    writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                    reader = usbDevice.OpenEndpointReader(ReadEndpointID.Ep01);


                    int bytesWrite;

                    // cashBoxCmd is a comma-separated list of decimal bytes, for example "1,2,3"
                    // becomes {1,2,3}. A part that is not a number from 0 to 255 throws, and the
                    // catch turns that into a failed result.
                    ec = writer.Write(cashBoxCmd.Split(',').Select(s => Convert.ToByte(s)).ToArray(), 2000, out bytesWrite);
                    // A timeout on the first endpoint fails the job at once without probing any
                    // others.
                    if (ec == ErrorCode.IoTimedOut)
                    {
                        throw new Exception("连接超时");
                    }
                    List<int> hasTryIndexes = new List<int>();
                    hasTryIndexes.Add(endPoint);
                    // Setting endPoint to 0 makes the increment in the loop restart the search at
                    // endpoint 1 and forgets the remembered endpoint.
                    if (ec != ErrorCode.None && _currentSelectEp > 0)
                    {
                        endPoint = 0;
                        _currentSelectEp = -1;
                    }

                    // Example: starting from endpoint 1 with no remembered endpoint, the loop
                    // tries 2 through 15; the command string is parsed again on every attempt.
                    while (ec != ErrorCode.None)
                    {
                        endPoint++;
                        if (endPoint > 15)
                            break;
                        hasTryIndexes.Add(endPoint);
                        writer.Dispose();
                        writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                        ec = writer.Write(cashBoxCmd.Split(',').Select(s => Convert.ToByte(s)).ToArray(), 2000, out bytesWrite);
                    }

                    // Stores the working endpoint so the next job, of any kind, tries it first.
                    if (ec == ErrorCode.None)
                    {
                        _currentSelectEp = endPoint;
                    }

                    if (ec == ErrorCode.IoTimedOut)
                    {
                        throw new Exception("连接超时");
                    }

                    if (ec != ErrorCode.None)
                    {
                        throw new Exception("连接打印机失败");
                    }
                    // Unlike the two print methods, a flush failure here is caught by the outer
                    // catch and reported as a failed result.
                    writer.Flush();

                    res = new ActionMessage(true);
                }
                catch (Exception e)
                {
                    LogUtil.Error("打印错误", e);
                    res = new ActionMessage(false, e.Message);
                }
                finally
                {
                    // Same release order as in UsbPrintForTag; the LibUsb session is exited only
                    // when a device was opened.
                    try
                    {
                        if (usbDevice != null)
                        {
                            if (reader != null)
                            {
                                reader.Dispose();
                                reader = null;
                            }
                            if (writer != null)
                            {
                                writer.Dispose();
                                writer = null;
                            }
                            if (usbDevice.IsOpen)
                            {
                                IUsbDevice wholeUsbDevice = usbDevice as IUsbDevice;
                                if (!ReferenceEquals(wholeUsbDevice, null))
                                {
                                    wholeUsbDevice.ReleaseInterface(0);
                                    wholeUsbDevice.Close();
                                }
                                usbDevice.Close();
                            }
                            usbDevice = null;
                            UsbDevice.Exit();
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Sends a regular print job, either through UsbCommonPrint or to a LibUsb device, using
        /// ESC/POS commands chosen for the printer brand.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static ActionMessage UsbPrint(PGrid data, byte copies, PosPrinterInfo printer)
        {
            int writeTimeOut = 2000;
            ActionMessage res = null;
            if (printer.PrinterTypeName == "通用USB模式" || printer.PrinterTypeName == "-1_-1")
            {
                var printPort = new UsbCommonPrint();
                var portRes = printPort.Connect();
                if (!portRes.Success)
                {
                    return portRes;
                }
                try
                {
                    // The command set depends on the brand, on PrinterWay and on whether
                    // EnableDeepen equals 1.
                    var commandObj = EscPosCommandHelper.GetCommandByPrinterBrand(printer.PrinterBrand, printer.PrinterWay, printer.EnableDeepen == 1);

                    printPort.Write(EscPosCommandHelper.ParseEscPosCommand(commandObj.InitCommand));
                    printPort.Write(EscPosCommandHelper.ParseEscPosCommand(commandObj.DeepenCommand)); //加浓命令
                    // PrintCommon.Write runs once per copy, and its result is replaced by the
                    // success message after the loop.
                    for (; copies > 0; copies--)
                    {
                        res = PrintCommon.Write(data, commandObj, printPort, printer);
                    }

                    res = new ActionMessage(true);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("usb打印错误", ex);
                }
                finally
                {
                    printPort.Close();
                }
            }
            else
            {
                // Same "a_b" id format as the tag path; any other shape is reported as a
                // configuration error.
                String[] vidAndPid = printer.PrinterTypeName.Split('_');
                if (vidAndPid.Length != 2)
                {
                    return new ActionMessage(false, "打印机配置错误");
                }
                int pid = TryConvertUtil.ToInt(vidAndPid[0]);
                int vid = TryConvertUtil.ToInt(vidAndPid[1]);
                UsbDevice.ForceLibUsbWinBack = false;
                var usbFinder = new UsbDeviceFinder(vid, pid);

                UsbDevice usbDevice = null;
                UsbEndpointWriter writer = null;
                UsbEndpointReader reader = null;
                ErrorCode ec = ErrorCode.None;
                try
                {
                    usbDevice = UsbDevice.OpenUsbDevice(usbFinder);
                    if (usbDevice == null)
                    {
                        return new ActionMessage(false, "无法找到打印机");
                    }

                    var wholeUsbDevice = usbDevice as IUsbDevice;
                    if (!ReferenceEquals(wholeUsbDevice, null))
                    {
                        wholeUsbDevice.SetConfiguration(1);
                        wholeUsbDevice.ClaimInterface(0);
                    }

                    int endPoint = 1;

                    if (_currentSelectEp > 0)
                    {
                        endPoint = _currentSelectEp;
                    }

                    writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                    reader = usbDevice.OpenEndpointReader(ReadEndpointID.Ep01);


                    UsbPrint wport = null;

                    int bytesWrite;
                    EscPosCommand commandObj = EscPosCommandHelper.GetCommandByPrinterBrand(printer.PrinterBrand, printer.PrinterWay, printer.EnableDeepen == 1);

                    // The ESC/POS init command doubles as the probe write used to find a working
                    // endpoint.
                    ec = writer.Write(EscPosCommandHelper.ParseEscPosCommand(commandObj.InitCommand), writeTimeOut, out bytesWrite);
                    if (ec == ErrorCode.IoTimedOut)
                    {
                        throw new Exception("连接超时");
                    }
                    List<int> hasTryIndexes = new List<int>();
                    hasTryIndexes.Add(endPoint);
                    // As in UsbOpen, a failure on the remembered endpoint forgets it and restarts
                    // the search from endpoint 1.
                    if (ec != ErrorCode.None && _currentSelectEp > 0)
                    {
                        endPoint = 0;
                        _currentSelectEp = -1;
                    }

                    while (ec != ErrorCode.None)
                    {
                        endPoint++;
                        if (endPoint > 15)
                            break;
                        hasTryIndexes.Add(endPoint);
                        writer.Dispose();
                        writer = usbDevice.OpenEndpointWriter((WriteEndpointID)(byte)endPoint);
                        ec = writer.Write(EscPosCommandHelper.ParseEscPosCommand(commandObj.InitCommand), writeTimeOut, out bytesWrite);
                    }

                    // The first endpoint that accepted the init command becomes the preferred
                    // endpoint for later jobs.
                    if (ec == ErrorCode.None)
                    {
                        _currentSelectEp = endPoint;
                    }

                    if (ec == ErrorCode.IoTimedOut)
                    {
                        throw new Exception("连接超时");
                    }

                    if (ec != ErrorCode.None)
                    {
                        throw new Exception("连接打印机失败");
                    }
                    // All print data from here on goes through this wrapper, which pairs the
                    // chosen writer with the endpoint 1 reader.
                    wport = new UsbPrint(writer, reader);
                    //根据打印机型号更新是否支持自动打印查询方式
                    wport.EnableAutoResponse((PrintControlType)printer.ControlType, printer.PrinterBrand);
                    // The deepen command is sent only after a working endpoint is found, and its
                    // error code is not checked.
                    ec = writer.Write(EscPosCommandHelper.ParseEscPosCommand(commandObj.DeepenCommand), writeTimeOut, out bytesWrite);

                    // Each copy renders the whole grid again through PrintCommon.Write, one call
                    // per copy.
                    for (; copies > 0; copies--)
                    {
                        res = PrintCommon.Write(data, commandObj, wport, printer);
                    }

                    try
                    {

                        // As in the tag path, a failed flush is swallowed and leaves res as it
                        // was.
                        writer.Flush();

                        res = new ActionMessage(true);

                    }
                    catch (Exception)
                    {

                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error("打印错误", e);
                    res = new ActionMessage(false, e.Message);
                }
                finally
                {
                    // Releases the endpoints, interface 0, the device and the LibUsb session in
                    // that order, ignoring any errors during cleanup.
                    try
                    {
                        if (usbDevice != null)
                        {
                            if (reader != null)
                            {
                                reader.Dispose();
                                reader = null;
                            }
                            if (writer != null)
                            {
                                writer.Dispose();
                                writer = null;
                            }
                            if (usbDevice.IsOpen)
                            {
                                IUsbDevice wholeUsbDevice = usbDevice as IUsbDevice;
                                if (!ReferenceEquals(wholeUsbDevice, null))
                                {
                                    wholeUsbDevice.ReleaseInterface(0);
                                    wholeUsbDevice.Close();
                                }
                                usbDevice.Close();
                            }
                            usbDevice = null;
                            UsbDevice.Exit();
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }
            return res;
        }
        #endregion


    }
}
