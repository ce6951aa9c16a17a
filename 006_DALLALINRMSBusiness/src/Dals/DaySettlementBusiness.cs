/*
 * Reads day-settlement rows through the client held by BaseBusiness, which is either the default
 * client or one passed to the constructor. Settlement numbers are the business date as yyyyMMdd
 * followed by a three-digit daily sequence, and only rows with status code 1 count.
 */
using System;
using System.Threading.Tasks;
using SqlSugar;

namespace DALLALIN.RMS.Business.Dals;

/// <summary>
/// 日结业务 方法类
/// </summary>
public class DaySettlementBusiness : BaseBusiness
{
    public DaySettlementBusiness()
    {

    }

    public DaySettlementBusiness(SqlSugarClient db)
    {
        this.SetDbClient(db);
    }

    /// <summary>
    /// 获取最近一次日结结果
    /// </summary>
    /// <returns></returns>
    public async Task<PosDaySettlementInfo> GetLastDaySettlementResult()
    {
        // The rows are sorted by creation time, newest first, so FirstAsync returns the latest
        // settlement.
        return await GetDb()
            .Queryable<PosDaySettlementInfo>()
            .Where(x => x.StatusCode == 1)
            .OrderByDescending(x => x.CreatedOn)
            .FirstAsync();
    }

    /// <summary>
    /// 生成新的日结单号
    /// </summary>
    /// <param name="businessDate">营业日期</param>
    /// <returns></returns>
    public async Task<long> GenerateNewDaySettlementNo(DateTime businessDate)
    {
        //获取最近一次日结单号
        string sqlstring = "select max(day_settlement_no) from pos_day_settlement where status_code=1";
        // The scalar is the largest number across all dates, not just the given business date.
        var maxNo = (await this.GetDb()
              .Ado.GetScalarAsync(sqlstring))
              .ToLong();
        // A value of zero or below means there is no usable previous number, so the day starts at
        // 001.
        if (maxNo <= 0)
        {
            //当天第一次日结单号生成 日期+001
            return (businessDate.ToString("yyyyMMdd") + "001").ToLong();
        }
        else
        {
            // The first eight digits are the date and the next three are the sequence, so the
            // stored number must have at least 11 digits.
            string maxDateNo = maxNo.ToString().Substring(0, 8);
            string maxNoString = maxNo.ToString().Substring(8, 3);
            // On the same date, a maximum ending in 007 yields the date plus 008; any other date
            // restarts at 001.
            if (maxDateNo == businessDate.ToString("yyyyMMdd"))
            {
                //当天有日结单号，则在本日结单号基础上加1
                return (businessDate.ToString("yyyyMMdd") + (maxNoString.ToInt() + 1).ToString().PadLeft(3, '0')).ToLong();
            }
            else
            {
                //生成新的日结单号
                return (businessDate.ToString("yyyyMMdd") + "001").ToLong();
            }
        }
    }
}
