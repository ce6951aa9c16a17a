/*
 * Serves the active time-charge offers and their detail rules from a cache, loading each list from
 * the database on a miss. The offer list and the detail list each have their own cache entry,
 * named by the two properties. FindTimeChargeOfferDetailById searches the offer list, and
 * FindTimeChargeOfferDTOs groups the details under each offer.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 时间计费套餐
    /// </summary>
    public class TimeChargeOfferBiz : BaseBiz
    {
        private static readonly object obj = new object();

        private static TimeChargeOfferBiz _instance;
        /// <summary>
        /// Double-checked locking around the single shared instance.
        /// </summary>
        public static TimeChargeOfferBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TimeChargeOfferBiz();
                        }
                    }
                }

                return _instance;
            }
        }
        private TimeChargeOfferBiz()
        {
        }

        /// <summary>
        /// 时间计费套餐表缓存名称
        /// </summary>
        public string TimeChargeOfferTableCache
        {
            get
            {
                // Cache key under which FindTimeChargeOfferList stores the offer list.
                return "bm_time_charge_offer";
            }
        }

        /// <summary>
        /// 时间计费套餐详情缓存名称
        /// </summary>
        public string TimeChargeOfferDetailsTableCache
        {
            get
            {
                // Cache key under which FindTimeChargeOfferDetailsList stores the detail list.
                return "bm_time_charge_offer_details";
            }
        }

        /// <summary>
        /// 查询所有时间计费
        /// </summary>
        /// <returns></returns>
        public List<TimeChargeOfferInfo> FindTimeChargeOfferList()
        {
            var models = GetFromCache<List<TimeChargeOfferInfo>>(TimeChargeOfferTableCache);
            // A null from the cache is treated as a miss and triggers the database load.
            if (models == null)
            {
                var conditions = new RMS.Infrastructure.ORM.ConditionCollection();
                //只展示上架中的时间计费
                conditions.Add(new RMS.Infrastructure.ORM.Condition(TimeChargeOfferInfo._.StatusCode, (int)StatusCodeEnum.Normal));
                // Only rows with StatusCode equal to StatusCodeEnum.Normal are cached, so offers of
                // any other status are never returned from here.
                models = GetRepository<TimeChargeOfferInfo>().ListModel(conditions);

                SetCacheValue(TimeChargeOfferTableCache, models);
            }

            return models;
        }

        /// <summary>
        /// 查询所有时间计费详情规则
        /// </summary>
        /// <returns></returns>
        public List<TimeChargeOfferDetailsInfo> FindTimeChargeOfferDetailsList()
        {
            var models = GetFromCache<List<TimeChargeOfferDetailsInfo>>(TimeChargeOfferDetailsTableCache);
            if (models == null)
            {
                var conditions = new RMS.Infrastructure.ORM.ConditionCollection();
                //只展示上架中的时间计费规则详情
                conditions.Add(new RMS.Infrastructure.ORM.Condition(TimeChargeOfferDetailsInfo._.StatusCode, (int)StatusCodeEnum.Normal));
                models = GetRepository<TimeChargeOfferDetailsInfo>().ListModel(conditions);
                // Sorting happens before caching, so every later read from the cache gets the
                // details already in SortIndex order.
                models = models.OrderBy(o => o.SortIndex).ToList();

                SetCacheValue(TimeChargeOfferDetailsTableCache, models);
            }

            return models;
        }

        /// <summary>
        /// 获取时间计费详情
        /// </summary>
        /// <param name="timeChargeOffierId"></param>
        /// <returns></returns>
        public TimeChargeOfferInfo FindTimeChargeOfferDetailById(int timeChargeOffierId)
        {
            // Loads the offer list into the cache when it is empty or expired.
            var models = FindTimeChargeOfferList();
            if(models != null)
            {
                // Returns null when no active offer has that id.
                return models.Find(x=>x.TimeChargeOfferId == timeChargeOffierId);
            }

            return null;
        }

        /// <summary>
        /// 合并查询所有时间计费
        /// </summary>
        /// <returns></returns>
        public List<TimeChargeOfferDTO> FindTimeChargeOfferDTOs()
        {
            var offers = FindTimeChargeOfferList();
            var offerDetails = FindTimeChargeOfferDetailsList();

            var dtos = new List<TimeChargeOfferDTO>();
            foreach (var offer in offers)
            {
                var dto = new TimeChargeOfferDTO();
                dto.Offer = offer;
                // FindAll keeps list order, so each offer's details stay in SortIndex order. An
                // offer with no details gets an empty list, and details whose offer is not active
                // are left out.
                dto.Details = offerDetails.FindAll(m=>m.TimeChargeOfferId == offer.TimeChargeOfferId);

                dtos.Add(dto);
            }
            
            return dtos;
        }

    }
}
