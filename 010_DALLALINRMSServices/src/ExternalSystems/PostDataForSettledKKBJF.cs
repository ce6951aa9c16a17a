/*
 * Builds one sales transaction for a settled bill and posts it as JSON to an external sales
 * endpoint configured through KKBJFConfig, keeping a file copy of each post that fails so it can
 * be resent. PostData reduces the bill to a header, one summary item line, a totals block and four
 * tender lines (CH, BK, BY, OH), then sends on a background task and returns at once. A failed
 * post, whether an error code or an exception, is written to a .txt file in the Transactions/KKBJF
 * folder. PostFailData later reads those files and resends them, using the static _hasSentOrders
 * list under locker so that overlapping passes do not resend the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// [前门北京坊（银泰百货集团科传）]提供给品牌组提供的对接接口
    /// </summary>
    public class PostDataForSettledKKBJF : INewExternalDataForSettled
    {
        /// <summary>
        /// 是否启用 对接科传[80:前门北京坊接口]
        /// </summary>
        public bool IsEnabled {
            // Both the config file must exist and its isenable flag be set; checking
            // ExistsConfigFile first means a missing file reads as disabled.
            get {
                return KKBJFConfig.ExistsConfigFile && KKBJFConfig.Intance.isenable;
            }
        }
        //通讯文件保存路径
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions\\KKBJF");
        /// <summary>
        /// Paths of failure files currently claimed by a PostFailData pass; shared by every
        /// instance because it is static, and only touched while holding locker.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        private static object locker = new object();

        /// <summary>
        /// 发送支付信息（非删除）
        /// </summary>
        /// <param name="consumption"></param>
        /// <param name="paymentList"></param>
        /// <param name="dishes"></param>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            // The folder is created here so the background task can always write a failure file
            // into it.
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            // Starting total: the sum of PaymentMoney over every payment line, before free amounts
            // are taken out.
            decimal totalPayment = paymentList.Sum(a => a.PaymentMoney);

            // The payment pattern list is fetched once and reused for every tender filter below.
            var paymentPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList();
            // Ids of Score and Free patterns, plus system MemberCard patterns whose third-party
            // type is WPCard; their non-income part is taken out of the total.
            var FreePaymentTypeIds = paymentPatterns.FindAll(a => 
            a.PaymentPatternType == (int)PaymentPatternType.Score || 
            a.PaymentPatternType == (int)PaymentPatternType.Free 
            || (a.PaymentPatternType == (int)PaymentPatternType.MemberCard && a.IsSystem==1 && a.ThirdPaymentType == (int)ThirdPaymentType.WPCard)
            ).Select(a => a.PaymentPatternId);
            // Each matching line contributes PaymentMoney minus SaleIncome; for example a Score
            // payment of 50 with SaleIncome 0 adds 50, while a line with SaleIncome equal to its
            // PaymentMoney adds nothing.
            var FreeMoney = paymentList.Where(a => FreePaymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => (a.PaymentMoney - a.SaleIncome));//不计机内积分的支付方式


            // Example: payments of 300 including that 50 Score payment leave a total of 250.
            totalPayment -= FreeMoney;//扣除赠送的积分的金额

            //总单
            TransHeaderV61 v61TransHeaderPost = new TransHeaderV61();
            v61TransHeaderPost.txDate = consumption.BillDate.ToString("yyyy-MM-dd");
            v61TransHeaderPost.ledgerDatetime = consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss");
            v61TransHeaderPost.storeCode = KKBJFConfig.Intance.storeCode;
            v61TransHeaderPost.tillId = KKBJFConfig.Intance.tillId;
            v61TransHeaderPost.docNo = consumption.SerialNumber;
            v61TransHeaderPost.voidDocNo = string.Empty;
            v61TransHeaderPost.txAttrib = string.Empty;

            // With isRealIncome the earlier total and the FreeMoney deduction are replaced by the
            // plain sum of SaleIncome over all lines.
            if (KKBJFConfig.Intance.isRealIncome) {
                totalPayment = paymentList.Sum(a => a.SaleIncome);
            }
            // The zero check runs after either way of computing the total, so a bill with no
            // countable amount is neither posted nor saved to a file.
            if (totalPayment == 0)
                return;

            //商品总计
            decimal totalQty = dishes.Sum(a=>a.DishNum);
            // Quantity is the sum of DishNum over all dishes, and net amount is the same total the
            // single item line below carries.
            SalesTotalLiteV61 v61TransTotalPost = new SalesTotalLiteV61
            {
                cashier = KKBJFConfig.Intance.cashier,
                vipCode = string.Empty,
                netQty = totalQty,
                netAmount = totalPayment,
                extendParameter = string.Empty,
                calculateVipBonus = "0"
            };
            //子单
            SalesItemLiteV61 v61TransChildPost = new SalesItemLiteV61
            {
                salesLineNumber = 1,
                salesman = new string[] { "", "", "", "", "" },
                itemCode = KKBJFConfig.Intance.itemCode,
                itemOrgId = KKBJFConfig.Intance.itemOrgId,
                itemLotNum = "*",
                serialNumber = "",
                inventoryType = 0,
                qty = totalQty,
                itemDiscountLess = 0,
                totalDiscountLess = 0,
                netAmount = totalPayment,
                salesItemRemark = string.Empty,
                extendParameter = string.Empty
            };

            //支付方式

            List<int> partPaymentTypeIds = new List<int>();
            //支付方式CH
            var paymentTypeIds = paymentPatterns.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.MemberCard).Select(a => a.PaymentPatternId);
            // Ids collected here are excluded from the OH tender further down.
            partPaymentTypeIds.AddRange(paymentTypeIds);
            var CHMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.PaymentMoney);
            if (KKBJFConfig.Intance.isRealIncome) {
                CHMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
            }
            // Each tender line sets payAmount and baseAmount to the same value and excessAmount to
            // zero.
            SalesTenderLiteV61 v61TransTenderPost_CH = new SalesTenderLiteV61
            {
                baseCurrencyCode = "RMB",
                tenderCode = "CH",
                payAmount = CHMoney,
                baseAmount = CHMoney,
                excessAmount = 0,
                extendParameter = string.Empty
            };

            //支付方式BK
            paymentTypeIds = paymentPatterns.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.MemberCard).Select(a => a.PaymentPatternId);
            partPaymentTypeIds.AddRange(paymentTypeIds);
            var BKMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.PaymentMoney);
            if (KKBJFConfig.Intance.isRealIncome) {
                BKMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
            }
            SalesTenderLiteV61 v61TransTenderPost_BK = new SalesTenderLiteV61
            {
                baseCurrencyCode = "RMB",
                tenderCode = "BK",
                payAmount = BKMoney,
                baseAmount = BKMoney,
                excessAmount = 0,
                extendParameter = string.Empty
            };

            //支付方式BY

            paymentTypeIds = paymentPatterns.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.MemberCard
            && ((a.ThirdPaymentType == (int)ThirdPaymentType.WXPay || a.ThirdPaymentType == (int)ThirdPaymentType.AliPay) && a.IsSystem == 1)
            ).Select(a => a.PaymentPatternId);
            // These ids are MemberCard patterns, as are those added for CH and BK, so
            // partPaymentTypeIds only holds MemberCard ids and OH takes every other pattern type.
            partPaymentTypeIds.AddRange(paymentTypeIds);
            var BYMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.PaymentMoney);
            if (KKBJFConfig.Intance.isRealIncome) {
                BYMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
            }
            SalesTenderLiteV61 v61TransTenderPost_BY = new SalesTenderLiteV61
            {
                baseCurrencyCode = "RMB",
                tenderCode = "BY",
                payAmount = BYMoney,
                baseAmount = BYMoney,
                excessAmount = 0,
                extendParameter = string.Empty
            };

            //支付方式OH

            paymentTypeIds = paymentPatterns.FindAll(a=>!partPaymentTypeIds.Contains(a.PaymentPatternId)).Select(a => a.PaymentPatternId);
            // Sums PaymentMoney for lines whose pattern is not in partPaymentTypeIds; a line whose
            // PaymentTypeId matches no pattern is counted in no tender.
            var OhMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.PaymentMoney);//计入机内积分的支付方式
            // Example: cash 100 plus a Score payment of 50 with SaleIncome 0 gives 150 minus 50,
            // so OH is 100.
            OhMoney -= FreeMoney;
            if (KKBJFConfig.Intance.isRealIncome) {
                // With isRealIncome the FreeMoney deduction is dropped and the same lines are
                // summed by SaleIncome; in the example that is 100 plus 0.
                OhMoney = paymentList.Where(a => paymentTypeIds.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
            }
            SalesTenderLiteV61 v61TransTenderPost_OH = new SalesTenderLiteV61
            {
                baseCurrencyCode = "RMB",
                tenderCode = "OH",
                payAmount = OhMoney,
                baseAmount = OhMoney,
                excessAmount = 0,
                extendParameter = string.Empty
            };
            // docKey joins itemOrgId, tillId and the bill serial number with dots, for example
            // "A.01.S1".
            var posteSales = new SalesTransLiteV61Request
            {
                apiKey = KKBJFConfig.Intance.apiKey,
                signature = string.Empty,
                docKey = string.Format("{0}.{1}.{2}", KKBJFConfig.Intance.itemOrgId, KKBJFConfig.Intance.tillId,consumption.SerialNumber),
                transHeader = v61TransHeaderPost,
                salesItem = new[] { v61TransChildPost },
                salesTotal = v61TransTotalPost,
                salesTender = new[] { v61TransTenderPost_CH, v61TransTenderPost_BK, v61TransTenderPost_BY , v61TransTenderPost_OH }
            };

            // The post runs on a background task, so PostData returns before the response arrives
            // and its outcome reaches the caller only through the log and the failure file.
            Task.Factory.StartNew(() =>
            {
                // The name combines the serial number with the bill time as yyyyMMddHHmmss, so one
                // bill always maps to the same file and a second failure writes to that file
                // again.
                string failFileName = Path.Combine(filePath, consumption.SerialNumber + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss") + ".txt");
                try
                {
                    // The request object is serialized to JSON and sent to the configured url; the
                    // reply is parsed as a SalesTransLiteV61Response.
                    var str = CRMAPIUtil.CallRemotingMethod(KKBJFConfig.Intance.url, SerializerUtil.SerializeWithJSON(posteSales), true);
                    var posteRes = SerializerUtil.DeserializeWithJSON<SalesTransLiteV61Response>(str);
                    var logStr = string.Format("向[前门北京坊]接口提交数据，交易流水号：{0}，交易金额：{1}, 返回信息：{2}:{3}", consumption.SerialNumber, totalPayment, posteRes.errorCode, posteRes.errorMessage);
                    // Only errorCode "0" counts as success; any other code saves the request for
                    // PostFailData to resend.
                    if (posteRes.errorCode == "0")
                    {
                        LogUtil.Info(logStr + "," + "成功");
                    }
                    else
                    {
                        //保存日志 如果失败
                        SerializerUtil.SerializeToFileWithJSON(posteSales, failFileName);
                        LogUtil.Error(logStr + "," + "失败,错误信息:" + posteRes.errorCode + ":" + posteRes.errorMessage);
                    }

                }
                catch (Exception ex)
                {
                    //保存日志 如果失败
                    SerializerUtil.SerializeToFileWithJSON(posteSales, failFileName);
                    LogUtil.Error("[前门北京坊]对接webservice调用失败。", ex);
                }
            });
        }

        /// <summary>
        /// 发送失败的信息
        /// </summary>
        public void PostFailData()
        {
            // Builds the same Transactions/KKBJF folder that PostData writes into.
            var dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "KKBJF");
            
            // Returns quietly when there is no config file, the interface is disabled, or no
            // failure has ever been written.
            if (!KKBJFConfig.ExistsConfigFile)
                return;

            if (!KKBJFConfig.Intance.isenable)//对接科传[80:前门北京坊接口]
                return;

            if (!Directory.Exists(dirPath))
                return;

            //历史记录
            string[] files = Directory.GetFiles(dirPath, "*.txt");
            // Files this pass owns; a file already claimed by another pass is left to that pass.
            List<string> claimed = new List<string>();
            foreach(var file in files)
            {
                // First every current file that no other pass holds is claimed, and the second
                // loop sends only the files this pass claimed.
                lock (locker)
                {
                    if (!_hasSentOrders.Contains(file))
                    {
                        _hasSentOrders.Add(file);
                        claimed.Add(file);

                    }
                }
            }

            // Files are sent one at a time, in the order Directory.GetFiles returned them.
            foreach (string file in claimed)
            {
                try
                {
                    // Each file holds a full request as PostData serialized it, so it is resent
                    // unchanged, with its original docKey and amounts.
                    var savedata = SerializerUtil.DeserializeFormFileWithJSON<SalesTransLiteV61Request>(file);
                    if (savedata == null) { 
                      
                        continue;
                    }

                    var str = CRMAPIUtil.CallRemotingMethod(KKBJFConfig.Intance.url, SerializerUtil.SerializeWithJSON(savedata), true);
                    var posteRes = SerializerUtil.DeserializeWithJSON<SalesTransLiteV61Response>(str);
                    var logStr = string.Format("向[前门北京坊]接口提交数据，交易流水号：{0}，交易金额：{1}, 返回信息：{2}:{3}", savedata.transHeader.docNo, savedata.salesTotal.netAmount, posteRes.errorCode, posteRes.errorMessage);
                    // On success the file is deleted so no later pass sends it again; a failed
                    // delete is only logged, and the file stays in the folder.
                    if (posteRes.errorCode == "0")
                    {
                        LogUtil.Info(logStr + "," + "成功");
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("删除已上传文件失败！", ex);
                        }
                    }
                    else
                    {
                        // On an error code the file is kept in the folder unchanged.
                        LogUtil.Error(logStr + "," + "失败");
                    }

                }
                catch (Exception ex)
                {
                    LogUtil.Error("[前门北京坊]对接webservice调用失败。", ex);
                }
                // Releasing the claim after each attempt means a file that still exists can be
                // claimed again by a later PostFailData call.
                lock (locker)
                {
                    _hasSentOrders.Remove(file);//直接移除 （不管失败 还是成功， 都不再次尝试发送了，需要进行人工干预）
                }
                // A 50 ms pause between files spaces the requests out.
                System.Threading.Thread.Sleep(50);
            }
        }


    }
}
