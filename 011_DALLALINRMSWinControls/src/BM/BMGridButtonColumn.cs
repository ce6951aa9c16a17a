/*
 * Button column. It keeps all BMGridColumn defaults and only reports Button as its type.
 * CreateColumn can build it through the public parameterless constructor.
 */
namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 表格按钮类型列
    /// </summary>
    public class BMGridButtonColumn:BMGridColumn
    {
        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.Button;
            }
        }

        public BMGridButtonColumn()
        {
            
        
        }
    }
}
