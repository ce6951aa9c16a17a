/*
 * Text column with optional validation against a regular expression.
 */
namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridTextColumn:BMGridColumn
    {
        /// <summary>
        /// Reports Text, the same value a plain BMGridColumn returns.
        /// </summary>
        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.Text;
            }
        }

        /// <summary>
        /// 是否需要合法性检查
        /// </summary>
        public bool IsNeedCheck { get; set; }

        /// <summary>
        /// 对应正则表达式
        /// </summary>
        public string CheckRegularStr { get; set; }

        public BMGridTextColumn()
        {

            // Validation starts off, and CheckRegularStr stays null until the caller sets it.
            this.IsNeedCheck = false; 
        }
    }
}
