/*
 * Hands out shared Alipay barcode payment services per payment scene and table, and forwards each
 * pay, cancel, query and refund call to a gateway chosen on first use. Instance first fetches the
 * scene's AlipaySetting through ROMOnlineBarPayProxy and caches it in a static dictionary. It then
 * returns one service per positive table id for the restaurant scene, one shared restaurant
 * service for table ids of zero or less, and one recharge service; any other scene throws. The Pay
 * property builds the gateway lazily: a table's registered UnionAliPay account wins, otherwise the
 * cached setting's PayChannel decides. RefundPay wraps the gateway refund in a loop that switches
 * to refund-status queries after the first failure.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Business;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class AliBarcodePayService
    {
        /// <summary>
        /// Guards the setting cache, the per-table dictionary and the two static singletons; the
        /// setting fetch and the per-table lookup take it in separate, successive blocks.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Keyed by table id. Nothing here removes entries, so a table keeps the same service, and
        /// with it the same cached gateway, for as long as the process runs.
        /// </summary>
        private static Dictionary<int, AliBarcodePayService> _dic_instance_by_table = new Dictionary<int, AliBarcodePayService>();
        private readonly PaymentAccountApplyScene applyScene;
        private readonly int tableId;

        /// <summary>
        /// 缓存系统支付宝收款帐号，提高读取效率
        /// </summary>
        private static Dictionary<PaymentAccountApplyScene, AlipaySetting> _dic_ali_paysetting = new Dictionary<PaymentAccountApplyScene, AlipaySetting>();
        /// <summary>
        /// Gateway cached by Pay on its first successful build; null until then.
        /// </summary>
        private IAliBarcodePay _pay;

        /// <summary>
        /// 普通条码支付
        /// </summary>
        private static AliBarcodePayService _instance;

        /// <summary>
        /// 会员储值条码支付
        /// </summary>
        private static AliBarcodePayService _rechargeInstance;

        /// <summary>
        /// 创建一个 AliBarcodePayService 类的新实例
        /// </summary>
        /// <param name="applyScene"></param>
        /// <param name="tableId"></param>
        /// <param name="alipaySetting"></param>
        private AliBarcodePayService(PaymentAccountApplyScene applyScene, int tableId, AlipaySetting alipaySetting)
        {
            this.applyScene = applyScene;
            this.tableId = tableId;
            // The setting is the one cached for the scene and may be null; Pay substitutes an
            // empty AlipaySetting in that case.
            this.aliPaySetting = alipaySetting;
        }

        /// <summary>
        /// 获取特定场景的单例
        /// </summary>
        /// <param name="applyScene"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public static AliBarcodePayService Instance(PaymentAccountApplyScene applyScene, int tableId)
        {
            lock (_lockObject)
            {
                // The setting is fetched only once per scene and then shared by every instance of
                // that scene. A null result is stored too, and counts as cached because the key
                // exists.
                if (!_dic_ali_paysetting.ContainsKey(applyScene))
                {
                    _dic_ali_paysetting[applyScene] = ROMOnlineBarPayProxy.Instance.GetAliPaySetting(applyScene);
                }
            }

            if (applyScene == PaymentAccountApplyScene.WindowsPOSRestaurant)
            {
                // For example, table 12 gets its own service, while a tableId of 0 falls through
                // to the shared restaurant instance.
                if (tableId > 0)
                {
                    // The check, the write and the read all happen inside the lock, so callers
                    // racing on a new table share one instance.
                    lock (_lockObject)
                    {
                        if (!_dic_instance_by_table.ContainsKey(tableId))
                        {
                            _dic_instance_by_table[tableId] = new AliBarcodePayService(applyScene, tableId, _dic_ali_paysetting[applyScene]);
                        }
                        return _dic_instance_by_table[tableId];
                    }

                }
                else
                {
                    // Checks null, locks, then checks again, so concurrent first callers create a
                    // single shared instance.
                    if (_instance == null)
                    {
                        lock (_lockObject)
                        {
                            if (_instance == null)
                            {
                                _instance = new AliBarcodePayService(applyScene, tableId, _dic_ali_paysetting[applyScene]);
                            }
                        }
                    }
                    return _instance;
                }
            }
            else if (applyScene == PaymentAccountApplyScene.WindowsPOSRecharge)
            {
                //储值单例
                if (_rechargeInstance == null)
                {
                    lock (_lockObject)
                    {
                        if (_rechargeInstance == null)
                        {
                            // The instance keeps the tableId of whichever caller created it. If
                            // that value is positive, Pay will look up that table's mapped account
                            // for every recharge payment.
                            _rechargeInstance = new AliBarcodePayService(applyScene, tableId, _dic_ali_paysetting[applyScene]);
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

        public IAliBarcodePay Pay
        {
            get
            {
                // The gateway is built once and reused afterwards, so a later change to a table's
                // account mapping is not picked up by an existing service.
                if (_pay == null)
                {
                    // A table-mapped UnionAliPay account takes priority over the scene-wide
                    // setting; a missing mapping falls back to it.
                    if (tableId > 0)
                    {
                        //根据桌台注册的收款帐户
                        var registerAccount = PaymentAccountTableMapBiz.Instance.FindAccountTableMapByTable(ThirdPaymentType.UnionAliPay, tableId);
                        if (registerAccount != null)
                        {
                            _pay = new JHFAlipayBarcodePay(registerAccount.JhfMerchantCode, registerAccount.JhfAesKey, registerAccount.JhfPrivateKey);
                        }
                    }

                    if (_pay == null)
                    {
                        if (this.aliPaySetting == null)
                        {
                            this.aliPaySetting = new AlipaySetting();
                        }
                        // If PayChannel matches neither channel, or PingAnPayConfig is null, _pay
                        // stays null. The build is then attempted again on the next read.
                        if (this.aliPaySetting.PayChannel == (int)MchRegisterChannelType.支付宝官方)
                        {
                            _pay = new AlipayBarcodePay(this.aliPaySetting);
                        }
                        else if (aliPaySetting.PayChannel == (int)MchRegisterChannelType.聚禾付支付宝)
                        {
                            if (this.aliPaySetting.PingAnPayConfig != null)
                            {
                                string merchantCode = this.aliPaySetting.PingAnPayConfig.OpenId;
                                string openKey = this.aliPaySetting.PingAnPayConfig.OpenKey;
                                string securityCode = this.aliPaySetting.PingAnPayConfig.Secret;
                                // The stored secret is decrypted using the setting's Salt followed
                                // by the merchant code as the key input.
                                securityCode = SecurityUtil.SqlDesDecrypt(this.aliPaySetting.Salt + merchantCode, securityCode);
                                // When all three values carry the "u:" prefix, AliUnionpay is
                                // used; otherwise the decrypted secret serves as the private key
                                // for JHFAlipayBarcodePay.
                                if (merchantCode.StartsWith("u:") && openKey.StartsWith("u:") && (securityCode.StartsWith("u:")))
                                {
                                    merchantCode = merchantCode.Trim().Replace("u:", "");
                                    openKey = openKey.Trim().Replace("u:", "");
                                    // Replace strips every "u:" occurrence, not only the prefix.
                                    // The split needs at least three colon-separated parts, for
                                    // example u:A:B becomes ["u","A","B"] and passes A and B.
                                    string[] sm = securityCode.Trim().Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                    _pay = new AliUnionpay(sm[1], sm[2], openKey, merchantCode);
                                }
                                else
                                {
                                    string privateKey = securityCode;
                                    _pay = new JHFAlipayBarcodePay(merchantCode, openKey, privateKey);
                                }
                            }
                        }
                    }
                }
                return _pay;
            }
        }

        /// <summary>
        /// 支付宝应用支付配置
        /// </summary>
        private AlipaySetting aliPaySetting
        {
            get;
            set;
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        public OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            // Each forwarding method reads Pay on every call, so the first operation on a service
            // triggers the gateway choice.
            return this.Pay.BarCodePay(model);
        }

        /// <summary>
        /// 撤销付款
        /// </summary>
        public OnlinePayResult Cancel(string outTradeNo)
        {
            return this.Pay.Cancel(outTradeNo);
        }

        /// <summary>
        /// 查询扫码付款状态
        /// </summary>
        public OnlinePayResult LoopQuery(string outTradeNo)
        {
            return this.Pay.LoopQuery(outTradeNo);
        }

        /// <summary>
        /// 退款
        /// 付款退款 支付宝/微信 没有重试机制，主要判断是否网络问题。如果超时或者状态未知，需要继续检查退款状态，保证退货成功
        /// </summary>
        public OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            // This FAIL value is returned only when no attempt produced a result, for example when
            // every call threw.
            OnlinePayResult lastResult = OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, string.Empty, string.Empty, 0);
            bool retryFlag = false;
            int i = 0;
            while (true)
            {
                try
                {
                    // Only the first attempt sends the refund. After any failure, later attempts
                    // only query its status using the same outRefundNo, so the refund itself is
                    // never submitted twice.
                    if (!retryFlag)
                    {
                        lastResult = this.Pay.RefundPay(outTradeNo, outRefundNo, refundAmount, totalAmount);
                    }
                    else
                    {
                        //网络错误，继续查询
                        lastResult = this.Pay.RefundPayQuery(string.Empty, outTradeNo, outRefundNo);
                    }
                    // A refund or status query that times out or is unknown is turned into an
                    // exception so the same retry path handles it.
                    if (lastResult.Status == OnlinePayResultStatus.TimeOut || lastResult.Status == OnlinePayResultStatus.Unknown)
                    {
                        throw new Exception("可能网络错误，尝试重试");
                    }
                    // Any other status, including SUCCESS, FAIL and Wait, ends the loop and is
                    // returned as is.
                    break;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("退款错误", ex);
                    retryFlag = true;
                    i++;
                    // The first failure waits 3 s and each later one waits 1 s. The loop stops
                    // after the 31st failure (i = 31), that is one refund and 30 queries with
                    // about 33 s of sleeping, and returns the last result.
                    if (i == 1)
                    {
                        System.Threading.Thread.Sleep(3000);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }

                    if (i > 30)
                    {
                        break;
                    }
                }
            }
            return lastResult;
        }

        /// <summary>
        /// poi退款查询结果
        /// </summary>
        /// <param name="tradeNo">支付平台流水号</param>
        /// <param name="outTradeNo">订单号</param>
        /// <param name="outRequestNo">退款请求号</param>
        /// <returns>1已退款 0失败 2继续等待</returns>
        public OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            // A single status query with no retry, unlike RefundPay.
            return this.Pay.RefundPayQuery(tradeNo, outTradeNo, outRequestNo);
        }
    }

}
