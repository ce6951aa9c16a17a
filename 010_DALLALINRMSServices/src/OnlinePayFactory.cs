/*
 * Turns a barcode payment type into a new online-pay object for Ali, WeChat or UnionPay, and
 * records the requested type on it; UnionPay is only created when the table's Windows POS
 * restaurant barcode service uses a JHFWXBarcodePay channel.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Services.BarcodePay;
using Evt.Framework.Common;
using System;

namespace DALLALIN.RMS.Services
{
    public class OnlinePayFactory
    {
        public static AbstactOnLinePay  CreatOnlinePay(BarcodePayType barcodePayType, int tableId)
        {
            AbstactOnLinePay onlinePay;
           if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                onlinePay = new AliOnlinePay();

            }
           else if(barcodePayType == BarcodePayType.WxBarcodePay)
            {
                onlinePay = new WXSHOnlinePay();
            }
           else if(barcodePayType == BarcodePayType.UnionPayBarcodePay)
            {
                //云闪付扫码支付
                var service = WXBarcodePayService.Instance(DTO.PaymentAccountApplyScene.WindowsPOSRestaurant, tableId);
                // UnionPay needs the JHF channel, so any other pay channel configured for this
                // table stops here with a MessageException.
                if (!(service.Pay  is JHFWXBarcodePay))
                {
                    throw (new MessageException("当前通道不支持云闪付！"));
                }
                onlinePay = new UnionPayOnlinePay();
            }
            else
            {
                throw (new System.Exception("参数错误 BarcodePayType"));
            }
             // The type is set after the branch, so whichever object was chosen reports the type
             // it was created for.
             onlinePay.PayType = barcodePayType;
            return onlinePay;
        }
    }
}
