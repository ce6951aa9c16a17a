/*
 * Holds the shared gateway client and credentials for barcode pay services; subclasses set AppId,
 * AppRsa and AppAes first, because BuildApi reads them once to create Api.
 */
using DALLALIN.RMS.Business.Infrastructure;
using JHFPay;
using System;

namespace DALLALIN.RMS.Business.Services.BarcodePay
{
    public abstract class AbstractBarCodePay
    {
        protected JHFPayApi Api { get; set; }
        protected string QueryAppId { get; set; }
        protected string AppId { get; set; }
        protected string AppAes { get; set; }
        protected string AppRsa { get; set; }

        protected string GetFormatShopName()
        {
            // Drops &, ', \, . and +, so "A&B.Co" becomes "ABCo".
            return ShopConfig.Instance.ShopName
                .Replace("&", "")
                .Replace("'", "")
                .Replace("\\", "")
                .Replace(".", "")
                .Replace("+", "");
        }

        protected void BuildApi()
        {
            Api = new JHFPayApi(AppId, AppRsa, AppAes, false);
        }
    }
}
