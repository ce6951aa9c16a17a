/*
 * Exports one business day's consumptions as comma-separated lines into a per-store, per-date text
 * file under Transactions/HJDC, then uploads text files to the FTP folder named in HJDCConfig. The
 * public PostConsumption appends lines and calls PostHJDCData(0). That method gives each
 * root-folder file a timestamped name and uploads it, while any other argument retries the files
 * in FailPath instead. The private PostConsumption does the upload and moves the file into
 * SuccessPath or FailPath according to the result. The static _hasSentOrders list and _isStarted
 * flag, guarded by locker, are shared by every caller.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostConsumption4HJDC
    {
        //文件根目录
        private static string _rootFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "HJDC");

        //发送失败的文件目录
        private static string _failPath = System.IO.Path.Combine(_rootFilePath, "FailPath");

        //发送成功的文件目录
        private static string _successPath = System.IO.Path.Combine(_rootFilePath, "SuccessPath");

        /// <summary>
        /// Holds the file paths claimed by running PostHJDCData passes; each path is removed after
        /// its upload attempt, whatever the outcome.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        private static object locker = new object();

        /// <summary>
        /// Set while an upload is in progress; a caller that finds it set returns at once, leaving
        /// its file where it is.
        /// </summary>
        private static bool _isStarted = false;

        /// <summary>
        /// Returns without writing anything for a null DTO, or when either the consumption list or
        /// the payment list is empty.
        /// </summary>
        public static void PostConsumption(ConsumptionExternalDTO currentDateConsumptionDT)
        {
            if (currentDateConsumptionDT == null)
            {
                return;
            }
            if (!System.IO.Directory.Exists(_rootFilePath))
            {
                System.IO.Directory.CreateDirectory(_rootFilePath);
            }

            try
            {
                var consumptions = currentDateConsumptionDT.Consumptions;
                var payments = currentDateConsumptionDT.Payments;
                if (consumptions.Count == 0 || payments.Count == 0)
                {
                    return;
                }
                string datePart = currentDateConsumptionDT.BusinessDate.ToString("yyyyMMdd");

                // The name has the form storecode_yyyyMMdd_LIST.txt. AppendAllText creates the
                // file if needed, and PostHJDCData(0) renames it afterwards, so a later call for
                // the same date starts a new file.
                string fileName = System.IO.Path.Combine(_rootFilePath, HJDCConfig.Intance.storecode + "_" + datePart + "_LIST.txt");

                foreach (var consumption in consumptions)
                {
                    // The sale income of a consumption is the sum of SaleIncome over its matching
                    // payments; consumptions whose total is zero produce no line.
                    var saleincome = payments.FindAll(a => a.ConsumptionId == consumption.ConsumptionId).Sum(a => a.SaleIncome);
                    if (saleincome == 0) continue;
                    string serialNumber = consumption.SerialNumber;
                    // Serials longer than 16 characters are cut to 16 and given a random suffix
                    // from 100 to 998, since Next's upper bound is exclusive. This gives 19
                    // characters in all.
                    if (serialNumber.Length > 16)
                    {
                        serialNumber = serialNumber.Substring(0, 16) + new Random().Next(100, 999);
                    }

                    // The line layout is till id, serial, bill time, amount, item code, the
                    // constant "01", an empty field, then a trailing comma.
                    System.Text.StringBuilder content = new System.Text.StringBuilder();
                    content.Append(HJDCConfig.Intance.tillid);
                    content.Append(",");
                    content.Append(serialNumber);
                    content.Append(",");
                    content.Append(consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    content.Append(",");
                    // Commas are stripped from the formatted amount so that it cannot split into
                    // two fields.
                    content.Append(saleincome.ToString().Replace(",", ""));
                    content.Append(",");
                    content.Append(HJDCConfig.Intance.itemcode);
                    content.Append(",");
                    content.Append("01");
                    content.Append(",");
                    content.Append("");
                    content.Append(",");

                    content.AppendLine();
                    System.IO.File.AppendAllText(fileName, content.ToString());

                }

                PostHJDCData(0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建[和记地产集团]数据接口文件生成失败", ex);
            }
        }

        /// <summary>
        /// Does nothing unless the config file exists and isenable is true. A posType of 0 scans
        /// the root folder, and any other value scans FailPath.
        /// </summary>
        public static void PostHJDCData(int posType)
        {
            if (HJDCConfig.ExistsConfigFile && HJDCConfig.Intance.isenable)
            {
                string fileDir = posType == 0 ? _rootFilePath : _failPath;
                if (!System.IO.Directory.Exists(fileDir))
                {
                    return;
                }
                string[] fileNames = System.IO.Directory.GetFiles(fileDir, "*.txt");
                // First every file found is claimed in the shared list. The second loop then skips
                // any path no longer listed, for example one another pass has already attempted
                // and removed.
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
                        if (posType == 0)
                        {
                            // Root-folder files are renamed to storecode_yyyyMMddHHmmss_LIST.txt
                            // before upload; a failed rename is caught and logged below like a
                            // failed upload.
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileNames[i]);
                            if (fileInfo.Exists)
                            {
                                string billtime = DateTime.Now.ToString("yyyyMMddHHmmss");
                                string fileName = System.IO.Path.Combine(_rootFilePath, HJDCConfig.Intance.storecode + "_" + billtime + "_LIST.txt");
                                fileInfo.MoveTo(fileName);
                                PostConsumption(fileName);
                            }
                        }
                        else
                        {
                            PostConsumption(fileNames[i]);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("[和记地产集团]对接FTP调用失败。", ex);
                    }
                    // Runs after both success and a caught exception, so the path can be claimed
                    // again by a later pass.
                    lock (locker)
                    {
                        _hasSentOrders.Remove(fileNames[i]);
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Uploads a single file. If another upload holds _isStarted, this call returns without
        /// touching the file, and the flag is checked again under the lock.
        /// </summary>
        private static void PostConsumption(string fileName)
        {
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
                        return;
                    }
                }
                // Trailing slashes are trimmed from ftpservice before one "/" and ftpdir are
                // added, so a service value with or without a final slash gives the same URL.
                string ftpURL = HJDCConfig.Intance.ftpservice.TrimEnd('/') + "/" + HJDCConfig.Intance.ftpdir;
                string msg = string.Format("向[和记地产集团]FTP地址：{0} 发送文件{1}", ftpURL, fileName);
                try
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                    if (!fileInfo.Exists)
                    {
                        LogUtil.Error(msg + "失败,原因：文件不存在");
                    }
                    bool result = CRMAPIUtil.CallRemotingFTPUpload(ftpURL, HJDCConfig.Intance.ftpuserid, HJDCConfig.Intance.ftppassword, fileInfo);
                    // On success the file goes to SuccessPath, and on failure to FailPath, unless
                    // it is already there; so a file retried from FailPath that fails again stays
                    // in place.
                    if (result)
                    {
                        if (!System.IO.Directory.Exists(_successPath))
                        {
                            System.IO.Directory.CreateDirectory(_successPath);
                        }
                        string successFile = System.IO.Path.Combine(_successPath, fileInfo.Name);
                        if (!fileInfo.FullName.Equals(successFile))
                        {
                            fileInfo.MoveTo(successFile);
                        }
                        LogUtil.Info(msg + "成功");
                    }
                    else
                    {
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
                    // Clearing the flag in finally lets the next caller upload even after an
                    // exception.
                    _isStarted = false;
                }
            }
        }
    }
}
