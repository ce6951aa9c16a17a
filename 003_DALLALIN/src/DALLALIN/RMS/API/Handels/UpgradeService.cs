/*
 * Keeps local upgrade bills in the MySQL tables auto_upgrade_bill and auto_upgrade_bill_log in
 * step with a remote upgrade server. CreateUpgradeInfo turns a server bill into a local row and
 * replaces any earlier copy, and the lookups read rows back through ConvertToAutoUpgradeBillInfo.
 * Each bill carries two ids: bill_id from the server, and upgrade_bill_id, the local
 * auto-increment key that updates and logs use. The UpdateBillStatus overloads all end in one that
 * reports to the server before it writes the local row, and DownloadFile moves a bill from status
 * 2 to 3 around a package download. The nested UpgradeRequest class sends every server call.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;

using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;
using Newtonsoft.Json;
using System.Configuration;
using MySql.Data;
using MySql.Data.MySqlClient;
using Evt.Framework.DataAccess;
using System.Data;
using System.Threading;

using System.Diagnostics;


namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    ///  升级服务
    /// </summary>
    public class UpgradeService
    {


        #region 字段

        /// <summary>
        /// The ".." segment stays in the string and the file system resolves it, so a base
        /// directory of C:\app\bin\ gives C:\app\bin\..\Upgrade, which is C:\app\Upgrade; Download
        /// sits inside that folder.
        /// </summary>
        static string _upgrade_down_folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Upgrade", "Download");
        static string _upgrade_folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Upgrade");

        /// <summary>
        /// 文件目录是否存在
        /// </summary>
        static bool ExistsUpgradeFolder
        {
            get
            {
                // Checks only the parent Upgrade folder; the Download subfolder may still be
                // absent when this is true.
                return Directory.Exists(_upgrade_folder);
            }

        }

        #endregion


        #region 流程


        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">路径</param>
        /// <param name="filename">文件名</param>
        static void DownloadFile(string url, string filename, AutoUpgradeBillInfo bill)
        {
            // Any exception from the request, the stream copy or a status update is caught and
            // written as a bill log entry and an error log. It is not rethrown unless that log
            // insert itself fails, and the bill stays at the status last written.
            try
            {
                LogUtil.Info("download from " + url);
                // Status2 (downloading) is reported before the request is made. UpdateBillStatus
                // takes the local UpgradeBillId first and the server BillId second, and if the
                // server report fails here, the catch ends the download before it starts.
                UpdateBillStatus(bill.UpgradeBillId, bill.BillId, OfflineUpgradeStatus.Status2);
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
                // 12 × 60 × 60 × 1000 = 43,200,000 ms. HttpWebRequest.Timeout bounds getting the
                // response, while reads from the response stream fall under ReadWriteTimeout.
                webRequest.Timeout = 12 * 60 * 60 * 1000;//升级下载，12小时
                HttpWebResponse webResponse;
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                long totalBytes = webResponse.ContentLength;
                Stream responseStream = webResponse.GetResponseStream();
                // FileMode.Create replaces any file already at filename.
                Stream fileStream = new FileStream(filename, FileMode.Create);
                long totalDownloadedByte = 0;
                byte[] buffer = new byte[1024];
                // Copies in chunks of at most 1024 bytes and writes exactly the count each Read
                // returns. Read returns 0 only at end of stream, which ends the loop, so a
                // 2500-byte package takes at least three reads, e.g. 1024, 1024 and 452.
                int read = responseStream.Read(buffer, 0, buffer.Length);
                while (read > 0)
                {
                    totalDownloadedByte = read + totalDownloadedByte;
                    fileStream.Write(buffer, 0, read);
                    read = responseStream.Read(buffer, 0, buffer.Length);
                }
                fileStream.Close();
                responseStream.Close();
                // Status3 is written only after the whole body has been copied and both streams
                // closed; the saved path is logged after that.
                UpdateBillStatus(bill.UpgradeBillId, bill.BillId, OfflineUpgradeStatus.Status3);
                AddBillLog(bill.UpgradeBillId, "下载完成，升级包已保存到：" + filename);
            }
            catch (Exception ex)
            {
                AddBillLog(bill.UpgradeBillId, "下载数据错误：" + ex.Message);
                LogUtil.Error("下载错误", ex);
            }
        }

        #endregion

        #region 主流程



        #region 【获取升级包】
        #region 检测是否正在升级中
        /// <summary>
        /// 检测是否有启动升级
        /// </summary>
        static bool HasStartUpgrade()
        {
            // Looks processes up by name without the .exe extension; one or more running
            // UpgradeClient processes on this machine make the result true.
            Process[] UpgradeProce = Process.GetProcessesByName("UpgradeClient");//返回的是一个数组
            if (UpgradeProce.Length > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取当前升级单
        /// </summary>
        internal static AutoUpgradeBillInfo GetCurrentUpgradeInfo()
        {
            // The IN list mixes two enums, UpgradeBillStatus 1–4 plus
            // OfflineUpgradeStatus.Status6, so the query reads IN(1,2,3,4,6). Rows at 5 are left
            // out, and of the matches only the newest by created_on is returned.
            string sql = "SELECT * FROM auto_upgrade_bill WHERE upgrade_status IN({0}) ORDER BY created_on DESC LIMIT 1 ";
            sql = string.Format(sql, string.Join(",", new List<int>()
            {
                (int)UpgradeBillStatus.NewBill,
                (int)UpgradeBillStatus.Audited,
                (int)UpgradeBillStatus.Upgrading,
                (int)UpgradeBillStatus.Completed,
                (int)OfflineUpgradeStatus.Status6
            }));
            // Only the first result table is read; when no row matches, the method returns null
            // rather than throwing.
            DataTable upgradeBillDbInfo = MySqlHelper.ExecuteDataset(DbUtil.DataManager.ConnectionString, sql).Tables[0];
            if (upgradeBillDbInfo != null
                                 && upgradeBillDbInfo.Rows.Count > 0)
            {
                return ConvertToAutoUpgradeBillInfo(upgradeBillDbInfo.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 通过升级单id获取信息
        /// </summary>
        internal static AutoUpgradeBillInfo GetByBillId(int billId)
        {
            // billId is an int, so the interpolated text is digits only. There is no ORDER BY, so
            // MySQL decides which row LIMIT 1 picks among several with the same bill_id, though
            // CreateUpgradeInfo deletes older rows for a bill_id before inserting.
            string sql = $"SELECT * FROM auto_upgrade_bill WHERE bill_id = {billId} LIMIT 1 ";
            DataTable upgradeBillDbInfo = MySqlHelper.ExecuteDataset(DbUtil.DataManager.ConnectionString, sql).Tables[0];
            if (upgradeBillDbInfo != null
                                 && upgradeBillDbInfo.Rows.Count > 0)
            {
                return ConvertToAutoUpgradeBillInfo(upgradeBillDbInfo.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 转换为升级单
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        static AutoUpgradeBillInfo ConvertToAutoUpgradeBillInfo(DataRow dr)
        {
            // Maps one row by column name, so each listed column must exist in the result or the
            // DataRow indexer throws. upgrade_desc alone skips TryConvertUtil and uses ToString,
            // which turns DBNull into an empty string. BillId holds the server bill_id and
            // UpgradeBillId holds the local key.
            return new AutoUpgradeBillInfo
            {
                BillFlag = TryConvertUtil.ToString(dr["bill_flag"]),
                BillId = TryConvertUtil.ToInt(dr["bill_id"]),
                CreatedBy = TryConvertUtil.ToInt(dr["created_by"]),
                CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"]),
                DestinationVersion = TryConvertUtil.ToString(dr["destination_version"]),
                DestinationSubVersion = TryConvertUtil.ToString(dr["destination_sub_version"]),
                FailedReason = TryConvertUtil.ToString(dr["failed_reason"]),
                Remark = TryConvertUtil.ToString(dr["remark"]),
                SourceVersion = TryConvertUtil.ToString(dr["source_version"]),
                SyncStatus = TryConvertUtil.ToInt(dr["sync_status"]),
                UpgradeBillId = TryConvertUtil.ToInt(dr["upgrade_bill_id"]),
                UpgradePackerMd5 = TryConvertUtil.ToString(dr["upgrade_packer_md5"]),
                UpgradeStatus = TryConvertUtil.ToInt(dr["upgrade_status"]),
                UpgradeDesc = dr["upgrade_desc"].ToString(),
                DownCompleteRun = TryConvertUtil.ToInt(dr["down_complete_run"])
            };
        }

        #endregion
        #region 更新状态


        /// <summary>
        /// 更新升级单状态
        /// </summary>
        /// <param name="billId">本地BillId</param>
        /// <param name="onlineBillId">云端BillId</param>
        /// <param name="status">单据状态</param>
        /// <param name="err">失败原因</param>
        /// <returns></returns>
        static void UpdateBillStatus(int billId, int onlineBillId, OfflineUpgradeStatus status, string err)
        {
            // Passes 0 as the executing user id.
            UpdateBillStatus(billId, onlineBillId, status, 0, err);
        }
        /// <summary>
        /// 更新升级单状态
        /// </summary>
        /// <param name="billId">本地BillId</param>
        /// <param name="onlineBillId">云端BillId</param>
        /// <param name="status">单据状态</param>
        /// <param name="upgradeUserId">执行用户Id</param>
        /// <param name="err">失败原因</param>
        /// <returns></returns>
        static void UpdateBillStatus(int billId, int onlineBillId, OfflineUpgradeStatus status, int upgradeUserId, string err)
        {
            // Cancel (100) and Retry (101) stay local, and every other status goes to the server
            // first. Request throws on a non-success reply, so a failed report leaves the local
            // row unchanged.
            if (status != OfflineUpgradeStatus.Cancel && status != OfflineUpgradeStatus.Retry)
            {
                UpgradeRequest.UpdateBillStatus(onlineBillId, (int)status, upgradeUserId);
            }
            // Matches on the local upgrade_bill_id and stores the status as its number, e.g.
            // Status3 writes '3'; only err is escaped because the other values are ints.
            string sql = "UPDATE auto_upgrade_bill SET upgrade_status='{0}',failed_reason='{1}' WHERE upgrade_bill_id = '{2}'";
            sql = string.Format(sql, (int)status, MySqlHelper.EscapeString(err), billId);
            MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sql);
        }
        /// <summary>
        /// 更新升级单状态
        /// </summary>
        /// <param name="billId">本地BillId</param>
        /// <param name="onlineBillId">云端BillId</param>
        /// <param name="status">单据状态</param>
        /// <returns></returns>
        static void UpdateBillStatus(int billId, int onlineBillId, OfflineUpgradeStatus status)
        {
            // Chains to the err overload with an empty string, which in turn passes user id 0, so
            // each call through here clears failed_reason.
            UpdateBillStatus(billId, onlineBillId, status, string.Empty);
        }
        /// <summary>
        /// 更新升级单状态
        /// </summary>
        /// <param name="billId">本地BillId</param>
        /// <param name="onlineBillId">云端BillId</param>
        /// <param name="status">单据状态</param>
        /// <param name="upgradeUserId">执行用户Id</param>
        /// <returns></returns>
        static void UpdateBillStatus(int billId, int onlineBillId, OfflineUpgradeStatus status, int upgradeUserId)
        {
            UpdateBillStatus(billId, onlineBillId, status, upgradeUserId, string.Empty);
        }

        /// <summary>
        /// 更新是否下载完成执行
        /// </summary>
        /// <param name="billId">本地BillId</param>
        /// <param name="autoRun">下载完成是否继续执行</param>
        static void UpdateBillDownCompleteRun(int billId, bool autoRun)
        {

            string sql = "UPDATE auto_upgrade_bill SET down_complete_run='{0}' WHERE upgrade_bill_id = '{1}'";
            // true is stored as 1 and false as 0, the form ConvertToAutoUpgradeBillInfo reads back
            // with ToInt.
            sql = string.Format(sql, autoRun ? 1 : 0, billId);
            MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sql);
        }
        /// <summary>
        /// 修改单据Flag
        /// </summary>
        internal static void UpdateBillFlag(int billId, string flag)
        {
            string sql = "UPDATE auto_upgrade_bill SET bill_flag='{0}' WHERE upgrade_bill_id = '{1}'";
            // Only the flag text needs escaping because the key is an int. CreateUpgradeInfo fills
            // bill_flag with a UUID, and this call overwrites it.
            sql = string.Format(sql, MySqlHelper.EscapeString(flag), billId);
            MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sql);
        }

        /// <summary>
        /// 修改单据补充
        /// </summary>
        internal static void UpdateBillInfo(int billId, string sourceVersion, string destinationVersion, string destinationSubVersion, string upgradePackerMd5)
        {
            string sql = "UPDATE auto_upgrade_bill SET source_version='{0}',destination_version='{1}',destination_sub_version='{2}',upgrade_packer_md5='{3}' WHERE upgrade_bill_id = '{4}'";
            // Changes only the versions and the package MD5; status, flag and logs are left as
            // they are.
            sql = string.Format(sql, MySqlHelper.EscapeString(sourceVersion), MySqlHelper.EscapeString(destinationVersion), MySqlHelper.EscapeString(destinationSubVersion), MySqlHelper.EscapeString(upgradePackerMd5), billId);
            MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sql);
        }
        #endregion


        #region 获取升级单
        #region 通过BillId查询升级单
        /// <summary>
        /// 通过BillId查询升级单
        /// </summary>
        /// <param name="onlineBillId"></param>
        /// <returns></returns>
        internal static AutoUpgradeBillInfo GetUpgradeBillInfo(int onlineBillId)
        {
            // Matches the same rows as GetByBillId, but quotes the id and orders newest first, so
            // among several rows for one bill_id the latest created is returned.
            string sql = "SELECT * FROM auto_upgrade_bill WHERE bill_id = '{0}' ORDER BY created_on DESC LIMIT 1 ";
            sql = string.Format(sql, onlineBillId);
            DataTable upgradeBillDbInfo = MySqlHelper.ExecuteDataset(DbUtil.DataManager.ConnectionString, sql).Tables[0];
            if (upgradeBillDbInfo != null
                                 && upgradeBillDbInfo.Rows.Count > 0)
            {
                return ConvertToAutoUpgradeBillInfo(upgradeBillDbInfo.Rows[0]);
            }
            return null;
        }
        #endregion
        #endregion

        #region 创建更新单
        /// <summary>
        /// 创建单据信息
        /// </summary>
        static void CreateUpgradeInfo(UpdateBillDTO serviceUpgradeInfo)
        {
            // Receiving a bill again replaces it. Its log rows go first, found through the bills
            // about to be deleted, because once those bills are gone the subquery would match
            // nothing and the logs would stay behind.
            string sqlFormat = @"
DELETE FROM auto_upgrade_bill_log  WHERE  upgrade_bill_id IN(SELECT upgrade_bill_id FROM auto_upgrade_bill WHERE bill_id='{0}');
DELETE FROM auto_upgrade_bill WHERE  bill_id='{0}';
";
            string sql = string.Format(sqlFormat, serviceUpgradeInfo.BillId);
            MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sql);

            // Besides the DTO fields, each insert gets a fresh UUID() flag, an empty failed_reason
            // and remark, created_by 1, sync_status 0 and NOW(). The trailing SELECT returns the
            // auto-increment key just assigned, and IFNULL turns a null into 0.
            string insertSqlFormat = @"
INSERT INTO `auto_upgrade_bill` (
  `bill_id`,
  `source_version`,
  `destination_version`,
  `destination_sub_version`,
  `upgrade_status`,
  `upgrade_packer_md5`,
  `upgrade_desc`,
  `bill_flag`,
  `failed_reason`,
  `created_by`,
  `sync_status`,
  `created_on`,
  `remark`
) 
VALUES
  (
    '{0}',
    '{1}',
    '{2}',
    '{3}',
    '{4}',
    '{5}',
    '{6}',
    UUID(),
    '',
    '1',
    '0',
    NOW(),
    ''
  ) ;
SELECT IFNULL(LAST_INSERT_ID(),0);
";

            // upgrade_status takes the DTO's OfflineUpgradeStatus number, and BillId goes in
            // unescaped as an int; the text fields are escaped.
            string insertSql = string.Format(insertSqlFormat,
                serviceUpgradeInfo.BillId,
                MySqlHelper.EscapeString(serviceUpgradeInfo.SourceMainVersion),
                MySqlHelper.EscapeString(serviceUpgradeInfo.MainVersion),
                MySqlHelper.EscapeString(serviceUpgradeInfo.SubVersion),
                serviceUpgradeInfo.OfflineUpgradeStatus,
                MySqlHelper.EscapeString(serviceUpgradeInfo.UpgradePackerMd5),
                MySqlHelper.EscapeString(serviceUpgradeInfo.UpgradeDesc));

            // ExecuteScalar returns the first column of the first result row. That row comes from
            // the SELECT, because the INSERT yields no rows. The local key it returns, not the
            // server BillId, addresses the first log entry, "upgrade bill detected".
            int billId = Convert.ToInt32(MySqlHelper.ExecuteScalar(DbUtil.DataManager.ConnectionString, insertSql));
            AddBillLog(billId, "检测到升级单");
        }
        #endregion
        #region 添加单据升级日志


        /// <summary>
        /// 添加升级日志
        /// </summary>
        internal static void AddBillLog(int billId, string logText)
        {
            // Unlike DownloadFile, this rethrows after logging, so a failed insert reaches the
            // caller; when it runs inside DownloadFile's catch, that exception escapes
            // DownloadFile.
            try
            {
                string sqlFormat = @"
INSERT INTO`auto_upgrade_bill_log` (
  `upgrade_bill_id`,
  `log_text`,
  `created_by`,
  `created_on`,
  `sync_status`
) 
VALUES
  (
    '{0}',
    '{1}',
    '1',
    NOW(),
    '0'
  ) ;";
                // billId is the local upgrade_bill_id, and only logText is escaped; created_by is
                // fixed at 1 and sync_status at 0.
                string sqlText = string.Format(sqlFormat, billId, MySqlHelper.EscapeString(logText));
                MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString, sqlText);
            }
            catch (Exception ex)
            {
                LogUtil.Error("error->AddBillLog", ex);
                throw ex;
            }
        }
        #endregion



        #endregion


        #region MyRegion

        /// <summary>
        /// 是否开始启动
        /// </summary>
        static bool _isStart = false;


        /// <summary>
        /// 锁对象
        /// </summary>
        static readonly object _lockStart = new object();

        #region 枚举

        #region 员定义状态
        /// <summary>
        /// These numbers are what the upgrade_status column and the server's rmsStatus receive. 1–6
        /// are upgrade stages, while 100 and 101 are not sent because UpdateBillStatus keeps them
        /// local. Values 1–5 share the column with UpgradeBillStatus, where the same numbers carry
        /// other meanings.
        /// </summary>
        enum OfflineUpgradeStatus
        {
            /// <summary>
            /// 升级包已发现,待审核
            /// </summary>
            Status1 = 1,
            /// <summary>
            /// 正在下载升级包
            /// </summary>
            Status2 = 2,
            /// <summary>
            /// 正在校验升级包
            /// </summary>
            Status3 = 3,
            /// <summary>
            /// 审核通过,执行中
            /// </summary>
            Status4 = 4,
            /// <summary>
            /// 升级成功
            /// </summary>
            Status5 = 5,
            /// <summary>
            /// 升级失败
            /// </summary>
            Status6 = 6,

            /// <summary>
            /// 取消升级
            /// </summary>
            Cancel = 100,

            /// <summary>
            /// 重试升级
            /// </summary>
            Retry=101

        } 
        #endregion

        #region 升级请求服务器状态
        /// <summary>
        /// Numeric codes for the server-side upgrade run, from waiting (0) through rollback
        /// finished (5).
        /// </summary>
        enum ServiceUpgradeStatus
        {
            /// <summary>
            /// 未开始
            /// </summary>
            Waiting = 0,

            /// <summary>
            /// 升级中
            /// </summary>
            Upgrading = 1,

            /// <summary>
            /// 升级失败
            /// </summary>
            Error = 2,

            /// <summary>
            /// 升级成功
            /// </summary>
            Success = 3,

            /// <summary>
            /// 升级失败开始回滚
            /// </summary>
            RollBacking = 4,

            /// <summary>
            /// 升级失败回滚完成
            /// </summary>
            RollBacked = 5

        } 
        #endregion

        #region 单据状态
        /// <summary>
        /// 单据状态
        /// </summary>
        enum UpgradeBillStatus
        {
            /// <summary>
            /// 已创建
            /// </summary>
            NewBill = 1,

            /// <summary>
            /// 已审核
            /// </summary>
            Audited = 2,

            /// <summary>
            /// 升级中
            /// </summary>
            Upgrading = 3,

            /// <summary>
            /// 已完成
            /// </summary>
            Completed = 4,

            /// <summary>
            /// 升级失败
            /// </summary>
            Failed = 5
        } 
        #endregion
        
        #region 服务器返回升级单定义
        /// <summary>
        /// JsonConvert fills this from the server's reply by matching JSON keys to these property
        /// names. CreateUpgradeInfo stores BillId, the three versions, OfflineUpgradeStatus, the
        /// MD5 and the description; PackerAddr, BillStatus, ServiceUpdateStatus and ServiceMsg are
        /// not written to the bill.
        /// </summary>
        class UpdateBillDTO
        {

            /// <summary>
            /// 升级单Id
            /// </summary>
            public int BillId { get; set; }
            /// <summary>
            /// 升级版本
            /// </summary>
            public string MainVersion { get; set; }
            /// <summary>
            /// 升级SubVersion
            /// </summary>
            public string SubVersion { get; set; }
            /// <summary>
            /// 初始大版本
            /// </summary>
            public string SourceMainVersion { get; set; }
            /// <summary>
            /// 升级状态
            /// </summary>
            public int OfflineUpgradeStatus { get; set; }
            /// <summary>
            /// 单据状态
            /// </summary>
            public int BillStatus { get; set; }
            /// <summary>
            /// 服务器升级状态
            /// </summary>
            public int ServiceUpdateStatus { get; set; }
            /// <summary>
            /// 升级包MD5
            /// </summary>
            public string UpgradePackerMd5 { get; set; }
            /// <summary>
            /// 升级描述
            /// </summary>
            public string UpgradeDesc { get; set; }
            /// <summary>
            /// 升级包下载路径
            /// </summary>
            public string PackerAddr { get; set; }
            /// <summary>
            /// 返回消息
            /// </summary>
            public string ServiceMsg { get; set; }

        } 
        #endregion

        #region 升级请求工具静态类
        static class UpgradeRequest
        {
            /// <summary>
            /// 升级域名
            /// </summary>
            static string _upgradeDomain = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["upgrade_domain"]) ? "http://upgrade.vendor.example" : ConfigurationManager.AppSettings["upgrade_domain"];

            /// <summary>
            /// 请求统一Url
            /// </summary>
            static string _callUrl = string.Format(string.Format("{0}/{1}/{2}",
                 _upgradeDomain.TrimEnd('/'), ShopConfig.Instance.ShopCode, "Upgrade"));


            /// <summary>
            /// 请求升级服务器
            /// </summary>
            /// <param name="action">方法名</param>
            /// <param name="content">请求内容</param>
            /// <returns></returns>
            static string Request(string action, Dictionary<string, string> content, int timeOut = 15, bool isPost = true)
            {
                // shopKey is added only when the caller has not supplied one, and it goes into the
                // caller's own dictionary. A reply whose status is not 1 becomes an exception
                // carrying data as its message. Otherwise data is returned as text, or as an empty
                // string when it is null.
                string url = _callUrl + "/" + action;
                if (!content.ContainsKey("shopKey"))
                {
                    content.Add("shopKey", GetMD5ShopKey());
                }
                LogUtil.Debug("请求地址：" + url);
                var response = HttpClientUtil.Instance.SendByWebRequest(url, content, timeOut, isPost);
                if (response.status != 1)
                {
                    throw new Exception(response.data.ToString());
                }
                return response.data == null ? string.Empty : response.data.ToString();
            }

            /// <summary>
            /// 检测是否存在升级单
            /// </summary>
            /// <param name="billId"></param>
            /// <returns></returns>
            static public UpdateBillDTO CheckUpgradeBill(int billId)
            {
                // An empty or whitespace reply means no bill and returns null; any other reply
                // must be JSON for UpdateBillDTO.
                string action = "CheckUpgradeBill";
                Dictionary<string, string> content = new Dictionary<string, string>();
                content.Add("billId", billId.ToString());
                string result = Request(action, content);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return JsonConvert.DeserializeObject<UpdateBillDTO>(result);
                }
                return null;
            }

            static public UpdateBillDTO CheckCanUpgrade()
            {
                // Sends no parameters of its own, so the request carries only shopKey.
                string action = "CheckCanUpgrade";
                Dictionary<string, string> content = new Dictionary<string, string>();
                string result = Request(action, content);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return JsonConvert.DeserializeObject<UpdateBillDTO>(result);
                }
                return null;
            }

            static public void UpdateBillStatus(int billId, int rmsStatus, int upgradeUserId = 0)
            {
                // billId here is the server bill id. All three values travel as decimal strings,
                // and the reply text is ignored, though a non-success status still throws.
                string action = "UpdateBillStatus";
                Dictionary<string, string> content = new Dictionary<string, string>();
                content.Add("billId", billId.ToString());
                content.Add("rmsStatus", rmsStatus.ToString());
                content.Add("upgradeUserId", upgradeUserId.ToString());
                Request(action, content);
            }
            static public void UploadBillLog(string logText)
            {
                string action = "UploadBillLog";
                Dictionary<string, string> content = new Dictionary<string, string>();
                content.Add("logText", logText);
                // Passes 60 instead of the default 15 as the timeout for log uploads.
                Request(action, content, 60);
            }



            #region MyRegion
            /// <summary>
            /// 获取md5格式的ShopKey
            /// </summary>
            /// <returns></returns>
            static string GetMD5ShopKey()
            {
                // Request sends this MD5 form of the configured ShopKey whenever the caller gives
                // no shopKey of its own.
                return SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);
            }
            #endregion
        } 
        #endregion


        #endregion


        #endregion
    }
}
