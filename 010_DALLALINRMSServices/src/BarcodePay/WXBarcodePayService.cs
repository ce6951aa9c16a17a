/*
 * Wraps a WeChat barcode-payment backend and picks the concrete AbstractWxBarcodePay
 * implementation from cached pay settings. Callers get objects only through Instance, which keeps
 * one object per restaurant table, one shared restaurant object and one recharge object. Each
 * object builds its backend lazily the first time Pay is read. Pay, query, cancel and open-id
 * calls pass straight through to that backend. Refunds add a retry loop that falls back to
 * refund-status queries.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.WxPayAPI;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DALLALIN.RMS.Services.BarcodePay
{
    /// <summary>
    /// 微信的支付
    /// </summary>
    public class WXBarcodePayService
    {
        /// <summary>
        /// Backend chosen by Init. It stays null when no channel matches, and Init runs again on
        /// each read of Pay until it is set.
        /// </summary>
        private AbstractWxBarcodePay _pay;
        /// <summary>
        /// Assigned only on the official channel (PayChannel 1); on other channels
        /// QueryAuthCodeToOpenId passes null.
        /// </summary>
        private WxPayAccount _payAccount;
        private static WXBarcodePayService _instance;//点餐宝
        private static readonly object _lockObject = new object();
        private static WXBarcodePayService _rechargeInstance;//线上充值
        /// <summary>
        /// Per-table instances for the restaurant scene, keyed by table id alone.
        /// </summary>
        private static Dictionary<int, WXBarcodePayService> _dic_instance_by_table = new Dictionary<int, WXBarcodePayService>();
        /// <summary>
        /// Pay settings are fetched once per scene and never refreshed here; a null result is
        /// cached too and not fetched again.
        /// </summary>
        private static Dictionary<PaymentAccountApplyScene, WxPaySetting> _dic_wx_paysetting = new Dictionary<PaymentAccountApplyScene, WxPaySetting>();

        /// <summary>
        /// Resolves the app id through the backend; any exception, including one from a null
        /// backend, is logged and becomes an empty string.
        /// </summary>
        public string GetAppId()
        {
            try
            {        
                return Pay.GetAppId(wxPaySetting.SUBAPPID, wxPaySetting.APPID);        
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取Appid错误", ex);
                return string.Empty;
            }
        }


        #region 创建/获取单例pay
        private readonly PaymentAccountApplyScene applyScene;
        private readonly int tableId;
        private WxPaySetting wxPaySetting;

        private WXBarcodePayService(PaymentAccountApplyScene applyScene, int tableId, WxPaySetting wxPaySetting)
        {
            this.applyScene = applyScene;
            this.tableId = tableId;
            this.wxPaySetting = wxPaySetting;
        }

        /// <summary>
        /// Returns the cached object for a scene and table, creating it on first request; only the
        /// restaurant and recharge scenes are accepted.
        /// </summary>
        public static WXBarcodePayService Instance(PaymentAccountApplyScene applyScene, int tableId)
        {
            // The setting lookup runs under the shared lock, so concurrent first calls for one
            // scene fetch it only once.
            lock (_lockObject)
            {
                if (!_dic_wx_paysetting.ContainsKey(applyScene))
                {
                    _dic_wx_paysetting[applyScene] = Business.ROMOnlineBarPayProxy.Instance.GetWxPaySetting(applyScene);
                }
            }
            // Example: (restaurant, 12) always yields the object stored under key 12, while
            // (restaurant, 0) and (restaurant, -1) both get _instance.
            if (applyScene == PaymentAccountApplyScene.WindowsPOSRestaurant)
            {
                if (tableId > 0)
                {
                    lock (_lockObject)
                    {
                        if (!_dic_instance_by_table.ContainsKey(tableId))
                        {
                            _dic_instance_by_table[tableId] = new WXBarcodePayService(applyScene, tableId, _dic_wx_paysetting[applyScene]);
                        }
                        return _dic_instance_by_table[tableId];
                    }
                }
                else
                {
                    // Double-checked creation: once the singleton exists, the unlocked null test
                    // skips the lock.
                    if (_instance == null)
                    {
                        lock (_lockObject)
                        {
                            if (_instance == null)
                            {
                                _instance = new WXBarcodePayService(applyScene, tableId, _dic_wx_paysetting[applyScene]);
                            }
                        }
                    }
                    return _instance;
                }                
            }
            else if (applyScene == PaymentAccountApplyScene.WindowsPOSRecharge)
            {
                // The recharge object keeps the tableId of whichever call created it; later table
                // ids are ignored.
                if (_rechargeInstance == null)
                {
                    lock (_lockObject)
                    {
                        if (_rechargeInstance == null)
                        {
                            _rechargeInstance = new WXBarcodePayService(applyScene, tableId, _dic_wx_paysetting[applyScene]);
                        }
                    }
                }
                return _rechargeInstance;
            }
            else
            {
                throw new Exception("微信支付场景值错误");
            }
        }

        /// <summary>
        /// Builds the backend on first read; it can still return null if Init found no usable
        /// channel.
        /// </summary>
        public AbstractWxBarcodePay Pay
        {
            get
            {
                if (_pay == null)
                {                    
                    Init();
                }
                return _pay;
            }
        }

        /// <summary>
        /// Chooses the backend in priority order: first a per-table mapping for the WeChat payment
        /// type, then the scene's PayChannel setting.
        /// </summary>
        private void Init()
        {
            if (_pay == null)
            {
                if (wxPaySetting == null)
                {
                    // Replaces a missing setting with an empty one, so the PayChannel checks below
                    // and in the properties never dereference null.
                    wxPaySetting = new WxPaySetting();
                }

                //旺铺模式的金火凤
                if (tableId > 0)
                {
                    // A table mapping found here wins over the scene setting, using its own
                    // merchant code and keys with the scene's APPID.
                    var jhfMap = PaymentAccountTableMapBiz.Instance.FindAccountTableMapByTable(ThirdPaymentType.WXPay, tableId);
                    if (jhfMap != null)
                    {
                        _pay = new JHFWXBarcodePay(jhfMap.JhfMerchantCode, jhfMap.JhfAesKey, jhfMap.JhfPrivateKey, wxPaySetting.APPID);
                    }
                }

                //餐厅级别的
                if (_pay == null)
                {
                    if (wxPaySetting.PayChannel == 1)
                    {
                        // On the official channel the certificate fields are left empty.
                        _payAccount = new WxPayAccount
                        {
                            APPID = wxPaySetting.APPID,
                            KEY = wxPaySetting.KEY,
                            MCHID = wxPaySetting.MCHID,
                            SSLCERT_PASSWORD = string.Empty,
                            SSLCERT_PATH = string.Empty,
                            SUBAPPID = wxPaySetting.SUBAPPID,
                            SUBMCHID = wxPaySetting.SUBMCHID
                        };
                        _pay = new WXBarcodePay(_payAccount);
                    }
                    else if (wxPaySetting.PayChannel == 4)//金火凤支付链接旧版 后台 不可能存在  微信使用的平安渠道
                    {
                        if (wxPaySetting.PingAnPayConfig != null)
                        {
                            string openId = wxPaySetting.PingAnPayConfig.OpenId;
                            string openKey = wxPaySetting.PingAnPayConfig.OpenKey;
                            string secret = wxPaySetting.PingAnPayConfig.Secret;

                            // The secret is decrypted with the salt followed by the raw openId as
                            // key, so this must run before the openId prefix is stripped.
                            secret = SecurityUtil.SqlDesDecrypt(wxPaySetting.Salt + openId, secret);
                            //兼容新渠道
                            if (openId.StartsWith("u:") && openKey.StartsWith("u:") && secret.StartsWith("u:"))
                            {
                                openId = openId.Trim().Replace("u:", "");
                                openKey = openKey.Trim().Replace("u:", "");
                                // The secret keeps its prefix, so a decrypted value shaped "u:A:B"
                                // splits into ["u","A","B"], and sec[1]=A and sec[2]=B are passed
                                // on.
                                var sec = secret.Trim().Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                _pay = new WXUnionpay(sec[1], sec[2], openKey, openId);
                            }
                            else
                            {                         
                                // Without the prefix, the decrypted secret serves as the key for
                                // the JHF implementation.
                                string jwd_key = secret;                     
                                _pay = new JHFWXBarcodePay(openId, openKey, jwd_key, wxPaySetting.APPID);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        public OnlinePayResult BarCodePay(BarCodePayModel model)//支付
        {

            return Pay.BarCodePay(model);
        }

        public OnlinePayResult LoopQuery(string outTradeNo) //查询
        {
            return Pay.LoopQuery(outTradeNo);
        }
        /// <summary>
        /// 发起退款
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outRefundNo"></param>
        /// <param name="refundAmount"></param>
        /// <param name="totalAmount"></param>
        /// <returns></returns>
        public OnlinePayResult BarCodePayRefund(string outTradeNo,string outRefundNo,decimal refundAmount,decimal totalAmount)
        {
            // Fallback result if no attempt ever assigns one.
            var result = OnlinePayResult.Get(default(OnlinePayResultStatus), string.Empty, string.Empty, "", 0);
            // Once any attempt fails, the refund is never sent again; later rounds only query its
            // status, so a refund that already went through is not repeated.
            var hasRequest = false;
            int retry = 0;
            do
            {
                try
                {
                    if (!hasRequest)
                    {
                        result = Pay.BarCodePayRefund(outTradeNo, outRefundNo, refundAmount, totalAmount);
                        // An unknown answer may hide a refund that went through, so its status is
                        // queried like after a network error.
                        if (result.Status == OnlinePayResultStatus.Unknown)
                        {
                            throw new Exception("可能网络错误，尝试重试");
                        }
                    }
                    else
                    {
                        result = Pay.RefundPayQuery(outTradeNo, outRefundNo);
                        // A failed or still-processing query is treated like a network error and
                        // retried.
                        if (result.Status == OnlinePayResultStatus.Failed || result.Status == OnlinePayResultStatus.Paying)
                        {
                            throw new Exception("可能网络错误，尝试重试");
                        }
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("退款错误", ex);
                    hasRequest = true;
                    // Timing: 3 s after the first failure and 1 s after each later one. The loop
                    // stops when retry reaches 31, which means one refund call plus up to 30
                    // queries and about 33 s of sleeping.
                    retry++;
                    if (retry == 1)
                    {
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                    if (retry > 30)
                    {
                        break;
                    }                   
                }
            } while (true);
            // Reached only after the retries run out; it returns the last result seen, which may
            // be a failed or pending query.
            return result;
        }

        public OnlinePayResult Cancel(string outTradeNo)//撤销
        {
            return Pay.Cancel(outTradeNo);
        }

        public OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo)
        {
            return Pay.RefundPayQuery(outTradeNo, outRefundNo);
        }

        public OnlinePayResult QueryAuthCodeToOpenId(string barCode)
        {

            return Pay.QueryAuthCodeToOpenId(barCode, _payAccount);
        }

        /// <summary>
        /// 是否使用官方的支付
        /// </summary>
        /// <returns></returns>
        public bool IsUseOfficial
        {
            // Calls Init first so the setting is non-null. The answer reflects PayChannel, not
            // which backend was built, so a table mapping can still give true here.
            get
            {
                Init();
                return wxPaySetting != null && wxPaySetting.PayChannel == 1;
            }
        }

        /// <summary>
        /// 是否使用金火凤渠道
        /// </summary>
        /// <returns></returns>
        public bool IsUseJHFChannel
        {
            get
            {
                Init();
                return wxPaySetting != null && wxPaySetting.PayChannel == 4;
            }
        }

        /// <summary>
        /// 当前是否可以使用授权码查询微信用户openid
        /// </summary>
        /// <returns>true:可以使用。false:不可以使用</returns>
        public bool CanUseQueryOpenIdByAuthCode
        {
            get
            {
                // Open-id lookup by auth code is offered only on channels 1 and 4.
                return IsUseOfficial || IsUseJHFChannel;
            }
        }
    }
}
