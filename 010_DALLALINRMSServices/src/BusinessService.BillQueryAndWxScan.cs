/*
 * Three jobs are handled here: a paged lookup of settled consumption bills for one business date,
 * pricing an online order's dishes against a local dining order, and applying polled online
 * results (bargain prices and WeChat QR code scans) to local orders. The bill query reads the live
 * tables for the current business date and the history tables for any other date. Both polling
 * handlers work item by item and catch each item's exception. They turn the exception message into
 * that item's PollingHandledMessage, so one failing item does not stop the rest. The QR handler
 * raises HttpClientUtil.ConcurrencyCount for its run and puts the old value back in a finally
 * block.
 */
#region

using Evt.Framework.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;


#endregion

namespace DALLALIN.RMS.Services
{
    /// <summary>
    ///     对内调用
    /// </summary>
    public partial class BusinessService : BaseService
    {
        public DataTable QueryConsumptionBill(string keyWord, DateTime businessDate, int pageIndex, int pageSize)
        {
            // Returns consumptions with status_code 1 and consumption_status 99 for the date,
            // newest serial number first, with one table name each. For each consumption the
            // subquery comma-joins the ids of main orders and of non-main orders whose
            // group_serial is 0. Other orders add empty strings, and TRIM strips the commas left
            // at the ends. The outer join then compares that string with dining_order.order_id to
            // find the table.
            var orderSql = @"SELECT 
c.`consumption_id`,
c.`serial_number`,c.`need_pay_amount`,
c.`bill_date`,t.`table_name`
FROM 
(
    SELECT
    pc.consumption_id, 
    TRIM(
            BOTH ',' FROM 
            GROUP_CONCAT(IF(pdo.`is_main`=0 ,IF(pdo.`group_serial`= 0,pdo.`order_id`,''),pdo.order_id))
    ) AS order_id
    FROM consumption AS pc
    INNER JOIN dining_order AS pdo ON pc.consumption_id = pdo.consumption_id 
    WHERE pc.status_code=1 AND  pc.consumption_status=99 AND pc.business_date = @businessDate
    GROUP BY pc.consumption_id
    ORDER BY pc.serial_number DESC
) AS t1
INNER JOIN consumption c ON t1.consumption_id=c.`consumption_id`
INNER JOIN dining_order o ON t1.order_id = o.`order_id`
LEFT JOIN dining_table t ON o.`dining_table_id` = t.`dining_table_id`
WHERE 1=1 {0}
LIMIT {1},{2}
";
            // Only the date parts are compared, so a time of day never forces the history query.
            // The history variant swaps consumption and dining_order for their _history tables but
            // keeps joining the live dining_table.
            if (BusinessSettingBiz.Instance.CurrentBusinessDate.Date != businessDate.Date)
            {
                orderSql = @"SELECT 
c.`consumption_id`,
c.`serial_number`,c.`need_pay_amount`,
c.`bill_date`,t.`table_name`
FROM
(
    SELECT
    pc.consumption_id,
    TRIM(
            BOTH ',' FROM
            GROUP_CONCAT(IF(pdo.`is_main`= 0, IF(pdo.`group_serial`= 0, pdo.`order_id`, ''), pdo.order_id))
    ) AS order_id
    FROM consumption_history AS pc
    INNER JOIN dining_order_history AS pdo ON pc.consumption_id = pdo.consumption_id
    WHERE pc.status_code = 1 AND  pc.consumption_status = 99 AND pc.business_date = @businessDate
    GROUP BY pc.consumption_id
    ORDER BY pc.serial_number DESC
) AS t1
INNER JOIN consumption_history c ON t1.consumption_id = c.`consumption_id`
INNER JOIN dining_order_history o ON t1.order_id = o.`order_id`
LEFT JOIN dining_table t ON o.`dining_table_id` = t.`dining_table_id`
WHERE 1 = 1 {0}
                LIMIT {1},{2}
                ";
            }
            // {0} adds the keyword filter only when a keyword is present, and it still uses a
            // parameter rather than the raw text. {1} is the row offset for a 1-based pageIndex:
            // pageIndex 3 with pageSize 20 gives LIMIT 40,20.
            orderSql = string.Format(orderSql,
                string.IsNullOrWhiteSpace(keyWord) ? "" :
                    " AND (c.serial_number LIKE @keyWord OR t.table_name LIKE @keyWord) ", (pageIndex - 1) * pageSize, pageSize);
            Evt.Framework.Common.ParameterCollection paramCollection = new Evt.Framework.Common.ParameterCollection();
            // The time part is stripped so that the value matches the date stored in
            // business_date.
            paramCollection.Add("@businessDate", businessDate.Date);
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                // The keyword is wrapped in % for a substring match. The one parameter serves both
                // the serial number and the table name conditions.
                paramCollection.Add("@keyWord", "%" + keyWord + "%");
            }
            return DbUtil.DataManager.IData.ExecuteDataTable(orderSql, paramCollection);
        }

        /// <summary>
        /// 获取线上的菜品点餐单数据
        /// 由于功能变更，实时从线上获取菜品价格，为以确保线上和线下的价格一致性（符合活动价等逻辑）
        /// </summary>
        public List<OrderDishViewModel> GetOnlineOrderDishes(OnlineOrderVModel info, DiningOrderInfo diningOrder,
            DiningTableInfo table, MemberCardViewModel member, ref MenuOrderViewModel dishMenu,
            bool includeSaleout = true)
        {
            // The table's type and floor are inputs to the price lookup, so a null table is
            // rejected before any cache or database work.
            if (table == null)
            {
                throw new MessageException("参数输入错误，table不能为null");
            }

            // Refreshes the cached member data from the online order's card before prices are
            // looked up.
            ROMDataCache.CheckAndUpdateMemberCache(DALLALIN.RMS.BusinessLogicCommon.ObjectCopyUtil.CopyFrom<MemberCardVModel, MemberCardViewModel>(info.Card));
            // Each dish already on the local order is added to the special-dish config, which goes
            // into the price lookup together with the order id.
            var dishes = GetOrderDishes(diningOrder.OrderId);
            SpecialOrderDishConfig dishConfig = new SpecialOrderDishConfig();
            foreach (var item in dishes)
            {
                dishConfig.AddSpecialDish(item);
            }

            // Prices only this one online order, at the current time, for the given member, table
            // type and floor.
            var menuOrders = OnlineOrderService.Instance.FindOnlineOrderDishesPrice(diningOrder.OrderId, RMSDateTime.Now, member, table.DiningTableTypeId, table.FloorId, dishConfig, new List<OnlineOrderVModel>() { info }, includeSaleout);
            MenuOrderViewModel menu = null;

            // No result at all is an error. If the first entry is null, the method instead returns
            // an empty list.
            if (menuOrders == null || menuOrders.Count == 0)
            {
                throw new BusinessException("导入商品错误！");
            }
            menu = menuOrders[0];
            List<OrderDishViewModel> orderDishes = new List<OrderDishViewModel>();
            if (menu != null)
            {
                // Deleted and disabled dishes are always dropped. Sold-out dishes are also dropped
                // when includeSaleout is true and kept when it is false. Waiter is set to 0 on
                // each returned OrderDish object itself.
                orderDishes = menu.OrderDishList.FindAll(o => !o.IsDelete && (includeSaleout ? !o.IsSaleOut : true) && !o.IsDisable).Select(o =>
                {
                    var dish = o.OrderDish;
                    dish.Waiter = 0;
                    return dish;
                }).ToList();
            }

            return orderDishes;
        }


        private List<PollingHandledMessage> BargainedDishPrice(List<BargainedDishPriceResult> listBargained)
        {
            // Each result applies PriceAfter to one order dish as a Bargained price change. Each
            // input item yields exactly one message, whose ErrorMessage is empty on success.
            LogUtil.Debug("取到砍价结果：" + CommonUtil.ToJSON(listBargained));
            List<PollingHandledMessage> result = new List<PollingHandledMessage>();
            foreach (var bargained in listBargained)
            {
                string errorMsg = string.Empty;
                try
                {
                    ChangeOrderDishPrice(bargained.DiningOrderId, bargained.OrderDishId, bargained.PriceAfter, 0,
                        string.Empty, 0, OrderDishPriceType.Bargained);
                }
                catch (Evt.Framework.Common.BusinessException bex)
                {
                    // Business and message exceptions are logged only as warnings; the local price
                    // stays as it was. These catches must stay ahead of the general Exception
                    // catch.
                    LogUtil.Warn("处理砍价业务与线上冲突，将以线下为准：" + bex.Message);
                    errorMsg = bex.Message;
                }
                catch (Evt.Framework.Common.MessageException mex)
                {
                    LogUtil.Warn("处理砍价业务与线上冲突，将以线下为准：" + mex.Message);
                    errorMsg = mex.Message;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("处理砍价异常！", ex);
                    errorMsg = ex.Message;
                }
                // Id and DiningOrderId both carry the dining order id.
                result.Add(new PollingHandledMessage()
                {
                    DataType = bargained.DataType,
                    Id = bargained.DiningOrderId,
                    DataVersion = bargained.DataVersion,
                    ErrorMessage = errorMsg,
                    DiningOrderId = bargained.DiningOrderId,
                    PId = bargained.PId
                });
            }
            return result;
        }

        /// <summary>
        /// 同步线上二维码扫描数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<PollingHandledMessage> SetDiningOrderMemeberWithUseQrCodeScan(List<WXQRCodeScanResult> list)
        {
            // The old value is kept so that the finally block can restore it even when processing
            // throws.
            var currectcyCount = HttpClientUtil.ConcurrencyCount;
            HttpClientUtil.ConcurrencyCount = 500;//解决 http  client 并发情况 导致 会员卡的 请求失败
            try
            {
                // The table list is loaded once and searched in memory for every item.
                List<DiningTableInfo> tableList = TableBiz.Instance.FindDiningTableList();
                List<PollingHandledMessage> results = new List<PollingHandledMessage>();
                list.ForEach(t =>
                {
                    LogUtil.Debug($"设置二维码会员应用: " + CommonUtil.ToJSON(t));
                    MemberCardViewModel memberCardViewModel = null;
                    string errorMsg = string.Empty;
                    try
                    {
                        DiningOrderInfo diningOrder = OrderBiz.Instance.GetOrder(t.DiningOrderId);
                        // A missing order or one with status 99 throws. The catch below turns that
                        // into this item's error message.
                        if (diningOrder == null || diningOrder.OrderStatus == 99)
                        {
                            throw new MessageException("订单已完成，不能设置微信扫条码");
                        }
                        // A zero card id returns from the lambda before any message is added, so
                        // such items get no entry in the results.
                        if (t.CardId == 0)
                        {
                            return;
                        }
                        // If the fan and the card both already match, the item is reported as
                        // already imported and nothing is changed.
                        if (diningOrder.OnlineFansId == t.FansId && diningOrder.MemberCardId == t.CardId)
                        {
                            results.Add(new PollingHandledMessage()
                            {
                                DataType = t.DataType,
                                DataVersion = t.DataVersion,
                                Id = t.DiningOrderId,
                                ErrorMessage = "已导过此粉丝数据",
                                DiningOrderId = t.DiningOrderId,
                                PId = t.PId
                            });
                            return;
                        }

                        // Read before the transaction; only a missing mapping causes a new one to
                        // be created below.
                        var omInfo = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(t.OlOrderId);
                        // Work happens only when the card differs. If the card matches but the fan
                        // differs, nothing is written and the item gets a message with an empty
                        // error.
                        if (diningOrder.MemberCardId != t.CardId)
                        {
                            //需要做会员切换
                            var table = tableList.Find(o => o.DiningTableId == diningOrder.DiningTableId);
                            var dtTypeId = table?.DiningTableTypeId;

                            memberCardViewModel = MemberService.Instance.GetMemberInfoByCardId(t.CardId);
                            // Settlement data for the order is loaded from ROM before the
                            // transaction starts.
                            var consumptionSettle = new ConsumptionSettle(t.DiningOrderId, LoadROMDataType.FromROM, "");
                            try
                            {
                                // Applying the member card, creating the mapping and setting the
                                // fan id commit together. Any failure rolls back all three and is
                                // rethrown, so the outer catch records it.
                                DbUtil.DataManager.BeginTransaction();
                                //处理会员
                                consumptionSettle.UseMemberCard(memberCardViewModel, UseMemberCouponType.UseCoupon);

                                // The online order id and fan id are cast to int for the mapping
                                // record.
                                if (t.OlOrderId > 0 && omInfo == null)
                                {
                                    //创建线上订单对应关系
                                    OnlineOrderMappingBiz.Instance.CreateOnlineOrderMapping(new OnlineOrderMappingInfo()
                                    {
                                        OnlineNickName = string.Empty,
                                        OnlineOrderId = (int)t.OlOrderId,
                                        OnlineOrderType = 1,
                                        OrderId = t.DiningOrderId,
                                        OrderWholeBillId = diningOrder.WholeBillId,
                                        WXFansId = (int)t.FansId,
                                        CreatedOn = RMSDateTime.Now,
                                        ConsumptionId = diningOrder.ConsumptionId,
                                        StatusCode = 1
                                    });
                                }

                                if (t.FansId > 0)
                                {
                                    // The order is read again so that the update starts from the
                                    // row as it stands after the member card was applied.
                                    diningOrder = OrderBiz.Instance.GetOrder(t.DiningOrderId);
                                    diningOrder.OnlineFansId = (int)t.FansId;
                                    OrderBiz.Instance.UpdateOrder(diningOrder);
                                }


                                LogUtil.Debug("设置二维码会员应用完成 OrderId："+t.DiningOrderId);
                                DbUtil.DataManager.CommitTransaction();
                            }
                            catch (Exception ex)
                            {
                                DbUtil.DataManager.RollbackTransaction();
                                LogUtil.Error("轮询获取线上的二维码扫描数据业务【异常】", ex);
                                throw ex;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("轮询获取线上的二维码扫描数据【异常】", ex);
                        errorMsg = ex.Message;
                    }
                    // Added for every item that reaches this point, whether it succeeded or
                    // failed.
                    results.Add(new PollingHandledMessage()
                    {
                        DataType = t.DataType,
                        DataVersion = t.DataVersion,
                        Id = t.DiningOrderId,
                        ErrorMessage = errorMsg,
                        DiningOrderId = t.DiningOrderId,
                        PId = t.PId
                    });
                });


                return results;
            }
            catch (Exception ex)
            {
                // A failure outside the per-item catch, such as loading the table list, makes the
                // method return null rather than partial results.
                LogUtil.Error("轮询获取线上的二维码扫描数据【异常】", ex);
            }
            finally
            {
                HttpClientUtil.ConcurrencyCount = currectcyCount;
            }

            return null;
        }

    }
}
