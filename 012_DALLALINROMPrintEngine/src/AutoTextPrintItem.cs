/*
 * Fixed-text print item: the constructor copies the format detail's ItemValue into Value, so the
 * data source is consulted only when that value is null.
 */
namespace DALLALIN.ROM.PrintEngine
{
    using DALLALIN.RMS.PrintModel.ROM;

    public class AutoTextPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get
            {
                return "AutoText";
            }
        }
        public AutoTextPrintItem(PrintFormatDetailModel PrintFormatDetailModel) : base(PrintFormatDetailModel)
        {
            this.Value = PrintFormatDetailModel.ItemValue;
        }
    }
}
