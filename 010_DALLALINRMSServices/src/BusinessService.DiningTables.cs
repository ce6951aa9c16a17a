/*
 * Builds the dining-table status list from one batched SQL query with several result sets, plus an
 * optional separate pre-settle query. The flags decide which statements are appended, and so where
 * each result set sits in the DataSet. Result set 0 gives one view model per row, and the optional
 * sets add payments, timers, weighing and wait-call flags to it. The rows are then post-processed
 * in order: group bills split the main table's payment, ungrouped orders add their timer fee,
 * reservations are attached and virtual tables are placed after their real table. The result is
 * kept in lastFindDiningTableList and returned again when any step throws.
 */
using Evt.Framework.DataAccess;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 查询餐台状态列表
        /// </summary>
        public List<DiningTableViewModel> FindDiningTableList(bool containOnlinePay = false, bool containWeightDish = false, bool containWaitCallDish = false,
            bool containPreSettleUser = false)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                // The base query is read as result set 0 (table and order rows) and result set 1
                // (handed to the reservation lookup). Each appended statement adds result sets
                // after these, so the indexes used below shift with the flags.
                string sqls = GetDiningTableQuerySql();

                if (containOnlinePay)
                {
                    // Appends two result sets. Index 2 holds the payments of open consumptions,
                    // with IsDeposit non-zero when a payment matches an active deposit payment.
                    // Index 3 holds the active timers of open orders.
                    sqls += @"SELECT c.consumption_id,p.online_pay_order_id,IFNULL(dp.payment_id,0) AS IsDeposit,p.payment_money,p.created_on
FROM `consumption_payment` p
INNER JOIN  consumption c ON p.consumption_id = c.consumption_id
LEFT JOIN consumption_deposit dep ON  dep.consumption_id = p.consumption_id AND dep.status_code=1
LEFT JOIN consumption_deposit_payment dp ON dp.payment_id = p.payment_id AND dp.status_code=1
WHERE c.status_code = 1 AND c.consumption_status < 99 /*AND(p.online_pay_order_id > 0 OR p.is_from_online > 0)*/ AND p.status_code = 1;
SELECT 
ot.begin_time,ot.dining_order_id,ot.dining_order_timer_id,ot.end_time,ot.is_stop,ot.manual_discount,ot.time_charge_offer_id
FROM `dining_order`  o
INNER JOIN `dining_order_timer` ot ON o.order_id = ot.dining_order_id and ot.status_code=1
WHERE o.order_status<99 AND o.status_code=1;
";
                }

                if (containWeightDish || containWaitCallDish)
                {
                    // Selects live order dishes with unreturned quantity whose is_confirm_weight
                    // is 2 or 3, or whose kitchen_remark has bit 4 set without bit 2. is_wait_call
                    // repeats that bit test as 1 or 0. This set lands at index 4 with online pay
                    // and at index 2 without it.
                    sqls += @"select d.dining_order_id,d.is_confirm_weight,IF(d.kitchen_remark & 4 = 4 AND kitchen_remark & 2 <> 2, 1, 0) is_wait_call FROM dining_order o
INNER JOIN order_dish d ON o.order_id = d.dining_order_id
WHERE o.order_status<99 AND o.status_code=1 AND d.status_code=1 and (d.dish_num-d.dish_return_count>0) and ((d.is_confirm_weight IN (2,3)) OR (d.kitchen_remark & 4 = 4 AND kitchen_remark & 2 <> 2));";
                }

                // Stays null unless requested, and the per-row lookup checks for null before use.
                Dictionary<long, int> preSettlePayerDict = null;
                if (containPreSettleUser)
                {
                    // Runs on its own rather than in the batch, so it does not shift result-set
                    // indexes. The inner query takes the highest pre-settle log id per consumption
                    // whose order has order_status 2, and the join returns that log's creator.
                    var sql = "SELECT consumption_id,created_by FROM consumption_pre_settle_log ps\r\nINNER JOIN \r\n(\r\nSELECT \r\nMAX(consumption_pre_settle_id) pid\r\nFROM consumption c\r\nINNER JOIN dining_order o ON c.consumption_id = o.consumption_id\r\nINNER JOIN `consumption_pre_settle_log` ps  ON c.consumption_id = ps.consumption_id\r\nWHERE o.order_status = 2 AND  c.status_code=1\r\nGROUP BY c.consumption_id\r\n) AS t1 ON ps.consumption_pre_settle_id = t1.pid";
                    // Grouping by consumption id keeps one creator per consumption, so a repeated
                    // id cannot make ToDictionary throw.
                    preSettlePayerDict = DbUtil.DataManager.IData.ExecuteDataTable(sql).AsEnumerable().
                        Select(dr => new
                        {
                            CId = dr[0].ToLong(),
                            UId = dr[1].ToInt(),
                        })
                        .GroupBy(g => g.CId)
                        .ToDictionary(k => k.Key, v => v.FirstOrDefault().UId);
                }
                // All appended statements run in one call, and ds.Tables positions follow the
                // order in which they were appended.
                var ds = DbUtil.DataManager.IData.ExecuteDataSet(sqls);
                var dt = ds.Tables[0];

                var tableOrderList = new List<DiningTableViewModel>();
                var virtualTableOrderList = new List<DiningTableViewModel>();
                // Read once per call and copied onto every row model.
                var isTypeFeeDiscountBefore = new OrderDishConfigKeyValueCollect()["SERVICE_FEE_WAY"].Equals("1");

                // Keyed by consumption id, each tuple is (online pay order id, is deposit, amount
                // paid, pay time). The dictionary stays empty without containOnlinePay, so every
                // row then shows no payments and no online pay.
                var paymentDatas = new Dictionary<long, List<Tuple<long, bool, decimal, DateTime>>>();
                // Keyed by order id and filled only with containOnlinePay, so timer fees are
                // calculated only in that mode.
                var timerInfos = new Dictionary<long, List<DiningOrderTimerInfo>>();
                // These three maps take an order id to an OR over its dish rows: any unconfirmed
                // weighing dish, any confirmed weighing dish, and any dish waiting to be called.
                var orderDishes = new Dictionary<long, bool>();
                var hasConfirmWeightOrderDishes = new Dictionary<long, bool>();
                var waitCallDishes = new Dictionary<long, bool>();
                if (containOnlinePay)
                {
                    // A null pay order id becomes -1 through ToLong(-1), which the later Item1 > 0
                    // tests treat as no online payment.
                    ds.Tables[2].AsEnumerable().Select(dr => new
                    {
                        ConsumptionId = dr[0].ToLong(-1),
                        OnlinePayOrderId = dr[1].ToLong(-1),
                        IsDeposit = dr[2].ToLong(),
                        HasPayAmount = dr[3].ToDecimal(),
                        PayTime = dr[4].ToDateTime()
                    }).ToList().ForEach(o =>
                    {
                        // Appends to the consumption's list or starts a new one, so a consumption
                        // with three payment rows ends with three tuples.
                        if (paymentDatas.ContainsKey(o.ConsumptionId))
                        {
                            paymentDatas[o.ConsumptionId].Add(new Tuple<long, bool, decimal, DateTime>(o.OnlinePayOrderId, o.IsDeposit > 0, o.HasPayAmount, o.PayTime));
                        }
                        else
                        {
                            paymentDatas[o.ConsumptionId] = new List<Tuple<long, bool, decimal, DateTime>>() { new Tuple<long, bool, decimal, DateTime>(o.OnlinePayOrderId, o.IsDeposit > 0, o.HasPayAmount, o.PayTime) };
                        }
                    });
                    // StatusCode is set to 1 because the query only selects active timers. Rows
                    // are grouped per order for the fee calculation.
                    timerInfos = ds.Tables[3].AsEnumerable().Select(dr => new DiningOrderTimerInfo()
                    {
                        BeginTime = dr["begin_time"].ToDateTime(),
                        DiningOrderId = dr["dining_order_id"].ToLong(),
                        DiningOrderTimerId = dr["dining_order_timer_id"].ToLong(),
                        EndTime = dr["end_time"].ToDateTime(),
                        IsStop = dr["is_stop"].ToInt(),
                        ManualDiscount = dr["manual_discount"].ToInt(),
                        StatusCode = 1,
                        TimeChargeOfferId = dr["time_charge_offer_id"].ToString()
                    }).GroupBy(g => g.DiningOrderId).ToDictionary(k => k.Key, v => v.ToList());
                }

                // The weighing maps are filled only when containWeightDish is set, even though the
                // dish query also runs for wait-call alone.
                if (containWeightDish)
                {
                    if (containOnlinePay)
                    {
                        // is_confirm_weight 2 counts as not yet confirmed and 3 as confirmed. Once
                        // an order has one true row, later rows of that order cannot reset it to
                        // false.
                        ds.Tables[4].AsEnumerable().Select(dr => new { orderId = dr[0].ToLong(), isNotConfirmWeight = dr[1].ToInt() == 2, hasConfirmWeight = dr[1].ToInt() == 3 }).ToList().ForEach(o =>
                        {
                            if (orderDishes.ContainsKey(o.orderId) == false)
                            {
                                orderDishes[o.orderId] = o.isNotConfirmWeight;
                            }
                            else
                            {
                                orderDishes[o.orderId] = orderDishes[o.orderId] || o.isNotConfirmWeight;
                            }

                            if (hasConfirmWeightOrderDishes.ContainsKey(o.orderId) == false)
                            {
                                hasConfirmWeightOrderDishes[o.orderId] = o.hasConfirmWeight;
                            }
                            else
                            {
                                hasConfirmWeightOrderDishes[o.orderId] = hasConfirmWeightOrderDishes[o.orderId] || o.hasConfirmWeight;
                            }
                        });
                    }
                    else
                    {
                        // Same fold as above, but reading index 2, where the dish query sits when
                        // the online-pay sets were not appended.
                        ds.Tables[2].AsEnumerable().Select(dr => new { orderId = dr[0].ToLong(), isNotConfirmWeight = dr[1].ToInt() == 2, hasConfirmWeight = dr[1].ToInt() == 3 }).ToList().ForEach(o =>
                        {
                            if (orderDishes.ContainsKey(o.orderId) == false)
                            {
                                orderDishes[o.orderId] = o.isNotConfirmWeight;
                            }
                            else
                            {
                                orderDishes[o.orderId] = orderDishes[o.orderId] || o.isNotConfirmWeight;
                            }

                            if (hasConfirmWeightOrderDishes.ContainsKey(o.orderId) == false)
                            {
                                hasConfirmWeightOrderDishes[o.orderId] = o.hasConfirmWeight;
                            }
                            else
                            {
                                hasConfirmWeightOrderDishes[o.orderId] = hasConfirmWeightOrderDishes[o.orderId] || o.hasConfirmWeight;
                            }
                        });
                    }
                }
                if (containWaitCallDish)
                {
                    // Index 2 without the online-pay sets and 4 with them, matching where the dish
                    // query was appended.
                    int callDishTableIndex = 2;
                    if (containOnlinePay)
                    {
                        callDishTableIndex += 2;
                    }
                    if (callDishTableIndex > 0)
                    {
                        // Column 2 is the is_wait_call flag from the SQL bit test, and an order is
                        // flagged if any one of its dishes is.
                        ds.Tables[callDishTableIndex].AsEnumerable().Select(dr => new { orderId = dr[0].ToLong(), IsWaitCall = dr[2].ToInt() == 1 }).ToList().ForEach(o =>
                        {
                            if (waitCallDishes.ContainsKey(o.orderId) == false)
                            {
                                waitCallDishes[o.orderId] = o.IsWaitCall;
                            }
                            else
                            {
                                waitCallDishes[o.orderId] = waitCallDishes[o.orderId] || o.IsWaitCall;
                            }
                        });
                    }
                }

                // With no rows in result set 0, the empty list is returned and still replaces the
                // cached one.
                if (dt != null && dt.Rows.Count > 0)
                {
                    var table = ds.Tables[1];
                    // Reservations come from result set 1 and are matched to real tables by table
                    // id further down.
                    var reservationOrders = ReservationBiz.Instance.GetCurrentTableHasReservation(table);

                    foreach (DataRow dr in dt.Rows)
                    {
                        var consumptionId = dr["consumption_id"].ToLong();
                        // For a Const fee type, OrderAmount is need_pay_amount. Otherwise it adds
                        // manual_cut_money and subtracts small_amount, e.g. 100 + 5 - 0.4 = 104.6.
                        // HasPayAmount sums every payment of the consumption, deposits included,
                        // and LastPayTime is the latest pay time above DateTime.MinValue.
                        var model = new DiningTableViewModel
                        {
                            BillDate = dr["bill_date"].ToDateTime(),
                            ConsumptionId = dr["consumption_id"].ToLong(),
                            RepaymentCount = dr["repayment_count"].ToInt(),
                            CreateOrderDate = dr["CreateOrderDate"].ToDateTime(),
                            DiningFee = dr["type_fee"].ToDecimal(),
                            DiningFeeStr = string.Empty,
                            DiningRemark = dr["dining_remark"].ToString(),
                            DiningTableId = dr["dining_table_id"].ToInt(),
                            DiningTableStatus = (DiningTableStatusType)dr["table_status"].ToInt(),
                            IsAllowBook = dr["is_allow_book"].ToInt(),
                            DiningTableTypeId = dr["dining_table_type_id"].ToInt(),
                            DiningTableTypeName = dr["dining_table_type_name"].ToString(),
                            FloorSettingId = dr["floor_id"].ToInt(),
                            GroupSerial = dr["group_serial"].ToInt(),
                            IsMainTable = dr["IsMainTable"].ToInt() == 1,
                            OrderAmount = dr["type_fee_calculate_type"].ToInt() == (int)BusinessLogicCommon.Enums.TableTypeFeeCalculateType.Const ? dr["need_pay_amount"].ToDecimal() : dr["need_pay_amount"].ToDecimal() + dr["manual_cut_money"].ToDecimal() - dr["small_amount"].ToDecimal(),
                            HasPayAmount = paymentDatas.ContainsKey(consumptionId) ? paymentDatas[consumptionId].Sum(t => t.Item3) : 0,
                            LastPayTime = paymentDatas.ContainsKey(consumptionId) ? paymentDatas[consumptionId].Where(m => m.Item4 > DateTime.MinValue).Max(m => m.Item4) : DateTime.MinValue,
                            NeedPayAmount = dr["need_pay_amount"].ToDecimal(),
                            OrderId = dr["order_id"].ToLong(),
                            PeopleNum = dr["people_num"].ToInt(),
                            TableName = dr["table_name"].ToString(),
                            TablePeopleNum = dr["table_people_num"].ToInt(),
                            IsTypeFeeDiscountBefore = isTypeFeeDiscountBefore,
                            TableSerial = dr["table_serial"].ToString(),
                            TypeFeeCalculateType = (BusinessLogicCommon.Enums.TableTypeFeeCalculateType)dr["type_fee_calculate_type"].ToInt(),
                            VirtualTableSerial = dr["virtual_table_serial"].ToInt(),
                            Waiter = dr["waiter"].ToInt(),
                            WaiterName = dr["waiter_name"].ToString(),
                            OrderPropery = dr["order_property"].ToInt(),
                            OrderSource = dr["order_source"].ToInt(),
                            WholeBillId = dr["whole_bill_id"].ToLong(),
                            OrderSerialNumer = dr["serial_number"].ToString(),
                            MemoryCode = dr["memory_code"].ToString(),
                            OnlineFansId = dr["online_fans_id"].ToInt(),
                            MemberId = dr["member_id"].ToInt(),
                            HasPay = paymentDatas.ContainsKey(consumptionId),

                            HasDeposit = paymentDatas.ContainsKey(consumptionId) && paymentDatas[consumptionId].Exists(t => t.Item2),
                            HasRemark = dr["has_remark"].ToInt(),
                            OrderDishCount = dr["order_dish_count"].ToInt(),
                            IsTakeupDish = dr["is_takeup_dish"].ToInt(),
                            TakeupBanquetNum = dr["takeup_banquet_num"].ToInt(),
                            TimeChargeType = dr["time_charge_type"].ToInt()
                        };

                        // Per-order flags apply only to rows that carry an order. Rows without one
                        // keep the model's defaults.
                        if (model.OrderId > 0)
                        {
                            if (timerInfos.ContainsKey(model.OrderId))
                            {
                                // 1 while any timer of the order is still running, 2 once every
                                // timer is stopped.
                                model.HasTimerCharge = timerInfos[model.OrderId].All(t => t.IsStop == 1) ? 2 : 1;
                                var tabletypeinfo = POSLocalDataCache.Instance.TableTypes.Find(o => o.DiningTableTypeId == model.DiningTableTypeId);
                                // The fee is worked out from this order's timers, its current
                                // OrderAmount and the table type looked up in the local cache by
                                // type id.
                                var amount = ConsumptionSettle.CalculateTimerFee(timerInfos[model.OrderId], model.OrderAmount, tabletypeinfo, true);

                                model.TimerAmount = amount;
                            }
                            if (orderDishes.ContainsKey(model.OrderId))
                            {
                                model.HasNotConfirmWeight = orderDishes[model.OrderId] ? 1 : 0;
                            }
                            if (hasConfirmWeightOrderDishes.ContainsKey(model.OrderId))
                            {
                                model.HasConfirmWeight = hasConfirmWeightOrderDishes[model.OrderId] ? 1 : 0;
                            }
                            if (waitCallDishes.ContainsKey(model.OrderId))
                            {
                                model.HasWaitCall = waitCallDishes[model.OrderId];
                            }
                        }

                        int payUserId;
                        // Only consumptions returned by the pre-settle query get a name, resolved
                        // from the stored user id.
                        if (preSettlePayerDict != null && preSettlePayerDict.TryGetValue(model.ConsumptionId, out payUserId))
                        {
                            model.PreSettleUser = UserBiz.Instance.GetUserNameById(payUserId);
                            // Names longer than five characters keep only their first five, so a
                            // seven-character name loses its last two.
                            if (model.PreSettleUser.Length > 5)
                            {
                                model.PreSettleUser = model.PreSettleUser.Substring(0, 5);
                            }
                        }

                        // Tables outside a group get a three-way flag. It is 0 with no online
                        // payment, 1 with at least one payment carrying an online pay order id,
                        // and 2 when all payments together reach OrderAmount.
                        if (model.GroupSerial == 0)
                        {
                            model.HasOnlinePay = 0;
                            if (paymentDatas.ContainsKey(consumptionId))
                            {
                                if (paymentDatas[consumptionId].Exists(t => t.Item1 > 0))
                                {
                                    model.HasOnlinePay = 1;
                                    var payAmount = paymentDatas[consumptionId].Sum(t => t.Item3);
                                    // The sum includes non-online payments: with OrderAmount
                                    // 104.6, payments of 60 online and 50 other give 110, so the
                                    // flag becomes 2.
                                    if ((model.OrderAmount) <= payAmount)
                                    {
                                        model.HasOnlinePay = 2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Grouped tables get only 0 or 1 here, and their amounts are split
                            // across the group further down.
                            model.HasOnlinePay = (paymentDatas.ContainsKey(consumptionId) && paymentDatas[consumptionId].Exists(t => t.Item1 > 0)) ? 1 : 0;
                        }

                        // Virtual table rows are kept apart so they can be placed next to their
                        // real table at the end.
                        if (model.IsVirtualTable)
                        {
                            // A table name A1 with virtual serial 2 becomes A1-2.
                            model.TableName += "-" + model.VirtualTableSerial;
                            virtualTableOrderList.Add(model);
                        }
                        else
                        {
                            tableOrderList.Add(model);
                        }
                    }

                    // Collects the order ids already handled by a group split, so the next loop
                    // leaves their amounts alone instead of adding the timer fee a second time.
                    var groupOrderMap = new HashSet<long>();
                    foreach (var tbOrder in tableOrderList)
                    {
                        // Each main table with an order drives the split for every real-table row
                        // with the same WholeBillId. Virtual rows are not searched.
                        if (tbOrder.OrderId != 0 && tbOrder.IsMainTable)
                        {
                            // The main table's paid amount stands for the payment of the whole
                            // group.
                            var hasPayAmount = tbOrder.HasPayAmount;
                            var groupOrders = tableOrderList.FindAll(t => t.WholeBillId == tbOrder.WholeBillId);
                            // Summed before the loop below rewrites OrderAmount, so it uses the
                            // amounts as built from the row.
                            var groupOrderAmount = groupOrders.Sum(t => t.TimerAmount + t.OrderAmount);
                            foreach (var order in groupOrders)
                            {
                                // Each member's due becomes its need_pay_amount plus its timer
                                // fee.
                                var needpay = order.NeedPayAmount + order.TimerAmount;
                                order.OrderAmount = needpay;
                                if (needpay > 0)
                                {
                                    // The payment is shared in proportion to each member's due.
                                    // With a group total of 300 and 150 paid, a member due 100 is
                                    // credited 100 / 300 * 150 = 50 and owes 50.
                                    order.ObligationAmount = order.OrderAmount - (needpay / groupOrderAmount * hasPayAmount).ToFixed(2);
                                }
                                else
                                {
                                    order.ObligationAmount = 0;
                                }
                                // Overpayment shows as an obligation of 0, never as a negative
                                // value.
                                if (order.ObligationAmount < 0)
                                {
                                    order.ObligationAmount = 0;
                                }
                                if (groupOrderMap.Contains(order.OrderId) == false)
                                {
                                    groupOrderMap.Add(order.OrderId);
                                }
                            }
                        }
                    }
                    // Orders not in any group, real tables first and then virtual ones, fold the
                    // timer fee into OrderAmount. Their obligation is the amount due plus the
                    // timer fee minus paid, floored at 0.
                    foreach (var o in tableOrderList.Concat(virtualTableOrderList))
                    {
                        // Example: need 80, timer 20 and paid 50 raise OrderAmount by 20 and leave
                        // an obligation of 50, while paid 120 leaves 0.
                        if (o.OrderId != 0 && groupOrderMap.Contains(o.OrderId) == false)
                        {
                            o.OrderAmount = o.OrderAmount + o.TimerAmount;
                            o.ObligationAmount = o.NeedPayAmount + o.TimerAmount - o.HasPayAmount;
                            if (o.ObligationAmount < 0)
                            {
                                o.ObligationAmount = 0;
                            }
                        }
                    }
                    // Only real-table rows with VirtualTableSerial at most 0 get a booking, and
                    // the first reservation with the same table id is used.
                    if (reservationOrders.Count > 0)
                    {
                        foreach (DiningTableViewModel info in tableOrderList)
                        {
                            if (info.VirtualTableSerial <= 0)
                            {
                                ReservationOrder res = reservationOrders.Find(o => o.TableId == info.DiningTableId);
                                if (res != null)
                                {
                                    info.BookOrder = res;
                                }
                                // The people count is taken from the booking only while the table
                                // is in Reservation status.
                                if (DiningTableStatusType.Reservation == info.DiningTableStatus && info.BookOrder != null)
                                {
                                    info.PeopleNum = res.PeopleNum;
                                }
                            }
                        }
                    }
                    #region 多虚拟餐台时，它们的顺序是不定

                    // Sorting by table id, then serial, fixes the order in which the inserts below
                    // run.
                    virtualTableOrderList = virtualTableOrderList.OrderBy(o => o.DiningTableId).ThenBy(o => o.VirtualTableSerial).ToList();
                    virtualTableOrderList.ForEach(o =>
                    {
                        // Each virtual row goes right after the last row of its table, which may
                        // already be a lower-serial virtual row. Serials 1 and 2 of table A1
                        // therefore end up as A1, A1-1, A1-2.
                        var idx = tableOrderList.FindLastIndex(t => t.DiningTableId == o.DiningTableId);
                        if (idx > -1)
                        {
                            tableOrderList.Insert(idx + 1, o);
                        }
                        else
                        {
                            // A virtual row with no matching real table goes to the front. Because
                            // later unmatched rows also go in at 0, unmatched rows of different
                            // tables end up in descending table id.
                            tableOrderList.Insert(0, o);
                        }
                    });

                    #endregion 多虚拟餐台时，它们的顺序是不定

                    if (tableOrderList.Count == 0)
                        tableOrderList.AddRange(virtualTableOrderList);
                }

                // Stored so the error path below can return this list.
                lastFindDiningTableList = tableOrderList;
                return tableOrderList;
            }
            catch (Exception ex)
            {
                LogUtil.Error("查找餐台 FindDiningTableList 异常", ex);
                // Any exception from the queries, conversions or calculations is logged. Callers
                // then get whatever lastFindDiningTableList holds, which each successful call
                // sets, instead of an error.
                return lastFindDiningTableList;
            }
        }
    }
}
