/*
 * Hyperlink column. It keeps every BMGridColumn default and only reports HyperLink as its column
 * type.
 */
namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridHyperLinkColumn:BMGridColumn
    {
        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.HyperLink;
            }
        }

        public BMGridHyperLinkColumn()
        {
            
        
        }
    }
}
