/*
 * Stores third-party takeout orders booked for a later time in takeout_book so they can be printed
 * ahead of time. Create inserts a row as unprinted (print_status 0) and active (status_code 1).
 * FindEarlyPrintOrderList polls for active, unprinted rows whose early print time has come, and
 * callers write the result back through Update. CancelOrderPrint soft-cancels by setting
 * status_code to 0, which takes the row out of both the poll and IsExist. One lazily created
 * instance is shared through a double-checked lock.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.ThirdTakeout
{
    public class TakeoutBookBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static TakeoutBookBiz _instance = null;
        public static TakeoutBookBiz Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TakeoutBookBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private TakeoutBookBiz()
        {
        }

        /// <summary>
        /// 创建预打印订单
        /// </summary>
        public void Create(DevliveryThirdTakeoutType thirdTakeType,string thirdOrderId,DateTime bookTime,DateTime earlyPrintTime,string orderJson)
        {
            // RealPrintTime starts at DateTime.MinValue and RmsOrderId at 0, and the raw
            // third-party order JSON is kept in ThidOrderJson.
            TakeoutBookInfo model = new TakeoutBookInfo
            {
                ThirdTakeoutType=(int)thirdTakeType,
                ThirdOrderId=thirdOrderId,
                BookTime=bookTime,
                EarlyPrintTime=earlyPrintTime,
                PrintStatus=0,
                RealPrintTime=DateTime.MinValue,
                RmsOrderId=0,
                ThidOrderJson= orderJson,
                StatusCode=1
            };
            GetRepository<TakeoutBookInfo>().Create(model);
        }

        /// <summary>
        /// 查询预打印订单
        /// </summary>
        public List<TakeoutBookInfo> FindEarlyPrintOrderList(DevliveryThirdTakeoutType thirdTakeType)
        {
            // Returns at most 10 rows per call. There is no ORDER BY, so which due rows come back
            // first is up to the database, and the due time is checked against the database
            // server's now(), not the local clock.
            string sql= $"select * From takeout_book where third_takeout_type={(int)thirdTakeType} and print_status=0 and early_print_time<=now() and status_code = 1 limit 10;";
            return GetRepository<TakeoutBookInfo>().ListModelBySql(sql);
        }
        /// <summary>
        /// 更新预打印订单
        /// </summary>
        public void Update(TakeoutBookInfo model)
        {
            GetRepository<TakeoutBookInfo>().Update(model);
        }

        /// <summary>
        /// 取消门店预打印订单
        /// </summary>
        public void CancelOrderPrint(DevliveryThirdTakeoutType thirdTakeType,string thirdOrderId)
        {
            // The id is escaped because it is placed inside a quoted SQL literal. A null id
            // interpolates as nothing, so the condition becomes third_order_id = ''.
            string safeOrderId = thirdOrderId == null ? null : MySqlHelper.EscapeString(thirdOrderId);
            // Every row matching the type and id is marked inactive, printed or not, and no row is
            // deleted.
            string sql= $"update takeout_book set status_code = 0 where third_takeout_type={(int)thirdTakeType} and third_order_id = '{safeOrderId}';";
            DataManager.IData.ExecuteNonQuery(sql);
        }
        
        /// <summary>
        /// 查询预打印订单是否存在
        /// </summary>
        public bool IsExist(DevliveryThirdTakeoutType thirdTakeType, string thirdOrderId)
        {
            string safeOrderId = thirdOrderId == null ? null : MySqlHelper.EscapeString(thirdOrderId);
            // Only active rows are counted, so a cancelled order reads as not existing.
            string sql = $"select count(1) from takeout_book where third_takeout_type={(int)thirdTakeType} and third_order_id = '{safeOrderId}' and status_code = 1;";
            int count= Convert.ToInt32(DataManager.IData.ExecuteScalar(sql));
            return count > 0;
        }

    }
}
