/*
 * Static entry point for barcode payments. Most methods pick a provider by BarcodePayType, sending
 * AliBarcodePay to AliBarcodePayService.Instance and any other value to
 * WXBarcodePayService.Instance, both keyed by apply scene and table id, and then forward the call.
 * The static constructor routes the LeShuaPay and JHFPay library logs into LogUtil and sets the
 * JHFPay user agent before any member runs. A server time difference can also be recorded once
 * through SetServerTimeDiff.
 */
using LeShuaPay;
using JHFPay;
using log4net;
using log4net.Core;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public static class BarcodePayService
    {
        /// <summary>
        /// 服务器时间与客户端时间相差的秒数，2020年5月7日 用于调试汇付天下“停机0930”的BUG
        /// </summary>
        private static int _serverDateTimeDiffSecond = -9999999;

        private static object locker = new object();

        /// <summary>
        /// The field starts at -9999999, which marks it as not yet set. Only a call that finds that
        /// value stores its argument, and later calls return without change. Passing -9999999
        /// itself leaves the field looking unset.
        /// </summary>
        public static void SetServerTimeDiff(int second)
        {
            if (_serverDateTimeDiffSecond != -9999999)
                return;
            lock (locker)
            {
                _serverDateTimeDiffSecond = second;
            }

        }

        /// <summary>
        /// Runs once, before the first use of any member. Each library setup has its own empty
        /// catch, so a failure in one neither stops the other nor escapes; an exception leaving a
        /// static constructor would make the whole type unusable.
        /// </summary>
        static BarcodePayService()
        {
            try
            {
                LeShuaPayApi.SetLogger(msg =>
                {
                    LogUtil.Debug(msg);
                });
            }
            catch
            {

            }
            //汇付天下日志埋入
            try
            {
                JHFPayApi.SetLogger(msg =>
                {
                    LogUtil.Debug(msg);
                });
                // The agent string wraps the configured database version; for example, DBVersion
                // "X" gives POS(X).
                JHFPayApi.SetUserAgent(string.Format("POS({0})", ShopConfig.Instance.DBVersion));
            }
            catch
            {

            }
        }

        /// <summary>
        /// 扫码下单
        /// </summary>
        /// <param name="barCodePayModel"></param>
        /// <param name="barcodePayType"></param>
        /// <returns></returns>
        public static OnlinePayResult BarCodePay(BarCodePayModel barCodePayModel, BarcodePayType barcodePayType, PaymentAccountApplyScene applyScene, int tableId = 0)
        {
            // Only AliBarcodePay goes to Alipay, and any other enum value goes to WeChat; the
            // methods below use the same rule.
            if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                return AliBarcodePayService.Instance(applyScene, tableId).BarCodePay(barCodePayModel);
            }
            else
            {
                return WXBarcodePayService.Instance(applyScene,tableId).BarCodePay(barCodePayModel);
            }
        }

        /// <summary>
        /// 取消扫码付款
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="barcodePayType"></param>
        /// <returns></returns>
        public static OnlinePayResult BarCodeCancel(string outTradeNo, BarcodePayType barcodePayType, PaymentAccountApplyScene applyScene, int tableId)
        {
            // tableId has no default here, unlike in BarCodePay and BarCodeLoopQuery.
            if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                return AliBarcodePayService.Instance(applyScene, tableId).Cancel(outTradeNo);
            }
            else
            {
                return WXBarcodePayService.Instance(applyScene,tableId).Cancel(outTradeNo);
            }
        }

        /// <summary>
        ///  扫码付款轮询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="barcodePayType"></param>
        /// <returns></returns>
        public static OnlinePayResult BarCodeLoopQuery(string outTradeNo, BarcodePayType barcodePayType, PaymentAccountApplyScene applyScene, int tableId = 0)
        {
            if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                return AliBarcodePayService.Instance(applyScene, tableId).LoopQuery(outTradeNo);
            }
            else
            {
                return WXBarcodePayService.Instance(applyScene,tableId).LoopQuery(outTradeNo);
            }
        }


        /// <summary>
        /// 支付方式退款
        /// </summary>
        /// <param name="outTradeNo">支付时秀堂号，就是订单号</param>
        /// <param name="barcodePayType">支付方式类型</param>
        /// <param name="outRefundNo">退单的时候，退款单所用的退款序号,第一次退款和整单退款序号一致，第二次退款序号是冲账回来的支付流水号+整单退款序号</param>
        /// <param name="refundAmount">退款金额</param>
        /// <param name="applyScene">用途</param>
        /// <param name="tableId">桌台ID</param>
        /// <returns></returns>
        public static OnlinePayResult BarCodePayRefund(string outTradeNo, BarcodePayType barcodePayType, string outRefundNo, decimal refundAmount, decimal totalAmount, PaymentAccountApplyScene applyScene, int tableId)
        {
            if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                // The Alipay side names this operation RefundPay and the WeChat side
                // BarCodePayRefund, and both get the same four values.
                return AliBarcodePayService.Instance(applyScene, tableId).RefundPay(outTradeNo, outRefundNo, refundAmount, totalAmount);
            }
            else
            {
                return WXBarcodePayService.Instance(applyScene,tableId).BarCodePayRefund(outTradeNo, outRefundNo, refundAmount, totalAmount);
            }
        }
        /// <summary>
        /// 支付方式退款查询
        /// </summary>
        /// <param name="barcodePayType">支付方式类型</param>
        /// <param name="tradeNo"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="outRequestNo">退款单交易号</param>
        /// <returns></returns>
        public static OnlinePayResult RefundPayQuery(BarcodePayType barcodePayType, string tradeNo, string outTradeNo, string outRequestNo, PaymentAccountApplyScene applyScene, int tableId)
        {
            if (barcodePayType == BarcodePayType.AliBarcodePay)
            {
                // Only the Alipay lookup receives tradeNo; the WeChat lookup gets outTradeNo and
                // outRequestNo.
                return AliBarcodePayService.Instance(applyScene,tableId).RefundPayQuery(tradeNo, outTradeNo, outRequestNo);
            }
            else
            {
                return WXBarcodePayService.Instance(applyScene,tableId).RefundPayQuery(outTradeNo, outRequestNo);
            }
        }

        /// <summary>
        /// There is no type switch here: this always uses the WeChat service for the given scene
        /// and table.
        /// </summary>
        public static OnlinePayResult QueryAuthCodeToOpenId(string barCode, PaymentAccountApplyScene applyScene, int tableId)
        {
            return WXBarcodePayService.Instance(applyScene, tableId).QueryAuthCodeToOpenId(barCode);
        }
    }

}
