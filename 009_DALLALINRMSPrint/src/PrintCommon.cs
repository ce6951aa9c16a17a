/*
 * Sends a PGrid receipt to a POS printer over the path that PosPrinterInfo selects. The paths are
 * a print driver that draws pages with GDI+, an OPOS device, raw ESC/POS bytes over serial,
 * parallel or TCP ports, a USB print queue, or, for label printers, a text command script built
 * from the grid. Print dispatches on PrinterType and IsTagPrint. The port paths fetch an
 * EscPosCommand set for the printer brand and stream rows cell by cell through one of two Write
 * overloads. GetTagPrintData and PrintPerPage remove rows from the grid as they work, which is why
 * the driver path deep-clones the grid for every copy. GetPrinterStatu checks readiness for each
 * port type separately.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Print;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print.PrintDevice;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows.Forms;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// Holds no fields. All printer state lives in the port objects and OposPrinter instances that
    /// each call creates or looks up.
    /// </summary>
    public static class PrintCommon
    {
        /// <summary>
        /// Entry point for one print job. The Driver branch loops over copies here. Every other
        /// branch passes copies down to a helper that repeats the output itself.
        /// isNeedPrintMorePage is used only by the non-OPOS driver path, which hands it to
        /// DriverPrint.
        /// </summary>
        public static ActionMessage Print(PGrid data, PosPrinterInfo printer, byte copies, bool isNeedPrintMorePage = true)
        {
            // The zero-copies check runs before the null-printer check, so a call with copies 0
            // succeeds even when printer is null.
            if (copies == 0) return new ActionMessage(true, "");
            if (printer == null) return new ActionMessage(false, "请指定打印机");
            // PrinterType is a plain int compared against cast PrintPortType values. Any value
            // that matches no case falls through to the default failure message.
            switch (printer.PrinterType)
            {
                case (int)PrintPortType.Driver:
                    //驱动打印
                    if (printer.IsOposDriver == 0)
                    {
                        for (int i = 0; i < copies; i++)
                        {
                            // Each copy gets its own deep clone. PrintPerPage removes rows from
                            // the grid it draws, and blank header and footer rows are added to the
                            // grid. Working on the shared grid would leave it empty after the
                            // first copy and would pile more blank rows onto it for every copy.
                            PGrid tempData = BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit(data);
                            // PrintPerPage is handed in as the per-page callback. It returns true
                            // while rows are still left for another page.
                            DriverPrint<PGrid> drivenPrint = new DriverPrint<PGrid>(PrintPerPage, isNeedPrintMorePage, printer.Font);

                            // Adds HeaderLine blank rows at the top of the clone and FooterLine
                            // blank rows at its end, each holding one empty 9-point cell. For
                            // example, HeaderLine 2 and FooterLine 3 turn a 10-row receipt into 15
                            // rows.
                            AddDocumentHeader(tempData, printer.HeaderLine);
                            AddDocumentFoot(tempData, printer.FooterLine);

                            ActionMessage ati = drivenPrint.Print(printer.PrinterTypeName, tempData, printer.Font);

                            // The first failed copy ends the job with its message, and the
                            // remaining copies are not printed.
                            if (!ati.Success) return ati;
                        }
                        return new ActionMessage(true);
                    }
                    // PrinterTypeName serves as the OPOS logical name used to look up the device.
                    var postOpos = OposPrinter.GetInstance(printer.PrinterTypeName);
                    try
                    {
                        // Connect must run before Status is read. A status other than OK refuses
                        // the job before anything is sent.
                        postOpos.Connect();
                        if (postOpos.Status != PrinterStatus.OK)
                        {
                            LogUtil.Debug(string.Format("OPOS显示打印机不正常"));
                            return new ActionMessage(false, "打印机状态错误");
                        }
                        // Only an EnableDeepen value of exactly 1 turns Deepen on. It is set once,
                        // before OposPrint, so it applies to every copy.
                        postOpos.Deepen = printer.EnableDeepen.Equals(1);//浓度设置
                        // The grid is passed without cloning, because OposPrint only enumerates
                        // its rows and leaves it unchanged between copies.
                        return OposPrint(data, printer, copies, postOpos);
                    }
                    catch (Exception e)
                    {
                        // This catch covers failures from Connect and the device setup. OposPrint
                        // catches its own exceptions and turns them into a failed ActionMessage.
                        LogUtil.Debug(string.Format("OPOS打印出错：{0}", e.Message));
                        return new ActionMessage(false, e.Message);
                    }
                // A name that starts with "COM" in any letter case goes to the serial helpers. Any
                // other name, such as "LPT1", goes to the parallel helpers.
                case (int)PrintPortType.Port:
                    //芯片级打印
                    bool isComPort = printer.PrinterTypeName.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase);
                    if (printer.IsTagPrint)
                    {
                        // Label mode needs TagPageSize in the width*height form, such as "40*30".
                        // Only the presence of '*' is checked here. GetTagPrintData converts the
                        // two numbers and rejects values outside 1 to 100.
                        if (string.IsNullOrWhiteSpace(printer.TagPageSize) || !printer.TagPageSize.Contains("*"))
                        {
                            return new ActionMessage(false, "未指定纸张大小");
                        }
                        if (isComPort)
                        {
                            return SerialPrintForTag(data, copies, printer);
                        }
                        return ParallelPrintForTag(data, copies, printer);
                    }
                    if (isComPort)
                    {
                        return SerialPrint(data, copies, printer);
                    }
                    return ParallelPrint(data, copies, printer);

                // `PrintPortType.NetPort` is handled as a network printer: the name is used as
                // the address and `BaudRate` as the port.
                case (int)PrintPortType.NetPort:
                    if (printer.IsTagPrint)
                    {
                        // Same page-size precondition as in the Port branch. The network label
                        // path reads the port number from BaudRate, just as the receipt path does.
                        if (string.IsNullOrWhiteSpace(printer.TagPageSize) || !printer.TagPageSize.Contains("*"))
                        {
                            return new ActionMessage(false, "未指定纸张大小");
                        }
                        return NetPrintForTag(data, copies, printer);
                    }
                    return NetPrint(data, copies, printer);
                case (int)PrintPortType.Usb:
                    // USB label and receipt jobs both hand the whole job to UsbPrinterManager.
                    // Only the page-size check differs between them.
                    if (printer.IsTagPrint)
                    {
                        if (string.IsNullOrWhiteSpace(printer.TagPageSize) || !printer.TagPageSize.Contains("*"))
                        {
                            return new ActionMessage(false, "未指定纸张大小");
                        }
                        return UsbPrintForTag(data, copies, printer);
                    }
                    return UsbPrint(data, copies, printer);
                default:
                    // Reached for any PrinterType outside the four handled port kinds. Nothing is
                    // printed.
                    return new ActionMessage(false, "无法识别指定的打印机类型");
            }
        }

        /// <summary>
        /// USB芯片级打印（标签打印）
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static ActionMessage UsbPrintForTag(PGrid data, byte copies, PosPrinterInfo printer)
        {
            // Success is returned as soon as AddPrintQueue returns, without any result from the
            // printer. The call is identical to UsbPrint's, and the printer info passed along
            // still carries IsTagPrint.
            UsbPrinterManager.AddPrintQueue(data, copies, printer);
            return new ActionMessage(true);
        }

        /// <summary>
        /// 网口芯片级打印（标签打印）
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="copies">多打份数</param>
        /// <param name="printer">打印机</param>
        /// <returns></returns>
        private static ActionMessage NetPrintForTag(PGrid data, byte copies, PosPrinterInfo printer)
        {
            // ati must end up non-null. The retry loop below always runs at least once, so the
            // check after it never sees null.
            ActionMessage ati = null;
            int retryCount = 1;
            //端口号
            int port = TryConvertUtil.ToInt(printer.BaudRate, 9100);
            NetPrint netPrint = new NetPrint(printer.PrinterTypeName, port, 5000);

            // Makes up to three Connect attempts and stops at the first success. After the loop,
            // ati holds the result of the last attempt, so its failure message is the one logged
            // and returned.
            for (retryCount = 1; retryCount <= 3; retryCount++)//如果打印机网络质量不佳，则需尝试多次连接
            {
                ati = netPrint.Connect();
                if (ati.Success)
                    break;
            }
            if (!ati.Success)
            {
                LogUtil.Debug(ati.Message);
                return ati;
            }
            LogUtil.Debug(string.Format("{0}连接完成", netPrint.Contact.IP));

            // The label bytes are built once, before the copy loop. GetTagPrintData empties
            // data.Rl, so they could not be rebuilt for a second copy. The same bytes are sent for
            // every copy.
            byte[] command = GetTagPrintData(data, printer.TagPageSize);
            while (copies > 0)
            {
                // Connect runs again before each copy, so every copy goes out on a fresh
                // connection check. A failed reconnect returns at once with that failure.
                ati = netPrint.Connect();
                if (!ati.Success)
                {
                    LogUtil.Debug("打印机打印多份连接不上");
                    return ati;
                }
                // A null command means GetTagPrintData failed and logged the error. Each copy then
                // connects but sends no bytes.
                if (command != null)
                {
                    netPrint.Write(command);
                }
                copies--;
            }
            netPrint.Close();

            if (!ati.Success)
                LogUtil.Debug(string.Format("打印失败 ip：{0}，原因：{1}", netPrint.Contact.IP, ati.Message));
            return ati;
        }

        /// <summary>
        /// 并口芯片级打印（标签打印）
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static ActionMessage ParallelPrintForTag(PGrid data, byte copies, PosPrinterInfo printer)
        {
            ActionMessage ati;

            // Parallel label printing makes a single connect attempt with no retry. The returned
            // ActionMessage is that connect result, because the writes below report nothing back.
            ParallelContact parallelContact = new ParallelContact(printer.PrinterTypeName);
            ati = parallelContact.Connect();
            if (!ati.Success)
            {
                return ati;
            }

            byte[] command = GetTagPrintData(data, printer.TagPageSize);
            // Every copy writes the identical byte array. The label script itself ends with PRINT
            // 1, so repetition is the only way copies are produced.
            for (int i = 0; i < copies; i++)
            {
                if (command != null)
                    parallelContact.Write(command);
            }
            return ati;
        }

        /// <summary>
        /// 串口芯片级打印（标签打印）
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static ActionMessage SerialPrintForTag(PGrid data, byte copies, PosPrinterInfo printer)
        {
            ActionMessage ati;

            // The serial rate comes from BaudRate, with 9600 as the default passed to
            // TryConvertUtil.ToInt. The port name is passed exactly as configured.
            SerialContact serialContract = new SerialContact(printer.PrinterTypeName, TryConvertUtil.ToInt(printer.BaudRate, 9600));
            ati = serialContract.Connect();
            if (!ati.Success)
            {
                return ati;
            }

            // The timeouts are set after Connect succeeds and before the first Write, so they
            // apply to every copy.
            serialContract.SetTimeOut(15, 15);

            byte[] command = GetTagPrintData(data, printer.TagPageSize);

            // As with the parallel path, each copy resends the same byte array. When command is
            // null, nothing is written and the connect result is still returned.
            for (int i = 0; i < copies; i++)
            {
                if (command != null)
                    serialContract.Write(command);
            }
            return ati;
        }

        /// <summary>
        /// 获取标签打印内容
        /// 标签打印执行步骤
        /// 1.设置纸张页头页尾，以及要打印的条码和文字
        /// 2.设置好纸张打印大小
        /// 3.设置打印条数
        /// 4.发送打印命令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetTagPrintData(PGrid data, string pageSize)
        {
            // Everything sits inside one try. Any exception, including an invalid size or a failed
            // conversion, is logged and turns into a null return, so every caller must handle null
            // bytes.
            try
            {
                // Only the first two '*' parts are read. For example, "40*30" gives width 40 and
                // height 30, while "120*30" fails the width check below, and the method then
                // returns null.
                string[] pageArray = pageSize.Split('*');

                int pageWidth = TryConvertUtil.ToInt(pageArray[0]);
                int pageHeight = TryConvertUtil.ToInt(pageArray[1]);

                // Both dimensions must be non-zero and at most 100. The SIZE line then carries
                // them in millimetres, for example "SIZE 40 mm,30 mm".
                if (pageWidth == 0 || pageWidth > 100)
                    throw new Exception("标签宽度设置错误");
                if (pageHeight == 0 || pageHeight > 100)
                    throw new Exception("标签高度设置错误");

                // Every TEXT command uses this single font name. Cell font sizes only choose the x
                // and y multipliers.
                string font = "TSS24.BF2";
                StringBuilder sb = new StringBuilder();
                // The setup commands go out first, one per line, in this fixed order, before any
                // content commands.
                sb.AppendLine("CLS");
                sb.AppendLine(string.Format("SIZE {0} mm,{1} mm", pageWidth, pageHeight));
                sb.AppendLine("GAP 2 mm,0");
                sb.AppendLine("DERECTION 1,0");


                // top is the y coordinate of the current row. It starts at 20 and grows after each
                // row that is not treated as blank.
                int top = 20;

                // Rows are read from the front and removed below, so when this loop ends without
                // an exception, data.Rl is empty.
                while (data.Rl.Count > 0)
                {
                    var row = data.Rl[0];
                    // These values reset for every row. left is the x cursor, addHeight is the
                    // row's vertical step, and fontSize is the horizontal advance per unit of text
                    // length.
                    int left = 20;
                    int addHeight = 30;
                    int fontSize = 12;

                    // isBlankRow ends up reflecting the last cell examined, because a whitespace
                    // cell sets it and a non-blank cell clears it. A row whose final cell is
                    // whitespace therefore adds no height, even when earlier cells printed.
                    // Whitespace cells are also skipped without moving left.
                    bool isBlankRow = false;
                    foreach (var cell in row.Cl)
                    {
                        if (string.IsNullOrWhiteSpace(cell.Txt))
                        {
                            isBlankRow = true;
                            continue;
                        }
                        else
                        {
                            isBlankRow = false;
                        }

                        switch (cell.CellType)
                        {
                            case PCellType.Text:
                                // The x advance is the length from GetStringLen times 12, doubled
                                // for double-width text. For example, a cell of length 4 in
                                // DoubleWidth moves left by 4 * 2 * 12 = 96.
                                int cellLen = cell.Txt.GetStringLen();
                                int xMulti = 1;
                                int yMulti = 1;
                                if (cell.Fst == FontSizeType.DoubleHeight || cell.Fst == FontSizeType.DoubleHeightWidth)
                                {
                                    // addHeight is overwritten, not maximized. The last tall cell
                                    // in the row decides the step: 52 for double-height text, or
                                    // 50 if a barcode comes after it.
                                    addHeight = 52;
                                    yMulti = 2;
                                }
                                if (cell.Fst == FontSizeType.DoubleWidth || cell.Fst == FontSizeType.DoubleHeightWidth)
                                {
                                    xMulti = 2;
                                    cellLen *= 2;
                                }
                                sb.Append(
                                    printTagText(left, top, font, 0, xMulti, yMulti, cell.Txt));
                                left += cellLen * fontSize;
                                break;

                            case PCellType.BarCode:
                                try
                                {
                                    // The barcode is type "128", height 50, with human-readable
                                    // text 0, rotation 0, narrow 3 and wide 7. left is not
                                    // advanced afterwards, so a later cell in the same row starts
                                    // at the same x.
                                    sb.Append(PrintTagBarcode(left, top, "128", 50, 0, 0, 3, 7,
                                        cell.Txt));
                                    addHeight = 50;
                                }
                                catch (Exception ex)
                                {
                                    // A barcode failure is logged and the row carries on without
                                    // it, instead of failing the whole label.
                                    LogUtil.Error("条码打印失败！", ex);
                                }

                                break;

                            case PCellType.QRCode:
                                try
                                {
                                    // A QR cell changes neither addHeight nor left. The row then
                                    // advances by the default 30 unless another cell changed the
                                    // step.
                                    sb.Append(PrintTagQrCode(left, top, cell.Txt));
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("二维码打印失败！", ex);
                                }
                                break;
                        }
                    }

                    // The row is removed whether or not it printed anything. This is what ends the
                    // while loop.
                    data.Rl.RemoveAt(0);
                    if (!isBlankRow)
                    {
                        top += addHeight;
                    }
                }
                //设置打印数量
                sb.AppendLine("PRINT 1");
                //完成打印
                sb.AppendLine("EOP");
                // The script is encoded as GBK, so Chinese text in cells reaches the printer as
                // double-byte characters.
                return Encoding.GetEncoding("GBK")
                                .GetBytes(sb.ToString());
            }
            catch (Exception e)
            {
                LogUtil.Error("打印标签失败！", e);
                return null;
            }
        }

        /// <summary>
        /// 标签模式文本打印
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="font"></param>
        /// <param name="rotation"></param>
        /// <param name="x_multiplication"></param>
        /// <param name="y_multiplication"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string printTagText(int x, int y, string font, int rotation, int x_multiplication, int y_multiplication, string text)
        {
            // Builds one TEXT line, for example printTagText(20, 50, font, 0, 2, 1, "abc") gives
            // TEXT 20,50,"<font>",0,2,1,"abc". It ends with "\n", while the setup lines use
            // AppendLine's Environment.NewLine.
            List<string> list = new List<string>();

            list.Add($"{x},{y}");
            list.Add($"\"{font}\"");
            list.Add(rotation.ToString());
            list.Add(x_multiplication.ToString());
            list.Add(y_multiplication.ToString());
            list.Add($"\"{ text}\"");

            return "TEXT " + string.Join(",", list) + "\n";
        }

        /// <summary>
        /// 标签模式 条码打印
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="type"></param>
        /// <param name="height"></param>
        /// <param name="human_readable"></param>
        /// <param name="rotation"></param>
        /// <param name="narrow"></param>
        /// <param name="wide"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string PrintTagBarcode(int x, int y, string type, int height, int human_readable, int rotation, int narrow, int wide, string value)
        {
            // Builds one BARCODE line from its arguments in order. The type and the value are
            // quoted, and the numbers are written bare.
            List<string> list = new List<string>();

            list.Add($"{x},{y}");
            list.Add($"\"{type}\"");
            list.Add(height.ToString());
            list.Add(human_readable.ToString());
            list.Add(rotation.ToString());
            list.Add(narrow.ToString());
            list.Add(wide.ToString());
            list.Add($"\"{value}\"");

            return "BARCODE " + string.Join(",", list) + "\n";
        }

        /// <summary>
        /// 标签模式 二维码打印
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string PrintTagQrCode(int x, int y, string value)
        {
            // The option list after the coordinates is a fixed literal, so every QR code comes out
            // with the same settings whatever the cell holds. Only the position and the quoted
            // value vary.
            List<string> list = new List<string>();

            list.Add($"{x},{y}");
            list.Add("H,7,A,0,M2,S7");
            list.Add($"\"{value}\"");

            return "QRCODE " + string.Join(",", list) + "\n";
        }


        /// <summary>
        /// 一维转换成二维码
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string ConvertImageToCode(Bitmap img)
        {
            // Packs a bitmap into hex text at one bit per pixel, most significant bit first, eight
            // pixels per byte, with each image row on its own text line. tmp collects the bits and
            // m counts how many are pending.
            StringBuilder sb = new StringBuilder();
            long c, m;
            m = 0;
            c = 0;
            int tmp = 0;
            for (int i = 0; i < img.Size.Height; i++)
            {
                for (int j = 0; j < img.Size.Width; j++)
                {
                    tmp *= 2;
                    // ToArgb gives an int, widened to long here. A negative value, such as an
                    // opaque colour with alpha FF, prints as sixteen hex digits. The last six
                    // digits are always the RGB part used below.
                    c = img.GetPixel(j, i).ToArgb();
                    string hec = c.ToString("X");
                    // A pixel counts as dark when its RGB hex string sorts below "BBBBBB". For
                    // example, 000000 sets the bit and FFFFFF clears it. Because the whole string
                    // is compared, C00000 also clears it, since "C" sorts after "B".
                    if (hec.Substring(hec.Length - 6, 6).CompareTo("BBBBBB") < 0)
                        tmp++;
                    m += 1L;
                    // At the end of a row with a partial byte, the pending bits are shifted to the
                    // top of the byte before output. For example, width 10 gives one full byte,
                    // then two bits shifted left by 6, for two bytes in all. When the width is a
                    // multiple of 8, m has already reached 8, so the next block emits the byte
                    // instead.
                    if (j == img.Size.Width - 1 && m < 8L)
                    {
                        tmp *= (1 << ((int)(8 - m)));
                        sb.Append(tmp.ToString("X").PadLeft(2, '0'));
                        tmp = 0;
                        m = 0L;
                    }
                    if (m >= 8L)
                    {
                        sb.Append(tmp.ToString("X").PadLeft(2, '0'));
                        tmp = 0;
                        m = 0L;
                    }
                }
                // Each image row ends with Environment.NewLine, so the hex lines match the bitmap
                // rows.
                sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 打印每页内容
        /// </summary>
        /// <returns>true 正常 flase 过长折行</returns>
        private static bool PrintPerPage(Graphics g, float pageHeight, PGrid printGrid, string fontName)
        {
            #region 控制每页的高度
            // h is the vertical cursor on this page, in the same units as pageHeight.
            float h = 0;
            #endregion

            if (printGrid.Rl == null)
            {
                return false;
            }

            // fontScale turns row spacing above 30 into extra height. For example, if the 9-point
            // row height is 15, the scale is 0.5, and a row with Rs 50 adds (50 - 30) * 0.5 = 10.
            float fontScale = CalculateNormalRowHeight(fontName) / 30f;//字体倍率
            // fontBlank measures strings of 'A' whose length is a cell's Bn or Iw. This converts a
            // width given in characters into drawing units for alignment and code sizes.
            Font fontBlank = new Font(fontName, 9);
            Font normalFont = new Font(fontName, 9);
            //qty这个是总共要打印的数据条数(datatable中rows的条数)
            while (printGrid.Rl.Count > 0)
            {
                PRow row = printGrid.Rl[0];

                // The fit check uses the height from the font sizes and images. Barcode and QR
                // heights are added only while drawing, so they are not part of this test.
                float rowHeight = CalculateRowHeight(row, fontName);
                //打印下一行之后将会超页则返回
                if (h + rowHeight > pageHeight)
                {
                    return true;
                }

                // right is the horizontal cursor across the row. It starts at the left edge for
                // every row and grows with each drawn cell.
                float right = 0;
                foreach (var cell in row.Cl)
                {
                    switch (cell.CellType)
                    {
                        case PCellType.Text:
                            // For this one font, text is split on spaces and each piece is drawn
                            // on its own. The cursor then advances by a character-width step taken
                            // from measuring "网" glyphs, not by the measured width of the whole
                            // string.
                            if (fontName == "微软雅黑")
                            {
                                float thisStringLen = right;
                                // normalFont is reassigned to the same object as f, so it is
                                // disposed when this using block ends. The measurements below must
                                // stay inside the block.
                                using (Font f = normalFont = new Font(fontName, (float)cell.Fs, FontStyle.Regular))
                                {
                                    SolidBrush brush = new SolidBrush(cell.GetFontColor());

                                    string strPrint = cell.Txt;

                                    var format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
                                    format.Alignment = StringAlignment.Near;
                                    format.LineAlignment = StringAlignment.Near;
                                    format.Trimming = StringTrimming.None;

                                    float justOneBlankWidth = g.MeasureString("网", normalFont, new PointF(0f, 0f), format).Width;
                                    // perMoreSpace is half the width that a second "网" adds. For
                                    // example, if "网" measures 20 and "网网" measures 36, each unit
                                    // is 8. A piece of length 3 then advances by 24, and each
                                    // space adds another 8.
                                    float perMoreSpace = ((g.MeasureString("网网", normalFont, new PointF(0f, 0f), format).Width - justOneBlankWidth) / 2);

                                    string[] splits = strPrint.Split(' ');
                                    for (int j = 0; j < splits.Length; j++)
                                    {
                                        if (!string.IsNullOrEmpty(splits[j]))
                                        {
                                            g.DrawString(splits[j], normalFont, brush, thisStringLen, h);
                                            float perSplitWidth = splits[j].GetStringLen() * perMoreSpace;
                                            thisStringLen += perSplitWidth;
                                        }
                                        if (j < splits.Length - 1)
                                        {
                                            thisStringLen += perMoreSpace;
                                        }
                                    }
                                    // The row cursor for this cell does not come from
                                    // thisStringLen. It is half the measured width of a "网" run
                                    // built to the cell's length, so every cell of a given length
                                    // takes the same column width.
                                    float addTotalWidth = 0;
                                    int strLen = cell.Txt.GetStringLen();
                                    string blank = "网".PadBRight(strLen, '网');
                                    addTotalWidth = g.MeasureString(blank, normalFont, new PointF(right, h), new StringFormat(StringFormatFlags.MeasureTrailingSpaces)).Width / 2f;
                                    right += addTotalWidth;
                                }
                            }
                            else
                            {
                                // For all other fonts, the full text is drawn at once and right
                                // advances by its measured width, trailing spaces included.
                                // Space-padded cells therefore keep their columns.
                                using (normalFont = new Font(fontName, (float)cell.Fs, FontStyle.Regular))
                                {
                                    SolidBrush brush = new SolidBrush(cell.GetFontColor());
                                    g.DrawString(cell.Txt, normalFont, brush, right, h);
                                    right += g.MeasureString(cell.Txt, normalFont, new PointF(right, h), new StringFormat(StringFormatFlags.MeasureTrailingSpaces)).Width;
                                }
                            }
                            break;
                        case PCellType.Image:
                            if (!string.IsNullOrWhiteSpace(cell.Img))
                            {
                                var image = PrintEngine.PrintPreview.ImageLoad(cell.Img);
                                if (image != null)
                                {
                                    // Bn 'A' characters in 9-point type give the cell's reserved
                                    // width. With Bn 0 the string is empty, its width is not
                                    // greater than the image, and no padding is added.
                                    var sizeBlank = "".PadLeft(cell.Bn, 'A');
                                    var sf0 = g.MeasureString(sizeBlank, fontBlank);
                                    float alignPanding = 0f;
                                    // Alignment padding applies only when the `Bn` character field
                                    // is wider than the image. Left alignment, or a wider image,
                                    // draws with no padding.
                                    if (sf0.Width > image.Width)
                                    {
                                        if (cell.Hl == TextAlign.Right)
                                        {
                                            alignPanding = sf0.Width - image.Width;
                                        }
                                        else if (cell.Hl == TextAlign.Center)
                                        {
                                            alignPanding = (sf0.Width - image.Width) / 2;
                                        }
                                    }
                                    // Images and barcodes are drawn after the earlier cells in the
                                    // row, at `right` plus padding; QR codes are drawn from the left
                                    // margin plus padding.
                                    g.DrawImage(image, new PointF(right + alignPanding, h));
                                    // The cursor moves past both the padding and the image, so
                                    // later cells in the row start after the image.
                                    right += alignPanding + image.Width;
                                }
                            }
                            break;
                        case PCellType.BarCode:
                            try
                            {
                                // Barcode only gates the block. BarcodeValue is what is actually
                                // encoded, and the image is 60 high and as wide as the Bn
                                // placeholder.
                                if (!string.IsNullOrEmpty(cell.Barcode))
                                {
                                    var barBlank = "".PadLeft(cell.Bn, 'A');
                                    fontBlank = new Font(fontName, 9f);
                                    var bsf = g.MeasureString(barBlank, fontBlank);
                                    using (Image barCode = Barcode.GetBarcodeImage(60, (int)bsf.Width, cell.BarcodeValue))
                                    {
                                        if (barCode != null)
                                        {
                                            float baralignPandingBarCode = 0f;
                                            if (bsf.Width > barCode.Width)
                                            {
                                                if (cell.Hl == TextAlign.Right)
                                                {
                                                    baralignPandingBarCode = bsf.Width - barCode.Width;
                                                }
                                                else if (cell.Hl == TextAlign.Center)
                                                {
                                                    baralignPandingBarCode = (bsf.Width - barCode.Width) / 2;
                                                }
                                            }
                                            g.DrawImage(barCode, new PointF(right + baralignPandingBarCode, h));
                                            right += baralignPandingBarCode + barCode.Width;
                                            // A barcode taller than the text raises the row step
                                            // to its height plus 10, which is added to h once the
                                            // row is finished.
                                            rowHeight = Math.Max(rowHeight, barCode.Height + 10);
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("条码打印失败！", ex);
                            }
                            break;
                        case PCellType.QRCode:
                            try
                            {
                                // A QR value holding '|' is treated as several codes stacked down
                                // the page inside one row. h advances by the current rowHeight
                                // after each part, blank parts included.
                                if (!string.IsNullOrEmpty(cell.QRCode) && cell.QRCode.Contains("|"))
                                {
                                    var qRCodes = cell.QRCode.Split('|');
                                    int drawnQRCodes = 0;
                                    foreach (var qr in qRCodes)
                                    {
                                        // The cell's QRCode is overwritten with each part in turn.
                                        // The qRCodes array keeps the full list, which is used to
                                        // rebuild the remainder when the page fills.
                                        cell.QRCode = qr;
                                        if (!string.IsNullOrWhiteSpace(cell.QRCode))
                                        {
                                            var qrsizeBlank = "".PadLeft(cell.Bn, 'A');
                                            fontBlank = new Font(fontName, 9f);
                                            var qrsf = g.MeasureString(qrsizeBlank, fontBlank);
                                            // Iw gives the code size in characters. Iw 0 yields an
                                            // empty string, and the size then falls back to the Bn
                                            // width.
                                            var qrsizeBlankWidth = "".PadLeft(cell.Iw, 'A');
                                            fontBlank = new Font(fontName, 9f);

                                            if (string.IsNullOrWhiteSpace(qrsizeBlankWidth))
                                            {
                                                qrsizeBlankWidth = qrsizeBlank;
                                            }
                                            var qrsfWidthOld = g.MeasureString(qrsizeBlankWidth, fontBlank);
                                            //每个二维码增加高度
                                            int addHeight = 5;
                                            // The QR side is capped at pageHeight, so a single
                                            // code is never taller than a page.
                                            qrsfWidthOld.Width = Math.Min(qrsfWidthOld.Width, pageHeight);
                                            using (Bitmap qrReceipt = QRCode.GetQRCodeImage((int)qrsfWidthOld.Width, ((int)qrsfWidthOld.Width), cell.QRCode))
                                            {
                                                if (qrReceipt != null)
                                                {
                                                    float qralignPanding = 0f;
                                                    if (qrsf.Width > qrReceipt.Width)
                                                    {
                                                        if (cell.Hl == TextAlign.Right)
                                                        {
                                                            qralignPanding = qrsf.Width - qrReceipt.Width;
                                                        }
                                                        else if (cell.Hl == TextAlign.Center)
                                                        {
                                                            qralignPanding = (qrsf.Width - qrReceipt.Width) / 2;
                                                        }
                                                    }
                                                    // Returning here leaves the row in the grid, so the
                                                    // whole row is drawn again at the top of the next
                                                    // page, its QR cell holding the parts not yet drawn.
                                                    if (h + qrReceipt.Height > pageHeight)
                                                    {
                                                        // drawnQRCodes counts the parts already handled, so
                                                        // the remainder starts at the part that did not fit.
                                                        // For example, "a|b|c" with "a" drawn and "b" too
                                                        // tall leaves the cell holding "b|c".
                                                        cell.QRCode = string.Join("|", qRCodes.Skip(drawnQRCodes));
                                                        return true;
                                                    }
                                                    g.DrawImage(qrReceipt, new PointF(qralignPanding, h));

                                                    right += qralignPanding + qrReceipt.Width;

                                                    // rowHeight grows with every code. For example,
                                                    // starting at 20 with 100-high codes, it becomes
                                                    // 105, then 110. h advances by 105 and then 110, and
                                                    // later gets the final rowHeight once more when the
                                                    // row ends.
                                                    rowHeight = Math.Max(rowHeight, qrReceipt.Height) + addHeight;
                                                }
                                            }

                                        }
                                        h += rowHeight;
                                        drawnQRCodes++;
                                    }
                                    
                                }
                                else if (!string.IsNullOrWhiteSpace(cell.QRCode))
                                {
                                    var qrsizeBlank = "".PadLeft(cell.Bn, 'A');
                                    // The single-code branch measures with a fixed font instead of
                                    // fontName, so the same Bn can give a different QR size than
                                    // in the multi-code branch.
                                    fontBlank = new Font("宋体", 9f);
                                    var qrsf = g.MeasureString(qrsizeBlank, fontBlank);
                                    var qrsizeBlankWidth = "".PadLeft(cell.Iw, 'A');

                                    if (string.IsNullOrWhiteSpace(qrsizeBlankWidth))
                                    {
                                        qrsizeBlankWidth = qrsizeBlank;
                                    }
                                    var qrsfWidthOld = g.MeasureString(qrsizeBlankWidth, fontBlank);
                                    //每个二维码增加高度
                                    int addHeight = 5;
                                    qrsfWidthOld.Width = Math.Min(qrsfWidthOld.Width, pageHeight);
                                    using (Bitmap qrReceipt = QRCode.GetQRCodeImage((int)qrsfWidthOld.Width, ((int)qrsfWidthOld.Width), cell.QRCode))
                                    {
                                        if (qrReceipt != null)
                                        {
                                            float qralignPanding = 0f;
                                            if (qrsf.Width > qrReceipt.Width)
                                            {
                                                if (cell.Hl == TextAlign.Right)
                                                {
                                                    qralignPanding = qrsf.Width - qrReceipt.Width;
                                                }
                                                else if (cell.Hl == TextAlign.Center)
                                                {
                                                    qralignPanding = (qrsf.Width - qrReceipt.Width) / 2;
                                                }
                                            }
                                            // When a single code does not fit, the row stays in
                                            // the grid unchanged, and the whole row is drawn again
                                            // on the next page.
                                            if (h + qrReceipt.Height > pageHeight)
                                            {
                                                return true;
                                            }
                                            g.DrawImage(qrReceipt, new PointF(qralignPanding, h));

                                            right += qralignPanding + qrReceipt.Width;

                                            rowHeight = Math.Max(rowHeight, qrReceipt.Height) + addHeight;
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("二维码打印失败！", ex);
                            }
                            break;
                    }
                }
                //处理完毕之后移除第一行
                printGrid.Rl.RemoveAt(0);
                // After a row is drawn, h grows by rowHeight plus the scaled spacing above 30. For
                // example, Rs 40 with fontScale 0.5 adds 5, converted by TryToInt.
                h += rowHeight;

                if (row.Rs > 30)
                {
                    h += ((row.Rs - 30) * fontScale).TryToInt();
                }
            }
            return false;
        }

        /// <summary>
        /// 计算行高
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fontName">字体名称</param>
        /// <returns></returns>
        public static float CalculateRowHeight(PRow row, string fontName)
        {
            // Takes the largest Fs in the row, or 9 when the row has no cells, and uses that
            // font's line height. An image cell that loads and is taller raises the result.
            // Barcode and QR sizes are not counted.
            float fontSize = row.Cl.Count == 0 ? 9 : (float)row.Cl.Max(cell => cell.Fs);
            float maxFontSize;
            using (Font normalFont = new Font(fontName, fontSize, FontStyle.Regular))
            {
                maxFontSize = normalFont.GetHeight();
            }
            foreach (var cell in row.Cl.FindAll(c => !string.IsNullOrEmpty(c.Img)))
            {
                Image image = PrintEngine.PrintPreview.ImageLoad(cell.Img);
                if (image != null)
                {
                    maxFontSize = (float)Math.Max(image.Height, maxFontSize);
                }
            }
            return maxFontSize;
        }

        /// <summary>
        /// 计算行高
        /// </summary>
        /// <param name="fontName">字体名称</param>
        /// <returns></returns>
        public static float CalculateNormalRowHeight(string fontName)
        {
            // The line height of a 9-point font, which PrintPerPage divides by 30 to get its
            // spacing scale.
            using (Font normalFontFooter = new Font(fontName, 9, FontStyle.Regular))
            {
                return normalFontFooter.GetHeight();
            }
        }


        /// <summary>
        /// 给Document添加页头
        /// </summary>
        private static void AddDocumentHeader(PGrid data, int blankLine)
        {
            // A null grid or a null row list is left untouched, as is a blankLine of zero or less.
            // The inserted rows are identical, so inserting each at index 0 gives the same result
            // as adding them in order.
            if (data != null && data.Rl != null)
            {
                while (blankLine > 0)
                {
                    data.Rl.Insert(0, new PRow()
                    {
                        Cl = new List<PCell>
                        {
                            new PCell{Fs = 9, Txt = string.Empty}
                        }
                    });
                    blankLine--;
                }
            }
        }

        /// <summary>
        /// 给Document添加页尾
        /// </summary>
        private static void AddDocumentFoot(PGrid data, int blankLine)
        {
            // Unlike the header method, this one reads data.Rl without a null check, so it needs a
            // non-null grid and row list whenever blankLine is positive.
            while (blankLine > 0)
            {
                data.Rl.Add(new PRow()
                {
                    Cl = new List<PCell>
                    {
                        new PCell{Fs = 9, Txt = string.Empty}
                    }
                });
                blankLine--;
            }
        }
        /// <summary>
        /// OPOS打印
        /// </summary>
        /// <param name="data"></param>
        /// <param name="printer"></param>
        /// <param name="copies"></param>
        /// <param name="opos"></param>
        /// <returns></returns>
        public static ActionMessage OposPrint(PGrid data, PosPrinterInfo printer, byte copies, OposPrinter opos)
        {
            // Prints on the receipt station only. Each copy is wrapped in its own transaction, and
            // the grid is only enumerated, so every copy sees the same rows.
            try
            {
                if (opos.CapReceiptPresent())
                {
                    for (int copy = 0; copy < copies; copy++)
                    {
                        ActionMessage posontTransactionPrintSucc = opos.BeginTransactionPrint();

                        if (!posontTransactionPrintSucc.Success)
                        {
                            return posontTransactionPrintSucc;
                        }


                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        LogUtil.Debug(string.Format("{0}Begin OposPrint", opos.LogicalName));
                        // HeaderLine newline characters go out before the rows, and FooterLine
                        // newlines after them, matching the blank rows the driver path adds.
                        opos.PrintText("".PadBRight(printer.HeaderLine, '\n'));
                        foreach (PRow row in data.Rl)
                        {
                            // Line spacing is set from each row's Rs before its cells are printed.
                            opos.PrintLineSpacing(row.Rs);
                            for (int i = 0; i < row.Cl.Count; i++)
                            {
                                // PrintEsc cells hold raw port bytes and are skipped entirely on
                                // OPOS.
                                if (row.Cl[i].CellType != PCellType.PrintEsc)
                                {
                                    // Only one thing is printed per cell, checked in order: image
                                    // first, then barcode, then QR code, and text only when none
                                    // of those is set.
                                    if (!string.IsNullOrEmpty(row.Cl[i].Img))
                                    {
                                        opos.PrintPhoto(row.Cl[i].Img);
                                    }
                                    else if (!string.IsNullOrEmpty(row.Cl[i].Barcode))
                                    {
                                        opos.PrintBarCode(row.Cl[i].BarcodeValue, 1000, 120);
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(row.Cl[i].QRCode))
                                        {
                                            // The QR side is Iw * 6.3124. For example, Iw 20 gives
                                            // 126.248, truncated to 126.
                                            double bb = row.Cl[i].Iw * 6.3124;
                                            Bitmap bm = QRCode.GetQRCodeImage((int)bb, (int)bb, row.Cl[i].QRCode);
                                            opos.PrintPhoto(bm);
                                        }
                                        else
                                        {
                                            Color fontColor = row.Cl[i].GetFontColor();
                                            char fontSize;
                                            // The size types collapse onto four codes.
                                            // FourHeightWidth maps to 'H' and ThreeHeightWidth to
                                            // 'W', not to 'D', which only DoubleHeightWidth gets.
                                            switch (row.Cl[i].Fst)
                                            {
                                                case FontSizeType.DoubleHeight:
                                                case FontSizeType.ThreeHeight:
                                                case FontSizeType.FourHeightWidth:
                                                    {
                                                        fontSize = 'H';
                                                        break;
                                                    }
                                                case FontSizeType.DoubleWidth:
                                                case FontSizeType.ThreeWidth:
                                                case FontSizeType.ThreeHeightWidth:
                                                    {
                                                        fontSize = 'W';
                                                        break;
                                                    }
                                                case FontSizeType.DoubleHeightWidth:
                                                    {
                                                        fontSize = 'D';
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        fontSize = 'N';
                                                        break;
                                                    }
                                            }
                                            // Only the last cell uses PrintLine, so earlier text
                                            // cells share its line. A row whose last cell is an
                                            // image, barcode or QR code gets no PrintLine from
                                            // this branch.
                                            if (i == row.Cl.Count - 1)
                                            {
                                                opos.PrintLine(row.Cl[i].Txt, fontSize, fontColor);
                                            }
                                            else
                                            {
                                                opos.PrintText(row.Cl[i].Txt, fontSize, fontColor);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        opos.PrintText("".PadBRight(printer.FooterLine, '\n'));

                        sw.Stop();

                        LogUtil.Debug(string.Format("{0}End OposPrint, waste time:{1}", opos.LogicalName, sw.ElapsedMilliseconds));
                        // Each copy is one transaction; a failed one ends the job with its result.
                        ActionMessage ati = opos.EndTransactionPrint();
                        if (!ati.Success) return ati;
                    }
                    return new ActionMessage(true);
                }
                // A device without a receipt station gets a failure message, and nothing is
                // printed.
                return new ActionMessage(false, "此打印机不支持打印小票");
            }
            catch (Exception ex)
            {
                LogUtil.Error("OPOS打印异常", ex);
                return new ActionMessage(false, "OPOS打印异常");
            }
        }

        /// <summary>
        /// Releases the OPOS device registered under the given logical name. Nothing else in this
        /// class calls it.
        /// </summary>
        public static void ClosePrinter(string logicalName)
        {
            OposPrinter.CloseOpos(logicalName);
        }

        /// <summary>
        /// 串口打印
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static ActionMessage SerialPrint(PGrid data, byte copies, PosPrinterInfo printer)
        {
            // A serial port job: connect once, send init, auto-response and darkness setup once,
            // then run the public Write once per copy. ati keeps only the last copy's result.
            ActionMessage ati;
            string commNo = printer.PrinterTypeName;
            // Names of COM10 and above get the Windows device-namespace prefix, so "COM12" becomes
            // "\\.\COM12" while "COM3" stays as it is. This StartsWith is case-sensitive, so
            // "com12" is not prefixed.
            if (printer.PrinterTypeName.StartsWith("COM") && printer.PrinterTypeName.Replace("COM", "").TryToInt() >= 10)
            {
                commNo = "\\\\.\\" + printer.PrinterTypeName;
            }
            SerialContact serialContract = new SerialContact(commNo, printer.BaudRate.TryToInt(9600));
            ati = serialContract.Connect();
            if (!ati.Success)
            {
                return ati;
            }

            serialContract.SetTimeOut(15, 15);
            SerialPrint serialPort = new SerialPrint(serialContract);

            // The command set depends on brand, PrinterWay and whether darkening is on. Init must
            // go out before EnableAutoResponse, and the darkness command after it.
            EscPosCommand command = EscPosCommandHelper.GetCommandByPrinterBrand(printer.PrinterBrand, printer.PrinterWay, printer.EnableDeepen == 1);
            serialPort.Write(EscPosCommandHelper.ParseEscPosCommand(command.InitCommand));
            serialPort.EnableAutoResponse((PrintControlType)printer.ControlType, printer.PrinterBrand);
            serialPort.Write(EscPosCommandHelper.ParseEscPosCommand(command.DeepenCommand));
            while (copies > 0)
            {
                // Write closes the port when it catches an error, and this Connect runs again
                // before every copy.
                ati = serialPort.Connect();
                if (!ati.Success)
                {
                    LogUtil.Debug("打印机打印多份连接不上");
                    return ati;
                }
                ati = Write(data, command, serialPort, printer);
                copies--;
            }
            serialPort.Close();

            if (!ati.Success)
                LogUtil.Debug(string.Format("打印失败 port：{0}，原因：{1}", serialPort.Contact.Port, ati.Message));
            return ati;
        }

        /// <summary>
        /// Lpt，并口打印
        /// </summary>
        /// <returns></returns>
        private static ActionMessage ParallelPrint(PGrid data, byte copies, PosPrinterInfo printer)
        {
            ActionMessage ati;
            var parallelContact = new ParallelContact(printer.PrinterTypeName);
            ati = parallelContact.Connect();
            if (!ati.Success) return ati;

            // The private Write overload loops over copies itself and closes the parallel port
            // when it finishes or fails.
            return Write(data, new ParallelPrint(parallelContact), copies, printer);
        }

        /// <summary>
        /// 网口打印
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static ActionMessage NetPrint(PGrid data, byte copies, PosPrinterInfo printer)
        {
            // Same connect-with-three-retries setup as the network label path. After that, it
            // sends ESC/POS init and darkness commands once, then one public Write per copy.
            ActionMessage ati = null;
            int retryCount = 1;
            //端口号
            int port = TryConvertUtil.ToInt(printer.BaudRate, 9100);
            NetPrint netPrint = new NetPrint(printer.PrinterTypeName, port, 5000);

            for (retryCount = 1; retryCount <= 3; retryCount++)//如果打印机网络质量不佳，则需尝试多次连接
            {
                ati = netPrint.Connect();
                if (ati.Success)
                    break;
            }
            if (!ati.Success)
            {
                LogUtil.Debug(ati.Message);
                return ati;
            }
            LogUtil.Debug(string.Format("{0}连接完成", netPrint.Contact.IP));

            EscPosCommand command = EscPosCommandHelper.GetCommandByPrinterBrand(printer.PrinterBrand, printer.PrinterWay, printer.EnableDeepen == 1);
            netPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.InitCommand));
            netPrint.EnableAutoResponse((PrintControlType)printer.ControlType, printer.PrinterBrand);
            netPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DeepenCommand));
            while (copies > 0)
            {
                ati = netPrint.Connect();
                if (!ati.Success)
                {
                    LogUtil.Debug("打印机打印多份连接不上");
                    return ati;
                }
                // ati is overwritten by each copy, so the logged and returned result is the last
                // copy's.
                ati = Write(data, command, netPrint, printer);
                copies--;
            }
            netPrint.Close();

            if (!ati.Success)
                LogUtil.Debug(string.Format("打印失败 ip：{0}，原因：{1}", netPrint.Contact.IP, ati.Message));
            return ati;
        }

        /// <summary>
        /// USB打印
        /// </summary>
        /// <param name="data"></param>
        /// <param name="copies"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        [HandleProcessCorruptedStateExceptions]
        private static ActionMessage UsbPrint(PGrid data, byte copies, PosPrinterInfo printer)
        {
            // Queues the job and reports success at once. The printer's own result is not
            // available here.
            UsbPrinterManager.AddPrintQueue(data, copies, printer);
            return new ActionMessage(true);
        }

        /// <summary>
        /// 检查POS打印机的当前状态
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public static ActionMessage<PrinterStatus> GetPrinterStatu(PosPrinterInfo printer)
        {
            // A CheckPrintStart of 0 skips the check and reports OK without contacting the
            // printer.
            if (printer.CheckPrintStart == 0)//不需要校验
            {
                return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
            }
            switch (printer.PrinterType)
            {
                case (int)PrintPortType.Driver:
                    if (printer.IsOposDriver == 1)
                    {

                        var opos = OposPrinter.GetInstance(printer.PrinterTypeName);
                        ActionMessage checkStatusTask = opos.Connect();
                        // The success flag is the Connect result, and the status travels
                        // separately. A successful connect can still carry a status other than OK,
                        // so callers must read both.
                        return new ActionMessage<PrinterStatus>(checkStatusTask.Success, opos.Status, checkStatusTask.Message);
                    }
                    else
                    {
                        // Non-OPOS driver printers are always reported as OK, with no check made.
                        return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
                    }
                case (int)PrintPortType.Port:
                    bool iscomPort = printer.PrinterTypeName.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase);
                    if (iscomPort)
                    {
                        string commNo = printer.PrinterTypeName;
                        if (printer.PrinterTypeName.StartsWith("COM") && printer.PrinterTypeName.Replace("COM", "").TryToInt() >= 10)
                        {
                            commNo = "\\\\.\\" + printer.PrinterTypeName;
                        }
                        // This constructor takes the raw BaudRate string, whereas SerialPrint
                        // parses it with a 9600 default.
                        SerialPrint serialPort = new SerialPrint(commNo, printer.BaudRate);
                        return serialPort.GetPrinterStatu(printer.PrinterBrand, 1500);
                    }
                    else
                    {
                        ParallelPrint pp = new ParallelPrint(printer.PrinterTypeName);
                        return pp.GetPrinterStatu(printer.PrinterBrand, 1500);
                    }
                case (int)PrintPortType.NetPort:
                    // The status check always uses port 9100, whereas printing reads the port from
                    // BaudRate.
                    NetPrint netPrint = new NetPrint(printer.PrinterTypeName, 9100, 3000);
                    return netPrint.GetPrinterStatu(printer.PrinterBrand, 3000);
                case (int)PrintPortType.Usb:
                    //不实现
                    return new ActionMessage<PrinterStatus>(true, PrinterStatus.OK);
                default:
                    LogUtil.Warn(string.Format("无法识别指定的打印机类型: {0}", EnumDescriptionAttribute.GetDescription((PrintPortType)printer.PrinterType)));
                    // An unknown type returns null instead of a failed message, so callers must
                    // handle a null result.
                    return null;
            }
        }

        /// <summary>
        /// Sends one copy of the grid through an open port. The order is header newlines, every
        /// row, footer newlines, an optional cut, a line break, an optional beep, and then
        /// CheckReceipt, whose result is returned. Any exception closes the port and returns
        /// failure with the exception message.
        /// </summary>
        public static ActionMessage Write(PGrid data, EscPosCommand command, IPortPrint portPrint, PosPrinterInfo printer)
        {
            try
            {
                portPrint.Write("".PadBRight(printer.HeaderLine, '\n'));
                string firstCommand = null;
                string lastCommand = string.Empty;
                byte cutStatuNum = 0;
                foreach (PRow row in data.Rl)
                {
                    // When ControlType and CheckPrintEnd are both 1, the cutter is queried every
                    // 11 rows. The counter reaches 11 over the first 11 rows, the query runs at
                    // the start of row 12, and the counter is reset. A false answer throws and
                    // fails the job.
                    if (printer.ControlType == 1 && printer.CheckPrintEnd == 1)
                    {
                        if (cutStatuNum > 10)
                        {
                            if (!portPrint.QueryCutterStatu(cutStatuNum))
                                throw new MessageException("切刀返回状态异常");
                            cutStatuNum = 0;
                        }
                        cutStatuNum++;
                    }
                    for (int i = 0; i < row.Cl.Count; i++)
                    {
                        //判断是否需要发送端口字符串
                        if (row.Cl[i].CellType == PCellType.PrintEsc)
                        {
                            // A PrintEsc cell holds comma-separated decimal bytes after the
                            // "ESC_Code:" prefix, for example "ESC_Code:27,64" sends bytes 27 and
                            // 64. A non-number or a value above 255 throws and fails the whole
                            // job.
                            portPrint.Write(Array.ConvertAll(row.Cl[i].Txt.Replace("ESC_Code:", "").Split(','), s => Convert.ToByte(s)));
                            continue;
                        }

                        if (row.Cl[i].GetFontColor() == Color.Black)
                        {
                            firstCommand = command.BlackFontCommand;
                        }
                        else
                        {
                            firstCommand = command.RedFontCommand;
                        }

                        if (printer.PrinterWay == 0)//非打印小票的单号条形图
                        {
                            firstCommand = command.BlackFontCommand;
                        }

                        // A colour command is sent only when it differs from the last one sent in
                        // this call, across rows. For example, cells black, black, red send black,
                        // nothing, red. Since lastCommand starts empty, the first cell always
                        // sends its colour.
                        if (firstCommand != lastCommand)
                        {
                            lastCommand = firstCommand;
                        }
                        else
                        {
                            firstCommand = string.Empty;
                        }

                        if (!string.IsNullOrWhiteSpace(firstCommand))
                        {
                            // USB ports turn the colour command into bytes with their own
                            // ParseToESCByte, while other ports use EscPosCommandHelper. The size
                            // commands below use EscPosCommandHelper on both branches.
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(portPrint.ParseToESCByte(firstCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(firstCommand));

                            }
                        }
                        // A size command goes out before every non-PrintEsc cell, NormalCommand
                        // when no larger size matches, so no size carries over from the previous
                        // cell.
                        var cellFontSize = row.Cl[i].Fst;
                        if (cellFontSize == FontSizeType.DoubleHeight)
                        {

                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleHeightCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleHeightCommand));

                            }
                        }
                        else if (cellFontSize == FontSizeType.DoubleWidth)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthCommand));

                            }
                        }
                        else if (cellFontSize == FontSizeType.DoubleHeightWidth)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthHeightCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthHeightCommand));

                            }
                        }
                        else if (cellFontSize == FontSizeType.ThreeHeight)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightCommand));

                            }
                        }
                        else if (cellFontSize == FontSizeType.ThreeHeightWidth)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightWidthCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightWidthCommand));

                            }
                        }
                        else if (cellFontSize == FontSizeType.ThreeWidth)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeWidthCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeWidthCommand));

                            }

                        }
                        else if (cellFontSize == FontSizeType.FourHeightWidth)
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.FourHeightWidthCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.FourHeightWidthCommand));

                            }
                        }
                        else
                        {
                            if (portPrint is UsbCommonPrint)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.NormalCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.NormalCommand));
                            }
                        }

                        // The image block stands apart from the barcode, QR and text chain below.
                        // An image cell then also goes through that chain, and with no barcode or
                        // QR its Txt is written as text.
                        if (!string.IsNullOrEmpty(row.Cl[i].Img))
                        {
                            //图片处理
                            Image receipt = PrintEngine.PrintPreview.ImageLoad(row.Cl[i].Img);
                            byte[] align = new byte[0];
                            if (row.Cl[i].Hl == TextAlign.Left)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand);

                            }
                            else if (row.Cl[i].Hl == TextAlign.Right)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignRightCommand);
                            }
                            else if (row.Cl[i].Hl == TextAlign.Center)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignCenterCommand);
                            }

                            // The USB path ignores the cell's alignment. It centres, prints, then
                            // restores left alignment.
                            if (portPrint is UsbCommonPrint)
                            {
                                UsbCommonPrint port = portPrint as UsbCommonPrint;
                                //防止切图之后定位错误
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignCenterCommand));
                                string covertContent = string.Empty;
                                using (Bitmap bitmap = new Bitmap(receipt))
                                {
                                    // The string from ConvertToBpp is passed to PrintImage and
                                    // then deleted as a file. A failed delete is only logged.
                                    covertContent = port.ConvertToBpp(bitmap);
                                    port.PrintImage(covertContent);
                                }

                                receipt.Dispose();
                                try
                                {
                                    if (!string.IsNullOrWhiteSpace(covertContent))
                                    {
                                        File.Delete(covertContent);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("删除图片错误", ex);
                                }

                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand));
                            }
                            else
                            {
                                // LineSpacingCommand is split on ",d," and the parts are handed to
                                // PrintPhoto along with the alignment bytes. Left alignment is
                                // restored afterwards for right- or centre-aligned images.
                                portPrint.PrintPhoto(align, receipt, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));
                                if (row.Cl[i].Hl != TextAlign.Left)
                                {
                                    portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand));
                                }
                            }

                        }
                        // Barcodes are padded with leading spaces: Bn - 20 for right alignment and
                        // Bn - 30 for centre, floored at 0. For example, Bn 42 gives 22 spaces for
                        // right and 12 for centre. Only the non-USB branch uses this padding.
                        if (!string.IsNullOrWhiteSpace(row.Cl[i].Barcode))
                        {
                            string tmpMsgHead = "";
                            if (row.Cl[i].Hl == TextAlign.Right)
                            {
                                int widnum = row.Cl[i].Bn - 20;
                                if (widnum < 0)
                                {
                                    widnum = 0;
                                }
                                tmpMsgHead = " ".PadLeft(widnum);

                            }
                            else if (row.Cl[i].Hl == TextAlign.Center)
                            {
                                int widnum = row.Cl[i].Bn - 30;
                                if (widnum < 0)
                                {
                                    widnum = 0;
                                }

                                tmpMsgHead = " ".PadLeft(widnum);
                            }

                            if (portPrint is UsbCommonPrint)
                            {
                                UsbCommonPrint port = portPrint as UsbCommonPrint;

                                //图片放大处理
                                int height = 110;
                                // The barcode image is 110 high and Iw * 6.3124 * 2 wide. For
                                // example, Iw 20 gives 252.496, truncated to 252.
                                double hot = row.Cl[i].Iw * 6.3124 * 2;
                                Image imgReceipt = Barcode.GetBarcodeImage(height, ((int)(hot)), row.Cl[i].BarcodeValue);

                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignCenterCommand));
                                try
                                {
                                    string covertContent = string.Empty;
                                    using (Bitmap bitmap = new Bitmap(imgReceipt))
                                    {
                                        covertContent = port.ConvertToBpp(bitmap);
                                        port.PrintImage(covertContent);
                                    }

                                    imgReceipt.Dispose();
                                    try
                                    {
                                        if (!string.IsNullOrWhiteSpace(covertContent))
                                        {
                                            File.Delete(covertContent);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("删除图片错误", ex);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("打印图片错误", ex);
                                }
                                finally
                                {
                                    // Left alignment is restored even when printing the barcode
                                    // image fails, so later rows are not left centred.
                                    portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand));
                                }
                            }
                            else
                            {
                            //图片放大处理
                            int height = 110;
                                double hot = row.Cl[i].Iw * 6.3124 * 2;
                                Image imgReceipt = Barcode.GetBarcodeImage(height, ((int)(hot)), row.Cl[i].BarcodeValue);


                                portPrint.PrintPhoto(tmpMsgHead, imgReceipt, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));
                                if (imgReceipt != null)
                                    imgReceipt.Dispose();
                                // On non-USB ports, a barcode in the last cell ends the line and
                                // applies the row's extra height. The USB branch does neither.
                                if (i == row.Cl.Count - 1)
                                {
                                    portPrint.Write("\n");
                                    PrintLineHeight(portPrint, command, row.Rs);
                                }
                            }

                        }
                        else if (!string.IsNullOrWhiteSpace(row.Cl[i].QRCode))
                        {
                            // The QR side is Iw * 6.3124, falling back to Bn * 6.3124 when Iw is
                            // 0. For example, Iw 0 with Bn 30 gives 189.372, truncated to 189.
                            double bbone=row.Cl[i].Bn* 6.3124;
                            double bb = row.Cl[i].Iw * 6.3124;
                            if (bb == 0)
                            {
                                bb = bbone;
                            }
                            byte[] align = new byte[0];
                            if (row.Cl[i].Hl == TextAlign.Left)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand);

                            }
                            else if (row.Cl[i].Hl == TextAlign.Right)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignRightCommand);
                            }
                            else if (row.Cl[i].Hl == TextAlign.Center)
                            {
                                align = EscPosCommandHelper.ParseEscPosCommand(command.AlignCenterCommand);
                            }
                            Bitmap bitmap = QRCode.GetQRCodeImage((int)(bb), (int)(bb), row.Cl[i].QRCode);

                            if (portPrint is UsbCommonPrint)
                            {
                                // On USB ports this fixed byte string is sent before the QR image
                                // instead of the cell's alignment bytes, and left alignment is
                                // restored in finally.
                                portPrint.Write( portPrint.ParseToESCByte( "27,97,49"));
                                try
                                {
                                    UsbCommonPrint port = portPrint as UsbCommonPrint;
                                    string covertContent = string.Empty;
                                    using (Bitmap bitmap1 = new Bitmap(bitmap))
                                    {
                                        covertContent = port.ConvertToBpp(bitmap1);
                                        port.PrintImage(covertContent);
                                    }

                                    bitmap.Dispose();
                                    try
                                    {
                                        if (!string.IsNullOrWhiteSpace(covertContent))
                                        {
                                            File.Delete(covertContent);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("删除图片错误", ex);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("打印图片错误", ex);
                                }
                                finally
                                {
                                    portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand));
                                }
                            }
                            else
                            {
                                portPrint.PrintPhoto(align, bitmap, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));
                                if (i == row.Cl.Count - 1)
                                {
                                    portPrint.Write("\n");
                                    PrintLineHeight(portPrint, command, row.Rs);
                                }
                            }
                        }
                        else if (i == row.Cl.Count - 1)
                        {
                            portPrint.Write(row.Cl[i].Txt + "\n");
                            PrintLineHeight(portPrint, command, row.Rs);
                        }
                        else
                        {
                            portPrint.Write(row.Cl[i].Txt);
                        }
                    }
                }
                StringBuilder sb = new StringBuilder();
                data.Rl[data.Rl.Count - 1].Cl.ForEach(c => { sb.Append(c.Txt); });
                portPrint.Write("".PadBRight(printer.FooterLine, '\n'));
                // The cut command is sent only when CutPaper is exactly 1, and always after the
                // footer newlines.
                if (printer.CutPaper == 1)
                {
                    portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.CutPageCommand));
                }
                // A single line break in the system default encoding goes out after the cut.
                byte[] realCopyContent = Encoding.Default.GetBytes(new StringBuilder().AppendLine().ToString());
                portPrint.Write(realCopyContent);
                if (printer.EnableBuzzing == 1)
                    portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.BeepCommand));
                LogUtil.Debug(string.Format("{0}单据内容发送完成", printer.PrinterTypeName));
                // The job's result is CheckReceipt's answer. It receives the brand, the row count,
                // the control type, PrinterWay and whether end checking is enabled.
                return portPrint.CheckReceipt(printer.PrinterBrand, data.Rl.Count, (PrintControlType)printer.ControlType, printer.PrinterWay, printer.CheckPrintEnd == 1);
            }
            catch (Exception e)
            {
                // The port is closed on any exception, so serial and network callers must
                // reconnect before sending another copy.
                portPrint.Close();
                LogUtil.Error(string.Format("{0}打印中发生错误", printer.PrinterName), e);
                return new ActionMessage(false, e.Message);
            }
        }

        /// <summary>
        /// Used for parallel ports. Init and darkness are sent once, then each copy repeats header,
        /// rows, footer, cut, line break and beep, followed by a CheckReceipt call. The port is
        /// closed after all copies. Success here means every copy was sent without an exception,
        /// and CheckReceipt's result is not part of the return.
        /// </summary>
        private static ActionMessage Write(PGrid data, IPortPrint portPrint, byte copies, PosPrinterInfo printer)
        {
            try
            {
                EscPosCommand command = EscPosCommandHelper.GetCommandByPrinterBrand(printer.PrinterBrand, printer.PrinterWay, printer.EnableDeepen == 1);
                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.InitCommand));
                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DeepenCommand));
                while (copies > 0)
                {
                    portPrint.Write("".PadBRight(printer.HeaderLine, '\n'));
                    // The colour tracking resets for each copy, so every copy resends its first
                    // colour command.
                    string firstCommand = null;
                    string lastCommand = string.Empty;
                    foreach (PRow row in data.Rl)
                    {
                        for (int i = 0; i < row.Cl.Count; i++)
                        {
                            //判断是否需要发送端口字符串
                            if (row.Cl[i].CellType == PCellType.PrintEsc)
                            {
                                portPrint.Write(Array.ConvertAll(row.Cl[i].Txt.Replace("ESC_Code:", "").Split(','), s => Convert.ToByte(s)));
                                continue;
                            }

                            if (row.Cl[i].GetFontColor() == Color.Black)
                            {
                                firstCommand = command.BlackFontCommand;
                            }
                            else
                            {
                                firstCommand = command.RedFontCommand;
                            }

                            if (printer.PrinterWay == 0)//非打印小票的单号条形图
                            {
                                firstCommand = command.BlackFontCommand;
                            }

                            if (firstCommand != lastCommand)
                            {
                                lastCommand = firstCommand;
                            }
                            else
                            {
                                firstCommand = string.Empty;
                            }

                            if (!string.IsNullOrWhiteSpace(firstCommand))
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(firstCommand));
                            }
                            var cellFontSize = row.Cl[i].Fst;
                            if (cellFontSize == FontSizeType.DoubleHeight)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleHeightCommand));
                            }
                            else if (cellFontSize == FontSizeType.DoubleWidth)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthCommand));
                            }
                            else if (cellFontSize == FontSizeType.DoubleHeightWidth)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.DoubleWidthHeightCommand));
                            }
                            else if (cellFontSize == FontSizeType.ThreeHeight)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightCommand));
                            }
                            else if (cellFontSize == FontSizeType.ThreeHeightWidth)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeHeightWidthCommand));
                            }
                            else if (cellFontSize == FontSizeType.ThreeWidth)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.ThreeWidthCommand));
                            }
                            else if (cellFontSize == FontSizeType.FourHeightWidth)
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.FourHeightWidthCommand));
                            }
                            else
                            {
                                portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.NormalCommand));
                            }

                            if (!string.IsNullOrEmpty(row.Cl[i].Img))
                            {
                                //图片处理
                                Image receipt = PrintEngine.PrintPreview.ImageLoad(row.Cl[i].Img);
                                // Image padding is measured with TextRenderer in 9-point type,
                                // then converted back to spaces as Bn * addWidth / sf0.Width with
                                // integer division. For example, Bn 40, placeholder width 280,
                                // image width 200 and centre alignment give addWidth 40, then 40 *
                                // 40 / 280 = 5 spaces.
                                var fontBlank = "".PadLeft(row.Cl[i].Bn, 'A');
                                var font = new Font("宋体", 9f);
                                var sf0 = System.Windows.Forms.TextRenderer.MeasureText(fontBlank, font, new Size(0, 0), TextFormatFlags.NoPadding);
                                int addWidth = 0;
                                if (sf0.Width > receipt.Width)
                                {
                                    if (row.Cl[i].Hl == TextAlign.Right)
                                    {
                                        addWidth = sf0.Width - receipt.Width;
                                    }
                                    else if (row.Cl[i].Hl == TextAlign.Center)
                                    {
                                        addWidth = (sf0.Width - receipt.Width) / 2;
                                    }
                                }

                                fontBlank = "".PadLeft(row.Cl[i].Bn * addWidth / sf0.Width);
                                portPrint.PrintPhoto(fontBlank, receipt, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));
                            }
                            if (!string.IsNullOrWhiteSpace(row.Cl[i].Barcode))
                            {
                                string tmpMsgHead = "";
                                if (row.Cl[i].Hl == TextAlign.Right)
                                {
                                    // Uses the same padding rule as the public Write: Bn - 20
                                    // spaces for right alignment and Bn - 30 for centre, floored
                                    // at 0.
                                    tmpMsgHead = "".PadLeft(Math.Max(0, row.Cl[i].Bn - 20));
                                }
                                else if (row.Cl[i].Hl == TextAlign.Center)
                                {
                                    tmpMsgHead = "".PadLeft(Math.Max(0, row.Cl[i].Bn - 30));
                                }

                                //图片放大处理
                                int height = 120;
                                double hot = row.Cl[i].Iw * 6.3124 * 2;
                                Image imgReceipt = Barcode.GetBarcodeImage(height, ((int)(hot)), row.Cl[i].BarcodeValue);


                                portPrint.PrintPhoto(tmpMsgHead, imgReceipt, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));

                                if (imgReceipt != null)
                                    imgReceipt.Dispose();
                                if (i == row.Cl.Count - 1)
                                {
                                    portPrint.Write("\n");
                                    PrintLineHeight(portPrint, command, row.Rs);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(row.Cl[i].QRCode))
                            {
                                double bbone = row.Cl[i].Bn * 6.3124;
                                double bb = row.Cl[i].Iw * 6.3124;
                                if (bb == 0)
                                {
                                    bb = bbone;
                                }
                                byte[] align = new byte[0];
                                if (row.Cl[i].Hl == TextAlign.Left)
                                {
                                    align = EscPosCommandHelper.ParseEscPosCommand(command.AlignLeftCommand);

                                }
                                else if (row.Cl[i].Hl == TextAlign.Right)
                                {
                                    align = EscPosCommandHelper.ParseEscPosCommand(command.AlignRightCommand);
                                }
                                else if (row.Cl[i].Hl == TextAlign.Center)
                                {
                                    align = EscPosCommandHelper.ParseEscPosCommand(command.AlignCenterCommand);
                                }
                                Bitmap bitmap = QRCode.GetQRCodeImage((int)(bb), (int)(bb), row.Cl[i].QRCode);
                                portPrint.PrintPhoto(align, bitmap, command.LineSpacingCommand.Split(new string[] { ",d," }, StringSplitOptions.None));
                                if (i == row.Cl.Count - 1)
                                {
                                    portPrint.Write("\n");
                                    PrintLineHeight(portPrint, command, row.Rs);
                                }
                            }
                            else if (i == row.Cl.Count - 1)
                            {
                                portPrint.Write(row.Cl[i].Txt + "\n");
                                PrintLineHeight(portPrint, command, row.Rs);
                            }
                            else
                            {
                                portPrint.Write(row.Cl[i].Txt);
                            }
                        }
                    }
                    portPrint.Write("".PadBRight(printer.FooterLine, '\n'));
                    if (printer.CutPaper == 1)
                    {
                        portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.CutPageCommand));
                    }
                    copies--;

                    byte[] realCopyContent = Encoding.Default.GetBytes(new StringBuilder().AppendLine().ToString());
                    portPrint.Write(realCopyContent);

                    if (printer.EnableBuzzing == 1)
                        portPrint.Write(EscPosCommandHelper.ParseEscPosCommand(command.BeepCommand));

                    // This CheckReceipt runs once per copy, after that copy's bytes are sent.
                    portPrint.CheckReceipt(printer.PrinterBrand, data.Rl.Count, (PrintControlType)printer.ControlType, printer.PrinterWay, printer.CheckPrintEnd == 1);
                }
                portPrint.Close();
                return new ActionMessage(true);
            }
            catch (Exception ex)
            {
                portPrint.Close();
                return new ActionMessage(false, ex.Message);
            }
        }

        /// <summary>
        /// 设置行高
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="cmd"></param>
        /// <param name="lineHeight"></param>
        private static void PrintLineHeight(IPortPrint printer, EscPosCommand cmd, int lineHeight)
        {
            // Only the part of the row spacing above 30 is sent, and only when it falls between 1
            // and 254. For example, Rs 45 sends 15, while Rs 30 or less, or Rs 300, sends nothing.
            // Every 'n' in the LineHeightCommand template is replaced by that number.
            int blankHeight = lineHeight - 30;
            if (blankHeight <= 0 || blankHeight >= 255)
            {
                blankHeight = 0;
            }

            if (blankHeight > 0)
            {
                printer.Write(EscPosCommandHelper.ParseEscPosCommand(cmd.LineHeightCommand.Replace("n", blankHeight.ToString())));
            }
        }
    }
}
