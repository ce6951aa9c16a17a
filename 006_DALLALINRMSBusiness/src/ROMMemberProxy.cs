/*
 * Wraps member and membership-card operations as remote calls. Each public method fills a
 * BusinessRequest with a server method name and a parameter dictionary, sends it through
 * RemoteCall, and turns the returned string into a typed result, a raw string, a default value or
 * nothing. Every request carries an MD5 of ShopConfig.Instance.ShopKey under "shopKey", and many
 * also add BrandId and ShopConfig.Instance.ShopOrg. Most card lookups normalise each card with
 * ConvertNullToEmpty and hand a clone to ROMDataCache.SetMemberCard before returning it, so these
 * reads also refresh that cache. Callers reach the class only through the lazily created Instance
 * singleton. The one other piece of shared state is a static card kept for discount estimates.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// The only constructor is private, so the Instance property is the single way to obtain this
    /// proxy; every method below builds a fresh BusinessRequest and keeps no per-call state on the
    /// instance.
    /// </summary>
    public class ROMMemberProxy : ROMBase
    {
        /// <summary>
        /// Private so that no code outside the class can create a second proxy next to the one held
        /// in _instance.
        /// </summary>
        private ROMMemberProxy() { }

        /// <summary>
        /// Lock object used only to guard the creation of _instance below.
        /// </summary>
        private static object _instanceLock = new object();
        /// <summary>
        /// Stays null until the first read of Instance; after that it holds the same proxy for the
        /// lifetime of the process.
        /// </summary>
        private static ROMMemberProxy _instance = null;

        public static ROMMemberProxy Instance
        {
            get
            {
                // The first check runs without the lock, so once the proxy exists, reading
                // Instance never waits on _instanceLock.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // The second check inside the lock matters when two threads both saw null
                        // above: only the first thread to enter constructs the proxy, and the
                        // second finds it already set.
                        if (_instance == null)
                        {
                            _instance = new ROMMemberProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fetches one card by its id. Ids below 1 return null without any remote call.
        /// allCardStatus is forwarded unchanged, and a blank response also yields null, so a null
        /// result can mean either bad input or nothing found.
        /// </summary>
        public MemberCardViewModel GetMemberInfoByCardId(int cardId, bool allCardStatus = false)
        {
            if (cardId < 1)
            {
                return null;

            }
            // Each call builds a new request object and dictionary. Adding the same key twice
            // would make Dictionary.Add throw, so every parameter name appears once per request.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberInfoByCardId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("allCardStatus", allCardStatus);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            // The shop key is never sent as is; only its MD5 travels under "shopKey", the same
            // pattern every request in this class follows.
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                // Uses the class's own DeserializeObject, while several later methods use
                // SerializerUtil.DeserializeWithJSON instead, so the two paths may treat the same
                // text differently.
                MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                //必须：将会员卡详情转成空字符串，约定非空
                memberCard.ConvertNullToEmpty();
                //会员卡数据修改后需要刷新缓存
                ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepClone(memberCard));
                // The caller receives the normalised instance itself, while the cache was given
                // what ObjectCopyUtil.DeepClone produced from it.
                return memberCard;
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetMemberInfoByCardId, keyed by an identification number. Only null or
        /// empty input returns null early; a whitespace-only string is still sent to the server.
        /// </summary>
        public MemberCardViewModel GetMemberCardInfoByIdentificationNumber(string identificationNumber)
        {
            if (string.IsNullOrEmpty(identificationNumber))
            {
                return null;

            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberCardInfoByIdentificationNumber";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("identificationNumber", identificationNumber);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                //必须：将会员卡详情转成空字符串，约定非空
                memberCard.ConvertNullToEmpty();
                //会员卡数据修改后需要刷新缓存
                ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepClone(memberCard));
                return memberCard;
            }
            return null;
        }

        /// <summary>
        /// Asks for the invoice quota of one bill on one card. Non-positive ids throw instead of
        /// returning null, unlike the lookups above. The org goes under "CreatedOrg" rather than
        /// "organizationId", and no brandId is sent.
        /// </summary>
        public string GetBillInvoiceQuata(long ConsumptionId, int CardId)
        {
            if (ConsumptionId < 1 || CardId < 1)
            {
                throw new Exception("参数不正确");
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetBillInvoiceQuata";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("ConsumptionId", ConsumptionId);
            br.Parameters.Add("CardId", CardId);
            br.Parameters.Add("CreatedOrg", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            //strData为发票额度，没有返回0 不为0，则超过额度，提示用户
            if (!string.IsNullOrWhiteSpace(strData))
            {
                // The response text is returned unparsed, so callers compare it themselves; a
                // blank response becomes null rather than "0".
                return strData;
            }
            return null;
        }


        /// <summary>
        /// 通过会员卡ID获取卡的详情，添加独立方法方便做缓存
        /// </summary>
        /// <param name="cardId">会员卡ID</param>
        /// <param name="merchantCode">门店对应的所属商户号</param>
        /// <returns></returns>
        public MemberCardViewModel GetMemberInfoByCardIdForCrossMer(int cardId, string merchantCode)
        {
            // This cross-merchant variant sends the given merchantCode in place of brandId and
            // organizationId. merchantCode itself is not checked, so a null code is sent as null.
            if (cardId < 1)
            {
                return null;

            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberInfoByCardIdForCrossMer";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("merchantCode", merchantCode);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                //必须：将会员卡详情转成空字符串，约定非空
                memberCard.ConvertNullToEmpty();
                //会员卡数据修改后需要刷新缓存
                ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(memberCard));
                return memberCard;
            }
            return null;
        }

        /// <summary>
        /// 通过公众号粉丝ID获取会员信息
        /// </summary>
        public MemberCardViewModel GetMemberCardInfoByFansId(int fansId)
        {
            // Looks up a card by fan id; ids below 1 return null. Otherwise it has the same shape
            // as GetMemberInfoByCardId, including the cache refresh through DeepCloneByEmit.
            if (fansId < 1)
            {
                return null;

            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberCardInfoByFansId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("fansId", fansId);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                //必须：将会员卡详情转成空字符串，约定非空
                memberCard.ConvertNullToEmpty();
                //会员卡数据修改后需要刷新缓存
                ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(memberCard));
                return memberCard;
            }
            return null;
        }

        /// <summary>
        /// 通过会员Id获取会员所有卡
        /// 2018-5-13
        /// </summary>
        public List<MemberCardViewModel> GetMemberCardsByMemberId(int memberId)
        {
            // Returns every card of a member as a list and never returns null: ids below 1 and
            // blank responses both give an empty list.
            if (memberId < 1)
            {
                return new List<MemberCardViewModel>();
            }
            BusinessRequest br = new BusinessRequest();
            // The remote method is "GetMemberInfoByMemberId", which differs from this method's own
            // name; the server matches on the string.
            br.MethodName = "GetMemberInfoByMemberId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                List<MemberCardViewModel> memberCards = this.DeserializeObject<List<MemberCardViewModel>>(strData);
                // Each card is normalised and cached separately, so a member with three cards
                // produces three SetMemberCard calls, one per cloned card.
                memberCards.ForEach(o =>
                {
                    //必须：将会员卡详情转成空字符串，约定非空
                    o.ConvertNullToEmpty();
                    //会员卡数据修改后需要刷新缓存
                    ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(o));
                });

                return memberCards;
            }
            return new List<MemberCardViewModel>();
        }

        #region 计算预估优惠用

        /// <summary>
        /// 获取计算预估会员优惠金额用的会员卡
        /// </summary>
        /// <returns></returns>
        public MemberCardViewModel GetMemberInfoByEstimatePreferential()
        {
            // Once the static field holds any card, including the empty one stored after a
            // failure, this method returns it and makes no further request.
            if (_defaultTempMemberCard != null) return _defaultTempMemberCard;
            try
            {
                BusinessRequest br = new BusinessRequest();
                br.MethodName = "GetMemberInfoByEstimatePreferential";
                br.Parameters = new Dictionary<string, object>();
                br.Parameters.Add("brandId", BrandId);
                br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                // Uses the overload with 3 as an extra third argument; the plain lookups pass only
                // the flag.
                string strData = RemoteCall(br, false, 3);
                if (!string.IsNullOrWhiteSpace(strData))
                {
                    MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                    //必须：将会员卡详情转成空字符串，约定非空
                    memberCard.ConvertNullToEmpty();
                    // The card is stored without cloning and without a ROMDataCache entry, so
                    // every later caller gets this same instance.
                    _defaultTempMemberCard = memberCard;
                    return memberCard;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error("获取计算预估会员优惠金额用的会员卡异常", e);
                // After an exception the first caller gets null from the return below, but later
                // callers get this empty MemberCardViewModel. A blank response stores nothing, so
                // the next call asks the server again.
                _defaultTempMemberCard = new MemberCardViewModel();
            }
            return null;
        }

        /// <summary>
        /// Static, so it is shared by every caller of the singleton; nothing in this class clears
        /// it once set.
        /// </summary>
        private static MemberCardViewModel _defaultTempMemberCard = null;

        #endregion

        /// <summary>
        /// 按条件查找会员
        /// </summary>
        /// <param name="query">手机号或会员卡号</param>
        /// <param name="allCardStatus">是否查询所有状态的卡</param>
        /// <param name="maxCount">返回结果最大数</param>
        /// <returns></returns>
        public List<MemberCardViewModel> FindMembers(string query, bool allCardStatus, int maxCount)
        {
            // Searches with the given query through the remote "GetMemberInfo" method. query and
            // maxCount are forwarded without local checks, so an empty query or a maxCount of 0 is
            // left to the server. Like the other list lookups, it returns an empty list rather
            // than null.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberInfo";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("query", query);
            br.Parameters.Add("allCardStatus", allCardStatus);
            br.Parameters.Add("maxCount", maxCount);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                List<MemberCardViewModel> memberCard = this.DeserializeObject<List<MemberCardViewModel>>(strData);
                // Same per-card normalise-then-cache step as GetMemberCardsByMemberId; the list
                // returned to the caller holds the uncloned cards.
                memberCard.ForEach(o =>
                {
                    //必须：将会员卡详情转成空字符串，约定非空
                    o.ConvertNullToEmpty();
                    //会员卡数据修改后需要刷新缓存
                    ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(o));
                });

                return memberCard;
            }
            return new List<MemberCardViewModel>();
        }

        /// <summary>
        /// 精确会员查询（卡号、手机号）
        /// </summary>
        public List<MemberCardViewModel> ExactFindMember(string query, bool allCardStatus, int maxCount)
        {
            // Sends exactly the same parameters as FindMembers; only the remote method name
            // differs, so the difference in matching is decided by the server.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ExactFindMember";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("query", query);
            br.Parameters.Add("allCardStatus", allCardStatus);
            br.Parameters.Add("maxCount", maxCount);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                List<MemberCardViewModel> memberCard = this.DeserializeObject<List<MemberCardViewModel>>(strData);
                memberCard.ForEach(o =>
                {
                    //必须：将会员卡详情转成空字符串，约定非空
                    o.ConvertNullToEmpty();
                    //会员卡数据修改后需要刷新缓存
                    ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(o));
                });

                return memberCard;
            }
            return new List<MemberCardViewModel>();
        }

        /// <summary>
        /// 精确会员查询（卡号、手机号） 支持检索跨底商户的卡
        /// </summary>
        public List<MemberCardViewModel> ExactFindMemberForCrossMer(string query, bool allCardStatus, int maxCount)
        {
            // Same parameter set as ExactFindMember under another remote method name. Unlike
            // GetMemberInfoByCardIdForCrossMer, it still sends brandId and organizationId and no
            // merchant code.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ExactFindMemberForCrossMer";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("query", query);
            br.Parameters.Add("allCardStatus", allCardStatus);
            br.Parameters.Add("maxCount", maxCount);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                List<MemberCardViewModel> memberCard = this.DeserializeObject<List<MemberCardViewModel>>(strData);
                memberCard.ForEach(o =>
                {
                    //必须：将会员卡详情转成空字符串，约定非空
                    o.ConvertNullToEmpty();
                    //会员卡数据修改后需要刷新缓存
                    ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(o));
                });

                return memberCard;
            }
            return new List<MemberCardViewModel>();
        }

        /// <summary>
        /// 根据联系人手机号精确会员查询
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="allCardStatus"></param>
        /// <returns></returns>
        public List<MemberCardViewModel> ExactFindMemberByPhone(string phone, bool allCardStatus)
        {
            // There is no maxCount here; the phone and the card-status flag are the only search
            // inputs besides brand, org and shop key. phone is not checked for null or blank
            // before sending.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ExactFindMemberByPhone";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("phone", phone);
            br.Parameters.Add("allCardStatus", allCardStatus);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                List<MemberCardViewModel> memberCard = this.DeserializeObject<List<MemberCardViewModel>>(strData);
                memberCard.ForEach(o =>
                {
                    //必须：将会员卡详情转成空字符串，约定非空
                    o.ConvertNullToEmpty();
                    //会员卡数据修改后需要刷新缓存
                    ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(o));
                });

                return memberCard;
            }
            return new List<MemberCardViewModel>();
        }

        /// <summary>
        /// 获取会员卡金额可用的菜、券
        /// </summary>
        /// <param name="memberId">会员Id</param>
        public MemberDishAndTicketModel GetDishesAndTicketsByMemberId(int memberId, long consumptionId, bool isAllData = false)
        {
            // Uses the RemoteCall overload that takes an int (5 here) before the flag and returns
            // a value that is cast to string. memberId and consumptionId are not checked locally,
            // and a blank response gives null.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetDishesAndTicketsByMemberId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("isAllData", isAllData);
            br.Parameters.Add("consumptionId", consumptionId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 5, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return this.DeserializeObject<MemberDishAndTicketModel>(strData);
            }
            return null;
        }

        /// <summary>
        /// 获取订单上会员卡可用金额
        /// </summary>
        public decimal GetMemberCanUseBalanceByConsumption(int MemberCardId, decimal Amount, decimal ConsumptionNeedPayAmount, decimal LimitUseBalanceDishAmount)
        {
            // The three amounts are passed through unchanged and the server computes the usable
            // balance. A blank response is read as 0, which a caller cannot tell apart from a
            // genuine zero balance.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberCanUseBalanceByConsumption";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("MemberCardId", MemberCardId);
            br.Parameters.Add("Amount", Amount);
            br.Parameters.Add("ConsumptionNeedPayAmount", ConsumptionNeedPayAmount);
            br.Parameters.Add("LimitUseBalanceDishAmount", LimitUseBalanceDishAmount);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 5, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return this.DeserializeObject<decimal>(strData);
            }
            return 0;
        }

        public bool VerifyCardPass(int cardId, string password)
        {
            // Checks a card password remotely. cardId is not range-checked here, unlike the
            // lookups.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "VerifyCardPass";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("password", password);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var r = RemoteCall(br, true);
            // Only a response equal to "true" ignoring case, such as "True" or "TRUE", counts as
            // success. Null, blank or any other text returns false.
            return "true".Equals(r, StringComparison.OrdinalIgnoreCase);
        }


        public HQMemberSettleResult MemberConsume(HQMemberPaymentDTO arg)
        {
            // If there is no current service context, request terminal or code, the log records an
            // empty device string instead of failing.
            string ip = ServiceContext.Current?.RequestTerminal?.Code ?? "";
            // The log line is written before the request is sent, so it appears even when the
            // remote call then fails.
            LogUtil.WriteBizLog($"消费单:{arg.ComsunptionId} 进行会员{(arg.IsPay ? "扣款" : "退款")},会员卡ID:{arg.MemberCardId},金额:{arg.Amount},设备号:{ip}");
            // These assignments overwrite BrandId and OrganizationId on the caller's own arg
            // object with this shop's values.
            arg.BrandId = (uint)this.BrandId;
            arg.OrganizationId = (uint)ShopConfig.Instance.ShopOrg;
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "MemberConsume";
            br.Parameters = new Dictionary<string, object>();
            // arg is put into the dictionary as an object, unlike the edit and sale methods below,
            // which serialise their models to JSON strings first.
            br.Parameters.Add("arg", arg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = RemoteCall(br, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                var r = this.DeserializeObject<HQMemberSettleResult>(strData);
                // The returned Sql is decrypted only when it looks like Base64. The key is the
                // response's Salt followed by the plain ShopKey. Any other Sql text passes through
                // unchanged.
                if (CommonUtil.IsBase64Formatted(r.Sql))
                    r.Sql = SecurityUtil.SqlDesDecrypt(r.Salt + ShopConfig.Instance.ShopKey, r.Sql);
                return r;
            }
            return null;
        }

        /// <summary>
        /// 退款后发送短信
        /// </summary>
        public void MemberRefundPaySendSms(List<HQMemberPaymentDTO> arg)
        {
            // Sends refund text messages for several payments in one request. Any exception, from
            // the loop, the serialisation or the remote call, is caught and only logged together
            // with the serialised list, so callers never see a failure.
            try
            {
                foreach (var item in arg)
                {
                    // Each item gets this shop's brand and org ids before serialisation, which
                    // changes the caller's list entries in place.
                    item.BrandId = (uint)this.BrandId;
                    item.OrganizationId = (uint)ShopConfig.Instance.ShopOrg;
                }
                BusinessRequest br = new BusinessRequest();
                br.MethodName = "MemberRefundPaySendSms";
                br.Parameters = new Dictionary<string, object>();
                br.Parameters.Add("arg", JsonConvert.SerializeObject(arg));
                br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                // Uses the int overload with 60 and true. The response is assigned but not used.
                string strData = (string)RemoteCall(br, 60, true);
            }
            catch
            {
                LogUtil.Error("会员卡退款短信发送失败：" + JsonConvert.SerializeObject(arg));
            }
        }

        public void UpdatePassword(uint cardId, uint memberId, string oldPwd, string newPwd, int staffId)
        {
            // Changes a card password; the old and new passwords are sent as given, along with the
            // staff id. The response is cast and discarded, so any failure reaches the caller only
            // if RemoteCall throws.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "UpdatePassword";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("oldPwd", oldPwd);//原密码
            br.Parameters.Add("newPwd", newPwd);//新密码
            br.Parameters.Add("staffId", staffId);//操作人
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
        }

        public void UpdateCardStatus(uint cardId, uint memberId, int cardStatus, int staffId, uint reasonId)
        {
            // Sets a new status and reason id on a card; like UpdatePassword, it discards the
            // response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "UpdateCardStatus";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("cardStatus", cardStatus);
            br.Parameters.Add("reasonId", reasonId);
            br.Parameters.Add("staffId", staffId);//操作人
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
        }

        public string ScoreAdjust(uint cardId, uint memberId, uint printFormatId, int staffId, int score, string remark)
        {
            // Adjusts points on a card by score, with a remark and print format id. It returns the
            // response cast to string without checking it for blank.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ScoreAdjust";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("printFormatId", printFormatId);
            br.Parameters.Add("score", score);
            br.Parameters.Add("remark", remark);
            br.Parameters.Add("staffId", staffId);//操作人
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            return (string)RemoteCall(br, 60, false);
        }

        public void GetAllConversionTicketList(int totalScore, int cardType, out List<ScoreExchangeTicketDTO> canExchangeTicketStrategys)
        {
            // The out list is created before the request, so it is empty when the response is
            // blank or the parsed dictionary does not hold exactly one entry.
            canExchangeTicketStrategys = new List<ScoreExchangeTicketDTO>();
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetAllConversionTicketList";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("totalScore", totalScore);
            br.Parameters.Add("cardType", cardType);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                // The body is first read as a loose dictionary; only the single "StrategyDetail"
                // entry is used after that.
                var jsonObj = this.DeserializeObject<Dictionary<string, object>>(strData);
                if (jsonObj != null && jsonObj.Count == 1)
                {
                    // The entry is cast to JArray and copied to a list; each element is then read
                    // by its snake_case field names.
                    var datas = (jsonObj["StrategyDetail"] as JArray).ToList();
                    foreach (var data in datas)
                    {
                        // Numeric fields go through TryConvertUtil.ToInt with 0 as the fallback,
                        // and text fields take the token's ToString.
                        canExchangeTicketStrategys.Add(new ScoreExchangeTicketDTO
                        {
                            ConversionStrategyId = TryConvertUtil.ToInt(data["conversion_strategy_id"], 0),
                            ConversionStrategyName = data["conversion_strategy_name"].ToString(),
                            ConversionStrategyTicketId = TryConvertUtil.ToInt(data["conversion_strategy_ticket_id"], 0),
                            Score = TryConvertUtil.ToInt(data["score"], 0),
                            StrategyName = data["strategy_name"].ToString(),
                            StrategySerialNo = data["strategy_serial_no"].ToString(),
                            StrategyTypeId = TryConvertUtil.ToInt(data["strategy_type_id"], 0),
                            TicketCount = TryConvertUtil.ToInt(data["ticket_count"], 0),
                            TicketStrategyId = TryConvertUtil.ToInt(data["ticket_strategy_id"], 0),
                            TicketTypeId = TryConvertUtil.ToInt(data["ticket_type_id"], 0),
                            TicketTypeName = data["ticket_type_name"].ToString(),
                            TypeSerialNo = data["type_serial_no"].ToString(),
                            IsWxTicket = TryConvertUtil.ToInt(data["is_wx_ticket"], 0)
                        });
                    }
                }
            }
        }

        public string ScoreConversionTicket(uint cardId, uint memberId, uint printFormatId, int consumptionScore, int staffId, List<MemberConversionStrategyTicketDTO> data)
        {
            // Exchanges points for tickets. The chosen strategies in data are serialised to a JSON
            // string, and the raw response is returned. It passes the flag true, while ScoreAdjust
            // passes false.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ScoreConversionTicket";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("printFormatId", printFormatId);
            br.Parameters.Add("consumptionScore", consumptionScore);//本次，本次兑消费积分
            br.Parameters.Add("staffId", staffId);//操作人
            br.Parameters.Add("data", JsonConvert.SerializeObject(data));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            return (string)RemoteCall(br, 60, true);
        }

        /// <summary>
        /// 根据兑换积分获取相应的兑换金额
        /// </summary>
        /// <param name="totalScore"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public decimal GetScoreConvertionMoney(int totalScore, int score, int cardTypeId)
        {
            // Asks how much money a given score is worth for a card type. Nothing is checked
            // before sending, so totalScore below score is left to the server.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetScoreConvertionMoney";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("totalScore", totalScore);
            br.Parameters.Add("score", score);
            br.Parameters.Add("cardTypeId", cardTypeId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 5, false);
            // TryConvertUtil.ToDecimal gets 0m as its fallback, so a blank response does not throw
            // here.
            return TryConvertUtil.ToDecimal(strData, 0m);
        }

        /// <summary>
        /// 根据兑换积分获取会员积分充值兑换策略的相应的充值金额
        /// </summary>
        public List<ConversionStraRechargeDetailDTO> GetConversionStraRechargeDetails(int totalScore, int score, int cardTypeId)
        {
            // Takes the same inputs as GetScoreConvertionMoney but returns the recharge strategy
            // rows, deserialised with SerializerUtil. A blank response gives an empty list, not
            // null.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetConversionStraRechargeDetails";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("totalScore", totalScore);
            br.Parameters.Add("score", score);
            br.Parameters.Add("cardTypeId", cardTypeId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<List<ConversionStraRechargeDetailDTO>>(strData);
            }
            return new List<ConversionStraRechargeDetailDTO>();
        }

        /// <summary>
        /// 对会员卡进行积分兑换现金操作
        /// </summary>
        public string ScoreFillMoney(uint cardId, uint memberId, uint printFormatId, int conversionScore, decimal fillMoney, int staffId)
        {
            // Converts points into card balance. fillMoney is sent as given; it is not computed
            // here from conversionScore.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ScoreFillMoney";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("memberId", memberId);
            br.Parameters.Add("printFormatId", printFormatId);
            br.Parameters.Add("conversionScore", conversionScore);
            br.Parameters.Add("staffId", staffId);
            br.Parameters.Add("fillMoney", fillMoney);
            // The business date is read from BusinessSettingBiz at call time and formatted
            // yyyy-MM-dd.
            br.Parameters.Add("businessDate", BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd"));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            return (string)RemoteCall(br, 60, false);
        }

        /// <summary>
        /// 检查会员卡物理卡号是否复用
        /// </summary>
        public DALLALIN.RMS.DTO.Member.CheckCardSerialDTO CheckCardSerialAndGetGradeAndCardType(string cardNumber)
        {
            // Checks whether a physical card number is already in use and also returns grade and
            // card type in CheckCardSerialDTO, or null on a blank response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "CheckCardSerialAndGetGradeAndCardType";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardNumber", cardNumber);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.DTO.Member.CheckCardSerialDTO>(strData);
            }
            return null;
        }

        /// <summary>
        /// 检查会员卡物理卡号是否复用
        /// </summary>
        public void CheckCardSerial(string cardNumber)
        {
            // Performs the same remote check without returning a result; the response is read and
            // discarded.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "CheckCardSerial";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardNumber", cardNumber);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
        }

        /// <summary>
        /// 编辑会员卡信息
        /// </summary>
        public EditMemberCardModel EditMemberCardInfo(EditMemberCardModel model)
        {
            // Sends the whole edited model as a JSON string and returns the server's version of
            // it, or null on a blank response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "EditMemberCardInfo";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<EditMemberCardModel>(strData);
            }
            return null;
        }

        /// <summary>
        /// 售卡
        /// </summary>
        public string SendCard(SendCardModel model)
        {
            // Sells a card. SendCard, CheckSendCard, VerifyCardFaceNumbers and BatchSendCard all
            // return the raw response text and turn a blank one into string.Empty, never null.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "SendCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 验证售卡，检查卡面卡号是否占用，重复插入
        /// </summary>
        public string CheckSendCard(SendCardModel model)
        {
            // Takes the same model as SendCard and serialises it the same way, but calls the
            // remote check method instead of the sale.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "CheckSendCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 验证售卡，检查卡面卡号是否占用，重复插入
        /// </summary>
        public string VerifyCardFaceNumbers(List<CardNumberVM> numbsers)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "VerifyCardFaceNumbers";
            br.Parameters = new Dictionary<string, object>();
            // The key "numbsers" is the same one BatchSendCard uses, so both remote methods
            // receive the serialised list under one name.
            br.Parameters.Add("numbsers", JsonConvert.SerializeObject(numbsers));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 批量售卡
        /// </summary>
        public string BatchSendCard(int userId, sbyte cardMedia, int cardType, int memLevel, List<CardNumberVM> numbsers)
        {
            // Sells many cards in one request. cardMedia, cardType and memLevel are sent once for
            // the whole serialised number list.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "BatchSendCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("userId", userId);
            br.Parameters.Add("cardMedia", cardMedia);
            br.Parameters.Add("cardType", cardType);
            br.Parameters.Add("memLevel", memLevel);
            br.Parameters.Add("numbsers", JsonConvert.SerializeObject(numbsers));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 快速售卡
        /// </summary>
        public MemberCardViewModel QuicklySendCard(string mobile, int userId)
        {
            // Creates a card for a mobile number and returns it deserialised. Unlike the lookups,
            // the result is not passed through ConvertNullToEmpty and is not put into
            // ROMDataCache.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "QuicklySendCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("mobile", mobile);
            br.Parameters.Add("userId", userId);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<MemberCardViewModel>(strData);
            }
            return null;
        }

        /// <summary>
        /// 增减余额
        /// </summary>
        public string AdjustBalance(AdjustBalanceModel model)
        {
            // Raises or lowers a balance as described by the serialised model; a blank response
            // becomes string.Empty.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "AdjustBalance";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 退卡退款
        /// </summary>
        public string ReturnCardMoney(AdjustBalanceModel model)
        {
            // Uses the same AdjustBalanceModel as AdjustBalance, sent to a different remote
            // method, with the same blank-to-empty handling.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ReturnCardMoney";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 充值冲销
        /// </summary>
        public string RechargeRevocation(uint cardOperateFlowId, uint cardMoneyFlowId, uint paymentId, DateTime businessDate, uint salesmanId, string memo)
        {
            // Reverses a recharge identified by operation and money flow ids.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "RechargeRevocation";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardOperateFlowId", cardOperateFlowId);
            br.Parameters.Add("cardMoneyFlowId", cardMoneyFlowId);
            // businessDate is added as a DateTime, not as a formatted string as in ScoreFillMoney,
            // so its text on the wire depends on how the request is serialised.
            br.Parameters.Add("businessDate", businessDate);
            br.Parameters.Add("paymentId", paymentId);
            br.Parameters.Add("salesmanId", salesmanId);
            br.Parameters.Add("memo", memo);
            br.Parameters.Add("isBackByOriginal", 1); //默认原路退回
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 补卡
        /// </summary>
        public CardRepairOrSwitchResult RepairCard(RepairCardModel model)
        {
            // RepairCard and SwitchCard both return a CardRepairOrSwitchResult deserialised with
            // SerializerUtil, or null on a blank response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "RepairCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<CardRepairOrSwitchResult>(strData);
            }
            return null;
        }

        /// <summary>
        /// 换卡
        /// </summary>
        public CardRepairOrSwitchResult SwitchCard(DALLALIN.RMS.DTO.Member.SwitchCardModel model)
        {
            // The model type is written with its full namespace; the request is otherwise built
            // exactly like RepairCard's.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "SwitchCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<CardRepairOrSwitchResult>(strData);
            }
            return null;
        }

        /// <summary>
        /// 退卡
        /// </summary>
        public string ReturnCard(ReturnCardModel model)
        {
            // Returns a card; the response is handled like SendCard's, with a blank response
            // becoming string.Empty.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ReturnCard";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获会员卡信息编辑必须用到的信息
        /// </summary>
        public EditMemberCardModel GetEditMemberCardModel(int cardId)
        {
            // Loads the data an edit needs for one card; EditMemberCardInfo later sends the same
            // model type back. Returns null on a blank response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetEditMemberCardModel";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<EditMemberCardModel>(strData);
            }
            return null;
        }

        /// <summary>
        /// 通过微信OpenId获取会员信息
        /// </summary>
        /// <param name="openId">微信身份唯一标识，和HQ的appId很容易混淆，所以为openId,不是appId</param>
        public MemberCardViewModel GetMemberCardByOpenId(string appId, string openId)
        {
            // Only a blank openId returns null early; appId is sent without any check.
            if (string.IsNullOrWhiteSpace(openId))
            {
                return null;
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetMemberCardByOpenId";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("appId", appId);
            br.Parameters.Add("openId", openId);
            br.Parameters.Add("brandId", BrandId);
            br.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string strData = RemoteCall(br, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                MemberCardViewModel memberCard = this.DeserializeObject<MemberCardViewModel>(strData);
                // Same normalise-and-cache steps as the other single-card lookups, with
                // DeepCloneByEmit for the cached clone.
                memberCard.ConvertNullToEmpty();
                ROMDataCache.SetMemberCard(ObjectCopyUtil.DeepCloneByEmit(memberCard));
                return memberCard;
            }
            return null;
        }

        /// <summary>
        /// Asks the server to send a payment verification code to a mobile number, with an MD5
        /// signature over the request fields.
        /// </summary>
        public void SendConsumePayVerifyCode(int cardId, string mobile, long consumptionId, decimal payAmount)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "SendConsumePayVerifyCode";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("cardId", cardId);
            br.Parameters.Add("mobile", mobile);
            br.Parameters.Add("consumptionId", consumptionId);
            // payAmount is sent with plain ToString, while the signature below formats it with
            // ToFixedStr and 2, so the sent amount text and the signed amount text can differ.
            br.Parameters.Add("payAmount", payAmount.ToString());
            // A fresh flag on each call makes the signature differ even when card, mobile, bill
            // and amount repeat.
            long flag = CommonUtil.GuidToLongID();
            // This is a plain concatenation with no separators: card id, mobile, consumption id,
            // formatted amount, flag and the unhashed shop key. For card 7, mobile "m", bill 9 and
            // flag 5, it is "7m9", then the amount text, then "5", then the key.
            string signData = cardId.ToString() + mobile + consumptionId.ToString() + CommonUtil.ToFixedStr(payAmount, 2) + flag.ToString() + ShopConfig.Instance.ShopKey;
            signData = SecurityUtil.ConvertToMD5(signData);
            br.Parameters.Add("flag", flag.ToString());//加密使用
            br.Parameters.Add("signData", signData);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // The response is ignored; the method only returns or lets RemoteCall's outcome
            // propagate.
            RemoteCall(br, 30, true);
        }

        public bool ValidConsumePayCode(string mobile, string code)
        {
            // A missing code or mobile returns false without any request.
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(mobile))
            {
                return false;
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ValidConsumePayCode";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("mobile", mobile);
            br.Parameters.Add("code", code);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 30, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                // Success is the exact text "sucess", spelled and compared case-sensitively as
                // written; any other answer, such as "success", returns false.
                if (strData == "sucess")
                    return true;
            }
            return false;
        }

        #region 修改卡片相关的操作

        public void ChangeCardDate(ChangeCardDateModel model)
        {
            // The change methods in this region all send their model as JSON with the flag true
            // and discard the response.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ChangeCardDate";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(br, 60, true);
        }

        public void ChangeCardType(ChangeCardTypeModel model)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ChangeCardType";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(br, 60, true);
        }

        /// <summary>
        /// 修改付费会员到期时间
        /// </summary>
        public void ChangeMemberPaidExpireDate(ChangeMemberPaidExpireDateModel model)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ChangeMemberPaidExpireDate";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("model", JsonConvert.SerializeObject(model));
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(br, 60, true);
        }
        #endregion

        public List<CardTypeDTO> GetCardTypes()
        {
            // Returns all card types, or null rather than an empty list when the response is
            // blank.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetCardTypes";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 60, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return SerializerUtil.DeserializeWithJSON<List<CardTypeDTO>>(strData);
            }
            return null;
        }

        /// <summary>
        /// Forwards data untouched under "baseParam" to the remote "PayApi" method and returns the
        /// response text, or null when blank.
        /// </summary>
        public string RMSPayResuest(string data)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "PayApi";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            br.Parameters.Add("baseParam", data);
            var strData = (string)RemoteCall(br, 30, true);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                return strData.ToString();
            }
            return null;
        }

        //生成账单时计算会员发票金额
        public void GenerateInvoiceQuotaDtl(int memberCardId, int changeSource, long ConsumptionId, string comment, decimal invoiceAmount, int changeType)
        {
            // Both flow ids are fixed at 0, and the response is discarded.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GenerateInvoiceQuotaDtl";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            br.Parameters.Add("CardId", memberCardId);
            br.Parameters.Add("CardOperateFlowId", 0);
            br.Parameters.Add("CardMoneyFlowId", 0);
            br.Parameters.Add("ConsumptionId", ConsumptionId);
            // The business date is read from BusinessSettingBiz at call time, as in
            // ScoreFillMoney.
            br.Parameters.Add("BusinessDate", BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd"));
            br.Parameters.Add("ChangeType", changeType);
            br.Parameters.Add("ChangeValue", invoiceAmount);
            br.Parameters.Add("ChangeSource", changeSource);
            br.Parameters.Add("Comment", comment);
            // Reads the staff id through ServiceContext.Current.User with no null checks, unlike
            // MemberConsume's use of ServiceContext, so this call needs a current user context.
            br.Parameters.Add("CreatedBy", DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId);
            br.Parameters.Add("CreatedOrg", ShopConfig.Instance.ShopOrg);
            var strData = (string)RemoteCall(br, 60, true);
        }

        public void SendMemberModifyPhoneVerifyCode(string username, string mobile, string content)
        {
            // Only mobile, flag, signature and shop key are sent; username and content appear only
            // inside the signature, not as parameters of their own.
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "SendMemberModifyPhoneVerifyCode";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("mobile", mobile);
            long flag = CommonUtil.GuidToLongID();
            // Concatenation order is username, mobile, content, the flag and the plain shop key,
            // hashed to MD5 on the next line.
            string signData = username + mobile + content + flag.ToString() + ShopConfig.Instance.ShopKey;
            signData = SecurityUtil.ConvertToMD5(signData);
            br.Parameters.Add("flag", flag.ToString());//加密使用
            br.Parameters.Add("signData", signData);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(br, 30, true);
        }

        public bool ValidMemberModifyPhoneCode(string mobile, string code)
        {
            // Follows the same rules as ValidConsumePayCode: blank input returns false early, and
            // only the exact text "sucess" returns true.
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(mobile))
            {
                return false;
            }
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ValidMemberModifyPhoneCode";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("mobile", mobile);
            br.Parameters.Add("code", code);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string strData = (string)RemoteCall(br, 30, false);
            if (!string.IsNullOrWhiteSpace(strData))
            {
                if (strData == "sucess")
                    return true;
            }
            return false;
        }
    }
}
