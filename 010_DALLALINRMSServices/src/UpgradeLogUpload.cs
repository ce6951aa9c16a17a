/*
 * Runs one background loop that copies pending upgrade-bill log rows from the local database to a
 * remote upload call and then marks those rows as synced. StartUploadLog launches the loop. Each
 * pass waits while a process named "UpgradeClient" is running, reads up to 40 unsynced rows with
 * GetUploadLogs, and sends them as a JSON list of (bill id, log text) pairs. It then flags the
 * same rows with UpdateLogSync. A failed upload lengthens the pause before the next pass.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    public class UpgradeLogUpload
    {
        /// <summary>
        /// Set on the first call, so later calls return without starting a second loop.
        /// </summary>
        static bool _hasStart = false;
        /// <summary>
        /// 开始上传日志
        /// </summary>
        public static void StartUploadLog()
        {
            if (_hasStart)
            {
                return;
            }
            _hasStart = true;

            Task.Factory.StartNew(() => {

                var failCount = 0;
                // This is the pause after each pass, in milliseconds; it grows by addWaitTime
                // after each failed upload.
                var stdWaitTime = 10000;
                var addWaitTime = 10000;
                while (true)
                {
                    try
                    {
                        var processes = Process.GetProcessesByName("UpgradeClient");
                        if (processes != null && processes.Length > 0)
                        {
                            // While the upgrade client is running, the loop checks again every 10
                            // seconds and uploads nothing.
                            Thread.Sleep(10000);
                            continue;
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // If the process check fails, the error is logged and the pass goes on to
                        // upload.
                        LogUtil.Error(ex.ToString());
                    }
                    List<UpgradeLogViewModel> list = new List<UpgradeLogViewModel>();

                    try
                    {
                        list = GetUploadLogs();
                    }
                    catch (System.Exception)
                    {
                        // If reading fails, the pass continues with an empty list, so nothing is
                        // sent.
                        list = new List<UpgradeLogViewModel>();
                        LogUtil.Error($"获取要上传的升级日志出错");
                    }

                    try
                    {
                        if (list.Count > 0)
                        {
                            UpgradeRequest.UploadBillLog(JsonConvert.SerializeObject(list.Select(o => new Tuple<int, string>(o.BillId, o.LogTxt)).ToList()));
                            // Rows are marked only after UploadBillLog returns without throwing,
                            // so a failed upload leaves them at status 0 to be picked up again.
                            UpdateLogSync(list.Select(o => o.LogDetailId).ToList());
                            stdWaitTime = 10000;
                        }
                    }
                    catch (System.Exception)
                    {
                        failCount += 1;
                        // The pause grows 10 s, 20 s, 30 s and so on, and stops at 300000 ms after
                        // 29 failures; a successful upload resets it to 10 s.
                        if (stdWaitTime < 300000)
                        {
                            stdWaitTime += addWaitTime;
                        }
                        LogUtil.Error($"上传更新日志出错");
                    }

                    Thread.Sleep(stdWaitTime);
                }
            });

        }

        private static List<UpgradeLogViewModel> GetUploadLogs()
        {

            var sql = @"SELECT 
l.`upgrade_bill_log_id`,b.`bill_id`,l.`log_text`
FROM `auto_upgrade_bill_log` l
INNER JOIN `auto_upgrade_bill` b ON l.`upgrade_bill_id` = b.`upgrade_bill_id`
WHERE l.`sync_status` = 0 LIMIT 40;";

            DataTable dataTable = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            var result = new List<UpgradeLogViewModel>();
            foreach (DataRow r in dataTable.Rows)
            {
                // Columns are read by position, matching the SELECT order: log id, bill id, text.
                result.Add(new UpgradeLogViewModel()
                {
                    LogDetailId = TryConvertUtil.ToInt(r[0]),
                    BillId = TryConvertUtil.ToInt(r[1]),
                    LogTxt = r[2].ToString()
                });
            }

            return result;
        }

        private static void UpdateLogSync(List<int> detailIds)
        {
            // A null or empty list runs no update.
            if (detailIds != null && detailIds.Count > 0)
            {
                var sql = @"UPDATE `auto_upgrade_bill_log` SET sync_status = 127 WHERE upgrade_bill_log_id IN({0})";

                // Ids are joined with commas, so [5, 9] gives IN(5,9).
                sql = string.Format(sql, string.Join(",", detailIds));
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
        }


        class UpgradeLogViewModel
        {
            public int LogDetailId
            {
                get; set;
            }
            public int BillId
            {
                get; set;
            }
            public string LogTxt
            {
                get; set;
            }
        }
    }
}
