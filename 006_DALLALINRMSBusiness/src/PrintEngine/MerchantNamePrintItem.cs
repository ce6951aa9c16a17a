/*
 * A print item that falls back to the current shop's name whenever no non-blank value has been
 * set.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class MerchantNamePrintItem : BasePrintItem
    {
        public MerchantNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }

        public override string ItemKey
        {
            get { return "MerchantName"; }
        }

        public override object Value
        {
            get
            {
                // The fetched name is stored back into base.Value, so the lookup runs again only
                // while the value is still blank.
                if (base.Value != null && !string.IsNullOrWhiteSpace(base.Value.ToString()))
                    return base.Value;
                return base.Value = ServiceContext.Current.Shop.ShopName;
            }
            set { base.Value = value; }
        }
    }
}
