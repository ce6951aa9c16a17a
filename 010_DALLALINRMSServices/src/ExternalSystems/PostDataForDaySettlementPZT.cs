/*
 * Pushes a summary of the previous month's sales, discounts, payments and member-card income to a
 * remote voucher service's task flows. PostData starts the push only when the clock or the current
 * business date is on day 1 of a month. PushData then fetches the task list and picks tasks by
 * matching their names against the shop name or fixed markers. For each picked task it builds rows
 * with GetBusinessData or GetBusinessData_Member, on some paths rewrites their account codes with
 * UpdateKMDM or UpdateKMDM_Member, posts them with UploadDataByTask and writes the same rows to a
 * JSON file. Every remote call sends the PZTConfig token in the Authorization header to a URL
 * built from the configured domain, and each task's failure is caught and logged on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;

using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.ExternalSystems;
using System.Linq;
using Evt.Framework.Common;
using Sybase.Data.AseClient;
using System.Transactions;

using Newtonsoft.Json;
using System.IO;



namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 消费数据推送到凭证通
    /// </summary>
    public class PostDataForDaySettlementPZT : INewExternalDataForDaySettlement
    {
        /// <summary>
        /// Folder for the per-task JSON copies written by PushData, resolved once per process under
        /// the application base directory; PushData creates it on demand before each write.
        /// </summary>
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions\\PZT");

        /// <summary>
        /// Reads the flag from PZTConfig on each access; nothing in this class keeps its own copy
        /// of it.
        /// </summary>
        public bool IsEnabled
        {
            get { return PZTConfig.Intance.isenable; }
        }
        #region 消费数据推送
        /// <summary>
        /// 消费数据推送
        /// </summary> 
        public void PostData(ConsumptionExternalDTO consumptions)
        {
            // Every exception from the date check and from the whole push is caught and logged
            // here, so a failed push never reaches the caller of PostData.
            try
            {
                // The business date only adds a second trigger day: the range pushed below is
                // computed from the clock month, not from businessDate.
                DateTime businessDate = DALLALIN.RMS.Business.BusinessSettingBiz.Instance.CurrentBusinessDate;
                // On any other day the method returns without a push, so a day-1 run sends the
                // whole previous month in one go.
                if (RMSDateTime.Now.Day == 1 || businessDate.Day == 1)
                {
                    // Truncates the clock to day 1 of its month by formatting it with a fixed 01
                    // and parsing the text back. Example: any time in month M becomes day 1 of M
                    // at midnight.
                    DateTime nowMonth = TryConvertUtil.ToDateTime(RMSDateTime.Now.ToString("yyyy-MM-01"));
                    // One day before day 1 of M is the last day of M-1, and formatting it with 01
                    // gives day 1 of M-1. For a run in January this lands in December, so the year
                    // rolls back as well.
                    string beginDate = nowMonth.AddDays(-1).ToString("yyyy-MM-01");
                    // The same last day of M-1, kept as is, so the range ends on that month's last
                    // day, for example day 28 or 29 when M-1 is February.
                    string endDate = nowMonth.AddDays(-1).ToString("yyyy-MM-dd");
                    // Both bounds go into SQL BETWEEN conditions in the queries, which include
                    // both ends, so every business date of the previous month is covered.
                    PushData(TryConvertUtil.ToDateTime(beginDate), TryConvertUtil.ToDateTime(endDate));
                }
            }
            catch (Exception ex)
            {
                // The push is not retried here; the log entry is the only trace of a failure at
                // this level.
                LogUtil.Error("[凭证通]上传失败", ex);
            }
        }

        public void PostFailData()
        {
        }

        /// <summary>
        /// 上传消费数据
        /// </summary>
        /// <param name="begeinDate"></param>
        /// <param name="endDate"></param>
        private void PushData(DateTime begeinDate, DateTime endDate)
        {
            // Task selection below compares task names with this ShopName, while the queries read
            // the shop name and organization from ShopConfig instead.
            var shopInfo = ROMShopProxy.Instance.GetShopInfo(false, 15);
            // Set by the first task that matches on the shop name and never reset inside the loop.
            // Once it is true, every later task skips the fallback markers, while tasks processed
            // before that first match are still checked against them.
            bool uploadTaskByShopName = false;
            //获取凭证通任务流
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // The same token header is sent with the task list request here and with both requests
            // in UploadDataByTask.
            headers.Add("Authorization", PZTConfig.Intance.token);
            // Lists the task flows; an empty or null response ends the push with nothing uploaded
            // and nothing logged.
            string requestJson = NetUtil.SendRequest("GET", PZTConfig.Intance.domain + "/api/rest/dr_task_flow/", null, null, "application/x-www-form-urlencoded", headers);
            if (!string.IsNullOrEmpty(requestJson))
            {
                // Deserializes into an anonymous shape: only count and results are read from the
                // response, and each result keeps just id and name (see Task).
                var musicResult = JsonConvert.DeserializeAnonymousType(requestJson,
                               new { count = 0, results = new List<Task>() });
                // An empty task list ends the push the same way as an empty response.
                if (musicResult != null && musicResult.results!=null && musicResult.results.Count>0)
                {
                    // Tasks run one after another on this thread. Each iteration has its own try,
                    // so a throw in one task is logged and the next task still runs.
                    musicResult.results.ForEach(task => {
                        try
                        {
                            //作为日志打印使用
                            string logPath = filePath + "\\" + RMSDateTime.Now.ToString("yyyyMMdd") + "_" + task.name + ".txt";
                            // The folder is checked on every task, so deleting it between tasks
                            // does not break later writes.
                            if (!Directory.Exists(filePath))
                            {
                                Directory.CreateDirectory(filePath);
                            }
                            // Exact comparison with one hard-coded shop name. That shop matches
                            // tasks only by its own fixed income and member markers, and both
                            // kinds of rows go through the account-code rewrite before upload.
                            if(shopInfo.ShopName == "鸽子窝丰体店"){//特殊门店，按任务名称上传收入和会员任务
                                    // Contains, not equality, so any task whose name includes the
                                    // marker is processed. A name holding both the income and the
                                    // member marker is handled as income only, because this branch
                                    // is tested first.
                                    if (task.name.Contains("丰体收入"))
                                    {
                                        //上传数据
                                        List<UploadData> businessData = UpdateKMDM(GetBusinessData(begeinDate,endDate), task.name);
                                        // Upload comes before the file write: if the upload
                                        // throws, no file is written for this task and the catch
                                        // below logs it instead.
                                        UploadDataByTask(task.id, task.name, businessData);
                                        //保存数据到文件
                                        SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                    }
                                    else if(task.name.Contains("丰体会员"))
                                    {
                                        //上传数据    会员收入
                                        List<UploadData_Member> businessData = UpdateKMDM_Member(GetBusinessData_Member(begeinDate,endDate), task.name);
                                        // Member rows go to the UploadData_Member overload, with
                                        // the same upload-then-write order as the income rows.
                                        UploadDataByTask(task.id, task.name, businessData);
                                        //保存数据到文件
                                        SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                    }
                            }
                            else
                            {
                                //其他门店
                                if (task.name.Contains(shopInfo.ShopName + "收入"))
                                {
                                    // Other shops match on their own name followed by the income
                                    // marker. These rows are uploaded without the UpdateKMDM
                                    // rewrite, so their 科目代码 is whatever GetBusinessData set.
                                    uploadTaskByShopName = true;
                                    //上传数据
                                    List<UploadData> businessData = GetBusinessData(begeinDate,endDate);
                                    // Same order as above: the file is written only after this
                                    // call returns.
                                    UploadDataByTask(task.id, task.name, businessData);
                                    //保存数据到文件
                                    SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                }
                                else if (task.name.Contains(shopInfo.ShopName + "会员"))
                                {
                                    // Member counterpart of the shop-name income case; it also
                                    // marks that a task has been matched by the shop name.
                                    uploadTaskByShopName = true;
                                    //上传数据    会员收入
                                    List<UploadData_Member> businessData = GetBusinessData_Member(begeinDate,endDate);
                                    UploadDataByTask(task.id, task.name, businessData);
                                    //保存数据到文件
                                    SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                }

                                // Fallback used while no task has matched on the shop name: tasks
                                // carrying a fixed pair of income and member markers are processed
                                // with the account-code rewrite, as for the hard-coded shop.
                                if(!uploadTaskByShopName){//未按门店名上传
                                    if (task.name.Contains("李明收入"))
                                    {
                                        //上传数据
                                        List<UploadData> businessData = UpdateKMDM(GetBusinessData(begeinDate,endDate), task.name);
                                        UploadDataByTask(task.id, task.name, businessData);
                                        //保存数据到文件
                                        SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                    }
                                    else if(task.name.Contains("李明会员"))
                                    {
                                        //上传数据    会员收入
                                        List<UploadData_Member> businessData = UpdateKMDM_Member(GetBusinessData_Member(begeinDate,endDate), task.name);
                                        UploadDataByTask(task.id, task.name, businessData);
                                        //保存数据到文件
                                        SerializerUtil.SerializeToFileWithJSON(businessData, logPath);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The task name in the message identifies which task failed. Rows
                            // already posted before the throw are not rolled back.
                            LogUtil.Error("[凭证通]上传[" + task.name + "]任务失败", ex);
                        }
                    });
                }
            }   
        }


        /// <summary>
        /// 修改业务数据中的科目代码
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private List<UploadData> UpdateKMDM(List<UploadData> dataList,string taskName)
        {
            // Three account-code maps: paymentCodes is keyed by payment method, saleCodes by dish type for
            // gross sales, and discountCodes by dish type for discount rows. If the task name matches no
            // branch, all three stay empty.
            Dictionary<string, string> paymentCodes = new Dictionary<string, string>();
            Dictionary<string, string> saleCodes = new Dictionary<string, string>();
            Dictionary<string, string> discountCodes = new Dictionary<string, string>();

            // Branches are tested in order with Contains, so the first marker found in the task
            // name picks the maps.
            if (taskName.Contains("丰体收入"))
            {
                // Rebuilt on every call. Dictionary.Add throws ArgumentException on a repeated
                // key, so each key may appear only once per map. 其它 must stay in every map,
                // because the loop below falls back to it.
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("会员卡", "12219999");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("美团代收", "112201");
                paymentCodes.Add("饿了么代收", "112203");
                paymentCodes.Add("公关招待", "66010207");
                paymentCodes.Add("签单", "224107");
                paymentCodes.Add("大众点评95券", "112201");
                paymentCodes.Add("饿了么外卖", "112203");
                paymentCodes.Add("大众点评代收", "112201");
                paymentCodes.Add("大众点评90代100券", "112201");
                paymentCodes.Add("47块5代50", "112201");
                paymentCodes.Add("杀猪菜团购", "112201");
                paymentCodes.Add("杀猪菜秒杀", "112201");
                paymentCodes.Add("建行生活代收", "112212");
                paymentCodes.Add("建行生活代金券", "112212");
                paymentCodes.Add("其它", "1101");

                // The sale and discount maps have the same entries in all four branches; only the
                // payment maps differ between branches.
                saleCodes = new Dictionary<string, string>();
                saleCodes.Add("热菜", "60011401");
                saleCodes.Add("凉菜", "60011402");
                saleCodes.Add("烧烤", "60011403");
                saleCodes.Add("鲜榨", "60011406");
                saleCodes.Add("茶水", "60011406");
                saleCodes.Add("鸽子", "60011405");
                saleCodes.Add("破损", "66010216");
                saleCodes.Add("大锅", "60011407");
                saleCodes.Add("铁锅炖", "60011407");
                saleCodes.Add("面点", "60011408");
                saleCodes.Add("白酒", "60011409");
                saleCodes.Add("啤酒", "60011409");
                saleCodes.Add("红酒", "60011409");
                saleCodes.Add("饮料", "60011409");
                saleCodes.Add("黄酒", "60011409");
                saleCodes.Add("礼盒", "60011410");
                saleCodes.Add("餐具", "60011412");
                saleCodes.Add("香烟", "60011413");
                saleCodes.Add("其它", "605103");
                saleCodes.Add("炊饼", "60011404");

                // Keyed by the same dish-type names as saleCodes, so a dish type needs an entry in
                // both maps to avoid the 其它 fallback for either of its two rows.
                discountCodes = new Dictionary<string, string>();
                discountCodes.Add("热菜", "60011501");
                discountCodes.Add("凉菜", "60011502");
                discountCodes.Add("烧烤", "60011503");
                discountCodes.Add("鲜榨", "60011506");
                discountCodes.Add("茶水", "60011506");
                discountCodes.Add("鸽子", "60011505");
                discountCodes.Add("破损", "66010216");
                discountCodes.Add("大锅", "60011507");
                discountCodes.Add("铁锅炖", "60011507");
                discountCodes.Add("面点", "60011508");
                discountCodes.Add("白酒", "60011509");
                discountCodes.Add("啤酒", "60011509");
                discountCodes.Add("红酒", "60011509");
                discountCodes.Add("饮料", "60011509");
                discountCodes.Add("黄酒", "60011509");
                discountCodes.Add("礼盒", "60011510");
                discountCodes.Add("餐具", "60011512");
                discountCodes.Add("香烟", "60011513");
                discountCodes.Add("其它", "605103");
                discountCodes.Add("炊饼", "60011504");
            }
            else if(taskName.Contains("丰体会员"))
            {
                // Member branches carry a short payment map. Any method not listed here, 会员卡
                // included, takes the 其它 code.
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("其它", "1101");

                saleCodes = new Dictionary<string, string>();
                saleCodes.Add("热菜", "60011401");
                saleCodes.Add("凉菜", "60011402");
                saleCodes.Add("烧烤", "60011403");
                saleCodes.Add("鲜榨", "60011406");
                saleCodes.Add("茶水", "60011406");
                saleCodes.Add("鸽子", "60011405");
                saleCodes.Add("破损", "66010216");
                saleCodes.Add("大锅", "60011407");
                saleCodes.Add("铁锅炖", "60011407");
                saleCodes.Add("面点", "60011408");
                saleCodes.Add("白酒", "60011409");
                saleCodes.Add("啤酒", "60011409");
                saleCodes.Add("红酒", "60011409");
                saleCodes.Add("饮料", "60011409");
                saleCodes.Add("黄酒", "60011409");
                saleCodes.Add("礼盒", "60011410");
                saleCodes.Add("餐具", "60011412");
                saleCodes.Add("香烟", "60011413");
                saleCodes.Add("其它", "605103");
                saleCodes.Add("炊饼", "60011404");

                discountCodes = new Dictionary<string, string>();
                discountCodes.Add("热菜", "60011501");
                discountCodes.Add("凉菜", "60011502");
                discountCodes.Add("烧烤", "60011503");
                discountCodes.Add("鲜榨", "60011506");
                discountCodes.Add("茶水", "60011506");
                discountCodes.Add("鸽子", "60011505");
                discountCodes.Add("破损", "66010216");
                discountCodes.Add("大锅", "60011507");
                discountCodes.Add("铁锅炖", "60011507");
                discountCodes.Add("面点", "60011508");
                discountCodes.Add("白酒", "60011509");
                discountCodes.Add("啤酒", "60011509");
                discountCodes.Add("红酒", "60011509");
                discountCodes.Add("饮料", "60011509");
                discountCodes.Add("黄酒", "60011509");
                discountCodes.Add("礼盒", "60011510");
                discountCodes.Add("餐具", "60011512");
                discountCodes.Add("香烟", "60011513");
                discountCodes.Add("其它", "605103");
                discountCodes.Add("炊饼", "60011504");
            }
            else if (taskName.Contains("李明收入"))
            {
                // This income payment map differs from the first branch's map only in the 会员卡 and
                // 公关招待 entries.
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("会员卡", "112201");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("美团代收", "112201");
                paymentCodes.Add("饿了么代收", "112203");
                paymentCodes.Add("公关招待", "66020207");
                paymentCodes.Add("签单", "224107");
                paymentCodes.Add("大众点评95券", "112201");
                paymentCodes.Add("饿了么外卖", "112203");
                paymentCodes.Add("大众点评代收", "112201");
                paymentCodes.Add("大众点评90代100券", "112201");
                paymentCodes.Add("47块5代50", "112201");
                paymentCodes.Add("杀猪菜团购", "112201");
                paymentCodes.Add("杀猪菜秒杀", "112201");
                paymentCodes.Add("建行生活代收", "112212");
                paymentCodes.Add("建行生活代金券", "112212");
                paymentCodes.Add("其它", "1101");

                saleCodes = new Dictionary<string, string>();
                saleCodes.Add("热菜", "60011401");
                saleCodes.Add("凉菜", "60011402");
                saleCodes.Add("烧烤", "60011403");
                saleCodes.Add("鲜榨", "60011406");
                saleCodes.Add("茶水", "60011406");
                saleCodes.Add("鸽子", "60011405");
                saleCodes.Add("破损", "66010216");
                saleCodes.Add("大锅", "60011407");
                saleCodes.Add("铁锅炖", "60011407");
                saleCodes.Add("面点", "60011408");
                saleCodes.Add("白酒", "60011409");
                saleCodes.Add("啤酒", "60011409");
                saleCodes.Add("红酒", "60011409");
                saleCodes.Add("饮料", "60011409");
                saleCodes.Add("黄酒", "60011409");
                saleCodes.Add("礼盒", "60011410");
                saleCodes.Add("餐具", "60011412");
                saleCodes.Add("香烟", "60011413");
                saleCodes.Add("其它", "605103");
                saleCodes.Add("炊饼", "60011404");

                discountCodes = new Dictionary<string, string>();
                discountCodes.Add("热菜", "60011501");
                discountCodes.Add("凉菜", "60011502");
                discountCodes.Add("烧烤", "60011503");
                discountCodes.Add("鲜榨", "60011506");
                discountCodes.Add("茶水", "60011506");
                discountCodes.Add("鸽子", "60011505");
                discountCodes.Add("破损", "66010216");
                discountCodes.Add("大锅", "60011507");
                discountCodes.Add("铁锅炖", "60011507");
                discountCodes.Add("面点", "60011508");
                discountCodes.Add("白酒", "60011509");
                discountCodes.Add("啤酒", "60011509");
                discountCodes.Add("红酒", "60011509");
                discountCodes.Add("饮料", "60011509");
                discountCodes.Add("黄酒", "60011509");
                discountCodes.Add("礼盒", "60011510");
                discountCodes.Add("餐具", "60011512");
                discountCodes.Add("香烟", "60011513");
                discountCodes.Add("其它", "605103");
                discountCodes.Add("炊饼", "60011504");
            }
            else if(taskName.Contains("李明会员"))
            {
                // Same payment, sale and discount entries as the other member branch.
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("其它", "1101");

                saleCodes = new Dictionary<string, string>();
                saleCodes.Add("热菜", "60011401");
                saleCodes.Add("凉菜", "60011402");
                saleCodes.Add("烧烤", "60011403");
                saleCodes.Add("鲜榨", "60011406");
                saleCodes.Add("茶水", "60011406");
                saleCodes.Add("鸽子", "60011405");
                saleCodes.Add("破损", "66010216");
                saleCodes.Add("大锅", "60011407");
                saleCodes.Add("铁锅炖", "60011407");
                saleCodes.Add("面点", "60011408");
                saleCodes.Add("白酒", "60011409");
                saleCodes.Add("啤酒", "60011409");
                saleCodes.Add("红酒", "60011409");
                saleCodes.Add("饮料", "60011409");
                saleCodes.Add("黄酒", "60011409");
                saleCodes.Add("礼盒", "60011410");
                saleCodes.Add("餐具", "60011412");
                saleCodes.Add("香烟", "60011413");
                saleCodes.Add("其它", "605103");
                saleCodes.Add("炊饼", "60011404");

                discountCodes = new Dictionary<string, string>();
                discountCodes.Add("热菜", "60011501");
                discountCodes.Add("凉菜", "60011502");
                discountCodes.Add("烧烤", "60011503");
                discountCodes.Add("鲜榨", "60011506");
                discountCodes.Add("茶水", "60011506");
                discountCodes.Add("鸽子", "60011505");
                discountCodes.Add("破损", "66010216");
                discountCodes.Add("大锅", "60011507");
                discountCodes.Add("铁锅炖", "60011507");
                discountCodes.Add("面点", "60011508");
                discountCodes.Add("白酒", "60011509");
                discountCodes.Add("啤酒", "60011509");
                discountCodes.Add("红酒", "60011509");
                discountCodes.Add("饮料", "60011509");
                discountCodes.Add("黄酒", "60011509");
                discountCodes.Add("礼盒", "60011510");
                discountCodes.Add("餐具", "60011512");
                discountCodes.Add("香烟", "60011513");
                discountCodes.Add("其它", "605103");
                discountCodes.Add("炊饼", "60011504");
            }

            // Rows are changed in place and the same list is returned, so the caller's list and
            // the result are one object. The checks run in a fixed order and each later match
            // overwrites 科目代码, so the last matching rule wins.
            foreach (UploadData source in dataList)
            {
                // Payment rows carry 结算方式. When it is not in paymentCodes, they get the "其它" code.
                if (!string.IsNullOrEmpty(source.结算方式))
                {
                    // When no branch matched, paymentCodes is empty and the 其它 lookup throws
                    // KeyNotFoundException. PushData calls this method only with task names that
                    // contain one of the markers.
                    if (paymentCodes.ContainsKey(source.结算方式))
                    {
                        source.科目代码 = paymentCodes[source.结算方式];
                    }
                    else
                    {
                        source.科目代码 = paymentCodes["其它"];
                    }

                }
                // A gross-sales row is one with both 预置字段1 and 预置字段2 set. Its dish type is looked
                // up in saleCodes.
                if (!string.IsNullOrEmpty(source.预置字段1) && !string.IsNullOrEmpty(source.预置字段2))
                {
                    // 预置字段1 holds the serial-dash-name string built by CONCAT in GetBusinessData,
                    // and ContainsKey compares whole strings. A row gets its own entry only when
                    // that full string is a key; otherwise it takes 其它.
                    if (saleCodes.ContainsKey(source.预置字段1))
                    {
                        source.科目代码 = saleCodes[source.预置字段1];
                    }
                    else
                    {
                        source.科目代码 = saleCodes["其它"];
                    }
                }
                // A discount row is one with 预置字段1 and 预置字段3 set. It is looked up in discountCodes and
                // overrides any saleCodes result.
                if (!string.IsNullOrEmpty(source.预置字段1) && !string.IsNullOrEmpty(source.预置字段3))
                {
                    // In GetBusinessData no row sets both 预置字段2 and 预置字段3, so each dish row is
                    // coded by exactly one of the two maps.
                    if (discountCodes.ContainsKey(source.预置字段1))
                    {
                        source.科目代码 = discountCodes[source.预置字段1];
                    }
                    else
                    {
                        source.科目代码 = discountCodes["其它"];
                    }
                }
                // The three summary rows from GetBusinessData each carry exactly one of 预置字段9,
                // 预置字段10 and 扩展辅助项1. Each gets a fixed code here, and because these checks come
                // last they override anything set above.
                if (!string.IsNullOrEmpty(source.预置字段9))
                {
                    source.科目代码 = "112201";
                }
                if (!string.IsNullOrEmpty(source.预置字段10))
                {
                    source.科目代码 = "60011502";
                }
                if (!string.IsNullOrEmpty(source.扩展辅助项1))
                {
                    source.科目代码 = "60011502";
                }
            }
            // The balancing row sets only 预置字段7, so it matches none of these rules and keeps the
            // empty code it was created with.
            return dataList;
        }
        /// <summary>
        /// 会员数据
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private List<UploadData_Member> UpdateKMDM_Member(List<UploadData_Member> dataList,string taskName)
        {
            // Member rows are coded by payment method only.
            Dictionary<string, string> paymentCodes = new Dictionary<string, string>();

            // Same Contains-based branch choice and the same payment maps as UpdateKMDM. PushData
            // passes member task names here, so a member branch is the one that applies in
            // practice.
            if (taskName.Contains("丰体收入"))
            {
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("会员卡", "12219999");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("美团代收", "112201");
                paymentCodes.Add("饿了么代收", "112203");
                paymentCodes.Add("公关招待", "66010207");
                paymentCodes.Add("签单", "224107");
                paymentCodes.Add("大众点评95券", "112201");
                paymentCodes.Add("饿了么外卖", "112203");
                paymentCodes.Add("大众点评代收", "112201");
                paymentCodes.Add("大众点评90代100券", "112201");
                paymentCodes.Add("47块5代50", "112201");
                paymentCodes.Add("杀猪菜团购", "112201");
                paymentCodes.Add("杀猪菜秒杀", "112201");
                paymentCodes.Add("建行生活代收", "112212");
                paymentCodes.Add("建行生活代金券", "112212");
                paymentCodes.Add("其它", "1101");
            }
            else if(taskName.Contains("丰体会员"))
            {
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("其它", "1101");
            }
            else if (taskName.Contains("李明收入"))
            {
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("会员卡", "112201");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("美团代收", "112201");
                paymentCodes.Add("饿了么代收", "112203");
                paymentCodes.Add("公关招待", "66020207");
                paymentCodes.Add("签单", "224107");
                paymentCodes.Add("大众点评95券", "112201");
                paymentCodes.Add("饿了么外卖", "112203");
                paymentCodes.Add("大众点评代收", "112201");
                paymentCodes.Add("大众点评90代100券", "112201");
                paymentCodes.Add("47块5代50", "112201");
                paymentCodes.Add("杀猪菜团购", "112201");
                paymentCodes.Add("杀猪菜秒杀", "112201");
                paymentCodes.Add("建行生活代收", "112212");
                paymentCodes.Add("建行生活代金券", "112212");
                paymentCodes.Add("其它", "1101");
            }
            else if(taskName.Contains("李明会员"))
            {
                paymentCodes = new Dictionary<string, string>();
                paymentCodes.Add("人民币", "112207");
                paymentCodes.Add("银行卡", "112201");
                paymentCodes.Add("微信支付", "112208");
                paymentCodes.Add("支付宝支付", "112208");
                paymentCodes.Add("其它", "1101");
            }
            // Rows are changed in place and the same list is returned. A row with an empty 结算方式
            // keeps its 科目代码, which GetBusinessData_Member never sets.
            foreach (UploadData_Member source in dataList)
            {
                if (!string.IsNullOrEmpty(source.结算方式))
                {
                    if (paymentCodes.ContainsKey(source.结算方式))
                    {
                        source.科目代码 = paymentCodes[source.结算方式];
                    }
                    else
                    {
                        // As in UpdateKMDM, this lookup throws KeyNotFoundException when no branch
                        // matched and the map is empty.
                        source.科目代码 = paymentCodes["其它"];
                    }

                }
            }
            return dataList;
        }

        /// <summary>
        /// 消费数据
        /// </summary>
        /// <param name="begeinDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private List<UploadData> GetBusinessData(DateTime begeinDate,DateTime endDate)
        {
            // The voucher date is the moment of the run, not the end of the range. Every row built
            // below shares this value, the department name and the summary text.
            string pzDate = RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string shopName = ShopConfig.Instance.ShopName;
            // The summary text holds the shop name, the two range bounds joined by 到, a fixed
            // label and the run time as HHmmss, so two runs on the same day produce different
            // texts.
            string remark = shopName + begeinDate.ToString("yyyy-MM-dd") + "到" + endDate.ToString("yyyy-MM-dd") + "数据汇总_" + RMSDateTime.Now.ToString("HHmmss");

            // Rows are appended in a fixed order: gross-sales rows per dish type, then discount
            // rows per dish type, then payment rows, then three summary rows and a final balancing
            // row. The balance at the end sums over everything appended before it.
            List<UploadData> list = new List<UploadData>();

            // Per-dish-type totals for the range. Slots {0} to {4} all receive the merchant code,
            // which prefixes each schema name, and the dates and shop org are formatted straight
            // into the text. Discount-type sums are multiplied by -1, so positive stored amounts
            // arrive negative.
            string sql = string.Format(@"
              SELECT  
                CONCAT(dt.dish_type_serial,'-',dt.dish_type_name) as dish_type_name,
                SUM(od.dish_org_sale_amount) AS dish_org_sale_amount,
                SUM(od.dish_sale_amount) AS dish_sale_amount,
                SUM(od.discount_amount)*-1 AS discount_amount,
                SUM(od.present_amount)*-1 AS present_amount,
                SUM(od.special_preferential_amount)*-1 AS special_preferential_amount,
                SUM(od.member_preferential_amount)*-1 AS member_preferential_amount,
                SUM(od.other_preferential_amount)*-1 AS other_preferential_amount,
                SUM(od.false_income)*-1 AS false_income
                FROM `{0}_pos`.pos_consumption c
                INNER JOIN `{1}_pos`.pos_dining_order o ON c.consumption_id=o.consumption_id AND c.created_org=o.created_org
                INNER JOIN `{2}_pos`.pos_order_dish od ON od.dining_order_id=o.order_id AND od.created_org=o.created_org
                INNER JOIN `{3}_baseinfo`.bi_dish d ON od.dish_id=d.dish_id
                INNER JOIN `{4}_baseinfo`.bi_dish_type dt ON d.dish_type_id=dt.dish_type_id
                WHERE c.business_date BETWEEN '{5}' AND '{6}' AND c.created_org={7} 
                AND c.consumption_status=99
                AND od.dish_property IN(1,2,3,4)
                GROUP BY d.dish_type_id;", ShopConfig.Instance.MerchantCode, ShopConfig.Instance.MerchantCode,
            ShopConfig.Instance.MerchantCode, ShopConfig.Instance.MerchantCode, ShopConfig.Instance.MerchantCode, begeinDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), ShopConfig.Instance.ShopOrg);

            // A null or empty table skips both kinds of dish rows, but the payment and summary
            // queries below still run.
            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(sql, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                // First pass: one row per dish type with its gross amount in 预置字段2. UpdateKMDM
                // later codes these rows through saleCodes.
                List<UploadData> dishTypeRows =  dt.AsEnumerable().Select(x => new UploadData
                            {
                                数据库用户 = "",
                                数据库密码 = "",
                                凭证日期 = pzDate,
                                部门 = shopName,
                                出纳 = "",
                                个人 = "",
                                往来单位 = "",
                                存货 = "",
                                项目 = "",
                                摘要 = remark,
                                结算方式 = "",
                                本位币金额 = "",
                                预置字段1 = TryConvertUtil.ToString(x["dish_type_name"]),
                                预置字段2 = TryConvertUtil.ToString(x["dish_org_sale_amount"]),
                                预置字段3 = "",
                                预置字段4 = "",
                                预置字段5 = "",
                                预置字段6 = "",
                                预置字段7 = "",
                                预置字段8 = "",
                                预置字段9 = "",
                                预置字段10 = "",
                                扩展辅助项1 = "",
                            }).ToList();

                list.AddRange(dishTypeRows);

                // Second pass over the same table: one row per dish type with the negated amounts
                // in 预置字段3 to 预置字段6 and 预置字段8. UpdateKMDM codes these rows through discountCodes.
                dishTypeRows = dt.AsEnumerable().Select(x => new UploadData
                {
                    数据库用户 = "",
                    数据库密码 = "",
                    凭证日期 = pzDate,
                    部门 = shopName,
                    出纳 = "",
                    个人 = "",
                    往来单位 = "",
                    存货 = "",
                    项目 = "",
                    摘要 = remark,
                    结算方式 = "",
                    本位币金额 = "",
                    预置字段1 = TryConvertUtil.ToString(x["dish_type_name"]),
                    预置字段2 = "",
                    预置字段3 = TryConvertUtil.ToString(x["discount_amount"]),
                    预置字段4 = TryConvertUtil.ToString(x["present_amount"]),
                    预置字段5 = TryConvertUtil.ToString(x["special_preferential_amount"]),
                    预置字段6 = TryConvertUtil.ToString(x["member_preferential_amount"]),
                    预置字段7 = "",
                    预置字段8 = TryConvertUtil.ToString(x["false_income"]),
                    预置字段9 = "",
                    预置字段10 = "",
                    扩展辅助项1 = "",
                }).ToList();

                list.AddRange(dishTypeRows);
            }

            // Payment totals per payment type for the same consumptions, keeping only payments
            // that pass the cp.status_code filter. Each result row becomes one payment row.
            sql = string.Format(@"SELECT  
                        pp.payment_pattern_name,
                        SUM(cp.sale_income) AS money
                        FROM `{0}_pos`.pos_consumption c
                        INNER JOIN `{1}_pos`.pos_consumption_payment cp ON c.consumption_id=cp.consumption_id AND c.created_org=cp.created_org
                        INNER JOIN `{2}_baseinfo`.bi_payment_pattern pp ON cp.payment_type_id=pp.payment_pattern_id
                        WHERE c.business_date BETWEEN '{3}' AND '{4}' AND c.created_org={5} AND cp.status_code=1
                        AND c.consumption_status=99
                        GROUP BY cp.payment_type_id", ShopConfig.Instance.MerchantCode, ShopConfig.Instance.MerchantCode,
            ShopConfig.Instance.MerchantCode, begeinDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), ShopConfig.Instance.ShopOrg);

            dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(sql, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Payment rows are the only ones with 结算方式 and 本位币金额 set, which makes them the
                // payment-map rows in UpdateKMDM and the sole input to sumPay.
                var paymentRows = dt.AsEnumerable().Select(x => new UploadData
                            {
                                数据库用户 = "",
                                数据库密码 = "",
                                凭证日期 =pzDate,
                                部门 = shopName,
                                出纳 = "",
                                个人 = "",
                                往来单位 = "",
                                存货 = "",
                                项目 = "",
                                摘要 = remark,
                                结算方式 =  TryConvertUtil.ToString(x["payment_pattern_name"]),
                                本位币金额 = TryConvertUtil.ToString(x["money"]),
                                预置字段1 = "",
                                预置字段2 = "",
                                预置字段3 = "",
                                预置字段4 = "",
                                预置字段5 = "",
                                预置字段6 = "",
                                预置字段7 = "",
                                预置字段8 = "",
                                预置字段9 = "",
                                预置字段10 = "",
                                扩展辅助项1 = "",
                            }).ToList();

                list.AddRange(paymentRows);
            }

            // Consumption-level totals with no GROUP BY. An aggregate query without GROUP BY
            // returns one row even when no consumption matches, so the block below normally runs
            // and the summary and balancing rows are added even for an empty range.
            sql = string.Format(@"SELECT  
                        SUM(c.service_fee) service_fee,
                        SUM(c.small_amount) small_amount,
                        SUM(c.manual_cut_money)*-1 manual_cut_money,
                        SUM(c.other_preferential_amount)*-1 AS other_preferential_amount
                        FROM `{0}_pos`.pos_consumption c
                        WHERE c.business_date BETWEEN '{1}' AND '{2}' AND c.created_org={3}
                        AND c.consumption_status=99", ShopConfig.Instance.MerchantCode,
                        begeinDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), ShopConfig.Instance.ShopOrg);

            dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(sql, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                // This projection is only a holder for the values picked out of summaryRows[0]. The
                // projected list itself is never added.
                var summaryRows = dt.AsEnumerable().Select(x => new UploadData
                            {
                                数据库用户 = "",
                                数据库密码 = "",
                                凭证日期 = pzDate,
                                部门 = shopName,
                                出纳 = "",
                                个人 = "",
                                往来单位 = "",
                                存货 = "",
                                项目 = "",
                                摘要 = remark,
                                结算方式 = "",
                                本位币金额 = "",
                                预置字段1 = "",
                                预置字段2 = "",
                                预置字段3 = "",
                                预置字段4 = "",
                                预置字段5 = "",
                                预置字段6 = "",
                                预置字段7 = TryConvertUtil.ToString(x["other_preferential_amount"]),
                                预置字段8 = "",
                                预置字段9 = TryConvertUtil.ToString(x["service_fee"]),
                                预置字段10 = TryConvertUtil.ToString(x["small_amount"]),
                                扩展辅助项1 = TryConvertUtil.ToString(x["manual_cut_money"]),
                            }).ToList();

                // Service fee as a row of its own, carrying only 预置字段9.
                list.Add(new UploadData
                {
                    数据库用户 = "",
                    数据库密码 = "",
                    凭证日期 = pzDate,
                    部门 = shopName,
                    出纳 = "",
                    个人 = "",
                    往来单位 = "",
                    存货 = "",
                    项目 = "",
                    摘要 = remark,
                    科目代码 = "",
                    结算方式 = "",
                    本位币金额 = "",
                    预置字段1 = "",
                    预置字段2 = "",
                    预置字段3 = "",
                    预置字段4 = "",
                    预置字段5 = "",
                    预置字段6 = "",
                    预置字段7 = "",
                    预置字段8 = "",
                    预置字段9 = summaryRows[0].预置字段9,
                    预置字段10 = "",
                    扩展辅助项1 = ""
                });
                // Small-amount total as a row of its own, in 预置字段10.
                list.Add(new UploadData
                {
                    数据库用户 = "",
                    数据库密码 = "",
                    凭证日期 = pzDate,
                    部门 = shopName,
                    出纳 = "",
                    个人 = "",
                    往来单位 = "",
                    存货 = "",
                    项目 = "",
                    摘要 = remark,
                    科目代码 = "",
                    结算方式 = "",
                    本位币金额 = "",
                    预置字段1 = "",
                    预置字段2 = "",
                    预置字段3 = "",
                    预置字段4 = "",
                    预置字段5 = "",
                    预置字段6 = "",
                    预置字段7 = "",
                    预置字段8 = "",
                    预置字段9 = "",
                    预置字段10 = summaryRows[0].预置字段10,
                    扩展辅助项1 = ""
                });
                // Negated manual cut as a row of its own, in 扩展辅助项1.
                list.Add(new UploadData
                {
                    数据库用户 = "",
                    数据库密码 = "",
                    凭证日期 = pzDate,
                    部门 = shopName,
                    出纳 = "",
                    个人 = "",
                    往来单位 = "",
                    存货 = "",
                    项目 = "",
                    摘要 = remark,
                    科目代码 = "",
                    结算方式 = "",
                    本位币金额 = "",
                    预置字段1 = "",
                    预置字段2 = "",
                    预置字段3 = "",
                    预置字段4 = "",
                    预置字段5 = "",
                    预置字段6 = "",
                    预置字段7 = "",
                    预置字段8 = "",
                    预置字段9 = "",
                    预置字段10 = "",
                    扩展辅助项1 = summaryRows[0].扩展辅助项1
                });

                // Sums 本位币金额 over every row in the list so far; only the payment rows hold an
                // amount there.
                decimal sumPay = list.Sum(x => x.本位币金额.ToDecimal());
                // Takes the three summary values: service fee, small amount and the negated manual
                // cut.
                decimal sumLow = list.Sum(x => x.预置字段9.ToDecimal() + x.预置字段10.ToDecimal() + x.扩展辅助项1.ToDecimal());
                // Gross sales plus the negated discount columns from the dish rows. 预置字段7 is not
                // part of any sum.
                decimal sumUp = list.Sum(x => x.预置字段2.ToDecimal() + x.预置字段3.ToDecimal() + x.预置字段4.ToDecimal() + x.预置字段5.ToDecimal() + x.预置字段6.ToDecimal() + x.预置字段8.ToDecimal());
                // Example: payments of 1000; a service fee of 20, a small amount of 0.5 and a
                // manual cut of -1 give sumLow 19.5; gross sales of 1100 with discount -80,
                // present -10, member -5 and false income -3 give sumUp 1002. Then temp is 1000 -
                // 19.5 - 1002 = -21.5.
                decimal temp = sumPay - sumLow - sumUp;
                // The balancing row holds temp in 预置字段7 with two decimals, so the -21.5 above is
                // sent as -21.50.
                list.Add(new UploadData
                {
                    数据库用户 = "",
                    数据库密码 = "",
                    凭证日期 = pzDate,
                    部门 = shopName,
                    出纳 = "",
                    个人 = "",
                    往来单位 = "",
                    存货 = "",
                    项目 = "",
                    摘要 = remark,
                    科目代码 = "",
                    结算方式 = "",
                    本位币金额 = "",
                    预置字段1 = "",
                    预置字段2 = "",
                    预置字段3 = "",
                    预置字段4 = "",
                    预置字段5 = "",
                    预置字段6 = "",
                    预置字段7 = temp.ToString("0.00"),
                    预置字段8 = "",
                    预置字段9 = "",
                    预置字段10 = "",
                    扩展辅助项1 = ""
                });
            }

            // The list is empty only when all three queries return no rows.
            return list;
        }

        /// <summary>
        /// 导入门店会员消费数据
        /// </summary>
        /// <param name="begeinDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private List<UploadData_Member> GetBusinessData_Member(DateTime begeinDate,DateTime endDate)
        {
            // Same voucher date, department and summary-text rules as GetBusinessData, so member
            // rows and income rows carry matching header fields.
            string pzDate = RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string shopName = ShopConfig.Instance.ShopName;
            string remark = shopName + begeinDate.ToString("yyyy-MM-dd") + "到" + endDate.ToString("yyyy-MM-dd") + "数据汇总_" + RMSDateTime.Now.ToString("HHmmss");

            List<UploadData_Member> list = new List<UploadData_Member>();

            // Member-card operation totals per payment pattern for the range, filtered by
            // operation type, status and a positive business_timespan_id; IFNULL turns an empty
            // sum into 0. Because the WHERE tests o.organization_id, rows without a matching
            // organization drop out despite the LEFT JOIN.
            string sqlSaleCharge = string.Format(@"SELECT 
         IFNULL(SUM( mc.actual_income),0) AS actual_income,
         IFNULL(SUM(mc.pay_money -  mc.actual_income),0) AS false_income, 
     bp.payment_pattern_name AS pay_name,
     COUNT(*) AS pay_count,
     IFNULL(SUM(pay_money),0) AS pay_amt
 FROM `{0}_member`.mem_card_operate_flow AS mc
         INNER JOIN `{1}_baseinfo`.bi_payment_pattern AS bp ON bp.payment_pattern_id=mc.payment
         LEFT JOIN `{2}_baseinfo`.bi_organization AS o ON o.organization_id=mc.created_org
         WHERE mc.status_code=1 AND mc.card_operate_type IN (3,6,7,14,22) AND mc.business_timespan_id>0  
         AND mc.business_date BETWEEN '{3}' AND '{4}' AND o.organization_id={5}
 GROUP BY bp.payment_pattern_id;", ShopConfig.Instance.MerchantCode, ShopConfig.Instance.MerchantCode,
            ShopConfig.Instance.MerchantCode,begeinDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), ShopConfig.Instance.ShopOrg);

            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(sqlSaleCharge, false);
            // No rows gives an empty list, which UploadDataByTask skips without sending anything.
            if (dt != null && dt.Rows.Count>0)
            {
                // One row per payment pattern, with the method name in 结算方式 and the actual income
                // in 本位币金额. UpdateKMDM_Member later codes each row by that method name.
                var memberRows = dt.AsEnumerable().Select(x => new UploadData_Member
                            {
                                数据库用户 = "",
                                数据库密码 = "",
                                凭证日期 = pzDate,
                                部门 = shopName,
                                出纳 = "",
                                个人 = "",
                                存货 = "",
                                项目 = "",
                                摘要 = remark,
                                结算方式 = TryConvertUtil.ToString(x["pay_name"]),
                                本位币金额 = TryConvertUtil.ToString(x["actual_income"]),
                                扩展辅助项2 = "",
                            }).ToList();

                list.AddRange(memberRows);
            }

            return list;
        }


        /// <summary>
        /// 导入门店消费数据
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="name">任务名称</param>
        /// <param name="dataList"></param>
        private void UploadDataByTask(string taskId,string name, List<UploadData> dataList)
        {
            // Null or empty data sends no request at all, so a task with no rows leaves the remote
            // side untouched.
            if (dataList == null || dataList.Count <= 0)
            {
                return;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Same token header as the task list request in PushData.
            headers.Add("Authorization", PZTConfig.Intance.token);
            //获取任务字段
            string requestJson = NetUtil.SendRequest("GET", PZTConfig.Intance.domain + "/api/rest/dr_task_flow/" + taskId + "/field/", null, null, "application/x-www-form-urlencoded", headers);

            // The body nests as tasks, then one entry, then task_ids holding only this task's id
            // and data holding every row of the list.
            var _uploadDataDto = new { task_ids = new List<string>() { taskId }, data = dataList };

            var _uploadRequestDto = new { tasks = new List<object> { _uploadDataDto } };

            // The rows go out as CommonUtil.ToJSON2 serializes them.
            string requestBody = CommonUtil.ToJSON2(_uploadRequestDto);

            //批量执行任务
            requestJson = NetUtil.SendRequest("POST", PZTConfig.Intance.domain + "/api/rest/dr_task_flow/batch_run/", null, requestBody, "application/json", headers);
        }


        /// <summary>
        /// 导入门店会员消费数据
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="name">任务名称</param>
        /// <param name="dataList"></param>
        private void UploadDataByTask(string taskId,string name, List<UploadData_Member> dataList)
        {
            // Member overload: the same two requests and body shape as the UploadData overload,
            // with only the row type changed.
            if (dataList == null || dataList.Count <= 0)
            {
                return;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Authorization", PZTConfig.Intance.token);
            //获取任务字段
            string requestJson = NetUtil.SendRequest("GET", PZTConfig.Intance.domain + "/api/rest/dr_task_flow/" + taskId + "/field/", null, null, "application/x-www-form-urlencoded", headers);

            var _uploadDataDto = new { task_ids = new List<string>() { taskId }, data = dataList };

            // Each call posts a batch of exactly one task.
            var _uploadRequestDto = new { tasks = new List<object> { _uploadDataDto } };

            string requestBody = CommonUtil.ToJSON2(_uploadRequestDto);

            //批量执行任务
            requestJson = NetUtil.SendRequest("POST", PZTConfig.Intance.domain + "/api/rest/dr_task_flow/batch_run/", null, requestBody, "application/json", headers);
        }

        #endregion

        /// <summary>
        /// 凭证通任务
        /// </summary>
        public class Task
        {
            /// <summary>
            /// Task id from the list response; it goes into the field URL and into task_ids of the
            /// upload body.
            /// </summary>
            public string id { get; set; }
            /// <summary>
            /// Task name; PushData matches it with Contains and puts it in the log file name.
            /// </summary>
            public string name { get; set; }
        }

        /// <summary>
        /// 消费上传数据
        /// </summary>
        public class UploadData
        {
            /// <summary>
            /// Set to an empty string by every row builder here.
            /// </summary>
            public string 数据库用户 { get; set; }
            public string 数据库密码 { get; set; }
            /// <summary>
            /// Run time as yyyy-MM-dd HH:mm:ss, the same for every row of one build.
            /// </summary>
            public string 凭证日期 { get; set; }
            /// <summary>
            /// Shop name from ShopConfig.
            /// </summary>
            public string 部门 { get; set; }
            public string 出纳 { get; set; }
            public string 个人 { get; set; }
            public string 往来单位 { get; set; }
            public string 存货 { get; set; }
            public string 项目 { get; set; }
            /// <summary>
            /// Summary text built once per GetBusinessData call and shared by every row.
            /// </summary>
            public string 摘要 { get; set; }
            /// <summary>
            /// Set by UpdateKMDM on the paths that call it; GetBusinessData itself sets it to empty
            /// only on the summary and balancing rows.
            /// </summary>
            public string 科目代码 { get; set; }
            /// <summary>
            /// Payment method name, non-empty only on payment rows, and the key for the payment
            /// maps.
            /// </summary>
            public string 结算方式 { get; set; }
            /// <summary>
            /// Payment amount, filled only on payment rows and summed into sumPay.
            /// </summary>
            public string 本位币金额 { get; set; }
            /// <summary>
            /// Dish-type label from the query, set on both kinds of dish row and used as the key
            /// for the sale and discount maps.
            /// </summary>
            public string 预置字段1 { get; set; }
            /// <summary>
            /// Gross sale amount, present only on gross-sales rows; its presence marks a row for
            /// the saleCodes lookup.
            /// </summary>
            public string 预置字段2 { get; set; }
            /// <summary>
            /// Negated discount amount; its presence marks a row for the discountCodes lookup.
            /// </summary>
            public string 预置字段3 { get; set; }
            /// <summary>
            /// Negated present amount, part of sumUp.
            /// </summary>
            public string 预置字段4 { get; set; }
            /// <summary>
            /// Negated special preferential amount, part of sumUp.
            /// </summary>
            public string 预置字段5 { get; set; }
            /// <summary>
            /// Negated member preferential amount, part of sumUp.
            /// </summary>
            public string 预置字段6 { get; set; }
            /// <summary>
            /// Set only on the balancing row, where it holds the computed difference.
            /// </summary>
            public string 预置字段7 { get; set; }
            /// <summary>
            /// Negated false income, part of sumUp.
            /// </summary>
            public string 预置字段8 { get; set; }
            /// <summary>
            /// Service fee; only its summary row sets it, and UpdateKMDM gives that row a fixed
            /// code.
            /// </summary>
            public string 预置字段9 { get; set; }
            /// <summary>
            /// Small amount; only its summary row sets it, and that row also gets a fixed code.
            /// </summary>
            public string 预置字段10 { get; set; }
            /// <summary>
            /// Negated manual cut; only its summary row sets it, and that row also gets a fixed
            /// code.
            /// </summary>
            public string 扩展辅助项1 { get; set; }
        }

        /// <summary>
        /// 会员上传数据
        /// </summary>
        public class UploadData_Member
        {
            public string 数据库用户 { get; set; }
            public string 数据库密码 { get; set; }
            public string 凭证日期 { get; set; }
            public string 部门 { get; set; }
            public string 出纳 { get; set; }
            public string 个人 { get; set; }
            /// <summary>
            /// Set to an empty string in every member row built here.
            /// </summary>
            public string 扩展辅助项2 { get; set; }
            public string 存货 { get; set; }
            public string 项目 { get; set; }
            public string 摘要 { get; set; }
            /// <summary>
            /// Set only by UpdateKMDM_Member, from the row's payment method.
            /// </summary>
            public string 科目代码 { get; set; }
            /// <summary>
            /// Payment pattern name from the member query.
            /// </summary>
            public string 结算方式 { get; set; }
            /// <summary>
            /// Actual income per payment pattern, as summed by the member query.
            /// </summary>
            public string 本位币金额 { get; set; }
        }
    }
}
