/*
 * Records online payment trade logs at most once per pay_trade_no, hands out batches of up to 100
 * rows with sync_status 0, and later stamps chosen rows with a new sync status. Callers go through
 * one lazily created shared instance. Rows keep appearing in FindSyncData until UpdateSyncStatus
 * moves them off status 0.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class OnlinePayTradeLogBiz : BaseBiz
    {
        private static OnlinePayTradeLogBiz _instance;
        public static OnlinePayTradeLogBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from each creating an instance.
                    lock (_lockCurrentObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OnlinePayTradeLogBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private static object _lockCurrentObj = new object();

        public void Create(OnlinePayTradeLogInfo onlinePayTradeLogInfo)
        {
            string sql = $"SELECT COUNT(*) FROM online_pay_trade_log WHERE pay_trade_no='{MySqlHelper.EscapeString(onlinePayTradeLogInfo.pay_trade_no)}'";
            int count = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
            // A nonzero count means this pay_trade_no is already logged, so the insert is skipped.
            if (count == 0)
            {
                GetRepository<OnlinePayTradeLogInfo>().Create(onlinePayTradeLogInfo);
            }
        }

        public List<OnlinePayTradeLogInfo> FindSyncData()
        {
            // With no ORDER BY, which 100 pending rows come back is left to the database.
            string sql = "SELECT * FROM online_pay_trade_log WHERE sync_status=0 LIMIT 100";
            return GetRepository<OnlinePayTradeLogInfo>().ListModelBySql(sql);
        }

        public void UpdateSyncStatus(int syncStatus, List<int> ids)
        {
            // Returning early avoids building an empty IN() clause, which is invalid SQL.
            if (ids == null || ids.Count == 0)
            {
                return;
            }
            // The ids are integers joined with commas, so ids 3 and 7 give IN(3,7).
            string sql = $"UPDATE  online_pay_trade_log SET sync_status={syncStatus}  WHERE trade_log_id IN({string.Join(",", ids)})";
            DataManager.IData.ExecuteNonQuery(sql);
        }
    }
}
