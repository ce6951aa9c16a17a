/*
 * Check-box column. It keeps every BMGridColumn default and only reports CheckBox as its column
 * type.
 */
namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridCheckBoxColumn:BMGridColumn
    {
        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.CheckBox;
            }
        }
        public BMGridCheckBoxColumn()
        {
            
        
        }
    }
}
