/*
 * Fills the booking-deposit figures of the shift handover and daily summary reports from
 * ol_book_deposit. Each overload builds a WHERE condition with its parameters and passes them to
 * GetBookDepositSummary. That method appends the operator or terminal filter and runs one
 * aggregate query. Each overload then copies the row's three columns into its model, with 0 when a
 * value cannot be converted.
 */
using System;
using System.Data;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 退款统计：预订订金（ol_book_deposit）的收取与退还，is_refund=1 的记录为退还
    /// </summary>
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// 交班退款统计：查看已交班记录时取该交班的订金记录，否则取本营业日尚未交班的订金记录
        /// </summary>
        private void GetReturnMoneySummary(int code, FiterType ft, SettlementShiftDataSource model)
        {
            ParameterCollection parameters = new ParameterCollection();
            string condition;
            // A positive settlement log id means an existing handover is being viewed, so only its
            // deposits count. Otherwise only deposits not yet handed over (id 0) on the current
            // business date count.
            if (_settlementLogId > 0)
            {
                condition = "d.settlement_log_id=@SettlementLogId";
                parameters.Add("@SettlementLogId", _settlementLogId);
            }
            else
            {
                // Half-open day range: a business date D matches D ≤ business_date < D + 1 day, so
                // deposits late on D are included.
                condition = "d.settlement_log_id=0 AND d.business_date>=@BeginDate AND d.business_date<@EndDate";
                parameters.Add("@BeginDate", _businessDate.Date.ToString("yyyy-MM-dd"));
                parameters.Add("@EndDate", _businessDate.Date.AddDays(1).ToString("yyyy-MM-dd"));
            }

            DataRow row = GetBookDepositSummary(code, ft, condition, parameters);
            // The count is read as a decimal to fit the model field.
            model.SltDownPaymentCount = TryConvertUtil.ToDecimal(row["deposit_num"], 0);
            model.SltDownPaymentAmount = TryConvertUtil.ToDecimal(row["amount"], 0);
            model.SltDownPaymentReturnAmount = TryConvertUtil.ToDecimal(row["return_amount"], 0);
        }

        /// <summary>
        /// 日汇总退款统计：营业日范围（及班段）内收取和退还的预订订金
        /// </summary>
        private void GetReturnMoneySummary(int code, FiterType ft, DailySummaryDataSource model)
        {
            ParameterCollection parameters = new ParameterCollection();
            string condition = "d.business_date>=@BeginDate AND d.business_date<@EndDate";
            parameters.Add("@BeginDate", _businessDate.Date.ToString("yyyy-MM-dd"));
            // The end bound is the day after _endBusinessDate, so both the first and the last
            // business days are included in full.
            parameters.Add("@EndDate", _endBusinessDate.Date.AddDays(1).ToString("yyyy-MM-dd"));
            if (_businessTimespanId > 0)
            {
                // With a timespan chosen, only deposits whose booking row has that timespan count.
                // A deposit with no matching ol_book row drops out.
                condition += " AND EXISTS (SELECT 1 FROM ol_book b WHERE b.ol_order_id=d.ol_order_id AND b.business_timespan_id=@BusinessTimespanId)";
                parameters.Add("@BusinessTimespanId", _businessTimespanId);
            }

            DataRow row = GetBookDepositSummary(code, ft, condition, parameters);
            model.DrpDownPaymentCount = TryConvertUtil.ToDecimal(row["deposit_num"], 0);
            model.DrpDownPaymentAmount = TryConvertUtil.ToDecimal(row["amount"], 0);
            model.DrpDownPaymentReturnAmount = TryConvertUtil.ToDecimal(row["return_amount"], 0);
        }

        /// <summary>
        /// 订金笔数、收取金额和退还金额；code 大于 0 时按操作员或收银机过滤，与账单统计一致
        /// </summary>
        private DataRow GetBookDepositSummary(int code, FiterType ft, string condition, ParameterCollection parameters)
        {
            // The filter is appended to the caller's condition, and @FilterCode is added to the
            // caller's parameter collection.
            if (ft == FiterType.LoginName && code > 0)
            {
                condition += " AND d.created_by=@FilterCode";
                parameters.Add("@FilterCode", code);
            }
            else if (ft == FiterType.ComputerCode && code > 0)
            {
                condition += " AND d.terminal_id=@FilterCode";
                parameters.Add("@FilterCode", code);
            }

            // Refund rows count as returned money whatever the sign they were stored with.
            string sql = @"SELECT
IFNULL(SUM(IF(d.is_refund=1, 0, 1)), 0) AS deposit_num,
IFNULL(SUM(IF(d.is_refund=1, 0, d.payment_money)), 0) AS amount,
IFNULL(SUM(IF(d.is_refund=1, ABS(d.payment_money), 0)), 0) AS return_amount
FROM ol_book_deposit d
WHERE d.status_code=1 AND " + condition;
            // Only rows with status_code 1 are counted. deposit_num counts collected rows only,
            // not refunds.
            DataTable dt = IData.ExecuteDataTable(sql, parameters);
            // An aggregate with no GROUP BY returns exactly one row even when nothing matches, and
            // IFNULL turns the empty sums into 0. For example, a 100 deposit plus a refund row
            // stored as -30 gives deposit_num 1, amount 100 and return_amount 30.
            return dt.Rows[0];
        }
    }
}
