/*
 * A print item whose value is the detail info's picture path, assigned once in the constructor.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PicturePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "Picture"; }
        }
        public PicturePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            Value = printFormatDetailInfo.PicPath;
        }
    }
}
