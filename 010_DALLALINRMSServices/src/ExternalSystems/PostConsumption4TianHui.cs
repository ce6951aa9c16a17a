/*
 * Builds one day's sales as 24 hourly XML summaries and delivers them to the mall endpoint
 * configured in TianHuiConfig. PostConsumption totals payments and dish quantities per hour, then
 * in a background task either stores the XML through ExternalSystemBiz or writes it to a
 * date-named file and posts it as a multipart upload. PostTianHuiData retries any .xml files left
 * in the shared folder. ServicePostTianHuiData re-sends rows read from ExternalSystemBiz and marks
 * each successful row. An upload counts as successful when the response contains "success" in any
 * letter case; only then is the file deleted, so failed files stay in place for the next retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business;
using System.IO;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 提交账单到天汇广场
    /// </summary>
    public class PostConsumption4TianHui 
    {
        /// <summary>
        /// Folder for the generated XML files, shared by all three methods; PostTianHuiData lists
        /// the same folder through its own Path.Combine.
        /// </summary>
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory , "Transactions\\TianHui");
        /// <summary>
        /// 已提交的账单
        /// </summary>
        private static List<String> _hasSentOrders = new List<string>();
        /// <summary>
        /// 线程锁
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// 账单上传
        /// </summary>
        public static void PostConsumption(ConsumptionExternalDTO currentDateConsumptionDT)
        {
            // A null input returns without creating the folder or sending anything.
            if (currentDateConsumptionDT == null) return;

            //创建目录
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            List<ConsumptionInfo> consumptions = currentDateConsumptionDT.Consumptions;
            List<ConsumptionPaymentInfo> paymentList = currentDateConsumptionDT.Payments;
            List<OrderDishInfo> dishes = currentDateConsumptionDT.OrderDishes;

            // If any of the three lists is empty, nothing is built or sent; for example, a day
            // with bills but no dish rows produces no file.
            if (consumptions.Count == 0 || paymentList.Count == 0 || dishes.Count == 0) return;
            // The day comes from the date part of the last consumption's BillDate. All 24 slots
            // are offsets from that midnight, so bills dated on another day fall outside every
            // slot and are not counted.
            DateTime saleDate = consumptions[consumptions.Count - 1].BillDate.Date;

            string Floor = TianHuiConfig.Intance.Floor;
            string ShopNo = TianHuiConfig.Intance.ShopNo;
            string ContractNo = TianHuiConfig.Intance.ContractNo;

            // 24小时交易数据
            int hours = 24;

            XDocument xmlDoc = new XDocument();
            XElement salesNode = new XElement("Sales");
            xmlDoc.AddFirst(salesNode);

            // Always emits exactly 24 HourlySales nodes, including hours with no bills, which
            // report an amount of 0 and a quantity of 0.
            for (int i = 0; i < hours; i++)
            {
                DateTime startDate = saleDate.AddHours(i);
                DateTime endDate = saleDate.AddHours(i + 1).AddSeconds(-1);
                // Example for i = 13: startDate is 13:00:00, endDate is 13:59:59 and is used only
                // as the displayed upper bound, and _endDate is 14:00:00, the exclusive filter
                // bound. A bill at 13:59:59.5 therefore still counts in this slot.
                DateTime _endDate = saleDate.AddHours(i + 1);

                decimal TotalAmt = 0;
                int ItemQty = 0;

                long[] consumptionIds = consumptions.FindAll(a => a.BillDate >= startDate && a.BillDate < _endDate).Select(a => a.ConsumptionId).ToArray();
                if (consumptionIds.Length > 0)
                {
                    // The amount is the sum of SaleIncome over payments whose ConsumptionId falls
                    // in this hour. The quantity sums DishNum over dishes whose DiningOrderId
                    // matches those ids, and the int cast drops any fractional part.
                    TotalAmt = paymentList.FindAll(a => consumptionIds.Contains(a.ConsumptionId)).Sum(a => a.SaleIncome);
                    ItemQty = (int)dishes.FindAll(a => consumptionIds.Contains(a.DiningOrderId)).Sum(a => a.DishNum);
                }

                XElement thisNode = new XElement("HourlySales");
                thisNode.Add(new XElement("Floor", new XCData(Floor)));
                thisNode.Add(new XElement("ShopNo", new XCData(ShopNo)));
                thisNode.Add(new XElement("ContractNo", new XCData(ContractNo)));
                thisNode.Add(new XElement("Currency", new XCData("RMB")));
                thisNode.Add(new XElement("TransactionDateFr", new XCData(startDate.ToString("yyyy-MM-dd HH:mm:ss"))));
                thisNode.Add(new XElement("TransactionDateTo", new XCData(endDate.ToString("yyyy-MM-dd HH:mm:ss"))));
                thisNode.Add(new XElement("TotalAmt", new XCData(CommonUtil.ToFixed(TotalAmt, 2).ToString())));
                thisNode.Add(new XElement("ItemQty", new XCData(ItemQty.ToString())));

                salesNode.Add(thisNode);
            }

            // The upload runs on a background task, so the caller returns before it finishes.
            // Every exception inside the task is caught and logged here and never reaches the
            // caller.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // XDocument.ToString leaves out the XML declaration, so it is prepended by
                    // hand.
                    var xmlconent = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + xmlDoc.ToString();

                    //服务自行获取Http POST获取处理结果，否则返回POST响应值异常
                    if (TianHuiConfig.Intance.isServiceUpload)
                    {
                        // In this mode no file is written; the content, sale date and URL are
                        // passed to ExternalSystemBiz instead.
                        new Business.ExternalSystems.ExternalSystemBiz().AddConsumptionExternalSystem(saleDate, TianHuiConfig.Intance.url, xmlconent);
                    }
                    else
                    {
                        //生成数据文件
                        var _filePath = Path.Combine(filePath, saleDate.ToString("yyyy-MM-dd") + ".xml");
                        // The file is named by sale date in yyyy-MM-dd form, so a second call for
                        // the same day overwrites the earlier file.
                        System.IO.File.WriteAllText(_filePath, xmlconent, System.Text.Encoding.UTF8);

                        System.Threading.Thread.Sleep(1000);

                        var uploadFile = new Infrastructure.WebUtil.UploadFile(_filePath);
                        var result = HttpUploadFileUtil.PostMultipart(TianHuiConfig.Intance.url, uploadFile, "1");

                        LogUtil.Info($"[天汇广场]上传数据，返回结果：" + result);
                        var status = false;
                        if (!string.IsNullOrEmpty(result))
                        {
                            // A null or empty response counts as a failure. On failure the file is
                            // kept, so PostTianHuiData can retry it later.
                            status = result.ToLower().IndexOf("success") > -1;
                        }
                        // The logged amount is the SaleIncome of every payment in the input, which
                        // can differ from the sum of the hourly TotalAmt values because those
                        // include only payments linked to consumptions in a slot.
                        var url = $"向[天汇广场]接口提交数据，销售日期：{saleDate}，交易金额：{paymentList.Sum(a => a.SaleIncome)}, 返回信息：{ result}";
                        if (status)
                        {
                            LogUtil.Info($"{url},成功");

                            //删除文件
                            File.Delete(_filePath);
                        }
                        else
                        {
                            // status is always false on this branch, so the message ends with
                            // "False".
                            LogUtil.Error($"{url},失败,错误信息:{status.ToString()}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error($"[天汇广场]对接调用失败。", ex);
                }
            });
        }

        /// <summary>
        /// 从目录读取文件进行上传（不能使用调用服务接口上传，否则会异常：Http POST请求接口返回响应值异常）
        /// </summary>
        public static void PostTianHuiData()
        {
            // File retries run only in file mode; when isServiceUpload is set, this method does
            // nothing.
            if (TianHuiConfig.Intance.isServiceUpload) return; //启用接口调用服务补传

            //只有配置文件存在且启用时才执行上传任务
            if (!TianHuiConfig.ExistsConfigFile || !TianHuiConfig.Intance.isenable) return;

            if (!Directory.Exists(filePath)) return;

            //获取目录下文件
            var list = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "TianHui"), "*.xml");
            var claimed = new List<string>();

            //添加读取通知
            lock (locker)
            {
                foreach (var fileName in list)
                {
                    if (!_hasSentOrders.Contains(fileName))
                    {
                        _hasSentOrders.Add(fileName);
                        claimed.Add(fileName);
                    }
                }
            }

            // Each claimed file is posted to the configured URL. It is deleted only on a "success"
            // response, and a failed delete is logged without stopping the loop.
            foreach (var fileName in claimed)
            {
                try
                {
                    //上传文件
                    UploadFile uploadFile = new Infrastructure.WebUtil.UploadFile(fileName);
                    string result = HttpUploadFileUtil.PostMultipart(TianHuiConfig.Intance.url, uploadFile, "1");


                    bool status = false;
                    if (!string.IsNullOrEmpty(result))
                    {
                        status = result.ToLower().IndexOf("success") > -1;
                    }
                    var url = "向[天汇广场]接口补传数据，补传文件：" + fileName + ", 返回信息：" + result;
                    if (status)
                    {
                        LogUtil.Info($"{url},成功");

                        //删除文件
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("删除已上传文件失败！", ex);
                        }
                    }
                    else
                    {
                        LogUtil.Error($"{url},失败");
                    }

                }
                catch (Exception ex)
                {
                    LogUtil.Error($"[天汇广场]对接调用失败。", ex);
                }

                //清除已先处理过的记录，虽然可能清除已经上传失败的记录，但后续可重提
                lock (locker)
                {
                    _hasSentOrders.Remove(fileName);
                }
                // A 50 ms pause separates consecutive uploads.
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// 调用RMS.Services 服务中的方法上传数据
        /// </summary>
        public static void ServicePostTianHuiData()
        {
            Business.ExternalSystems.ExternalSystemBiz externalSystemBiz = new Business.ExternalSystems.ExternalSystemBiz();
            // Each returned row supplies business_date, content, url and external_id; an exception
            // on one row is logged and the loop moves on to the next.
            var dt = externalSystemBiz.GetConsumptionExternalSystemList();
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                try
                {
                    DateTime dtBusiness = TryConvertUtil.ToDateTime(dr["business_date"]);
                    // Rows with a business date before the fixed cut-off are skipped on every
                    // call.
                    if (dtBusiness < DateTime.Parse("2018-03-01")) continue;

                    //创建目录
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    //生成数据文件
                    string _filePath = Path.Combine(filePath, dtBusiness.ToString("yyyy-MM-dd") + ".xml");
                    var content = dr["content"].ToString();
                    // The stored content is written to the date-named file in the shared folder,
                    // overwriting any file already there for that date.
                    System.IO.File.WriteAllText(_filePath, content, System.Text.Encoding.UTF8);
                    System.Threading.Thread.Sleep(1000);

                    var uploadFile = new Infrastructure.WebUtil.UploadFile(_filePath);
                    // This posts to the URL stored in the row, not the one currently in
                    // TianHuiConfig.
                    string result = HttpUploadFileUtil.PostMultipart(dr["url"].ToString(), uploadFile, "1");

                    bool status = false;
                    if (!string.IsNullOrEmpty(result))
                    {
                        status = result.ToLower().IndexOf("success") > -1;
                    }
                    var url = "向[天汇广场]上传数据，上传文件：" + _filePath + ", 返回信息：" + result;
                    if (status)
                    {
                        LogUtil.Info($"{url},成功");

                        //删除文件
                        try
                        {
                            // On success the row is set to state 2 and then the file is deleted.
                            // Both steps share one try block, so if the update throws, the file
                            // stays on disk and the error is logged as a delete failure. Failed
                            // rows are left unchanged and are sent again on the next call.
                            var externalId = TryConvertUtil.ToInt(dr["external_id"]);
                            externalSystemBiz.UpdateConsumptionExternalSystem(externalId, 2);
                            File.Delete(_filePath);
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("删除已上传文件失败！", ex);
                        }
                    }
                    else
                    {
                        LogUtil.Error($"{url},失败");
                    }

                }
                catch (Exception ex)
                {
                    LogUtil.Error($"[天汇广场]对接调用失败。", ex);
                }
                System.Threading.Thread.Sleep(50);
            }
        }
    }
}
