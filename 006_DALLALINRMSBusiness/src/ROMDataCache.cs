/*
 * Keeps member cards, payment tickets, credit customers and credit customer users in the
 * process-wide MemoryCache, each under a string key built from a type prefix plus ids. Every Set
 * method builds the key from the object, drops any old entry and stores the object with an
 * absolute expiry TimeOut minutes after RMSDateTime.Now. Every Get method rebuilds the key from
 * ids and returns the cached object or null. Member cards are also written to a database cache
 * through MemberBiz, and CheckAndUpdateMemberCache compares that stored copy with a new card to
 * decide whether to reload member info.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Runtime.Caching;
using System;
using DALLALIN.RMS.DTO.DataDTO;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 业务缓存
    /// </summary>
    public static class ROMDataCache
    {

        /// <summary>
        /// This is the shared MemoryCache.Default instance, so other users of the default cache
        /// share it, and the prefixes keep these keys apart.
        /// </summary>
        private static ObjectCache _cache = MemoryCache.Default;
        /// <summary>
        /// The unit is minutes, because every Set passes it to AddMinutes, so entries expire two
        /// hours after they are stored.
        /// </summary>
        private const int TimeOut = 120;
        private const string MemeberCachePrefix = "MEMBER_CACHE_";
        private const string TicketCachePrefix = "TICKET_CACHE_";
        private const string CreditCustomerCachePrefix = "CREDIT_CUSTOMER_CACHE_";
        private const string CrditCustomerUserCachePrefix = "CREDIT_CUSTOMER_USER_CACHE_";

        /// <summary>
        /// This lookup key is built from the card id alone, e.g. id 15 gives MEMBER_CACHE_15.
        /// </summary>
        private static string GetMemberCardCacheKey(int cardId)
        {
            return MemeberCachePrefix + cardId.ToString();
        }

        /// <summary>
        /// The storage key is the id followed directly by card.MC with no separator, e.g. id 15 and
        /// MC "A1" give MEMBER_CACHE_15A1. A null card yields an empty key, which callers treat as
        /// "do not cache".
        /// </summary>
        private static string GetMemberCardCacheKey(MemberCardViewModel card)
        {
            if (card == null)
            {
                return string.Empty;
            }
            return MemeberCachePrefix + card.MemberCardId.ToString() + card.MC;
        }

        /// <summary>
        /// The memory cache is written only when a key can be built, but WriteMemberCardToDbCache
        /// is called in every case.
        /// </summary>
        public static void SetMemberCard(MemberCardViewModel card)
        {
            string key = GetMemberCardCacheKey(card);
            if (!string.IsNullOrWhiteSpace(key))
            {
                _cache.Remove(key);
                _cache.Set(key, card, new DateTimeOffset(RMSDateTime.Now.AddMinutes(TimeOut)));
            }

            // 同时修改数据库缓存
            MemberBiz.Instance.WriteMemberCardToDbCache(card);
        }

        /// <summary>
        /// 如果修改卡号 导致更换会员，需更新缓存数据，重新查询
        /// 因为没有登陆态的情况下， 没有判断
        /// </summary>
        /// <param name="newCard"></param>
        public static void CheckAndUpdateMemberCache(MemberCardViewModel newCard)
        {
            // A null card is ignored; otherwise the copy held in the database cache is fetched by
            // card id, with an empty string as the second argument.
            if (newCard != null)
            {
                MemberCardViewModel card = MemberBiz.Instance.GetMemberCardFormDbCache(newCard.MemberCardId, "");
                if (card != null)
                {
                    // 可能需要的数据 修改的条件 
                    if (card.CouponType != newCard.CouponType
                        || card.MemberTypeId != newCard.MemberTypeId
                        || card.MemberId != newCard.MemberId
                        || card.CardLevelId != newCard.CardLevelId)
                    {
                        // A reload happens only when a stored copy exists and coupon type, member
                        // type, member id or card level differ. The returned member info is
                        // discarded here, so any refresh happens inside GetMemberInfoByCardId.
                        ROMMemberProxy.Instance.GetMemberInfoByCardId(newCard.MemberCardId, false);
                    }

                }
            }
        }

        /// <summary>
        /// Returns null when the key is absent or the stored object is not a MemberCardViewModel.
        /// An entry that expires between Contains and the indexer also yields null.
        /// </summary>
        public static MemberCardViewModel GetMemberCard(int cardId)
        {
            string key = GetMemberCardCacheKey(cardId);
            if (_cache.Contains(key))
            {
                return _cache[key] as MemberCardViewModel;
            }
            return null;
        }

        /// <summary>
        /// Ticket keys use only the ticket id, so both overloads give the same key for the same id,
        /// e.g. 42 gives TICKET_CACHE_42.
        /// </summary>
        private static string GetTicketCacheKey(int ticketId)
        {
            return TicketCachePrefix + ticketId.ToString();
        }

        private static string GetTicketCacheKey(TickPaymentModel ticket)
        {
            if (ticket == null)
            {
                return string.Empty;
            }
            return TicketCachePrefix + ticket.TicketId.ToString();
        }

        public static TickPaymentModel GetTicket(int ticketId)
        {
            string key = GetTicketCacheKey(ticketId);
            if (_cache.Contains(key))
            {
                return _cache[key] as TickPaymentModel;
            }
            return null;
        }

        public static void SetTicket(TickPaymentModel ticket)
        {
            string key = GetTicketCacheKey(ticket);
            if (!string.IsNullOrWhiteSpace(key))
            {
                _cache.Remove(key);
                _cache.Set(key, ticket, new DateTimeOffset(RMSDateTime.Now.AddMinutes(TimeOut)));
            }
        }

        /// <summary>
        /// An id of 0 gives an empty key, so nothing is cached. isMember is part of the key, so the
        /// same id with isMember 0 and with 1 are separate entries, e.g. 7 and 1 give
        /// CREDIT_CUSTOMER_CACHE_7_1.
        /// </summary>
        private static string GetCreditCustomerCacheKey(int customerId, int isMember)
        {
            if (customerId == 0)
            {
                return string.Empty;
            }
            return CreditCustomerCachePrefix + customerId.ToString() + "_" + isMember.ToString();
        }

        /// <summary>
        /// This delegates to the id overload, so a customer with Id 0 is handled like a null
        /// customer.
        /// </summary>
        private static string GetCreditCustomerCacheKey(CreditCustomerModel customer)
        {
            if (customer == null)
            {
                return string.Empty;
            }
            return GetCreditCustomerCacheKey(customer.Id, customer.IsMember);
        }

        public static void SetCreditCustomer(CreditCustomerModel customer)
        {
            string key = GetCreditCustomerCacheKey(customer);
            if (!string.IsNullOrWhiteSpace(key))
            {
                _cache.Remove(key);
                _cache.Set(key, customer, new DateTimeOffset(RMSDateTime.Now.AddMinutes(TimeOut)));
            }
        }

        /// <summary>
        /// Must be called with the same isMember value used when the customer was stored, or the
        /// lookup misses.
        /// </summary>
        public static CreditCustomerModel GetCreditCustomer(int customerId, int isMember)
        {
            string key = GetCreditCustomerCacheKey(customerId, isMember);
            if (_cache.Contains(key))
            {
                return _cache[key] as CreditCustomerModel;
            }
            return null;
        }

        /// <summary>
        /// Same scheme as the credit customer keys but with its own prefix, so a user id and a
        /// customer id of equal value never collide.
        /// </summary>
        private static string GetCrditCustomerUserCacheKey(int userId, int isMember)
        {
            if (userId == 0)
            {
                return string.Empty;
            }
            return CrditCustomerUserCachePrefix + userId.ToString() + "_" + isMember.ToString();
        }

        private static string GetCrditCustomerUserCacheKey(MemberCreditorModel user, int isMember)
        {
            if (user == null)
            {
                return string.Empty;
            }
            return GetCrditCustomerUserCacheKey(user.MemberCreditorID, isMember);
        }

        /// <summary>
        /// isMember comes from the caller, not from the model. A null model or a MemberCreditorID
        /// of 0 leaves the cache untouched.
        /// </summary>
        public static void SetCrditCustomerUser(MemberCreditorModel customer, int isMember)
        {

            string key = GetCrditCustomerUserCacheKey(customer, isMember);
            if (!string.IsNullOrWhiteSpace(key))
            {
                _cache.Remove(key);
                _cache.Set(key, customer, new DateTimeOffset(RMSDateTime.Now.AddMinutes(TimeOut)));
            }
        }


        public static MemberCreditorModel GetCrditCustomerUser(int userId, int isMember)
        {
            string key = GetCrditCustomerUserCacheKey(userId, isMember);
            if (_cache.Contains(key))
            {
                return _cache[key] as MemberCreditorModel;
            }
            return null;
        }
    }
}
