/*
 * Maps shift-exchange query results into a SettlementDataDTO. A DataSet holding up to six tables
 * is read by position into consumptions, payments, dining orders, order dishes, takeout statistics
 * and the last settlement log id, and reading stops at the first table that is absent. Authorizer
 * rows from a separate SQL query can then fill in the present and return reason texts on matching
 * dishes. The field _floorId is shared by two steps: GetFloorCondition turns it into a floor JOIN
 * for an order query, and the converter uses it to trim consumptions and payments to those the
 * loaded orders refer to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// Builds a SQL fragment that limits an order query to one floor. Only a _floorId of
        /// exactly 0 gives an empty string, which means no filter. For example, alias "o" with
        /// _floorId 3 gives " INNER JOIN dining_table __dot ON
        /// __dot.dining_table_id=o.dining_table_id AND  __dot.floor_id=3". The leading space lets
        /// the fragment follow the table alias directly.
        /// </summary>
        private string GetFloorCondition(string orderAlias)
        {
            if (_floorId == 0)
            {
                return string.Empty;
            }
            else
            {
                // orderAlias must be the alias the enclosing query gives its order table, or the
                // ON clause will not resolve.
                return string.Format(" INNER JOIN dining_table __dot ON __dot.dining_table_id={0}.dining_table_id AND  __dot.floor_id={1}", orderAlias, _floorId);
            }

        }

        //订单授权记录
        private List<OrderDishOperationAuthorizerInfo> CreateOperationAuthorizers(string sql)
        {
            // Runs the caller's SQL unchanged, so that query must return the columns authorizer,
            // operation_type, operation_reason_id, operator and order_dish_id.
            DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
            List<OrderDishOperationAuthorizerInfo> resultList = new List<OrderDishOperationAuthorizerInfo>();
            // A null table gives an empty list, so callers never receive null.
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Convert.ToInt32 throws on DBNull, so the four int columns must be non-null.
                    // order_dish_id is passed through TryConvertUtil with 0 as the fallback.
                    resultList.Add(new OrderDishOperationAuthorizerInfo()
                    {
                        Authorizer = Convert.ToInt32(row["authorizer"]),
                        OperationType = Convert.ToInt32(row["operation_type"]),
                        OperationReasonId = Convert.ToInt32(row["operation_reason_id"]),
                        Operator = Convert.ToInt32(row["operator"]),
                        OrderDishId = TryConvertUtil.ToLong(row["order_dish_id"], 0)
                    });
                }
            }
            return resultList;
        }

        //更新退菜说明 赠菜说明
        private void UpdateSettlementDataDTO(SettlementDataDTO model, List<OrderDishOperationAuthorizerInfo> listOperationAuthorizer)
        {
            if (listOperationAuthorizer == null || listOperationAuthorizer.Count == 0)
            {
                return;
            }
            // The operation type picks which field is written: 1 writes the present reason and 2
            // writes the return reason, and every other type is ignored. A dish is matched on
            // OrderDishId through Find, so only the first matching dish is updated, and records
            // for dishes that are not in the list are skipped. A later record of the same type for
            // the same dish overwrites an earlier one. model.ListOrderDish must be non-null, which
            // ConvertTOSettlementDataDTO guarantees.
            listOperationAuthorizer.ForEach(o =>
            {
                if (o.OperationType == 1)//赠送
                {
                    OrderDishShitfExchangeDTO orderDish = model.ListOrderDish.Find(t => t.OrderDishId == o.OrderDishId);
                    if (orderDish != null)
                    {
                        // Each record triggers its own lookup from reason id to reason text.
                        orderDish.DishPresentReason = ReasonBiz.Instance.GetReasonTextById(o.OperationReasonId);
                    }
                }
                else if (o.OperationType == 2)//退菜
                {
                    OrderDishShitfExchangeDTO orderDish = model.ListOrderDish.Find(t => t.OrderDishId == o.OrderDishId);
                    if (orderDish != null)
                    {
                        orderDish.DishReturnReason = ReasonBiz.Instance.GetReasonTextById(o.OperationReasonId);
                    }
                }
            });
        }

        //转换dateset结果集到销售数据
        private SettlementDataDTO ConvertTOSettlementDataDTO(DataSet ds)
        {
            // All five lists are created before any table is checked, so even an empty DataSet
            // returns non-null lists.
            SettlementDataDTO model = new SettlementDataDTO();
            model.ListConsumption = new List<ConsumptionShitfExchangeDTO>();
            model.ListConsumptionPayment = new List<ConsumptionPaymentShitfExchangeDTO>();
            model.ListDiningOrder = new List<DiningOrderShitfExchangeDTO>();
            model.ListOrderDish = new List<OrderDishShitfExchangeDTO>();
            model.TakeoutStatistics = new List<TakeoutStatisticsModel>();
            // Tables are read by index. Each early return leaves every later list empty and
            // LastSettlementLogId unset.
            if (ds.Tables.Count < 1)
            {
                return model;
            }

            //消费明细
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                ConsumptionShitfExchangeDTO consumption = new ConsumptionShitfExchangeDTO();
                // Table 0 gives one consumption per row. Most amounts are converted from the
                // column's string form, and ids pass 0 as the fallback.
                consumption.ComputerId = TryConvertUtil.ToInt(dr["terminal_id"], 0);
                consumption.SourceFillMinimumCharge = TryConvertUtil.ToDecimal(dr["source_fill_minimum_charge"].ToString());
                consumption.FillMinimumCharge = TryConvertUtil.ToDecimal(dr["fill_minimum_charge"].ToString());
                consumption.ConsumptionId = TryConvertUtil.ToLong(dr["consumption_id"], 0);
                consumption.DiscountAmount = TryConvertUtil.ToDecimal(dr["discount_amount"].ToString());
                consumption.ManualCutMoney = TryConvertUtil.ToDecimal(dr["manual_cut_money"].ToString());                 //手动抹零
                consumption.ConsumptionAmount = TryConvertUtil.ToDecimal(dr["consumption_amount"].ToString());
                consumption.SpecailPreferentialAmount = TryConvertUtil.ToDecimal(dr["special_preferential_amount"].ToString());
                consumption.MemberPreferentialAmount = TryConvertUtil.ToDecimal(dr["member_preferential_amount"].ToString());      //会员折扣额
                consumption.PreferentialAmount = TryConvertUtil.ToDecimal(dr["preferential_amount"].ToString());
                consumption.OtherPreferentialAmount = TryConvertUtil.ToDecimal(dr["other_preferential_amount"].ToString());         //外部优惠额
                consumption.PresentAmount = TryConvertUtil.ToDecimal(dr["present_amount"].ToString());
                consumption.NeedPayAmount = TryConvertUtil.ToDecimal(dr["need_pay_amount"].ToString());
                consumption.OperatorId = TryConvertUtil.ToInt(dr["created_by"], 0);
                consumption.ServiceFee = TryConvertUtil.ToDecimal(dr["service_fee"].ToString());
                consumption.SettlementLogId = TryConvertUtil.ToLong(dr["settlement_log_id"], 0);
                consumption.SmallAmount = TryConvertUtil.ToDecimal(dr["small_amount"].ToString());
                consumption.SourceServiceFee = TryConvertUtil.ToDecimal(dr["source_service_fee"].ToString());
                consumption.BillDate = TryConvertUtil.ToDateTime(dr["bill_date"].ToString());
                consumption.IsEmptyConsumption = TryConvertUtil.ToInt(dr["is_empty_consumption"], 0);
                consumption.InvoiceMoney = TryConvertUtil.ToDecimal(dr["invoice_money"], 0);										//发票金额
                consumption.PeopleNum = TryConvertUtil.ToInt(dr["people_num"]);
                consumption.BusinessTimespanId = TryConvertUtil.ToInt(dr["business_timespan_id"], 0);
                consumption.ReSettleCount = TryConvertUtil.ToInt(dr["re_settle_count"], 0);
                consumption.DiscountSchemeId = TryConvertUtil.ToInt(dr["discount_scheme_id"], 0);
                model.ListConsumption.Add(consumption);
            }

            //消费支付明细
            if (ds.Tables.Count < 2)
            {
                return model;
            }
            // Table 1 holds payments, which link to their consumption only through ConsumptionId.
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                ConsumptionPaymentShitfExchangeDTO payment = new ConsumptionPaymentShitfExchangeDTO();
                payment.ConsumptionId = TryConvertUtil.ToLong(dr["consumption_id"], 0);
                payment.PaymentMoney = TryConvertUtil.ToDecimal(dr["payment_money"].ToString());
                payment.ActualIncome = TryConvertUtil.ToDecimal(dr["sale_income"], 0);
                payment.PaymentTypeId = TryConvertUtil.ToInt(dr["payment_type_id"], 0);
                payment.FixedTicketNumber = TryConvertUtil.ToInt(dr["fixed_ticket_number"], 0);
                payment.PrincipalAmount = TryConvertUtil.ToDecimal(dr["principal_amount"], 0);
                model.ListConsumptionPayment.Add(payment);
            }

            //订单数据
            if (ds.Tables.Count < 3)
            {
                return model;
            }
            // Table names are loaded once, before the loop. ToDictionary throws if two dining
            // tables share an id.
            Dictionary<int, string> dicDinningTables = TableBiz.Instance.FindDiningTableList().ToDictionary(k => k.DiningTableId, v => v.TableName);
            foreach (DataRow dr in ds.Tables[2].Rows)
            {
                DiningOrderShitfExchangeDTO diningOrder = new DiningOrderShitfExchangeDTO();
                diningOrder.ConsumptionId = TryConvertUtil.ToLong(dr["consumption_id"], 0);
                diningOrder.OrderId = TryConvertUtil.ToLong(dr["order_id"].ToString(), 0);
                // The three head counts pass 1 as the fallback, not 0.
                diningOrder.PeopleNum = TryConvertUtil.ToInt(dr["people_num"].ToString(), 1);
                diningOrder.ManPeopleNum = TryConvertUtil.ToInt(dr["man_people_num"].ToString(), 1);
                diningOrder.LadyPeopleNum = TryConvertUtil.ToInt(dr["lady_people_num"].ToString(), 1);
                diningOrder.SnackType = TryConvertUtil.ToInt(dr["snack_type"].ToString(), 0);
                diningOrder.DiningTableId = TryConvertUtil.ToInt(dr["dining_table_id"], 0);
                diningOrder.IsEmptyConsumption = TryConvertUtil.ToInt(dr["is_empty_consumption"], 0);
                // When the table id is not in the dictionary, the name is left empty.
                diningOrder.DiningTableName = dicDinningTables.ContainsKey(TryConvertUtil.ToInt(dr["dining_table_id"], 0)) ? dicDinningTables[TryConvertUtil.ToInt(dr["dining_table_id"], 0)] : string.Empty;
                diningOrder.IsMain = TryConvertUtil.ToInt(dr["is_main"], 0);
                diningOrder.GroupSerial = TryConvertUtil.ToInt(dr["group_serial"], 0);
                model.ListDiningOrder.Add(diningOrder);
            }

            //订单菜品数据
            if (ds.Tables.Count < 4)
            {
                return model;
            }
            // Table 3 gives the order dishes. Discount falls back to 100.00 and DishNum falls back
            // to 1.
            foreach (DataRow dr in ds.Tables[3].Rows)
            {
                OrderDishShitfExchangeDTO orderDish = new OrderDishShitfExchangeDTO();
                orderDish.ActualCookingPrice = TryConvertUtil.ToDecimal(dr["actual_cooking_price"].ToString());
                orderDish.BelongOrderDishId = TryConvertUtil.ToLong(dr["belong_order_dish_id"], 0);
                orderDish.DiningOrderId = TryConvertUtil.ToLong(dr["dining_order_id"], 0);
                orderDish.Discount = TryConvertUtil.ToDecimal(dr["discount"].ToString(), 100.00M);
                orderDish.DishId = TryConvertUtil.ToInt(dr["dish_id"], 0);
                orderDish.DishNum = TryConvertUtil.ToDecimal(dr["dish_num"].ToString(), 1);
                orderDish.DishPrice = TryConvertUtil.ToDecimal(dr["dish_price"].ToString());
                orderDish.DishReturnCount = TryConvertUtil.ToDecimal(dr["dish_return_count"].ToString());
                orderDish.IsFreeDish = TryConvertUtil.ToInt(dr["is_free_dish"].ToString(), 0);
                orderDish.DishProperty = TryConvertUtil.ToInt(dr["dish_property"].ToString(), 0);
                orderDish.ReturnOrderDishId = TryConvertUtil.ToLong(dr["return_order_dish_id"], 0);
                orderDish.CreatedOn = TryConvertUtil.ToDateTime(dr["created_on"].ToString());
                // Both reasons start empty so that UpdateSettlementDataDTO can fill them later
                // from authorizer records.
                orderDish.DishPresentReason = string.Empty;
                orderDish.DishReturnReason = string.Empty;
                orderDish.CreatedBy = TryConvertUtil.ToInt(dr["created_by"], 0);
                orderDish.DishName = dr["dish_name"].ToString();
                orderDish.OrderDishId = TryConvertUtil.ToLong(dr["order_dish_id"], 0);
                orderDish.DishSaleAmount = TryConvertUtil.ToDecimal(dr["dish_sale_amount"], 0);                                 //菜品销售金额
                orderDish.DishOrgSaleAmount = TryConvertUtil.ToDecimal(dr["dish_org_sale_amount"], 0);							//菜品原始销售金额
                // The dish row's present_amount column goes to DishPresentAmount, which is
                // separate from the consumption-level PresentAmount.
                orderDish.DishPresentAmount = TryConvertUtil.ToDecimal(dr["present_amount"], 0);                                //菜品赠送金额
                orderDish.DiscountAmount = TryConvertUtil.ToDecimal(dr["discount_amount"], 0);                                  //菜品已优惠金额
                // The dish_portions_id column is stored as UnitId.
                orderDish.UnitId = TryConvertUtil.ToInt(dr["dish_portions_id"], 0);                                             //菜品规格
                orderDish.DiscountSchemeId = TryConvertUtil.ToInt(dr["discount_scheme_id"], 0);                                 //菜品优惠方案
                orderDish.ActualIncome = TryConvertUtil.ToDecimal(dr["actual_income"], 0);                                      //实收金额
                model.ListOrderDish.Add(orderDish);
            }

            // 外卖数据
            if (ds.Tables.Count < 5)
            {
                return model;
            }
            // Table 4 gives takeout statistics keyed by consumption_id. The coupon, delivery,
            // commission and settle columns are copied one to one under their prefixed names.
            foreach (DataRow dr in ds.Tables[4].Rows)
            {
                TakeoutStatisticsModel takeout = new TakeoutStatisticsModel();
                takeout.amount = TryConvertUtil.ToDecimal(dr["amount"]);
                takeout.consumption_id = TryConvertUtil.ToLong(dr["consumption_id"], 0);
                takeout.elm_commision_amt = TryConvertUtil.ToDecimal(dr["elm_commision_amt"]);
                takeout.elm_coupon_amt = TryConvertUtil.ToDecimal(dr["elm_coupon_amt"]);
                takeout.elm_delivery_fee = TryConvertUtil.ToDecimal(dr["elm_delivery_fee"]);
                takeout.mt_commision_amt = TryConvertUtil.ToDecimal(dr["mt_commision_amt"]);
                takeout.mt_coupon_amt = TryConvertUtil.ToDecimal(dr["mt_coupon_amt"]);
                takeout.mt_delivery_fee = TryConvertUtil.ToDecimal(dr["mt_delivery_fee"]);
                takeout.tel_coupon_amt = TryConvertUtil.ToDecimal(dr["tel_coupon_amt"]);
                takeout.tel_delivery_fee = TryConvertUtil.ToDecimal(dr["tel_delivery_fee"]);
                takeout.third_takeout_type = TryConvertUtil.ToInt(dr["third_takeout_type"]);
                takeout.wx_coupon_amt = TryConvertUtil.ToDecimal(dr["wx_coupon_amt"]);
                takeout.wx_delivery_fee = TryConvertUtil.ToDecimal(dr["wx_delivery_fee"]);
                takeout.elm_settle_amount = TryConvertUtil.ToDecimal(dr["elm_settle_amount"]);
                takeout.mt_settle_amount = TryConvertUtil.ToDecimal(dr["mt_settle_amount"]);
                takeout.elm_product_amount = TryConvertUtil.ToDecimal(dr["elm_product_amount"]);
                takeout.elm_settle_amount1 = TryConvertUtil.ToDecimal(dr["elm_settle_amount1"]);
                takeout.elm_settle_amount2 = TryConvertUtil.ToDecimal(dr["elm_settle_amount2"]);
                takeout.mt_product_amount = TryConvertUtil.ToDecimal(dr["mt_product_amount"]);
                takeout.mt_settle_amount2 = TryConvertUtil.ToDecimal(dr["mt_settle_amount2"]);
                takeout.mt_settle_amount1 = TryConvertUtil.ToDecimal(dr["mt_settle_amount1"]);
                model.TakeoutStatistics.Add(takeout);
            }

            // Table 5 is optional, and only its first row is read. If the table is absent or
            // empty, LastSettlementLogId keeps its default.
            if (ds.Tables.Count >= 6)
            {
                DataTable dt = ds.Tables[5];
                if (dt != null && dt.Rows.Count >= 1)
                {
                    model.LastSettlementLogId = TryConvertUtil.ToLong(dt.Rows[0]["settlement_log_id"], 0);
                }
            }
            // When a floor is selected, the consumption and payment lists are rebuilt to keep only
            // entries whose ConsumptionId appears on some loaded dining order. They are added in
            // dining-order sequence. Dishes and takeout statistics are left as loaded.
            if (_floorId > 0)
            {
                List<ConsumptionShitfExchangeDTO> lstConsumption = new List<ConsumptionShitfExchangeDTO>();
                List<ConsumptionPaymentShitfExchangeDTO> lstConsumptionPayment = new List<ConsumptionPaymentShitfExchangeDTO>();
                // ToDictionary throws if table 0 returns the same consumption_id twice.
                Dictionary<long, ConsumptionShitfExchangeDTO> dicConsumption = model.ListConsumption.ToDictionary(k => k.ConsumptionId, v => v);
                // Payments are grouped per consumption so that each order can pull all of its
                // payments at once.
                Dictionary<long, List<ConsumptionPaymentShitfExchangeDTO>> dicPayment = model.ListConsumptionPayment.GroupBy(g => g.ConsumptionId).ToDictionary(k => k.Key, v => v.ToList());
                foreach (DiningOrderShitfExchangeDTO item in model.ListDiningOrder)
                {
                    // Several orders can share one consumption. For example, if orders A and B
                    // both carry consumption 7, the Contains checks add consumption 7 and each of
                    // its payments only once.
                    if (dicConsumption.ContainsKey(item.ConsumptionId) && !lstConsumption.Contains(dicConsumption[item.ConsumptionId]))
                    {
                        lstConsumption.Add(dicConsumption[item.ConsumptionId]);
                    }
                    if (dicPayment.ContainsKey(item.ConsumptionId))
                    {
                        foreach (ConsumptionPaymentShitfExchangeDTO dto in dicPayment[item.ConsumptionId])
                        {
                            if (!lstConsumptionPayment.Contains(dto))
                            {
                                lstConsumptionPayment.Add(dto);
                            }
                        }
                    }
                }
                // The lists are replaced, so any consumption or payment that no loaded order
                // refers to is dropped from the result.
                model.ListConsumption = lstConsumption;
                model.ListConsumptionPayment = lstConsumptionPayment;
            }
            return model;
        }
    }
}
