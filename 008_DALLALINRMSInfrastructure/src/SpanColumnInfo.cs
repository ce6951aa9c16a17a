using System.Windows.Forms;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// DataGridView列表合并列表头对应的列的索引值等信息
    /// </summary>
    public class SpanColumnInfo
    {
        /// <summary>
        /// 合并的起始列
        /// </summary>
        public int StartColumnIndex { get; set; }
        /// <summary>
        /// 合并的结束列
        /// </summary>
        public int EndColumnIndex { get; set; }
        /// <summary>
        /// 列头显示的文本信息
        /// </summary>
        public string HeaderText { get; set; }
        /// <summary>
        /// 是否拼接列头,如果是true将不再根据StartColumnIndex和EndColumnIndex来拼接列头,直接用当前列头
        /// </summary>
        public bool Dock { get; set; }
    }
}
