/*
 * Keeps wine-storage records: saved-wine records (wine_storage_save plus wine_storage_save_detail
 * rows) and take records (wine_storage_take plus wine_storage_take_detail rows). It creates and
 * updates them, builds daily serial numbers, runs paged back-office searches, and builds print,
 * reminder and summary-report data. A single lazily created instance, reached through Instance,
 * either sends hand-built SQL through DataManager.IData or goes through the repositories returned
 * by GetRepository. Almost every query counts a row as live only when status_code is 1. Soft
 * deletion sets status_code to 0, and the detail and status writes also reset sync_status to 0.
 * UpdateFetchNum, IsFetchOver and UpdateSaveStoreStatus act on the same detail and main rows, so
 * quantities changed by the first are what the second sums.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO.DataModel;
using System.Web.Security;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// A stateless business object: every method builds its result from the database on each call,
    /// so the shared instance holds no per-request data.
    /// </summary>
    public class WineStoreBiz : BaseBiz
    {
        /// <summary>
        /// Lock target used only by Instance to serialise the first creation of the shared object.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// Stays null until Instance is first read, then holds the one shared object for the life
        /// of the process.
        /// </summary>
        private static WineStoreBiz _instance;

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the object exists. The
        /// inner test stops a second thread that also saw null from creating another object after
        /// the first thread releases the lock.
        /// </summary>
        public static WineStoreBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new WineStoreBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private WineStoreBiz() { }

        /// <summary>
        /// 根据主键查询整个单据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WineStorageSaveView GetSaveViewById(long id)
        {
            // Both statements go in one batch so a single round trip returns two tables: table 0
            // holds at most one live main row and table 1 holds the live detail rows for the same
            // id.
            string sql = string.Format(@"SELECT * FROM wine_storage_save WHERE storage_save_id={0} AND status_code=1 LIMIT 1;
SELECT * FROM wine_storage_save_detail WHERE storage_save_id={1} AND status_code=1;
",id,id);
            var ds = DataManager.IData.ExecuteDataSet(sql);
            WineStorageSaveView v = new WineStorageSaveView();
            // When no live main row exists, MainStorage keeps its default value. Details is still
            // filled from table 1, which filters only on the detail rows' own status_code and not
            // on the main row's.
            if (ds.Tables[0].Rows.Count == 1)
            {
                v.MainStorage = GetRepository<WineStorageSaveInfo>().GetModel(ds.Tables[0].Rows[0]);
            }
            v.Details = GetRepository<WineStorageSaveDetailInfo>().ListModel(ds.Tables[1]);
            return v;
        }

        /// <summary>
        /// 根据主键查询存酒单
        /// </summary>
        /// <returns></returns>
        public WineStorageSaveInfo GetSaveById(long id)
        {
            // Goes through the repository's lookup by key; this method adds no status_code filter
            // of its own, unlike GetSaveViewById.
            return GetRepository<WineStorageSaveInfo>().GetModel(id);
        }

        /// <summary>
        /// 生成存洒编号
        /// </summary>
        /// <returns></returns>
        public string GenerateSaveSerial()
        {
            // Serial is "CJ" plus the current day as yyyyMMdd plus a four-digit daily counter; the
            // day comes from RMSDateTime.Now, not the machine clock.
            DateTime d = RMSDateTime.Now;
            // The window spans the whole current day. Ordering by id descending picks the most
            // recently inserted record of the day, whose serial carries the highest counter.
            string sql = "SELECT storage_save_serial FROM wine_storage_save WHERE created_on BETWEEN '" + d.Date.ToString("yyyy-MM-dd 00:00:00") +
                "' AND '" + d.Date.ToString("yyyy-MM-dd 23:59:59") + "' ORDER BY `storage_save_id` DESC LIMIT 1;";
            string lonelySerial = TryConvertUtil.ToString(DataManager.IData.ExecuteScalar(sql));
            // No record yet today, so the counter starts at 0001.
            if (string.IsNullOrWhiteSpace(lonelySerial))
            {
                return "CJ" + d.ToString("yyyyMMdd") + "0001";
            }
            // Only the last four characters are read back; the prefix and day are rebuilt from d.
            // Example: last suffix "0042" parses to 42, and the new serial ends in "0043". If the
            // suffix does not parse, ToInt falls back to 1 and the result ends in "0002".
            string lastSerialNo = lonelySerial.Substring(lonelySerial.Length - 4);
            return "CJ" + d.ToString("yyyyMMdd") + (TryConvertUtil.ToInt(lastSerialNo, 1) + 1).ToString().PadBLeft(4, '0');

        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="mainStorage"></param>
        public void Create(WineStorageSaveInfo mainStorage)
        {
            // The Create and Update overloads below are chosen by argument type, and each hands
            // the model to the repository for its own table.
            GetRepository<WineStorageSaveInfo>().Create(mainStorage);
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="details"></param>
        public void Create(WineStorageSaveDetailInfo details)
        {
            GetRepository<WineStorageSaveDetailInfo>().Create(details);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="mainStorage"></param>
        public void Update(WineStorageSaveInfo mainStorage)
        {
            GetRepository<WineStorageSaveInfo>().Update(mainStorage);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="details"></param>
        public void Update(WineStorageSaveDetailInfo detail)
        {
            GetRepository<WineStorageSaveDetailInfo>().Update(detail);
        }

        /// <summary>
        /// 软删除详情ID
        /// </summary>
        /// <param name="deleteIds"></param>
        /// <returns></returns>
        public void DeleteDetails(List<long> deleteIds)
        {
            // A null or empty list returns without touching the database; it would otherwise
            // produce "IN()", which MySQL rejects as a syntax error.
            if (deleteIds == null || deleteIds.Count == 0) return;
            // Rows are kept but marked status_code=0, which hides them from every query in this
            // class that requires status_code=1. The ids are joined as numbers, e.g. [5, 9]
            // becomes IN(5,9).
            var sql = "UPDATE wine_storage_save_detail SET status_code=0,sync_status=0 WHERE save_detail_id IN("
                + string.Join(",", deleteIds) + ")";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 根据手机号查询最近的10条存酒记录
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="saveStoreId"></param>
        /// <returns></returns>
        public List<WineStorageHistoryView> GetHistoryWinStoreByMobile(string mobile, long saveStoreId)
        {
            // Returns at most 20 live records for the mobile, newest id first, and leaves out
            // saveStoreId so the record currently open is not listed as its own history.
            string sql = @"SELECT
main.storage_save_id, main.`storage_save_serial`, main.`customer_name`,main.`created_on`
FROM wine_storage_save main 
WHERE main.status_code=1 AND  main.mobile = '{0}' AND main.storage_save_id<>{1} ORDER BY main.storage_save_id DESC LIMIT 20";
            // The mobile is escaped before being placed inside the quoted literal; saveStoreId is
            // formatted as a number.
            sql = string.Format(sql, MySqlHelper.EscapeString(mobile), saveStoreId);
            var dt = DataManager.IData.ExecuteDataTable(sql);
            List<WineStorageHistoryView> ret = new List<WineStorageHistoryView>();
            // SaveNum and LeftNum start at 0 here and are filled by the second query below.
            ret.AddRange(dt.AsEnumerable().Select(dr => new WineStorageHistoryView()
            {
                CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"]),
                CustomerName = dr["customer_name"].ToString(),
                LeftNum = 0,
                Id = TryConvertUtil.ToLong(dr["storage_save_id"], 0L),
                SaveNum = 0,
                SerialNum = dr["storage_save_serial"].ToString()
            }).ToList());
            // Skips the second query when no history exists, which also avoids an empty IN list.
            if (ret.Count > 0)
            {
                // One grouped query sums save_num and left_num of live detail rows for all listed
                // records at once, instead of one query per record.
                sql = @"SELECT d.storage_save_id, SUM(d.save_num) AS save_num,SUM(d.left_num) AS left_num 
FROM wine_storage_save_detail d
WHERE d.status_code = 1 AND d.storage_save_id IN(" + string.Join(",", ret.Select(o => o.Id)) + @")
GROUP BY d.storage_save_id";
                var dt2 = DataManager.IData.ExecuteDataTable(sql);
                var list = dt2.AsEnumerable().Select(dr => new df<long, decimal, decimal>(
                                        TryConvertUtil.ToLong(dr["storage_save_id"], 0L), TryConvertUtil.ToDecimal(dr["left_num"], 0),
                                         TryConvertUtil.ToDecimal(dr["save_num"], 0))).ToList();

                // A record with no live detail rows finds no match and keeps 0 for both
                // quantities.
                foreach (var info in ret)
                {
                    // A linear search per record; with at most 20 records this is at most 400
                    // comparisons.
                    df<long, decimal, decimal> data = list.Find(o => o.Id == info.Id);
                    if (data != null)
                    {
                        info.SaveNum = data.SaveNum;
                        info.LeftNum = data.LeftNum;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 存酒单查询(后台查询)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="keyword"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<WineStorageManagerView> QueryWinStorageManagerView(int pageIndex, int pageSize
            , DateTime beginDate, DateTime endDate, string keyword, int status, out int recordCount)
        {
            // A page index of 0 is treated as page 1, so the offset below never comes from page 0.
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
            StringBuilder cond = new StringBuilder();
            List<WineStorageManagerView> ret = new List<WineStorageManagerView>();
            // Covers whole days. Begin starts at midnight of beginDate and end runs through
            // 23:59:59 of endDate, so the time parts of both arguments are ignored.
            cond.Append(" AND main.created_on>='" + beginDate.ToString("yyyy-MM-dd 00:00:00") + "' AND main.created_on<='" + endDate.ToString("yyyy-MM-dd 23:59:59") + "' ");
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // The escaped keyword is matched as a substring of mobile, customer name or
                // serial; any one match keeps the record.
                cond.Append(string.Format(@" AND (
                   main.mobile LIKE '%{0}%' OR main.customer_name LIKE '%{0}%' OR main.storage_save_serial LIKE '%{0}%'
                   ) ", MySqlHelper.EscapeString(keyword)));
            }

            // A status of 0 or less adds no status filter.
            if (status > 0)
            {
                // Any positive status other than 4 is compared directly with storage_status; 4
                // filters on expiry_date against RMSDateTime.Now instead.
                if (status != 4)
                {
                    cond.Append(string.Format(" AND main.storage_status = {0}", status));
                }
                else
                {
                    //过期的酒单
                    cond.Append(" AND main.expiry_date< '" + RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                }
            }

            // The same condition text goes into the subquery, where alias main names the joined
            // main table, and into the outer query. The sums are therefore computed only for
            // records that pass the filter. IFNULL turns a record with no live details into 0
            // rather than NULL.
            string sql = @"SELECT 
 main.*,
 IFNULL(t1.save_num,0) AS save_num,
 IFNULL(t1.left_num,0) AS left_num
FROM `wine_storage_save` main
LEFT JOIN (
    SELECT d.storage_save_id,SUM(`save_num`) save_num,SUM(`left_num`) left_num FROM wine_storage_save_detail d
    INNER JOIN `wine_storage_save` main  ON main.`storage_save_id` = d.`storage_save_id`
    WHERE main.status_code=1 AND d.status_code=1 {0}
    GROUP BY d.storage_save_id
) AS t1 ON main.storage_save_id = t1.storage_save_id
WHERE main.status_code=1 {1}
ORDER BY `storage_save_id` DESC LIMIT {2},{3}
";
            // The condition fills both {0} and {1}. The paging offset is (pageIndex-1)*pageSize;
            // for example pageIndex 3 and pageSize 20 give LIMIT 40,20.
            sql = string.Format(sql, cond.ToString(), cond.ToString(), (pageIndex - 1) * pageSize, pageSize);
            // The count reuses the condition without the join or LIMIT, so recordCount is the
            // total number of matching main records across all pages.
            string countsql = "SELECT COUNT(*) FROM `wine_storage_save` main WHERE  main.status_code=1 " + cond.ToString();
            var dt = DataManager.IData.ExecuteDataTable(sql);
            recordCount = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(countsql), 0);
            return dt.AsEnumerable().Select(dr => new WineStorageManagerView()
            {
                CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"]),
                CreatedBy = TryConvertUtil.ToInt(dr["created_by"], 0),
                CustomerName = dr["customer_name"].ToString(),
                ExpireDate = TryConvertUtil.ToDateTime(dr["expiry_date"]),
                Id = TryConvertUtil.ToLong(dr["storage_save_id"], 0L),
                LeftNum = TryConvertUtil.ToDecimal(dr["left_num"]),
                Mobile = dr["mobile"].ToString(),
                Remark = dr["remark"].ToString(),
                SaveNum = TryConvertUtil.ToDecimal(dr["save_num"]),
                SerialNum = dr["storage_save_serial"].ToString(),
                StorageStatus = TryConvertUtil.ToInt(dr["storage_status"], 0)
            }).ToList();
        }

        /// <summary>
        /// 取酒记录查询(后台查询)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public List<WineStorageFetchQueryDataView> QueryWinStorageFetchDatas(int pageIndex, int pageSize
            , DateTime beginDate, DateTime endDate, string keyword, out int recordCount)
        {
            StringBuilder cond = new StringBuilder();
            List<WineStorageFetchQueryDataView> ret = new List<WineStorageFetchQueryDataView>();
            // The date range here applies to the take header's creation time, over whole days as
            // in QueryWinStorageManagerView.
            cond.Append(" AND t.created_on>='" + beginDate.ToString("yyyy-MM-dd 00:00:00") + "' AND t.created_on<='" + endDate.ToString("yyyy-MM-dd 23:59:59") + "' ");
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // A match on take serial, save serial, customer name, mobile or dish name keeps
                // the line.
                cond.Append(string.Format(@" AND (
	t.`storage_take_serial` LIKE '%{0}%' 
	OR s.`storage_save_serial` LIKE '%{0}%' 
	OR s.`customer_name` LIKE '%{0}%'
	OR s.`mobile` LIKE '%{0}%'
	OR sd.`dish_name` LIKE '%{0}%'
) ", MySqlHelper.EscapeString(keyword)));
            }


            // Each result row is one take detail line, joined to its take header, the save detail
            // it drew from and that detail's save record, newest take line first.
            string sql = @"SELECT 
s.`storage_save_serial`,s.`customer_name`,s.`mobile`,
sd.`dish_name`,sd.`unit_name`,
t.storage_take_serial,t.created_on,t.`take_customer_name`,t.`remark`,td.created_by,
sd.dish_name,sd.unit_name,
td.fetch_num,t.storage_take_id
FROM wine_storage_take_detail td 
INNER JOIN wine_storage_take t ON td.storage_take_id = t.storage_take_id
INNER JOIN wine_storage_save_detail sd ON td.save_detail_id = sd.save_detail_id
INNER JOIN `wine_storage_save` s ON sd.`storage_save_id` = s.`storage_save_id`
WHERE t.status_code = 1 AND td.status_code =1 AND sd.status_code=1  AND s.storage_status<3 {0}
ORDER BY td.`storage_take_detail_id` DESC LIMIT {1},{2}
";
            // Offset example: pageIndex 2 and pageSize 15 give LIMIT 15,15.
            sql = string.Format(sql, cond.ToString(), (pageIndex - 1) * pageSize, pageSize);
            string countsql = @"SELECT  COUNT(*)
FROM wine_storage_take_detail td 
INNER JOIN wine_storage_take t ON td.storage_take_id = t.storage_take_id
INNER JOIN wine_storage_save_detail sd ON td.save_detail_id = sd.save_detail_id
INNER JOIN `wine_storage_save` s ON sd.`storage_save_id` = s.`storage_save_id`
WHERE t.status_code = 1 AND td.status_code =1 AND sd.status_code=1  " + cond.ToString();
            var dt = DataManager.IData.ExecuteDataTable(sql);
            recordCount = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(countsql), 0);
            // FetchDateTime comes from the take header's created_on, while FetchStaffId comes from
            // the take detail's created_by.
            return dt.AsEnumerable().Select(dr => new WineStorageFetchQueryDataView()
            {
                DishName = dr["dish_name"].ToString(),
                FetchCustomerName = dr["take_customer_name"].ToString(),
                FetchDateTime = TryConvertUtil.ToDateTime(dr["created_on"]),
                FetchNum = TryConvertUtil.ToDecimal(dr["fetch_num"]),
                FetchRemark = dr["remark"].ToString(),
                FetchSerialNum = dr["storage_take_serial"].ToString(),
                FetchStaffId = TryConvertUtil.ToInt(dr["created_by"]),
                SaveCustomerName = dr["customer_name"].ToString(),
                SaveSerialNum = dr["storage_save_serial"].ToString(),
                UnitName = dr["unit_name"].ToString(),
                Mobile = dr["mobile"].ToString(),
                StorageTakeId = TryConvertUtil.ToBigInt(dr["storage_take_id"], 0)
            }).ToList();
        }

        /// <summary>
        /// Live detail rows of one save record, loaded through the repository from hand-built SQL
        /// with the id formatted as a number.
        /// </summary>
        public List<WineStorageSaveDetailInfo> GetSaveDetailsByMainId(long id)
        {
            string sql = string.Format("SELECT * FROM wine_storage_save_detail WHERE storage_save_id={0} AND status_code=1;", id);
            return GetRepository<WineStorageSaveDetailInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 取存洒记录取洒资料(后台查询)
        /// </summary>
        /// <param name="saveId"></param>
        /// <returns></returns>
        public List<WineStorageManagerFetchView> GetFetchDetailForSaveId(long saveId)
        {
            List<WineStorageManagerFetchView> ret = new List<WineStorageManagerFetchView>();

            // Lists every live take line drawn from any live detail of the given save record. No
            // ORDER BY is given, so row order is whatever the database returns. created_on here is
            // the take detail's time.
            string sql = string.Format(@"SELECT 
t.storage_take_serial,
sd.dish_name,sd.unit_name,
td.fetch_num,td.created_on
FROM wine_storage_take_detail td 
INNER JOIN wine_storage_take t ON td.storage_take_id = t.storage_take_id
INNER JOIN wine_storage_save_detail sd ON td.save_detail_id = sd.save_detail_id
WHERE t.status_code = 1 AND td.status_code =1 AND sd.status_code=1 
AND sd.storage_save_id = {0};", saveId);
            var dt = DataManager.IData.ExecuteDataTable(sql);
            return dt.AsEnumerable().Select(dr => new WineStorageManagerFetchView()
            {
                CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"]),
                DishName = dr["dish_name"].ToString(),
                FetchNum = TryConvertUtil.ToDecimal(dr["fetch_num"]),
                FetchSerialNum = dr["storage_take_serial"].ToString(),
                UnitName = dr["unit_name"].ToString()
            }).ToList();
        }

        /// <summary>
        /// 生成取酒编号
        /// </summary>
        /// <returns></returns>
        public string GenerateTakeSerial()
        {
            // Same numbering scheme as GenerateSaveSerial, using prefix "QJ" and the take table's
            // serials and ids.
            DateTime d = RMSDateTime.Now;
            string sql = "SELECT storage_take_serial FROM wine_storage_take WHERE created_on BETWEEN '" + d.Date.ToString("yyyy-MM-dd 00:00:00") +
                "' AND '" + d.Date.ToString("yyyy-MM-dd 23:59:59") + "' ORDER BY `storage_take_id` DESC LIMIT 1;";
            string lonelySerial = TryConvertUtil.ToString(DataManager.IData.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(lonelySerial))
            {
                return "QJ" + d.ToString("yyyyMMdd") + "0001";
            }
            string lastSerialNo = lonelySerial.Substring(lonelySerial.Length - 4);
            return "QJ" + d.ToString("yyyyMMdd") + (TryConvertUtil.ToInt(lastSerialNo, 1) + 1).ToString().PadBLeft(4, '0');

        }

        /// <summary>
        /// 根据手机号，查找到对应可取的酒
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public List<WineStorageFetchDishView> FindCanFetchDishByMobile(string mobile)
        {
            // Only live details with left_num above 0 on live records whose storage_status is 1
            // are returned, newest detail first and at most 500. The inner join on position also
            // drops details whose position_id has no matching position row.
            string sql = @"SELECT 
s.`storage_save_id`,s.`storage_save_serial`,s.`created_on`,s.`expiry_date`,s.`remark`,s.`storage_status`,s.`customer_name`,
d.`dish_name`,d.`unit_name`,d.`save_num`,d.`left_num`,d.`save_detail_id`,d.remark as dish_remark,d.assess_price,
p.`storage_position_name`
FROM `wine_storage_save_detail` d
INNER JOIN `wine_storage_save` s  ON d.`storage_save_id` = s.`storage_save_id`
INNER JOIN `wine_storage_position` p ON d.`position_id` = p.`storage_position_id`
WHERE s.mobile = '" + MySqlHelper.EscapeString(mobile) + @"' AND s.status_code=1 AND d.status_code=1 AND d.`left_num`>0 AND s.storage_status=1
ORDER BY d.`save_detail_id` DESC LIMIT 500;
";


            List<WineStorageFetchDishView> ret = new List<WineStorageFetchDishView>();
            var dt = DataManager.IData.ExecuteDataTable(sql);
            // AccessPrice is filled from the assess_price column; DishRemark is the detail remark,
            // while Remark is the save record's remark.
            return dt.AsEnumerable().Select(dr => new WineStorageFetchDishView
            {
                CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"]),
                CustomerName = dr["customer_name"].ToString(),
                DishName = dr["dish_name"].ToString(),
                ExpiryDate = TryConvertUtil.ToDateTime(dr["expiry_date"]),
                LeftNum = TryConvertUtil.ToDecimal(dr["left_num"]),
                Position = dr["storage_position_name"].ToString(),
                Remark = dr["remark"].ToString(),
                SaveId = TryConvertUtil.ToLong(dr["storage_save_id"], 0),
                DetailId = TryConvertUtil.ToLong(dr["save_detail_id"], 0),
                SaveNum = TryConvertUtil.ToDecimal(dr["save_num"]),
                SerialNum = dr["storage_save_serial"].ToString(),
                Status = TryConvertUtil.ToInt(dr["storage_status"]),
                UnitName = dr["unit_name"].ToString(),
                DishRemark = dr["dish_remark"].ToString(),
                AccessPrice = TryConvertUtil.ToDecimal(dr["assess_price"])
            }).ToList();
        }

        /// <summary>
        /// 修改过期提醒标志
        /// </summary>
        /// <param name="saveId"></param>
        public void UpdateExpiredRemindStatus(long saveId)
        {
            // Setting is_sms_expired_remind to 1 removes the record from WineStoreExpiredRemain,
            // which only selects rows where it is 0.
            string sql = string.Format("UPDATE wine_storage_save SET is_sms_expired_remind=1 WHERE storage_save_id={0};", saveId);
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 取得过期提醒的数据
        /// </summary>
        /// <returns></returns>
        public List<WineStorageExpiredRemindView> WineStoreExpiredRemain()
        {
            List<WineStorageExpiredRemindView> list = new List<WineStorageExpiredRemindView>();
            var sysKeyValueCollect = new SystemKeyValueCollect();//#2666
            // Reads the configured number of days before expiry at which a reminder is due.
            var remindDays = sysKeyValueCollect.StoreWineExpiredRemainDays();
            // If the setting is empty or does not convert to a positive number, no query runs and
            // the empty list is returned.
            if (!string.IsNullOrEmpty(remindDays) && TryConvertUtil.ToInt(remindDays) > 0)
            {
                // Picks records whose expiry day equals the database's NOW() plus N days. For N=3
                // only records expiring exactly three days ahead match, so each record qualifies
                // on one day only. The ssd.left_num>0 test in WHERE also drops records without any
                // positive detail row, despite the LEFT JOIN. Expiry dates at or past the
                // far-future cutoff are excluded, and at most 20 records come back per call.
                string sql = string.Format(@"SELECT  
                            ss.storage_save_id,
                            ss.storage_save_serial,
                            ss.customer_name,
                            ss.mobile,
                            ss.created_on,
                            DATE_FORMAT(ss.expiry_date,'%Y-%m-%d') as expiry_date,
                            SUM(ssd.left_num) wineNum
                            FROM `wine_storage_save` ss
                            LEFT JOIN `wine_storage_save_detail` ssd ON ss.storage_save_id=ssd.storage_save_id
                            WHERE ss.status_code=1 AND DATE_FORMAT(DATE_ADD(NOW(),INTERVAL {0} DAY),'%Y-%m-%d')=DATE_FORMAT(ss.expiry_date,'%Y-%m-%d') 
                            AND ss.expiry_date<'9998-1-1' AND ss.is_sms_expired_remind=0 and ss.storage_status=1 and ssd.left_num>0
                            GROUP BY ss.storage_save_id
                            limit 20", TryConvertUtil.ToInt(remindDays, 0));

                var dt = DataManager.IData.ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // WineNum is the grouped left_num sum converted to int, and CreatedOn stays as
                    // the string form of the column value.
                    list = dt.AsEnumerable().Select(x => new WineStorageExpiredRemindView
                    {
                        SaveId = TryConvertUtil.ToLong(x["storage_save_id"], 0),
                        SaveNo = TryConvertUtil.ToString(x["storage_save_serial"], ""),
                        CustomerName = TryConvertUtil.ToString(x["customer_name"], ""),
                        Mobile = TryConvertUtil.ToString(x["mobile"], ""),
                        CreatedOn = TryConvertUtil.ToString(x["created_on"], ""),
                        ExpiredTime = TryConvertUtil.ToString(x["expiry_date"], ""),
                        WineNum = TryConvertUtil.ToInt(x["wineNum"], 0),
                    }).ToList();

                }
            }


            return list;
        }

        /// <summary>
        /// 修改取走数目
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="fetchNum"></param>
        /// <returns>受影响的行数</returns>
        public int UpdateFetchNum(long detailId, decimal fetchNum)
        {
            // The decrement and the stock check run in one statement. Example: with left_num 5,
            // fetching 3 leaves 2, adds 3 to fetch_num and returns 1. With left_num 2 the WHERE
            // fails, nothing changes and 0 is returned.
            string sql = string.Format(@"UPDATE wine_storage_save_detail SET left_num=left_num-{0},fetch_num=fetch_num+{1},sync_status=0 WHERE save_detail_id={2} AND left_num>={3}"
                , fetchNum, fetchNum, detailId, fetchNum);
            return DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 判断酒是否已被取完,返回值,true:取完，false:还有酒
        /// </summary>
        /// <param name="saveId"></param>
        /// <returns></returns>
        public bool IsFetchOver(long saveId)
        {
            // Remaining quantity is the sum of save_num minus the sum of fetch_num over live
            // details, not the stored left_num. When no live rows exist, SUM yields NULL,
            // ToDecimal falls back to 0 and the method reports true.
            string sql = string.Format(@"
SELECT
SUM(`save_num`) - SUM(`fetch_num`)
FROM `wine_storage_save_detail` WHERE `storage_save_id` = {0} and status_code=1", saveId);
            decimal leftNum = TryConvertUtil.ToDecimal(DataManager.IData.ExecuteScalar(sql), 0);
            return leftNum == 0;
        }


        /// <summary>
        /// 修改存洒单的存洒状态
        /// </summary>
        /// <param name="saveId"></param>
        /// <param name="status"></param>
        public void UpdateSaveStoreStatus(long saveId, WineSaveStoreStatus status)
        {
            // The enum is written as its integer value, and sync_status is reset like the other
            // writes in this class.
            string sql = string.Format("UPDATE wine_storage_save SET storage_status={0},sync_status=0 WHERE storage_save_id={1} ", (int)status, saveId);
            DataManager.IData.ExecuteNonQuery(sql);
        }


        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="details"></param>
        public void Create(WineStorageTakeInfo info)
        {
            // Creates the take header; the overload below creates one take detail line.
            GetRepository<WineStorageTakeInfo>().Create(info);
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="details"></param>
        public void Create(WineStorageTakeDetailInfo info)
        {
            GetRepository<WineStorageTakeDetailInfo>().Create(info);
        }

        /// <summary>
        /// 生成取酒单数据
        /// </summary>
        /// <param name="fetchId"></param>
        /// <returns></returns>
        public WineStoreFetchDataSource GetFetchBillDataSource(long fetchId)
        {
            // Table 0 is the take header by id, with no status_code filter. Table 1 holds its live
            // lines joined to the save detail and the storage position. has_fetch_num is the save
            // detail's running total, distinct from this take line's fetch_num.
            string sql = string.Format(@"
SELECT * FROM `wine_storage_take` WHERE `storage_take_id` = {0};
SELECT 
td.fetch_num,td.created_on,
sd.`dish_name`,sd.`unit_name`,sd.`save_num`,sd.`left_num`,sd.`save_detail_id`,sd.remark AS dish_remark,sd.assess_price,sd.fetch_num AS has_fetch_num,
p.`storage_position_name`,p.storage_position_serial
FROM wine_storage_take_detail td 
INNER JOIN wine_storage_save_detail sd ON td.save_detail_id = sd.save_detail_id
INNER JOIN `wine_storage_position` p ON sd.`position_id` = p.`storage_position_id` 
WHERE td.status_code =1 AND sd.status_code=1 
AND td.storage_take_id = {1};
", fetchId, fetchId);
            var ds = DataManager.IData.ExecuteDataSet(sql);
            // An unknown take id yields null rather than an empty data source.
            if (ds.Tables[0].Rows.Count == 0) return null;
            var drWineStorageTake = ds.Tables[0].Rows[0];
            // The operator is looked up from the header's created_by. If that staff member is not
            // found, Operator and OperatorName are left as empty strings.
            var staff = StaffBiz.Instance.GetStaffById(TryConvertUtil.ToInt(drWineStorageTake["created_by"]));
            WineStoreFetchDataSource ret = new WineStoreFetchDataSource();

            ret.CustomerName = drWineStorageTake["take_customer_name"].ToString();
            ret.Title = "取酒单";
            ret.SerialNo = drWineStorageTake["storage_take_serial"].ToString();
            ret.WineStoreRemark = drWineStorageTake["remark"].ToString();
            ret.Operator = staff == null ? string.Empty : staff.StaffSerial;
            ret.OperatorName = staff == null ? string.Empty : staff.StaffName;
            ret.OperatorTime = TryConvertUtil.ToDateTime(drWineStorageTake["created_on"]);
            ret.FetchNum = 0m;
            ret.Details = new List<WineStoreFetchDetail>();
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                var detail = new WineStoreFetchDetail()
                {
                    WSFDishName = dr["dish_name"].ToString(),
                    WSFAccessPrice = TryConvertUtil.ToDecimal((dr["assess_price"].ToString())),
                    WSFFetchNum = TryConvertUtil.ToDecimal((dr["fetch_num"].ToString())),
                    WSFLeftNum = TryConvertUtil.ToDecimal((dr["left_num"].ToString())),
                    WSFPositionSerial = dr["storage_position_serial"].ToString(),
                    WSFPositionName = dr["storage_position_name"].ToString(),
                    WSFRemark = dr["dish_remark"].ToString(),
                    WSFSaveNum = TryConvertUtil.ToInt((dr["save_num"].ToString())),
                    WSFUnitName = dr["unit_name"].ToString(),
                    WSFHasFetchNum = TryConvertUtil.ToDecimal((dr["has_fetch_num"].ToString()))
                };
                ret.Details.Add(detail);
            }
            // FetchNum is the total taken across all lines of this take; with no lines the sum is
            // 0.
            ret.FetchNum = ret.Details.Sum(o => o.WSFFetchNum);
            return ret;
        }

        /// <summary>
        /// 取得存取酒水的统计结果
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="_beginTimspan"></param>
        /// <param name="_endTimespan"></param>
        /// <returns></returns>
        public DataSet GetSummaryReport(DateTime beginDate, DateTime endDate, int _beginTimspan, int _endTimespan)
        {
            // Six result sets come back in statement order: record and cancel counts, take count,
            // saved and cancelled quantity per dish, taken per dish, remaining per dish, and
            // expired per dish. '%k' gives the hour 0 to 23, so BETWEEN 18 AND 23 keeps rows
            // created from 18:00 to 23:59. A begin hour above the end hour matches nothing.
            string sql = @"
#存洒和作废单数
SELECT 
IFNULL(SUM(IF(storage_status<3,1,0)),0) AS 'save_order_count',
IFNULL(SUM(IF(storage_status=3,1,0)),0) AS 'cancel_order_count'
FROM `wine_storage_save` WHERE created_on BETWEEN '{0}' AND '{1} 23:59:59' 
AND DATE_FORMAT(created_on,'%k') BETWEEN {2} AND {3}
AND status_code=1;
#取洒单数
SELECT COUNT(*) AS 'fetch_order_num' FROM `wine_storage_take` WHERE created_on BETWEEN '{0}' AND '{1} 23:59:59'
AND DATE_FORMAT(created_on,'%k') BETWEEN {2} AND {3}
AND status_code=1;

#存酒和作废酒水明细
SELECT
IFNULL(SUM(IF(storage_status<3,save_num,0)),0)  AS 'save_num',
IFNULL(SUM(IF(storage_status=3,save_num,0)),0)  AS 'cancel_num',
d.`dish_name`,d.`unit_name`
FROM 
`wine_storage_save_detail` d 
INNER JOIN `wine_storage_save` s ON d.`storage_save_id` = s.`storage_save_id`
WHERE s.created_on BETWEEN '{0}' AND '{1} 23:59:59' 
AND DATE_FORMAT(s.created_on,'%k') BETWEEN {2} AND {3}
AND s.status_code=1 AND d.status_code=1
GROUP BY d.`dish_name`,d.`unit_name`;
#取酒酒水明细
SELECT
SUM(td.`fetch_num`) AS 'fetch_num',
d.dish_name,d.unit_name
FROM 
`wine_storage_take_detail` td 
INNER JOIN `wine_storage_take` t ON  td.`storage_take_id` = t.`storage_take_id`
INNER JOIN `wine_storage_save_detail` d ON d.`save_detail_id` = td.save_detail_id
INNER JOIN `wine_storage_save` s ON d.`storage_save_id` = s.`storage_save_id`
WHERE t.created_on BETWEEN '{0}' AND '{1} 23:59:59' 
AND DATE_FORMAT(t.created_on,'%k') BETWEEN {2} AND {3}
AND td.status_code=1 AND t.status_code=1 AND d.status_code=1 AND s.storage_status<3
GROUP BY d.`dish_name`,d.`unit_name`;
#剩余酒水明细
SELECT
SUM(d.left_num) left_num,
d.dish_name,d.unit_name
FROM wine_storage_save_detail d 
INNER JOIN `wine_storage_save` s ON d.`storage_save_id` = s.`storage_save_id`
WHERE  s.created_on  BETWEEN '{0}' AND '{1} 23:59:59' AND DATE_FORMAT(s.created_on,'%k') BETWEEN {2} AND {3} AND  s.status_code=1 AND d.status_code=1  AND s.storage_status<3
GROUP BY d.dish_name,d.unit_name;
#过期酒水统计
SELECT
SUM(d.left_num) left_num,
d.dish_name,d.unit_name
FROM wine_storage_save_detail d 
INNER JOIN `wine_storage_save` s ON d.`storage_save_id` = s.`storage_save_id`
WHERE  s.created_on BETWEEN '{0}' AND '{1} 23:59:59' 
AND DATE_FORMAT(s.created_on,'%k') BETWEEN {2} AND {3}
AND  s.status_code=1 AND d.status_code=1  AND s.storage_status=1 AND s.expiry_date<=NOW()
GROUP BY d.dish_name,d.unit_name; 
";
            // Dates are passed as yyyy-MM-dd only. The start literal compares as midnight, and the
            // end literal gets 23:59:59 appended in the SQL, so both end days count in full.
            sql = string.Format(sql, beginDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), _beginTimspan, _endTimespan);

            return DataManager.IData.ExecuteDataSet(sql);
        }

        /// <summary>
        /// 取得最早的存取酒单
        /// </summary>
        /// <returns></returns>
        public DateTime GetMinStoreDate()
        {
            // "Earliest" means the lowest id, not the lowest created_on, and rows of every status
            // count. An empty table returns RMSDateTime.Now through the conversion default.
            string sql = "SELECT created_on FROM wine_storage_save ORDER BY storage_save_id LIMIT 1";
            return TryConvertUtil.ToDateTime(DataManager.IData.ExecuteScalar(sql), RMSDateTime.Now);
        }
    }
}
