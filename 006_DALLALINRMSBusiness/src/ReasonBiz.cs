/*
 * Provides reason records by id, by text and type, or by type, all filtered from one cached list
 * held by a lazily created singleton. FindReasonList() loads Normal-status reasons ordered by
 * ReasonSerial, drops any whose ReasonType is not a defined ReasonType value, and caches the
 * result; every other method searches that list. GetFreeOrReturnReason joins it with the operation
 * authorizer records that OrderBiz returns for an order dish to build one display string.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;


namespace DALLALIN.RMS.Business
{
    public class ReasonBiz : BaseBiz
    {
        #region single way

        private static ReasonBiz _instance;

        private static readonly object obj = new object();

        public static ReasonBiz Instance
        {
            get
            {
                // Double-checked locking so concurrent first callers share a single instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ReasonBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Overrides the base cache key name with the value of _cacheKey, "reason".
        /// </summary>
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        private string _cacheKey = "reason";

        #endregion

        private ReasonBiz() { }

        /// <summary>
        /// 查询原因
        /// </summary>
        /// <returns></returns>
        public List<ReasonInfo> FindReasonList(ReasonType reasonType)
        {
            var result = FindReasonList();
            // A null full list gives an empty list, so this overload never returns null.
            if (result != null)
            {
                return result.FindAll(o => o.ReasonType == (int)reasonType);
            }
            else
            {
                return new List<ReasonInfo>();
            }
        }

        /// <summary>
        /// 查询所有原因
        /// </summary>
        /// <returns></returns>
        public List<ReasonInfo> FindReasonList()
        {
            var result = GetFromCache<List<ReasonInfo>>();
            // Only null counts as a cache miss; a cached empty list is returned without querying.
            if (result == null)
            {
                var condition = new ConditionCollection();
                condition.Add(new Condition(ReasonInfo.FieldStatusCode, (int)StatusCodeEnum.Normal));
                OrderByCollection orderby = new OrderByCollection();
                orderby.Add(ReasonInfo.FieldReasonSerial, SortTypeEnum.ASC);

                result = GetRepository<ReasonInfo>().ListModel(condition, orderBy: orderby);

                // Collects every defined ReasonType value as an int so rows with a stored type
                // outside the enum can be removed before caching.
                Array arrType = Enum.GetValues(typeof(ReasonType));
                var reasonTypes = new List<int>();
                foreach (var t in arrType)
                {
                    reasonTypes.Add((int)t);
                }


                // For example, a row whose ReasonType is not a ReasonType value is dropped here
                // and never reaches any lookup.
                result = result.FindAll(o => reasonTypes.Exists(t => t == o.ReasonType));

                SetCacheValue(result);
            }

            return result;
        }

        /// <summary>
        /// 根据原因id获取原因
        /// </summary>
        /// <returns></returns>
        public ReasonInfo GetReasonById(int reasonId)
        {
            // Returns null when no cached reason has that id.
            return FindReasonList().Find(o => o.ReasonId == reasonId);
        }

        public ReasonInfo GetReasonByText(string text, ReasonType type)
        {
            // Blank or whitespace text returns null without reading the list; otherwise the
            // trimmed text must equal Reason exactly and the type must match.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            text = text.Trim();
            return FindReasonList().Find(o => o.Reason == text && o.ReasonType == (int)type);
        }

        /// <summary>
        /// 根据原因id获取原因
        /// </summary>
        /// <returns></returns>
        public string GetReasonTextById(int reasonId)
        {
            var reason = GetReasonById(reasonId);
            if (reason != null)
            {
                return reason.Reason;
            }

            // Returns an empty string rather than null when the id is not found.
            return string.Empty;
        }

        /// <summary>
        /// 获取点单，退菜原因
        /// </summary>
        /// <param name="orderDishId"></param>
        /// <returns></returns>
        public string GetFreeOrReturnReason(long orderDishId)
        {
            var reasonList = ReasonBiz.Instance.FindReasonList();
            var arrReasons = new List<string>();
            var authorizerList = OrderBiz.Instance.FindOperationAuthorizersByOrderDishId(orderDishId);
            // If either list is null the loop is skipped and the result is an empty string.
            if (authorizerList != null && reasonList != null)
            {
                //点单，退名
                authorizerList = authorizerList.FindAll(o => o.OperationType == (int)OperationAuthoredType.Present || o.OperationType == (int)OperationAuthoredType.Return);

                authorizerList.ForEach(o =>
                {
                    // Entries whose reason id is missing from the cached list, or whose reason
                    // text is empty, are skipped.
                    var reason = reasonList.Find(r => r.ReasonId == o.OperationReasonId);
                    if (reason != null && !string.IsNullOrEmpty(reason.Reason))
                    {
                        arrReasons.Add(reason.Reason);
                    }
                });
            }

            // For example, matching reasons "A" and "B" give "A/B"; no matches give "".
            return string.Join("/", arrReasons);
        }
    }
}
