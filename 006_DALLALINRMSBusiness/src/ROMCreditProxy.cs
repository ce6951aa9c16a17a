/*
 * Passes credit-customer, creditor and credit-settlement-bill operations to the remote side
 * through the inherited RemoteCall. It uses the same lazily created singleton and request pattern
 * as the consumption proxy: a method name, a parameter dictionary and the MD5 of the shop key.
 * Lookup methods also hand each fetched customer or creditor to ROMDataCache after passing it
 * through ObjectCopyUtil.DeepCloneByEmit, then return the deserialized objects themselves. Save
 * methods send their models as JSON strings, and the two member-credit methods receive an
 * encrypted SQL text that they decrypt with the reply's salt followed by the shop key. Blank
 * replies map to null or an empty collection depending on the method, and no exception is caught
 * in this class.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 挂账功能代理
    /// </summary>
    public class ROMCreditProxy : ROMBase
    {
        /// <summary>
        /// The constructor is private, so the Instance property is the only way to obtain this
        /// proxy.
        /// </summary>
        private ROMCreditProxy()
        {
        }

        /// <summary>
        /// Lock object that serializes the first creation of _instance across threads.
        /// </summary>
        private static object _instanceLock = new object();
        /// <summary>
        /// Stays null until Instance is first read, then holds the one proxy for the rest of the
        /// process.
        /// </summary>
        private static ROMCreditProxy _instance = null;
        /// <summary>
        /// 获取代理对象实例
        /// </summary>
        public static ROMCreditProxy Instance
        {
            get
            {
                // This unlocked check lets every read after creation skip the lock.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Rechecked under the lock because another thread may have created the
                        // proxy after the first check; without it, two instances could exist.
                        if (_instance == null)
                        {
                            _instance = new ROMCreditProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 全文搜索挂账客户
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <returns></returns>
        public List<CreditCustomerModel> FindCreditCustomers(string query, int pageIndex, int pageSize)
        {
            // The query text and the paging values are passed through unchanged, with no checks on
            // this side.
            var request = new BusinessRequest();
            request.MethodName = "FindCreditCustomers";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("query", query);
            request.Parameters.Add("pageIndex", pageIndex);
            request.Parameters.Add("pageSize", pageSize);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                var customerList = DeserializeObject<List<CreditCustomerModel>>(result);
                // Each customer is handed to ROMDataCache.SetCreditCustomer after
                // ObjectCopyUtil.DeepCloneByEmit, while the returned list holds the deserialized
                // objects themselves. A blank reply returns an empty list and caches nothing.
                customerList.ForEach(c => { ROMDataCache.SetCreditCustomer(ObjectCopyUtil.DeepCloneByEmit<CreditCustomerModel>(c)); });
                return customerList;
            }
            return new List<CreditCustomerModel>();
        }

        /// <summary>
        /// 根据Id获取挂账客户
        /// </summary>
        /// <param name="creditCustomerId">Id</param>
        /// <returns></returns>
        public CreditCustomerModel GetCreditCustomerById(int creditCustomerId, int isMember)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetCreditCustomerById";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("creditCustomerId", creditCustomerId);
            request.Parameters.Add("isMember", isMember);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Same caching step as FindCreditCustomers but for a single customer. A blank
                // reply returns null and leaves the cache untouched.
                var customer = DeserializeObject<CreditCustomerModel>(result);
                ROMDataCache.SetCreditCustomer(ObjectCopyUtil.DeepCloneByEmit<CreditCustomerModel>(customer));
                return customer;
            }
            return null;
        }

        /// <summary>
        /// 获取挂账单位信息
        /// </summary>
        /// <param name="creditorId"></param>
        /// <param name="isMember"></param>
        /// <returns></returns>
        public MemberCreditorModel GetCreditorInfo(int creditorId, int isMember)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetCreditorInfo";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("creditorId", creditorId);
            request.Parameters.Add("isMember", isMember);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                var model = DeserializeObject<MemberCreditorModel>(result);
                // The creditor is cached together with the isMember value exactly as the caller
                // passed it as an int.
                ROMDataCache.SetCrditCustomerUser(ObjectCopyUtil.DeepCloneByEmit<MemberCreditorModel>(model), isMember);
                return model;
            }
            return null;
        }

        /// <summary>
        /// 获取挂账单位信息列表
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="isMember"></param>
        /// <returns></returns>
        public List<MemberCreditorModel> GetCreditorInfoList(int memberId, bool isMember)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetCreditorInfoList";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("memberId", memberId);
            // The bool is converted to 1 or 0, both for the request and for the cache call below,
            // so it matches the int form that GetCreditorInfo takes.
            request.Parameters.Add("isMember", isMember ? 1 : 0);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                var list = DeserializeObject<List<MemberCreditorModel>>(result);
                list.ForEach(l => { ROMDataCache.SetCrditCustomerUser(ObjectCopyUtil.DeepCloneByEmit<MemberCreditorModel>(l), isMember ? 1 : 0); });
                return list;
            }
            return new List<MemberCreditorModel>();
        }

        /// <summary>
        /// 保存挂账客户信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public CreditCustomerModel SaveCreditCustomerInfo(CreditCustomerModel model)
        {
            var request = new BusinessRequest();
            request.MethodName = "SaveCreditCustomerInfo";
            request.Parameters = new Dictionary<string, object>();
            // The model is sent as a JSON string rather than as an object. The reply is parsed
            // with SerializerUtil.DeserializeWithJSON instead of the base DeserializeObject, and
            // 60 is passed as the second RemoteCall argument.
            request.Parameters.Add("model", JsonConvert.SerializeObject(model));
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 60);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return SerializerUtil.DeserializeWithJSON<CreditCustomerModel>(result);
            }
            return null;
        }

        /// <summary>
        /// 删除单位信息
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public CreditCustomerModel DeleteCreditCustomer(int customerId)
        {
            var request = new BusinessRequest();
            request.MethodName = "DeleteCreditCustomer";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("customerId", customerId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The request carries only the customer id and the hashed shop key.
            var result = RemoteCall(request, 60);
            return null;
        }

        /// <summary>
        /// 保存并审核挂账结算单
        /// </summary>
        /// <param name="param">挂账结算单</param>
        /// <returns></returns>
        public CreditPayVModel SaveAndAuditCreditPayBill(CreditPayVModel param)
        {
            var request = new BusinessRequest();
            request.MethodName = "SaveAndAuditCreditPayBill";
            request.Parameters = new Dictionary<string, object>();
            // The bill is serialized to JSON under the key "CreditPayVModel". A non-blank reply is
            // parsed back into a CreditPayVModel, while a blank one gives null.
            request.Parameters.Add("CreditPayVModel", JsonConvert.SerializeObject(param));
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 60);
            if (!String.IsNullOrWhiteSpace(result))
            {
                return SerializerUtil.DeserializeWithJSON<CreditPayVModel>(result);
            }
            return null;
        }

        /// <summary>
        /// 远程获取新增挂账单位初始化数据
        /// </summary>
        /// <returns></returns>
        public Tuple<List<BiCustomerGradeInfo>, string> GetNewCreditCustomerInitData()
        {
            var request = new BusinessRequest();
            request.MethodName = "GetNewCreditCustomerInitData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // The reply is read against an anonymous template with GradeList and MaxSerial, so
                // only those two fields are taken. On a blank reply, a tuple of two nulls is
                // returned rather than null itself, so callers must test Item1 and Item2.
                var resultObj = JsonConvert.DeserializeAnonymousType(result, new { GradeList = new List<BiCustomerGradeInfo>(), MaxSerial = "" });
                return new Tuple<List<BiCustomerGradeInfo>, string>(resultObj.GradeList, resultObj.MaxSerial);
            }
            return new Tuple<List<BiCustomerGradeInfo>, string>(null, null);
        }

        /// <summary>
        /// 会员挂账
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public string MemberCredit(HQMemberCreditDTO arg)
        {
            // Overwrites the caller's arg.OrganizationId with the configured shop organization
            // cast to uint, so the object passed in is changed by this call.
            arg.OrganizationId = (uint)ShopConfig.Instance.ShopOrg;
            var request = new BusinessRequest();
            request.MethodName = "MemberCredit";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("arg", arg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                var model = this.DeserializeObject<DTO.Member.SqlResultViewModel>(result);
                // The returned Sql is decrypted with SqlDesDecrypt, using the reply's Salt
                // followed by the plain shop key (not its MD5) as the key. The decrypted text is
                // what the method returns; a blank reply returns null.
                model.Sql = SecurityUtil.SqlDesDecrypt(model.Salt + ShopConfig.Instance.ShopKey, model.Sql);
                return model.Sql;
            }
            return null;
        }

        /// <summary>
        /// 会员挂账冲红
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public string MemberStrikeABalance(HQMemberCreditDTO arg)
        {
            // Same flow as MemberCredit under the remote name MemberStrikeABalance, including the
            // overwrite of arg.OrganizationId and the decryption of the returned Sql.
            arg.OrganizationId = (uint)ShopConfig.Instance.ShopOrg;
            var request = new BusinessRequest();
            request.MethodName = "MemberStrikeABalance";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("arg", arg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                var model = this.DeserializeObject<DTO.Member.SqlResultViewModel>(result);
                model.Sql = SecurityUtil.SqlDesDecrypt(model.Salt + ShopConfig.Instance.ShopKey, model.Sql);
                return model.Sql;
            }
            return null;
        }

        /// <summary>
        /// 获取挂账报表
        /// </summary>
        /// <param name="memberId">客户Id</param>
        /// <param name="isMember">1会员挂账2客户挂账</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="reportType">报表类型1挂账报表2客户挂账明细报表4会员挂账明细报表</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Dictionary<string, object> GetCreditReport(int memberId, int isMember, int reportType, DateTime beginTime, DateTime endTime, int pageIndex, int pageSize)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetCreditReport";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("memberId", memberId);
            // Any isMember other than 1 is sent as creditType 2: for example, 1 gives 1, while 0
            // or 2 both give 2.
            request.Parameters.Add("creditType", isMember == 1 ? 1 : 2);
            request.Parameters.Add("reportType", reportType);
            // Only the date parts of both bounds are sent, as "yyyy-MM-dd", so their times of day
            // are dropped.
            request.Parameters.Add("beginTime", beginTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add("endTime", endTime.ToString("yyyy-MM-dd"));
            request.Parameters.Add("pageIndex", pageIndex);
            request.Parameters.Add("pageSize", pageSize);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // Uses the three-argument RemoteCall overload with 120 and false. A non-blank reply
            // becomes a loosely typed string-keyed dictionary, and a blank one gives null.
            var result = (String)RemoteCall(request, 120, false);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<Dictionary<string, object>>(result);
            }
            return null;
        }

        /// <summary>
        /// 获取挂账结算单打印内容
        /// </summary>
        /// <param name="creditPayBillId">挂账结算单Id</param>
        /// <param name="billFormatId">当前打印格式Id</param>
        /// <returns></returns>
        public string GetCreditPayBillPrintContent(uint creditPayBillId, uint billFormatId)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetCreditPayBillPrintContent";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("creditPayBillId", creditPayBillId);
            request.Parameters.Add("billFormatId", billFormatId);
            // The raw reply is returned unchanged, without the blank-to-empty or blank-to-null
            // handling the other methods apply.
            return RemoteCall(request);
        }

        #region 挂账结算
        /// <summary>
        /// 挂账结算单撤销
        /// </summary>
        /// <param name="creditPayBillId">挂账结算单Id</param>
        /// <returns></returns>
        public string CreditPayRevocation(uint creditPayBillId)
        {
            var request = new BusinessRequest();
            request.MethodName = "CreditPayRevocation";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("creditPayBillId", creditPayBillId);
            // Like GetCreditPayBillPrintContent, the reply is returned exactly as received, with
            // no handling of a blank result.
            return RemoteCall(request);
        }
        #endregion
    }
}
