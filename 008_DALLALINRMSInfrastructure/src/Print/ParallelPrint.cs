/*
 * A parallel-port printer that passes connecting, writing, reading and closing to a
 * ParallelContact, which is either given directly or built from a port name. CheckReceipt paces
 * command-mode printing, either with a short sleep or by closing the port and waiting a time based
 * on the row count. GetPrinterStatu reports OK without reading from the port, the check and
 * auto-response hooks do nothing, and the cutter query always reports success.
 */
using System;
using DALLALIN.RMS.Infrastructure.Util;
using System.Threading;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 并口打印机
    /// </summary>
    public class ParallelPrint : PortPrint
    {
        /// <summary>
        /// Every port operation goes through this contact. Replacing it through Contact sends later
        /// calls to the new contact, and the old one is not closed.
        /// </summary>
        ParallelContact _port;
        public ParallelContact Contact
        {
            get { return _port; }
            set { _port = value; }
        }

        public ParallelPrint(ParallelContact contact)
        {
            _port = contact;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="port">端口号</param>
        public ParallelPrint(string port)
        {
            _port = new ParallelContact(port);
        }

        /// <summary>
        /// 连接并口打印机
        /// </summary>
        public override ActionMessage Connect()
        {
            return _port.Connect();
        }

        public override ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus)
        {
            ActionMessage information = new ActionMessage(true);

            //如果使用COPY，模拟司诺内德，则打印完一段间隔一段时间，
            //再次打印时重新打开串口，这样的效果比较稳定

            int workingTime = rowsCount * 700 + 2000 + (rowsCount / 10) * 1000;

            // Only command-mode output without an end-status check is paced; every other case
            // returns success at once. workingTime is 700 ms per row, plus 2000 ms, plus 1000 ms
            // for each full ten rows; for example, 25 rows give 17500 + 2000 + 2000 = 21500 ms.
            if (controlType == PrintControlType.Cmd && !isCheckEndStatus)
            {
                //新型驱动则每次打印完休眠一小段时间
                if (printerWay == 0)
                {
                    // With printerWay 0 it waits only 400 ms and keeps the port open.
                    Thread.Sleep(400);
                    return information;
                }
                else
                {
                    //老驱动则每次打印完休眠一段时间然后关闭并口
                    _port.Close();
                    // The port stays closed when this returns, and the result is still success.
                    Thread.Sleep(workingTime);
                    LogUtil.Debug(string.Format("打印机Port:{0} 休眠{1}", _port.Port, workingTime));
                }
            }
            return information;
        }

        /// <summary>
        /// 获取并口打印机的后的状态
        /// </summary>
        /// <returns></returns>
        public override ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout)
        {
            try
            {
                // Reports OK without reading from the port. Brand and timeout are not used, so an
                // offline parallel printer still reads as OK here.
                return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
            }
            catch (Exception ex)
            {
                string str = string.Format("获取串口打印机状态失败，端口{0}", _port.Port);
                LogUtil.Error(str, ex);
                _port.Close();
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, str);
            }
        }

        /// <summary>
        /// 获取并口打印机的状态
        /// </summary>
        /// <returns></returns>
        private static ActionMessage<PrinterStatus> GetParallelPrinterStatu(ParallelContact contact)
        {
            PrinterStatus status = PrinterStatus.OK;
            // Checks one status byte in a fixed order: exactly 0x7f means offline, then bit 0x20
            // means paper out, then bit 0x08 means a fault unless the byte is 0xdf. For example,
            // 0x28 has both bits set and reports paper out, because that test comes first.
            byte[] received = contact.Read(1);
            //脱机或打印机扩展串口返回值:SC
            //Mini串口返回值:SD
            if (received[0] == 0x7f)
            {
                status = PrinterStatus.OffLine;
                return new ActionMessage<PrinterStatus>(false, status, "检测到打印机脱机");
            }
            //缺纸：Mini MA缺纸返回值:"SD"
            //缺纸：扩展串口MA缺纸返回值:"SC"
            if ((received[0] & 0x20) == 0x20)
            {
                status = PrinterStatus.PaperOut;
                LogUtil.Info(string.Format("并口打印机PaperOut，返回值received[0]:{0}", received[0]));
                return new ActionMessage<PrinterStatus>(false, status, "检测到打印机缺纸");
            }
            //故障
            //Mini故障返回值：C3  SW-99EBPT/U 走纸过多的时候会报这个错，但是不知道如何避免
            if (received[0] != 0xdf && ((received[0] & 0x08) == 0x08))
            {
                status = PrinterStatus.Fault;
                return new ActionMessage<PrinterStatus>(false, status, "检测到打印机故障");
            }
            return new ActionMessage<PrinterStatus>(true, status);
        }

        /// <summary>
        /// 向打印机写入数据,使用GBK编码
        /// </summary>
        /// <param name="data">字符串数据</param>
        /// <returns>执行结果</returns>
        public override ActionMessage<int> Write(string data)
        {
            return _port.Write(data);
        }

        /// <summary>
        /// 向打印机写入数据
        /// </summary>
        /// <param name="data">字节数组数据</param>
        /// <returns>执行结果</returns>
        public override ActionMessage<int> Write(byte[] data)
        {
            return _port.Write(data);
        }

        /// <summary>
        /// 读取打印机返回的数据
        /// </summary>
        /// <param name="length">读取的字节数</param>
        /// <returns>返回字节数组</returns>
        public override byte[] Read(int length)
        {
            return _port.Read(length);
        }

        /// <summary>
        /// 断开与打印机连接
        /// </summary>
        public override void Close()
        {
            _port.Close();
        }

        /// <summary>
        /// Does nothing for this port type; brand is ignored.
        /// </summary>
        public override void EnableCheck(string brand)
        {
        }

        /// <summary>
        /// Does nothing for this port type; both arguments are ignored.
        /// </summary>
        public override void EnableAutoResponse(PrintControlType controlType, string brand)
        {
        }

        /// <summary>
        /// Always reports the cutter as ready, whatever rowsCount is.
        /// </summary>
        public override bool QueryCutterStatu(int rowsCount)
        {
            return true;
        }
    }
}
