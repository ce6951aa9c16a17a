/*
 * Sends each settled bill as one transaction, signed with a timestamp and a two-digit nonce, to a
 * SOAP web service, and keeps a JSON copy of every payload on disk. PostData builds the payload on
 * the caller's thread and sends it on a background task. The copy goes under SuccessPath in one
 * folder per bill date, or under FailPath when the reply reports an error or the call throws.
 * PostFailData later reads the FailPath files, signs them again with a fresh timestamp, resends
 * them and deletes each one that succeeds, while the static _hasSentOrders list, guarded by
 * locker, keeps concurrent calls from sending the same file.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.AlneToService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataModel = DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledAlneTo : INewExternalDataForSettled
    {
        internal static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions\AlneTo");
        private static string _failPath = Path.Combine(filePath, "FailPath");
        private static string _successPath = Path.Combine(filePath, "SuccessPath");
       
        /// <summary>
        /// Full paths of fail files claimed by a running PostFailData; entries are added and
        /// removed only under locker.
        /// </summary>
        internal static List<string> _hasSentOrders = new List<string>();
        internal static object locker = new object();

        public bool IsEnabled
        {
            get { return AlneToConfig.ExistsConfigFile && AlneToConfig.Intance.isenable;}
        }

        public void PostData(DataModel.ConsumptionInfo consumption, List<DataModel.ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (!Directory.Exists(_failPath))
            {
                Directory.CreateDirectory(_failPath);
            }

            #region 计算结算金额
            // The amount sent is the sum of SaleIncome over all payments; a zero sum sends nothing
            // and writes no file.
            decimal paymentMoney = paymentList.Sum(a => a.SaleIncome);

            if (paymentMoney == 0.00M)
            {
                return;
            }
            #endregion
            #region 构造交易数据
          
            string nonce;
            double timestampNow = ConvertDateTimeInt(RMSDateTime.Now);
            // Seconds are truncated to a whole number, and the signature is computed from this
            // same string parsed back, so Timestamp and Signature agree.
            string timeStamp = ((long)timestampNow).ToString();
            Guid myuuid = Guid.NewGuid();
            // Random is seeded from a new Guid's hash, and Next(10, 99) excludes 99, so the nonce
            // is a two-digit number from 10 to 98.
            nonce = new Random(myuuid.GetHashCode()).Next(10, 99).ToString();
            AlneToData posteSales = new AlneToData()
            {
                Auth = new Auth()
                {
                    Signature = GetSignature(long.Parse(timeStamp), nonce),
                    Timestamp = timeStamp,
                    Nonce = nonce,
                },
                Trans = new Trans[]
                {
                    new Trans()
                    {
                        StoreCode = AlneToConfig.Intance.StoreCode,
                        PosCode = AlneToConfig.Intance.PosCode,
                        Price = paymentMoney,
                        ProductCode = "P01",
                        ProductName = "商品名称",
                        TransDate = consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss"),
                        TransID = consumption.SerialNumber
                    }
                }
            };
            #endregion

            #region 调用机场接口
            // Runs without waiting, so PostData returns before the service answers and its caller
            // never sees the outcome; results reach only the log and the files.
            Task.Factory.StartNew(() =>
            {
                // Serial number plus timestamp keeps two posts of the same bill made in different
                // seconds from overwriting each other's fail file.
                string file = Path.Combine(_failPath, consumption.SerialNumber + "_" + timeStamp + ".txt");
                try
                {
                    FTPServiceSoapClient client = new FTPServiceSoapClient("AlneTo", AlneToConfig.Intance.url);
                    AlneToResult result = SerializerUtil.DeserializeWithJSON<AlneToResult>(client.TrasAddForSingle(SerializerUtil.SerializeWithJSON(posteSales)));

                    string msg = string.Format("向[深圳机场]接口提交数据, 交易流水号：{0}，交易金额：{1}", consumption.SerialNumber, paymentMoney);
                    if (result != null && !result.HasError)
                    {
                        // Success copies go in one folder per bill day, named yyyy-MM-dd and
                        // created on demand.
                        string sucPath = Path.Combine(_successPath, consumption.BillDate.Date.ToString("yyyy-MM-dd"));
                        string sucFile = Path.Combine(sucPath, consumption.SerialNumber + "_" + timeStamp + ".txt");
                        if (!Directory.Exists(sucPath))
                        {
                            Directory.CreateDirectory(sucPath);
                        }
                        SerializerUtil.SerializeToFileWithJSON(posteSales, sucFile);

                        LogUtil.Info(msg + ",成功");
                    }
                    else
                    {
                        SerializerUtil.SerializeToFileWithJSON(posteSales, file);

                        LogUtil.Error(msg + ",失败,错误信息:" + (result != null ? result.ErrorMsg : ""));
                    }
                }
                catch (Exception ex)
                {
                    // A thrown call also leaves the payload in FailPath so that PostFailData can
                    // resend it.
                    SerializerUtil.SerializeToFileWithJSON(posteSales, file);

                    LogUtil.Error("[深圳机场]对接webservice调用失败。", ex);
                }
            });
            #endregion
        }

        /// <summary>
        /// 补传数据
        /// </summary>
        public void PostFailData()
        {
            if(!AlneToConfig.ExistsConfigFile|| !AlneToConfig.Intance.isenable)
            {
                return;
            }
            if (!Directory.Exists(_failPath))
            {
                return;
            }
            // Snapshot of the fail folder; files written after this call starts wait for the next
            // run.
            string[] files = Directory.GetFiles(_failPath, "*.txt");
            List<string> claimed = new List<string>();
            // Paths already in _hasSentOrders belong to another running call and are skipped, so
            // each file is claimed by one caller at a time.
            lock (locker)
            {
                foreach (string f in files)
                {
                    if (!_hasSentOrders.Contains(f))
                    {
                        _hasSentOrders.Add(f);
                        claimed.Add(f);
                    }
                }
            }

            foreach (string f in claimed)
            {
                try
                {
                    AlneToData posteSales = SerializerUtil.DeserializeFormFileWithJSON<AlneToData>(f);
                    if (posteSales == null)
                    {
                        continue;
                    }

                    string nonce;
                    double timestampNow = ConvertDateTimeInt(RMSDateTime.Now);
                    string timeStamp = ((long)timestampNow).ToString();
                    Guid myuuid = System.Guid.NewGuid();
                    nonce = new System.Random(myuuid.GetHashCode()).Next(10, 99).ToString();
                    // The stored Auth carries the old timestamp, so a new timestamp, nonce and
                    // signature replace it before resending.
                    posteSales.Auth = new Auth()
                    {
                        Timestamp = timeStamp,
                        Nonce = nonce,
                        Signature = GetSignature(long.Parse(timeStamp), nonce)
                    };

                    FTPServiceSoapClient client = new FTPServiceSoapClient("AlneTo", AlneToConfig.Intance.url);
                    AlneToResult result = SerializerUtil.DeserializeWithJSON<AlneToResult>(client.TrasAddForSingle(SerializerUtil.SerializeWithJSON(posteSales)));

                    // Only the first transaction is read; PostData writes exactly one.
                    string posId = posteSales.Trans[0].TransID;
                    string msg = string.Format("向[深圳机场]接口补传数据, 交易流水号：{0}，交易金额：{1}", posId, posteSales.Trans[0].Price);
                    if (result != null && !result.HasError)
                    {
                        // The first ten characters of TransDate, written as yyyy-MM-dd HH:mm:ss,
                        // give the same day folder name that PostData uses.
                        string sucPath = Path.Combine(_successPath, posteSales.Trans[0].TransDate.Substring(0, 10));
                        string sucFile = Path.Combine(sucPath, posId + "_" + posteSales.Auth.Timestamp + ".txt");
                        if (!Directory.Exists(sucPath))
                        {
                            Directory.CreateDirectory(sucPath);
                        }
                        SerializerUtil.SerializeToFileWithJSON(posteSales, sucFile);                       
                        LogUtil.Info(msg + ",成功");

                        try
                        {
                            // The fail file is removed only after the success copy is saved; if
                            // the deletion fails, the file stays and is sent again on a later run.
                            File.Delete(f);
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("删除已上传文件失败！" + f, ex);
                        }
                    }
                    else
                    {
                        // The fail file is kept so a later call retries it.
                        LogUtil.Error(msg + ",失败");
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("[深圳机场]对接webservice调用失败。", ex);
                }

                lock (locker)
                {
                    // The claim is released after each attempt, successful or not, so a later call
                    // can pick the file up.
                    _hasSentOrders.Remove(f);
                }
                Thread.Sleep(50);
            }
        }

        #region 获得签名
        /// <summary>
        /// 获得签名
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="nonce"></param>
        /// <returns></returns>
        internal static string GetSignature(long timestamp, string nonce)
        {
            //AS+timestamp+nonce
            string token = "AS";
            // The characters of AS + timestamp + nonce are sorted by char code and hashed:
            // timestamp 1234 and nonce 56 give AS123456, sorted to 123456AS, since digits sort
            // before capitals.
            List<char> strings = string.Format("{0}{1}{2}", token, timestamp.ToString(), nonce).ToList<char>();
            strings.Sort();
            string temp = "";
            foreach (char item in strings)
            {
                temp = string.Format("{0}{1}", temp, item.ToString());
            }
            return MD5Encrypt(temp);
        }
        #endregion

        #region MD5加密
        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        internal static string MD5Encrypt(string strText)
        {
            string result = "";
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strText);
            byte[] encryptionStringBytes = md5.ComputeHash(bytes);
            for (int i = 0; i < encryptionStringBytes.Length; i++)
            {
                // Each hash byte becomes two uppercase hex digits, giving a 32-character string
                // for MD5's 16 bytes.
                result += encryptionStringBytes[i].ToString("X2");
            }
            return result;
        }
        #endregion

        #region 将c# DateTime时间格式转换为Unix时间戳格式
        /// <summary>
        /// 将c# DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static double ConvertDateTimeInt(System.DateTime time)
        {
            // The Unix epoch is shifted into local time, so subtracting it from a local time
            // yields seconds since the epoch in UTC; at UTC+8 the epoch becomes 08:00 local.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (time - startTime).TotalSeconds;
        }
        #endregion
    }
}
