/*
 * Drives a receipt printer over a serial link: every write, read, connect and close is forwarded
 * to the SerialContact held in Contact, and the methods layer printer protocols on top of it.
 * CheckReceipt decides after a job how to confirm completion: by polling the cutter, by waiting a
 * fixed or row-based time, or, for one brand, by parsing four-byte status replies in CheckBeiyang.
 * GetPrinterStatu opens the port, runs a two-stage status query and closes it again.
 * EnableAutoResponse switches that brand's automatic status replies on or off, and
 * QueryCutterStatu lengthens the read timeout while it waits for a one-byte cutter reply.
 */
using System;
using System.Text;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    ///串口打印机控制
    /// </summary>
    public class SerialPrint : PortPrint
    {
        /// <summary>
        /// Every read, write, connect and close in this class goes through this contact, so
        /// replacing it redirects all later I/O.
        /// </summary>
        public SerialContact Contact { get; set; }
        public SerialPrint(string port, int baudRate)
        {
            Contact = new SerialContact(port, baudRate);
        }
        /// <summary>
        /// Reuses a contact supplied by the caller, so its open state and timeouts are whatever the
        /// caller left.
        /// </summary>
        public SerialPrint(SerialContact contact)
        {
            Contact = contact;
        }
        public override ActionMessage Connect()
        {
            return Contact.Connect();
        }
        /// <summary>
        /// Waits for a job to finish or checks that it did; the second argument is treated as a row
        /// count and turned into a millisecond budget, which the wait branch and the API branch
        /// use.
        /// </summary>
        public override ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus)
        {
            ActionMessage message = new ActionMessage(true);

            // The budget is 700 ms per row plus 2 s, plus 1 s for each full ten rows (integer
            // division); for 25 rows that is 17500 + 2000 + 2000 = 21500 ms.
            int timeout = ((700 * rowsCount) + 2000 + (rowsCount / 10 * 1000));
            switch (controlType)
            {
                case PrintControlType.Cmd:
                    // When isCheckEndStatus is set, the cutter is polled and printerWay is never
                    // consulted.
                    if (isCheckEndStatus)//增加参数兼容发送结束信号
                    {
                        if (!QueryCutterStatu(rowsCount))
                        {
                            message = new ActionMessage(false, "切刀返回状态异常");
                        }
                    }
                    else if (printerWay == 0)
                    {
                        // For printerWay 0 the method only pauses briefly and reads no reply.
                        System.Threading.Thread.Sleep(400);// 排除丢失指令 
                    }
                    else
                    {//兼容串口时，打印时间要等待，不然打印不出
                        // For any other printerWay the port is closed before the full budget is
                        // slept, so the contact is left closed after this call.
                        Contact.Close();
                        System.Threading.Thread.Sleep(timeout);
                        LogUtil.Debug(string.Format("打印机Port:{0} 休眠{1}", Contact.Port, timeout));
                    }
                    break;
                case PrintControlType.API:
                    // Only a brand equal to this literal is actually checked; any other brand,
                    // null included, keeps the initial success result.
                    if (brand != null)
                    {
                        if (brand.Equals("北洋"))
                        {
                            try
                            {
                                //成功了就是有返回内容
                                message = this.CheckBeiyang(timeout);
                            }
                            catch (Exception ex)
                            {
                                // An exception from the status polling becomes a failed result
                                // that carries its message, instead of propagating to the caller.
                                LogUtil.Error("checkJob", ex);
                                message = new ActionMessage(false, ex.Message);
                            }
                        }
                    }
                    // Failure text is rebuilt as the brand, then the original message, then the
                    // timeout label followed by the budget in milliseconds.
                    if (!message.Success)
                    {
                        StringBuilder msg = new StringBuilder();
                        msg.Append(brand);
                        msg.Append(message.Message);
                        msg.Append(",超时时间：");
                        msg.Append(timeout);
                        message.Message = msg.ToString();
                    }
                    break;
            }
            LogUtil.Debug(string.Format("CheckReceipt完成{0}:{1}", DateTime.Now.Minute, DateTime.Now.Second));
            return message;
        }

        /// <summary>
        /// Confirms a job by writing a fixed command followed by a random four-digit token (1000 to
        /// 9998), then reading up to receiveTimes chunks until the returned text contains that
        /// token.
        /// </summary>
        private ActionMessage CheckOtherPrinter(int receiveTimes)
        {
            byte[] data = new byte[] { 29, 40, 72, 6, 0, 48, 48 };
            this.Contact.Write(data);
            string str = new Random().Next(1000, 9999).ToString();
            this.Contact.Write(str);

            StringBuilder check = new StringBuilder();

            // Each attempt reads into a fresh 100-byte buffer; a read timeout is ignored and any
            // other error is logged, and in both cases the loop moves on to the next attempt.
            for (int i = 0; i < receiveTimes; i++)
            {
                byte[] checkdata = new byte[100];
                try
                {
                    int re = this.Contact.Read(checkdata);
                    if (re > 0)
                    {
                        check.Append(ByteArrayToHexString(checkdata, re));
                        // Text accumulates across attempts, so a token split over two reads still
                        // matches; for example "48" followed by "21" matches the token 4821.
                        if (check.ToString().Contains(str))
                        {
                            check.Clear();
                            LogUtil.Debug(string.Format("此单已打印结束 Port{0}", this.Contact.Port));
                            return new ActionMessage(true);
                        }
                    }
                }
                catch (TimeoutException)
                {

                }
                catch (Exception ex)
                {
                    LogUtil.Error(string.Format("获取打印结果失败 Port{0}", this.Contact.Port), ex);
                }
            }
            LogUtil.Debug(string.Format("获取打印结果超时 Port{0}", this.Contact.Port));
            return new ActionMessage(false, string.Format("获取打印结果超时 Port{0}", this.Contact.Port));
        }

        /// <summary>
        /// Maps each non-zero byte among the first length bytes to the character with that code and
        /// uppercases the result; zero bytes are dropped, so {0x34, 0, 0x32} yields "42".
        /// </summary>
        static string ByteArrayToHexString(byte[] data, int length)
        {
            StringBuilder sb = new StringBuilder(length * 8);

            for (int i = 0; i < length; i++)
            {
                if (data[i] != 0x0)
                {
                    sb.Append(Convert.ToChar(data[i]));

                }
            }

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Polls the port until a deadline, judging each status reply four bytes at a time; it
        /// returns on the first group that settles the outcome, or returns a timeout failure.
        /// </summary>
        private unsafe ActionMessage CheckBeiyang(int timeOut)
        {
            // A budget under one second is raised to 1000 ms.
            if (timeOut < 1000)
                timeOut = 1000;
            // The start time and the deadline are milliseconds derived from DateTime.Now ticks;
            // dt1 is refreshed after every poll and compared against dt2.
            double dt1 = new TimeSpan(System.DateTime.Now.Ticks).TotalMilliseconds;//开始时间

            double dt2 = dt1 + timeOut;//结束时间

            byte[] cReadBuf = new byte[100];//从串口读出来的数据，即打印机发来的数据
            int nret = 0;//从打印机读出来的字节数

            bool blnPrintError = false;
            bool blnCutError = false;
            bool blnRecover = true;
            bool blnBusyOff = false;
            bool blnUncklutch = false;
            int j = 0;
            while (dt1 < dt2)
            {
                // The buffer is zeroed before each read so that bytes left from an earlier reply
                // are not logged or judged as new ones.
                for (j = 0; j < 100; j++)
                {
                    cReadBuf[j] = 0;
                }
                fixed (byte* cReadBufp = cReadBuf)
                {
                    try
                    {
                        nret = Contact.Read(cReadBuf);
                        LogUtil.Debug(string.Format("单据读取 endtime:{0}", dt2));
                    }
                    catch (System.Net.Sockets.SocketException exp)
                    {
                        // A socket error is logged and retried after 200 ms, without judging any
                        // reply.
                        LogUtil.Error(exp.Message, exp);
                        System.Threading.Thread.Sleep(200);
                        dt1 = new TimeSpan(System.DateTime.Now.Ticks).TotalMilliseconds;
                        LogUtil.Debug(string.Format("长单据读取异常 endtime:{0}", dt2));
                        continue;
                    }
                }
                // Only complete four-byte groups are examined: 9 bytes read give two groups and
                // the last byte is ignored, while fewer than 4 bytes give none and the loop polls
                // again.
                for (j = 0; j < nret / 4; j++)
                {
                    // In each group, bit 0x10 of byte 0 sets blnPrintError, bit 0x40 of byte 2 set
                    // means the cut is not yet done, bit 0x40 of byte 3 sets blnBusyOff, and bit
                    // 0x20 of byte 2 sets blnUncklutch.
                    if ((cReadBuf[0 + j * 4] & 0x10) == 0x10) blnPrintError = true;//没打印完时发 10 04 01
                    else blnPrintError = false;

                    if ((cReadBuf[2 + j * 4] & 0x40) == 0x00)
                    {
                        blnCutError = false;//切刀正常到位，发 10 04 04
                        LogUtil.Debug("返回结束结果");
                        // Logs the first 12 buffer bytes, whichever group is being examined.
                        for (var k = 0; k < 12; k++)
                        {
                            LogUtil.Debug(string.Format("cReadBuf:{0}:{1}", k, cReadBuf[k]));
                        }
                    }
                    else
                    {
                        blnCutError = true;
                        LogUtil.Debug("返回Printing结果");
                        for (var k = 0; k < 12; k++)
                        {
                            LogUtil.Debug(string.Format("cReadBuf:{0}:{1}", k, cReadBuf[k]));
                        }
                    }
                    if ((cReadBuf[3 + j * 4] & 0x40) == 0x00)
                    {
                        blnBusyOff = false;//没有禁止打印发 10 04 14
                    }
                    else
                    {
                        blnBusyOff = true;//发禁止打印发 10 04 34
                    }

                    if ((cReadBuf[2 + j * 4] & 0x20) == 0x00)
                    {
                        blnUncklutch = false;
                    }
                    else
                    {
                        blnUncklutch = true;//发中途打印机切纸机构 10 04 24 出去
                    }

                    // Checks run in this order: print error, busy, blnUncklutch, then cut done. A
                    // group such as 00 00 00 00 returns success, while a group with only the cut
                    // bit set falls through to the next group or the next poll.
                    if (blnPrintError) return new ActionMessage(false, "打印小票结果异常Abnormal");
                    else
                    {
                        if (blnBusyOff) return new ActionMessage(false, "打印机禁止打印");
                        else
                        {
                            if (blnRecover)
                            {
                                if (blnUncklutch)
                                    return new ActionMessage(false, "打印小票非正常完成");
                                else
                                {
                                    if (!blnCutError)
                                    {
                                        return new ActionMessage(true);
                                    }
                                }
                            }
                        }
                    }
                }
                // Pauses 200 ms between polls, then refreshes the clock for the deadline test.
                System.Threading.Thread.Sleep(200);
                dt1 = new TimeSpan(System.DateTime.Now.Ticks).TotalMilliseconds;
            }
            return new ActionMessage(false, "获取打印结果超时");
        }

        /// <summary>
        /// Connects, applies the timeout to both reads and writes, runs the status query and closes
        /// the port; a failed connect or any exception is reported as OffLine.
        /// </summary>
        public override ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout = 1500)
        {
            try
            {
                ActionMessage ac = Contact.Connect();
                Contact.SetTimeOut(timeout, timeout);
                if (!ac.Success)
                {
                    LogUtil.Debug(ac.Message);
                    return new ActionMessage<PrinterStatus>(ac.Success, PrinterStatus.OffLine, ac.Message);
                }

                ActionMessage<PrinterStatus> statu = GetSerialPrinterStatu(brand, this.Contact);
                Contact.Close();
                return statu;
            }
            catch (Exception ex)
            {
                string msg = string.Format("获取串口打印机状态失败，端口{0}，波特率{1}", Contact.Port, Contact.Baudrate);
                LogUtil.Error(msg, ex);
                Contact.Close();
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, msg);
            }
        }
        /// <summary>
        /// 获取串口打印机状态
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        static ActionMessage<PrinterStatus> GetSerialPrinterStatu(string brand, SerialContact contact)
        {
            // The result stays OK unless bit value 8 of the first reply byte is set, which
            // triggers a second query.
            PrinterStatus returnValue = PrinterStatus.OK;
            // Writes a three-byte status request and reads up to 8 bytes back; an empty reply
            // means no answer and is reported as offline.
            contact.Write(new byte[] { Convert.ToByte(16), Convert.ToByte(4), Convert.ToByte(1) });
            byte[] printerCode = contact.Read(8);
            if (printerCode.Length == 0)
            {
                //脱机。
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "检测到打印机脱机");
            }
            else if ((printerCode[0] & 8) == 8)
            {
                // The second request settles the cause from one reply byte: empty means offline,
                // bit 4 means fault, bit 32 means paper out, and anything else is a generic fault.
                // For example 0x24 has both bit 4 and bit 32 set, so fault wins.
                contact.Write(new byte[] { Convert.ToByte(16), Convert.ToByte(4), Convert.ToByte(2) });
                byte[] offLine = contact.Read(1);

                //脱机。
                if (offLine.Length == 0 || (printerCode[0] == 0 && offLine[0] == 0))
                {
                    returnValue = PrinterStatus.OffLine;
                    return new ActionMessage<PrinterStatus>(false, returnValue, "检测到打印机脱机");
                }
                //故障。
                else if ((offLine[0] & 4) == 4)
                {
                    returnValue = PrinterStatus.Fault;
                    LogUtil.Info(string.Format("压板已打开，返回值offLine[0]:{0}, printerCode[0]:{1}", offLine[0], printerCode[0]));
                    return new ActionMessage<PrinterStatus>(false, returnValue, "检测到揭盖状态");
                }
                //缺纸
                else if ((offLine[0] & 32) == 32)
                {
                    #region 为此款串口打印机添加特殊处理
                    // The literal pair 59 and 49 triggers a re-query; a non-empty reply of zero
                    // returns failure with the paper-out message while the status is still OK, and
                    // otherwise normal paper-out handling follows.
                    if (printerCode[0] == 59 && offLine[0] == 49)
                    {
                        contact.Write(new byte[] { Convert.ToByte(16), Convert.ToByte(4), Convert.ToByte(1) });
                        byte[] status = contact.Read(1);
                        if (status.Length != 0 && status[0] == 0)
                        {
                            LogUtil.Debug("需要取消为此款打印机添加的特殊处理");
                            return new ActionMessage<PrinterStatus>(false, returnValue, "检测到打印机缺纸");
                        }
                    }
                    #endregion
                    returnValue = PrinterStatus.PaperOut;
                    LogUtil.Info(string.Format("打印机缺纸，返回值offLine[0]:{0}, printerCode[0]:{1}", offLine[0], printerCode[0]));
                    return new ActionMessage<PrinterStatus>(false, returnValue, "检测到打印机缺纸");
                }
                //未知错误。
                else
                {
                    returnValue = PrinterStatus.Fault;
                    return new ActionMessage<PrinterStatus>(false, returnValue, "检测到打印机故障");
                }
            }
            return new ActionMessage<PrinterStatus>(true, returnValue);
        }

        /// <summary>
        /// Write, Read and Close simply forward to Contact.
        /// </summary>
        public override ActionMessage<int> Write(string data)
        {
            return Contact.Write(data);
        }

        public override ActionMessage<int> Write(byte[] data)
        {
            return Contact.Write(data);
        }

        public override byte[] Read(int length)
        {
            return Contact.Read(length);
        }

        public override void Close()
        {
            Contact.Close();
        }

        /// <summary>
        /// Does nothing for any brand.
        /// </summary>
        public override void EnableCheck(string brand)
        {
        }

        /// <summary>
        /// Only a brand equal to the literal is affected; any other brand sends nothing in either
        /// mode.
        /// </summary>
        public override void EnableAutoResponse(PrintControlType controlType, string brand)
        {
            if (controlType == PrintControlType.API)
            {
                if (brand != null)
                    if (brand.Equals("北洋"))
                    {
                        byte[] data;
                        // In API mode an 11-byte command is sent, then a 3-byte one, and up to 100
                        // reply bytes are read and passed to LogStatusReply.
                        data = new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9a, 0x01, 0x00, 0x5f, 0x0a, 0x00 };
                        Write(data);
                        Write(new byte[] { 0x1d, 0x61, 0xff });
                        byte[] re = Contact.Read(100);
                        LogStatusReply("开启自动回复", re);
                        // The clearing steps run only when the reply has at least 4 bytes and byte
                        // 3 contains all bits of 0x4F: 0x5F qualifies, 0x0F does not.
                        if (re.Length > 3 && (re[3] & 0x4F) == 0x4F)
                        {
                            // Sends a two-byte command and then a five-byte one, logging each
                            // reply before the final check below.
                            Write(new byte[] { 0x1B, 0x41 });
                            byte[] rev = Contact.Read(100);
                            LogStatusReply("清除禁止打印", rev);
                            Write(new byte[] { 0x10, 0x06, 0x07, 0x08, 0x04 });
                            rev = Contact.Read(100);
                            LogStatusReply("清除已完成清除禁止打印状态标志", rev);
                            // A further reset command is sent when the reply is short or the low
                            // four bits of the reply are not all set.
                            if (rev.Length < 4 || (rev[3] & 0x0F) != 0x0F)
                            {
                                Write(new byte[] { 0x10, 0x06, 0x07, 0x08, 0x08 });
                                rev = Contact.Read(100);
                                LogStatusReply("复位打印机状态", rev);
                            }
                        }
                    }
            }
            else
            {
                if (brand != null)
                    if (brand.Equals("北洋"))
                    {
                        byte[] data;
                        // Outside API mode the same 11-byte command is sent with its seventh byte
                        // 0x00 instead of 0x01, and no reply is read.
                        data = new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9a, 0x00, 0x00, 0x5f, 0x0a, 0x00 };
                        Write(data);
                        LogUtil.Debug("关闭打印控制");
                    }
            }
        }

        /// <summary>
        /// Asks for a one-byte cutter reply and waits long enough for the job to print; a return of
        /// true means the job counts as finished.
        /// </summary>
        public override bool QueryCutterStatu(int rowsCount)
        {
            Write(new byte[] { 0x1D, 0x72, 0x01 });
            // The current timeouts are saved so they can be restored once the long read returns.
            var com = Contact.GetTimeOut();
            // The read wait is 700 ms per row plus 7 s plus 1 s per ten rows, with a 10 ms write
            // timeout; 25 rows give 17500 + 7000 + 2000 = 26500 ms.
            Contact.SetTimeOut((700 * rowsCount) + 7000 + (rowsCount / 10 * 1000), 10);
            byte[] rstatu = this.Read(1);
            Contact.SetTimeOut(com.ReadTotalTimeoutConstant, com.WriteTotalTimeoutConstant);

            // Getting no byte within that wait counts as failure.
            if (rstatu.Length == 0)
            {
                LogUtil.Info("查询切刀状态未返回，");
                return false;
            }
            LogUtil.Info("切刀状态" + rstatu[0]);
            // Success requires the lowest bit of the byte to be clear, so 0x02 returns true and
            // 0x03 returns false.
            if (rstatu[0] == 0 || (rstatu[0] & 1) != 1)
            {
                return true;
            }
            return false;
        }
    }
}
