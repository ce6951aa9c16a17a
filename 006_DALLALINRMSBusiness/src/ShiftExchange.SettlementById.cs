/*
 * Loads all records tied to one settlement id for shift handover, and builds discount scheme
 * report lines from cached lists. GetSettlementBusinessData builds two multi-statement SQL batches
 * and runs each as one DataSet. The first reads the *_history tables. The second reads the
 * same-named tables without that suffix and also looks up the previous settlement log id. Both
 * results pass through the same converter, and the second result's lists are appended to the first
 * before authorizer data is applied. GetDiscountSchemeList reads the class's _listConsumption and
 * _listOrderDish fields and filters copies of them, leaving the fields unchanged.
 */
#region

using DALLALIN.RMS.DTO.Business;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO.DataDTO;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

#endregion

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 换班
    /// </summary>
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// 获取结算信息
        /// </summary>
        /// <param name="settlementId"></param>
        /// <returns></returns>
        public SettlementDataDTO GetSettlementBusinessData(long settlementId)
        {
            // Every statement in this batch keeps only rows with status_code=1 and ties back to
            // consumption_history through settlement_log_id. The {0} placeholder is filled by one
            // string.Format call further down, so each statement must keep using {0} for the same
            // settlement id.
            string sqlQuery = "SELECT " +
                              GetShiftExchangeTableFileds("consumption", "") +
                              " FROM consumption_history WHERE settlement_log_id='{0}' AND status_code=1;";
            // Payment rows are matched through the derived table t1, which holds the consumption
            // ids of this settlement, rather than by joining consumption_history directly.
            sqlQuery += "SELECT " + GetShiftExchangeTableFileds("consumption_payment", "ph.") + @" FROM consumption_payment_history ph,
                                    (SELECT consumption_id FROM consumption_history c WHERE  c.settlement_log_id='{0}'  AND c.status_code=1 ) t1
                                    WHERE t1.consumption_id = ph.`consumption_id` AND ph.status_code=1;";

            sqlQuery += "SELECT " + GetShiftExchangeTableFileds("dining_order", "oh.") + @"  FROM dining_order_history oh 
                                        INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                                    WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND oh.status_code=1;";
            // Dish rows are reached in two hops, consumption to dining order to dish, and both the
            // order and the dish must have status_code=1.
            sqlQuery += "SELECT  " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish_history od
                                            ,
                                            (  SELECT oh.order_id FROM dining_order_history oh
                                                INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                                                WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND oh.status_code=1 
                                             ) t1
                                            WHERE od.dining_order_id=t1.order_id AND od.status_code=1;";
            #region 外卖统计数据
            // Returns one row per takeout_delivery that is linked to this settlement through
            // dining_order_history. third_takeout_type picks the source of the amounts: 0 and 1
            // use the consumption's service_fee and preferential_amount, 2 uses ol_ele_order, 3
            // uses ol_meituan_settlement, and 4 and 5 use cd_takeout_order. Type 5 feeds the elm_
            // columns and type 4 feeds the mt_ columns. Each LEFT JOIN carries its type test in
            // the ON clause, and each IF returns 0 for other types, so columns from unmatched
            // tables never enter a sum. Example: type 3 with foodAmount 50, shippingAmount 5 and
            // totalActivityAmount 8 gives mt_settle_amount 47, mt_settle_amount1 42,
            // mt_product_amount 50, and 0 in every elm_ column.
            sqlQuery += @"SELECT
c.consumption_id,
-- 配送费
IF(td.third_takeout_type =0, c.service_fee ,0) AS tel_delivery_fee,
IF(td.third_takeout_type =1, c.service_fee ,0) AS wx_delivery_fee,
(IF(td.third_takeout_type =2, ot.deliverFee ,0) + IF(td.third_takeout_type =5, cd.deliveryDisTotalPrice + cd.deliveryFee,0)) AS elm_delivery_fee,
(IF(td.third_takeout_type =3, ms.shippingAmount ,0)+ IF(td.third_takeout_type =4, cd.deliveryDisTotalPrice + cd.deliveryFee,0)) AS mt_delivery_fee,
-- 单数
td.third_takeout_type,
-- 优惠
IF(td.third_takeout_type =0, c.preferential_amount ,0) AS tel_coupon_amt,
IF(td.third_takeout_type =1, c.preferential_amount ,0) AS wx_coupon_amt,
(IF(td.third_takeout_type =2, ot.shopPart ,0) + IF(td.third_takeout_type =5, cd.merchantBearPrice,0)) AS elm_coupon_amt,
(IF(td.third_takeout_type =3, ms.totalActivityAmount ,0) + IF(td.third_takeout_type =4, cd.merchantBearPrice,0)) AS mt_coupon_amt,
-- 应收金额
c.need_pay_amount AS amount,
-- 抽佣金额
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0)) AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0) + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0)) AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0)) AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0)) AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0)) AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN  dining_order_history oh ON td.rms_order_id = oh.order_id
INNER JOIN  consumption_history c ON oh.consumption_id=c.consumption_id
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND  td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot   ON td.third_takeout_type = 2 AND  td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE  c.settlement_log_id='{0}' AND c.status_code=1;";
            #endregion 外卖统计数据
            #region 作废表部分
            // Reads consumption, consumption_payment, dining_order and order_dish with the same
            // status filters and column lists as the history batch. The statements are in the same
            // order, so one converter can handle both DataSets. Here the payments are joined
            // straight to consumption instead of going through a derived table.
            string oldSqlQuery = "SELECT " +
                                 GetShiftExchangeTableFileds("consumption", "") +
                                 " FROM consumption WHERE settlement_log_id='{0}'  AND status_code=1;";
            oldSqlQuery += "SELECT " + GetShiftExchangeTableFileds("consumption_payment", "ph.") + @" FROM consumption_payment ph 
                                    INNER JOIN consumption c ON ph.consumption_id=c.consumption_id
                                WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND ph.status_code=1; ";

            oldSqlQuery += "SELECT " + GetShiftExchangeTableFileds("dining_order", "oh.") + @" FROM dining_order oh 
                                INNER JOIN consumption c ON oh.consumption_id=c.consumption_id
                            WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND oh.status_code=1;";
            oldSqlQuery += "SELECT  " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish od
                                INNER JOIN dining_order oh ON od.dining_order_id=oh.order_id
                                INNER JOIN consumption c ON oh.consumption_id=c.consumption_id
                            WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND od.status_code=1 AND oh.status_code=1;";
            #region 外卖统计数据
            // Its column expressions match the history version one for one; only the joined order
            // and consumption tables differ. This lets rows from both batches merge into one
            // TakeoutStatistics list.
            oldSqlQuery += @"SELECT
c.consumption_id,
-- 配送费
IF(td.third_takeout_type =0, c.service_fee ,0) AS tel_delivery_fee,
IF(td.third_takeout_type =1, c.service_fee ,0) AS wx_delivery_fee,
(IF(td.third_takeout_type =2, ot.deliverFee ,0) + IF(td.third_takeout_type =5, cd.deliveryDisTotalPrice + cd.deliveryFee,0)) AS elm_delivery_fee,
(IF(td.third_takeout_type =3, ms.shippingAmount ,0)+ IF(td.third_takeout_type =4, cd.deliveryDisTotalPrice + cd.deliveryFee,0)) AS mt_delivery_fee,
-- 单数
td.third_takeout_type,
-- 优惠
IF(td.third_takeout_type =0, c.preferential_amount ,0) AS tel_coupon_amt,
IF(td.third_takeout_type =1, c.preferential_amount ,0) AS wx_coupon_amt,
(IF(td.third_takeout_type =2, ot.shopPart ,0) + IF(td.third_takeout_type =5, cd.merchantBearPrice,0)) AS elm_coupon_amt,
(IF(td.third_takeout_type =3, ms.totalActivityAmount ,0) + IF(td.third_takeout_type =4, cd.merchantBearPrice,0)) AS mt_coupon_amt,
-- 应收金额
c.need_pay_amount AS amount,
-- 抽佣金额
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0)) AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0) + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0)) AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0)) AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0)) AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0)) AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN dining_order oh ON td.rms_order_id = oh.order_id
INNER JOIN  consumption c ON oh.consumption_id = c.consumption_id
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot ON td.third_takeout_type = 2 AND td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE  c.settlement_log_id='{0}' AND c.status_code=1;";

            #endregion 外卖统计数据 

            // Adds a sixth statement that only this batch has. It selects the largest
            // settlement_log_id below the given one, which is the previous settlement, and returns
            // no row when no lower id exists. Example: with logs 10, 12 and 15 and an id of 15, it
            // returns 12.
            string slQuery = oldSqlQuery + @"
                        SELECT 
                            settlement_log_id
                        FROM
                            settlement_log 
                        WHERE settlement_log_id < '{0}'
                        ORDER BY settlement_log_id DESC
                        LIMIT 1;";
            #endregion
            // Gathers dish operation authorizer rows from both the current and the history table
            // chains, with every level filtered to status_code=1. UNION ALL keeps all rows from
            // both halves without removing duplicates.
            string opAuthorizerQuery = @"
                SELECT 
                oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
                FROM order_dish_operation_authorizer oa
                INNER JOIN order_dish od ON oa.order_dish_id = od.order_dish_id
                INNER JOIN dining_order oh ON od.dining_order_id=oh.order_id
                INNER JOIN consumption c ON oh.consumption_id=c.consumption_id
                WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND od.status_code=1 AND oh.status_code=1  AND oa.status_code=1
                UNION ALL
                SELECT 
                oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
                FROM order_dish_operation_authorizer_history oa
                INNER JOIN order_dish_history od ON oa.order_dish_id = od.order_dish_id
                INNER JOIN dining_order_history oh ON od.dining_order_id=oh.order_id
                INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                WHERE c.settlement_log_id='{0}' AND c.status_code=1 AND od.status_code=1 AND oh.status_code=1 AND oa.status_code=1
                ";
            // The formatted text is handed to CreateOperationAuthorizers below and is not executed
            // in this method.
            opAuthorizerQuery = string.Format(opAuthorizerQuery, settlementId);
            sqlQuery = string.Format(sqlQuery, settlementId);
            // The two batches run as separate round trips, and each returns all of its result sets
            // in a single DataSet.
            DataSet data = DataManager.IData.ExecuteDataSet(sqlQuery, false);

            slQuery = string.Format(slQuery, settlementId);
            DataSet softData = DataManager.IData.ExecuteDataSet(slQuery, false);
            // Both DataSets go through the same converter, which is why the batches must keep
            // matching statement order and columns.
            SettlementDataDTO newData = ConvertTOSettlementDataDTO(data);
            SettlementDataDTO oldData = ConvertTOSettlementDataDTO(softData);



            // Appending keeps history rows ahead of current-table rows in each merged list.
            newData.ListConsumption.AddRange(oldData.ListConsumption);//将作废表中的计量加入新表
            newData.ListConsumptionPayment.AddRange(oldData.ListConsumptionPayment);
            newData.ListDiningOrder.AddRange(oldData.ListDiningOrder);
            newData.ListOrderDish.AddRange(oldData.ListOrderDish);
            newData.TakeoutStatistics.AddRange(oldData.TakeoutStatistics);
            // Only the second batch selects the previous settlement id, so this value is taken
            // from oldData.
            newData.LastSettlementLogId = oldData.LastSettlementLogId;
            
            var opAuths = CreateOperationAuthorizers(opAuthorizerQuery);
            // This call runs after the merge, so it receives dish lists from both batches together
            // with authorizer rows from both table sets.
            UpdateSettlementDataDTO(newData,opAuths);
            return newData;
        }

        /// <summary>
        /// 获取优惠方案列表数据
        /// </summary>
        private List<DrpDiscountSchemeLine> GetDiscountSchemeList(int code, FiterType ft, SaleReportDishQueryType saleReportDishQueryType)
        {
            // With a code of 0 or less, or any other FiterType, all consumptions are kept. FindAll
            // returns a new list, so _listConsumption stays unchanged.
            var consumption = _listConsumption;
            if (ft == FiterType.LoginName)//操作员权限
            {
                if (code > 0)
                {
                    consumption = consumption.FindAll(o => o.OperatorId == code);
                }
            }
            else if (ft == FiterType.ComputerCode && code > 0)//机台号 权限
            {
                consumption = consumption.FindAll(o => o.ComputerId == code);
            }

            // Each query type removes a different DishProperty value, and DishAndPackageMain
            // removes both of them. Any other query type keeps all dishes.
            var orderDish = _listOrderDish;
            if (saleReportDishQueryType == SaleReportDishQueryType.Dish)
            {
                orderDish = orderDish.Where(d => d.DishProperty != (int)DishProperty.CurrentNotCalculatedDish).ToList();
            }
            else if (saleReportDishQueryType == SaleReportDishQueryType.OnlyDish)
            {
                orderDish = orderDish.Where(d => d.DishProperty != (int)DishProperty.DishMultiMain).ToList();
            }
            else if (saleReportDishQueryType == SaleReportDishQueryType.DishAndPackageMain)
            {
                orderDish = orderDish.Where(d => d.DishProperty != (int)DishProperty.DishMultiMain && d.DishProperty != (int)DishProperty.CurrentNotCalculatedDish).ToList();
            }

            // Counts consumptions per scheme id, skipping those with no scheme (id 0 or below).
            // The result is materialized into an array before the joins.
            var dsNum = (from m in consumption where m.DiscountSchemeId > 0 group m by m.DiscountSchemeId into dsm select new { DiscountSchemeId = dsm.Key, Num = dsm.Count() }).ToArray();
            // Sums DiscountAmount per scheme id over the filtered dishes, again ignoring ids of 0
            // or below.
            var dsAmount = from m in orderDish where m.DiscountSchemeId > 0 group m by m.DiscountSchemeId into dsm select new { DiscountSchemeId = dsm.Key, Amount = dsm.Sum(n => n.DiscountAmount) };
            // Both joins are inner joins. A scheme yields a line only if it has at least one
            // consumption, at least one discounted dish and an entry in the cached
            // DiscountPriceSchemes. Example: scheme 7 on two consumptions and on dishes with
            // discounts 3 and 4.5 gives Num 2 and Amount 7.5.
            return (from a in dsNum.Join(dsAmount, num => num.DiscountSchemeId, amount => amount.DiscountSchemeId,
               (num, amount) => new { num, amount })
                    .Join(POSLocalDataCache.Instance.DiscountPriceSchemes,
                    a => a.num.DiscountSchemeId,
                    discountScheme => discountScheme.PriceScheme.PriceSchemeId,
                    (a, discountScheme) => new DrpDiscountSchemeLine
                    {
                        DrpDiscountSchemeName = discountScheme.PriceScheme.SchemeName,
                        DrpDiscountSchemeNum = a.num.Num,
                        DrpDiscountSchemeAmount = a.amount.Amount
                    }) select a).ToList();
        }
    }
}
