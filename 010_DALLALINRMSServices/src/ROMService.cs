/*
 * Provides a lazily created singleton that, once the shop is registered, fetches shop info to set
 * the headquarters database connection string and the log level. It also wraps member-card and
 * ticket lookups. InitHQConfig rewrites one configured IP inside the fetched connection string
 * before storing it on ROMDatabaseProxy, so it should run before code that relies on that string.
 * The lookup methods add a null check and an ordering on top of the proxy results.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// ROM服务。
    /// </summary>
    public class ROMService
    {
        static object _instanceLock = new object();
        static ROMService _instance = null;

        private ROMService()
        {
        }

        /// <summary>
        /// ROM服务实例。
        /// </summary>
        public static ROMService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Checked again under the lock because another thread may have created the
                        // instance between the outer check and taking the lock; without this
                        // second check two instances could be built.
                        if (_instance == null)
                        {
                            _instance = new ROMService();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 初始化总店配置。
        /// </summary>
        public void InitHQConfig()
        {
            try
            {
                // An unregistered shop does nothing here, leaving the HQ connection string and the
                // log level untouched.
                if (ShopConfig.Instance.IsRegistered)
                {
                    RegisterShopResultDTO registerShopResult = Business.ROMShopProxy.Instance.GetShopInfo(true, 3000);
                    if (registerShopResult != null)
                    {
                        string xaConnectionString = registerShopResult.DbString;
                        string oldIp = DALLALIN.RMS.Infrastructure.ConfigUtil.NeedReplaceXAIp();
                        string newIp = DALLALIN.RMS.Infrastructure.ConfigUtil.NewXAIp();
                        // The IP is swapped only when a nonblank old IP is configured and appears
                        // in the string, and every occurrence is replaced with the new IP.
                        if (!string.IsNullOrWhiteSpace(oldIp) && xaConnectionString.Contains(oldIp))//替换为新的IP
                        {
                            xaConnectionString = xaConnectionString.Replace(oldIp, newIp);
                        }
                        ROMDatabaseProxy.Instance.HQDBConnectionString = xaConnectionString;
                        SystemService.Instance.SetLogLevel(registerShopResult.LogLevel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in this path, including the shop info call, is logged and swallowed,
                // so the caller carries on with whatever connection string was set before.
                LogUtil.Error("初始线上配置出错！", ex);
            }
        }

        /// <summary>
        /// 微餐厅是否开启。
        /// </summary>
        public static bool IsWxOpen
        {
            get
            {
                try
                {
                    return ROMDatabaseProxy.Instance.IsWxOpen;
                }
                catch (Exception ex)
                {
                    // Logs the failure and rethrows, so callers still see the exception.
                    LogUtil.Error("获取微餐厅是否开启：", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        ///取会员卡信息。
        /// </summary>
        /// <param name="cardId">会员ID</param>
        /// <returns></returns>
        public MemberCardViewModel GetMemberInfoByCardId(int cardId)
        {
            MemberCardViewModel member = ROMMemberProxy.Instance.GetMemberInfoByCardId(cardId);
            // A missing card becomes a BusinessException instead of a null return, so callers
            // never receive null.
            if (member == null)
            {
                throw new Evt.Framework.Common.BusinessException("会员卡不存在或卡状态异常！");
            }

            return member;
        }


        /// <summary>
        /// 检查会员卷信息。
        /// </summary>
        /// <param name="memberId">会员ID</param>
        /// <param name="consumptionId">消费单ID</param>
        /// <returns></returns>
        public List<TickPaymentModel> GetVerifyTicketsByMemberId(uint memberId, long consumptionId)
        {
            List<TickPaymentModel> tickets = new List<TickPaymentModel>();

            List<TickPaymentModel> alltickets = ROMTicketProxy.Instance.GetVerifyTicketsByMemberId(memberId, consumptionId);

            // Splits the tickets at today's date; a ticket expiring today still counts as usable.
            List<TickPaymentModel> noEffectTickets = alltickets.FindAll(o => o.ExpriedDate < RMSDateTime.Now.Date);
            List<TickPaymentModel> effectTickets = alltickets.FindAll(o => o.ExpriedDate >= RMSDateTime.Now.Date);

            effectTickets = effectTickets.OrderBy(o => o.ExpriedDate).ToList();
            noEffectTickets = noEffectTickets.OrderBy(o => o.ExpriedDate).ToList();

            // Usable tickets come first and expired ones after, each group ordered by earliest
            // expiry; e.g. with today the 10th, expiries on the 5th, 12th and 11th come out as
            // 11th, 12th, 5th.
            tickets.AddRange(effectTickets);
            tickets.AddRange(noEffectTickets);

            return tickets;
        }
    }
}
