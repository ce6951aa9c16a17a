/*
 * Separator-line item whose Value is the format detail's DataFormat string, set at construction; a
 * null DataFormat leaves Value to the data-source lookup.
 */
namespace DALLALIN.ROM.PrintEngine
{
    using DALLALIN.RMS.PrintModel.ROM;

    public class SplitLinePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get
            {
                return "SplitLine";
            }
        }
        public SplitLinePrintItem(PrintFormatDetailModel PrintFormatDetailModel) : base(PrintFormatDetailModel)
        {
            this.Value = PrintFormatDetailModel.DataFormat;
        }
    }
}
