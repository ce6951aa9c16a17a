using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 保存扫码支付结果中返回的聚禾付商户信息
    /// </summary>
    internal static class JhfPayInfoSaver
    {
        /// <summary>
        /// Runs save when any one of the merchant code, AES key and private key is present, and
        /// skips it when all three are empty. The private key is tested with IsNullEmpty, so a
        /// whitespace-only value still counts as present. A failing save is logged with the text
        /// from failText and not rethrown.
        /// </summary>
        internal static void TrySave(OnlinePayResult result, Action save, Func<string> failText)
        {
            if (result.JHFMerchantCode.IsNullEmptyWhiteSpace() && result.JHFAesKey.IsNullEmptyWhiteSpace() && result.JHFPrivateKey.IsNullEmpty())
            {
                return;
            }
            try
            {
                save();
            }
            catch (Exception saveEx)
            {
                LogUtil.Error(failText(), saveEx);
            }
        }
    }
}
