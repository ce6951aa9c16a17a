/*
 * Reports the amount of a settled online order to an external takeaway endpoint as a one-element
 * JSON array, signed by an MD5 digest sent in a sign header. PostData goes on only when the bill
 * has an online dish whose online order can be found, and when the LimitSZJCMode app setting
 * doesn't exclude that order's ContentType. The request and a local copy under Transactions\SZJC
 * then happen on a background task. GetSignature and MD5Encrypt build the header from the same
 * OrderData values that are posted.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// [深圳机场]相关设备实际业务逻辑
    /// </summary>
    public class PostDataForSettledSZJC : INewExternalDataForSettled
    {
        public bool IsEnabled
        {
            get
            {
                // False when the config file is absent or its isenable flag is off.
                return SZJCConfig.ExistsConfigFile && SZJCConfig.Intance.isenable;
            }
        }

        internal static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions\\SZJC");
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (dishes.Count <= 0)
            {
                return;
            }
            // The first dish that carries an online dish id decides which online order the bill
            // belongs to; bills without one are not reported.
            var onlinedish = dishes.Find(x => x.OnlineOrderDishId > 0);
            if (onlinedish == null)
            {
                return;
            }
            var olOrder = OnlineOrderMappingBiz.Instance.GetOnlineOrderById(onlinedish.OnlineOrderId);
            if (olOrder == null)
            {
                return;
            }

            // A missing or non-numeric setting reads as 0, which lets both ContentType 1 and 3
            // through.
            int LimitSZJCMode = TryConvertUtil.ToInt(ConfigurationManager.AppSettings["LimitSZJCMode"], 0);
            //饿了么线上订单，并且设置上传方式为美团，则不上传
            if (olOrder.ContentType == 1 && LimitSZJCMode == 1)
            {
                return;
            }

            //美团线上订单，并且设置上传方式为饿了么，则不上传
            if (olOrder.ContentType == 3 && LimitSZJCMode == 2)
            {
                return;
            }

            decimal consumptionAmount = consumption.NeedPayAmount;
            //当consumption.NeedPayAmount为0时代表外卖已付款，此时不会有结账记录，直接用抹零为需付款金额，不做Minus处理
            if (consumptionAmount == 0)
            {
                // Only the negative payments are summed, so entries of -0.30 and 50.00 give -0.30;
                // with no negative entries the amount stays 0.
                consumptionAmount = paymentList.FindAll(x => x.PaymentMoney < 0).Sum(x => x.PaymentMoney);
            }

            Task.Factory.StartNew(() =>
            {
                // The file name is the serial number alone, so a later upload of the same serial
                // overwrites its copy.
                string filename = Path.Combine(filePath, consumption.SerialNumber);
                List<OrderData> OrderInfo = new List<OrderData>();
                // orderTime is the upload time, not the bill time, and the signature is computed
                // from these exact values, so changing a field here also changes the sign header.
                OrderData order = new OrderData
                {
                    storeName = ShopConfig.Instance.ShopName,
                    buyer = olOrder.RealName,
                    orderTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    orderAmount = consumptionAmount
                };

                OrderInfo.Add(order);

                //消费信息
                try
                {
                    string url = SZJCConfig.Intance.url + "/system/takeaway/orderUpload";
                    string signature = GetSignature(order);

                    Dictionary<string, string> lstHeader = new Dictionary<string, string>();
                    lstHeader.Add("sign", signature);

                    // The reply is not inspected; the .txt copy is written whenever the request
                    // returns without throwing.
                    string responseContent = NetUtil.SendRequest("POST", url, null, JsonConvert.SerializeObject(OrderInfo), "application/json;charset=utf-8", lstHeader);

                    SerializerUtil.SerializeToFileWithJSON(OrderInfo, filename + ".txt");
                }
                catch (Exception ex)
                {
                    // On any exception the same array is saved with .err and the error is logged.
                    SerializerUtil.SerializeToFileWithJSON(OrderInfo, filename + ".err");
                    LogUtil.Error("[深圳机场]上传数据失败。", ex);
                }
            });
        }

        public void PostFailData()
        {
        }

        //这个方法请看需求文档里的第5小点签名说明
        internal static string GetSignature(OrderData order)
        {
            // Fields are joined in alphabetical key order with accessId from the config, and the
            // decimal amount keeps its scale, so 12.50m appears as 12.50.
            return MD5Encrypt(string.Format("accessId={0}&buyer={1}&orderAmount={2}&orderTime={3}&storeName={4}", SZJCConfig.Intance.accessId, order.buyer, order.orderAmount, order.orderTime, order.storeName));
        }

        //md5加密方法
        internal static string MD5Encrypt(string strText)
        {
            string ret = "";

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] btText = System.Text.Encoding.UTF8.GetBytes(strText);

            byte[] btResult = md5.ComputeHash(btText);

            for (int i = 0; i < btResult.Length; i++)
            {
                // X2 gives two upper-case hex digits per byte, so the 16-byte digest becomes a
                // 32-character string.
                ret += btResult[i].ToString("X2");
            }
            return ret;
        }

        /// <summary>
        /// Json.NET writes the property names as they stand, so these lower-camel names become the
        /// JSON keys in the upload.
        /// </summary>
        public class OrderData
        {
            public string storeName { get; set; }
            public string buyer { get; set; }
            public string orderTime { get; set; }
            public decimal orderAmount { get; set; }
        }
    }
}
