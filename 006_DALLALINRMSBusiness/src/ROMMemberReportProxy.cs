/*
 * Builds named-parameter requests for two member report queries, sends each through the inherited
 * RemoteCall, and turns a non-blank string reply into a string-keyed dictionary. Both methods cut
 * their dates down to the day and add a hashed shop key read from ShopConfig. Each takes its
 * remote method name from the executing C# method, so the C# method names are part of what is
 * sent. A null or blank reply yields null, which callers must check.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Reflection;
using DALLALIN.RMS.BusinessLogicCommon;
using System;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private.
    /// </summary>
    public class ROMMemberReportProxy : ROMBase
    {
        static object _instanceLock = new object();
        static ROMMemberReportProxy _instance = null;

        ROMMemberReportProxy()
        { }

        public static ROMMemberReportProxy Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both passed the outer check from each creating an instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMMemberReportProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        public Dictionary<string, object> GetMemberCardReport(int memberId, int cardId, int reportType, DateTime beginTime, DateTime endTime, int pageIndex, int pageSize)
        {
            var request = new BusinessRequest();
            // GetCurrentMethod().Name yields "GetMemberCardReport" here, so renaming this method
            // changes the name placed in the request.
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(memberId), memberId);
            request.Parameters.Add(nameof(cardId), cardId);
            request.Parameters.Add(nameof(reportType), reportType);
            // Only the date part is sent. A beginTime of 13:45 on some day goes out as that day's
            // yyyy-MM-dd string, so the time of day never narrows the range.
            request.Parameters.Add(nameof(beginTime), beginTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add(nameof(endTime), endTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add(nameof(pageIndex), pageIndex);
            request.Parameters.Add(nameof(pageSize), pageSize);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The reply is cast to string. A null reply passes the cast and is turned into null by
            // the blank check below.
            var result = (string)RemoteCall(request, 120, false);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Values come back as plain objects keyed by string, so callers must know the
                // reply's field names and convert the values themselves.
                return DeserializeObject<Dictionary<string, object>>(result);
            }
            return null;
        }

        /// <summary>
        /// Same request shape as the card report, with ticketStatus and serialNumber in place of
        /// cardId and reportType. serialNumber is added as given, null included.
        /// </summary>
        public Dictionary<string, object> GetMemberTicketReport(int memberId,int ticketStatus,string serialNumber, DateTime beginTime, DateTime endTime, int pageIndex, int pageSize)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(memberId), memberId);
            request.Parameters.Add(nameof(ticketStatus), ticketStatus);
            request.Parameters.Add(nameof(serialNumber), serialNumber);
            request.Parameters.Add(nameof(beginTime), beginTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add(nameof(endTime), endTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add(nameof(pageIndex), pageIndex);
            request.Parameters.Add(nameof(pageSize), pageSize);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = (string)RemoteCall(request, 120, false);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<Dictionary<string, object>>(result);
            }
            return null;
        }
    }
}
