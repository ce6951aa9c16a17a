/*
 * Finds settled bills (consumption_status 99) for one business date and builds the rows the
 * find-order screen shows, plus helpers for the dish, payment and dining-order details of such
 * bills. Each date-dependent method compares the requested date with
 * BusinessSettingBiz.Instance.CurrentBusinessDate and reads the live tables for the current date
 * or the `_history` tables for any other date. The main query groups the dining orders of each
 * bill into one row and resolves table names in memory. Keyword and amount filters and paging also
 * run in memory. Only the rows on the returned page are then enriched with pickup-reminder,
 * scan-fetch and takeout-delivery data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// 查
        /// </summary>
        /// <param name="query"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public PagingResult<IList<ConsumptionVireModelForFindOrder>> GetConsumptionForFindOrder(ConsumptionQuery query, PagerQueryModel page)
        {
            // A null query yields null rather than an empty paging result, so callers must check
            // for null.
            if (query == null)
                return null;
            var parameters = new ParameterCollection();
            // Every fragment appended to where starts with " AND" because the whole builder is
            // placed after the fixed WHERE predicates in the SQL templates.
            var where = new StringBuilder(" AND c.`business_date` =@businessDate");
            // Despite its name, this builder only ever receives an INNER JOIN, and it is spliced
            // into the templates at placeholder {0}.
            var leftjoin = new StringBuilder();
            parameters.Add("@businessDate", query.BusinessDate);
            //点单方式查询
            if (query.OrderPropery != 0)
            {
                // Values 4, 5, 7, 9 and 10 filter on the dining order's order_source, and every
                // other non-zero value filters on the bill's order_property; e.g. 3 gives
                // c.order_property = 3 while 7 gives o.order_source = 7.
                if (query.OrderPropery != 4 && query.OrderPropery != 5 && query.OrderPropery != 7 && query.OrderPropery != 9 && query.OrderPropery != 10)
                {
                    where.Append(" AND  c.`order_property` = @orderProperty");
                    parameters.Add("@orderProperty", query.OrderPropery);
                }
                else
                {
                    where.Append(" AND  o.`order_source` = @orderProperty");
                    // Each of the five branches binds the same number as OrderPropery, so the
                    // parameter always equals the query value here.
                    if (query.OrderPropery == 5)
                    {
                        parameters.Add("@orderProperty", 5);
                    }
                    else if (query.OrderPropery == 4)
                    {
                        parameters.Add("@orderProperty", 4);
                    }
                    else if (query.OrderPropery == 7)
                    {
                        parameters.Add("@orderProperty", 7);
                    }
                    else if (query.OrderPropery == 9)
                    {
                        parameters.Add("@orderProperty", 9);
                    }
                    else if (query.OrderPropery == 10)
                    {
                        parameters.Add("@orderProperty", 10);
                    }

                }
            }


            //收银员查询
            if (query.Casher > 0)
            {
                where.Append(" AND c.`created_by` = @operationName");
                // The cashier id is compared with the bill's created_by column, under the
                // parameter name @operationName.
                parameters.Add("@operationName", query.Casher);
            }

            //桌台查询
            if (query.TableId > 0)
            {
                where.Append(" AND o.`dining_table_id` = @tableId");
                // The filter runs on rows before GROUP BY, so a bill spanning several tables keeps
                // only the orders on this table, and its concatenated lists hold only that table.
                parameters.Add("@tableId", query.TableId);
            }

            //只查会员消费
            if (query.IsMemberConsumption)
            {
                where.Append(" AND c.`member_id` >0 ");
            }
            //区域查询
            if (query.FloorSettingId > 0)
            {
                // The inner join drops dining orders whose table id has no dining_table row, so
                // such orders vanish whenever a floor filter is set.
                leftjoin.Append("INNER JOIN dining_table t ON o.dining_table_id = t.dining_table_id");
                where.Append(string.Format(" AND t.floor_id = {0}", query.FloorSettingId));
            }
            // This date decides which table set is queried, and each other date-dependent method
            // in this class repeats the same comparison.
            var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            string sql = string.Empty;
            int totalCount = 0;
            // Any date that differs from the current business date, past or future, is sent to the
            // history tables.
            if (!currentBusinessDate.Date.Equals(query.BusinessDate.Date))
            { //历史数据查询
                //结账方式查询
                if (query.PaymentPatternId > 0)
                {
                    where.Append(string.Format(" AND EXISTS(SELECT 1 FROM consumption_payment_history p WHERE p.consumption_id=c.consumption_id AND p.status_code=1 AND p.payment_type_id={0}) ", query.PaymentPatternId));
                }
                //数据管理中查询出来是已经结账的并且账单已经入库的数据
                if (query.IsDataManage)
                {
                    where.Append(" AND c.is_b_data = 1");
                }
                // GROUP BY collapses all dining orders of a bill into one row, and the
                // GROUP_CONCAT columns comma-join their values; a virtual serial of 0 becomes ''
                // so that its slot stays in the list. The constant isHistory column lets the row
                // mapping know which table set produced the row.
                sql = string.Format(@"
 SELECT 
  GROUP_CONCAT(o.`dining_table_id`) AS tabelIds,
  GROUP_CONCAT(o.`table_card_no`) AS tabelCardNos,
  GROUP_CONCAT(o.`order_id`) AS diningOrderIds,
  GROUP_CONCAT(IF(o.`virtual_table_serial` = 0,'',o.`virtual_table_serial`)) AS virtualTableSerial,
  o.`snack_type` AS snackType,
  o.`snack_take_number` AS  SnackTakeNumber,
  o.order_source,
  c.*,
  1 AS isHistory 
FROM
  `consumption_history` AS c 
  INNER JOIN `dining_order_history` AS o 
    ON c.`consumption_id` = o.`consumption_id` 
{0}
WHERE c.`status_code` =1 AND o.`status_code` =1 AND c.consumption_status=99 {1}
GROUP BY c.`consumption_id`
ORDER BY c.`serial_number` DESC ", leftjoin, where);

            }
            else
            {
                ////结账方式查询
                if (query.PaymentPatternId > 0)
                {
                    where.Append(string.Format(" AND EXISTS(SELECT 1 FROM consumption_payment p WHERE p.consumption_id=c.consumption_id AND p.status_code=1 AND p.payment_type_id={0}) ", query.PaymentPatternId));
                }
                //数据管理中查询出来是已经结账的并且账单已经入库的数据
                if (query.IsDataManage && query.DataManageConsumptionIds != null)
                {
                    // An id list that is present but empty returns an empty page with RecordCount
                    // 0 without touching the database, while a null list skips this filter
                    // entirely.
                    if (query.DataManageConsumptionIds.Count == 0)
                    {
                        return new PagingResult<IList<ConsumptionVireModelForFindOrder>>
                        {
                            RecordCount = totalCount,
                            Data = new List<ConsumptionVireModelForFindOrder>()
                        };
                    }
                    where.Append(@" AND c.consumption_id in (" + string.Join(",", query.DataManageConsumptionIds) + ")");
                }


                // Same shape as the history query but over the live tables, with isHistory fixed
                // to 0; in this branch, data-management mode restricts by the supplied id list
                // instead of is_b_data.
                sql = string.Format(@"
 SELECT 
  GROUP_CONCAT(o.`dining_table_id`) AS tabelIds,
  GROUP_CONCAT(o.`table_card_no`) AS tabelCardNos,
  GROUP_CONCAT(o.`order_id`) AS diningOrderIds,
  GROUP_CONCAT(IF(o.`virtual_table_serial` = 0,'',o.`virtual_table_serial`)) AS virtualTableSerial,
  o.`snack_type` AS snackType,
  o.`snack_take_number` AS  SnackTakeNumber,
  o.order_source,
  c.*,
  0 AS isHistory 
FROM
  `consumption` AS c 
  INNER JOIN `dining_order` AS o 
    ON c.`consumption_id` = o.`consumption_id` 
{0}
WHERE c.`status_code` =1 AND o.`status_code` =1 AND c.consumption_status=99 {1}
GROUP BY c.`consumption_id`
ORDER BY c.`serial_number` DESC
", leftjoin, where);
            }

            // One row comes back per bill, already ordered by serial number descending, and later
            // filters keep that order.
            var result = IData.ExecuteDataTable(sql, parameters, false);
            var list = new List<ConsumptionVireModelForFindOrder>();
            if (result != null && result.Rows.Count > 0)
            {
                //返回用到工作人员名字，这里需要
                UserBiz.Instance.FindUserList();
                foreach (DataRow r in result.Rows)
                {
                    // Comma-joined dining table ids of the bill, e.g. "12,15" for a bill spread
                    // over two tables.
                    var tableIds = r["tabelIds"].ToString();
                    // Split positions line up with the table ids, e.g. ",2" gives ["", "2"],
                    // meaning only the second table has a virtual serial.
                    var virtualTableSerial = r["virtualTableSerial"].ToString().Split(',');
                    // The second from clause becomes the SelectMany selector, so
                    // FindDiningTableList is called once per table id, and every id is paired with
                    // every table.
                    var tableidscollect = from tid in tableIds.Split(',').ToArray()
                                          from table in TableBiz.Instance.FindDiningTableList()
                                          select new { tid, table };
                    // Only pairs whose table id matches are kept, in table-id order; an id with no
                    // table, or one that does not parse (it becomes 0), drops out, which can shift
                    // the index pairing with virtualTableSerial below.
                    var diningTableInfo = tableidscollect.Where(a => a.table.DiningTableId == a.tid.ToInt(0)).Select(a => new { a.table.TableName, a.table.TableSerial }).ToArray();
                    var tableNames = new List<string>();
                    try
                    {
                        // If any serial is non-blank, every name gets a "-serial" suffix by index,
                        // e.g. tables A and B with serials "" and "2" become "A-" and "B-2".
                        if (!virtualTableSerial.All(o => string.IsNullOrWhiteSpace(o)))
                        {
                            for (var i = 0; i < diningTableInfo.Length; i++)
                            {
                                // If diningTableInfo is longer than virtualTableSerial, this index
                                // runs past the array and the catch below takes over.
                                tableNames.Add(diningTableInfo[i].TableName + "-" + virtualTableSerial[i]);
                            }
                        }
                        else
                        {
                            // When every serial is blank, which includes a bill with no serials at
                            // all, plain table names are used.
                            tableNames = diningTableInfo.Select(t => t.TableName).ToList();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any failure while pairing, the error is logged and the list falls
                        // back to plain table names, so the row is still returned.
                        LogUtil.Error("获取搭台编号错误", ex);
                        tableNames = diningTableInfo.Select(t => t.TableName).ToList();
                    }

                    // TableSerialArray comes from the resolved table list, so it has the same
                    // length and order as the names without suffixes.
                    var item = new ConsumptionVireModelForFindOrder()
                    {
                        DiningOrderIds = r["diningOrderIds"].ToString(),
                        TableNamesArray = tableNames.ToArray(),
                        TableSerialArray = diningTableInfo.Select(o => o.TableSerial).ToArray(),
                        TableCardNo = r["tabelCardNos"].ToString(),
                        OrderSource = r["order_source"].ToInt(0),
                        SnackType = r["snackType"].ToInt(),
                        IsHistory = r.ToInt("isHistory") == 1 ? true : false,
                        SnackTakeNumber = r["SnackTakeNumber"].ToString(),
                    };
                    // Two orders that both have empty card numbers concatenate to ","; only that
                    // exact value is cleared, so three empty cards (",,") are kept as they are.
                    if (item.TableCardNo == ",")
                    {
                        item.TableCardNo = string.Empty;
                    }
                    // The bill model is mapped from the same row, whose c.* columns carry the
                    // consumption fields.
                    item.Consumption = GetRepository<ConsumptionInfo>().GetModel(r);
                    list.Add(item);
                }
            }
            // The keyword is matched by substring after the SQL has run, over every bill of the
            // date, against the bill serial, table serials, table names, table card numbers and
            // snack take number.
            if (!string.IsNullOrWhiteSpace(query.KeyWord))
            {
                list = list.FindAll(o => o.Consumption.SerialNumber.Contains(query.KeyWord)
                || o.TableSerialArray.ToList().Exists(t => t.Contains(query.KeyWord))
                || o.TableNamesArray.ToList().Exists(t => t.Contains(query.KeyWord))
                || o.ContainsTableCardNo(query.KeyWord)
                || o.SnackTakeNumber.Contains(query.KeyWord));
            }
            // Once either bound is set the lower bound applies; the upper bound applies only
            // when EndAmount is above 0.
            if (query.StartAmount > 0 || query.EndAmount > 0)
            {
                // E.g. Start 50 with End 0 keeps amounts of 50 or more, and Start 0 with End 200
                // keeps amounts from 0 to 200.
                list = list.FindAll(o => o.Consumption.NeedPayAmount >= query.StartAmount && (query.EndAmount <= 0 || o.Consumption.NeedPayAmount <= query.EndAmount));
            }
            // The count is taken after the in-memory filters but before paging, so it reports the
            // total across all pages.
            totalCount = list.Count;
            // Paging is done in memory over the fully filtered list, and only this page is
            // enriched below.
            var pageList = new PagedList<ConsumptionVireModelForFindOrder>(list, page.PageIndex, page.PageSize);
            if (pageList != null && pageList.List != null && pageList.List.Count > 0)
            {//获取快餐是否提醒取餐
                // The query only runs for a non-empty page, which also keeps the IN list from
                // being empty; only ids of page rows are included.
                sql = "SELECT consumption_id,is_reminded FROM `consumption_pickup_remind_log` WHERE consumption_id IN(" + string.Join(",", pageList.List.Select(x => x.Consumption.ConsumptionId)) + ");";
                var dt = IData.ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each log row with is_reminded 1 flags its bill, and repeated log rows for
                    // one bill simply set the flag again.
                    dt.AsEnumerable().Select(x => new { Id = x["consumption_id"].ToLong(), IsReminded = x["is_reminded"].ToInt() }).ToList().ForEach(x =>
                    {
                        if (x.IsReminded == 1)
                        {
                            // The ids in the IN list came from this page, so a returned row
                            // matches a page item.
                            var model = pageList.List.First(item => item.Consumption.ConsumptionId == x.Id);
                            if (model != null)
                            {
                                model.IsSnackPickupReminded = true;
                            }
                        }
                    });
                }
            }

            // Scan-fetch data is loaded only when the FindOrderScanFetchCode setting is on and the
            // page has rows.
            if (SystemKeyValueCollect.Instance.FindOrderScanFetchCode() && pageList != null && pageList.List != null && pageList.List.Count > 0)
            {
                sql = "SELECT consumption_id,has_scan_fetch_code,scan_fetch_code_time FROM `online_order_mapping` WHERE consumption_id IN(" + string.Join(",", pageList.List.Select(x => x.Consumption.ConsumptionId)) + ");";
                var dt = IData.ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt.AsEnumerable().Select(x => new { ConsumptionId = x["consumption_id"].ToLong(), HasScanFetchCode = x["has_scan_fetch_code"].ToInt(), ScanFetchCodeTime = x["scan_fetch_code_time"].ToBigInt() }).ToList().ForEach(x =>
                    {
                        if (x.HasScanFetchCode == 1)
                        {
                            var model = pageList.List.First(item => item.Consumption.ConsumptionId == x.ConsumptionId);
                            if (model != null)
                            {
                                model.IsScanFetch = true;
                                // scan_fetch_code_time is read as milliseconds after the Unix
                                // epoch; the epoch is shifted to local time first, e.g. 1000 gives
                                // local epoch plus one second.
                                var startTime = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.Utc, TimeZoneInfo.Local);
                                var time = startTime.AddMilliseconds(x.ScanFetchCodeTime);
                                // The value already has Local kind after ConvertTime to Local, so
                                // ToLocalTime leaves it unchanged.
                                var datetimetimezone = time.ToLocalTime();
                                model.ScanFetchTime = datetimetimezone;
                            }
                        }
                    });
                }
            }
            //外卖单号赋值
            if (pageList?.List?.Any(t => t.SnackType == (int)SnackOrderType.CustomerTake) == true)
            {
                // 批量创建外卖单查询
                var takeoutDeliveryModels = TakeoutDeliveryBiz.Instance.ListByRMSOrderId(pageList.List
                                                .Where(t => t.SnackType == (int)SnackOrderType.CustomerTake)
                                                .Select(t => t.DiningOrderIds.ToLong()));

                // Every page row is assigned, so a row whose order id has no delivery record gets
                // a null TakeoutDelivery.
                foreach (var model in pageList.List)
                {
                    model.TakeoutDelivery = takeoutDeliveryModels.Find(t => t.RmsOrderId == model.DiningOrderIds.ToLong());
                }
            }

            // Data holds one page, while RecordCount is the filtered total across all pages.
            return new PagingResult<IList<ConsumptionVireModelForFindOrder>>
            {
                RecordCount = totalCount,
                Data = pageList.List
            };
        }


        /// <summary>
        /// 查询指定点单的菜品信息
        /// </summary>
        public List<OrderDishInfo> GetDishsForFindOrder(List<long> diningOrderIds, DateTime businessDate)
        {
            // Dishes from every order id are appended in the order the ids are given, and an empty
            // id list returns an empty list.
            var list = new List<OrderDishInfo>();
            var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            // For the current date each order's dishes come from GetOrderDishByOrderId; otherwise
            // the history table is queried directly.
            if (currentBusinessDate.Date.Equals(businessDate.Date))
            {
                foreach (var id in diningOrderIds)
                {
                    list.AddRange(GetOrderDishByOrderId(id, false));
                }
            }
            else
            {
                foreach (var id in diningOrderIds)
                {
                    // One query runs per order id, and the dish lines are ordered by sort_index
                    // within each order.
                    var sql = $@"
SELECT 
  *
FROM `order_dish_history` AS o 
 WHERE  o.dining_order_id='{id}' ORDER BY o.sort_index ASC ";
                    // The rows map straight to OrderDishInfo through the repository, since the
                    // query selects all columns.
                    var result = IData.ExecuteDataTable(sql, false);
                    list.AddRange(GetRepository<OrderDishInfo>().ListModel(result));
                }
            }
            return list;
        }

        public List<ConsumptionPaymentInfo> GetConsumptionPaymentForFindOrder(long consumptionId, DateTime businessDate)
        {
            var list = new List<ConsumptionPaymentInfo>();
            var parameters = new ParameterCollection();
            // The predicate is shared by both templates, and it also pins the bill's business
            // date, so the id of a bill from another date returns an empty list.
            string where = " p.status_code=1 AND p.`consumption_id` = @consumptionId AND c.`business_date` = @businessDate ";
            parameters.Add("@consumptionId", consumptionId);
            // The same date picks the table set below and is bound here for the bill filter.
            parameters.Add("@businessDate", businessDate);
            var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            string sql = string.Empty;
            if (!currentBusinessDate.Date.Equals(businessDate.Date))
            { //历史数据查询
                // The inner join with payment_pattern drops any payment line whose type id has no
                // pattern row, in both branches.
                sql = $@"
SELECT 
  p.`consumption_id` AS consumptionId,
  pay.`payment_pattern_serial` AS paymentNO,
  pay.`payment_pattern_name` AS payemntTypeName,
  p.payment_type_id,
  p.`payment_money` AS paymentMoneyRMB,
  p.`actually_pay_money` AS actuallyPayMoney,
  pay.is_allow_cashbox,
  p.credit_detail_id as creditDetailIid,
  p.credit_user_name as creditUserName,
  p.credit_customer_name as creditCustomerName,
  p.principal_amount as PrincipalAmount,
  p.sale_income as SaleIncome
FROM
  `consumption_payment_history` AS p 
  INNER JOIN `consumption_history` AS c 
    ON c.`consumption_id` = p.`consumption_id` 
  INNER JOIN  `payment_pattern` pay 
    ON p.payment_type_id = pay.payment_pattern_id
    WHERE  {where} ";
            }
            else
            {
                // The live-table query matches the history one column for column, so the row
                // mapping below serves both.
                sql = $@"
SELECT 
  p.`consumption_id` AS consumptionId,
  pay.`payment_pattern_serial` AS paymentNO,
  pay.`payment_pattern_name` AS payemntTypeName,
  p.payment_type_id,
  p.`payment_money` AS paymentMoneyRMB,
  p.`actually_pay_money` AS actuallyPayMoney,
  pay.is_allow_cashbox,
  p.credit_detail_id as creditDetailIid,
  p.credit_user_name as creditUserName,
  p.credit_customer_name as creditCustomerName,
  p.principal_amount as PrincipalAmount,
  p.sale_income as SaleIncome
FROM
  `consumption_payment` AS p 
  INNER JOIN `consumption` AS c 
    ON c.`consumption_id` = p.`consumption_id` 
  INNER JOIN  `payment_pattern` pay 
    ON p.payment_type_id = pay.payment_pattern_id
    WHERE  {where} ";
            }
            var result = IData.ExecuteDataTable(sql, parameters, false);
            if (result != null && result.Rows.Count > 0)
            {
                foreach (DataRow r in result.Rows)
                {
                    // One ConsumptionPaymentInfo is built per active payment line, so a bill paid
                    // in two ways yields two entries.
                    list.Add(new ConsumptionPaymentInfo()
                    {
                        ConsumptionId = r["consumptionId"].ToLong(),
                        ActuallyPayMoney = r["actuallyPayMoney"].ToDecimal(),
                        PaymentMoney = r["paymentMoneyRMB"].ToDecimal(),
                        PaymentTypeId = r["payment_type_id"].ToInt(),
                        CreditDetailId = r["creditDetailIid"].ToInt(),
                        CreditUserName = r["creditUserName"].ToString(),
                        CreditCustomerName = r["creditCustomerName"].ToString(),
                        PrincipalAmount = r["PrincipalAmount"].ToDecimal(),
                        SaleIncome = r["SaleIncome"].ToDecimal()
                    });
                }
            }
            return list;
        }
        /// <summary>
        /// 根据点单ID获取订单信息
        /// </summary>
        /// <param name="listOrderIds"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> FindDiningOrderByIds(List<long> listOrderIds)
        {
            // A null or empty id list returns an empty list without querying.
            if (listOrderIds == null || listOrderIds.Count == 0)
            {
                return new List<DiningOrderInfo>();
            }
            var cols = new ConditionCollection();
            // Several ids become a single IN condition over a comma-joined string, e.g. [3,8]
            // gives "3,8", while a single id uses plain equality.
            if (listOrderIds.Count > 1)
            {
                cols.Add(new Condition("order_id", string.Join(",", listOrderIds.ToArray()), OperationType.In));
            }
            else
            {
                cols.Add(new Condition("order_id", listOrderIds[0]));
            }
            cols.Add(new Condition("status_code", 1));
            // Active orders in the Over status are excluded, so the result can be shorter than the
            // id list.
            cols.Add(new Condition("order_status", (int)DiningOrderStatus.Over, OperationType.NotEqual));
            return GetRepository<DiningOrderInfo>().ListModel(cols);
        }
        /// <summary>
        /// 根据账单ID获取订单信息
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> FindDiningOrderByConsumptionId(long consumptionId)
        {
            // Zero or negative ids return an empty list without querying.
            if (consumptionId <= 0)
            {
                return new List<DiningOrderInfo>();
            }
            var cols = new ConditionCollection();
            cols.Add(new Condition("consumption_id", consumptionId));
            cols.Add(new Condition("status_code", 1));
            // Unlike FindDiningOrderByIds, this has no order_status filter, so orders in the Over
            // status are included.
            return GetRepository<DiningOrderInfo>().ListModel(cols);
        }
        /// <summary>
        /// 根据点单ID判断点单是否存在
        /// </summary>
        /// <param name="orderId"></param>
        public bool IsExistsDiningOrder(long orderId)
        {
            // Existence here means only that GetOrder returns a non-null order for the id.
            var order = GetOrder(orderId);
            return order == null ? false : true;
        }
    }
}
