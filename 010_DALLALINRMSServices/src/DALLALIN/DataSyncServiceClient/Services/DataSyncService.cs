/*
 * Moves data between the local POS database and the remote services. UploadSingleTableData and
 * UploadBusinessDateData send pending rows through UploadDataBiz and record the returned per-row
 * status. UploadDishSaleoutData pushes the sale-out snapshot only when its MD5 fingerprint
 * changes. UploadConsumptionDataForCurrentBusinessDate sends queued consumption records one at a
 * time, deleting each queue row after it is sent. DownloadBaseData fetches server records in
 * batches, applies each one locally and reports each outcome back to the server. The static
 * UploadPerDataCount is the batch size shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Services;
using System.Threading;
using Evt.Framework.Common;
using Newtonsoft.Json;
using System.Data;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Print;

namespace DALLALIN.DataSyncServiceClient.Services
{
    public class DataSyncService
    {

        /// <summary>
        /// Batch size handed to each UploadDataBiz that the upload methods create. It is static, so
        /// a change affects every instance.
        /// </summary>
        private static int _uploadPerDataCount = 20;

        public static int UploadPerDataCount
        {
            get
            {
                return DataSyncService._uploadPerDataCount;
            }

            set
            {

                // Values outside 2..100 are silently ignored and the previous size stays. For
                // example, setting 150 leaves the default of 20.
                if (value >= 2 && value <= 100)
                {
                    DataSyncService._uploadPerDataCount = value;
                }
            }
        }

        private int _errDatId;

        /// <summary>
        /// 单表上传
        /// </summary>
        public void UploadSingleTableData(String url)
        {
            // A fresh UploadDataBiz is built on each call with the current shared batch size.
            UploadDataBiz uploadDataBiz = new UploadDataBiz(_uploadPerDataCount);
            DataSet dataSetSingleTable = uploadDataBiz.GetUploadSingleTableData();

            // A null data set, or one with no tables, means nothing is pending. The method returns
            // before any conversion or network call.
            if (dataSetSingleTable == null || dataSetSingleTable.Tables.Count == 0)
            {
                return;
            }
            //将POS中的单表数据组合成ROM的MF数据集
            DataSet romDataSetSingleTable = uploadDataBiz.ConvertToROMTableSingleTableData(dataSetSingleTable);
            //上传到罗姆服务
            Object result = uploadDataBiz.UploadData(url, "1", romDataSetSingleTable, "UploadCompressedSingleTable", 600);
            if (result != null)
            {
                // The server reply's string form is parsed as JSON into lists of strings keyed by
                // string and passed on to record upload status. When the reply is null, no status
                // is set.
                Dictionary<String, List<String>> resultDict = SerializerUtil.DeserializeWithJSON<Dictionary<String, List<String>>>(result.ToString());
                uploadDataBiz.SetUploadSingleTableDataStatus(resultDict);
            }
        }

        //上传菜品售罄数据
        public static void IntoStockIsSupplyDishNumber()
        {
            // Delegates directly to the shared DishSaleOutBiz instance.
            DishSaleOutBiz.Instance.IntoStockIsSupplyDishNumber();
        }

        /// <summary>
        /// MD5 fingerprint of the last sale-out snapshot sent. It is static and held only in
        /// process memory, so it is shared across instances. It is cleared after a failed push.
        /// </summary>
        private static string lastSaleoutDataFlag = string.Empty;
        /// <summary>
        /// 上传售罄数据
        /// </summary>
        public void UploadDishSaleoutData()
        {
            List<DishSaleOutInfo> dishSaleOutList = DishSaleOutBiz.Instance.FindSaleOutAllList();
            List<DishSaleOutPortionsInfo> dishSaleOutPortionsList = DishSaleOutBiz.Instance.FindAllDishSaleOutPortions();
            // Only the listed fields are projected. CreatedOn and CreatedBy are sent with the dish
            // rows but are left out of the fingerprint below, so a change in only those two fields
            // does not trigger a push.
            var saleOutData = new
            {
                DishSaleout = dishSaleOutList.Select(t => new { t.DishId, t.UnitId, t.SaleOutType, t.IsPortions, t.PortionsMode, t.Num, t.IsWeight, t.CreatedOn, t.CreatedBy }).ToList(),
                UnitSaleout = dishSaleOutPortionsList.Select(t => new { t.DishId, UnitId = t.DishPortionsId, t.AvailableNum, t.Num }).ToList()
            };

            // Each dish row's fields are concatenated without separators, and rows are joined by
            // commas.
            string saleoutFlag = string.Join(",", saleOutData.DishSaleout.Select(t => string.Format("{0}{1}{2}{3}{4}{5}", t.DishId, t.UnitId, t.SaleOutType, t.PortionsMode, t.Num, t.IsWeight)));

            // The portion rows' string is appended straight after the dish rows' string, with no
            // separator between the two parts.
            saleoutFlag = saleoutFlag + string.Join(",", saleOutData.UnitSaleout.Select(t => string.Format("{0}{1}{2}{3}", t.DishId, t.UnitId, t.AvailableNum, t.Num)));

            // Hashing reduces the snapshot text to a fixed-length value that can be compared with
            // the previous one.
            saleoutFlag = SecurityUtil.ConvertToMD5(saleoutFlag);
            
            if (saleoutFlag == lastSaleoutDataFlag) return;//没有修改数据,不推送

            // The flag is saved before the upload; if the upload then fails, the flag is cleared so
            // the same data is pushed again on the next call.
            lastSaleoutDataFlag = saleoutFlag;

            //修改的数据标识加入业务状态，当日关店的时候，如果脚本关机停用，此标识会丢失，关闭营业日的时候不会推送数据，启动时候，重新推送一次
            SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.CreateSaleoutDataFlag, lastSaleoutDataFlag);

            // The whole projected snapshot is serialized to JSON and compressed with CompressStr.
            // Consumption uploads use Zstd instead.
            byte[] zipData = CompressUtil.CompressStr(JsonConvert.SerializeObject(saleOutData));

            //提交到订货管理系统
            try
            {
                ROMShopProxy.Instance.UploadDishSaleoutData(zipData);
            }
            catch (Exception e)
            {
                lastSaleoutDataFlag = string.Empty;
                // The exception is rethrown so the caller still sees the failure after the
                // in-memory flag has been cleared.
                throw e;
            }
        }

        /// <summary>
        /// 单表上传
        /// </summary>
        public void UploadBusinessDateData(String url)
        {

            // Same flow as UploadSingleTableData, except the rows come from
            // GetUploadBusinessDateData.
            UploadDataBiz uploadDataBiz = new UploadDataBiz(_uploadPerDataCount);
            DataSet dataSetSingleTable = uploadDataBiz.GetUploadBusinessDateData();

            if (dataSetSingleTable == null || dataSetSingleTable.Tables.Count == 0)
            {
                return;
            }
            //将POS中的单表数据组合成ROM的MF数据集
            DataSet romDataSetSingleTable = uploadDataBiz.ConvertToROMTableSingleTableData(dataSetSingleTable);
            //上传到罗姆服务
            Object result = uploadDataBiz.UploadData(url, "1", romDataSetSingleTable, "UploadCompressedSingleTable", 600);
            if (result != null)
            {
                Dictionary<String, List<String>> resultDict = SerializerUtil.DeserializeWithJSON<Dictionary<String, List<String>>>(result.ToString());
                uploadDataBiz.SetUploadSingleTableDataStatus(resultDict);
            }

            // Logged whenever the data set had tables, whether or not the upload returned a
            // result.
            LogUtil.Info("上传沽清数据成功！");
        }

        /// <summary>
        /// 消费数据上传
        /// </summary>
        public void UploadConsumptionData(String url)
        {
            UploadDataBiz uploadDataBiz = new UploadDataBiz(_uploadPerDataCount);
            // No data is sent from here. The ids of consumption records ready for upload are
            // handed to SynConsumptionDataBiz.
            List<long> ids = uploadDataBiz.GetUploadConsumptionDataIds();
            SynConsumptionDataBiz.Instance.Create(ids);
        }

        public void UploadConsumptionDataForCurrentBusinessDate()
        {
            // One call handles at most 100 queue rows, oldest consumption id first. Any rows
            // beyond that wait for a later call.
            int perCount = 100;//每次读取数据量
            string wherestr = "SELECT consumption_id,syn_consumption_data_id FROM syn_consumption_data ORDER BY consumption_id ASC LIMIT 0," + perCount.ToString();
            
            // Columns are read by position: column 0 is the consumption id and column 1 is the
            // queue row id. Values that cannot be converted become 0.
            var data = DbUtil.DataManager.IData.ExecuteDataTable(wherestr).AsEnumerable().Select(dr => new
            {
                ConsumptionId = TryConvertUtil.ToLong(dr[0], 0),
                DataId = TryConvertUtil.ToLong(dr[1], 0)
            });
            
            foreach (var iconsData in data)
            {
                // This UploadDataBiz uses the parameterless constructor rather than the shared
                // batch size.
                UploadOrderTableData uploadConsumptionData = new UploadDataBiz().GetUploadOrder(iconsData.ConsumptionId);
                // A null or empty order has nothing to send. Its queue row is deleted so later
                // pages do not pick it up again.
                if (uploadConsumptionData == null || uploadConsumptionData.IsEmpty())
                {
                    DeleteSynConsumptionData(new List<long> { iconsData.DataId });
                    continue;
                }
                byte[] zipData = CompressUtil.CompressByZstd(JsonConvert.SerializeObject(uploadConsumptionData));

                try
                {
                    //上传到罗姆
                    ROMShopProxy.Instance.UploadConsumptionData(zipData, iconsData.ConsumptionId);

                    // The queue row is deleted only after the upload returns. If the upload
                    // throws, the row stays at the front of the queue and the rest of the page is
                    // skipped for this call.
                    DeleteSynConsumptionData(new List<long> { iconsData.DataId });
                }
                catch (Exception e)
                {
                    throw e;
                }
                // A 30 ms pause between uploads. A full page of 100 records therefore adds at
                // least 3 seconds.
                Thread.Sleep(30);
            }
        }

        private int _requestMaxTimes = 5;
         
        /// <summary>
        /// Queues one price-tag update per consumption row, with the table ids taken from matching
        /// pos_dining_order rows. Status "99" queues NotOpen. Otherwise, if the payment table has
        /// any rows, the consumption is marked Payed when its status_code=1 payments cover
        /// need_pay_amount, and Open when they do not. Otherwise status "1" queues Open, and any
        /// other status queues nothing. Example: needing 100 with payments of 60 and 40 gives 100 ≥
        /// 100, so Payed. Errors are logged and swallowed, so entries queued before a failure stay
        /// queued.
        /// </summary>
        private void ZkongTagPush(System.Data.DataSet romDataSet)
        {
            try
            {
                // Returns before reading the data set when the account's EnableTag is off.
                if (!ZkongElectronicPriceTagService.Instance.GetAccount().EnableTag)
                {
                    return;
                }

                if (romDataSet.Tables.Contains("pos_consumption") && romDataSet.Tables["pos_consumption"].Rows.Count > 0)
                {
                    foreach (DataRow dr in romDataSet.Tables["pos_consumption"].Rows)
                    {
                        long consumptionId = TryConvertUtil.ToLong(dr["consumption_Id"], 0);
                        List<int> tables = new List<int>();
                        if (romDataSet.Tables.Contains("pos_dining_order") && romDataSet.Tables["pos_dining_order"].Rows.Count > 0)
                        {
                            foreach (DataRow orderRow in romDataSet.Tables["pos_dining_order"].Select("consumption_id=" + consumptionId))
                            {
                                tables.Add(TryConvertUtil.ToInt(orderRow["dining_table_id"], 0));
                            }
                        }
                        if (dr["consumption_status"].ToString() == "99")//已结单，已打印（发起了结账打印）
                        {
                            ZkongThread.Instance.Add(new ZkongQuene() { ConsumptionId = consumptionId, TableIdList = tables, TagStatus = ZkongElectronicPriceTagService.TagStaus.NotOpen });
                        }
                        else if (romDataSet.Tables.Contains("pos_consumption_payment") && romDataSet.Tables["pos_consumption_payment"].Rows.Count > 0)
                        {
                            decimal needPayAmount = TryConvertUtil.ToDecimal(dr["need_pay_amount"], 0);
                            // The branch is chosen by whether the payment table has any rows at
                            // all, not rows for this consumption. A consumption with no matching
                            // payments sums to 0 and is queued as Open unless its need_pay_amount
                            // is 0 or less.
                            DataRow[] drs = romDataSet.Tables["pos_consumption_payment"].Select("consumption_id=" + consumptionId + " and status_code=1");
                            decimal actuallyPayMoney = 0;
                            foreach (DataRow drRomPayment in drs)
                            {
                                actuallyPayMoney += TryConvertUtil.ToDecimal(drRomPayment["actually_pay_money"], 0);
                            }

                            if (needPayAmount <= actuallyPayMoney)//已支付完成
                            {
                                ZkongThread.Instance.Add(new ZkongQuene() { ConsumptionId = consumptionId, TableIdList = tables, TagStatus = ZkongElectronicPriceTagService.TagStaus.Payed });
                            }
                            else
                            {
                                ZkongThread.Instance.Add(new ZkongQuene() { ConsumptionId = consumptionId, TableIdList = tables, TagStatus = ZkongElectronicPriceTagService.TagStaus.Open });
                            }
                        }
                        else if (dr["consumption_status"].ToString() == "1")//已发单
                        {
                            ZkongThread.Instance.Add(new ZkongQuene() { ConsumptionId = consumptionId, TableIdList = tables, TagStatus = ZkongElectronicPriceTagService.TagStaus.Open });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("智控电子价签推送error", ex);
            }
        }
       
        /// <summary>
        /// 下载外卖和预订单 -20230723
        /// </summary>
        public void DownloadOnlineOrder(String romServerUrl)
        {
            DataSet downloadOnlineOrderDataSet = new DataSet();
            // Nothing is parsed or logged when the download returns null.
            byte[] retInfo = ROMWXSyncProxy.Instance.Download();
            LogUtil.Debug("开始下载外卖和预订单");
            if (retInfo == null)
            {
                return;
            }

            // The downloaded bytes are turned back into a DataSet. A null or table-less result
            // ends the method without sending a callback.
            downloadOnlineOrderDataSet = RMS.Infrastructure.Util.DataSetUtil.BinaryToDataset(retInfo);

            if (downloadOnlineOrderDataSet == null || downloadOnlineOrderDataSet.Tables.Count == 0)
            {
                return;
            }

            // The orders are processed locally first. The responses this returns are what is
            // reported back in the callback, and an exception here skips the callback.
            List<ReservationSyncDataRow> dataResps = DALLALIN.RMS.Business.DownloadOnlineOrderBiz.Instance.DownloadOnlineOrder(downloadOnlineOrderDataSet);
            LogUtil.Debug("收到外卖和预订单：" + JsonConvert.SerializeObject(downloadOnlineOrderDataSet));

            //下载完成，需要反馈
            ROMWXSyncProxy.Instance.DownloadCallBack(dataResps);
        }

        //删除消费数据已经上传ROM后的临时数据
        private void DeleteSynConsumptionData(List<long> consumptionSynDataId)
        {
            // Ids are joined into an IN list, so {7, 9} becomes "IN(7,9)". Callers in this class
            // pass one id at a time.
            string deleteStr = string.Format("DELETE FROM syn_consumption_data WHERE syn_consumption_data_id IN({0})", string.Join(",", consumptionSynDataId));
            DbUtil.DataManager.IData.ExecuteNonQuery(deleteStr);
        }

        /// <summary>
        /// 清除已太久的下载数据
        /// </summary>
        /// <param name="hours"></param>
        public void CleanDownloadData(int hours)
        {
            // Deletes rows whose time_stamp is more than the given number of hours old and whose
            // status is numerically above Initial. For example, hours = 48 gives INTERVAL -48
            // HOUR. Rows still at Initial are kept however old they are.
            string sqlStr = string.Format(@"DELETE FROM `sync_download_data` WHERE  time_stamp <=  DATE_ADD(NOW(),INTERVAL -{0} HOUR) AND status>@status", hours);
            ParameterCollection dbParemeters = new ParameterCollection();
            dbParemeters.Add("@status", Convert.ToInt32(DataStatus.Initial));
            DbUtil.DataManager.IData.ExecuteNonQuery(sqlStr, dbParemeters);
        }

        /// <summary>
        /// 清除已同步上传的上传删除记录数据
        /// </summary>
        public void CleanUploadDataDelete()
        {
            // Only rows with sync_status = 1 are removed. Rows with any other status stay.
            string sqlStr = "DELETE FROM sync_upload_data_delete WHERE sync_status=1 ";
            DbUtil.DataManager.IData.ExecuteNonQuery(sqlStr);
        }

        /// <summary>
        /// 下载基础数据
        /// </summary>
        public void DownloadBaseData(String url)
        {
            //检查本地是否有需要下载的打印配置，有则同步
            PrintService.Instance.CheckNeedSyncPrintConfig();

            DownloadDataBiz downloadDataService = new DownloadDataBiz();
            int perDownCount = 10; //每次下载数据次数　
            List<DownloadData> downloadDatas = null;
            List<int> downDataIds = new List<int>();
            // The sync configuration is read once and reused for every record in every batch.
            SyncDataConfig syncConfigs = new DataSyncConfigBiz().GetSyncDataConfig();

            do
            {
                // Each outer pass fetches up to 10 records from the server, stores them locally
                // and then drains local pending records. It repeats until the server returns null
                // or an empty list.
                downloadDatas = downloadDataService.DownloadMultiData(url, perDownCount);
                //记录下载数据
                if (downloadDatas == null)
                {
                    break;
                }
                // downDataIds spans every batch in this call. A repeated DataID is saved again
                // before the MessageException aborts the whole download.
                downloadDatas.ForEach(o =>
                {
                    downloadDataService.SaveDownloadData(o);
                    if (downDataIds.Contains(o.DataID))
                    {
                        throw new MessageException("下载数据错误，出现重复下载！");
                    }
                    downDataIds.Add(o.DataID);
                });

                DownloadData localDownoadData = null;
                List<string> downLoadDataIds = new List<string>();

                do
                {
                    // The inner loop runs until GetLocalDownloadData returns null.
                    localDownoadData = downloadDataService.GetLocalDownloadData();
                    if (localDownoadData == null)
                    { break; }
                    try
                    {
                        downloadDataService.SyncDownloadData(syncConfigs, localDownoadData);
                        // On success the record is marked Uploaded locally, and its id is
                        // collected for a single batched report to the server.
                        downloadDataService.UpdateLocalDownloadDataStatus(localDownoadData.DataID, DataStatus.Uploaded);
                        downLoadDataIds.Add(localDownoadData.DataID.ToString());
                    }
                    catch (Exception e)
                    {
                        LogUtil.Error("处理下载数据错误", e);
                        //更新服务器端上传数据的状态
                        try
                        {
                            // On failure the server is still told Synchronized for this id, while
                            // the local copy is marked SynchronizeFailed. If either update throws,
                            // the error is logged and rethrown, ending the whole download.
                            downloadDataService.UpdateDownloadDataStatus(localDownoadData.DataID, DataStatus.Synchronized, url);
                            downloadDataService.UpdateLocalDownloadDataStatus(localDownoadData.DataID, DataStatus.SynchronizeFailed);
                        }
                        catch (Exception exp)
                        {
                            LogUtil.Error("更新处理标记错误", exp);
                            throw exp;
                        }
                    }
                } while (localDownoadData != null);
                //更新本地数据的状态为成功
                if (downLoadDataIds.Count > 0)
                {
                    // One server call per outer batch reports every record that was applied
                    // successfully.
                    downloadDataService.UpdateDownloadDataStatusMulti(downLoadDataIds, DataStatus.Synchronized, url);
                }
                // A 300 ms pause before asking the server for the next batch.
                Thread.Sleep(300); //歇歇 未完成1后追加
            } while (downloadDatas != null && downloadDatas.Count > 0);

        }
    }
}
