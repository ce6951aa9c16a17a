/*
 * Turns a settled consumption into a one-line sales transaction for the ESPOSV61 endpoint and
 * posts it on a background task. Failed posts are kept as JSON .txt files for resending. PostData
 * reduces all dishes to one item line and splits payments into tenders through the tenderCode
 * mapping, pooling unmapped payments under a fallback code. PostFailData rescans the failure
 * folder and claims files in a lock-guarded static list, so overlapping runs skip each other's
 * files. It then resends each claimed file and deletes it on success.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledESPOSV61 : INewExternalDataForSettled
    {
        #region 文件操作对象
        // 共享的锁对象，确保所有线程使用同一个锁对象实例
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions\\ESPOSV61");
        /// <summary>
        /// Paths currently claimed by a PostFailData run; a path is added when claimed and removed
        /// after its send attempt.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        private static readonly object locker = new object();
        #endregion

        #region 第三方平台对接初始化设置
        public bool IsEnabled
        {
            get { return ESPOSV61Config.ExistsConfigFile && ESPOSV61Config.Intance.isenable; }
        }

        /// <summary>
        /// Returns without posting when the bill amount works out to zero. The remote call runs on
        /// a background task, so this method returns before the outcome is known, and failures
        /// surface only in the log and the failure folder.
        /// </summary>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            // Total dish count, used as the quantity of both the single item line and the sales
            // total.
            var dish = dishes.Sum(a => a.DishNum);
            var payMentMoney = paymentList.Sum(a => a.PaymentMoney);
            var paymentSaleMoney = paymentList.Sum(a => a.PaymentMoney - a.SaleIncome);

            //是否以实付金额为准
            if (ESPOSV61Config.Intance.isRealIncome)
            {
                // With isRealIncome set, the reported amount is the sum of SaleIncome instead of
                // PaymentMoney; one payment of 100 with SaleIncome 90 gives a netAmount of 90. The
                // zero check below uses whichever amount was chosen.
                payMentMoney = paymentList.Sum(a => a.SaleIncome);
            }
            if (payMentMoney == 0)
            {
                return;
            }




            //交易流水 
            var serial = ESPOSV61Config.Intance.serialprefix + consumption.SerialNumber;

            // txDate carries only the date and ledgerDatetime the full timestamp, both taken from
            // BillDate.
            var salesHeader = new TransHeaderV61()
            {
                txDate = consumption.BillDate.ToString("yyyy-MM-dd"),
                ledgerDatetime = consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss"),
                storeCode = ESPOSV61Config.Intance.storeCode,
                tillId = ESPOSV61Config.Intance.tillId,
                docNo = serial,
                voidDocNo = string.Empty,
                txAttrib = string.Empty
            };

            var salesTotal = new SalesTotalLiteV61
            {
                cashier = ESPOSV61Config.Intance.cashier,
                vipCode = string.Empty,
                netQty = dish,
                netAmount = payMentMoney,
                extendParameter = string.Empty,
                calculateVipBonus = "0",
            };

            var salesItem = new SalesItemLiteV61
            {
                salesLineNumber = 1,
                salesman = new[] { "", "", "", "", "" },
                itemCode = ESPOSV61Config.Intance.itemCode,
                itemOrgId = ESPOSV61Config.Intance.itemOrgID,
                itemLotNum = "*",
                serialNumber = "",
                inventoryType = 0,
                qty = dish,
                itemDiscountLess = 0,
                totalDiscountLess = 0,
                netAmount = payMentMoney,
                salesItemRemark = string.Empty,
                extendParameter = string.Empty,
            };


            //支付信息
            var tenders = new List<SalesTenderLiteV61>();

            // tenderCode is a comma-separated list. A 'code|serial' entry maps a payment pattern
            // serial to a tender code, and a one-token entry sets the fallback code for unmapped
            // payments (default OT; the last such entry wins). For example, 'CH|01,CH|02,WX|05,BK'
            // gives CH for serials 01 and 02, WX for 05, and BK for the rest.
            var tenderConfig = ESPOSV61Config.Intance.tenderCode.Split([','], StringSplitOptions.RemoveEmptyEntries);
            var bankTenderCode = "OT";
            var tenderCodes = new Dictionary<string, List<string>>();

            foreach (var item in tenderConfig)
            {
                // Empty parts are dropped, so 'CH|' yields one token and is taken as a fallback
                // code; tokens after the second are ignored.
                var value = item.Split(['|'], StringSplitOptions.RemoveEmptyEntries);
                if (value.Length == 1)
                {
                    bankTenderCode = value[0];
                    continue;
                }
                if (!tenderCodes.ContainsKey(value[0]))
                {
                    tenderCodes.Add(value[0], [value[1]]);
                    continue;
                }
                tenderCodes[value[0]].Add(value[1]);
            }

            // Collects the PaymentPatternId of every pattern reached through a mapping; payments
            // whose PaymentTypeId is not in it go to the fallback tender.
            var usedPaymentSerial = new List<int>();
            var paymentPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList();


            foreach (var key in tenderCodes.Keys)
            {
                var mlist = tenderCodes[key].Distinct().ToList();
                // Configured serials are turned into pattern ids through the full payment pattern
                // list, because payments are matched by PaymentTypeId, not by serial.
                var pids = paymentPatterns.FindAll(o => mlist.Contains(o.PaymentPatternSerial)).Select(o => o.PaymentPatternId).ToList();

                usedPaymentSerial.AddRange(pids);
                var reportPayment = paymentList.FindAll(o => pids.Contains(o.PaymentTypeId));
                decimal amount = 0;
                if (ESPOSV61Config.Intance.isRealIncome)
                {
                    amount = reportPayment.Sum(o => o.SaleIncome);
                }
                else
                {
                    amount = reportPayment.Sum(o => o.PaymentMoney);
                }


                // A tender code whose payments sum to zero, including one with no matching
                // payments, is left out of the request.
                if (amount != 0)
                {
                    tenders.Add(new SalesTenderLiteV61
                    {
                        baseCurrencyCode = ESPOSV61Config.Intance.baseCurrencyCode,
                        tenderCode = key,
                        payAmount = amount,
                        baseAmount = amount,
                        excessAmount = 0,
                        extendParameter = string.Empty
                    });
                }
            }


            //其他支付类型
            var paymentExtends = paymentList.FindAll(o => !usedPaymentSerial.Contains(o.PaymentTypeId));
            // Every payment not matched by a mapping is pooled into one tender under the fallback
            // code, using the same amount field as the mapped tenders.
            decimal extendsTotal = 0;
            if (ESPOSV61Config.Intance.isRealIncome)
            {
                extendsTotal = paymentExtends.Sum(o => o.SaleIncome);
            }
            else
            {
                extendsTotal = paymentExtends.Sum(o => o.PaymentMoney);
            }

            if (extendsTotal != 0)
            {
                tenders.Add(new SalesTenderLiteV61
                {
                    baseCurrencyCode = ESPOSV61Config.Intance.baseCurrencyCode,
                    tenderCode = bankTenderCode,
                    payAmount = extendsTotal,
                    baseAmount = extendsTotal,
                    excessAmount = 0,
                    extendParameter = string.Empty,
                });
            }

            var total = tenders.Sum(t => t.payAmount);
            // A refund is recognised when the tender total is negative and the serial number
            // contains 'r' in either case; both quantities are then set to -1 whatever the dish
            // count. For example, tenders totalling -50 on serial R1001 give netQty -1 and qty -1,
            // while a negative total without an 'r' keeps the positive dish count.
            if (total < 0 && consumption.SerialNumber.ToLower().Contains("r"))
            {
                salesTotal.netQty = -1;
                salesItem.qty = -1;
            }


            // docKey joins itemOrgID, tillId and the prefixed serial with dots; signature is sent
            // empty.
            var posteSales = new SalesTransLiteV61Request
            {
                apiKey = ESPOSV61Config.Intance.apiKey,
                signature = string.Empty,
                docKey = $"{ESPOSV61Config.Intance.itemOrgID}.{ESPOSV61Config.Intance.tillId}.{serial}",
                transHeader = salesHeader,
                salesItem = [salesItem],
                salesTotal = salesTotal,
                salesTender = tenders.ToArray(),
            };
            Task.Factory.StartNew(() =>
            {
                // The failure file name uses the unprefixed serial number and BillDate to the
                // second, so repeated failures for the same bill overwrite one file.
                var path = Path.Combine(filePath, consumption.SerialNumber + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss") + ".txt");
                try
                {
                    //数据通道
                    var result = SerializerUtil.DeserializeWithJSON<SalesTransLiteV61Response>(CRMAPIUtil.CallRemotingMethod(ESPOSV61Config.Intance.url, SerializerUtil.SerializeWithJSON(posteSales)));
                    var logStr = $"向[ESPOSV61]接口提交数据，交易流水号：{consumption.SerialNumber}，交易金额：{payMentMoney}, 返回信息：{result.errorCode}:{result.errorMessage}";
                    // Only errorCode "0" counts as success. Any other code, or any exception from
                    // the call or from reading its response, writes the request to the failure
                    // folder for PostFailData.
                    if (result.errorCode == "0")
                    {
                        LogUtil.Info($"{logStr},成功");

                    }
                    else
                    {
                        SerializerUtil.SerializeToFileWithJSON(posteSales, path);
                        LogUtil.Error($"{logStr},失败,错误信息:{result.errorCode}:{result.errorMessage}");
                    };
                }
                catch (Exception ex)
                {
                    SerializerUtil.SerializeToFileWithJSON(posteSales, path);
                    LogUtil.Error("[ESPOSV61]对接webservice调用失败。", ex);

                }
            });


        }

        public void PostFailData()
        {
            // Checks the same conditions as IsEnabled; a missing folder means there is nothing to
            // resend.
            if (ESPOSV61Config.ExistsConfigFile && ESPOSV61Config.Intance.isenable)
            {
                if (!Directory.Exists(filePath))
                {
                    return;
                }
                // Only .txt files are picked up, matching the names PostData writes.
                var list = Directory.GetFiles(filePath, "*.txt");
                var claimed = new List<string>();

                // 确保多线程访问共享资源列表时的线程安全
                foreach (var path in list)
                {
                    // First pass: claim every file found in this scan that no other run holds,
                    // before any of them is sent.
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(path))
                        {
                            _hasSentOrders.Add(path);
                            claimed.Add(path);
                        }
                    }
                }

                // Claimed files are sent one at a time on the calling thread.
                foreach (var path in claimed)
                {
                    try
                    {
                        var order = SerializerUtil.DeserializeFormFileWithJSON<SalesTransLiteV61Request>(path);
                        if (order == null)
                        {
                            continue;
                        }
                        var result = SerializerUtil.DeserializeWithJSON<SalesTransLiteV61Response>(CRMAPIUtil.CallRemotingMethod(ESPOSV61Config.Intance.url, SerializerUtil.SerializeWithJSON(order)));

                        var logStr = $"向[ESPOSV61]接口提交数据，交易流水号：{order.transHeader.docNo}，交易金额：{order.salesTotal.netAmount}, 返回信息：{result.errorCode}:{result.errorMessage}";
                        if (result.errorCode == "0")
                        {
                            LogUtil.Info($"{logStr},成功");
                            try
                            {
                                // A file is deleted only after a successful send; if deletion
                                // fails, the file stays in the folder and a later run picks it up
                                // again.
                                File.Delete(path);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("删除已上传文件失败！", ex);
                            }
                        }
                        else
                        {
                            // A rejected file stays on disk for the next run.
                            LogUtil.Error($"{logStr},失败");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("[ESPOSV61]对接webservice调用失败。", ex);
                    }
                    lock (locker)
                    {
                        // Releasing the claim after the attempt lets a later run retry any file
                        // still on disk.
                        _hasSentOrders.Remove(path);
                    }
                    Thread.Sleep(50);
                }
            }
        }
        #endregion
    }
}
