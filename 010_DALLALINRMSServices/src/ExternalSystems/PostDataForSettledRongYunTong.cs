/*
 * Sends a settled bill to an external order API on a background task and keeps a local JSON copy
 * of the record. PostData builds a RongYunTong_Data record from the shop settings, the dish names
 * and the payments, then serialises it. It AES-encrypts the JSON with an RSA-encrypted appid as
 * the key, signs the plain JSON with the private key, and posts mchid, appid, data and sign as
 * key/value parameters. The record is saved under Transactions/RongYunTong with a .txt or .error
 * suffix that depends on the reply code. test runs the same encrypt, sign and post sequence on
 * fixed sample values.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.IO;
using System.Threading.Tasks;
using DALLALIN.RMS.Business;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using System.Linq;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// [融韵通]相关设备实际业务逻辑
    /// </summary>
    public class PostDataForSettledRongYunTong : INewExternalDataForSettled
    {
        /// <summary>
        /// No ExistsConfigFile check is made here; when the config file is missing or yields null,
        /// the config falls back to a default instance whose isenable is false.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return RongYunTongConfig.Intance.isenable;
            }
        }
        static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "RongYunTong");
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes)
        {
            // Created before the task starts, so the task can write its result file without
            // checking the folder again.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // PostData returns at once; the caller gets no result, and errors inside the task are
            // only logged.
            Task.Factory.StartNew(() =>
            {
                // The base name is the serial number, an underscore and the bill time as a
                // 14-digit yyyyMMddHHmmss stamp; the .txt or .error suffix is added once the reply
                // is known.
                string filename = Path.Combine(filePath, consumption.SerialNumber + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss"));
                //消费信息
                try
                {
                    //构造菜单
                    string itemjson = string.Join(",", dishes.Select(x => x.DishName).ToList());
                    // Dish names are comma-joined and cut to at most 100 characters, possibly in
                    // the middle of a name; an empty dish list gives an empty string.
                    if (itemjson.Length > 100)
                    {
                        itemjson = itemjson.Substring(0, 100);
                    }
                    //构造支付方式
                    List<string> paymentList = new List<string>();
                    if (payments != null && payments.Count > 0)
                    {
                        payments.ForEach(p =>
                        {
                            // Each payment type is looked up by id, and payments whose type isn't
                            // found are left out; a known type named Cash with PaymentMoney 30.50m
                            // becomes "Cash:30.50元".
                            var info = Business.PaymentPatternBiz.Instance.GetById(p.PaymentTypeId);
                            if (info != null)
                            {
                                paymentList.Add(info.PaymentPatternName + ":" + p.PaymentMoney + "元");
                            }
                        });
                    }
                    // The payment text gets the same 100-character cap, and a null or empty
                    // payment list gives an empty string.
                    string payweb = string.Join(",", paymentList.Select(x => x).ToList());
                    if (payweb.Length > 100)
                    {
                        payweb = payweb.Substring(0, 100);
                    }

                    //构造数据
                    RongYunTong_Data data = new RongYunTong_Data(
                        //门店名称
                        ShopConfig.Instance.ShopName,
                        //内容
                        itemjson,
                        //主订单号 全局不可重
                        ShopConfig.Instance.ShopCode + consumption.SerialNumber, //全局唯一
                        //订单来源
                        "WAP",
                        //实收金额
                        ObjectExpand.ToInt(consumption.NeedPayAmount * 100, 0).ToString(),
                        //支付成功回调地址
                        "https://www.vendor.example/order/notify",
                        //退款成功回调地址
                        "https://www.vendor.example/order/notify",
                        //支付方式
                        payweb
                        );

                    //转成json
                    string json = JsonConvert.SerializeObject(data);

                    // The record now holds the amount in cents, so NeedPayAmount 12.34 becomes
                    // "1234", and an order number made of the shop code followed by the serial
                    // number.
                    string api = RongYunTongConfig.Intance.domain + "/api/unifiedorder?";

                    ///准备公钥 （这里 talk2dataappid 你就用官方给你的公共appid）
                    string talk2dataappid = RSAEncryptByPublic(RongYunTongConfig.Intance.appid, RongYunTongConfig.Intance.publickey);

                    //测试验证talk2dataappid
                    string decryptappid = RSAHelper.Decrypt(RSAHelper.RSAPrivateKey(RongYunTongConfig.Intance.privatekey), talk2dataappid);
                    // talk2dataappid is decrypted again with the private key and compared with the
                    // configured appid; the result is only printed and does not stop the upload.
                    Console.WriteLine("appid对比结果:" + (RongYunTongConfig.Intance.appid == decryptappid));

                    //加密数据 （这里 talk2dataappid 你就用官方给你的公共appid）
                    string encryptdata = AES.AESEncrypt(json, talk2dataappid);

                    //测试验证data
                    string decryptdata = AES.AESDecrypt(encryptdata, talk2dataappid);
                    // The AES key is the Base64 RSA ciphertext itself, and PKCS#1 v1.5 encryption
                    // is randomised, so the key and the appid field change on every call; this
                    // check is also only printed.
                    Console.WriteLine("data对比结果:" + (json == decryptdata));
                    //加签
                    string sign = RSAHelper.RSASignBouncyCastle(json, RongYunTongConfig.Intance.privatekey);

                    //测试验证sign
                    bool verifybool = RSAHelper.VerifyBouncyCastle(json, RongYunTongConfig.Intance.publickey, sign);
                    // The signature covers the plain JSON, not the encrypted data.
                    Console.WriteLine("sign对比结果:" + verifybool);

                    //拼接参数
                    Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                    keyValuePairs.Add("mchid", RongYunTongConfig.Intance.mchid);
                    keyValuePairs.Add("appid", talk2dataappid);
                    keyValuePairs.Add("data", encryptdata);
                    keyValuePairs.Add("sign", sign);
                    // This blocks the background task until the reply arrives; an empty reply
                    // writes no result file.
                    string response = NetUtil.SendRequest(api, "POST", keyValuePairs);
                    if (!string.IsNullOrEmpty(response))
                    {
                        // The reply is parsed against an anonymous template whose result holds
                        // four strings, and only result.code is read.
                        var res = JsonConvert.DeserializeAnonymousType(response, new RongYunTong_response<RongYunTong_response_result<string, string, string, string>>(new RongYunTong_response_result<string, string, string, string>("", "", "", "")));
                        // Only code "10000" gives a .txt copy; any other code saves the same data
                        // with .error.
                        if (res.result.code == "10000")
                        {
                            SerializerUtil.SerializeToFileWithJSON(data, filename + ".txt");
                        }
                        else
                        {
                            SerializerUtil.SerializeToFileWithJSON(data, filename + ".error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the lookup, encryption, request or parsing end here with a log
                    // entry and no file.
                    LogUtil.Error("上传[融韵通]数据" + consumption.SerialNumber + "失败", ex);
                }
            });
        }

        /// <summary>
        /// Runs the appid encryption, AES encryption, signing and request from PostData on fixed
        /// sample values with an amount of "100". The reply is not inspected and no file is
        /// written.
        /// </summary>
        public void test()
        {
            //消费信息
            //构造数据
            RongYunTong_Data data = new RongYunTong_Data(
                //门店名称
                "示范测试门店",
                //内容
                "示范专有做法",
                //主订单号 全局不可重
                "000747116500252023080600000007", //全局唯一
                //订单来源
                "WAP",
                //实收金额
                100.ToString(),
                //支付成功回调地址
                "https://rom.vendor.example/order/notify",
                //退款成功回调地址
                "https://rom.vendor.example/order/notify",
                //支付方式 "smallEpurse:微支付:5.52,smallEpurse:微支付:5.48"
                "人民币:11.00元"
                );

            //转成json
            string json = JsonConvert.SerializeObject(data);

            string api = RongYunTongConfig.Intance.domain + "/api/unifiedorder?";

            ///准备公钥 （这里 talk2dataappid 你就用官方给你的公共appid）
            string talk2dataappid = RSAEncryptByPublic(RongYunTongConfig.Intance.appid, RongYunTongConfig.Intance.publickey);

            //测试验证talk2dataappid
            string decryptappid = RSAHelper.Decrypt(RSAHelper.RSAPrivateKey(RongYunTongConfig.Intance.privatekey), talk2dataappid);
            Console.WriteLine("appid对比结果:" + (RongYunTongConfig.Intance.appid == decryptappid));

            //加密数据 （这里 talk2dataappid 你就用官方给你的公共appid）
            string encryptdata = AES.AESEncrypt(json, talk2dataappid);

            //测试验证data
            string decryptdata = AES.AESDecrypt(encryptdata, talk2dataappid);
            Console.WriteLine("data对比结果:" + (json == decryptdata));
            //加签
            string sign = RSAHelper.RSASignBouncyCastle(json, RongYunTongConfig.Intance.privatekey);

            //测试验证sign
            bool verifybool = RSAHelper.VerifyBouncyCastle(json, RongYunTongConfig.Intance.publickey, sign);
            Console.WriteLine("sign对比结果:" + verifybool);

            //拼接参数
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("mchid", RongYunTongConfig.Intance.mchid);
            keyValuePairs.Add("appid", talk2dataappid);
            keyValuePairs.Add("data", encryptdata);
            keyValuePairs.Add("sign", sign);
            string response = NetUtil.SendRequest(api, "POST", keyValuePairs);
        }

        public void PostFailData()
        {
        }


        /// <summary>
        /// RSA公钥加密
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string RSAEncryptByPublic(string content, string publickey)
        {
            // RSAHelper.RSAPublicKey converts the configured key into the XML form that
            // FromXmlString reads.
            publickey = RSAHelper.RSAPublicKey(publickey);
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.FromXmlString(publickey);
            // The content is UTF-8 encoded and encrypted with PKCS#1 v1.5 padding (false means no
            // OAEP), which limits it to the key length in bytes minus 11; the ciphertext is
            // returned as Base64.
            return Convert.ToBase64String(rsa.Encrypt(System.Text.Encoding.UTF8.GetBytes(content), false));
        }

    }
}
