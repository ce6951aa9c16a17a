/*
 * Builds POS report data by running SQL through DataManager.IData and aggregating the rows in
 * memory. FindTimeFramePassengerFlow buckets one business date's bills by hour of day.
 * FindBusinessstatistics folds settled and open dining orders into one summary row.
 * FindBookStatistics totals booking amounts per staff name over a date range. The first two take a
 * list of consumption ids that narrows rows in some cases, where an empty list matches no id. The
 * class is a lazily created singleton and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Evt.Framework.Common;

using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class POSReportBiz
    {
        /// <summary>
        /// Lock object that guards the first creation of _instance.
        /// </summary>
        private static readonly object obj = new object();

        private static POSReportBiz _instance;
        public static POSReportBiz Instance
        {
            get
            {
                // Double-checked creation: the inner test stops two threads that both passed the
                // outer test from each building an instance.
                if (_instance==null)
                {
                    lock (obj)
                    {
                        if (_instance==null)
                        {
                            _instance = new POSReportBiz();
                        }
                    }
                }
                return _instance;
            }
        } 
        private POSReportBiz()
        {

        }
         
        /// <summary>
        /// Returns hourly order counts, people and amounts for one business date, with every hour
        /// from 0 to 23 present.
        /// </summary>
        public List<TimeFramePassengerFlowViewModel> FindTimeFramePassengerFlow(DateTime businessDate, bool isDataManage, List<long> dataManageConsumptionIds)
        {
            ParameterCollection parms = new ParameterCollection();
            // The date is bound as a yyyy-MM-dd string and compared with business_date.
            parms.Add("@businessDate", businessDate.ToString("yyyy-MM-dd"));

            string tableName = "consumption";
            string dataManage = "";
            // Any date other than the current business date reads consumption_history. In that
            // case the data-manage filter is the is_b_data flag, and the id list is not used.
            if (businessDate.Date != BusinessSettingBiz.Instance.CurrentBusinessDate.Date)
            {
                tableName = "consumption_history";
                if (isDataManage)
                    dataManage = " AND a.is_b_data = 1";
            }
            else if (isDataManage && dataManageConsumptionIds != null)
            {
                // For the current date the id list applies only when isDataManage is set and the
                // list is not null; a null list leaves the rows unfiltered.
                if (dataManageConsumptionIds.Count > 0)
                {
                    // For example, ids [5, 9] produce " AND a.consumption_id in (5,9)".
                    dataManage = " AND a.consumption_id in (" + string.Join(",", dataManageConsumptionIds) + ")";
                }
                else
                {
                    // An empty IN list would not be valid SQL, so an empty list becomes a test
                    // against id -1 instead.
                    dataManage = " AND a.consumption_id = -1";
                }
            }

            // The hour comes from bill_date when order_property is 3 and from created_on
            // otherwise. Rows with order_property 3 count only at consumption_status 99, while
            // other rows pass through 1=1. Empty consumptions and rows whose status_code is not 1
            // are excluded.
            string sql = string.Format(@"
                        SELECT CASE  WHEN order_property=3 THEN DATE_FORMAT(a.bill_date ,'%H') ELSE DATE_FORMAT(a.created_on ,'%H') END AS Timespan,a.`need_pay_amount` AS TradeMoney, a.people_num AS PeopleNum
                        FROM {0} a 
                        WHERE a.`business_date`=@businessDate AND a.status_code=1 AND a.is_empty_consumption=0 AND (CASE  WHEN order_property=3 THEN consumption_status=99 ELSE 1=1 END) {1} ",tableName,dataManage);

            DataTable dt = DataManager.IData.ExecuteDataTable(sql, parms);
            // Each row becomes an (hour, amount, people) tuple, and the tuples are grouped into a
            // dictionary keyed by hour.
            Dictionary<int, List<(int Timespan, decimal TradeMoney,int PeopleNum)>> dicLst = (from d in dt.AsEnumerable() 
                                                                                         select (
                                                                                             Timespan: TryConvertUtil.ToInt(d["Timespan"]),
                                                                                             TradeMoney: TryConvertUtil.ToDecimal(d["TradeMoney"]),
                                                                                             PeopleNum: TryConvertUtil.ToInt(d["PeopleNum"])
                                                                                         ) into v
                                                                                         group v by v.Timespan into k
                                                                                         select k
                                                                                      ).ToDictionary(k => k.Key, v => v.ToList());

            List<TimeFramePassengerFlowViewModel> lstRst = new List<TimeFramePassengerFlowViewModel>();
            // Each hour becomes one model. For example, two bills at hour 12 with 3 and 2 people
            // and amounts 100 and 50 give OrderCount 2, PeopleNum 5 and TradeMoney 150.
            foreach (var key in dicLst.Keys)
            {
                lstRst.Add(new TimeFramePassengerFlowViewModel()
                {
                    OrderCount = dicLst[key].Count,
                    PeopleNum = dicLst[key].Sum(o => o.PeopleNum),
                    TimeSpan = key,
                    TradeMoney = dicLst[key].Sum(o => o.TradeMoney)
                });
            }
            #region 补全时间段数据
            // Hours with no bills are appended as zero rows, so charts get a value for each hour.
            for (int i = 0; i < 24; i++)
            {
                if (!lstRst.Exists(t => t.TimeSpan == i))
                {
                    lstRst.Add(new TimeFramePassengerFlowViewModel()
                    {
                        TimeSpan = i,
                        TradeMoney = 0,
                        OrderCount = 0,
                        PeopleNum = 0
                    });
                }

            } 
            #endregion
            // Sorting is needed because dictionary order and the padding appended afterwards do
            // not follow the hour.
            return lstRst.OrderBy(o => o.TimeSpan).ToList();
        }

        /// <summary>
        /// Sums current dining_order rows into one summary with no date filter, returned as a
        /// one-element list.
        /// </summary>
        public List<BusinessstatisticsViewModel> FindBusinessstatistics(List<long> dataManageConsumptionIds) {

            string dataManage = "";
            // A null list adds no filter. An empty list becomes a test against id -1, because an
            // empty IN list is not valid SQL.
            if (dataManageConsumptionIds != null)
            {
                if (dataManageConsumptionIds.Count == 0)
                {
                    dataManage = " AND c.consumption_id = -1";
                }
                else
                {
                    dataManage = " AND c.consumption_id in (" + string.Join(",", dataManageConsumptionIds) + ")";
                }
            }

            // The first branch takes settled orders (order_status 99) at need_pay_amount, and only
            // this branch receives the dataManage filter. The second branch takes open orders of
            // order_property 1 at dish_sale_amount and carries service_fee separately. In both
            // branches the c.status_code = 1 test in WHERE keeps only orders that have an active
            // consumption row.
            string selectSql = $@" SELECT 			
	1 AS TotalOrderCou,
	o.need_pay_amount AS TotalAmount,		
	1 AS SettleAccountsCou,
	o.need_pay_amount AS SettleAmount,
	0 AS OpenAccountsCou,
	0 AS OpenAmount,
    0 AS ServiceFee,
	o.people_num AS TotalPeopleNum, 
	o.people_num AS PeopleNum, 
	0 AS UnPeopleNum,
	o.snack_type AS DiningType
 FROM dining_order o 
left join consumption c on o.consumption_id=c.consumption_id
 WHERE o.status_code = 1 AND o.is_empty_consumption=0 AND o.order_status = 99 and c.status_code=1 {dataManage}
 UNION ALL 
 SELECT 
	1 AS TotalOrderCou,
	o.dish_sale_amount AS TotalAmount,		
	0 AS SettleAccountsCou,
	0 AS SettleAmount,
	1 AS OpenAccountsCou,
	o.dish_sale_amount AS OpenAmount,
    o.service_fee AS ServiceFee,
	o.people_num AS TotalPeopleNum, 
	0 AS PeopleNum, 
	o.people_num AS UnPeopleNum,
	o.snack_type AS DiningType
FROM `dining_order` o
left join consumption c on o.consumption_id=c.consumption_id
WHERE o.status_code = 1 AND o.order_status < 99 AND o.is_empty_consumption=0 AND o.order_property=1
and c.status_code=1
"

           
             ;
            DataTable dt = DataManager.IData.ExecuteDataTable(selectSql);

            // ServiceFee is added to TotalAmount and OpenAmount. Settled rows select 0 for it, so
            // only open orders gain it; for example, an open order with dish 200 and fee 20 gives
            // TotalAmount 220 and OpenAmount 220.
            var lstRe = (from d in dt.AsEnumerable()
                       
                       select (TotalOrderCou:TryConvertUtil.ToInt( d["TotalOrderCou"]),
                       TotalAmount:TryConvertUtil.ToDecimal( d["TotalAmount"]) + TryConvertUtil.ToDecimal(d["ServiceFee"]),
                       SettleAccountsCou:TryConvertUtil.ToInt(d["SettleAccountsCou"]),
                       SettleAmount: TryConvertUtil.ToDecimal(d["SettleAmount"]),
                       OpenAccountsCou: TryConvertUtil.ToInt(d["OpenAccountsCou"]),
                       OpenAmount: TryConvertUtil.ToDecimal(d["OpenAmount"])+ TryConvertUtil.ToDecimal(d["ServiceFee"]),
                       TotalPeopleNum: TryConvertUtil.ToInt(d["TotalPeopleNum"]),
                       PeopleNum: TryConvertUtil.ToInt(d["PeopleNum"]),
                       UnPeopleNum: TryConvertUtil.ToInt(d["UnPeopleNum"]),
                       DiningType:TryConvertUtil.ToInt(d["DiningType"])
                       )).ToList();

            // snack_type 3 feeds SendOut, 1 or 4 feeds Room and 2 feeds CustomerTake; any other
            // type counts only in the totals. With no rows, every sum is zero.
            BusinessstatisticsViewModel total = new BusinessstatisticsViewModel()
            {
                TotalOrderCou = lstRe.Sum(d => d.TotalOrderCou),
                TotalPeopleNum = lstRe.Sum(d => d.TotalPeopleNum),
                TotalAmount = lstRe.Sum(d => d.TotalAmount),
                SettleAccountsCou = lstRe.Sum(d => d.SettleAccountsCou),
                SettleAmount = lstRe.Sum(d => d.SettleAmount),
                PeopleNum = lstRe.Sum(d => d.PeopleNum),
                OpenAccountsCou = lstRe.Sum(d => d.OpenAccountsCou),
                OpenAmount = lstRe.Sum(d => d.OpenAmount),
                UnPeopleNum = lstRe.Sum(d => d.UnPeopleNum),
                SendOutCou = lstRe.FindAll(d => d.DiningType == 3).Sum(d => d.TotalOrderCou),
                SendOutAmount = lstRe.FindAll(d => d.DiningType == 3).Sum(d => d.TotalAmount),
                RoomCou = lstRe.FindAll(d => d.DiningType == 1 || d.DiningType == 4).Sum(d => d.TotalOrderCou),
                RoomAmount = lstRe.FindAll(d => d.DiningType == 1 || d.DiningType == 4).Sum(d => d.TotalAmount),
                CustomerTakeCou = lstRe.FindAll(d => d.DiningType == 2).Sum(d => d.TotalOrderCou),
                CustomerTakeAmount = lstRe.FindAll(d => d.DiningType == 2).Sum(d => d.TotalAmount)
            };
            return new List<BusinessstatisticsViewModel>() { total };
        }

        /// <summary>
        /// Totals order amount, present amount and tables per staff for bookings billed between the
        /// two dates, with both dates inclusive.
        /// </summary>
        public List<BookStatisticsViewModel> FindBookStatistics(DateTime startDate, DateTime endDate, string staffSerial)
        {
            // The inner query unions current and history bookings and follows the mapping to
            // orders and consumptions, one row per consumption_id. The outer query drops rows with
            // no linked amount, filters on DATE(bill_date) and groups by staff. {0} receives the
            // optional staff clause.
            string sql = @"SELECT staff_id, staff_name, SUM(need_pay_amount) AS need_pay_amount, SUM(present_amount) AS present_amount, SUM(table_num) AS table_num FROM 
(SELECT c.`consumption_id`, db.staff_id, s.`staff_name`, c.`need_pay_amount`, c.`present_amount`, db.`table_num`, c.`bill_date` FROM `dining_book_order` db
LEFT JOIN `staff` s ON s.`staff_id`=db.`staff_id`
LEFT JOIN `book_order_table_mapping` bm ON bm.`book_order_id`=db.`dining_book_order_id`
LEFT JOIN `dining_order` d ON d.`order_id`=bm.`dining_order_id`
LEFT JOIN `consumption` c ON c.`consumption_id`=d.`consumption_id`
GROUP BY consumption_id
UNION ALL
SELECT c.`consumption_id`, db.staff_id, s.`staff_name`, c.`need_pay_amount`, c.`present_amount`, db.`table_num`, c.`bill_date` FROM `dining_book_order_history` db
LEFT JOIN `staff` s ON s.`staff_id`=db.`staff_id`
LEFT JOIN `book_order_table_mapping` bm ON bm.`book_order_id`=db.`dining_book_order_id`
LEFT JOIN `dining_order_history` d ON d.`order_id`=bm.`dining_order_id`
LEFT JOIN `consumption_history` c ON c.`consumption_id`=d.`consumption_id`
GROUP BY consumption_id) AS t
WHERE need_pay_amount IS NOT NULL AND DATE(`bill_date`) BETWEEN @startDate AND @endDate {0} 
GROUP BY staff_id ORDER BY staff_id";

            ParameterCollection parms = new ParameterCollection();
            parms.Add("@startDate", startDate.ToString("yyyy-MM-dd"));
            parms.Add("@endDate", endDate.ToString("yyyy-MM-dd"));

            string temp = "";
            // staffSerial is compared with staff_name, not with an id; a blank or whitespace value
            // adds no filter.
            if (!string.IsNullOrWhiteSpace(staffSerial))
            {
                parms.Add("@staffSerial", staffSerial);
                temp += " AND staff_name=@staffSerial";
            }
            // Only the fixed clause text is formatted into the SQL; the staff value itself stays a
            // bound parameter.
            sql = string.Format(sql, temp);

            List<BookStatisticsViewModel> presentList = new List<BookStatisticsViewModel>();
            DataTable dt = DataManager.IData.ExecuteDataTable(sql, parms);
            // A null or empty table yields an empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    BookStatisticsViewModel info = new BookStatisticsViewModel();
                    info.SalesMan = TryConvertUtil.ToString(dr["staff_name"]);
                    info.OrderAmount = TryConvertUtil.ToDecimal(dr["need_pay_amount"]);
                    info.PresentMoney = TryConvertUtil.ToDecimal(dr["present_amount"]);
                    info.TableNum = TryConvertUtil.ToInt(dr["table_num"]);
                    presentList.Add(info);
                }
            }
            return presentList;
        }
    }
}
