/*
 * Title item whose Value joins the format detail's ItemValue with the base Value, which is
 * assigned or read lazily from the data source's ExtendTitle property; a null base Value adds
 * nothing.
 */
namespace DALLALIN.ROM.PrintEngine
{
    using DALLALIN.RMS.PrintModel.ROM;

    public class TitlePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get
            {
                return "ExtendTitle";
            }
        }
        public TitlePrintItem(PrintFormatDetailModel PrintFormatDetailModel) : base(PrintFormatDetailModel)
        {
        }
        public override object Value
        {
            get
            {
                return this.PrintFormatDetailModel.ItemValue + (base.Value == null ? string.Empty : base.Value);
            }
            set
            {
                base.Value = value;
            }
        }
    }
}
