/*
 * Stores and removes hang_order_dish rows, each holding a content string for an order under a hang
 * type. Create inserts a row with a snowflake id and status 1, and GetByOrderId returns only
 * status-1 rows. Both delete methods remove rows outright instead of changing status_code.
 */
using DALLALIN.RMS.DTO;
using System.Collections.Generic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure.Util;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Data.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    public class HangOrderDishBiz : BaseBiz
    {
        private static object obj = new object();
        private static HangOrderDishBiz _instance = null;
        HangOrderDishBiz()
        { }
        public static HangOrderDishBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new HangOrderDishBiz();
                    }
                }
                return _instance;
            }
        }

        public List<HangOrderDishInfo> GetByOrderId(long orderId)
        {
            string sql = $"SELECT * FROM hang_order_dish WHERE order_id={orderId} AND status_code=1";

            return GetRepository<HangOrderDishInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// hangType defaults to 1, and the content string is stored as given.
        /// </summary>
        public void Create(string content, long orderId, int createdBy, int hangType = 1)
        {
            var model = new HangOrderDishInfo
            {
                CreatedBy = createdBy,
                CreatedOn = RMSDateTime.Now,
                HangContent = content,
                HangOrderDishId = SnowFlakeUtil.GetId(),
                HangType = hangType,
                OrderId = orderId,
                StatusCode = 1
            };

            GetRepository< HangOrderDishInfo>().Create(model);

        }

        public void Delete(long hangOrderDishId)
        {
            string sql = $"DELETE FROM hang_order_dish WHERE hang_order_dish_id={hangOrderDishId};";

            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// A null or empty list returns without touching the database, so an IN clause with nothing
        /// inside is never built. Ids 5 and 9, for example, give IN (5,9).
        /// </summary>
        public void DeleteByOrderId(List<long> orderIds)
        {
            if (orderIds == null || orderIds.Count == 0)
            {
                return;
            }

            string sql = $"DELETE FROM hang_order_dish WHERE order_id IN ({string.Join(",", orderIds)});";

            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

    }
}
