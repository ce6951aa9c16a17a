/*
 * Turns one business day's bills into a comma-separated text file under Transactions\AIC and sends
 * such files as text through a SOAP client's TrasAdd call. Depending on the result, each file is
 * then moved into SuccessPath or FailPath. PostConsumption(ConsumptionExternalDTO) writes the file
 * and then calls PostAICData(0); PostAICData with another value resends what is in FailPath.
 * Static state shared under locker stops a second sender while an upload runs: a list of queued
 * paths and the _isStarted flag. A file skipped this way stays where it is for a later run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostConsumption4AIC
    {
        #region variable
        
        /// <summary>
		/// 中台文件夹地址
		/// </summary>
        private static string _rootFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "AIC");
        /// <summary>
		/// 上传失败文件夹
		/// </summary>
        private static string _failPath = Path.Combine(_rootFilePath, "FailPath");
		/// <summary>
		/// 上传成功文件夹
		/// </summary>
        private static string _successPath = Path.Combine(_rootFilePath, "SuccessPath");

        #region up data file
        /// <summary>
        /// 已经发送了的文件路径
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        /// <summary>
		/// 上传锁，是否正在上传数据
		/// </summary>
        private static object locker = new object();
        /// <summary>
		/// 当前线程是否已启动
		/// </summary>
        private static bool _isStarted = false;
        #endregion up data file

        #endregion variable

        #region 创建数据文件
        /// <summary>
        /// 调用FTP向AIC分发数据(当前日期账数据)
        /// </summary>
        /// <param name="currentDateConsumptionDT">当前日期账数据</param>
        public static void PostConsumption(ConsumptionExternalDTO currentDateConsumptionDT)
        {
            if (currentDateConsumptionDT == null)
            {
                return;
            }
            if (!Directory.Exists(_rootFilePath))
            {
                Directory.CreateDirectory(_rootFilePath);
            }
            try
            {
                #region 查询所有的账单信息和账单支付信息

                List<ConsumptionInfo> consumptionList = currentDateConsumptionDT.Consumptions;
                List<ConsumptionPaymentInfo> allConsumptionPaymentList = currentDateConsumptionDT.Payments;

                // An empty bill or payment list gives no file and no upload attempt; a null list
                // throws here and ends in the catch below.
                if (consumptionList.Count == 0 || allConsumptionPaymentList.Count == 0)
                {
                    return;
                }
                #endregion 
                // The business date, not the current date, names the file, so repeated calls for
                // one business date append to the same file until it is moved, e.g. store code S1
                // gives S1 + eight date digits + 01.txt.
                string nowdate = currentDateConsumptionDT.BusinessDate.ToString("yyyyMMdd");

                //文件名规则：中台文件夹地址+门店编号流水号（规则：当前日期在前边）+ .txt
                string orderFileName = Path.Combine(_rootFilePath, AICConfig.Intance.storecode + nowdate + "01.txt");

                foreach (ConsumptionInfo consumption in consumptionList)
                {
                    // Sums SaleIncome over the payments with this ConsumptionId; bills whose total
                    // is exactly zero are left out.
                    decimal payment = allConsumptionPaymentList.FindAll(a => a.ConsumptionId == consumption.ConsumptionId).Sum(a => a.SaleIncome);
                    if (payment == 0)
                    {
                        continue;
                    }
                    //流水号规则：截取流水号第3~6位和第13~16位
                    string newserialnumber = consumption.SerialNumber.Substring(2, 4) + consumption.SerialNumber.Substring(12, 4);
                    // One line per bill: store code, POS code, short serial, item code, item name,
                    // amount, and bill time to the minute.
                    StringBuilder aic = new StringBuilder(string.Empty);
                    aic.Append(AICConfig.Intance.storecode);
                    aic.Append(",");
                    aic.Append(AICConfig.Intance.poscode);
                    aic.Append(",");
                    // The short serial is characters 3-6 plus 13-16, e.g. ABCDEFGHIJKLMNOP gives
                    // CDEFMNOP; a serial under 16 characters throws, ending the remaining bills
                    // and the upload through the catch below.
                    aic.Append(newserialnumber);
                    aic.Append(",");
                    aic.Append(AICConfig.Intance.itemcode);
                    aic.Append(",");
                    aic.Append(AICConfig.Intance.itemname);
                    aic.Append(",");
                    // Any comma is stripped from the amount text so it cannot add a field to the
                    // line.
                    aic.Append(payment.ToString().Replace(",", ""));
                    aic.Append(",");
                    aic.Append(consumption.BillDate.ToString("yyyy-MM-dd HH:mm"));
                    aic.AppendLine();

                    File.AppendAllText(orderFileName, aic.ToString());

                }
                // 生成文件后就启动执行数据文件上传动作
                PostAICData(0);// 正常账单上传
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建[星河购物中心]数据接口文件生成失败", ex);
            }
        }

        #endregion 创建数据文件

        #region 线程上传数据文件
        /// <summary>
        /// 启动执行数据文件上传动作
        /// </summary>
        /// <param name="posType">上传文件类型(正常文件上传/失败文件重传)</param>
        public static void PostAICData(int posType)
        {
            // Needs both a config file on disk and isenable; the data file above is still written
            // when sending is off.
            if (AICConfig.ExistsConfigFile == false || AICConfig.Intance.isenable == false)
            {
                return;
            }
            // 0 picks new files in the root folder, any other value resends from FailPath;
            // GetFiles is not recursive, so the subfolders are not read by a normal run.
            string uploadfilepath = posType == 0 ? _rootFilePath : _failPath;   //需要上传的文件地址
            if (!Directory.Exists(uploadfilepath))
            {
                return;
            }

            string[] uploadfilelist = Directory.GetFiles(uploadfilepath, "*.txt");
            // 把需要发送的消息添加到队列中
            foreach (string order in uploadfilelist)
            {
                // Queues each found path once, even when concurrent calls find the same file.
                lock (locker)
                {
                    if (!_hasSentOrders.Contains(order))
                    {
                        _hasSentOrders.Add(order);
                    }
                }
            }
            // 循环待发送的消息，并判断是否已经发送并删除
            foreach (string order in uploadfilelist)
            {
                lock (locker)
                {
                    if (!_hasSentOrders.Contains(order))
                    {
                        continue;
                    }
                }
                try
                {
                    // If another upload holds _isStarted, this returns without sending and the
                    // file stays in place for the next run.
                    PostConsumption(order);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("[星河购物中心]对接FTP调用失败。", ex);
                }
                lock (locker)
                {
                    // Removed whether the send succeeded, failed or was skipped, so the file can
                    // be queued again later.
                    _hasSentOrders.Remove(order);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
		///（线程上传）上传数据文件
		/// </summary>
        private static void PostConsumption(string fileName)
        {
            // Allows one upload at a time across threads: a quick check without the lock, a second
            // check inside it before setting the flag, and a reset in finally.
            if (_isStarted)
            {
                return;
            }
            lock (locker)
            {
                if (_isStarted)
                {
                    return;
                }
                _isStarted = true;
            }
            string uploadfail2errorlog = "向[星河购物中心]上传数据文件：{0},";  //上传失败提示语
            try
            {
                FileInfo file = new FileInfo(fileName);
                if (file.Exists == false)
                {
                    LogUtil.Error(uploadfail2errorlog + "失败,原因：文件不存在");
                }
                string fileContent = File.ReadAllText(fileName).Trim();
                DALLALIN.RMS.Services.AICService.FTPServiceSoapClient ftpClient = new AICService.FTPServiceSoapClient("AIC", AICConfig.Intance.url);
                // True counts as success; an exception from the call skips both moves, leaving the
                // file where it was.
                if (ftpClient.TrasAdd(fileContent))
                {
                    if (!Directory.Exists(_successPath))
                    {
                        Directory.CreateDirectory(_successPath);
                    }
                    string movePath = Path.Combine(_successPath, file.Name);    //数据文件在传成功文件夹的地址：中转站文件地址+传成功文件夹+文件名

                    // 数据文件上传成功：创建传成功文件夹，并移动文件至文件夹SuccessPath下 
                    if (!file.FullName.Equals(movePath))
                    {
                        // If the file already sits at the target, nothing moves; on a name clash
                        // five characters are cut from the path and a number from 10 to 98 plus
                        // .txt is added, e.g. ABCD.txt becomes ABC57.txt.
                        if (File.Exists(movePath)) //判断是否存在同名文件
                        {
                            //存在则修改文件夹下的文件名（文件名+2位随机数）
                            movePath = movePath.Substring(0, movePath.Length - 5) + new Random().Next(10, 99) + ".txt";
                            
                        }
                        file.MoveTo(movePath);
                    }
                    LogUtil.Info(string.Format(uploadfail2errorlog, movePath) + "成功");
                }
                else
                {
                    // 数据文件上传失败：返回false，创建失败文件夹，并移动文件至文件夹FailPath下
                    if (!Directory.Exists(_failPath))
                    {
                        Directory.CreateDirectory(_failPath);
                    }
                    // A resend from FailPath that fails again finds the file already at this path,
                    // so it stays unmoved.
                    string movePath = Path.Combine(_failPath, file.Name);  //格式：中转站文件地址+传失败文件夹+文件名
                    if (!file.FullName.Equals(movePath))
                    {
                        if (File.Exists(movePath))//判断是否存在同名文件
                        {
                            //存在则修改文件夹下的文件名（文件名+2位随机数）
                            movePath = movePath.Substring(0, movePath.Length - 5) + new Random().Next(10, 99) + ".txt";
                        }
                        file.MoveTo(movePath);
                    }
                    LogUtil.Error(string.Format(uploadfail2errorlog, movePath) + "失败");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(uploadfail2errorlog + "失败", ex);
            }
            finally
            {
                // Cleared even after an error so later uploads are not blocked.
                _isStarted = false;
            }
        }
        #endregion
    }
}
