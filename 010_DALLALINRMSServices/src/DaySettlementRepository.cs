/*
 * Reads and writes day_settlement rows and moves orders and consumptions between business dates,
 * all through DbUtil.DataManager. BeginDaySettlement stamps rows created inside a settled period
 * with its business date. RemoveOrderToBusinessDate carries unfinished orders and their
 * consumptions forward. Create records settlements, and ReverseDaySettlement voids them from a
 * date onward. Rows count as valid only when status_code is 1, and the queries look up only
 * settlements whose settlement_status is Over.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 日结数据访问：日结记录(day_settlement)的读写，以及日结时订单、账单营业日期的调整。
    /// 使用 DbUtil.DataManager，因此在日结事务内执行。
    /// </summary>
    public class DaySettlementRepository
    {
        /// <summary>
        /// Single shared instance; the private constructor forces all callers through Instance.
        /// </summary>
        private static readonly DaySettlementRepository _instance = new DaySettlementRepository();

        public static DaySettlementRepository Instance
        {
            get { return _instance; }
        }

        private DaySettlementRepository()
        {
        }

        /// <summary>
        /// 查找进入该营业日期的上一次有效日结记录(next_business_date 为该日期)，没有则返回 null
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        public DaySettlementInfo FindNextBusinessDate(DateTime businessDate)
        {
            var parameters = new ParameterCollection();
            // Only the date part of the argument is bound, so its time of day has no effect on the
            // match.
            parameters.Add("@nextBusinessDate", businessDate.Date);
            parameters.Add("@over", (int)SettlementStatusType.Over);
            // When several records qualify, the one with the latest end_time wins, with ties going
            // to the latest created_on, and LIMIT 1 keeps just that row.
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(
                @"SELECT * FROM day_settlement WHERE next_business_date = @nextBusinessDate AND settlement_status = @over AND status_code = 1
                  ORDER BY end_time DESC, created_on DESC LIMIT 1", parameters);
            return table.Rows.Count == 0 ? null : ToModel(table.Rows[0]);
        }

        /// <summary>
        /// 把该时段内结账、尚未归属营业日期的订单和账单归入该营业日期
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        /// <param name="beginTime">时段开始</param>
        /// <param name="endTime">时段结束</param>
        public void BeginDaySettlement(DateTime businessDate, DateTime beginTime, DateTime endTime)
        {
            var parameters = new ParameterCollection();
            parameters.Add("@businessDate", businessDate.Date);
            parameters.Add("@beginTime", beginTime);
            parameters.Add("@endTime", endTime);
            // The period is half-open: a created_on equal to beginTime is included, one equal to
            // endTime is not. Rows that already have a business_date are skipped, so a second run
            // over the same period changes nothing.
            DbUtil.DataManager.IData.ExecuteNonQuery(
                @"UPDATE consumption SET business_date = @businessDate
                  WHERE business_date IS NULL AND status_code = 1 AND created_on >= @beginTime AND created_on < @endTime", parameters);
            DbUtil.DataManager.IData.ExecuteNonQuery(
                @"UPDATE dining_order SET business_date = @businessDate
                  WHERE business_date IS NULL AND status_code = 1 AND created_on >= @beginTime AND created_on < @endTime", parameters);
        }

        /// <summary>
        /// 未结账的订单(含跨日的挂单)转入下一营业日期，开始时间调整为当前时间
        /// </summary>
        /// <param name="nextBusinessDate">下一营业日期</param>
        public void RemoveOrderToBusinessDate(DateTime nextBusinessDate)
        {
            var parameters = new ParameterCollection();
            parameters.Add("@nextBusinessDate", nextBusinessDate.Date);
            parameters.Add("@now", RMSDateTime.Now);
            parameters.Add("@over", (int)DiningOrderStatus.Over);
            // Every valid order not yet Over whose business_date is empty or earlier than the
            // target is moved to it and has begin_time reset to now; orders already on or after
            // that date keep their values.
            DbUtil.DataManager.IData.ExecuteNonQuery(
                @"UPDATE dining_order SET business_date = @nextBusinessDate, begin_time = @now
                  WHERE status_code = 1 AND order_status <> @over AND (business_date IS NULL OR business_date < @nextBusinessDate)", parameters);
            // Consumptions are picked by still having at least one valid order not Over, not by
            // the orders' new date, so the result is the same whichever of the two updates runs
            // first.
            DbUtil.DataManager.IData.ExecuteNonQuery(
                @"UPDATE consumption c SET c.business_date = @nextBusinessDate
                  WHERE c.status_code = 1 AND (c.business_date IS NULL OR c.business_date < @nextBusinessDate)
                    AND EXISTS (SELECT 1 FROM dining_order o WHERE o.consumption_id = c.consumption_id AND o.status_code = 1 AND o.order_status <> @over)", parameters);
        }

        /// <summary>
        /// 对已有数据的反日结：该营业日期及以后的有效日结记录作废(反日结后重新日结时使用)
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        public void ReverseDaySettlement(DateTime businessDate)
        {
            var parameters = new ParameterCollection();
            parameters.Add("@businessDate", businessDate.Date);
            // Records are voided by setting status_code to 0 rather than deleted, and sync_status
            // is reset to 0; every later date is voided too, so settlements after the given date
            // must be made again.
            DbUtil.DataManager.IData.ExecuteNonQuery(
                "UPDATE day_settlement SET status_code = 0, sync_status = 0 WHERE business_date >= @businessDate AND status_code = 1", parameters);
        }

        /// <summary>
        /// 新增日结记录
        /// </summary>
        public void Create(DaySettlementInfo info)
        {
            DbUtil.DataManager.Create(info);
        }

        /// <summary>
        /// 批量新增日结记录
        /// </summary>
        public void Create(List<DaySettlementInfo> infos)
        {
            // A null list is ignored; otherwise each record is created separately, in list order.
            if (infos == null)
            {
                return;
            }
            foreach (var info in infos)
            {
                DbUtil.DataManager.Create(info);
            }
        }

        /// <summary>
        /// 删除日结记录
        /// </summary>
        public void Delete(long daySettlementId)
        {
            var parameters = new ParameterCollection();
            parameters.Add("@daySettlementId", daySettlementId);
            // Removes the row outright, unlike ReverseDaySettlement, which only clears
            // status_code.
            DbUtil.DataManager.IData.ExecuteNonQuery("DELETE FROM day_settlement WHERE day_settlement_id = @daySettlementId", parameters);
        }

        /// <summary>
        /// 最后一次有效日结的结束时间，没有日结时返回 DateTime.MinValue
        /// </summary>
        public DateTime GetLastDaySettlementTime()
        {
            var parameters = new ParameterCollection();
            parameters.Add("@over", (int)SettlementStatusType.Over);
            object value = DbUtil.DataManager.IData.ExecuteScalar(
                "SELECT MAX(end_time) FROM day_settlement WHERE settlement_status = @over AND status_code = 1", parameters);
            // MAX over no matching rows yields NULL; both null and DBNull from ExecuteScalar map
            // to DateTime.MinValue.
            return value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        /// <summary>
        /// Date columns go through ToDateTime, so NULL becomes DateTime.MinValue; integer columns
        /// use Convert directly, and only sync_status becomes null when its column is NULL.
        /// </summary>
        private static DaySettlementInfo ToModel(DataRow row)
        {
            return new DaySettlementInfo
            {
                DaySettlementId = Convert.ToInt64(row["day_settlement_id"]),
                BusinessDate = ToDateTime(row["business_date"]),
                NextBusinessDate = ToDateTime(row["next_business_date"]),
                SettlementStatus = Convert.ToInt32(row["settlement_status"]),
                SettlementType = Convert.ToInt32(row["settlement_type"]),
                BeginTime = ToDateTime(row["begin_time"]),
                EndTime = ToDateTime(row["end_time"]),
                ResettlementReasonId = Convert.ToInt64(row["resettlement_reason_id"]),
                RelatedSettlementId = Convert.ToInt64(row["related_settlement_id"]),
                CreatedOn = ToDateTime(row["created_on"]),
                CreatedBy = Convert.ToInt32(row["created_by"]),
                StatusCode = Convert.ToInt32(row["status_code"]),
                SyncStatus = row["sync_status"] == DBNull.Value ? (sbyte?)null : Convert.ToSByte(row["sync_status"])
            };
        }

        /// <summary>
        /// Shared NULL-to-MinValue conversion used for every date column in ToModel.
        /// </summary>
        private static DateTime ToDateTime(object value)
        {
            return value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
        }
    }
}
