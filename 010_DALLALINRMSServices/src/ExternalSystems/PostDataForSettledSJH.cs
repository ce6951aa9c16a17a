/*
 * Turns each settled bill into three comma-separated lines, one each for a main, a detail and a
 * pay file, appended to per-day files named after the store code and bill date.
 * PostDataForDaySettlement adds the current time to the names of the day's files and sends every
 * .txt in the root folder over FTP. PostFailData sends the files waiting in FailPath. After an
 * attempt, each file is moved to SuccessPath or FailPath. The claimed-name list, the lock and the
 * _isStarted flag are static, so they are shared by every instance.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using System.Linq;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledSJH : INewExternalDataForSettled
    {
        public bool IsEnabled
        {
            get
            {
                // Reports enabled only when the config file exists and its isenable flag is true.
                return SJHConfig.ExistsConfigFile && SJHConfig.Intance.isenable;
            }
        }

        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            // A missing config file yields a default config with isenable false, so the method
            // also returns here in that case.
            if (!SJHConfig.Intance.isenable || consumption == null || paymentList.Count == 0) return;

            //创建文件
            if (!System.IO.Directory.Exists(_rootFilePath))
            {
                System.IO.Directory.CreateDirectory(_rootFilePath);
            }

            try
            {
                //商场文件格式为【门市编号_交易日期_交易类别_文件类别.txt】
                //文件类别分为：MAIN  DETAIL  PAY（主档,明细档,付款档)  
                var dt = consumption.BillDate.ToString("yyyyMMdd");
                var mainFilePath = System.IO.Path.Combine(_rootFilePath, SJHConfig.Intance.storecode + "_" + dt + "_MAIN.txt");
                var detailFilePath = System.IO.Path.Combine(_rootFilePath, SJHConfig.Intance.storecode + "_" + dt + "_DETAIL.txt");
                var payFilePath = System.IO.Path.Combine(_rootFilePath, SJHConfig.Intance.storecode + "_" + dt + "_PAY.txt");

                //需要去掉不算入银联会员卡的discount payment
                var paymentPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList();
                // Payments of pattern type 32, type 16, or system type 128 with third-party type 3
                // count as discounts. For each one, PaymentMoney minus SaleIncome is subtracted
                // from the total. Example: cash 100/100 plus a type-32 payment of 20/5 gives a
                // discount of 15 and a total of 120 − 15 = 105.
                var patterns = paymentPatterns.FindAll(a => a.PaymentPatternType == 32
                    || a.PaymentPatternType == 16
                    || (a.PaymentPatternType == 128 && a.IsSystem == 1 && a.ThirdPaymentType == 3));
                var patternIds = patterns.Select(a => a.PaymentPatternId);
                var discountTotalMoney = paymentList.Where(a => patternIds.Contains(a.PaymentTypeId)).Sum(a => a.PaymentMoney - a.SaleIncome); //折扣类的金额

                var allPaymentMoney = paymentList.Sum(a => a.PaymentMoney);
                allPaymentMoney = allPaymentMoney - discountTotalMoney;
                // A positive total gives operation type 1, while zero or negative gives 3. The
                // amount is then written without its sign, so a total of −30 is written as type 3
                // with amount 30.
                var OperationType = allPaymentMoney > 0 ? 1 : 3;
                allPaymentMoney = Math.Abs(allPaymentMoney);

                var BillNo = consumption.SerialNumber;
                // Serial numbers longer than 16 characters are cut to 16 and given a random
                // 100–998 suffix, making 19 characters. The same bill therefore gets a different
                // number each time it is written.
                if (BillNo.Length > 16)
                {
                    BillNo = BillNo.Substring(0, 16) + new Random().Next(100, 999);
                }

                //生成主档
                System.Text.StringBuilder tmpContent = new System.Text.StringBuilder();
                tmpContent.Append(SJHConfig.Intance.storecode);
                tmpContent.Append(",");
                tmpContent.Append(SJHConfig.Intance.tillid);
                tmpContent.Append(",");
                tmpContent.Append(BillNo);
                tmpContent.Append(",");
                tmpContent.Append(OperationType);
                tmpContent.Append(",");
                tmpContent.Append(consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss"));
                tmpContent.Append(",");
                // Any comma in a numeric text is removed so the value cannot split the
                // comma-separated line.
                tmpContent.Append(allPaymentMoney.ToString().Replace(",", ""));
                tmpContent.Append(",");
                tmpContent.Append(Math.Abs(consumption.PreferentialAmount).ToString().Replace(",", ""));
                tmpContent.Append(",");
                tmpContent.Append(BillNo);
                tmpContent.Append(",");
                tmpContent.Append(1);
                tmpContent.Append(",");
                tmpContent.Append(paymentList.Count);
                tmpContent.Append(",");
                tmpContent.Append("0");
                tmpContent.Append(",");
                tmpContent.Append("");
                tmpContent.AppendLine();

                //生成细项暂时为RMS的账单总金额、折扣金额
                var itemCode = SJHConfig.Intance.itemcode;
                // One detail line per bill with line number 00001 and the configured item code. It
                // carries gross = amount + absolute preferential, quantity 1, the net amount and
                // the discount.
                System.Text.StringBuilder tmpDetailContent = new System.Text.StringBuilder();
                tmpDetailContent.Append(SJHConfig.Intance.storecode);
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(SJHConfig.Intance.tillid);
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(BillNo);
                tmpDetailContent.Append(",");
                tmpDetailContent.Append("00001");
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(itemCode);
                tmpDetailContent.Append(",");
                tmpDetailContent.Append((allPaymentMoney + Math.Abs(consumption.PreferentialAmount)).ToString().Replace(",", ""));
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(1);
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(allPaymentMoney.ToString().Replace(",", ""));
                tmpDetailContent.Append(",");
                tmpDetailContent.Append(Math.Abs(consumption.PreferentialAmount).ToString().Replace(",", ""));
                tmpDetailContent.Append(",");
                tmpDetailContent.Append("");
                tmpDetailContent.AppendLine();

                //生成付款档
                System.Text.StringBuilder tmpPayContent = new System.Text.StringBuilder();
                tmpPayContent.Append(SJHConfig.Intance.storecode);
                tmpPayContent.Append(",");
                tmpPayContent.Append(SJHConfig.Intance.tillid);
                tmpPayContent.Append(",");
                tmpPayContent.Append(BillNo);
                tmpPayContent.Append(",");
                // The pay line takes the id and type code of the first payment only but carries
                // the bill's whole amount, so a bill with several payments still gets one pay
                // line.
                tmpPayContent.Append(paymentList[0].PaymentId);
                tmpPayContent.Append(",");
                tmpPayContent.Append(GetPayTypeCode(paymentList[0].PaymentTypeId));
                tmpPayContent.Append(",");
                tmpPayContent.Append(allPaymentMoney.ToString().Replace(",", ""));
                tmpPayContent.Append(",");
                tmpPayContent.Append("");
                tmpPayContent.AppendLine();

                // Appends create the files on first use. Any exception while building or writing
                // is logged and not thrown.
                System.IO.File.AppendAllText(mainFilePath, tmpContent.ToString());
                System.IO.File.AppendAllText(detailFilePath, tmpDetailContent.ToString());
                System.IO.File.AppendAllText(payFilePath, tmpPayContent.ToString());
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建[世纪汇商场]数据接口文件生成失败", ex);
            }
        }

        private static string GetPayTypeCode(int payTypeId)
        {
            // Type 1 maps to "01", type 4 to "02", and every other type to "06"; the initial value
            // is overwritten in each branch.
            String RMSPAYCODE = "01";
            switch (payTypeId)
            {
                case 1:  //现金
                    RMSPAYCODE = "01";
                    break;
                case 4: //信用卡
                    RMSPAYCODE = "02";
                    break;
                default:
                    RMSPAYCODE = "06";//其他
                    break;
            }
            return RMSPAYCODE;
        }

        public void PostFailData()
        {
            // Sends only the files waiting in FailPath, without renaming them.
            PostData(SJHConfig.PostType.HistoryData);
        }

        public void PostDataForDaySettlement()
        {
            // Adds the time to the current files' names, then sends everything in the root folder.
            PostData(SJHConfig.PostType.CurrData);
        }

        private static string _rootFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "SJH");
        private static string _failPath = System.IO.Path.Combine(_rootFilePath, "FailPath");
        private static string _successPath = System.IO.Path.Combine(_rootFilePath, "SuccessPath");
        /// <summary>
        /// Names listed by a PostData call; a file is skipped if its name has already been removed
        /// from this list.
        /// </summary>
        private static List<String> _hasSentOrders = new List<string>();
        private static object locker = new object();
        /// <summary>
        /// Set while one FTP upload is in progress, across all callers.
        /// </summary>
        private static bool _isStarted = false;

        /// <summary>
        /// 推送数据
        /// </summary>
        private void PostData(SJHConfig.PostType posType)
        {
            //只有配置文件存在且启用时才执行上传任务
            if (!SJHConfig.ExistsConfigFile || !SJHConfig.Intance.isenable) return;

            //获取目录下文件
            var postPath = posType == SJHConfig.PostType.CurrData ? _rootFilePath : _failPath;
            if (!System.IO.Directory.Exists(postPath))
            {
                return;
            }

            //重命名（当前数据）
            if (posType == SJHConfig.PostType.CurrData) //仅针对当前数据有日期等变化的情况，调用接口补传数据时，不需要进行修改名称
            {
                var files = System.IO.Directory.GetFiles(postPath, "*.txt");
                foreach (var fileName in files)
                {
                    //原始文件格式：Z1_20180104_MAIN.TXT
                    var originFiles = fileName.Split("_");
                    if (originFiles.Length != 3 || originFiles[1].Length != 8) continue;

                    //文件名调整为：Z1_20180104101200_MAIN.TXT
                    DateTime now = DateTime.Now;
                    var hhmmss = now.ToString("HHmmss");
                    var newFileName = $"{originFiles[0]}_{originFiles[1]}{hhmmss}_{originFiles[2]}";

                    System.IO.FileInfo newFile = new System.IO.FileInfo(fileName);
                    // Because the first part carries the directory, the renamed file stays in the
                    // same folder.
                    newFile.MoveTo(newFileName);
                }
            }
            //获取更新后的文件
            var newlyFifles = System.IO.Directory.GetFiles(postPath, "*.txt");
            //添加读取通知
            lock (locker)
            {
                foreach (var fileName in newlyFifles)
                {
                    if (!_hasSentOrders.Contains(fileName))
                    {
                        _hasSentOrders.Add(fileName);
                    }
                }
            }

            foreach (var fileName in newlyFifles)
            {
                //判断文件是否被读取
                lock (locker)
                {
                    // A name already removed by an overlapping call that finished its attempt is
                    // skipped here.
                    if (!_hasSentOrders.Contains(fileName)) continue;
                }

                try
                {
                    PostConsumption(fileName);
                }
                catch (Exception ex)
                {
                    LogUtil.Error($"[世纪汇商场]对接FTP调用失败。", ex);
                }
                lock (locker)
                {
                    // Removed after each attempt whatever the outcome; a failed file has already
                    // been moved to FailPath by PostConsumption.
                    _hasSentOrders.Remove(fileName);
                }

                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The check on _isStarted, repeated under the lock, lets only one upload run at a time. A
        /// call that arrives during another upload returns at once, leaving its file where it is
        /// for a later run. The finally block clears the flag.
        /// </summary>
        private static void PostConsumption(String fileName)
        {
            if (_isStarted)
                return;
            lock (locker)
            {
                if (_isStarted)
                    return;
                _isStarted = true;
            }
            // Trailing slashes are trimmed from the server address before "/" and the configured
            // directory are added.
            var uri = SJHConfig.Intance.ftpservice.TrimEnd('/') + "/" + SJHConfig.Intance.ftpdir;
            var url = $"向[世纪汇商场]FTP地址：{uri} 发送文件{fileName}";
            try
            {
                var file = new System.IO.FileInfo(fileName);
                if (!file.Exists)
                {
                    LogUtil.Error($"{url}失败,原因：文件不存在");
                }
                bool result = CRMAPIUtil.CallRemotingFTPUploadSSL(uri, SJHConfig.Intance.ftpuserid, SJHConfig.Intance.ftppassword, file);

                if (result)
                {
                    //移动文件
                    if (!System.IO.Directory.Exists(_successPath))
                    {
                        System.IO.Directory.CreateDirectory(_successPath);
                    }
                    var newFileName = System.IO.Path.Combine(_successPath, file.Name);
                    // The path comparison skips the move when the file is already in the target
                    // folder, as when a file from FailPath fails again. FileInfo.MoveTo throws if
                    // a file of that name already exists there; the catch below logs that.
                    if (!file.FullName.Equals(newFileName))
                    {
                        file.MoveTo(newFileName);
                    }
                    LogUtil.Info($"{url}成功");
                }
                else
                {
                    //移动文件
                    if (!System.IO.Directory.Exists(_failPath))
                    {
                        System.IO.Directory.CreateDirectory(_failPath);
                    }
                    var newFileName = System.IO.Path.Combine(_failPath, file.Name);
                    if (!file.FullName.Equals(newFileName))
                    {
                        file.MoveTo(newFileName);
                    }
                    LogUtil.Error($"{url}失败");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"{url}失败", ex);
            }
            finally
            {
                _isStarted = false;
            }
        }
    }
}
