/*
 * Reports settled bills to the TaldeNix mall link in two steps. PostConsumption turns a bill into
 * one comma-separated line and writes it to Transactions\TaldeNix\<SerialNumber>.txt. The static
 * PostTaldeNixData later reads the .txt files there and sends each line through the
 * FTPServiceSoapClient SOAP client. Files the service accepts are moved into a Success\yyyy-MM-dd
 * subfolder, and rejected ones stay in place for the next run. Both steps take their field values
 * from TaldeNixConfig.Intance, and a static flag set under a lock turns away a second
 * PostTaldeNixData call while one is running.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 商场:东海
    /// </summary>
    public class PostConsumption4TaldeNix : BasePostConsumption2ExternalSystem
    {
        /// <summary>
        /// Folder the bill files are written to; the static PostTaldeNixData builds the same path
        /// on its own.
        /// </summary>
        private string _rootFilePath;
        private Queue<string> _filter;
        private string _dataPath;

        public PostConsumption4TaldeNix()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4TaldeNix();
            _codeCreator = new TaldeNixExternalSysCodeCreator();
            ///创建数据文件夹
            _rootFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "TaldeNix");
            // A failure to create the folder is only logged, so construction still succeeds;
            // Write2File tries to create it again before each write.
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建东海商场对接接口文件目录[" + _rootFilePath + "]失败", ex);
            }

            _filter = SerializerUtil.DeserializeFormFileWithJSON<Queue<string>>(_dataPath);
            if (_filter == null)
            {
                _filter = new Queue<string>();
            }
        }

        private PostEndHandle4ExternalSys4TaldeNix _postEndHandle;
        public override IPostStaus2ExternalSystem PostEndHandle
        {
            get { return _postEndHandle; }
        }
        public override string ExternalSystemFlag
        {
            get { return "TaldeNix"; }
        }

        private IExternalSysCodeCreator _codeCreator;
        public override IExternalSysCodeCreator CodeCreator
        {
            get { return _codeCreator; }
        }

        public override bool Enabled
        {
            get { return TaldeNixConfig.Intance.isenable; }
        }

        /// <summary>
        /// Each call creates a new handle and stores it, so PostEndHandle afterwards returns this
        /// latest one.
        /// </summary>
        public override IPostStaus2ExternalSystem CreateHandle()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4TaldeNix();
            return _postEndHandle;
        }

        /// <summary>
        /// Only writes the bill to disk; PostTaldeNixData uploads it later. Returns null when
        /// reporting is off, the bill is null, or either amount is zero. A map is built only when
        /// the bill has no MapId yet, so one is created once per bill.
        /// </summary>
        public override ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption)
        {
            // For example, TotalAmount 120 with ActuallyAmount 0 returns null and writes no file.
            if (!this.Enabled || consumption == null || consumption.TotalAmount == decimal.Zero || consumption.ActuallyAmount == decimal.Zero)
            {
                return null;
            }

            ConsumptionExternalSysMapInfo map = null;
            // When MapId is already set the file is still written again to the same path, but null
            // is returned so no second map is made.
            if (string.IsNullOrWhiteSpace(consumption.MapId))
            {
                map = new ConsumptionExternalSysMapInfo()
                {
                    ConsumptionId = consumption.ConsumptionId,
                    ExternalCode = consumption.SerialNumber,
                    ExternalFlag = this.ExternalSystemFlag,
                    MapId = Guid.NewGuid().ToString(),
                };
            }
            // Write2File catches and logs its own errors, so the map is returned even when the
            // write fails.
            Write2File(consumption);
            return map;
        }

        /// <summary>
        /// Full paths of the files a run is handling, shared under locker with the per-file checks
        /// in PostTaldeNixData.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        private static Object locker = new Object();
        /// <summary>
        /// True while a PostTaldeNixData run is in progress; it is set under locker and cleared in
        /// the finally block.
        /// </summary>
        private static bool _isStarted = false;

        public static void PostTaldeNixData()
        {
            // Test-and-set under the lock lets only one run proceed; an overlapping call returns
            // at once instead of waiting.
            lock (locker)
            {
                if (_isStarted) return;
                else _isStarted = true;
            }


            try
            {
            // ExistsConfigFile is checked first, so with no config file Intance is not read here
            // at all.
            if (TaldeNixConfig.ExistsConfigFile && TaldeNixConfig.Intance.isenable)
            {
                //需要发送的数据文件列表
                var rootDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "TaldeNix");
                //将成功上传的数据文件转移的目录
                string successDir = Path.Combine(rootDir, "Success", DateTime.Now.Date.ToString("yyyy-MM-dd"));
                // The dated success folder is created at the start of each enabled run, even when
                // no file ends up being sent.
                if (!Directory.Exists(successDir)) Directory.CreateDirectory(successDir);
                // Only top-level .txt files are listed, so files already moved into Success are
                // not picked up again.
                string[] orderFiles = Directory.GetFiles(rootDir, "*.txt");

                // Every listed file is recorded before sending starts, and each is removed again
                // after its own attempt.
                foreach (var orderFile in orderFiles)
                {
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(orderFile))
                        {
                            _hasSentOrders.Add(orderFile);
                        }
                    }
                }

                foreach (var orderFile in orderFiles)
                {
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(orderFile))
                        {
                            continue;
                        }
                    }
                    string externalSystemUrl = string.Empty;
                    try
                    {
                        string postJson = File.ReadAllText(orderFile).Trim();
                        // A file that is empty or holds only whitespace is skipped and left in
                        // place.
                        if (postJson.Length == 0) continue;

                        System.IO.FileInfo file = new FileInfo(orderFile);
                        if (!file.Exists)
                        {
                            LogUtil.Error("上传接口数据文件:" + orderFile + "失败,原因：文件不存在"); ;
                        }
                        var client = new TaldeNixService.FTPServiceSoapClient("FTPServiceSoap", TaldeNixConfig.Intance.url);
                        // The whole line is sent as one string, and the returned bool alone
                        // decides whether the file counts as uploaded.
                        bool status = client.TransAddForSC(postJson);
                        ///商户编号,POS机编号,销售单号,商品编号,商品名称,销售价格,销售时间
                        var postDataArr = postJson.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // Only fields 2, 5 and 6 come from the sent line, and the length checks
                        // keep a short line from throwing. RemoveEmptyEntries drops empty fields,
                        // so an empty poscode shifts the product code into position 2.
                        externalSystemUrl = string.Format("向东海商场接口提交数据,商铺编号：{0}，POS编号：{1}，销售单号：{2}，商品编号：{3}，商品名称：{4}，销售价格：{5} 销售时间：{6}",
                            TaldeNixConfig.Intance.storecode, TaldeNixConfig.Intance.poscode, postDataArr.Length > 2 ? postDataArr[2] : "",
                            TaldeNixConfig.Intance.productcode, TaldeNixConfig.Intance.productname, postDataArr.Length > 5 ? postDataArr[5] : "",
                            postDataArr.Length > 6 ? postDataArr[6] : "");

                        if (status)
                        {
                            ///该文件已上传并且源路径不和目标路径一致，将其移除掉
                            var targetFilePath = Path.Combine(successDir, file.Name);
                            // The equality check avoids moving a file onto itself. An older copy
                            // with the same name is deleted first because FileInfo.MoveTo throws
                            // when the target exists.
                            if (!file.FullName.Equals(targetFilePath))
                            {
                                if (File.Exists(targetFilePath))
                                {
                                    File.Delete(targetFilePath);
                                }
                                file.MoveTo(targetFilePath);
                            }

                            LogUtil.Info(externalSystemUrl + "成功");
                        }
                        else
                        {
                            // A rejected file is neither moved nor deleted, so the next run sends
                            // it again.
                            LogUtil.Error(externalSystemUrl + "失败");
                        }
                        LogUtil.Info("东海商场上传数据" + postJson);
                    }
                    catch (Exception ex)
                    {
                        // If reading or the SOAP call threw, externalSystemUrl is still empty, so
                        // the log shows only the exception.
                        LogUtil.Error(externalSystemUrl + ",失败。", ex);
                    }

                    lock (locker)
                    {
                        _hasSentOrders.Remove(orderFile);
                    }
                    // Short pause between files, spacing out the requests to the service.
                    Thread.Sleep(50);
                }
            }
            }
            finally
            {
                // Runs however the body ends, including when the config check fails, so a later
                // call can start a new run.
                _isStarted = false;
            }
        }

        #region 文件处理

        /// <summary>
        /// 将销售数据写到文件中
        /// </summary>
        /// <param name="consumption"></param>
        private void Write2File(ConsumptionSettlement consumption)
        {
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }

                // The serial number is the file name, so writing the same bill again overwrites
                // its earlier file instead of adding one.
                string saveFilePath = Path.Combine(_rootFilePath, consumption.SerialNumber + ".txt");
                var postJosn = getPostStr(consumption);
                // Errors here and in getPostStr, such as a null config value reaching Trim, are
                // caught below and only logged.
                File.WriteAllText(saveFilePath, postJosn, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建东海商城对接接口文件目录[" + _rootFilePath + "]失败", ex);
            }
        }

        /// <summary>
        /// 获取请求数据字符串
        /// 商铺编号,POS机编号,销售单号,商品编号,商品名称,销售价格,销售时间
        /// </summary>
        /// <param name="consumption"></param>
        /// <returns></returns>
        private string getPostStr(ConsumptionSettlement consumption)
        {
            // Seven fields in this order: store, POS, bill number, product code, product name,
            // amount, sale time. For example, storecode S1, poscode P1, bill 1001, productcode 01
            // and productname Food give S1,P1,1001,01,Food,<amount>,<SaleDate>.
            string billCode = consumption.SerialNumber;
            decimal price = consumption.ActuallyAmount;

            StringBuilder str = new StringBuilder();
            str.Append(TaldeNixConfig.Intance.storecode.Trim());
            str.Append(",");
            str.Append(TaldeNixConfig.Intance.poscode.Trim());
            str.Append(",");
            str.Append(billCode.Trim());
            str.Append(",");
            str.Append(TaldeNixConfig.Intance.productcode.Trim());
            str.Append(",");
            str.Append(TaldeNixConfig.Intance.productname.Trim());
            str.Append(",");
            // ActuallyAmount is sent, not TotalAmount, after CommonUtil.ToFixed with 2 places.
            str.Append(CommonUtil.ToFixed(price, 2).ToString());
            str.Append(",");
            // SaleDate is appended through the default StringBuilder append, with no format given
            // here.
            str.Append(consumption.SaleDate);
            return str.ToString();
        }
        #endregion
    }
}
