/*
 * Holds the ordered list of PrintCell objects that make up one printed line. The AddCell overloads
 * create cells with left alignment, Normal size type and PrinterGlobal.PrintFontSize unless told
 * otherwise. The overloads that return the new cell let callers such as CashPrintStyle chain calls
 * like SetFontSize or change the colour after adding it.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 打印行
    /// </summary>
    public class PrintRow
    {
        /// <summary>
        /// Starts as an empty list, so Cells can be read and appended to before anything is
        /// assigned.
        /// </summary>
        private List<PrintCell> cells = new List<PrintCell>();

        /// <summary>
        /// 单元格
        /// </summary>
        public List<PrintCell> Cells
        {
            get { return cells; }
            set { cells = value; }
        }

        /// <summary>
        /// 新增打印Cell
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public PrintCell AddCell(string text)
        {
            // The cell is added and also returned, so the caller can adjust its font size or
            // colour afterwards.
            var model = new PrintCell
            {
                Text = text,
                Align = TextAlign.Left,
                FontSizeType = DTO.FontSizeType.Normal,
                FontSize = PrinterGlobal.PrintFontSize
            };
            Cells.Add(model);
            return model;
        }

        /// <summary>
        /// 新增打印Cell
        /// </summary>
        /// <param name="text"></param>
        /// <param name="align">对齐方式</param>
        public void AddCell(string text, TextAlign align)
        {
            // This overload returns nothing, so the alignment has to be chosen here because the
            // cell cannot be reached through the return value.
            Cells.Add(new PrintCell
            {
                Text = text,
                Align = align,
                FontSizeType = FontSizeType.Normal,
                FontSize = PrinterGlobal.PrintFontSize
            });
        }

        /// <summary>
        /// 新增打印Cell
        /// </summary>
        /// <param name="text"></param>
        /// <param name="align">对齐方式</param>
        /// <param name="fontSizeType">字体类型</param>
        /// <param name="fontSize">字体大小</param>
        public PrintCell AddCell(string text, TextAlign align, FontSizeType fontSizeType, float fontSize)
        {
            var model = new PrintCell
            {
                Text = text,
                Align = align,
                FontSizeType = fontSizeType,
                FontSize = fontSize
            };
            Cells.Add(model);
            return model;
        }

        /// <summary>
        /// 新增打印Cell
        /// </summary>
        /// <param name="text"></param>
        /// <param name="align">对齐方式</param>
        /// <param name="fontSizeType">字体类型</param>
        /// <param name="fontSize">字体大小</param>
        public void AddCell(string text, TextAlign align, FontSizeType fontSizeType, float fontSize
            , PrtColor fontColor)
        {
            // This is the only overload that sets FontColor when the cell is created.
            Cells.Add(new PrintCell
            {
                Text = text,
                Align = align,
                FontSizeType = fontSizeType,
                FontSize = fontSize,
                FontColor = fontColor
            });
        }

        
        /// <summary>
        /// 清除单元格
        /// </summary>
        public void ClearCell(PrintCell cell)
        {
            // Removes the given cell from the Cells list.
            Cells.Remove(cell);
        }
    }
}
