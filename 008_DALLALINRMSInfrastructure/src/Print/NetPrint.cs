/*
 * Drives a receipt printer over a TCP connection held in Contact. Print data and raw command bytes
 * go out through Write, replies come back through Read, and the status checks decide success from
 * bits in those replies. CheckReceipt runs after a job has been sent. Depending on control type,
 * brand and flags, it polls the printer's automatic status replies, queries the cutter, or just
 * waits. EnableCheck and EnableAutoResponse switch automatic status reporting on or off ahead of
 * that polling, while GetPrinterStatu opens its own short-lived connection to the same IP, on port
 * 4000 or 9100 depending on brand, instead of using Contact.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Text;
using System.Threading;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 网络打印机打印处理
    /// </summary>
    public class NetPrint : PortPrint
    {
        /// <summary>
        /// 网络打印机TCP连接
        /// </summary>
        public NetContact Contact { get; set; }

        /// <summary>
        /// 打印机网络连接
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="timeout"></param>
        public NetPrint(string ip, int port = 9100, int timeout = 3000)
        {
            // The defaults are port 9100 and a 3000 ms timeout, and they are passed unchanged to
            // NetContact.
            Contact = new NetContact(ip, port, timeout);
        }
        /// <summary>
        /// 打印机网络连接 
        /// </summary>
        /// <param name="contact"></param>
        public NetPrint(NetContact contact)
        {
            // The given instance is shared, not copied, so Close on this printer also closes it
            // for anything else holding the same contact.
            Contact = contact;
        }

        #region 打印机相关

        /// <summary>
        /// 连接打印机
        /// </summary>
        /// <returns></returns>
        public override ActionMessage Connect()
        {
            return Contact.Connect();
        }

        /// <summary>
        /// 检查打印机打印结果
        /// </summary>
        /// <param name="brand">品牌</param>
        /// <param name="rowsCount">打印行数</param>
        /// <param name="controlType"></param>
        /// <param name="printerWay">打印方式</param>
        /// <param name="isCheckEndStatus">是否查询打印结束状态</param>
        /// <returns></returns>
        public override ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus)
        {
            var result = new ActionMessage(true);
            // Integer division makes the last term grow in whole steps of 1000 ms per ten rows.
            // For example, 25 rows gives 17500 + 2000 + 2000 = 21500 ms, and 5 rows gives 3500 +
            // 2000 + 0 = 5500 ms.
            var timeout = 700 * rowsCount + 2000 + rowsCount / 10 * 1000;//调小超时时间
            // Among the non-Cmd cases, only the API control type with the matched brand string
            // actually polls the printer. Every other non-Cmd combination returns the initial
            // success without any exchange.
            if (controlType != PrintControlType.Cmd)
            {
                if (controlType == PrintControlType.API && brand != null && brand.Equals("北洋"))
                {
                    try
                    {
                        // An exception thrown while polling is logged and turned into a failure
                        // result, so this branch never throws to the caller.
                        result = CheckBeiyang(timeout);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("CheckReceipt", ex);
                        result = new ActionMessage(false, ex.Message);
                    }
                    if (!result.Success)
                    {
                        // The failure text is built as brand, then the original message, then the
                        // timeout used, for example brand + message + ",超时时间：21500".
                        StringBuilder sb = new StringBuilder();
                        sb.Append(brand);
                        sb.Append(result.Message);
                        sb.Append(",超时时间：");
                        sb.Append(timeout);
                        result.Message = sb.ToString();
                    }
                }
            }

            else
            {
                // The Cmd branch never changes result, so it either returns success or throws.
                if (isCheckEndStatus)
                {
                    // A bad or missing cutter reply is raised as MessageException rather than
                    // returned, so callers of CheckReceipt must handle that exception for Cmd
                    // printers.
                    if (!QueryCutterStatu(rowsCount))
                    {
                        throw new MessageException("切刀返回状态异常");
                    }
                }
                else
                {
                    if (printerWay == 0)
                    {
                        // printerWay 0 waits a fixed 400 ms and leaves the connection open.
                        Thread.Sleep(400);
                    }
                    else
                    {
                        // Any other printerWay closes the shared connection and then blocks the
                        // calling thread for the full computed timeout without reading any reply.
                        // For 25 rows, that is 21500 ms.
                        Contact.Close();
                        Thread.Sleep(timeout);
                        LogUtil.Debug($"打印机IP:{Contact.IP},Port:{Contact.Port} 休眠{timeout}");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 通过发送通用打印机查询状态检查打印小票状态
        /// </summary>
        /// <param name="receiveTimes">当已有同类型打印任务打印时，在等待超时前循环接收次数</param>
        /// <returns></returns>
        private ActionMessage CheckOtherPrinter(int receiveTimes)
        {
            //查询打印机打印状态
            var cmdBytes = new byte[] { 29, 40, 72, 6, 0, 48, 48 };
            // The status query is sent first, and a random four-digit marker is written right
            // after it. Reading stops once that marker comes back, so only a reply produced after
            // this query counts.
            Contact.Write(cmdBytes);
            string str = new Random().Next(1000, 9999).ToString();//添加特殊标识符
            Contact.Write(str);
            var sb = new StringBuilder();
            // receiveTimes counts read attempts, including failed ones. A timeout is swallowed and
            // other exceptions are logged, but each still uses up one attempt.
            for (int i = 0; i < receiveTimes; i++)
            {
                var data = new byte[64];
                try
                {
                    int length = Contact.Read(data);
                    if (length > 0)
                    {
                        // Chunks are appended to one growing text, so a marker split across two
                        // 64-byte reads is still found. Uppercasing leaves the all-digit marker
                        // unchanged.
                        sb.Append(ByteArrayToHexString(data, length));
                        if (sb.ToString().Contains(str))
                        {
                            sb.Clear();
                            LogUtil.Debug($"此单已打印结束 IP:{Contact.IP}, Port{Contact.Port}");
                            return new ActionMessage(true);
                        }
                    }
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    LogUtil.Error($"通用指令状态获取打印结果失败 IP:{Contact.IP}, Port{Contact.Port}", ex);
                }
            }
            // This is reached only when no read within receiveTimes attempts contained the marker.
            LogUtil.Debug($"通用指令状态获取打印结果超时 IP:{Contact.IP}, Port{Contact.Port}");
            return new ActionMessage(false, $"通用指令状态获取打印结果超时 IP:{Contact.IP}, Port{Contact.Port}");
        }

        /// <summary>
        /// 转换 显示回车换行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private static string ByteArrayToHexString(byte[] data, int length)
        {
            // Each nonzero byte becomes the character with the same code, and zero bytes are
            // dropped, so the output is plain text rather than hex digits. For example, {0x31,
            // 0x00, 0x61} gives "1A". The capacity of length * 8 only presizes the builder.
            StringBuilder builder = new StringBuilder(length * 8);
            for (int i = 0; i < length; i++)
            {
                if (data[i] != 0x00)
                {
                    builder.Append(Convert.ToChar(data[i]));
                }
            }
            return builder.ToString().ToUpper();
        }
        /// <summary>
        /// 开启打印状态检查
        /// </summary>
        /// <param name="brand">打印机品牌</param>
        public override void EnableCheck(string brand)
        {
            // The connection is opened only if needed. The Connect result is not checked, so a
            // failed connect shows up later at the Write.
            if (!Contact.Opened)
            {
                Contact.Connect();
            }
            if (brand != null && brand.Equals("北洋"))
            {
                // The enable command goes out only for the one brand string matched. For any other
                // brand, the method just connects and disconnects.
                var data = new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, 0x01, 0x00, 0x5F, 0x0A, 0x00 };
                Write(data);
            }
            // The connection is closed on every path, so the caller must Connect again before
            // printing.
            Contact.Close();//开启状态检测后断开连接
        }
        /// <summary>
        /// 开启打印机自动返回
        /// </summary>
        /// <param name="controlType"></param>
        /// <param name="brand"></param>
        public override void EnableAutoResponse(PrintControlType controlType, string brand)
        {
            if (controlType == PrintControlType.API)//北洋接口打印需要进行超时查询、取消打印动作
            {
                // The API path sends the enable command (byte 6 set to 0x01) followed by a second
                // command, then reads the printer's reply.
                if (brand != null && brand.Equals("北洋"))
                {
                    var data = new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, 0x01, 0x00, 0x5F, 0x0A, 0x00 };//开启状态检测自动返回
                    Write(data);
                    byte[] data2 = new byte[] { 0x1D, 0x61, 0xFF };
                    Write(data2);
                    byte[] receiveData = Contact.Read(100);
                    LogStatusReply("开启自动回复", receiveData);
                    // Recovery runs only when the reply has at least four bytes and the fourth
                    // byte has every bit of 0x4F set. A shorter reply skips recovery.
                    if (receiveData.Length >= 4 && ((receiveData[3] & (0x4F)) == (0x4F)))
                    {
                        byte[] data3 = new byte[] { 0x1B, 0x41 };
                        Write(data3);//清除禁止打印标志
                        byte[] receiveData1 = Contact.Read(100);
                        LogStatusReply("清除禁止打印", receiveData1);

                        byte[] data4 = new byte[] { 0x10, 0x06, 0x07, 0x08, 0x04 };
                        Write(data4);//清除已完成清除禁止打印状态标志
                        byte[] receiveData2 = Contact.Read(100);
                        LogStatusReply("清除已完成清除禁止打印状态标志", receiveData2);
                        // If the reply is short, or the low 4 bits of the fourth status byte are
                        // not all set after the clear, a further clear-state command is sent.
                        if (receiveData2.Length < 4 || (receiveData2[3] & (0x0F)) != (0x0F))//如果自动回复状态依旧是禁止打印状态，则复位打印机
                        {
                            byte[] data5 = new byte[] { 0x10, 0x06, 0x07, 0x08, 0x08 };
                            Write(data5);//消除已完成打印项目的状态
                            byte[] receiveData3 = Contact.Read(100);
                            LogStatusReply("复位打印机状态", receiveData3);
                        }
                    }
                }
            }
            else //热缩单据，检测状态时要先自动回复，检测后关闭状态检测
            {
                if (brand != null && brand.Equals("北洋"))
                {
                    // This is the same command as the enable above, except that byte 6 is 0x00. It
                    // is written without reading any reply.
                    var data = new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, 0x00, 0x00, 0x5F, 0x0A, 0x00 };
                    Write(data);
                    LogUtil.Debug("关闭打印控制");
                }
            }
        }
        /// <summary>
        /// 北洋热敏打印机配置
        /// </summary>
        /// <param name="timeOut">超时时间（ms）</param>
        /// <returns></returns>
        private unsafe ActionMessage CheckBeiyang(int timeOut)
        {
            // Timeouts under 1000 ms are raised to 1000, so the loop polls for at least one
            // second.
            if (timeOut < 1000)
            {
                timeOut = 1000;
            }
            // Times are kept as milliseconds since DateTime's epoch. The loop ends when the
            // current time, refreshed after each pass, reaches start + timeOut.
            var start = new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds;//当前通知的时间戳
            var lArrivalTimeText = start + timeOut;
            var data = new byte[100];
            var dataLen = 0;
            bool bufferAbnormal = false;
            bool printing = false;
            bool cuttingErr = true;
            bool offLine = false;
            bool incompletePrinting = false;
            var i = 0;
            // Each pass clears the 100-byte buffer, blocks on one read, and then walks the reply
            // in four-byte records.
            while (start < lArrivalTimeText)///超时时间大于等于打印条数*0.6s
            {
                i = 0;
                while (i < 100)
                {
                    data[i] = 0;
                    ++i;
                }
                fixed (byte* pointer = data)
                {
                    try
                    {
                        // dataLen is the count actually received. The leftover bytes are zero
                        // because of the clearing above, but only whole four-byte records are
                        // examined.
                        dataLen = Contact.Read(data);//快速循环读小票输出过程，读取时有阻塞
                        LogUtil.Debug($"IP:{Contact.IP}读取返回结果一次 ");
                    }
                    catch (System.Net.Sockets.SocketException ex)
                    {
                        // A socket error waits 200 ms, refreshes the clock and retries. It does
                        // not end the loop early.
                        LogUtil.Error(ex.Message, ex);
                        Thread.Sleep(200);//等待后再执行
                        start = new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds;
                        LogUtil.Debug($"IP:{Contact.IP}读取返回结果失败一次");
                        continue;
                    }
                }
                i = 0;
                // The count is dataLen / 4 with the remainder ignored. For example, 9 bytes gives
                // 2 records, and the ninth byte is never checked.
                while (i < dataLen / 4)//已完成打印份数
                {
                    // Within a record, byte 0 bit 4 means buffer abnormal, byte 2 bit 6 means
                    // still printing, byte 2 bit 5 means incomplete, and byte 3 bit 6 means
                    // printing forbidden.
                    if ((data[i * 4] & (0x10)) != 0) //bit4 打印机缓冲区异常
                    {
                        bufferAbnormal = true;
                    }
                    else
                    {
                        bufferAbnormal = false;
                    }
                    if ((data[2 + i * 4] & (0x40)) == 0)//bit6  正在打印中
                    {
                        printing = false;
                    }
                    else
                    {
                        printing = true;
                    }
                    if ((data[3 + i * 4] & (0x40)) == 0) //bit6   禁止打印错误
                    {
                        offLine = false;
                    }
                    else//禁止打印，则取消小票打印
                    {
                        offLine = true;
                    }
                    if ((data[2 + i * 4] & (0x20)) == 0)//bit5   WB打印小票非正常完成
                    {
                        incompletePrinting = false;
                    }
                    else
                    {
                        incompletePrinting = true;
                    }
                    // The failure checks run in a fixed order: buffer abnormal, forbidden,
                    // incomplete, then success once printing is clear. The first record that
                    // matches decides the result.
                    if (bufferAbnormal)
                    {
                        return new ActionMessage(false, "打印小票结果异常Abnormal");
                    }
                    if (offLine)  //禁止打印
                    {
                        return new ActionMessage(false, "打印机禁止打印");
                    }
                    if (cuttingErr)
                    {
                        if (incompletePrinting)
                        {
                            return new ActionMessage(false, "打印小票非正常完成");
                        }
                        else
                        {
                            // If the printing bit is still set, this record decides nothing and
                            // the next record, or the next read, is checked.
                            if (!printing)//正常打印
                            {
                                return new ActionMessage(true);
                            }
                        }
                    }
                    ++i;
                }
                // After a pass with no deciding record, including one that read zero bytes, the
                // loop waits 200 ms and refreshes the clock.
                Thread.Sleep(200);
                start = new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds;
            }
            // This is reached only when the deadline passes with no deciding record.
            return new ActionMessage(false, "获取打印结果超时");
        }

        /// <summary>
        /// 查询切刀状态
        /// </summary>
        /// <param name="rowsCount"></param>
        /// <returns>true:正常； false：失败</returns>
        public override bool QueryCutterStatu(int rowsCount)
        {
            // The query is sent before the timeout is raised, so only the read waits for the
            // longer time.
            Write(new byte[] { 29, 114, 1 });
            var timeOut = Contact.Timeout;
            // This is the CheckReceipt formula with 7000 ms instead of 2000 as the base. For
            // example, 25 rows gives 17500 + 7000 + 2000 = 26500 ms.
            Contact.Timeout = 700 * rowsCount + 7000 + rowsCount / 10 * 1000;
            LogUtil.Info("Read开始时间:" + System.DateTime.Now);
            // Read trims the buffer to the bytes actually read, so an unanswered query gives an
            // empty array.
            var data = Read(1);
            LogUtil.Info("Read结束时间:" + System.DateTime.Now);
            // The earlier timeout is put back once the read returns, so later reads use the normal
            // value again.
            Contact.Timeout = timeOut;
            if (data.Length == 0)
            {
                LogUtil.Info($"查询切刀状态未返回，");
                return false;
            }
            LogUtil.Info($"切刀状态" + data[0].ToString());
            // Only bit 0 of the first byte matters. Any odd value, such as 1 or 3, means failure,
            // and an even value, including 0, means normal.
            if (data[0] != 0 && (data[0] & 1) == 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="brand"></param>
        /// <param name="timeout"></param>
        public override ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout = 3000)
        {
            var printerStatus = PrinterStatus.OK;
            NetContact contact = null;
            //先命令询问打印机交互接口状态
            try
            {
                // A null brand makes Equals throw here. The catch below turns that into OffLine
                // with "检测异常".
                if (brand.Equals("EPSON", StringComparison.OrdinalIgnoreCase) || brand.Equals("爱普生"))
                {
                    return GetEpsonStatu(timeout);
                }
                else
                {
                    // This is a second connection on port 4000 with the caller's timeout. The
                    // shared Contact is left untouched.
                    contact = new NetContact(Contact.IP, 4000, timeout);
                    var connectResult = contact.Connect();
                    if (!connectResult.Success)
                    {
                        string errMsg = $"{contact.IP}连接不上端口4000";
                        LogUtil.Info(errMsg);
                        return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, errMsg);
                    }
                    var cmdBytes = new byte[] { 27, 118 };
                    contact.Write(cmdBytes);
                    var data = contact.Read(4);
                    // The temporary connection is closed before the bits are examined, so none of
                    // the returns below leave it open.
                    contact.Close();
                    // The checks run in order and the first match wins. For example, {0x10, 0,
                    // 0x0C} gives PaperOut, {0x00, …} or a nonzero second byte gives Fault, {0x30,
                    // 0, 0} gives Fault from bit 5, and {0x10, 0, 0} gives OK.
                    if (data == null)
                    {
                        //检查打印机的状态，用于判断打印机是否脱机,为空表示打印机没联上
                        LogUtil.Debug($"{contact.IP}打印机脱机");
                        printerStatus = PrinterStatus.OffLine;
                        return new ActionMessage<PrinterStatus>(false, printerStatus, $"{contact.IP}打印机脱机");
                    }
                    else if ((data[0] & 0x10) == 0x10 && (data[2] & 0x0C) == 0x0C)//检查打印机的状态,用于判断打印机是否缺纸,data[0]00010000表示联机状态,data[2]00001100表示缺纸，有异常了，必须重启才行
                    {
                        printerStatus = PrinterStatus.PaperOut;
                        LogUtil.Debug($"打印机PaperOut，返回值data[0]:{data[0]};data[1]:{data[1]};data[2]:{data[2]};");
                        return new ActionMessage<PrinterStatus>(false, PrinterStatus.PaperOut, "检测到打印机缺纸");
                    }
                    else if ((data[0] & 0x10) != 0x10 || data[1] != 0)//检查打印机的状态，用于判断前盖是否打开
                    {
                        //检查打印机的状态,用于判断打印机主机是否出错
                        LogUtil.Debug($"{contact.IP}打印机故障");
                        printerStatus = PrinterStatus.Fault;
                        return new ActionMessage<PrinterStatus>(false, printerStatus, "检测到打印机故障");
                    }
                    else if ((data[0] & 0x20) == 0x20)//检查打印机的状态，用于判断切纸刀是否出错，data[0]=32,00100000
                    {
                        LogUtil.Debug($"{contact.IP}打印机故障");
                        printerStatus = PrinterStatus.Fault;
                        return new ActionMessage<PrinterStatus>(false, printerStatus, "检测到打印机故障");
                    }
                    return new ActionMessage<PrinterStatus>(true, printerStatus);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from indexing a short reply, is reported as OffLine
                // after the temporary connection is closed.
                contact?.Close();
                LogUtil.Error($"检测过程中发生异常", ex);
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "检测异常");
            }
        }

        /// <summary>
        /// Opens its own connection on port 4000, sends the query, and reads one byte that is
        /// discarded. The result is OK whenever connecting, writing and reading all succeed without
        /// an exception, and OffLine otherwise.
        /// </summary>
        private ActionMessage<PrinterStatus> GetRongDaPrinterStaus(int timeout)
        {
            var printerStatus = PrinterStatus.OK;
            NetContact contact = null;
            //先命令询问打印机交互接口状态
            try
            {
                contact = new NetContact(Contact.IP, 4000, timeout);
                var connectResult = contact.Connect();
                if (!connectResult.Success)
                {
                    string errMsg = $"{contact.IP}连接不上端口4000";
                    LogUtil.Info(errMsg);
                    return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, errMsg);
                }
                var cmdBytes = new byte[] { Convert.ToByte(27), Convert.ToByte(118) };
                contact.Write(cmdBytes);
                var _ = contact.Read(1);
                return new ActionMessage<PrinterStatus>(true, printerStatus);
            }
            catch (Exception ex)
            {
                contact?.Close();
                LogUtil.Error($"检测过程中发生异常：{ex.Message}");
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "检测异常");
            }
        }

        /// <summary>
        /// Opens its own connection on port 9100 and sends a first query. A first reply byte of 22
        /// means OK. Any other value leads to a second query whose bit 5 separates PaperOut from
        /// Fault, and a failed first read is reported as Fault rather than OffLine.
        /// </summary>
        private ActionMessage<PrinterStatus> GetEpsonStatu(int timeout)
        {
            var printerStatus = PrinterStatus.OK;
            NetContact contact = new NetContact(Contact.IP, 9100, timeout);
            try
            {
                var connectResult = contact.Connect();
                if (!connectResult.Success)
                {
                    string errMsg = $"{contact.IP}Epson打印机连接不上";
                    LogUtil.Debug(errMsg);
                    return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, errMsg);
                }
                var cmdBytes = new byte[] { 16, 4, 1 };
                contact.Write(cmdBytes);
                byte[] data = null;
                try
                {
                    // Only this first read has its own catch. Failures anywhere else fall through
                    // to the outer catch and become OffLine.
                    data = contact.Read(1);
                }
                catch (Exception ex)
                {
                    LogUtil.Error(ex.Message, ex);
                    contact.Close();
                    LogUtil.Debug($"{contact.IP}Epson打印机故障");
                    return new ActionMessage<PrinterStatus>(false, PrinterStatus.Fault, "Epson打印机故障");
                }
                // For example, a first byte of 22 goes straight to the close below and returns OK,
                // while 18 leads to the second query.
                if (data[0] != 22)
                {
                    cmdBytes = new byte[] { 16, 4, 2 };
                    contact.Write(cmdBytes);
                    var data2 = contact.Read(1);
                    contact.Close();
                    // Bit 5 of the second reply means paper out. Anything else is reported as a
                    // fault, and the connection is closed on this path too.
                    if ((data2[0] & 32) == 32)//如果是打印机缺纸
                    {
                        printerStatus = PrinterStatus.PaperOut;
                        LogUtil.Info($"{contact.IP}打印机PaperOut，返回值offLine[0]:{data2[0]}, printerCode[0]:{data[0]}");
                        return new ActionMessage<PrinterStatus>(false, PrinterStatus.PaperOut, "Epson打印机缺纸");
                    }
                    printerStatus = PrinterStatus.Fault;
                    return new ActionMessage<PrinterStatus>(false, printerStatus, "Epson打印机故障");
                }
                // This close covers only the OK path. The other paths close the connection before
                // returning.
                contact.Close();
                return new ActionMessage<PrinterStatus>(true, printerStatus);
            }
            catch (Exception ex)
            {
                // contact is assigned before the try, so the IP is still available for the log
                // line.
                contact?.Close();
                LogUtil.Error($"{contact.IP}Epson打印机获取状态中发生异常：{ex.Message}");
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "Epson打印机获取状态中发生异常");
            }
        }


        /// <summary>
        /// 写入打印内容
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override ActionMessage<int> Write(string data)
        {
            return Contact.Write(data);
        }

        /// <summary>
        /// 写入打印内容
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override ActionMessage<int> Write(byte[] data)
        {
            return Contact.Write(data);
        }
        /// <summary>
        /// 读打印内容
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public override byte[] Read(int length)
        {
            // For example, Read(4) with two bytes received returns a two-element array, and with
            // nothing received it returns an empty one.
            var data = new byte[length];
            // The array is trimmed to the byte count actually read.
            int k = Contact.Read(data);
            if (k < data.Length) Array.Resize(ref data, k);
            return data;
        }
        /// <summary>
        /// 断开连接
        /// </summary>
        public override void Close()
        {
            // This closes the shared contact. Later writes need Connect first.
            Contact.Close();
        }

        #endregion
    }
}
