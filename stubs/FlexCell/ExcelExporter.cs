// Replacement for the FlexCell grid control: export of the visible columns to an Excel (.xls) workbook through
// NPOI, with merges, fonts, alignment, borders, column widths and row heights.
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace FlexCell
{
    internal sealed class ExcelExporter
    {
        private readonly Grid _grid;
        private readonly Dictionary<string, ICellStyle> _styles = new Dictionary<string, ICellStyle>();
        private HSSFWorkbook _workbook;

        public ExcelExporter(Grid grid)
        {
            _grid = grid;
        }

        public void Export(string fileName, string sheetName, bool exportFixedRow, bool exportFixedCol)
        {
            int firstRow = exportFixedRow ? 0 : Math.Min(_grid.FixedRows, _grid.Rows);
            int firstCol = exportFixedCol ? 0 : Math.Min(_grid.FixedCols, _grid.Cols);
            var rows = Enumerable.Range(firstRow, _grid.Rows - firstRow).ToList();
            var cols = Enumerable.Range(firstCol, _grid.Cols - firstCol)
                .Where(c => _grid.ColumnList[c].Visible && _grid.ColumnList[c].Width > 0).ToList();

            _workbook = new HSSFWorkbook();
            var sheet = _workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(string.IsNullOrWhiteSpace(sheetName) ? "Sheet1" : sheetName));
            for (int j = 0; j < cols.Count; j++)
            {
                // Excel widths count 1/256 of a character of about 7 pixels.
                sheet.SetColumnWidth(j, Math.Min(255 * 256, _grid.ColumnList[cols[j]].Width * 256 / 7 + 256));
            }

            int lastPercent = -1;
            for (int i = 0; i < rows.Count; i++)
            {
                int r = rows[i];
                var row = sheet.CreateRow(i);
                row.HeightInPoints = _grid.RowList[r].Height * 0.75f;
                for (int j = 0; j < cols.Count; j++)
                {
                    int c = cols[j];
                    var merge = _grid.MergeAt(r, c);
                    var cell = row.CreateCell(j);
                    cell.CellStyle = Style(r, c);
                    if (merge != null && (merge.FirstRow != r || merge.FirstCol != c)) continue;
                    var text = _grid.CellTypeOf(r, c) == CellTypeEnum.CheckBox ? (_grid.RowList[r].Cells[c].Text == "1" ? "√" : string.Empty) : _grid.RowList[r].Cells[c].Text;
                    if (IsExportNumber(text))
                    {
                        cell.SetCellValue(Grid.ToDouble(text));
                    }
                    else
                    {
                        cell.SetCellValue(text);
                    }
                }
                int percent = (i + 1) * 99 / rows.Count;
                if (percent != lastPercent)
                {
                    lastPercent = percent;
                    _grid.OnPercentComplete(percent);
                }
            }

            foreach (var merge in _grid.Merges)
            {
                int r1 = rows.IndexOf(Math.Max(merge.FirstRow, firstRow)), r2 = rows.IndexOf(merge.LastRow);
                var inCols = cols.Where(c => c >= merge.FirstCol && c <= merge.LastCol).ToList();
                if (r1 < 0 || r2 < 0 || inCols.Count == 0) continue;
                int c1 = cols.IndexOf(inCols.First()), c2 = cols.IndexOf(inCols.Last());
                if (r2 > r1 || c2 > c1)
                {
                    sheet.AddMergedRegion(new CellRangeAddress(r1, r2, c1, c2));
                }
            }

            using (var file = File.Create(fileName))
            {
                _workbook.Write(file);
            }
            _grid.OnPercentComplete(100);
        }

        /// <summary>
        /// Plain numbers go out as numbers; codes with leading zeros and long digit strings stay text.
        /// </summary>
        private static bool IsExportNumber(string text)
        {
            if (text.Length == 0 || text.Length > 15 || !Grid.IsNumber(text) || text.Contains("e") || text.Contains("E")) return false;
            var digits = text.TrimStart('-');
            return !(digits.Length > 1 && digits[0] == '0' && digits[1] != '.') && char.IsDigit(digits[0]) && char.IsDigit(text[text.Length - 1]);
        }

        private ICellStyle Style(int row, int col)
        {
            var data = _grid.RowList[row].Cells[col];
            var font = _grid.FontOf(row, col);
            var alignment = _grid.CellTypeOf(row, col) == CellTypeEnum.CheckBox ? AlignmentEnum.CenterCenter : _grid.AlignmentOf(row, col);
            bool border = data.Border || _grid.PageSetup.PrintGridLines && !_grid.HideGridLines;
            var key = string.Join("|", font.Name, font.SizeInPoints, font.Bold, alignment, border, data.WrapText);
            ICellStyle style;
            if (_styles.TryGetValue(key, out style)) return style;

            var excelFont = _workbook.CreateFont();
            excelFont.FontName = font.Name;
            excelFont.FontHeightInPoints = font.SizeInPoints;
            excelFont.IsBold = font.Bold;
            style = _workbook.CreateCellStyle();
            style.SetFont(excelFont);
            style.VerticalAlignment = VerticalAlignment.Center;
            style.Alignment = alignment == AlignmentEnum.CenterCenter ? HorizontalAlignment.Center
                : alignment == AlignmentEnum.RightCenter ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            style.WrapText = data.WrapText;
            if (border)
            {
                style.BorderTop = style.BorderBottom = style.BorderLeft = style.BorderRight = BorderStyle.Thin;
            }
            _styles[key] = style;
            return style;
        }
    }
}
