/*
 * Builds the dining-table listing query and applies a discount scheme to one or more orders.
 * ApplyDiscount looks up the scheme and narrows its rates by the signed-in staff member's
 * per-dish-type limits. It then re-rates each non-gift dish in memory, copies package rates to
 * child dishes and adjusts rates for payments configured as non-discountable through
 * ReCalNoPaymentDishDiscount. OrderBiz then decides whether the author may grant the result, and
 * only then does BatchUpdateDishDiscount write dishes, audit records, request mappings, order
 * totals and scheme ids in one transaction before a POS log entry is written. A deep clone taken
 * before re-rating supplies the previous discount values for the audit records.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.DTO.ViewModels;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.User;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务服务
    /// </summary>
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// Returns the table-status query for the current shop organization: active tables of
        /// status 1 created by that organization, joined to table types that are available to all
        /// organizations or mapped to it. Each table also gets its current order (order_property 1
        /// only), that order's extension row and the waiter name, sorted by sort index, serial and
        /// name.
        /// </summary>
        private string GetDiningTableQuerySql()
        {
            // The reservation query from ReservationBiz is concatenated before string.Format runs,
            // so both statements receive the shop organization as {0} and any braces in the
            // appended text are read as format items. DISTINCT keeps one row per table type when
            // several map rows match, and a table without a status mapping reports status 1 and
            // order_id 0.
            return string.Format(@"
    SELECT 
	    t1.`dining_table_id`,t1.`dining_table_type_id`,	t1.`table_serial`,t1.`table_name` AS table_name,
	    t1.`is_beside_the_window`,t1.`floor_id`,t1.`table_people_num`,
	    IF(t1.`table_status`=5, 5, IFNULL(tm.`table_status`, 1)) AS table_status,#加入餐台停用状态
	    t1.`is_allow_book`, IFNULL(o.order_id, 0) AS order_id,
            t1.`memory_code`,tat.`type_name` AS dining_table_type_name,tat.type_fee,tat.`type_fee_calculate_type`,tat.`time_charge_type`,o.dining_remark,
	    o.group_serial, IF(tat.type_fee_calculate_type=4,o.dish_sale_amount, o.need_pay_amount) AS need_pay_amount,
        o.manual_cut_money,o.small_amount,
        o.order_dish_count,
        o.member_id,
        o.people_num,o.bill_date,o.consumption_id,o.`created_on` CreateOrderDate,	
	    o.`waiter`, s.`staff_name` AS `waiter_name`,o.order_property, o.order_source,o.whole_bill_id, o.serial_number,
	    o.`virtual_table_serial`,`is_main` AS IsMainTable, o.repayment_count,o.online_fans_id,o.man_people_num,o.lady_people_num,
        IF(IFNULL(o.dining_remark,'')='',0,1) AS has_remark,
        oe.is_takeup_dish,oe.takeup_banquet_num
    FROM dining_table t1
    INNER JOIN 
    (
      SELECT
      DISTINCT dt.`dining_table_type_id`,dt.type_name,dt.`type_fee`,dt.`type_fee_calculate_type`,dt.`time_charge_type`
        FROM dining_table_type dt  
        LEFT JOIN `bm_dining_table_type_org_map` m ON 
                            (   dt.`dining_table_type_id` = m.dining_table_type_id 
                                AND m.status_code=1 
                                )
        WHERE dt.status_code=1  
        AND (dt.is_all_organization = 1 OR m.organization_id={0})
    )
tat ON t1.`dining_table_type_id` = tat.`dining_table_type_id`
    LEFT JOIN table_status_mapping tm ON t1.`dining_table_id` = tm.`dining_table_id`
    LEFT JOIN dining_order o ON tm.`dining_order_id` = o.`order_id` AND o.order_property=1
    LEFT JOIN dining_order_extend oe on o.order_id=oe.order_id
    LEFT JOIN `staff` AS s ON o.`waiter` = s.`staff_id`
    WHERE t1.`status_code` = 1 AND t1.table_status=1  AND  t1.created_org = {0}
    ORDER BY t1.sort_index,t1.table_serial,t1.table_name;
 " + Business.ReservationBiz.Instance.GetCurrentTableHasReservationSql(RMSDateTime.Now), ShopConfig.Instance.ShopOrg);
        }






        #region 折扣方案

        /// <summary>
        /// 应用折扣
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="discountSchemeId"></param>
        /// <returns></returns>
        public CheckUserRightResultDTO ApplyDiscount(List<long> orderIds, int discountSchemeId,int author,int reasonId)
        {
            // Elapsed time is logged for three phases (computing discounts, checking rights,
            // updating the database), with the watch restarted between them.
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            //获取折扣方案
            DiscountPriceSchemeViewModel scheme = DALLALIN.RMS.Business.SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes.Find(o => o.PriceScheme.PriceSchemeId == discountSchemeId);
            // An unknown scheme id is treated as success with nothing changed: the caller gets
            // flag true and no order is touched.
            if (scheme == null)
            {
                return new CheckUserRightResultDTO() { flag = true };
            }
            //校验订单状态
            List<DiningOrderInfo> lstOrders = OrderBiz.Instance.FindDiningOrderByIds(orderIds);
            // Fails only when none of the requested orders is found; a partial match still
            // proceeds.
            if (lstOrders == null || lstOrders.Count == 0)
            {
                throw new BusinessException("商品或订单状态发生变化，操作失败！");
            }

            // Per-dish-type rate limits for the signed-in staff member. When any exist, they both
            // filter the scheme's rates and stop dishes without an allowed rate from being reset
            // to 100.
            var dishTypeSet = EmployeeDiscountSettingBiz.Instance.GetEmployeeDiscountSetting((int)ServiceContext.Current.User.StaffId);
            var isDishTypeSet = dishTypeSet != null && dishTypeSet.Count > 0;
            var discountDetails = scheme.PriceSchemeDiscountDetails;
            //如果当前账号的菜品类型授权后（折扣率设置）改变了原本可以使用的折扣方案折扣，那么折扣方案requestdiscount下面的折扣需要改动具体的菜品折扣。
            if (isDishTypeSet)
            {
                // Keeps only detail rows whose dish type has a setting and whose rate lies within
                // that setting's Min..Max range, inclusive. Example: limits 80–100 keep a 90 rate
                // and drop a 70 rate, so dishes of that type keep their current discount. Matching
                // is by DishTypeId even for food-only schemes, which later look rows up by dish
                // and portion.
                var allowPriceDetails = new List<BiPriceSchemeDiscountDetailInfo>();
                dishTypeSet.ForEach(dishTypeSetting =>
                {
                    var requestDishDiscount = scheme.PriceSchemeDiscountDetails.FindAll(x => x.DishTypeId == dishTypeSetting.DishTypeId);
                    if (requestDishDiscount != null && requestDishDiscount.Count > 0)
                    {
                        requestDishDiscount.ForEach(z =>
                        {
                            if (z.DiscountRate <= dishTypeSetting.MaxDiscountRate && z.DiscountRate >= dishTypeSetting.MinDiscountRate)
                            {
                                allowPriceDetails.Add(z);
                            }
                        });
                    }
                });
                // The filtered list is used for this call only; the shared scheme object in
                // SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes keeps its full detail list.
                discountDetails = allowPriceDetails;
            }

            //当前订单下所有菜品
            List<OrderDishViewModel> currentOrderDishes = GetOrderDishes(orderIds);
            //当前订单下所有菜品(拷贝副本)
            List<OrderDishViewModel> copyCurrentOrderDishes = ObjectCopyUtil.DeepClone(currentOrderDishes);
            List<OrderDishViewModel> discountDishes = new List<OrderDishViewModel>();

            // Food-only schemes match a detail row by exact dish and portion; other schemes match
            // by the dish's type, read through DishBiz.
            if (scheme.PriceScheme.DiscountType == (int)BusinessLogicCommon.Enums.PriceSchemeType.OnlyDiscountFood)// 仅对食品有效
            {
                foreach (var orderDish in currentOrderDishes)
                {
                    // Gift dishes are skipped entirely and keep their current discount.
                    if (orderDish.DishProperty != (int)DALLALIN.RMS.DTO.DishProperty.Gift)//参赠菜不参与折扣
                    {
                        OrderDishViewModel dishView = orderDish;
                        var discountDetail = discountDetails.Find(t => t.DishId == dishView.DishId && t.PortionsId == dishView.DishPortionsId);
                        if (discountDetail != null)
                        {
                            // Each matched dish is re-rated with the scheme rate as a
                            // DiscountOffer and queued for amount calculation, the rights check
                            // and persistence.
                            OrderBiz.Instance.ApplyDiscount(ref dishView, discountDetail.DiscountRate, OrderDishDiscountType.DiscountOffer, true);
                            discountDishes.Add(dishView);
                        }
                        else if (!isDishTypeSet)
                        {
                            // With no staff limits, a dish the scheme does not cover is re-rated
                            // to 100, the no-discount value on this scale (amounts are computed as
                            // amount × rate / 100). With limits, such a dish is left out and
                            // unchanged.
                            OrderBiz.Instance.ApplyDiscount(ref dishView, 100, OrderDishDiscountType.DiscountOffer, true);
                            discountDishes.Add(dishView);
                        }
                    }
                }
            }
            else
            {
                foreach (var orderDish in currentOrderDishes)
                {
                    if (orderDish.DishProperty != (int)DALLALIN.RMS.DTO.DishProperty.Gift)//参赠菜不参与折扣
                    {
                        // Dishes whose definition is not found are skipped.
                        DishInfo dish = DishBiz.Instance.GetDish(orderDish.DishId);
                        if (dish != null)
                        {
                            OrderDishViewModel dishView = orderDish;
                            var discountDetail = discountDetails.Find(t => t.DishTypeId == dish.DishTypeId);
                            if (discountDetail != null)
                            {
                                OrderBiz.Instance.ApplyDiscount(ref dishView, discountDetail.DiscountRate, OrderDishDiscountType.DiscountOffer, true);
                                discountDishes.Add(dishView);
                            }
                            else if (!isDishTypeSet)
                            {
                                // Same fallback as the food-only branch: rate 100 only when the
                                // staff member has no type limits.
                                OrderBiz.Instance.ApplyDiscount(ref dishView, 100, OrderDishDiscountType.DiscountOffer, true);
                                discountDishes.Add(dishView);
                            }
                        }
                    }
                }
            }

            // Builds the final list: each re-rated dish followed, for a package, by its child
            // dishes from the full order list. The children inherit the parent's Discount,
            // DiscountType, NormalDiscount and MemberDiscount so the package stays on one rate.
            List<OrderDishViewModel> lastListDiscountDishes = new List<OrderDishViewModel>();
            foreach (var dishView in discountDishes)
            {
                lastListDiscountDishes.Add(dishView);
                if (dishView.DishProperty == (int)DALLALIN.RMS.DTO.DishProperty.Package)
                {
                    DALLALIN.RMS.DTO.OrderDishExtend
                        .GetPackageChildDishes(currentOrderDishes, dishView.OrderDishId)
                        .ForEach(o =>
                        {
                            o.Discount = dishView.Discount;
                            o.DiscountType = dishView.DiscountType;
                            o.NormalDiscount = dishView.NormalDiscount;
                            o.MemberDiscount = dishView.MemberDiscount;
                            lastListDiscountDishes.Add(o);
                        });
                }
            }
            // Amounts are recalculated for every dish, children included, before the
            // non-discountable payment adjustment, which reads those amounts. The adjustment looks
            // up payments for the first order id only.
            lastListDiscountDishes.ForEach(o => OrderBiz.Instance.CalculateDishInfoAmount(o));
            //计算不参与折扣支付折扣
            ReCalNoPaymentDishDiscount(orderIds[0], ref lastListDiscountDishes);

            LogUtil.Info("应用折扣->计算折扣耗时：" + sw.ElapsedMilliseconds);
            sw.Restart();
            // Both the current dishes and the re-rated list go to OrderBiz with the author.
            // Nothing is saved unless the returned flag is true, and the result is returned either
            // way.
            CheckUserRightResultDTO result = OrderBiz.Instance.CheckDishDiscountRole(currentOrderDishes, lastListDiscountDishes, author);
            
            LogUtil.Info("应用折扣->检查权限耗时：" + sw.ElapsedMilliseconds);
            // One table name per found order, joined with commas for the log text.
            string tableNames = string.Join(",", lstOrders.Select(t => TableBiz.Instance.GetDiningTableNameById(t.DiningTableId)));

            if (result.flag)
            {
                sw.Restart();
                // Only dishes that ended with the DiscountOffer type are stamped with the scheme
                // id.
                lastListDiscountDishes.ForEach(o =>
                {
                    if (o.DiscountType == (int)OrderDishDiscountType.DiscountOffer)
                    {
                        o.DiscountSchemeId = discountSchemeId;
                    }
                });
                // Persists dishes and scheme ids in one transaction. A failure there surfaces as
                // MessageException, so the POS log below is not written.
                BatchUpdateDishDiscount(author, reasonId, copyCurrentOrderDishes, lastListDiscountDishes, discountSchemeId, orderIds);
                
                // The log entry references the consumption found with the first id in orderIds.
                var consumption = ConsumptionBiz.Instance.Get(orderIds.FirstOrDefault());
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PaymentDiscount, new OperationLogViewModelNew()
                {
                    BillId = consumption?.ConsumptionId ?? 0,
                    BillSerial = consumption?.SerialNumber,
                    OperationDetail = $"桌台:{tableNames},使用折扣方案:{scheme.PriceScheme.SchemeName}" 
                });
                LogUtil.Info("应用折扣->更新DB耗时：" + sw.ElapsedMilliseconds);
            }
            sw.Stop();
            sw = null;
            return result;
        }

        /// <summary>
        /// 参与折扣部分的实付要包含不参与折扣支付金额；所以需要重新计算折扣
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="dishes"></param>
        private void ReCalNoPaymentDishDiscount(long orderId, ref List<OrderDishViewModel> dishes)
        {
            // Payment type ids that must not earn a discount come from a comma-separated setting,
            // with empty entries dropped: "3,7," gives ["3","7"]. An empty setting leaves the
            // dishes as they are.
            var noDiscountPayments =
                new SystemKeyValueCollect().NoDiscountPaymentIds().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                    .ToList();
            if (noDiscountPayments.Count > 0)
            {
                decimal noDiscountPaymentMoney = 0;
                var da = OrderBiz.Instance.GetOrder(orderId);
                var consumptionId = da?.ConsumptionId;
                // Sums this order's consumption payments whose type id, compared as text, is in
                // the list. An order without a consumption contributes nothing, so no adjustment
                // happens.
                if (consumptionId != null)
                {
                    foreach (ConsumptionPaymentInfo paymentInfo in DALLALIN.RMS.Business.ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumptionId.Value, false))
                    {
                        if (noDiscountPayments.Contains(paymentInfo.PaymentTypeId.ToString()))
                        {
                            noDiscountPaymentMoney += paymentInfo.PaymentMoney;
                        }
                    }
                }
                if (noDiscountPaymentMoney > 0)
                {
                    // Only top-level dishes with a normal discount below 100 are counted.
                    // totalDishAmount sums DishSaleAmount + NormalDiscountAmount −
                    // MemberDiscountAmount over them.
                    decimal totalDishAmount = 0;
                    decimal discountAmount = 0;
                    dishes.ForEach(o =>
                    {
                        if (!o.IsPackageDishChild && o.NormalDiscount < 100)
                        {
                            totalDishAmount += o.DishSaleAmount + o.NormalDiscountAmount - o.MemberDiscountAmount;
                            discountAmount += o.NormalDiscountAmount;
                        }
                    });
                    foreach (var o in dishes)
                    {
                        if (!o.IsPackageDishChild && o.NormalDiscount < 100)
                        {
                            decimal total = o.DishSaleAmount * o.MemberDiscount / 100 + o.NormalDiscountAmount;//折扣后的值
                            // A zero base would divide by zero, so the rate is set to 100 instead.
                            if (totalDishAmount == 0 || total == 0)
                            {
                                o.NormalDiscount = 100;
                            }
                            else
                            {
                                // The new rate removes from each dish's normal discount the share
                                // covered by non-discountable money, money / totalDishAmount.
                                // Example: with NormalDiscountAmount 20, DishSaleAmount 80,
                                // MemberDiscount 100, totalDishAmount 100 and 20 paid, total = 80
                                // + 20 = 100. The formula gives 100 − (20 − 0.2 × 20) / 100 × 100
                                // = 84.
                                o.NormalDiscount = (100 - (o.NormalDiscountAmount - (noDiscountPaymentMoney / totalDishAmount) * o.NormalDiscountAmount) / total * 100).ToFixed(0);
                                // Capped at 100, which is reached when the non-discountable money
                                // exceeds totalDishAmount and the removed share turns negative.
                                if (o.NormalDiscount > 100)
                                {
                                    o.NormalDiscount = 100;
                                }
                            }
                            // The combined rate is normal × member / 100, truncated to an integer;
                            // e.g. 84 and 90 give 75.
                            o.Discount = (int)(o.NormalDiscount * o.MemberDiscount / 100);
                            OrderBiz.Instance.CalculateDishInfoAmount(o);
                            // Package children are found here by BelongOrderDishId and take the
                            // parent's new rates and recalculated amounts. Children were excluded
                            // from the sums above, so they are only updated through their parent.
                            if (o.IsMainPackage)
                            {
                                dishes.FindAll(t => t.BelongOrderDishId == o.OrderDishId && t.IsPackageDishChild).ForEach(t =>
                                {
                                    t.Discount = o.Discount;
                                    t.DiscountType = o.DiscountType;
                                    t.NormalDiscount = o.NormalDiscount;
                                    t.MemberDiscount = o.MemberDiscount;
                                    OrderBiz.Instance.CalculateDishInfoAmount(t);
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 批量更新菜品折扣
        /// </summary>
        /// <param name="copyDishes"></param>
        /// <param name="discountDishes"></param>
        /// <param name="discountSchemeId"></param>
        /// <param name="orderIds"></param>
        private void BatchUpdateDishDiscount(int author, int reasonId, List<OrderDishViewModel> copyDishes, List<OrderDishViewModel> discountDishes, int discountSchemeId, List<long> orderIds)
        {
            // Placed dishes (IsDoneOrder) queue an audit record and are written to the database.
            // Unplaced dishes only get their in-memory authorizer list reset and recalculated.
            // Each record pairs the new Discount with the pre-scheme Discount from the cloned
            // copy, matched by OrderDishId and IsDoneOrder.
            List<OrderDishOperationAuthorizerInfo> listOperations = new List<OrderDishOperationAuthorizerInfo>();
            List<OrderDishViewModel> updateDishes = new List<OrderDishViewModel>();
            discountDishes.ForEach(o =>
            {
                OrderDishViewModel orderDish = copyDishes.Find(t => t.OrderDishId == o.OrderDishId && t.IsDoneOrder == o.IsDoneOrder);
                if (o.IsDoneOrder)//已下单
                {
                    listOperations.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Discount, 0, author, o.OrderDishId,o.Discount, orderDish.Discount, reasonId));
                    updateDishes.Add(o);
                }
                else//未下单
                {
                    // Removing earlier discount entries first leaves one discount authorizer per
                    // unplaced dish.
                    o.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)OperationAuthoredType.Discount);
                    o.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Discount, 0, author, o.OrderDishId, o.Discount, orderDish.Discount, reasonId));
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                }
            });


            // Distinct positive DiningOrderId values of the discounted dishes; these are the
            // orders whose totals are recomputed.
            List<long> orders = discountDishes
                .FindAll(o => o.DiningOrderId > 0)
                .GroupBy(o => o.DiningOrderId)
                .ToDictionary(k => k.Key, k => k)
                .Keys
                .ToList();

            try
            {
                // All writes below share one transaction. Any exception rolls it back and is
                // rethrown as MessageException carrying only the message text.
                DbUtil.DataManager.BeginTransaction();
                if (orders != null && orders.Count > 0)
                {
                    if (updateDishes.Count > 0)//已下单菜品重设折扣
                    {
                        var orderDishRequestMappings = new List<OrderDishRequestMappingInfo>();
                        bool cookingNotUseCanRateDiscount =
                            BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount;
                        updateDishes.ForEach(o =>
                        {
                            // CalculateDishInfoAmount returns the names of the amount fields it
                            // set, and these are written together with the discount columns.
                            var fileds = OrderBiz.Instance.CalculateDishInfoAmount(o);
                            OrderBiz.Instance.UpdateOrderDish(o, "DiscountSchemeId,Discount,DiscountType,NormalDiscount,MemberDiscount," + string.Join(",", fileds));
                            // Existing discount authorizer rows are deleted per dish, while the
                            // queued records are added only after the loop. The deletions
                            // therefore cannot remove records added in this call.
                            OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Discount);
                            //applying order mapping discount
                            CreateOrderDishRequestMappingInfo(ref orderDishRequestMappings, o, o.OrderDishId, cookingNotUseCanRateDiscount, true);
                        });
                        
                        var sb = new StringBuilder();
                        foreach (var mapping in orderDishRequestMappings)
                        {
                            // Request-mapping discounts collected per dish by
                            // CreateOrderDishRequestMappingInfo are sent as one batch of UPDATE
                            // statements.
                            sb.Append(
                                $"UPDATE order_dish_request_mapping SET discount='{mapping.Discount}' WHERE mapping_id='{mapping.MappingId}';");
                        }

                        if (sb.Length > 0)
                        {
                            DbUtil.DataManager.IData.ExecuteNonQuery(sb.ToString());
                        }
                        OrderBiz.Instance.AddOperationAuthorizers(listOperations);

                        foreach (var orderId in orders)
                        {
                            // Order totals are recomputed after the dish rows change so they
                            // reflect the new amounts.
                            ConsumptionOrder.UpdateOrderAmount(orderId);
                        }
                    }
                }
                // Runs even when no placed dish changed. It stamps the scheme id on consumption
                // rows whose consumption_id is in orderIds and on dining orders whose order_id is
                // in orderIds.
                string sql = @"
UPDATE consumption SET discount_scheme_id='{0}' WHERE consumption_id IN({1});
UPDATE dining_order SET discount_scheme_id='{0}' WHERE order_id IN({1});
";
                sql = string.Format(sql, discountSchemeId, string.Join(",", orderIds));
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                DbUtil.DataManager.CommitTransaction();
                
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("设置折扣出错", ex);
                throw new MessageException(ex.Message);
            }
        }
        #endregion

     }
}
