/*
 * Sends barcode pay, cancel, poll, refund and refund-query requests, plus lookups of the
 * GetAliPaySetting and GetWxPaySetting configurations, through the inherited RemoteCall. Every
 * request carries the shop's organization id and hashed shop key. Unlike the other proxies, the
 * remote method names are fixed string literals, so renaming a C# method here changes nothing in
 * the request. Non-blank replies are deserialized into OnlinePayResult or a settings type, and
 * blank replies give null. Only GetWxPaySetting catches exceptions; the others let failures from
 * RemoteCall or deserialization reach the caller.
 */
using System.Collections.Generic; 
using DALLALIN.RMS.DTO.DataModel;  
using DALLALIN.RMS.BusinessLogicCommon;
using System; 
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. Creation uses the same
    /// double-checked lock as the other proxies.
    /// </summary>
    public class ROMOnlineBarPayProxy : ROMBase
    {
        static object _instanceLock = new object();
        static ROMOnlineBarPayProxy _instance = null;

        ROMOnlineBarPayProxy()
        { }

        public static ROMOnlineBarPayProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMOnlineBarPayProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Passed as RemoteCall's second argument only by BarCodeLoopQuery. The other calls here
        /// pass 15 or 30 as literals, so changing this constant affects only the polling query.
        /// </summary>
        public const int PayTimeOut = 5;

        #region 统一线上支付

        public OnlinePayResult BarCodePay(BarCodePayModel barCodePayModel, BarcodePayType barCodePayType)
        {
            var request = new BusinessRequest();            
            // The literal "NewBarCodePay" differs from the C# method name and must match the name
            // the remote side expects.
            request.MethodName = "NewBarCodePay";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(barCodePayModel), barCodePayModel);
            // The key is spelled "barcodePayType" with a lowercase c, matching the key the other
            // methods produce with nameof(barcodePayType). Writing nameof(barCodePayType) here
            // would send a differently cased key.
            request.Parameters.Add("barcodePayType", barCodePayType);
            // ShopOrg and ShopKey are read from ShopConfig on every call, so a change there
            // applies to the next request.
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 15);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }


        public OnlinePayResult BarCodeCancel(string outTradeNo, BarcodePayType barcodePayType)
        {
            var request = new BusinessRequest();
            request.MethodName = "NewBarCodeCancel";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(outTradeNo), outTradeNo);
            request.Parameters.Add(nameof(barcodePayType), barcodePayType); 
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // Cancel and refund pass 30 as RemoteCall's second argument, twice the 15 used for
            // paying.
            var result = RemoteCall(request, 30);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }

        public OnlinePayResult BarCodeLoopQuery(string outTradeNo, BarcodePayType barcodePayType)
        {
            var request = new BusinessRequest();
            // Sends one query per call; any repetition of the poll is left to the caller.
            request.MethodName = "NewBarCodeLoopQuery";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(outTradeNo), outTradeNo);
            request.Parameters.Add(nameof(barcodePayType), barcodePayType);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, PayTimeOut);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }

        /// <summary>
        /// outRefundNo, refundAmount and totalAmount are sent as given. Nothing here checks that
        /// refundAmount is at most totalAmount or that either amount is positive.
        /// </summary>
        public OnlinePayResult BarCodePayRefund(string outTradeNo, BarcodePayType barcodePayType, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            var request = new BusinessRequest();
            request.MethodName = "BarCodePayRefund";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(outTradeNo), outTradeNo);
            request.Parameters.Add(nameof(outRefundNo), outRefundNo);
            request.Parameters.Add(nameof(barcodePayType), barcodePayType);
            request.Parameters.Add(nameof(refundAmount), refundAmount); 
            request.Parameters.Add(nameof(totalAmount), totalAmount);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 30);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }

        public OnlinePayResult RefundPayQuery(BarcodePayType barcodePayType, string tradeNo, string outTradeNo,
            string outRequestNo)
        {
            var request = new BusinessRequest();
            // Both tradeNo and outTradeNo are sent, and either may be null; the method name is
            // sent without the "New" prefix.
            request.MethodName = "RefundPayQuery";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(tradeNo), tradeNo);
            request.Parameters.Add(nameof(outTradeNo), outTradeNo);
            request.Parameters.Add(nameof(barcodePayType), barcodePayType);
            request.Parameters.Add(nameof(outRequestNo), outRequestNo); 
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 15);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }

        #endregion

        public OnlinePayResult QueryAuthCodeToOpenId(string barCode)
        {
            var request = new BusinessRequest();
            // The barCode value is forwarded unchanged under the key "barCode".
            request.MethodName = "QueryAuthCodeToOpenId";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(barCode), barCode);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 15);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OnlinePayResult>(result);
            }
            return null;
        }

        public AlipaySetting GetAliPaySetting(PaymentAccountApplyScene applyScene)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetAliPaySetting";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("useType", 2);  //支付宝正式配置
            // The enum is cast to int, so its underlying number is sent. For example, a member
            // whose value is 1 goes out as 1.
            request.Parameters.Add("applicableScene", (int)applyScene);
            // sn is read from SecurityUtil.ClientId on each call, alongside the organization id
            // and shop key.
            request.Parameters.Add("sn", SecurityUtil.ClientId);
            var result = RemoteCall(request, 15);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<AlipaySetting>(result);
            }
             
            return null;
        }
        public WxPaySetting GetWxPaySetting(PaymentAccountApplyScene applyScene)
        {
            // Any exception raised while building the request, calling RemoteCall or deserializing
            // the reply is logged and turned into null, so a caller cannot tell a failure from a
            // blank reply. GetAliPaySetting has no such guard.
            try
            {   var request = new BusinessRequest();
                request.MethodName = "GetWxPaySetting";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                request.Parameters.Add("useType", 2);  //微信正式配置
                request.Parameters.Add("applicableScene", (int)applyScene);
                request.Parameters.Add("sn", SecurityUtil.ClientId);
                var result = RemoteCall(request, 15);
                if (!string.IsNullOrWhiteSpace(result))
                { 
                    return DeserializeObject<WxPaySetting>(result);
                } 
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取微信支付配置失败", ex);
            }
            // Reached both after a blank reply and after a caught exception.
            return null;
        }

       
    }
}
