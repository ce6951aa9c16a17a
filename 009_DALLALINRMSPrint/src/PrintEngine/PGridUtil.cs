/*
 * Turns an ordered list of print-format items and their values into a PGrid, a list of PRow rows,
 * each holding PCell cells, for a receipt-style printer. Each GetPrintGrid overload calls
 * StartEditRow, then adds one item at a time, then calls EndEditRow. For each item, AddPrtItem
 * drops empty or suppressed values, and GetPrtItemValue formats the value into one or more
 * width-fitted lines. CreatePrintRowAndCell then places those lines as cells in the pending rows
 * held in _currentRows. An item with EnableLine set moves the pending rows into the grid, so items
 * without it sit side by side on one printed line. Because _currentRows is shared instance state,
 * one PGridUtil builds one grid at a time. PGrid also adds notice and image rows and round-trips
 * through JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.PrintModel.ROM;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Print.PrintEngine
{
    public class PGridUtil
    {
        /// <summary>
        /// Makes a continuation row with the same cells, fonts and widths as the given row, each
        /// cell blanked to spaces of its Bn width, so lines below keep the same column layout.
        /// </summary>
        protected PRow CopyPrintRowStyle(PRow prtRow)
        {
            PRow newPrtRow = BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit(prtRow);
            newPrtRow.Cl.ForEach(cell => { cell.Txt = "".PadBLeft(cell.Bn, ' '); cell.Img = string.Empty; cell.Barcode = string.Empty; cell.QRCode = string.Empty; cell.CellType = PCellType.Text; });
            return newPrtRow;
        }

        /// <summary>
        /// Prefix that marks a value as a raw escape-code command; PRow.AddCell checks for it to
        /// set the cell type to PrintEsc.
        /// </summary>
        public const string ESCCODEFLAG = "ESC_Code:";
        /// <summary>
        /// Marker inside a value: the text before it is joined with title, prefix and suffix, and
        /// the text after it becomes extra lines.
        /// </summary>
        public const string SPLITNEWLINE = ":LINE:";
        /// <summary>
        /// listValue is read by the same index as listPrintItem, so it needs at least as many
        /// entries. That lookup happens before AddPrtItem's try block, so a short list throws to
        /// the caller.
        /// </summary>
        public PGrid GetPrintGrid(List<PosPrintFormatDetailInfo> listPrintItem, List<object> listValue)
        {
            PGrid prtGrid = new PGrid();

            this.StartEditRow();
            for (int i = 0; i < listPrintItem.Count; i++)
            {
                PosPrintFormatDetailInfo item = listPrintItem[i];
                this.AddPrtItem(prtGrid, item, listValue[i]);
            }

            // Flushes any rows still pending because the last items had no EnableLine.
            this.EndEditRow(prtGrid);

            return prtGrid;
        }

        /// <summary>
        /// Same flow for PrintFormatDetailModel items, which AddPrtItem copies into
        /// PosPrintFormatDetailInfo.
        /// </summary>
        public PGrid GetPrintGrid(List<PrintFormatDetailModel> listPrintItem, List<object> listValue)
        {
          PGrid prtGrid = new PGrid();

          this.StartEditRow();
          for (int i = 0; i < listPrintItem.Count; i++)
          {
            PrintFormatDetailModel item = listPrintItem[i];
            this.AddPrtItem(prtGrid, item, listValue[i]);
          }

          this.EndEditRow(prtGrid);

          return prtGrid;
        }

        /// <summary>
        /// Barcode, QR and escape items return their raw text as a single entry, with no title,
        /// cutting or padding. Other types build lines with title and colon, prefix, value and
        /// suffix on the first line only. Each line is then cut to a width scaled by fontSize and
        /// padded by align.
        /// </summary>
        public List<string> GetPrtItemValue(DataFormatType dataType,
            string title,
            string dataFormat,
            string prefix,
            string suffix,
            int initByteLen,
            decimal fontSize,
            TextAlign align,
            OverCutType overCut,
            object value)
        {
            List<string> listResult = new List<string>();
            string titleFront = "";

            if (!string.IsNullOrWhiteSpace(title))
            {
                titleFront += title + ":";
            }

            string strValue = string.Empty;
            const string SPLIGN = SPLITNEWLINE;
            switch (dataType)
            {
                case DataFormatType.StringType:
                    strValue = value == null ? "" : value.ToString();
                    break;
                case DataFormatType.DecimalType:
                    if (value != null && value.ToString() == "--")
                    {
                        strValue = value.ToString();
                    }
                    else
                    {
                        if (value == null)
                        {
                            value = 0;
                        }
                        // The format string is built around dataFormat; for example "0.00" with
                        // 3.5 gives "3.50", and "#.00" with 0 gives ".00", which the next check
                        // turns into "0.00".
                        strValue = string.Format("{0:" + (dataFormat) + "}", value);
                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = "0";
                        }
                        if (strValue.Equals(".00"))
                        {
                            strValue = "0.00";
                        }
                        // A value that converts to decimal.MinValue prints as empty text.
                        if (TryConvertUtil.ToDecimal(value) == decimal.MinValue)
                        {
                            strValue = string.Empty;
                        }
                    }
                    break;
                case DataFormatType.DateType:
                    // Null dates, and dates that convert to a value no later than
                    // DateTime.MinValue, print as empty text.
                    if (value == null || DateTime.Compare(TryConvertUtil.ToDateTime(value, DateTime.MinValue), DateTime.MinValue) <= 0)
                    {
                        strValue = "";
                    }
                    else
                    {
                        strValue = string.Format("{0:" + (dataFormat) + "}", value);
                    }
                    break;
                case DataFormatType.SplitLineType:
                    strValue = value == null ? "" : value.ToString();
                    break;
                case DataFormatType.PicType:
                    strValue = string.Empty;
                    break;

                case DataFormatType.BarcodeType:
                    strValue = value == null ? "" : value.ToString();
                    listResult.Add(strValue);
                    return listResult;

                case DataFormatType.QRCode:
                    strValue = value == null ? "" : value.ToString();
                    listResult.Add(strValue);
                    return listResult;
                case DataFormatType.PrintEsc:
                    // Needs a non-null value; the flag placed in front is what later makes
                    // PRow.AddCell type the cell as PrintEsc.
                    strValue = ESCCODEFLAG + value.ToString();
                    listResult.Add(strValue);
                    return listResult;
            }


            // Collects the unfitted lines; width fitting and alignment happen in the loop below.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(strValue))
            {
                if (strValue.Contains(SPLIGN))
                {
                    // Only the first two pieces are used, so text after a second marker is
                    // dropped. For example "Total:LINE:a\r\nb" gives the title line for "Total",
                    // then "a" and "b".
                    string[] arraySplit = strValue.Split(SPLIGN);
                    if ((arraySplit.Length > 0) && (!string.IsNullOrWhiteSpace(arraySplit[0])))
                    {
                        titleFront += prefix + arraySplit[0] + suffix;
                        list.Add(titleFront);
                    }
                    if ((arraySplit.Length > 1) && (!string.IsNullOrWhiteSpace(arraySplit[1])))
                    {
                        list.AddRange(arraySplit[1].Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    // Whitespace-only lines are removed; if the part before the marker is blank,
                    // the title is not printed at all.
                    list.RemoveAll(t => string.IsNullOrWhiteSpace(t));
                }
                else if (strValue.Contains(Environment.NewLine) || strValue.Contains("\n"))
                {
                    // Turning "\r\n" into "\n" lets both line-break styles split the same way.
                    // Lines after the first are kept as they are, blank ones included, and get no
                    // prefix or title.
                    string[] arraySplit = strValue.Replace("\r\n", "\n").Split("\n");
                    if ((arraySplit.Length > 0) && (!string.IsNullOrWhiteSpace(arraySplit[0])))
                    {
                        titleFront += prefix + arraySplit[0] + suffix;
                        list.Add(titleFront);
                    }
                    if (arraySplit.Length > 1)
                    {
                        list.AddRange(arraySplit.Skip(1).ToList());
                    }
                }
                else
                {
                    titleFront += prefix + strValue + suffix;
                    list.Add(titleFront);
                }
            }
            else
            {
                // An empty value still yields one empty line, so the item keeps a padded cell, but
                // its title is not printed.
                list.Add("");
            }

            foreach (var strPrt in list)
            {
                // Each line gets its own width, starting from initByteLen and scaled by fontSize.
                int newInitByteLen = initByteLen;
                if (fontSize > 0)
                {
                    // A positive fontSize maps to a divisor and the width becomes width × 9 /
                    // divisor, truncated. For example, 32 at size 3 gives 32 × 9 / 18 = 16; size
                    // 12 falls to the default, giving 32 × 9 / 12 = 24; sizes 1, 2 and 5 leave 32
                    // as it is.
                    decimal tmpNum = 9;
                    switch (fontSize)
                    {
                        case 1:
                        case 5:
                        case 2:
                            tmpNum = 9;
                            break;
                        case 3:
                        case 4:
                            tmpNum = 18;
                            break;
                        case 6:
                        case 7:
                            tmpNum = 27;
                            break;
                        case 20:
                            tmpNum = 36;
                            break;
                        default:
                            tmpNum = fontSize;
                            break;
                    }
                    newInitByteLen = (int)(newInitByteLen * (9.0m / tmpNum));
                }
                else
                {
                    // A non-positive fontSize is read as a FontSizeType by its absolute value. The
                    // widened modes divide the width by 2, 3 or 4 with integer division, so 32 in
                    // a triple-width mode gives 10.
                    switch ((FontSizeType)(int)Math.Abs(fontSize))
                    {
                        case FontSizeType.Normal:
                        case FontSizeType.DoubleHeight:
                        case FontSizeType.ThreeHeight:
                            break;
                        case FontSizeType.DoubleWidth:
                        case FontSizeType.DoubleHeightWidth:
                            newInitByteLen = newInitByteLen / 2;
                            break;
                        case FontSizeType.ThreeWidth:
                        case FontSizeType.ThreeHeightWidth:
                            newInitByteLen = newInitByteLen / 3;
                            break;
                        case FontSizeType.FourHeightWidth:
                            newInitByteLen = newInitByteLen / 4;
                            break;
                        default:
                            break;
                    }
                }

                // Fits the line to the width by the overCut rule; the default behaves like
                // CutRight.
                switch (overCut)
                {
                    case OverCutType.CutLeft:
                        listResult.Add(strPrt.CutBLeftString(newInitByteLen));
                        break;
                    case OverCutType.CutRight:
                        listResult.Add(strPrt.CutBRightString(newInitByteLen));
                        break;
                    case OverCutType.ChangeLine:
                        // "\\r\\n" is the four literal characters backslash, r, backslash, n, not
                        // a real line break. Each piece is then wrapped into several width-sized
                        // lines.
                        foreach (string s in strPrt.Split("\\r\\n"))
                        {
                            listResult.AddRange(s.CutBRightStringArray(newInitByteLen));
                        }
                        break;
                    case OverCutType.ShowOmit:
                        listResult.Add(strPrt.FillRightOmit(newInitByteLen));
                        break;
                    default:
                        listResult.Add(strPrt.CutBRightString(newInitByteLen));
                        break;
                }

                // Alignment pads only the last entry in listResult. When ChangeLine wrapped a line
                // into several pieces, the earlier pieces are left unpadded.
                char temChar = ' ';
                temChar = ' ';
                var firstValue = listResult[listResult.Count - 1];
                switch (align)
                {
                    case TextAlign.Left:
                        firstValue = firstValue.PadBRight(newInitByteLen, temChar);
                        break;
                    case TextAlign.Center:
                        firstValue = firstValue.PadBSide(newInitByteLen, temChar);
                        break;
                    case TextAlign.Right:
                        firstValue = firstValue.PadBLeft(newInitByteLen, temChar);
                        break;
                    default:
                        firstValue = firstValue.PadBRight(newInitByteLen, temChar);
                        break;
                }

                listResult[listResult.Count - 1] = firstValue;
            }
            return listResult;
        }

        /// <summary>
        /// Converts the item's stored integer codes to enums and passes its width and font fields
        /// through.
        /// </summary>
        public List<string> GetPrtItemValue(PosPrintFormatDetailInfo item, object value)
        {
            return GetPrtItemValue((DataFormatType)item.DataType, item.Title, item.DataFormat, item.Prefix, item.Suffix, item.ByteWidth, item.FontSize,
                (TextAlign)item.ItemAlign, (OverCutType)item.OverCutType, value);
        }

        /// <summary>
        /// Rows of the printed line being built. Row 0 holds every item's first line; rows 1 and up
        /// hold continuation lines. It stays null until StartEditRow is called.
        /// </summary>
        private List<PRow> _currentRows { get; set; }

        /// <summary>
        /// Replaces the pending rows, so rows not yet moved into a grid are discarded.
        /// </summary>
        public void StartEditRow()
        {
            _currentRows = new List<PRow>();
        }

        /// <summary>
        /// Decides whether an item has nothing to print. A "Custom" item code, in any letter case,
        /// is never empty. For decimals, "--" counts as content and zero counts as empty, so 0
        /// amounts are left out when PrintEmpty is 0. Types with no case here, such as PrintEsc,
        /// count as empty.
        /// </summary>
        public bool IsEmpty(object itemValue, string itemCode, DataFormatType dataType, string picPath)
        {
            if (itemCode.Equals("Custom", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }
            bool isIgnore = true;
            switch (dataType)
            {
                case DataFormatType.StringType:
                    isIgnore = (itemValue == null || string.IsNullOrWhiteSpace(itemValue.ToString()));
                    break;
                case DataFormatType.DecimalType:
                    if (itemValue != null && itemValue.ToString() == "--")
                    {
                        isIgnore = false;
                    }
                    else
                    {
                        isIgnore = TryConvertUtil.ToDecimal(itemValue) == 0.00m;
                    }
                    break;
                case DataFormatType.DateType:
                    if (itemValue == null || DateTime.Compare(TryConvertUtil.ToDateTime(itemValue, DateTime.MinValue), DateTime.MinValue) <= 0)
                    {
                        isIgnore = true;
                    }
                    else
                    {
                        isIgnore = string.IsNullOrWhiteSpace(itemValue.ToString());
                    }
                    break;
                case DataFormatType.SplitLineType:
                    isIgnore = (itemValue == null || string.IsNullOrWhiteSpace(itemValue.ToString()));
                    break;
                case DataFormatType.PicType:
                    // Picture items are judged by their path, not by the value.
                    isIgnore = (string.IsNullOrWhiteSpace(picPath));
                    break;

                case DataFormatType.BarcodeType:
                    isIgnore = itemValue == null || string.IsNullOrWhiteSpace(itemValue.ToString());
                    break;

                case DataFormatType.QRCode:
                    isIgnore = itemValue == null || string.IsNullOrWhiteSpace(itemValue.ToString());
                    break;
            }
            return isIgnore;
        }

        public bool IsEmpty(object itemValue, PosPrintFormatDetailInfo detailInfo)
        {
            return IsEmpty(itemValue, detailInfo.ItemCode, (DataFormatType)detailInfo.DataType, detailInfo.PicPath);
        }

        /// <summary>
        /// Adds one item's cell or cells to the pending rows. Exceptions inside are logged and not
        /// rethrown, so one failing item does not stop the grid from being built.
        /// </summary>
        public void AddPrtItem(PGrid prtGrid, PosPrintFormatDetailInfo detailInfo, object itemValue)
        {
            try
            {
                // With PrintEmpty 0, empty values add no cell, so the item takes no column on its
                // line.
                if (detailInfo.PrintEmpty == 0 && IsEmpty(itemValue, detailInfo))
                {
                    return;
                }
                // This marker value is always skipped, whatever PrintEmpty says.
                if (TryConvertUtil.ToString(itemValue) == "$NotPrint$")
                {
                    return;
                }
                if (IsPrintEsc(detailInfo))
                {
                    // This changes the caller's detailInfo object, so a CutPaper item keeps the
                    // PrintEsc type from here on.
                    detailInfo.DataType = (int)DataFormatType.PrintEsc;
                }
                List<string> listPrtValue = GetPrtItemValue(detailInfo, itemValue);
                string strBarCode = string.Empty;
                string strQRCode = string.Empty;
                // The barcode text is the raw string from GetPrtItemValue; the QR text is read
                // straight from the value.
                if (detailInfo.DataType == (int)DataFormatType.BarcodeType)
                {
                    strBarCode = listPrtValue[0];
                }
                else if (detailInfo.DataType == (int)DataFormatType.QRCode)
                {
                    strQRCode = itemValue.ToString();
                }

                CreatePrintRowAndCell(detailInfo.FontSize, (PrtFontColor)detailInfo.FontColor, 
                    detailInfo.ByteWidth, detailInfo.ItemWidth, detailInfo.PicPath, (TextAlign)detailInfo.ItemAlign, listPrtValue, strBarCode, strQRCode);

                // EnableLine ends the printed line. It gives every pending row this item's
                // spacing, moves them into the grid in order and empties the pending list. Spacing
                // under 10 still reads back as 30 through PRow.Rs.
                if (detailInfo.EnableLine == 1)
                {
                    int rowSpacime = detailInfo.LineSpacing;
                    _currentRows.ForEach(row => row.Rs = rowSpacime);
                    prtGrid.Rl.AddRange(_currentRows);
                    _currentRows.Clear();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("添加打印格式：" ,ex);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the item code.
        /// </summary>
        private bool IsPrintEsc(PosPrintFormatDetailInfo detailInfo)
        {
            return detailInfo.ItemCode == "CutPaper";
        }

        public void AddPrtItem(PGrid prtGrid, PrintFormatDetailModel detailInfo, object itemValue)
        {
          // Fills a PosPrintFormatDetailInfo from the model so both item kinds take the same path.
          // Changes made during adding, such as the PrintEsc type switch, affect only this copy.
          PosPrintFormatDetailInfo temp = new PosPrintFormatDetailInfo();
          ReflectUtil.Assign(temp, detailInfo);
          this.AddPrtItem(prtGrid,temp,itemValue);
        }

        /// <summary>
        /// Puts the first line in a new cell on every pending row: row 0 gets the text and picture,
        /// and the other rows get an empty cell so columns stay aligned. The barcode and QR text go
        /// into every new cell. Each later line j goes into the last cell of row j; when row j is
        /// missing, it is cloned from row 0 with blanked cells. An empty list adds nothing.
        /// </summary>
        private void CreatePrintRowAndCell(decimal fontSize, PrtFontColor fontColor, int byteWidth, int itemWidth, string picPath, TextAlign itemAlign, 
            List<string> listValue,string barCode="",string qrCode="")
        {
            if (_currentRows.Count == 0)
            {
                _currentRows.Add(new PRow());
            }

            string strPrt = string.Empty;
            for (int j = 0; j < listValue.Count; j++)
            {
                strPrt = listValue[j];
                if (j == 0)
                {
                    // For example, after item A (one line), row 0 is [A]. Item B with lines B1, B2
                    // and B3 makes row 0 [A, B1] and clones rows 1 and 2 as [blank, B2] and
                    // [blank, B3]. A later one-line item C adds C to row 0 and blank cells to rows
                    // 1 and 2.
                    _currentRows.ForEach(r => { r.AddCell(strPrt, fontSize, fontColor, byteWidth, itemWidth, (int)itemAlign,picPath, barCode, qrCode); strPrt = string.Empty; picPath = string.Empty; });
                }
                else
                {
                    if (_currentRows.Count <= j)
                    {
                        _currentRows.Add(CopyPrintRowStyle(_currentRows[0]));
                    }
                    // The last cell is this item's cell, either just added by the first-line pass
                    // or blanked in the clone.
                    _currentRows[j].Cl[_currentRows[j].Cl.Count - 1].Txt = strPrt;
                }
            }
        }

        /// <summary>
        /// Unlike the EnableLine flush, this sets no spacing, so rows keep their own Rs value: 30
        /// by default, or row 0's value in cloned rows.
        /// </summary>
        public void EndEditRow(PGrid prtGrid)
        {
            if (_currentRows.Count > 0)
            {
                prtGrid.Rl.AddRange(_currentRows);
                _currentRows.Clear();
            }
        }

        /// <summary>
        /// MyPrintItem path: no empty check, no "$NotPrint$" check and no escape-item handling.
        /// </summary>
        public PGrid GetPrintGrid(List<MyPrintItem> listMyPrintItem)
        {
            PGrid prtGrid = new PGrid();
            this.StartEditRow();
            listMyPrintItem.ForEach(item => this.AddMyPrtItem(prtGrid, item));
            this.EndEditRow(prtGrid);
            return prtGrid;
        }

        /// <summary>
        /// QR items get an item width equal to ByteWidth and carry ItemValue as the QR text; other
        /// items get item width 0 and no barcode or QR text. Flushing on EnableLine sets no row
        /// spacing here.
        /// </summary>
        public void AddMyPrtItem(PGrid prtGrid, MyPrintItem myPrintItem)
        {
            List<string> listPrtValue = GetPrtItemValue(myPrintItem, myPrintItem.ItemValue);
            if (myPrintItem.DataType == DataFormatType.QRCode)
            {
                CreatePrintRowAndCell(myPrintItem.FontSize, myPrintItem.FontColor, myPrintItem.ByteWidth,myPrintItem.ByteWidth, "",myPrintItem.ItemAlign, listPrtValue, string.Empty, myPrintItem.ItemValue);
            }
            else
            {
                CreatePrintRowAndCell(myPrintItem.FontSize, myPrintItem.FontColor, myPrintItem.ByteWidth,0,"", myPrintItem.ItemAlign, listPrtValue,"","");
            }
            if (myPrintItem.EnableLine == 1)
            {
                prtGrid.Rl.AddRange(_currentRows);
                _currentRows.Clear();
            }
        }

        private List<string> GetPrtItemValue(MyPrintItem myPrintItem, object value)
        {
            return GetPrtItemValue(myPrintItem.DataType, myPrintItem.Title, myPrintItem.DataFormat, myPrintItem.Prefix, myPrintItem.Suffix, myPrintItem.ByteWidth, myPrintItem.FontSize,
                myPrintItem.ItemAlign, myPrintItem.OverCutType, value);
        }
    }

    /// <summary>
    /// Serializable printable grid: the order of rows in Rl is the print order from top to bottom.
    /// </summary>
    [Serializable]
    public class PGrid
    {
        public List<PRow> Rl
        {
            get { return rows; }
            set { rows = value; }
        }

        public bool Deepen
        {
            get { return deepen; }
            set { deepen = value; }
        }

        protected List<PRow> rows = new List<PRow>();
        private bool deepen = true;

        /// <summary>
        /// 增加打印文字抬头行
        /// </summary>
        /// <param name="text"></param>
        public void AddPrintTextRow(string text)
        {
            // Inserted at index 0, so it prints before all existing rows; later calls put their
            // row above earlier ones.
            var printRow = new PRow();
            printRow.AddCell(text, 9.0m, PrtFontColor.Red, 30, 0);
            rows.Insert(0, printRow);
        }

        /// <summary>
        /// 增加打印图片行
        /// </summary>
        /// <param name="imgPath"></param>
        public void AddImgRow(string imgPath)
        {
            // A blank path adds no row.
            if (string.IsNullOrWhiteSpace(imgPath))
            {
                return;
            }
            var printRow = new PRow();
            // Appended at the end as a single centered cell with the image path, so the cell type
            // becomes Image.
            printRow.AddCell(string.Empty, 12m, PrtFontColor.Black, 30, 20, (int)TextAlign.Center,imgPath, string.Empty, string.Empty);
            rows.Add(printRow);
        }

        /// <summary>
        /// 使grid变红
        /// </summary>
        public void MakeGridRed()
        {
            // Only rows already in the grid turn red; rows added later keep their own color.
            Rl.ForEach(row => row.Cl.ForEach(cell => cell.Fc = PrtFontColor.Red));
        }

        /// <summary>
        /// 增加补打文字抬头行
        /// </summary>
        /// <param name="rePrintType"></param>
        public void AddRePrintTextRow(RePrintType rePrintType)
        {
            // Each reprint kind inserts one red notice at the top with font 18 and width 32; None
            // adds nothing.
            switch (rePrintType)
            {
                case RePrintType.None:
                    break;
                case RePrintType.PrintAgain:
                    var printRow = new PRow();
                    printRow.AddCell("*注: 此单为补打！*", 18.0m, PrtFontColor.Red, 32, 0);
                    rows.Insert(0, printRow);
                    break;
                case RePrintType.AutoReprint:
                    var prtRow = new PRow();
                    prtRow.AddCell("*注: 此单为重打！*", 18.0m, PrtFontColor.Red, 32, 0);
                    rows.Insert(0, prtRow);
                    break;
                case RePrintType.Reprint:
                    var prtHandRow = new PRow();
                    prtHandRow.AddCell("*注: 此单为历史重打！*", 18.0m, PrtFontColor.Red, 32, 0);
                    rows.Insert(0, prtHandRow);
                    break;
                case RePrintType.BackPrint:
                    var bacUpRow = new PRow();
                    bacUpRow.AddCell("*注: 此单为备打！*", 18.0m, PrtFontColor.Red, 32, 0);
                    rows.Insert(0, bacUpRow);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 把grid转换成string形式
        /// </summary>
        /// <returns></returns>
        public string ConvertToStringFormat()
        {
            // JSON text that GetGridFromStringFormat turns back into a grid.
            return SerializerUtil.SerializeWithJSON(this);
        }

        /// <summary>
        /// 把序列化成string的Grid反序列化成Grid对象
        /// </summary>
        /// <param name="strContent"></param>
        /// <returns></returns>
        public static PGrid GetGridFromStringFormat(string strContent, bool isPrintAgain, bool isReprint, bool isAutoReprint, bool isBackPrint)
        {
            // Returns null when the text cannot be read, gives no grid or has no rows; exceptions
            // are logged. Several flags can be set at once and each inserts at index 0, so the
            // last one applied is on top. With isPrintAgain and isBackPrint both true, the backup
            // notice prints above the print-again notice.
            try
            {
                PGrid grid = SerializerUtil.DeserializeWithJSON<PGrid>(strContent);
                if (grid == null || grid.Rl == null || grid.Rl.Count <= 0)
                {
                    return null;
                }

                RePrintType rePrintType = RePrintType.None;

                if (isPrintAgain)
                {
                    rePrintType = RePrintType.PrintAgain;
                    grid.AddRePrintTextRow(rePrintType);
                }

                if (isReprint)
                {
                    rePrintType = RePrintType.Reprint;
                    grid.AddRePrintTextRow(rePrintType);
                }

                if (isAutoReprint)
                {
                    rePrintType = RePrintType.AutoReprint;
                    grid.AddRePrintTextRow(rePrintType);
                }

                if (isBackPrint)
                {
                    rePrintType = RePrintType.BackPrint;
                    grid.AddRePrintTextRow(RePrintType.BackPrint);
                }

                return grid;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.ToString());
                return null;
            }
        }
    }

    [Serializable]
    public class PRow
    {
        /// <summary>
        /// Reads as 30 whenever the stored value is under 10, zero and negatives included: set 5
        /// and it reads 30, set 40 and it reads 40. The stored value itself is not changed.
        /// </summary>
        public int Rs
        {
            get
            {
                if (rs < 10)
                {
                    return 30;
                }
                else
                {
                    return rs;
                }
            }
            set
            {
                rs = value;
            }
        }

        /// <summary>
        /// Cells of the row, printed left to right.
        /// </summary>
        public List<PCell> Cl
        {
            get { return cells; }
            set { cells = value; }
        }

        /// <summary>
        /// Always makes a Text cell with no image, whatever the text holds.
        /// </summary>
        public void AddCell(string text, decimal FontSize, PrtFontColor fontColor, int byteNum, int horizontalAlign)
        {
            Cl.Add(new PCell { Txt = text, Fs = FontSize, Fc = fontColor, Bn = byteNum, Img = string.Empty, Hl = (TextAlign)horizontalAlign, CellType = PCellType.Text });
        }

        /// <summary>
        /// The cell type is chosen in this order: image path first, then barcode, then QR, then the
        /// ESC flag at the start of the text, then plain Text. So a cell with both a picture and a
        /// barcode becomes Image.
        /// </summary>
        public void AddCell(string text, decimal FontSize, PrtFontColor fontColor, int byteNum, int itemWidth, int horizontalAlign, string imgPath, string barCode, string qrCode)
        {
            var cellType = PCellType.Text;
            if (!string.IsNullOrWhiteSpace(imgPath))
            {
                cellType = PCellType.Image;
            }
            else if (!string.IsNullOrWhiteSpace(barCode))
            {
                cellType = PCellType.BarCode;
            }
            else if (!string.IsNullOrWhiteSpace(qrCode))
            {
                cellType = PCellType.QRCode;
            }
            else if(!string.IsNullOrWhiteSpace(text)&& text.StartsWith(PGridUtil.ESCCODEFLAG))
            {
                cellType = PCellType.PrintEsc;
            }

            Cl.Add(new PCell { Txt = text, Fs = FontSize, Fc = fontColor, Bn = byteNum, Iw = itemWidth, Img = imgPath, Barcode = barCode, QRCode = qrCode, Hl = (TextAlign)horizontalAlign, CellType = cellType });
        }

        /// <summary>
        /// Removes the given cell from the row.
        /// </summary>
        public void ClearCell(PCell cell)
        {
            // Removes the first cell equal to the given one; if none is found, the row is
            // unchanged.
            Cl.Remove(cell);
        }

        /// <summary>
        /// Default spacing; any value set below 10 is read back as 30 through Rs.
        /// </summary>
        private int rs = 30;
        private List<PCell> cells = new List<PCell>();
    }
}
