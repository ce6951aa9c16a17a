/*
 * Abstract base for printers. Subclasses supply the transport and status primitives, while this
 * class builds font, image, barcode, buzzer and spacing commands and sends them only through the
 * abstract Write overloads. Command strings arrive as comma-separated decimal byte lists and are
 * turned into bytes by ConvertToByte. The only state kept is the last colour and size commands
 * sent, which SetFont compares against so that unchanged settings are not sent again.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 端口处理
    /// </summary>
    public abstract class PortPrint : IPortPrint, IPrintUtil
    {
        #region 字段
        /// <summary>
        /// The last colour command written. It starts empty, so the first call with any non-empty
        /// colour writes it.
        /// </summary>
        protected string _colorCmd = string.Empty;

        /// <summary>
        /// The last size command pair. Element 0 is written to apply the size and element 1 to undo
        /// it, and null means no size is active.
        /// </summary>
        protected string[] _sizeCmd;
        #endregion

        #region 打印机相关
        /// <summary>
        /// 写入打印内容
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract ActionMessage<int> Write(string data);
        /// <summary>
        /// 写入打印内容
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract ActionMessage<int> Write(byte[] data);
        /// <summary>
        /// 读输出结果
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public abstract byte[] Read(int length);
        /// <summary>
        /// 连接打印机
        /// </summary>
        /// <returns></returns>
        public abstract ActionMessage Connect();
        /// <summary>
        /// 断开打印机
        /// </summary>
        public abstract void Close();
        /// <summary>
        /// 检查打印机状态
        /// </summary>
        /// <param name="brand">品牌</param>
        /// <param name="rowsCount">打印行数</param>
        /// <param name="controlType">打印机控制类型</param>
        /// <param name="printerWay">打印方式</param>
        /// <param name="isCheckEndStatus">是否查询打印结束状态</param>
        /// <returns></returns>
        public abstract ActionMessage CheckReceipt(string brand, int rowsCount, PrintControlType controlType, int printerWay, bool isCheckEndStatus);
        /// <summary>
        /// 开启打印状态检查
        /// </summary>
        /// <param name="brand"></param>
        public abstract void EnableCheck(string brand);
        /// <summary>
        /// 开启自动回复
        /// </summary>
        /// <param name="controlType"></param>
        /// <param name="brand"></param>
        public abstract void EnableAutoResponse(PrintControlType controlType, string brand);
        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="brand"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public abstract ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout);
        /// <summary>
        /// 查询切刀状态
        /// </summary>
        /// <param name="rowsCount"></param>
        /// <returns></returns>
        public abstract bool QueryCutterStatu(int rowsCount);
        #endregion

        #region 打印工具方法
        /// <summary>
        /// 设置打印字体
        /// </summary>
        /// <param name="colorCmd"></param>
        /// <param name="sizeCmd"></param>
        public virtual void SetFont(string colorCmd, string[] sizeCmd)
        {
            // A null colorCmd fails this comparison and then throws in ConvertToByte, so callers
            // must always pass a colour string.
            if (!_colorCmd.Equals(colorCmd))
            {
                Write(ConvertToByte(colorCmd));
                _colorCmd = colorCmd;
            }
            // When the size changes, the old pair's undo command (element 1) is written before the
            // new element 0. If element 0 is the same, nothing is sent.
            if (_sizeCmd != null && sizeCmd != null && !_sizeCmd[0].Equals(sizeCmd[0]))
            {
                //设置完成之前的字体大小
                Write(ConvertToByte(_sizeCmd[1]));
                Write(ConvertToByte(sizeCmd[0]));
            }
            else if (_sizeCmd == null && sizeCmd != null)
            {
                // No size was active, so only the new size is applied.
                Write(ConvertToByte(sizeCmd[0]));
            }
            else if (sizeCmd == null && _sizeCmd != null)
            {
                // Passing null clears the active size by writing its undo command.
                Write(ConvertToByte(_sizeCmd[1]));
            }
            // The cache is updated on every path, so the next call compares against this call's
            // size.
            _sizeCmd = sizeCmd;
        }
        /// <summary>
        /// 指令转换
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected byte[] ConvertToByte(string cmd)
        {
            // Each comma-separated piece is parsed as a decimal byte, so "27,33,8" gives {27, 33,
            // 8}. A piece above 255 or a non-numeric piece throws.
            return Array.ConvertAll(cmd.Split(','), s => Convert.ToByte(s));
        }
        /// <summary>
        /// Logs what followed by the first four reply bytes, only when the reply holds at least
        /// four bytes. A null reply throws.
        /// </summary>
        protected static void LogStatusReply(string what, byte[] r)
        {
            if (r.Length >= 4)
                LogUtil.Debug($"{what}，{r[0]}， {r[1]}， {r[2]}， {r[3]}");
        }
        /// <summary>
        /// 转换相关指令为byte数组
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public byte[] ParseToESCByte(string cmd)
        {
            // This is the same parsing as ConvertToByte, exposed publicly.
            return Array.ConvertAll(cmd.Split(','), s => Convert.ToByte(s));
        }
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="paddingText">图片前导字符</param>
        /// <param name="img">图片(宽为24的整数倍，图片宽度超出部分自动忽略)</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        public void PrintPhoto(string paddingText, Image img, string[] lineSpaceCmd)
        {
            //先设置行间距为24点
            Write(ConvertToByte(lineSpaceCmd[1]));
            // Element 1 of lineSpaceCmd is written before the image and element 0 after it, so the
            // caller must order the pair that way.
            ColorMatrix matrix = new ColorMatrix();
            using (Bitmap sourceIm = new Bitmap(img))
            {
                // Pixels are reduced to black and white with threshold 180. Only pixels whose red
                // channel ends up 0 are printed.
                using (Bitmap bitmap1 = matrix.ConvertBlackAndWhite(sourceIm, 180))//黑白处理
                {
                    byte[] px = new byte[3];
                    Color pix;
                    //生成单次打印的数据head
                    byte[] printHead = new byte[] { 0x1b, 0x2a, 0, 0, 0 };  //设置图像模式打印
                    printHead[2] = 0x21;
                    // The width goes out as low and high bytes. For example, 300 pixels gives 44
                    // and 1.
                    printHead[3] = (byte)(bitmap1.Width % 256);
                    printHead[4] = (byte)(bitmap1.Width / 256);
                    List<byte> sendByteData = new List<byte>();
                    // Rows are sent in bands of 24, and there are Height / 24 + 1 of them. A
                    // height of 50 gives three bands, the last holding rows 48 and 49 plus blank
                    // padding, and a height of 48 also gives three, the last entirely blank.
                    for (int j = 0; j < bitmap1.Height / 24 + 1; j++)
                    {
                        sendByteData.AddRange(paddingText.ToArray().Select(a => (byte)a).ToList());
                        sendByteData.AddRange(printHead);//添加头部字符
                        for (int i = 0; i < bitmap1.Width; i++)
                        {
                            for (int m = 0; m < 24; m++)//循环24行
                            {
                                if (j * 24 + m < bitmap1.Height)//打印图片大于24的倍数部分用空补齐
                                {
                                    pix = bitmap1.GetPixel(i, j * 24 + m);
                                    if (pix.R == 0)
                                    {
                                        // Each column of a band is three bytes, with the top row
                                        // in the high bit. For example, row m = 10 sets byte 1 to
                                        // 0x80 >> 2 = 0x20.
                                        px[m / 8] += (byte)(0x80 >> (m % 8));
                                    }
                                }
                            }
                            sendByteData.AddRange(px);//发送一列3个字节的数据
                            px[0] = 0x00; px[1] = 0x00; px[2] = 0x00;
                        }
                        // A line feed follows every band except the last. For a height of 50,
                        // bands 0 and 1 get one and band 2 does not.
                        if (j < bitmap1.Height / 24)
                        {
                            sendByteData.Add(0x0A);
                        }
                    }
                    // The whole image, with the padding before each band, goes out as one write.
                    Write(sendByteData.ToArray());//一次性输出Byte[]数组
                    Write(ConvertToByte(lineSpaceCmd[0]));//恢复行间距
                }
            }
        }
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="paddingBytes">图片前导字符</param>
        /// <param name="img">图片(宽为24的整数倍，图片宽度超出部分自动忽略)</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        public void PrintPhoto(byte[] paddingBytes, Image img, string[] lineSpaceCmd)
        {
            //先设置行间距为24点
            Write(ConvertToByte(lineSpaceCmd[1]));
            // The band, column and bit layout is the same as in the text overload. Only the
            // padding before each band is taken as raw bytes.
            ColorMatrix matrix = new ColorMatrix();
            Bitmap bitmap1 = matrix.ConvertBlackAndWhite(new Bitmap(img), 180);//黑白处理
            byte[] px = new byte[3];
            Color pix;
            //生成单次打印的数据head
            byte[] printHead = new byte[] { 0x1b, 0x2a, 0, 0, 0 };  //设置图像模式打印
            printHead[2] = 0x21;
            printHead[3] = (byte)(bitmap1.Width % 256);
            printHead[4] = (byte)(bitmap1.Width / 256);
            List<byte> sendByteData = new List<byte>();
            for (int j = 0; j < bitmap1.Height / 24 + 1; j++)
            {
                sendByteData.AddRange(paddingBytes);
                sendByteData.AddRange(printHead);//添加头部字符
                for (int i = 0; i < bitmap1.Width; i++)
                {
                    for (int m = 0; m < 24; m++)//循环24行
                    {
                        if (j * 24 + m < bitmap1.Height)//打印图片大于24的倍数部分用空补齐
                        {
                            pix = bitmap1.GetPixel(i, j * 24 + m);
                            if (pix.R == 0)
                            {
                                px[m / 8] += (byte)(0x80 >> (m % 8));
                            }
                        }
                    }
                    sendByteData.AddRange(px);//发送一列3个字节的数据
                    px[0] = 0x00; px[1] = 0x00; px[2] = 0x00;
                }
                if (j < bitmap1.Height / 24)
                {
                    sendByteData.Add(0x0A);
                }
            }
            Write(sendByteData.ToArray());//一次性输出Byte[]数组
            Write(ConvertToByte(lineSpaceCmd[0]));//恢复行间距
        }
        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="paddingText">条码前端字符数据</param>
        /// <param name="barCode">条码内容</param>
        /// <param name="barCodeType">条码类型1 为 CODE128  0为CODE39</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        public virtual void PrintBarCode(string paddingText, string barCode, int barCodeType, string[] lineSpaceCmd)
        {
            //先设置行间距为24点
            Write(ConvertToByte(lineSpaceCmd[1]));
            // The padding text is written ahead of the barcode, between the line-spacing change
            // and the barcode commands.
            Write(paddingText);
            //条码不打印HRI
            Write(new byte[] { 0x1D, 0x48, 2 });
            //条形码的内容位于叠印区上边和条形码之间
            Write(new byte[] { 0x1d, 0x68, 162 });//调取高度(162)
                                                 //设置线密度
            List<byte> sendbytes = new List<byte>();
            if (barCodeType == 1)//code128
            {
                Write(new byte[] { 0x1d, 0x77, 4 });//设置数据宽度4
                // Code128 (0x49) is sent with code set B selected, using the content length plus
                // the two code-set bytes, followed by a trailing 0.
                sendbytes = new List<byte> { 0x1D, 0x6b, 0x49, (byte)(barCode.Length + 2), 0x7B, 0x42 };//最后以00结束
            }
            else//code39
            {
                Write(new byte[] { 0x1d, 0x77, 2 });//设置数据宽度2
                // Any barCodeType other than 1 takes this path. The length byte is the plain
                // content length, while the Code128 path adds 2, so "ABC123" gives 6 here and 8
                // there.
                sendbytes = new List<byte> { 0x1D, 0x6b, 0x45, (byte)barCode.Length };
            }
            Array.ForEach(barCode.ToArray(), c =>
            {
                sendbytes.Add((byte)c);
            });
            // Content characters are cast straight to bytes, and both barcode types end with this
            // 0x00.
            sendbytes.Add(0x00);
            Write(sendbytes.ToArray());
            Write(ConvertToByte(lineSpaceCmd[0]));
        }
        /// <summary>
        /// 打印机蜂鸣
        /// </summary>
        /// <param name="brand">品牌</param>
        public void Buzzing(string brand)
        {
            if (brand.Equals("北洋"))
            {
                Write(new byte[] { 0x1b, 0x07 });
                Write(new byte[] { 0x1b, 0x07 });
            }
            else if (!brand.Equals("EPSON", StringComparison.OrdinalIgnoreCase) && !brand.Equals("爱普生"))
            {
                // The matched brand string gets its two-byte command twice. The two strings in the
                // check above get nothing, and every other brand gets this four-byte command. A
                // null brand throws.
                Write(new byte[] { 0x1b, 0x42, 0x01, 0x03 });
            }
        }
        /// <summary>
        /// 设置打印机行间距
        /// </summary>
        /// <param name="lineSpcace">行间距</param>
        public virtual void PrintLineSpacing(int lineSpcace)
        {
            // 30 is subtracted first, and any result not strictly between 0 and 255 becomes 0. For
            // example, 54 sends 24, while 30 or 300 sends 0.
            lineSpcace -= 30;
            if (lineSpcace <= 0 || lineSpcace >= 255)
            {
                lineSpcace = 0;
            }
            // The adjusted value is sent as the single parameter byte of this spacing command.
            Write(new byte[] { 0x1B, 0x4A, (byte)lineSpcace });
        }
        #endregion
    }
}
