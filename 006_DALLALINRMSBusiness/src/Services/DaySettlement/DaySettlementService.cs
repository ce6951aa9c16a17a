/*
 * Answers day-settlement queries by forwarding each call to one DaySettlementBusiness object and
 * returning its result unchanged. The service is created lazily as a single shared instance. A
 * caller can get a time range for a business date from GetSelectTime and pass it to
 * GetResultByBusinessDateAsync, which takes that same DateTimeRange type.
 */
using AutoMapper;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using SqlSugar;
using static DALLALIN.RMS.Business.Dals.ReportToEmailBusiness;
using HtmlStr = DALLALIN.RMS.Common.Html.HtmlStr;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    public partial class DaySettlementService : BaseService
    {
        private readonly List<int> orderStatus = [99, 100, 101];
        /// <summary>
        /// Created once with the service, so every call through the shared instance reaches this
        /// same business object.
        /// </summary>
        private readonly DaySettlementBusiness daySettlementBusiness = new DaySettlementBusiness();

        private static DaySettlementService _daySettlementService;

        /// <summary>
        /// The constructor is private, so CreateService is the only way to obtain an instance.
        /// </summary>
        private DaySettlementService() { }

        public static DaySettlementService CreateService()
        {
            // On the first call the field is null and an instance is built; later calls return
            // that stored instance.
            if (_daySettlementService == null)
            {
                _daySettlementService = new DaySettlementService();
            }
            return _daySettlementService;
        }

        /// <summary>
        /// 获取上次日结结果
        /// </summary>
        /// <returns></returns>
        public async Task<PosDaySettlementInfo> GetLastDaySettlementResult()
        {
            return await daySettlementBusiness.GetLastDaySettlementResult();
        }
        #region 日结结果

        /// <summary>
        /// 获取时间范围
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        public async Task<DateTimeRange> GetSelectTime(DateTime businessDate)
        {
            return await daySettlementBusiness.GetSelectTime(businessDate);
        }

        /// <summary>
        /// 根据营业日查询
        /// </summary>
        /// <param name="businessDate"></param>
        /// <param name="daySettlementViewModel"></param>
        /// <returns></returns>
        public async Task<DaySettlementResultViewModel> GetResultByBusinessDateAsync(DateTime businessDate, DateTimeRange dateTimeRange, bool isNetOk, DaySettlementResultViewModel daySettlementViewModel = null)
        {
            // The optional view model defaults to null and is passed through unchanged, together
            // with the date, range and isNetOk flag.
            return await daySettlementBusiness.GetResultByBusinessDateAsync(businessDate, dateTimeRange, isNetOk, daySettlementViewModel);
        }

        /// <summary>
        /// 根据日结id查询
        /// </summary>
        /// <param name="daySettlementId"></param>
        /// <returns></returns>
        public async Task<DaySettlementResultViewModel> GetResultByDaySettlementIdAsync(long daySettlementId)
        {
            return await daySettlementBusiness.GetResultByDaySettlementIdAsync(daySettlementId);
        }
    }
    #endregion
}
