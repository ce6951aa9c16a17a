/*
 * Only supplies the key "BrandNo"; its value is looked up under that name in the page's data
 * source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 卡号
    /// </summary>
    public class BrandNoPrintItem : BasePrintItem
    {
        public override string ItemKey => "BrandNo";

        public BrandNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
