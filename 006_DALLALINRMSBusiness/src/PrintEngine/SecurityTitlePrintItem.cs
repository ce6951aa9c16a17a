/*
 * Value is fixed to the configured shop name at construction, so the data source is consulted only
 * when that name is null.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SecurityTitlePrintItem : BasePrintItem
    {

        public override string ItemKey => "SecurityTitle";

        public SecurityTitlePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
            Value = ShopConfig.Instance.ShopName;
        }
    }
}
