/*
 * Uses the local auto_upgrade_bill table to tell whether the client should carry on, prompt for an
 * upgrade or force one. It also records upgrade log lines in auto_upgrade_bill_log after first
 * trying to send them to the upgrade server through UpgradeRequest, and it reads the stored
 * progress of a forced upgrade download from system_config. IsUpgrading returns 0 on any error, so
 * a failure looks the same as having nothing pending.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 升级
    /// </summary>
    public class UpgradeBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static UpgradeBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static UpgradeBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new UpgradeBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private UpgradeBiz()
        {
        }
        #endregion

        /// <summary>
        /// 是否已经下载完成
        /// </summary>
        /// <returns></returns>
        public int IsUpgrading()
        {
            try
            {
                //检查本地数据库
                var sql = "SELECT upgrade_status,bill_id FROM `auto_upgrade_bill` WHERE upgrade_status in (3,4) ORDER BY upgrade_bill_id DESC";
                var dt = DataManager.IData.ExecuteDataTable(sql);
                // Takes the newest bill by upgrade_bill_id whose status is 3 or 4; FirstOrDefault
                // gives null when there is none.
                var upgrade = dt.AsEnumerable().Select(dr => new { Status = dr[0].ToInt(0), BillId = dr[1].ToInt(0) }).ToList().FirstOrDefault();
                if (upgrade != null)
                {
                    sql = "SELECT MAX(bill_id) FROM auto_upgrade_bill WHERE upgrade_status = 5";
                    // If a status-5 bill has a larger bill_id than that bill, the result is 0.
                    // Example: a pending bill_id 10 with status 4 and a largest status-5 bill_id
                    // of 12 gives 0, while a largest status-5 bill_id of 9 gives 2.
                    if (DataManager.IData.ExecuteScalar(sql).ToInt() > upgrade.BillId)
                    {
                        return 0; //正常升级
                    }
                    if (upgrade.Status == 3)
                    {
                        return 1; //等待提示升级
                    }
                    if (upgrade.Status == 4)
                    {
                        //强制升级
                        return 2; //强制升级
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                // Any database or conversion error reports 0, the same as when no upgrade is
                // pending.
                return 0;
            }

        }

        /// <summary>
        /// 升级日志 
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="logText"></param>
        public void AddBillLog(string flag, string logText)
        {
            try
            {
                // The flag is escaped before it is quoted; the first bill_id the query returns is
                // used.
                var sql = $"SELECT bill_id  FROM `auto_upgrade_bill` WHERE bill_flag='{MySql.Data.MySqlClient.MySqlHelper.EscapeString(flag)}'";

                var billId = DataManager.IData.ExecuteScalar(sql).ToInt();
                // When no bill id above 0 comes back, the log line is dropped and nothing is
                // written.
                if (billId <= 0)
                {
                    return;
                }

                // The placeholders {0}, {1} and {2} are filled by string.Format below with the
                // bill id, the escaped log text and the sync_status value.
                sql = @"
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
    '{2}'
  ) ;";
                try
                {
                    var post = Newtonsoft.Json.JsonConvert.SerializeObject(new { BillId = billId, LogText = RMSDateTime.Now.ToString("yyyy/MM/dd HH:mm:ss  ") + logText });
                    // The upload runs before the template is formatted, so if it throws, sql is
                    // still the raw template and the catch block can format it with a different
                    // sync_status: 127 after a successful upload, 0 after a failed one.
                    UpgradeRequest.UploadBillLog(logText);
                    sql = string.Format(sql, billId, MySql.Data.MySqlClient.MySqlHelper.EscapeString(logText), 127);
                }
                catch (Exception ex)
                {
                    // An upload error is logged and does not stop the local insert.
                    LogUtil.Error("上传升级日志错误！", ex);
                    sql = string.Format(sql, billId, MySql.Data.MySqlClient.MySqlHelper.EscapeString(logText), 0);
                }

                DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("error->AddBillLog", ex);
                // Errors from the bill lookup or the local insert are logged and then passed on to
                // the caller.
                throw ex;
            }

        }


        /// <summary>
        /// 获取强制升级下载进度
        /// </summary>
        public decimal GetForeceUpgradeProcess()
        {
            var sql = $"select `value` from system_config where `key`='upgrade_process'";
            // Reads the value stored under the key upgrade_process, with 0 passed to ToDecimal as
            // the fallback.
            return DataManager.IData.ExecuteScalar(sql).ToDecimal(0);
        }


    }
}
