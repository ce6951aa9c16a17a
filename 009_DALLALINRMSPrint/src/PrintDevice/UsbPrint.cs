/*
 * Talks to a USB printer through LibUsbDotNet endpoints that are already open, sending raw bytes
 * and reading one-byte replies, each with a 2000 ms timeout. Status and cutter queries work as
 * write-then-read pairs, and a missing reply counts as offline or failed.
 */
using System;
using System.Text;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Print;

namespace DALLALIN.RMS.Print.PrintDevice
{
    /// <summary>
    /// USB打印机端口：读写UsbPrinterManager已打开的端点，设备的打开与释放由UsbPrinterManager负责
    /// </summary>
    public class UsbPrint : PortPrint
    {
        private const int TimeOut = 2000;

        private UsbEndpointWriter _writer;
        private UsbEndpointReader _reader;

        public UsbPrint(UsbEndpointWriter writer, UsbEndpointReader reader)
        {
            _writer = writer;
            _reader = reader;
        }

        public override ActionMessage Connect()
        {
            // Connect opens nothing; it only reports whether a writer endpoint was supplied, which
            // the other members need.
            if (_writer == null)
            {
                return new ActionMessage(false, "无法找到打印机");
            }
            return new ActionMessage(true);
        }

        public override ActionMessage<int> Write(string data)
        {
            return Write(Encoding.GetEncoding("gb2312").GetBytes(data));
        }

        public override ActionMessage<int> Write(byte[] data)
        {
            int bytesWrite;
            ErrorCode ec = _writer.Write(data, TimeOut, out bytesWrite);
            // On a failed write, success is false and the count is whatever LibUsbDotNet reported,
            // which may be a partial write.
            if (ec != ErrorCode.None)
            {
                LogUtil.Debug(string.Format("USB打印机写入失败：{0}", ec));
            }
            return new ActionMessage<int>(ec == ErrorCode.None, bytesWrite);
        }

        /// <summary>
        /// 返回实际读到的字节，没有回应时为空数组
        /// </summary>
        public override byte[] Read(int length)
        {
            byte[] data = new byte[length];
            int bytesRead;
            ErrorCode ec = _reader.Read(data, TimeOut, out bytesRead);
            if (ec != ErrorCode.None)
            {
                // Any read error, a timeout included, is treated as no reply, so the array shrinks
                // to empty rather than returning unfilled zeros.
                bytesRead = 0;
            }
            Array.Resize(ref data, bytesRead);
            return data;
        }

        /// <summary>
        /// 端点属于UsbPrinterManager，这里只把已写的数据送出
        /// </summary>
        public override void Close()
        {
            _writer.Flush();
        }

        public override ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus)
        {
            // Only command-controlled prints that ask for an end check query the cutter. Every
            // other combination succeeds without talking to the printer.
            if (controlType == PrintControlType.Cmd && isCheckEndStatus && !QueryCutterStatu(rowsCount))
            {
                return new ActionMessage(false, "切刀返回状态异常");
            }
            return new ActionMessage(true);
        }

        public override void EnableCheck(string brand)
        {
            if (brand != null && brand.Equals("北洋"))
            {
                Write(new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, 0x01, 0x00, 0x5F, 0x0A, 0x00 });
            }
        }

        public override void EnableAutoResponse(PrintControlType controlType, string brand)
        {
            if (brand != null && brand.Equals("北洋"))
            {
                // 接口打印开启自动返回，其余关闭
                byte enable = (byte)(controlType == PrintControlType.API ? 0x01 : 0x00);
                Write(new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, enable, 0x00, 0x5F, 0x0A, 0x00 });
            }
        }

        public override ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout)
        {
            // 实时状态 DLE EOT 1，无回应视为脱机
            Write(new byte[] { 16, 4, 1 });
            // Any single byte of reply counts as OK, whatever its value.
            byte[] data = Read(1);
            if (data.Length == 0)
            {
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "USB打印机无回应");
            }
            return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
        }

        public override bool QueryCutterStatu(int rowsCount)
        {
            // Sends a fixed three-byte query and reads one status byte.
            Write(new byte[] { 29, 114, 1 });
            byte[] data = Read(1);
            if (data.Length == 0)
            {
                LogUtil.Info("查询切刀状态未返回，");
                return false;
            }
            LogUtil.Info("切刀状态" + data[0]);
            // True when bit 0 of the reply is clear: a reply of 0x12 passes and 0x13 fails.
            return (data[0] & 1) != 1;
        }
    }
}
