/*
 * Picks the send-card online payment object for a barcode pay type, sets that type on it and
 * returns it.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Services.BarcodePay;

namespace DALLALIN.RMS.Services
{
   public class SendCardOnlinePayFactory
    {
       public static SendCardAbstractOnlinePay CreatOnlinePay(BarcodePayType barcodePayType)
       {
            SendCardAbstractOnlinePay cAbstractOnlinePay = null;
            switch (barcodePayType)
            {
                case BarcodePayType.AliBarcodePay:
                    cAbstractOnlinePay = new AliSendCardOnlinePay();
                    break;
                case BarcodePayType.WxBarcodePay:
                    cAbstractOnlinePay = new WXSendCardOnlinePay();
                    break;
                case BarcodePayType.UnionPayBarcodePay:
                    // Union barcode pay is allowed only when the WeChat barcode service for the
                    // Windows POS recharge scene runs on JHFWXBarcodePay. Otherwise a
                    // MessageException stops creation.
                    if (!(WXBarcodePayService.Instance( PaymentAccountApplyScene.WindowsPOSRecharge, 0).Pay is JHFWXBarcodePay))
                    {
                        throw new MessageException("当前通道不支持云闪付！");
                    }
                    cAbstractOnlinePay = new UnionSendCardOnlinePay();
                    break;
                default:
                    // Any other value, including None, throws.
                    throw new System.Exception("参数错误 BarcodePayType");
            }
            cAbstractOnlinePay.PayType = barcodePayType;
            return cAbstractOnlinePay;
       }
    }
}
