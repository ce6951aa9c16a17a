/*
 * Supplies only the key "TakeoutDeliveryType"; its value is looked up under that name in the
 * page's data source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 外卖方式
    /// </summary>
    public class TakeoutDeliveryTypePrintItem : BasePrintItem
    {

        public override string ItemKey => "TakeoutDeliveryType";

        public TakeoutDeliveryTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
