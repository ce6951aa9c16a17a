/*
 * Drives a USB printer through the printer-class device files under /dev/usb, using the first lp
 * device as a plain read-write stream. Connect opens that stream, and Close disposes and clears it
 * so a later Connect can reopen it; until then, Write and the status checks report failure. No
 * status comes back through this path, so the status and cutter checks only test that the stream
 * is open. It can also turn a picture into a black-and-white bitmap file and print that through
 * the base class.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Print;

namespace DALLALIN.RMS.Print.PrintDevice
{
    /// <summary>
    /// 通用USB模式：不按VID/PID查找，直接写系统的USB打印机类设备（/dev/usb/lp*，取第一台）
    /// </summary>
    public class UsbCommonPrint : PortPrint
    {
        private const string UsbPrinterFolder = "/dev/usb";

        private FileStream _stream;

        public override ActionMessage Connect()
        {
            // Paths are sorted so the lowest name wins, e.g. lp0 before lp1. A missing folder or
            // no match gives null.
            string device = Directory.Exists(UsbPrinterFolder)
                ? Directory.GetFiles(UsbPrinterFolder, "lp*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (device == null)
            {
                return new ActionMessage(false, "无法找到打印机");
            }
            try
            {
                _stream = new FileStream(device, FileMode.Open, FileAccess.ReadWrite);
                return new ActionMessage(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("打开USB打印机{0}失败", device), ex);
                return new ActionMessage(false, ex.Message);
            }
        }

        public override ActionMessage<int> Write(string data)
        {
            return Write(Encoding.GetEncoding("gb2312").GetBytes(data));
        }

        public override ActionMessage<int> Write(byte[] data)
        {
            if (_stream == null)
            {
                return new ActionMessage<int>(false, 0);
            }
            // The whole buffer is written and flushed at once, so success always reports
            // data.Length bytes.
            _stream.Write(data, 0, data.Length);
            _stream.Flush();
            return new ActionMessage<int>(true, data.Length);
        }

        public override byte[] Read(int length)
        {
            byte[] data = new byte[length];
            int count = _stream == null ? 0 : _stream.Read(data, 0, length);
            Array.Resize(ref data, count);
            return data;
        }

        public override void Close()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// 通用模式没有状态回传，数据写完即视为完成
        /// </summary>
        public override ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus)
        {
            if (_stream == null)
            {
                return new ActionMessage(false, "打印机未连接");
            }
            return new ActionMessage(true);
        }

        public override void EnableCheck(string brand)
        {
            EnableAutoResponse(PrintControlType.API, brand);
        }

        public override void EnableAutoResponse(PrintControlType controlType, string brand)
        {
            // Only the one matching brand string gets the fixed command; null or any other brand
            // sends nothing. EnableCheck always passes API.
            if (brand != null && brand.Equals("北洋"))
            {
                byte enable = (byte)(controlType == PrintControlType.API ? 0x01 : 0x00);
                Write(new byte[] { 0x1b, 0x73, 0x42, 0x45, 0x92, 0x9A, enable, 0x00, 0x5F, 0x0A, 0x00 });
            }
        }

        public override ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout)
        {
            if (_stream == null)
            {
                return new ActionMessage<PrinterStatus>(false, PrinterStatus.OffLine, "打印机未连接");
            }
            return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
        }

        /// <summary>
        /// 通用模式不能查询切刀，同并口一样按正常处理
        /// </summary>
        public override bool QueryCutterStatu(int rowsCount)
        {
            return _stream != null;
        }

        /// <summary>
        /// 把图片转成黑白单色位图存到临时文件，返回文件路径（打印后由调用方删除）
        /// </summary>
        public string ConvertToBpp(Bitmap bitmap)
        {
            // A GUID file name keeps separate conversions from sharing a path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
            using (Bitmap mono = new Bitmap(bitmap.Width, bitmap.Height))
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        Color pix = bitmap.GetPixel(x, y);
                        // Integer luma per thousand, dark below 180: RGB (100,100,100) gives 100
                        // and turns black, while (200,200,200) gives 200 and stays white. Fully
                        // transparent pixels always become white.
                        bool dark = pix.A > 0 && (pix.R * 299 + pix.G * 587 + pix.B * 114) / 1000 < 180;
                        mono.SetPixel(x, y, dark ? Color.Black : Color.White);
                    }
                }
                mono.Save(path, ImageFormat.Bmp);
            }
            return path;
        }

        /// <summary>
        /// 打印ConvertToBpp生成的图片文件
        /// </summary>
        public void PrintImage(string bppFile)
        {
            // Image.FromFile keeps the file locked until the image is disposed, so the caller can
            // delete it only after this returns.
            using (Image img = Image.FromFile(bppFile))
            {
                // The empty byte array and the two command strings go unchanged to the base
                // class's PrintPhoto.
                PrintPhoto(new byte[0], img, new[] { "27,50", "27,51,0" });
            }
        }
    }
}
