/*
 * For each settled bill, writes one tab-separated line into its own text file under
 * Transactions/HappyBar and uploads that file to the FTP folder set in HappyBarConfig. PostData
 * writes the file with Write2File and then uploads it. A failed upload, or one that arrives while
 * another is in progress, moves the file to FailPath. PostFailData later retries every .txt in
 * that folder, and a file is deleted once its upload from FailPath succeeds. The FTP address is
 * computed once in the static constructor, while _isStarted, _hasSentOrders and locker are static,
 * so all instances share them.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledHappyBar : INewExternalDataForSettled
    {
        //文件根目录
        private static readonly string _rootFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "HappyBar");

        //发送失败的文件目录
        private static readonly string _failPath = System.IO.Path.Combine(_rootFilePath, "FailPath");

        //订单转移文件目录
        private static readonly string ftpURL;

        /// <summary>
        /// Runs once, before the type's first use. Without a config file the URL stays empty;
        /// otherwise it is ftpservice with trailing slashes trimmed, then "/" and ftpdir. The value
        /// is fixed for the life of the process.
        /// </summary>
        static PostDataForSettledHappyBar()
        {
            if (!HappyBarConfig.ExistsConfigFile)
            {
                ftpURL = string.Empty;
                return;
            }
            ftpURL = HappyBarConfig.Intance.ftpservice.TrimEnd('/') + "/" + HappyBarConfig.Intance.ftpdir;
        }

        /// <summary>
        /// True while an upload is in progress; other callers then move their files to FailPath
        /// instead of uploading.
        /// </summary>
        private static bool _isStarted = false;
        private static List<string> _hasSentOrders = new List<string>();
        private static object locker = new object();

        /// <summary>
        /// Both checks are needed, since Intance returns a default instance with isenable false
        /// when the file is missing.
        /// </summary>
        public bool IsEnabled { get { return HappyBarConfig.ExistsConfigFile && HappyBarConfig.Intance.isenable; } }

        /// <summary>
        /// A null paymentList makes Write2File throw inside its try and return an empty name, so
        /// nothing is uploaded.
        /// </summary>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (!HappyBarConfig.Intance.isenable || consumption == null)
            {
                return;
            }

            string fileName = Write2File(consumption, paymentList);
            if (!string.IsNullOrEmpty(fileName))
            {
                PostConsumption(fileName);
            }
        }

        /// <summary>
        /// Uploads one file; if another upload is in progress this call is dropped, and the file
        /// is moved to FailPath for PostFailData to retry.
        /// </summary>
        private static void PostConsumption(string fileName)
        {
            // The flag is tested again under the lock, so a caller that loses the race between the
            // two checks also sends its file to FailPath.
            if (!_isStarted)
            {
                lock (locker)
                {
                    if (!_isStarted)
                    {
                        _isStarted = true;
                    }
                    else
                    {
                        MoveToFailPath(fileName);
                        return;
                    }
                }
                string msg = string.Format("向[欢乐海岸]FTP地址：{0} 发送文件{1}", ftpURL, fileName);
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                if (!fileInfo.Exists)
                {
                    LogUtil.Error(msg + "失败,原因：文件不存在");
                }
                try
                {
                    bool result = CRMAPIUtil.CallRemotingFTPUpload(ftpURL, HappyBarConfig.Intance.ftpuserid, HappyBarConfig.Intance.ftppassword, fileInfo);
                    // A successful upload deletes the file only when it came from FailPath; files
                    // uploaded straight from the root folder are left there.
                    if (result)
                    {
                        LogUtil.Info(msg + "成功");
                        if (fileInfo.FullName.Equals(System.IO.Path.Combine(_failPath, fileInfo.Name)))
                        {
                            fileInfo.Delete();
                        }
                    }
                    else
                    {
                        // A failed upload moves the file into FailPath unless it is already there,
                        // so a retry that fails keeps the file in that folder.
                        if (!System.IO.Directory.Exists(_failPath))
                        {
                            System.IO.Directory.CreateDirectory(_failPath);
                        }
                        string failFile = System.IO.Path.Combine(_failPath, fileInfo.Name);
                        if (!fileInfo.FullName.Equals(failFile))
                        {
                            fileInfo.MoveTo(failFile);
                        }

                        LogUtil.Error(msg + "失败");
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error(msg + "失败", ex);
                }
                finally
                {
                    // Clearing the flag in finally means an exception does not block later
                    // uploads.
                    _isStarted = false;
                }
            }
            else
            {
                MoveToFailPath(fileName);
            }
        }

        /// <summary>
        /// Creates FailPath if needed and moves the file only when it exists and is not already
        /// there; errors are logged, not thrown.
        /// </summary>
        private static void MoveToFailPath(string fileName)
        {
            try
            {
                if (!System.IO.Directory.Exists(_failPath))
                {
                    System.IO.Directory.CreateDirectory(_failPath);
                }
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                string failFile = System.IO.Path.Combine(_failPath, fileInfo.Name);
                if (fileInfo.Exists && !fileInfo.FullName.Equals(failFile))
                {
                    fileInfo.MoveTo(failFile);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("移动[欢乐海岸]文件" + fileName + "失败", ex);
            }
        }

        /// <summary>
        /// Claims every .txt in FailPath in the shared list, then retries each path still claimed.
        /// Each is unclaimed after its attempt, with a 50 ms pause between files.
        /// </summary>
        public void PostFailData()
        {
            if (HappyBarConfig.ExistsConfigFile && HappyBarConfig.Intance.isenable)
            {
                if (!System.IO.Directory.Exists(_failPath))
                {
                    return;
                }
                string[] fileNames = System.IO.Directory.GetFiles(_failPath, "*.txt");
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(fileNames[i]))
                        {
                            _hasSentOrders.Add(fileNames[i]);
                        }
                    }
                }
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(fileNames[i]))
                        {
                            continue;
                        }
                    }
                    try
                    {
                        PostConsumption(fileNames[i]);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("[欢乐海岸]对接webservice调用失败。", ex);
                    }
                    lock (locker)
                    {
                        _hasSentOrders.Remove(fileNames[i]);
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Returns the path of the written file, or "" on any error. The name joins storecode,
        /// tillid, yyyyMMdd and hhmmss of the bill date, and WriteAllText replaces any file that
        /// already has that name.
        /// </summary>
        private static string Write2File(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList)
        {
            string datePart = consumption.BillDate.ToString("yyyyMMdd");
            string timePart = consumption.BillDate.ToString("hhmmss");
            string fileName = System.IO.Path.Combine(_rootFilePath, HappyBarConfig.Intance.storecode + HappyBarConfig.Intance.tillid + datePart + timePart + ".txt");
            try
            {
                if (!System.IO.Directory.Exists(_rootFilePath))
                {
                    System.IO.Directory.CreateDirectory(_rootFilePath);
                }

                System.Text.StringBuilder content = new System.Text.StringBuilder();
                content.Append(HappyBarConfig.Intance.storecode);
                content.Append("\t");
                content.Append(HappyBarConfig.Intance.tillid);
                content.Append("\t");
                content.Append(consumption.BillDate.ToString("yyyy/MM/dd"));
                content.Append("\t");
                content.Append(consumption.BillDate.ToString("HHmm"));
                content.Append("\t");
                // Substring(3) keeps the last five characters of yyyyMMdd, that is the final year
                // digit plus MMdd; after them comes ConsumptionId passed through PadBLeft(3, '0').
                string transId = "S" + datePart.Substring(3) + consumption.ConsumptionId.ToString().PadBLeft(3, '0');
                content.Append(transId);
                content.Append("\t");
                content.Append(HappyBarConfig.Intance.itemcode);
                content.Append("\t");
                content.Append("");
                content.Append("\t");
                // Payment type 1 fills the cash column and type 4 the coupon column, and all other
                // types are summed into the other column. For example, type 1 payments of 10 and
                // 5.5 give a cash column of 15.5.
                var cashPayment = paymentList.Where(a => a.PaymentTypeId == 1).Sum(a => a.PaymentMoney);
                content.Append(Math.Round(cashPayment, 2).ToString());
                content.Append("\t");
                var couponPayment = paymentList.Where(a => a.PaymentTypeId == 4).Sum(a => a.PaymentMoney);
                content.Append(Math.Round(couponPayment, 2).ToString());
                content.Append("\t");

                // A constant zero field sits between the coupon and other columns, and seven more
                // follow the other column.
                content.Append("0.00");
                content.Append("\t");

                var otherPayment = paymentList.Where(a => a.PaymentTypeId != 1 && a.PaymentTypeId != 4).Sum(a => a.PaymentMoney);
                content.Append(Math.Round(otherPayment, 2).ToString());
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");
                content.Append("0.00");
                content.Append("\t");

                // The last field sums every payment whatever its type, so before rounding it
                // equals cash plus coupon plus other; in the example above, a type 4 payment of 20
                // makes it 35.5.
                var receiveMoney = paymentList.Sum(a => a.PaymentMoney);
                content.Append(Math.Round(receiveMoney, 2).ToString());

                content.AppendLine();
                System.IO.File.WriteAllText(fileName, content.ToString());
            }
            catch (Exception ex)
            {
                // Returning "" tells PostData to skip the upload.
                LogUtil.Error("创建[欢乐海岸]对接接口文件目录[" + _rootFilePath + "]失败", ex);
                return "";
            }
            return fileName;
        }
    }
}
