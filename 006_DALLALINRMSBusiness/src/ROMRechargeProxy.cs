/*
 * Runs member recharge lookups and operations for the current shop through ROMBase remote calls,
 * using one lazily created instance. Every method builds a BusinessRequest with a remote method
 * name and a parameter dictionary that starts with the shop key passed through
 * SecurityUtil.ConvertToMD5, and two lookups also add the shop organization from ShopConfig.
 * Lookups deserialize the response string. MemberRecharge and the two print-content methods return
 * the raw response. Depending on the method, a blank response maps to null, true or an empty list.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataDTO.Member;

namespace DALLALIN.RMS.Business
{
    public class ROMRechargeProxy : ROMBase
    {
        private ROMRechargeProxy()
        {
        }

        private static object _instanceLock = new object();

        private static ROMRechargeProxy _instance = null;

        public static ROMRechargeProxy Instance
        {
            get
            {
                // This is double-checked creation: the lock is taken only while _instance is still
                // null, and the inner check keeps threads that race there from creating a second
                // proxy.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMRechargeProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Looks up the present for recharging amount on card cardId within the shop organization.
        /// The remote method name, suffix included, must be kept as written, and the method returns
        /// null on a blank response.
        /// </summary>
        public RechargePresentDTO GetRechargePresent(decimal amount, int cardId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetRechargePresentV8001";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("amount", amount);
            request.Parameters.Add("cardId", cardId);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            var res = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<DTO.DataDTO.RechargePresentDTO>(res);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false only when the response is exactly the text 0. Any other text, such as 1 or
        /// an error message, and also a null or blank response, yield true; whitespace is not
        /// trimmed, so 0 followed by a space also yields true.
        /// </summary>
        public bool RechTicketTypeCount(int strategyId, int ticketTypeId, int count)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "RechTicketTypeCount";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("strategyId", strategyId);
            request.Parameters.Add("ticketTypeId", ticketTypeId);
            request.Parameters.Add("count", count);
            var res = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(res) && res == "0")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies every field of data into a named parameter, so data must not be null or the first
        /// property read throws NullReferenceException. The raw response is returned with no
        /// deserialization and no blank handling.
        /// </summary>
        public string MemberRecharge(MemberRechargeDTO data)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "MemberRecharge";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("Amount", data.Amount);
            request.Parameters.Add("InvoiceAmount", data.InvoiceAmount);
            request.Parameters.Add("FormatMasterId", data.FormatMasterId);
            request.Parameters.Add("MemberCardId", data.MemberCardId);
            request.Parameters.Add("MemberId", data.MemberId);
            request.Parameters.Add("MemRechargeRecordId", data.MemRechargeRecordId);
            request.Parameters.Add("MemRechargeRecordNo", data.MemRechargeRecordNo);
            request.Parameters.Add("PaymentPatternId", data.PaymentPatternId);
            request.Parameters.Add("PaySerialNum", data.PaySerialNum);
            request.Parameters.Add("PresentAmount", data.PresentAmount);
            request.Parameters.Add("PresentType", data.PresentType);
            request.Parameters.Add("StaffId", data.StaffId);
            request.Parameters.Add("TerminalId", data.TerminalId);
            request.Parameters.Add("TicketCount", data.TicketCount);
            request.Parameters.Add("TicketStrategyId", data.TicketStrategyId);
            request.Parameters.Add("TicketTypeId", data.TicketTypeId);
            request.Parameters.Add("RechargeStrategyId", data.RechargeStrategyId);
            request.Parameters.Add("RechargeMemo", data.RechargeMemo);
            request.Parameters.Add("TicketPackageId", data.TicketPackageId);
            // The business date comes from BusinessSettingBiz, not from data, and is formatted
            // with the pattern yyyy-MM-dd, so only the date part is sent, year first.
            request.Parameters.Add("BusinessDate", BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd")); // 业务日
            request.Parameters.Add("BusinessType", data.BusinessType);
            request.Parameters.Add("SalerId", data.SalerId);
            request.Parameters.Add("RechargeRewardActivityId", data.RechargeRewardActivityId);
            return RemoteCall(request, true);
        }

        /// <summary>
        /// Returns whatever RemoteCall yields, including null or empty, so the caller decides how
        /// to treat missing print text; the next method differs only in finding the recharge by
        /// card operate flow id instead of record number.
        /// </summary>
        public string GetRechargePrintContent(string memRechargeRecordNo, int formatMasterId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetRechargePrintContent";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("memRechargeRecordNo", memRechargeRecordNo);
            request.Parameters.Add("formatMasterId", formatMasterId);
            return RemoteCall(request, true);
        }

        public string GetRechargePrintContentByOperateFlowId(uint cardOperateFlowId, int formatMasterId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetRechargePrintContentByOperateFlowId";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("cardOperateFlowId", cardOperateFlowId);
            request.Parameters.Add("formatMasterId", formatMasterId);
            return RemoteCall(request, true);
        }

        /// <summary>
        /// A blank response yields an empty list rather than null.
        /// </summary>
        public List<MemberOperationFormatDTO> GetOnlinePrintFormat()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetOnlinePrintFormat";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var res = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<List<MemberOperationFormatDTO>>(res);
            }
            else
            {
                return new List<MemberOperationFormatDTO>();
            }
        }

        /// <summary>
        /// Unlike GetOnlinePrintFormat, this returns null on a blank response, and like
        /// GetRechargePresent it uses the one-argument RemoteCall and sends the shop organization.
        /// </summary>
        public List<RechargeRewardActivityDTO> GetRechargeRewardActivities(int cardId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetRechargeRewardActivities";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("cardId", cardId);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            var res = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<List<RechargeRewardActivityDTO>>(res);
            }
            else
            {
                return null;
            }
        }
    }
}
