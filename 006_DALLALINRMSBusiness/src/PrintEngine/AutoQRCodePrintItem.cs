/*
 * Four print items for QR-code slots, each of which reports its own fixed key. Two of them also
 * turn the configured ItemValue into a URL in the constructor. Because Value is fixed once there,
 * later edits to the detail info's ItemValue are not picked up.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class AutoQRCodePrintItem : BasePrintItem
    {
        public AutoQRCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            if (!string.IsNullOrWhiteSpace(printFormatDetailInfo.ItemValue))
            {
                if (!printFormatDetailInfo.ItemValue.ToLower().StartsWith("http"))
                    Value = "http://" + printFormatDetailInfo.ItemValue;
                else
                    Value = printFormatDetailInfo.ItemValue;
            }
        }

        public override string ItemKey
        {
            get { return "AutoQRCode"; }
        }
    }

    /// <summary>
    /// This class has no value handling of its own, so Value stays whatever BasePrintItem sets.
    /// </summary>
    public class QRCodeBeMemberPrintItem : BasePrintItem
    {
        public QRCodeBeMemberPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }

        public override string ItemKey
        {
            get { return "QRCodeBeMember"; }
        }
    }

    public class FPQRCodePrintItem : BasePrintItem
    {
        public FPQRCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            if (!string.IsNullOrWhiteSpace(printFormatDetailInfo.ItemValue))
            {
                if (!printFormatDetailInfo.ItemValue.ToLower().StartsWith("http"))
                    Value = "http://" + printFormatDetailInfo.ItemValue;
                else
                    Value = printFormatDetailInfo.ItemValue;
            }
        }

        public override string ItemKey
        {
            get { return "FPQRCode"; }
        }
    }

    /// <summary>
    /// Like QRCodeBeMemberPrintItem, it only adds its key.
    /// </summary>
    public class SnackDepositQrCodePrintItem : BasePrintItem
    {
        public SnackDepositQrCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }

        public override string ItemKey
        {
            get { return "SnackDepositQrCode"; }
        }
    }
}
