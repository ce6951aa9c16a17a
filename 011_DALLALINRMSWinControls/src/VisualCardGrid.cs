using System.Collections.Generic;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 可视卡打印模板：按行排列的单元格
    /// </summary>
    public class VisualCardGrid
    {
        /// <summary>
        /// 可视卡格式类型（MemberFormatType）
        /// </summary>
        public int MemberFormatType { get; set; }

        /// <summary>
        /// 打印行
        /// </summary>
        public List<VisualCardRow> Rows { get; private set; }

        public VisualCardGrid()
        {
            Rows = new List<VisualCardRow>();
        }
    }

    /// <summary>
    /// 可视卡打印行
    /// </summary>
    public class VisualCardRow
    {
        /// <summary>
        /// 行内单元格
        /// </summary>
        public List<VisualCardCell> Cells { get; private set; }

        public VisualCardRow(IEnumerable<VisualCardCell> cells)
        {
            // The caller reuses and clears its list after each row, so the cells are copied.
            Cells = new List<VisualCardCell>(cells);
        }
    }

    /// <summary>
    /// 可视卡打印单元格
    /// </summary>
    public class VisualCardCell
    {
        /// <summary>
        /// 打印内容
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 字号
        /// </summary>
        public decimal FontSize { get; set; }

        public static VisualCardCell NewCell(string text, decimal fontSize)
        {
            return new VisualCardCell { Text = text, FontSize = fontSize };
        }
    }
}
