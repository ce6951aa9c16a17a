/*
 * Sends ticket operations to a remote service, each as a named BusinessRequest passed to the
 * inherited RemoteCall and always tagged with an MD5 hash of the shop key. The requests for member
 * tickets and the two update methods also carry the shop org. Read methods turn the JSON reply
 * into TickPaymentModel objects and store a copy made by ObjectCopyUtil.DeepCloneByEmit in
 * ROMDataCache. Status-changing and delete methods expect a JSON object with Salt and Sql fields
 * and return the Sql text decrypted under a key made from Salt followed by the raw shop key. A
 * blank reply gives an empty list, null or an empty string, depending on the method. One shared
 * instance is reached through Instance.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// The private constructor means the only way to get an instance is through Instance.
    /// </summary>
    public class ROMTicketProxy : ROMBase
    {
        /// <summary>
        /// Guards creation of _instance when several threads first read Instance at the same time.
        /// </summary>
        private static object _lock = new object();
        private static ROMTicketProxy _instance;

        private ROMTicketProxy()
        {
        }

        public static ROMTicketProxy Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // The check is repeated inside the lock so two threads that both saw null
                        // still create only one instance.
                        _instance = _instance ?? new ROMTicketProxy();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 根据会员Id获取该会员下已往在有效期内的有效期月卡（未打卡）
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="consumptionId">会员售卡编号</param>
        /// <returns></returns>
        public List<TickPaymentModel> GetVerifyTicketsByMemberId(uint memberId, long consumptionId)
        {
            List<TickPaymentModel> result = new List<TickPaymentModel>();
            // A member id of 0 returns an empty list without any remote call.
            if (memberId == 0)
            {
                return result;
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetVerifyTicketsByMemberId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("orgId", ShopConfig.Instance.ShopOrg);
            // The shop key goes out only as its MD5 hash here; the raw key is used locally, as in
            // the decryption step of the update methods.
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, false, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                // Each model is cached as a clone, while the deserialized objects themselves go
                // into the returned list.
                List<TickPaymentModel> addCache = DeserializeObject<List<TickPaymentModel>>(ret);
                addCache.ForEach(o => { ROMDataCache.SetTicket(ObjectCopyUtil.DeepCloneByEmit(o)); });
                result.AddRange(addCache);
            }
            return result;
        }

        /// <summary>
        /// 非会计次卡，更新状态为已消费
        /// </summary>
        /// <param name="tickets"></param>
        /// <param name="operatorId"></param>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public string UpdateTicketStatusToUesd(List<TicketAndTimesParams> tickets, uint operatorId, long consumptionId)
        {
            // An empty list throws ArgumentNullException just like null, unlike
            // UpdateTicketTimesStatusToFinished, which returns an empty string for the same input.
            if (tickets == null || tickets.Count == 0)
            {
                throw new ArgumentNullException("tickets");
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "UpdateTicketStatusToUesd";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("tickets", tickets);
            br.Parameters.Add("operatorId", operatorId);
            // The mode value is fixed at 1 for this request.
            br.Parameters.Add("mode", 1);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("orgId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                // The reply must be a JSON object: an array would fail the cast, and a missing
                // Salt or Sql key makes ToString throw. For Salt "ab" and shop key "k1", the
                // decryption key is "abk1".
                Newtonsoft.Json.Linq.JObject jObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(ret);
                return SecurityUtil.SqlDesDecrypt(jObj["Salt"].ToString() + ShopConfig.Instance.ShopKey, jObj["Sql"].ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// 会计次卡 时令会员 ，更新状态为已消费
        /// </summary>
        /// <param name="tickets"></param>
        /// <param name="operatorId"></param>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public string UpdateTicketTimesStatusToFinished(List<TicketAndTimesParams> tickets, uint operatorId, long consumptionId)
        {
            // Null or empty input returns an empty string and sends nothing, where the other
            // update methods throw.
            if (tickets == null || tickets.Count == 0)
            {
                return string.Empty;
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "UpdateTicketTimesStatusToFinished";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("tickets", tickets);
            br.Parameters.Add("operatorId", operatorId);
            br.Parameters.Add("mode", 1);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("orgId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                Newtonsoft.Json.Linq.JObject jObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(ret);
                return SecurityUtil.SqlDesDecrypt(jObj["Salt"].ToString() + ShopConfig.Instance.ShopKey, jObj["Sql"].ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// 更新票通卡状态为销售中
        /// </summary>
        /// <param name="ticketIds"></param>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public string UpdateTicketStatusToSold(List<uint> ticketIds, long consumptionId)
        {
            if (ticketIds == null || ticketIds.Count == 0)
            {
                throw new ArgumentNullException("ticketIds");
            }
            BusinessRequest br = new BusinessRequest();

            br.MethodName = "UpdateTicketStatusToSold";
            br.Parameters = new Dictionary<string, object>();
            // Ticket ids are sent here as unsigned values, while DeleteGroupTicketForGroupCancel
            // sends a list of int.
            br.Parameters.Add("ticketIds", ticketIds);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                Newtonsoft.Json.Linq.JObject jObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(ret);
                return SecurityUtil.SqlDesDecrypt(jObj["Salt"].ToString() + ShopConfig.Instance.ShopKey, jObj["Sql"].ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends ticket ids for deletion and returns the decrypted Sql text, read from the same
        /// Salt and Sql reply shape as the update methods. No org id is added to this request.
        /// </summary>
        public string DeleteGroupTicketForGroupCancel(List<int> ticketIds, long consumptionId)
        {
            if (ticketIds == null || ticketIds.Count == 0)
            {
                throw new ArgumentNullException("ticketIds");
            }
            BusinessRequest br = new BusinessRequest();

            br.MethodName = "DeleteGroupTicketForGroupCancel";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("ticketIds", ticketIds);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                Newtonsoft.Json.Linq.JObject jObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(ret);
                return SecurityUtil.SqlDesDecrypt(jObj["Salt"].ToString() + ShopConfig.Instance.ShopKey, jObj["Sql"].ToString());
            }
            return string.Empty;
        }

        public List<TickPaymentModel> GetTickPaymentModels(List<uint> ticketIds)
        {
            List<TickPaymentModel> result = new List<TickPaymentModel>();
            // Null or empty ids return an empty list with no remote call.
            if (ticketIds == null || ticketIds.Count == 0)
            {
                return result;
            }
            BusinessRequest br = new BusinessRequest();
            // The remote method name is singular even though a whole id list is sent.
            br.MethodName = "GetTickPaymentModel";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("ticketIds", ticketIds);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                // Every returned model is cached as a clone; the caller receives the deserialized
                // originals.
                List<TickPaymentModel> addCache = DeserializeObject<List<TickPaymentModel>>(ret);
                addCache.ForEach(o => { ROMDataCache.SetTicket(ObjectCopyUtil.DeepCloneByEmit(o)); });
                result.AddRange(addCache);
            }
            return result;
        }

        /// <summary>
        /// 根据消费编号获取消费结算信息
        /// </summary>
        /// <param name="consumeNo"></param>
        /// <returns></returns>
        public TickPaymentModel GetTickPaymentModelByConsumeNo(string consumeNo)
        {
            // consumeNo is sent as given, with no check for null or empty.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetTickPaymentModelByConsumeNo";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("consumeNo", consumeNo);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, false, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                TickPaymentModel tempModel = DeserializeObject<TickPaymentModel>(ret);
                // The cache gets a clone, and the deserialized model itself is returned.
                ROMDataCache.SetTicket(ObjectCopyUtil.DeepCloneByEmit(tempModel));
                return tempModel;
            }
            return null;
        }

        public TickPaymentModel GetTickPaymentModel(uint ticketId)
        {
            // Reuses the list lookup with one id, so the result is cached the same way.
            List<TickPaymentModel> models = GetTickPaymentModels(new List<uint>() { ticketId });
            // Null is returned unless exactly one model comes back with the asked id. Asking for 7
            // and getting only ticket 8, or getting two entries, both give null.
            if (models == null || models.Count != 1 || models[0].TicketId != ticketId)
            {
                return null;
            }
            return models[0];
        }
    }

    /// <summary>
    /// Pairs a ticket id with a ConsumeTimes value; lists of these are sent as the tickets
    /// parameter of both update methods.
    /// </summary>
    public class TicketAndTimesParams
    {
        public uint TicketId { get; set; }

        public int ConsumeTimes { get; set; }
    }
}
