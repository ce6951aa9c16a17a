/*
 * Works out how many units have already been given away for each promotion detail id. It runs one
 * batch of two grouped queries and merges their results into a single list of (detail id,
 * quantity) tuples. The first query sums requested minus returned quantities from
 * order_dish_request_mapping. The second sums free dishes from order_dish. Callers reach it
 * through the lazily created Instance singleton.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class OrderDishRequestMappingBiz
    {
        /// <summary>
        /// Lock object for the singleton; it is only taken when no instance exists yet.
        /// </summary>
        private static readonly object obj = new object();

        private static OrderDishRequestMappingBiz _instance;
        public static OrderDishRequestMappingBiz Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists, and the inner
                // check stops two threads that waited on the lock from each creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OrderDishRequestMappingBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private OrderDishRequestMappingBiz()
        {
        }

        /// <summary>
        /// 获取活动关联已赠送数量
        /// </summary>
        public List<System.Tuple<long, decimal>> GetPromotionHasGiveQtys(List<long> promotionDtlIds)
        {
            // An empty id list returns an empty result without a database call, which also keeps
            // an empty IN () out of the SQL.
            if (promotionDtlIds.Count ==0)
            {
                return new List<System.Tuple<long, decimal>>();
            }

            // Both statements keep only rows with extend_item_type 1, status_code 1 and a positive
            // quantity. Ids with no matching rows in either table are missing from the result
            // rather than returned with zero.
            var sql = string.Format(@"
SELECT SUM(request_num-return_request_num) AS qty,extend_item_id AS detail_id FROM `order_dish_request_mapping`
WHERE request_num>0 AND  `extend_item_id` IN({0}) AND `extend_item_type` = 1 AND status_code=1
GROUP BY extend_item_id;
SELECT SUM(dish_num) AS qty,extend_item_id AS detail_id FROM `order_dish`
WHERE dish_num>0 AND  `extend_item_id` IN({0})  AND `extend_item_type` = 1 AND status_code=1 AND is_free_dish=1
GROUP BY extend_item_id;
", string.Join<long>(",", promotionDtlIds));

            DataSet ds = Infrastructure.DbUtil.DataManager.IData.ExecuteDataSet(sql, false);
            List<System.Tuple<long, decimal>> list = new List<Tuple<long, decimal>>();
            // Columns are read by position, so the SELECT order must stay qty first and detail_id
            // second.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                list.Add(new System.Tuple<long, decimal>(row[1].ToLong(), row[0].ToDecimal()));
            }
            foreach (DataRow row in ds.Tables[1].Rows)
            {
                var tempItemId = row[1].ToLong();
                // Tuples are immutable, so a match is removed and re-added with the summed
                // quantity, which moves it to the end of the list. For example, mapping qty 2 and
                // free-dish qty 3 for id 7 give (7, 5).
                if (list.Exists(o => o.Item1 == tempItemId))
                {
                    var tempItem = list.Find(o => o.Item1 == tempItemId);
                    var tempQty = tempItem.Item2;
                    list.Remove(tempItem);
                    list.Add(new System.Tuple<long, decimal>(row[1].ToLong(), row[0].ToDecimal()+ tempQty));
                }
                else
                {
                    list.Add(new System.Tuple<long, decimal>(row[1].ToLong(), row[0].ToDecimal()));
                }
            }
            return list;
        }
    }
}
