/*
 * Gathers the consumption data for a shift exchange over one business date or a date range and
 * turns it into a SettlementDataDTO. One multi-statement batch returns, in order, consumptions
 * with consumption_status 99, their payments, dining orders, ordered dishes and a per-order
 * takeout fee and income breakdown, plus the latest settlement_log row when a single date is asked
 * for. A separate query for dish operation authorizers runs on its own call. Both SQL texts are
 * assembled first and only then filled in with string.Format, so each branch's positional
 * placeholders must line up with the arguments it passes. The timespan filter comes from the
 * instance field _businessTimespanId, which every query built here shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// 获取交班业务数据
        /// </summary>
        /// <param name="beginBusinessDate">开始业务日</param>
        /// <param name="endBusinessDate">结束业务日</param>
        /// <param name="isHistory">是否为历史</param>
        public SettlementDataDTO GetSettlementBusinessData(DateTime beginBusinessDate, DateTime endBusinessDate, bool isHistory, bool isDataManage = false, List<long>  dataManageConsumptionIds = null)
        {
            // strSql holds the main batch that is read into a DataSet; strSql1 holds the
            // operation-authorizer query, which runs separately and never gets the data-manage
            // filters.
            string strSql = "", strSql1 = string.Empty;
            // Equality compares the whole DateTime, time of day included. Two values on the same
            // calendar day with different times therefore take the range branch, which still
            // filters by whole days because both ends are formatted as yyyy-MM-dd.
            if (beginBusinessDate == endBusinessDate)
            {
                //交班
                DateTime businessDate = beginBusinessDate;
                // History tables are read when isHistory is true; otherwise the live tables are
                // read. In the live branch only the takeout and settlement-log statements compare
                // business_date.
                if (isHistory == true)
                {
                    // In this history text {0} is the date, {2} the timespan filter and {3} the
                    // is_b_data filter, which reaches only the consumption query; {1} and {4} are
                    // passed later but never appear, so the consumption-id list does not narrow
                    // history data. Payments and dishes are matched through a derived table of
                    // qualifying ids rather than a direct join. The takeout statement appended
                    // next gives one row per takeout_delivery whose consumption has
                    // need_pay_amount above zero.
                    strSql = @"
SELECT " + GetShiftExchangeTableFileds("consumption", "") + @" FROM consumption_history c WHERE c.business_date='{0}' AND c.status_code=1 AND c.consumption_status=99 {2} {3};

SELECT " + GetShiftExchangeTableFileds("consumption_payment", "cp.") + @" FROM consumption_payment_history cp ,
                                    (SELECT consumption_id FROM consumption_history c WHERE  c.business_date='{0}'  AND c.status_code=1 AND c.consumption_status=99 {2}) t1
                                    WHERE t1.consumption_id = cp.`consumption_id`  AND cp.status_code=1;

SELECT " + GetShiftExchangeTableFileds("dining_order", "oh.") + @" FROM dining_order_history oh 
                                        INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                                        " + GetFloorCondition("oh") + @"
                                    WHERE c.business_date='{0}' AND c.status_code=1 AND oh.status_code=1  AND c.consumption_status=99 {2};

SELECT " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish_history od,
                                            (  SELECT oh.order_id FROM dining_order_history oh
                                                INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                                                " + GetFloorCondition("oh") + @"
                                                WHERE c.business_date='{0}' AND c.status_code=1  AND c.consumption_status=99 {2}
                                             ) t1
                                            WHERE od.dining_order_id=t1.order_id AND od.status_code=1;
";

                    //自动出入账需要取值
                    strSql += @"SELECT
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
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0))  AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0)  + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice  - cd.merchantBearPrice,0))   AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0))  AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0))  AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN  dining_order_history oh ON td.rms_order_id = oh.order_id 
INNER JOIN  consumption_history c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND  td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot   ON td.third_takeout_type = 2 AND  td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE c.consumption_status = 99 AND c.need_pay_amount >0 AND c.business_date='{0}' {2};";
                    // The history settlement-log query returns the whole latest row for the date,
                    // taking the highest settlement_log_id with LIMIT 1, and yields an empty
                    // result set when nothing was logged for that date.
                    strSql += @"
SELECT 
    settlement_log_id, settlement_type, settlement_time, user_name, cashiers, ip, estimated_amount, total_size, total_money, business_date, created_by, created_on, status_code 
FROM
    settlement_log 
WHERE business_date = '{0}' 
ORDER BY settlement_log_id DESC
LIMIT 1;";

                    // Authorizer rows are reached by walking authorizer to dish to order to
                    // consumption, so only operations on dishes of matching consumptions come
                    // back.
                    strSql1 = @"SELECT 
                 oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
                FROM order_dish_operation_authorizer_history oa
                INNER JOIN order_dish_history dh ON oa.order_dish_id=dh.order_dish_id
                INNER JOIN dining_order_history oh ON dh.dining_order_id=oh.order_id
                INNER JOIN consumption_history c ON oh.consumption_id=c.consumption_id
                " + GetFloorCondition("oh") + @"
                WHERE c.business_date='{0}' AND oa.status_code=1  AND c.consumption_status=99  {1};";

                    // Filled in at once with its own arguments: {0} is the date and {1} the
                    // timespan filter, which is added only when _businessTimespanId is positive.
                    // For example, 3 gives " AND c.business_timespan_id=3", while 0 adds nothing.
                    strSql1 = string.Format(strSql1, businessDate.ToString("yyyy-MM-dd"), this._businessTimespanId > 0 ? " AND c.business_timespan_id=" + _businessTimespanId.ToString() : "");
                }
                else
                {
                    // In the live text the consumption query takes {2} and {4}, so the
                    // consumption-id list applies but the is_b_data flag does not. The payment,
                    // order and dish queries use only {2}, and orders and dishes are also limited
                    // to order_status {1}, which becomes 99. None of these four queries has a date
                    // condition; only the takeout statement appended next compares business_date
                    // with {0}.
                    strSql = @"
SELECT " + GetShiftExchangeTableFileds("consumption", "") + @"  FROM consumption c WHERE c.status_code=1 AND c.consumption_status=99 {2} {4};
SELECT " + GetShiftExchangeTableFileds("consumption_payment", "") + @" FROM consumption_payment WHERE status_code=1 AND consumption_id IN (SELECT consumption_id FROM consumption c WHERE  c.status_code=1 AND c.consumption_status=99 {2});
SELECT " + GetShiftExchangeTableFileds("dining_order", "od.") + @" FROM dining_order od
INNER JOIN consumption c ON od.consumption_id=c.consumption_id
 " + GetFloorCondition("od") + @"
WHERE od.status_code=1 AND od.order_status={1} AND c.status_code=1 AND c.consumption_status=99 {2};
SELECT " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish od
INNER JOIN dining_order o ON od.dining_order_id=o.order_id
INNER JOIN consumption c ON o.consumption_id=c.consumption_id
" + GetFloorCondition("o") + @"
WHERE  od.status_code=1 AND o.status_code=1 AND o.order_status={1} AND c.status_code=1 AND c.consumption_status=99 {2};
";

                    //自动出入账需要取值
                    strSql += @"SELECT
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
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0))  AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0)  + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice  - cd.merchantBearPrice,0))   AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0))  AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0))  AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN  dining_order oh ON td.rms_order_id = oh.order_id 
INNER JOIN  consumption c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND  td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot   ON td.third_takeout_type = 2 AND  td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE c.consumption_status = 99 AND c.need_pay_amount >0 AND  c.business_date='{0}' {2};";
                    // The live settlement-log query returns only the id of the latest log for the
                    // date, unlike the history variant, which returns the full row.
                    strSql += @"
SELECT 
    settlement_log_id
FROM
    settlement_log 
WHERE business_date = '{0}'
ORDER BY settlement_log_id DESC
LIMIT 1;";

                    // Here {0} is an order_status value and {1} the timespan filter; like the live
                    // consumption query, this has no date condition.
                    strSql1 = @"SELECT 
                oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
                FROM order_dish_operation_authorizer oa
                INNER JOIN order_dish dh ON oa.order_dish_id=dh.order_dish_id
                INNER JOIN dining_order o ON dh.dining_order_id=o.order_id 
                INNER JOIN consumption c ON o.consumption_id=c.consumption_id
                " + GetFloorCondition("o") + @"
                WHERE o.status_code=1 AND o.order_status={0} AND oa.status_code=1 AND c.status_code=1 AND c.consumption_status=99 {1};";

                    // 99 fills the order_status placeholder, the same value the main live text
                    // gets through its {1}.
                    strSql1 = string.Format(strSql1, 99, this._businessTimespanId > 0 ? " AND c.business_timespan_id=" + _businessTimespanId.ToString() : "");
                }
                // Stays empty unless data-manage mode is on and a list was passed. With
                // isDataManage true and a null list, consumptions are not filtered by id, but {3}
                // still adds the is_b_data flag in the history text.
                string dataManageWhere = string.Empty;
                if (isDataManage && dataManageConsumptionIds != null)
                {
                    // An empty list is not written as IN (), which MySQL rejects as a syntax
                    // error.
                    if (dataManageConsumptionIds.Count > 0)
                    {
                        // The ids are longs joined with commas and need no quoting. For example,
                        // [5, 8] gives " AND c.consumption_id in (5,8)".
                        dataManageWhere = " AND c.consumption_id in (" + string.Join(",", dataManageConsumptionIds) + ")";
                    }
                    else
                    {
                        // For an empty selection this condition keeps the statement valid while
                        // matching only a consumption whose id is -1.
                        dataManageWhere = " AND c.consumption_id = -1";
                    }
                }
                // Positional arguments for the main text are: {0} the date as yyyy-MM-dd, {1} 99,
                // {2} the timespan filter, {3} " AND c.is_b_data = 1" when isDataManage, and {4}
                // the id filter. string.Format reads every brace in the text as a placeholder,
                // including any produced by the helper methods concatenated in. A literal { or }
                // must be doubled, or the call throws FormatException.
                strSql = string.Format(strSql, businessDate.ToString("yyyy-MM-dd"), 99, this._businessTimespanId > 0 ? " AND c.business_timespan_id=" + _businessTimespanId.ToString() : "", isDataManage ? " AND c.is_b_data = 1" : "", dataManageWhere);
            }
            else
            {
                // For a range, each of the four statements unions the history table with the live
                // table, both limited to business_date between {0} and {1} inclusive, compared as
                // yyyy-MM-dd strings. The consumption history half takes {3} (is_b_data) and the
                // live half takes {4} (id list). FORCE INDEX pins the history halves to the
                // business-date index on consumption_history. UNION ALL keeps every row, so a
                // consumption present in both tables appears twice.
                strSql = @"
(SELECT " + GetShiftExchangeTableFileds("consumption", "") + @" FROM consumption_history c 
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1 AND c.consumption_status=99 {2} {3})
UNION ALL 
(SELECT " + GetShiftExchangeTableFileds("consumption", "") + @" FROM consumption c
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1 AND c.consumption_status=99 {2} {4})
;

(SELECT " + GetShiftExchangeTableFileds("consumption_payment", "cp.") + @" FROM consumption_payment_history cp 
INNER JOIN  consumption_history c FORCE INDEX(idx_consumption_history_business_date) ON c.consumption_id = cp.consumption_id
WHERE  c.business_date>='{0}' AND c.business_date<='{1}'  AND c.status_code=1 AND c.consumption_status=99 AND cp.status_code=1 {2})
UNION ALL 
(SELECT " + GetShiftExchangeTableFileds("consumption_payment", "cp.") + @" FROM consumption_payment cp 
INNER JOIN  consumption c ON c.consumption_id = cp.consumption_id
WHERE  c.business_date>='{0}' AND c.business_date<='{1}'  AND c.status_code=1 AND c.consumption_status=99 AND cp.status_code=1 {2})
;

(SELECT " + GetShiftExchangeTableFileds("dining_order", "oh.") + @" FROM dining_order_history oh 
INNER JOIN consumption_history c FORCE INDEX(idx_consumption_history_business_date) ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1 AND oh.status_code=1  AND c.consumption_status=99 {2})
UNION ALL 
(SELECT " + GetShiftExchangeTableFileds("dining_order", "oh.") + @" FROM dining_order oh 
INNER JOIN consumption c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1 AND oh.status_code=1  AND c.consumption_status=99 {2})
;

(SELECT " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish_history od
INNER JOIN  dining_order_history oh ON od.dining_order_id = oh.order_id
INNER JOIN  consumption_history c FORCE INDEX(idx_consumption_history_business_date) ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1  AND c.consumption_status=99 AND od.status_code=1 {2})
UNION ALL 
(SELECT " + GetShiftExchangeTableFileds("order_dish", "od.") + @" FROM order_dish od
INNER JOIN  dining_order oh ON od.dining_order_id = oh.order_id
INNER JOIN  consumption c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND c.status_code=1  AND c.consumption_status=99 AND od.status_code=1 {2})
;
";

                // The takeout breakdown gives one row per delivery with need_pay_amount above
                // zero, history half first and live half second. Each IF yields 0 unless
                // third_takeout_type matches, so only one platform's columns are filled. For type
                // 3 with foodAmount 50, shippingAmount 5 and totalActivityAmount 8,
                // mt_settle_amount is 47, mt_settle_amount1 is 42, mt_product_amount is 50 and
                // every elm_ column is 0. Types 4 and 5 both read cd_takeout_order, filling the
                // mt_ and elm_ columns respectively. If the matching platform row is missing, the
                // LEFT JOIN gives NULL and so does that sum. No settlement_log statement follows,
                // so this batch returns five result sets instead of six.
                strSql += @"(SELECT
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
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0))  AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0)  + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice  - cd.merchantBearPrice,0))   AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0))  AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0))  AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN  dining_order_history oh ON td.rms_order_id = oh.order_id 
INNER JOIN  consumption_history c FORCE INDEX(idx_consumption_history_business_date) ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND  td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot   ON td.third_takeout_type = 2 AND  td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE c.consumption_status = 99 AND c.need_pay_amount >0 AND c.business_date>='{0}' AND c.business_date<='{1}' {2}
)
UNION ALL 
(
SELECT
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
(IF(td.third_takeout_type =2, ot.serviceFee ,0) + IF(td.third_takeout_type =5, cd.commission,0))  AS elm_commision_amt,
(IF(td.third_takeout_type =3, ms.commisionAmount ,0)  + IF(td.third_takeout_type =4, cd.commission,0)) AS mt_commision_amt,
-- 饿了么实际收入
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS elm_settle_amount,
-- 实际收入（去运费）
(IF(td.third_takeout_type =2, ot.originalPrice + ot.shopPart - ot.deliverFee,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice + cd.deliveryDisTotalPrice  - cd.merchantBearPrice,0))   AS elm_settle_amount1,
-- 饿了么结算金额
(IF(td.third_takeout_type =2, ot.income,0) + IF(td.third_takeout_type =5, cd.merchantPrice,0))  AS elm_settle_amount2,
-- 饿了么商品金额
(IF(td.third_takeout_type =2, (ot.originalPrice) ,0) + IF(td.third_takeout_type =5, cd.realTimeProductPrice,0))  AS elm_product_amount,
-- 美团实际收入
(IF(td.third_takeout_type =3, (ms.foodAmount+ms.shippingAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice + cd.deliveryFee - cd.merchantBearPrice,0))  AS mt_settle_amount,
-- 美团实际收入（去运费）
(IF(td.third_takeout_type =3, (ms.foodAmount-ms.totalActivityAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice + cd.deliveryDisTotalPrice - cd.merchantBearPrice,0)) AS mt_settle_amount1,
-- 美团结算金额
(IF(td.third_takeout_type =3, (ms.settleAmount) ,0) + IF(td.third_takeout_type =4, cd.merchantPrice,0)) AS mt_settle_amount2,
-- 美团商品金额
(IF(td.third_takeout_type =3, (ms.foodAmount) ,0) + IF(td.third_takeout_type =4, cd.realTimeProductPrice,0)) AS mt_product_amount
FROM `takeout_delivery`  td
INNER JOIN  dining_order oh ON td.rms_order_id = oh.order_id 
INNER JOIN  consumption c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
LEFT JOIN `ol_meituan_settlement` ms ON td.third_takeout_type = 3 AND  td.`third_order_id` = ms.`orderId`
LEFT JOIN `ol_ele_order` ot   ON td.third_takeout_type = 2 AND  td.`third_order_id` = ot.`id`
LEFT JOIN cd_takeout_order cd ON td.third_takeout_type IN(4,5)  AND td.`third_order_id` = cd.`orderId`
WHERE c.consumption_status = 99 AND c.need_pay_amount >0 AND c.business_date>='{0}' AND c.business_date<='{1}' {2}
);";


                // UNION, unlike the UNION ALL of the main batch, drops identical rows across the
                // history and live halves.
                strSql1 = @"
(SELECT  oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
FROM order_dish_operation_authorizer_history oa
INNER JOIN order_dish_history dh ON oa.order_dish_id=dh.order_dish_id
INNER JOIN dining_order_history oh ON dh.dining_order_id=oh.order_id
INNER JOIN consumption_history c FORCE INDEX(idx_consumption_history_business_date) ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND oa.status_code=1  AND c.consumption_status=99 {2})
UNION
(SELECT  oa.operation_type,oa.authorizer,oa.operation_reason_id,oa.operator,oa.order_dish_id
FROM order_dish_operation_authorizer oa
INNER JOIN order_dish dh ON oa.order_dish_id=dh.order_dish_id
INNER JOIN dining_order oh ON dh.dining_order_id=oh.order_id
INNER JOIN consumption c ON oh.consumption_id=c.consumption_id
" + GetFloorCondition("oh") + @"
WHERE c.business_date>='{0}' AND c.business_date<='{1}' AND oa.status_code=1  AND c.consumption_status=99 {2})
;";
                // Three arguments fill this text: start date, end date and timespan filter. The
                // data-manage conditions never reach the authorizer query.
                strSql1 = string.Format(strSql1, beginBusinessDate.ToString("yyyy-MM-dd"), endBusinessDate.ToString("yyyy-MM-dd"), this._businessTimespanId > 0 ? " AND c.business_timespan_id=" + _businessTimespanId.ToString() : "");

                // Same rule as the single-date branch: this stays empty unless data-manage mode is
                // on and a non-null list was passed.
                string dataManageWhere1 = string.Empty;
                if (isDataManage && dataManageConsumptionIds != null)
                {
                    if (dataManageConsumptionIds.Count > 0)
                    {
                        dataManageWhere1 = " AND c.consumption_id in (" + string.Join(",", dataManageConsumptionIds) + ")";
                    }
                    else
                    {
                        dataManageWhere1 = " AND c.consumption_id = -1";
                    }
                }
                // Argument order matches the single-date call, except that {1} is now the end date
                // rather than 99.
                strSql = string.Format(strSql, beginBusinessDate.ToString("yyyy-MM-dd"), endBusinessDate.ToString("yyyy-MM-dd"), this._businessTimespanId > 0 ? " AND c.business_timespan_id=" + _businessTimespanId.ToString() : "", isDataManage ? " AND c.is_b_data = 1" : "", dataManageWhere1);
            }

            // The whole batch runs as one command, so the DataSet holds one table per result set
            // in the order the statements are written. Reordering or removing a statement changes
            // which table sits at each position.
            DataSet ds = DataManager.IData.ExecuteDataSet(strSql, false);

            // The conversion receives six tables for a single date and five for a range, since
            // only the single-date text adds the settlement-log query.
            var settlementDataDTO = ConvertTOSettlementDataDTO(ds);
            // The authorizer query goes as text to a separate call and runs after the main batch,
            // not as part of it.
            var operationAuthorizers = CreateOperationAuthorizers(strSql1);

            // settlementDataDTO is not reassigned, so anything UpdateSettlementDataDTO does with
            // the authorizer rows must act on this same object.
            UpdateSettlementDataDTO(settlementDataDTO, operationAuthorizers);

            // The same instance built from the main batch is returned.
            return settlementDataDTO;
        }
    }
}
