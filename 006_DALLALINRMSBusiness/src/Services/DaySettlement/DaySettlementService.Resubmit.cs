/*
 * Recomputes and re-records day-settlement results. ResubmitDaySettlement finds the active
 * settlement records that match the configured mode and the given time. It takes the most recently
 * created one, rebuilds its result from that record's business date and time range, and passes the
 * result to SubmitDaySettlement. UpdateDaySettlement sets matching active records to StatusCode 0
 * and inserts a new active record (StatusCode 1) that holds the result as compressed JSON. It then
 * writes an operation log and commits.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using System.Linq.Expressions;
using System.Text;
using SqlSugar;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    public partial class DaySettlementService : BaseService
    {
        public async Task ResubmitDaySettlement(DateTime orderTime, bool isNetOk, SqlSugarClient db = null)
        {
            DaySettlementBusiness b = new DaySettlementBusiness(db);

            // When the caller passes no client, db is replaced by the one the business object
            // supplies.
            db ??= b.GetDb();

            var jsonConfig = DataCache.Instance.OnlineConfig;
            // The mode comes from the cached online config. Modes other than the two below keep
            // only the mode and status filter.
            var daySettlementMode = (DaySettlementMode)jsonConfig.DaySettlementMode;

            Expression<Func<PosDaySettlementInfo, bool>> expression = x => x.DaySettlementMode == (int)daySettlementMode && x.StatusCode == 1;

            if (daySettlementMode == DaySettlementMode.EntireDay)
            {
                // This is exact equality with orderTime, including any time-of-day part it
                // carries.
                expression = expression.And(x => x.BusinessDate == orderTime);
            }
            else if (daySettlementMode == DaySettlementMode.LocalDay)
            {
                // The range is half-open: an orderTime equal to a record's EndTime does not match
                // that record.
                expression = expression.And(x => x.BeginTime <= orderTime && x.EndTime > orderTime);
            }

            // 作废上次日结
            var lastPosDayList = await b.QueryAsync<PosDaySettlementInfo>(expression);

            // A null query result becomes an empty list so the Count check below can run safely.
            if (lastPosDayList == null)
            {
                lastPosDayList = new List<PosDaySettlementInfo>();
            }

            if (lastPosDayList.Count > 0)
            {                
                // Sorting by CreatedOn makes LastOrDefault return the newest record, which is
                // non-null because Count > 0.
                lastPosDayList = lastPosDayList.OrderBy(x => x.CreatedOn).ToList();

                var last = lastPosDayList.LastOrDefault();
                var lastBusinessDate = last.BusinessDate;

                // The range is copied from the stored record rather than from orderTime, so the
                // recomputation covers the original settlement window.
                DateTimeRange lastOrderTime = new DateTimeRange()
                {
                    BeginTime = last.BeginTime,
                    EndTime = last.EndTime,
                };

                var lastResult = await GetResultByBusinessDateAsync(lastBusinessDate, lastOrderTime, isNetOk);

                using var newdb = db.CreateContext(db.Ado.IsNoTran());

                // If this call throws, Commit is never reached and the using declaration disposes
                // the context.
                await SubmitDaySettlement(lastBusinessDate, lastResult, db);

                newdb.Commit();
            }
        }

        public async Task UpdateDaySettlement(DateTime businessDate, DaySettlementResultViewModel daySettlementResult, SqlSugarClient db = null)
        {
            DaySettlementBusiness b = new DaySettlementBusiness(db);

            db ??= b.GetDb();
            // The context is opened before the update so that the status change, insert and log
            // all happen before the single Commit.
            using var newdb = db.CreateContext(db.Ado.IsNoTran());

            //作废
            Expression<Func<PosDaySettlementInfo, bool>> expression = x => x.DaySettlementMode == daySettlementResult.DaySettlementMode && x.StatusCode == 1;

            // Here the mode comes from the result, not from the config.
            if (daySettlementResult.DaySettlementMode == (int)DaySettlementMode.EntireDay)
            {
                expression = expression.And(x => x.BusinessDate == businessDate);
            }
            else if (daySettlementResult.DaySettlementMode == (int)DaySettlementMode.LocalDay)
            {
                // LocalDay needs exact begin and end equality, unlike the containment test in
                // ResubmitDaySettlement.
                expression = expression.And(x => x.BeginTime == daySettlementResult.BeginTime && x.EndTime == daySettlementResult.EndTime);
            }

            // Earlier matching records are deactivated before the insert, leaving the new record
            // as the active one for that date or window.
            var resultCount = await db.Updateable<PosDaySettlementInfo>()
                                    .SetColumns(x => new PosDaySettlementInfo() { StatusCode = 0 })
                                    .Where(expression)
                                    .ExecuteCommandAsync();

            // 更新日结编号
            var lastDaySettlementNo = await b.GenerateNewDaySettlementNo(businessDate);
            // The time is set before serialization so that it is stored inside the JSON.
            daySettlementResult.DaySettlementTime = RMSDateTime.Now;
            // The steps are JSON, UTF-8 bytes, Zstd, then Base64; reading the value back needs
            // them reversed.
            string resultJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(daySettlementResult))));

            // A null BusinessData or Summary throws NullReferenceException here, before anything
            // is inserted.
            var info = new PosDaySettlementInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                BrandId = ShopConfig.Instance.BrandId,
                OrgId = ShopConfig.Instance.OrgId,
                ShopCode = ShopConfig.Instance.ShopCode,
                ShopName = ShopConfig.Instance.ShopName,
                BusinessDate = businessDate,
                DaySettlementNo = lastDaySettlementNo,
                DaySettlementMode = daySettlementResult.DaySettlementMode,
                DaySettlementOperatorId = ServiceContext.Current.User.StaffId,
                DaySettlementOperatorSerial = ServiceContext.Current.User.LoginName,
                DaySettlementOperatorName = ServiceContext.Current.User.UserName,
                BeginTime = daySettlementResult.BeginTime,
                EndTime = daySettlementResult.EndTime,
                BusinessPay = daySettlementResult.BusinessData.Summary.OriginAmount,
                BusinessIncome = daySettlementResult.BusinessData.Summary.IncomeAmount,
                DaySettlementResult = resultJson,
                Remark = String.Empty,
                CreatedOn = RMSDateTime.Now,
                CreatedBy = ServiceContext.Current.User.StaffId,
                StatusCode = 1
            };

            await b.CreateAsync(info);

            await BaseService.AddSystemOperationLog(db, LogOperationType.DaySettlement, "");

            newdb.Commit();
        }
    }
}
