/*
 * Checks that a shop's closed-day data agrees with itself and with the online store over a date
 * range, logging the consumption ids whose totals disagree. One shared instance is built lazily
 * behind a double-checked lock. CompareDaySettlement runs pairs of SQL aggregations, maps each
 * result table into lists of anonymous rows and compares sums in memory, first over all bills and
 * then bill by bill. Section 1 reads live or "_history" tables depending on the end date. Section
 * 2 always reads local history tables and compares them with the merchant's remote schemas,
 * matching bills by consumption id.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.Consumption;
using DALLALIN.RMS.DTO.Report;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;

namespace DALLALIN.RMS.Business
{
	/// <summary>
	/// 本地工具类业务对象
	/// </summary>
	public class LocalToolBiz : BaseBiz
	{
        #region 实例化
        /// <summary>
        /// Private so that the Instance property is the only way to get an object.
        /// </summary>
        private LocalToolBiz()
        {
        }
        /// <summary>
        /// Lock target shared by every caller of Instance, so that only one thread at a time can
        /// run the creation branch.
        /// </summary>
        private static object obj = new object();
        /// <summary>
        /// Stays null until Instance is first read, and is then reused for the life of the process.
        /// </summary>
        private static LocalToolBiz _instance = null;
        public static LocalToolBiz Instance
        {
            get
            {
                // This outer check lets later calls return without taking the lock once the
                // instance exists.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // This second check is needed because a thread that waited on the lock may
                        // find that another thread has already created the instance.
                        if (_instance == null)
                        {
                            _instance = new LocalToolBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

         /// <summary>
         /// 检闭店数据一致性
         /// </summary>
         /// <param name="beginDate"></param>
         /// <param name="endDate"></param>
        public void CompareDaySettlement(DateTime beginDate, DateTime endDate)
        {
            // The merchant code becomes part of the remote schema names in section 2
            // (`{merchantCode}_pos`, `{merchantCode}_baseinfo`), and createdOrg limits the remote
            // rows to this shop.
            string merchantCode = ShopConfig.Instance.MerchantCode;
            int createdOrg = ShopConfig.Instance.ShopOrg;
            DateTime currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            string sufHistory = "";
            // DateTime equality includes the time of day, so only an exact match with the current
            // business date keeps the live tables; any other end date switches all section 1
            // tables to their "_history" versions.
            if (endDate != currentBusinessDate)
            {
                sufHistory = "_history";
            }
            string strSql = "";

            #region 1.按账单比较

            #region 1.1账单菜品金额比较

            #region 1.1.1 非结账汇总
            // Gets the amounts stored on each bill header with status_code 1, giving one row per
            // joined dining order. The dates are inserted with DateTime's default string form, so
            // their text follows the current culture.
            strSql = $@"
                        SELECT
                        c.consumption_id,
                        c.dish_sale_amount,
                        c.dish_org_sale_amount,
                        c.sale_income,
                        c.service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1";
            // Each DataRow is projected into an anonymous row with the same five fields as dataB,
            // so both lists can be summed field by field.
            var dataA = DbUtil.DataManager.IData.ExecuteDataTable(strSql).AsEnumerable().Select(x =>
            {
                return new
                {
                    consumption_id = TryConvertUtil.ToLong(x["consumption_id"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();
            // Gets the same four amounts from the dish lines of the same bills, only for
            // dish_property 1 or 5. actual_income is aliased as sale_income so that it lines up
            // with the header's field.
            strSql = $@"
                        SELECT
                        c.consumption_id,
                        od.dish_sale_amount,
                        od.dish_org_sale_amount,
                        od.actual_income as sale_income,
                        od.service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        INNER JOIN order_dish{sufHistory} od ON od.dining_order_id=o.order_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1
                        and od.dish_property in(1,5)
                        ";
            DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(strSql);
            var dataB = dt.AsEnumerable().Select(x =>
            {
                return new
                {
                    consumption_id = TryConvertUtil.ToLong(x["consumption_id"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();

            // The per-bill scan runs only when the grand totals differ. For example, if bill 10
            // has a header of 50 and lines of 30+20, and bill 11 has a header of 40 but lines of
            // only 35, the totals are 90 against 85 and "订单:11不一致" is logged.
            if (dataA.Sum(x => x.dish_org_sale_amount) != dataB.Sum(x => x.dish_org_sale_amount))
            {
                //查询哪一条账单数据不一致
                dataA.ForEach(c =>
                {
                    // A header with no matching lines gives an empty list whose sum is 0, so it is
                    // logged whenever its own amount is not 0. Lines whose bill is missing from
                    // dataA are never visited, because the loop walks dataA.
                    var y = dataB.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.dish_org_sale_amount != y.Sum(z => z.dish_org_sale_amount))
                    {
                        // The message is the same for all four amount checks, so the log shows
                        // which bill differs but not which amount.
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            // Same two-level check as above, for dish_sale_amount.
            if (dataA.Sum(x => x.dish_sale_amount) != dataB.Sum(x => x.dish_sale_amount))
            {
                //查询哪一条账单数据不一致
                dataA.ForEach(c =>
                {
                    var y = dataB.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.dish_sale_amount != y.Sum(z => z.dish_sale_amount))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }

            // Same check for sale_income, compared with the lines' actual_income.
            if (dataA.Sum(x => x.sale_income) != dataB.Sum(x => x.sale_income))
            {
                //查询哪一条账单数据不一致
                dataA.ForEach(c =>
                {
                    var y = dataB.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.sale_income != y.Sum(z => z.sale_income))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }

            // Same check for service_fee.
            if (dataA.Sum(x => x.service_fee) != dataB.Sum(x => x.service_fee))
            {
                //查询哪一条账单数据不一致
                dataA.ForEach(c =>
                {
                    var y = dataB.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.service_fee != y.Sum(z => z.service_fee))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            #endregion

            #region 1.1.2 结账后汇总
            // The GROUP BY gives one summed row per bill over the dish lines with dish_property 1
            // or 5.
            strSql = $@"
                        SELECT
                        c.consumption_id,
                        sum(od.dish_sale_amount) as dish_sale_amount,
                        sum(od.dish_org_sale_amount) as dish_org_sale_amount,
                        sum(od.actual_income) as sale_income,
                        sum(od.service_fee) as service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        INNER JOIN order_dish{sufHistory} od ON od.dining_order_id=o.order_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1
                        and od.dish_property in(1,5)
                        group by c.consumption_id";
            var data1 = DbUtil.DataManager.IData.ExecuteDataTable(strSql).AsEnumerable().Select(x =>
            {
                return new
                {
                    consumption_id = TryConvertUtil.ToLong(x["consumption_id"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();
            // Same per-bill totals, but over dish_property 1 or 2. Lines with property 1 count on
            // both sides, so a difference comes only from the property 5 lines against the
            // property 2 lines.
            strSql = $@"
                        SELECT
                        c.consumption_id,
                        sum(od.dish_sale_amount) as dish_sale_amount,
                        sum(od.dish_org_sale_amount) as dish_org_sale_amount,
                        sum(od.actual_income) as sale_income,
                        sum(od.service_fee) as service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        INNER JOIN order_dish{sufHistory} od ON od.dining_order_id=o.order_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1
                        and od.dish_property in(1,2)
                        group by c.consumption_id";
            DataTable dt1 = DbUtil.DataManager.IData.ExecuteDataTable(strSql);
            var data1B = dt1.AsEnumerable().Select(x =>
            {
                return new
                {
                    consumption_id = TryConvertUtil.ToLong(x["consumption_id"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();
            // Because both lists are grouped by consumption_id, FindAll below returns at most one
            // row. For example, bill 7 with property 1 lines of 100 and a property 5 line of 10
            // but no property 2 line gives 110 against 100, and is logged.
            if (data1.Sum(x => x.dish_org_sale_amount) != data1B.Sum(x => x.dish_org_sale_amount))
            {
                //查询哪一条账单数据不一致
                data1.ForEach(c =>
                {
                    // A bill that has only property 5 lines beyond property 1 is missing from
                    // data1B when it has no property 1 line, so it compares against 0.
                    var y = data1B.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.dish_org_sale_amount != y.Sum(z => z.dish_org_sale_amount))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            // Same comparison for dish_sale_amount.
            if (data1.Sum(x => x.dish_sale_amount) != data1B.Sum(x => x.dish_sale_amount))
            {
                //查询哪一条账单数据不一致
                data1.ForEach(c =>
                {
                    var y = data1B.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.dish_sale_amount != y.Sum(z => z.dish_sale_amount))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            // Same comparison for sale_income.
            if (data1.Sum(x => x.sale_income) != data1B.Sum(x => x.sale_income))
            {
                //查询哪一条账单数据不一致
                data1.ForEach(c =>
                {
                    var y = data1B.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.sale_income != y.Sum(z => z.sale_income))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            // Same comparison for service_fee.
            if (data1.Sum(x => x.service_fee) != data1B.Sum(x => x.service_fee))
            {
                //查询哪一条账单数据不一致
                data1.ForEach(c =>
                {
                    var y = data1B.FindAll(z => z.consumption_id == c.consumption_id);
                    if (c.service_fee != y.Sum(z => z.service_fee))
                    {
                        LogUtil.Info($"订单:{c.consumption_id}不一致");
                    }
                });
            }
            #endregion

            #endregion

            #region 1.2账单大类金额比较

            #region 1.2.1 非结账汇总
            // Totals dish lines by dish type for dish_property 1 or 5. dish and dish_type carry no
            // history suffix. The inner join to the parent type drops lines whose type has no
            // parent row.
            strSql = $@"
                        SELECT
                        dt.dish_type_id,
                        dt.dish_type_name,
                        sum(od.dish_sale_amount) as dish_sale_amount,
                        sum(od.dish_org_sale_amount) as dish_org_sale_amount,
                        sum(od.actual_income) as sale_income,
                        sum(od.service_fee) as service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        INNER JOIN order_dish{sufHistory} od ON od.dining_order_id=o.order_id
                        INNER JOIN dish d ON od.dish_id=d.dish_id
                        INNER JOIN dish_type dt ON d.dish_type_id=dt.dish_type_id
                        INNER JOIN dish_type dt_big ON dt_big.dish_type_id=dt.parent_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1
                        and od.dish_property in(1,5)
                        group by dt.dish_type_id";
            // dish_type_id is read as an int here, unlike the long ids used for bills.
            var data2 = DbUtil.DataManager.IData.ExecuteDataTable(strSql).AsEnumerable().Select(x =>
            {
                return new
                {
                    dish_type_id = TryConvertUtil.ToInt(x["dish_type_id"]),
                    dish_type_name = TryConvertUtil.ToString(x["dish_type_name"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();
            // The same per-type totals for dish_property 1 or 2, with the same joins and filters.
            strSql = $@"
                        SELECT
                        dt.dish_type_id,
                        dt.dish_type_name,
                        sum(od.dish_sale_amount) as dish_sale_amount,
                        sum(od.dish_org_sale_amount) as dish_org_sale_amount,
                        sum(od.actual_income) as sale_income,
                        sum(od.service_fee) as service_fee
                        FROM consumption{sufHistory} c
                        INNER JOIN dining_order{sufHistory} o ON c.consumption_id=o.consumption_id
                        INNER JOIN order_dish{sufHistory} od ON od.dining_order_id=o.order_id
                        INNER JOIN dish d ON od.dish_id=d.dish_id
                        INNER JOIN dish_type dt ON d.dish_type_id=dt.dish_type_id
                        INNER JOIN dish_type dt_big ON dt_big.dish_type_id=dt.parent_id
                        WHERE c.business_date BETWEEN '{beginDate}' AND '{endDate}' AND c.status_code=1
                        and od.dish_property in(1,2)
                        group by dt.dish_type_id";
            var data2B = DbUtil.DataManager.IData.ExecuteDataTable(strSql).AsEnumerable().Select(x =>
            {
                return new
                {
                    dish_type_id = TryConvertUtil.ToInt(x["dish_type_id"]),
                    dish_type_name = TryConvertUtil.ToString(x["dish_type_name"]),
                    dish_sale_amount = TryConvertUtil.ToDecimal(x["dish_sale_amount"]),
                    dish_org_sale_amount = TryConvertUtil.ToDecimal(x["dish_org_sale_amount"]),
                    sale_income = TryConvertUtil.ToDecimal(x["sale_income"]),
                    service_fee = TryConvertUtil.ToDecimal(x["service_fee"])
                };
            }).ToList();
            #endregion

            #endregion

            #endregion

            #region 2.线上线下账单比较
            // Always reads the local _history tables, whatever sufHistory is. It filters only by
            // business date, formatted as yyyy-MM-dd, with no status filter. The `#` line is a
            // MySQL comment, so the dish type name is not selected and the result has one summed
            // row per bill.
            strSql = $@"
SELECT 
c.consumption_id,
#dt_big.dish_type_name,
SUM(od.dish_sale_amount) dish_sale_amount
FROM consumption_history c 
INNER JOIN dining_order_history o ON c.consumption_id=o.consumption_id
INNER JOIN order_dish_history od ON o.order_id=od.dining_order_id
INNER JOIN dish d ON od.dish_id=d.dish_id
INNER JOIN dish_type dt ON d.dish_type_id=dt.dish_type_id
INNER JOIN dish_type dt_big ON dt_big.dish_type_id=dt.parent_id
WHERE c.business_date between '{beginDate.ToString("yyyy-MM-dd")}' and '{endDate.ToString("yyyy-MM-dd")}'
GROUP BY c.consumption_id";
            // Runs on the local data manager, the same one used in section 1.
            DataTable dtOffline = DbUtil.DataManager.IData.ExecuteDataTable(strSql);
            var dataOffline = dtOffline.AsEnumerable().Select(x =>
            {
                return new
                {
                    ConsumptionId = TryConvertUtil.ToLong(x["consumption_id"]),
                    DishSaleAmount = TryConvertUtil.ToDecimal(x["dish_sale_amount"])
                };
            }).ToList();


            // Builds the same per-bill dish totals from the merchant's online schemas. The joins
            // match created_org as well as ids, so orders and dish lines from other shops cannot
            // attach to this shop's bills.
            strSql = $@"
SELECT 
c.consumption_id,
SUM(od.dish_sale_amount) dish_sale_amount
FROM `{merchantCode}_pos`.pos_consumption c 
INNER JOIN `{merchantCode}_pos`.pos_dining_order o ON c.consumption_id=o.consumption_id and c.created_org=o.created_org
INNER JOIN `{merchantCode}_pos`.pos_order_dish od ON o.order_id=od.dining_order_id and od.created_org=o.created_org
INNER JOIN `{merchantCode}_baseinfo`.bi_dish d ON od.dish_id=d.dish_id
INNER JOIN `{merchantCode}_baseinfo`.bi_dish_type dt ON d.dish_type_id=dt.dish_type_id
INNER JOIN `{merchantCode}_baseinfo`.bi_dish_type dt_big ON dt_big.dish_type_id=dt.parent_id
WHERE c.business_date between '{beginDate.ToString("yyyy-MM-dd")}' and '{endDate.ToString("yyyy-MM-dd")}'
and c.created_org={createdOrg}
GROUP BY c.consumption_id";
            // Runs on DbUtil.DataManagers.RZB rather than the local connection, so the two lists
            // come from different databases.
            DataTable dtOnline = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(strSql);
            var dataOnline = dtOnline.AsEnumerable().Select(x =>
            {
                return new
                {
                    ConsumptionId = TryConvertUtil.ToLong(x["consumption_id"]),
                    DishSaleAmount = TryConvertUtil.ToDecimal(x["dish_sale_amount"])
                };
            }).ToList();

            // Collects ids of bills that exist on both sides with different totals. Bills found on
            // only one side are skipped by the null checks below.
            List<long> logs = new List<long>();
            dataOffline.ForEach(off =>
            {
                // Find does a linear search, so each pass costs the product of the two list sizes.
                var on = dataOnline.Find(x => x.ConsumptionId == off.ConsumptionId);
                if (on != null && off.DishSaleAmount != on.DishSaleAmount)
                {
                    logs.Add(off.ConsumptionId);
                }
            });
            // The second pass walks the online rows and applies the same test from the other side,
            // matching on ConsumptionId.
            dataOnline.ForEach(on =>
            {
                var off = dataOffline.Find(x => x.ConsumptionId == on.ConsumptionId);
                if (off != null && on.DishSaleAmount != off.DishSaleAmount)
                {
                    logs.Add(off.ConsumptionId);
                }
            });   
            if (logs.Count > 0)
            {
                strSql = "";
            }


            #endregion
        }
    }
}
