/*
 * Builds the figures for closing a POS shift and records the close. The order-status predicates
 * all test against one shared list of statuses. The summary methods count dishes, promotions,
 * group coupons and third-party takeout orders over a time window that starts either at the
 * beginning of the bill day or at the last closed handover on the same POS.
 * GetAllNotCloseHandoverListAsync compares open handovers with the remote service or reads them
 * from the local store. CloseHandoverAsync saves the statistics, marks the current handover closed
 * and inserts the next one, all inside one transaction.
 */
using System.Linq;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Dals;
using SqlSugar;
using System.Security.Principal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Handover;

public partial class HandoverService : BaseService
{
    public HandoverService()
    {
        handoverBusiness = new HandoverBusiness();
        // Paid and Wipe are the only statuses treated as placed orders. Every predicate below
        // checks against this list, so changing it changes all of them at once.
        orderStatusList = new List<int> { (int)OrderStatus.Paid, (int)OrderStatus.Wipe };
    }

    /// <summary>
    /// 送外卖和预约桌台，外卖不结账，预定不结账不认为是营业单子
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsNotLeaveOrder(HandoverConsumptionViewModel item)
    {
        // Both conditions must hold. A Takeaway order in Paid status returns true, a Takeaway
        // order in any status outside the list returns false, and a hall order returns false
        // whatever its status.
        return (item.OrderType == OrderType.Takeaway || item.OrderType == OrderType.PendingTextSituation) &&
               this.orderStatusList.Contains(item.OrderStatus);
    }

    /// <summary>
    /// 是否已下单
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsOrder(HandoverConsumptionViewModel item) => this.orderStatusList.Contains(item.OrderStatus);

    /// <summary>
    /// Performs the same status test as IsOrder: true only for Paid or Wipe.
    /// </summary>
    private bool IsGiftfulOrder(HandoverConsumptionViewModel item)
    {
        return this.orderStatusList.Contains(item.OrderStatus);
    }

    /// <summary>
    /// Performs the same status test as IsOrder: true only for Paid or Wipe.
    /// </summary>
    private bool IsNormalOrder(HandoverConsumptionViewModel item)
    {
        return this.orderStatusList.Contains(item.OrderStatus);
    }
 
    /// <summary>
    /// Performs the same status test as IsOrder: true only for Paid or Wipe.
    /// </summary>
    private bool IsRevenueOrder(HandoverConsumptionViewModel item)
    {
        ////不同情况营业，取消，关闭的单子不算营业收入里
        return this.orderStatusList.Contains(item.OrderStatus);
    }
    /// <summary>
    /// 对私和对公按营业单子处理
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsBusinessOrderHalfOrDetail(HandoverConsumptionViewModel item)
    {
        // Performs the same status test as IsOrder: true only for Paid or Wipe.
        return this.orderStatusList.Contains(item.OrderStatus);
    }



    /// <summary>
    /// Data holder with no logic of its own. BillCount is an int while DishCount is a decimal, so
    /// fractional dish quantities can be carried.
    /// </summary>
    public class HandoverExceptionSumQuery
    {
        public DateTime BillDate { get; set; }

        public OrderExceptionType ExceptionType { get; set; }

        public decimal ExceptionAmount { get; set; }

        public int BillCount { get; set; }

        public decimal DishCount { get; set; }

        public string Authorizer { get; set; }
    }

    /// <summary>
    /// OrderStatus and OrderType are stored as plain ints while OrderSource uses the enum, so
    /// comparisons against the OrderStatus or OrderType enums need a cast, as in the constructor.
    /// </summary>
    protected class HandoverOrderSumQuery
    {
        public DateTime BillDate { get; set; }

        public int OrderStatus { get; set; }

        public int OrderType { get; set; }

        public OrderSourceType OrderSource { get; set; }

        public decimal PromoAmount { get; set; }

        public int OrderCount { get; set; }

        public decimal OriginAmount { get; set; }

        public decimal IncomeAmount { get; set; }

        public int PeopleNum { get; set; }

        public int TableCount { get; set; }

        public int TotalMinutes { get; set; }
    }

    /// <summary>
    /// 构建优惠统计
    /// </summary>
    /// <param name="type">优惠方式</param>
    /// <param name="promoList">优惠列表</param>
    /// <param name="groupName">分组名称</param>
    /// <param name="filter">过滤条件</param>
    /// <returns></returns>
    private HandoverBusinessPromoTypeGroup BuildPromoGroup(HandoverBusinessPromoType type, List<HandoverPromoViewModel> promoList, string groupName, Func<HandoverPromoViewModel, bool> filter)
    {
        // Rows that pass the filter are grouped by the code and name pair. Three rows with code A
        // and name X and amounts 5, 5 and 10 produce one detail with Count 3 and Amount 20. The
        // same code under two different names produces two separate details.
        var group = new HandoverBusinessPromoTypeGroup
        {
            GroupName = groupName,
            Details = promoList.Where(filter).GroupBy(x => new { x.PromotionCode, x.PromotionName })
                .ToDictionary(x => x.Key, x => x.ToList()).Select(x =>
                    new HandoverBusinessPromoTypeGroupDetail
                    { Code = x.Key.PromotionCode, Name = x.Key.PromotionName, Count = x.Value.Count, Amount = x.Value.Sum(y => y.PromoAmount), Promos = x.Value }).ToList()
        };
        // GroupAmount is the sum of the detail amounts and is 0 when no row passes the filter.
        group.GroupAmount = group.Details.Sum(x => x.Amount);
        // Empty groups are kept out of the type's list but are still returned. Their zero amount
        // leaves PromoTypeAmount unchanged.
        if (group.Details.Count > 0)
        {
            type.GroupList.Add(group);
        }

        // The amount accumulates on the shared type object, so calling this twice with the same
        // filter counts those promotions twice.
        type.PromoTypeAmount += group.GroupAmount;
        return group;
    }

    /// <summary>
    /// 统计菜品维度的销售数据
    /// </summary>
    /// <param name="orderDishList"></param>
    /// <returns></returns>
    private async Task<HandoverSaleDataViewModel> CountSaleDataAsync(List<HandoverDishRecordViewModel> orderDishList)
    {
        // The four totals include every dish row passed in. ActualDishCount is ordered minus
        // returned quantity, so 10 ordered and 2 returned gives 8. Gifted dishes stay in that
        // count.
        var result = new HandoverSaleDataViewModel();

        ////下单菜品数
        result.OrderDishCount = orderDishList.Sum(x => x.OrderQuantity);

        ////下单菜品金额，取菜品原始数据
        result.OrderDishAmount = orderDishList.Sum(x => x.DishOriginAmount);

        ////实结菜品金额，取菜品小计
        result.ActualDishAmount = orderDishList.Sum(x => x.DishIncomeAmount);

        ////实结菜品数，取菜品数计算，退菜不算，赠菜菜品算
        result.ActualDishCount = orderDishList.Sum(x => x.OrderQuantity) - orderDishList.Sum(x => x.ReturnQuantity);
        // The list is set before the config lookup, so it is empty rather than null when no
        // category configuration exists.
        result.ConsumeClassifyDataList = new List<ConsumeClassifyDataViewModel>();
        var fileName = await this.handoverBusiness.GetCodeConfigFileName();
        // The returned map is keyed by category name, and its values serve only as sort weights in
        // the ordering below.
        var list = await this.handoverBusiness.SelectConsumeCategoryByFile(fileName);
        if (list.Count > 0)
        {
            var skipOrderTypes = new[] { OrderType.Takeaway, OrderType.PendingTextSituation }; 

            // Takeaway and PendingTextSituation rows are left out of the per-category totals only.
            // They still count in the four totals above.
            var list2 = orderDishList.Where(x => !skipOrderTypes.Contains(x.OrderType)).ToList();

            // Each category total sums DishIncomeAmount, the same field used for ActualDishAmount.
            var aggregated = list2.GroupBy(x => x.ConsumeCategoryName).Select(g => new { ConsumeCategoryName = g.Key, ConsumeCategoryAmount = g.Sum(x => x.DishIncomeAmount) }).ToList();
            ////根据总键值对进行排序
            var sortedDishSumList = aggregated.OrderByDescending(d => list.ContainsKey(d.ConsumeCategoryName) ? list[d.ConsumeCategoryName] : 0).ToList();

            // Categories are listed by configured weight, highest first, and categories missing
            // from the map get weight 0. With Food at 5 and Drinks at 2, the order is Food,
            // Drinks, then any unconfigured category. OrderByDescending is stable, so ties keep
            // their grouping order.
            foreach (var item in sortedDishSumList)
            {
                result.ConsumeClassifyDataList.Add(new ConsumeClassifyDataViewModel()
                {
                    ConsumeCategoryName = item.ConsumeCategoryName,
                    ConsumeCategoryAmount = item.ConsumeCategoryAmount,
                });
            }
        }

        // When the configuration map is empty, the result holds the totals and an empty category
        // list.
        return result;
    }

    /// <summary>
    /// 统计外卖单维度的销售数据
    /// </summary>
    /// <param name="handover"></param>
    /// <returns></returns>
    public async Task<List<HandoverThirdTakeoutOrderViewModel>> GetThirdTakeoutOrderData(PosHandoverInfo handover)
    {
        var posId = handover.PosId;
        var shopId = handover.ShopId;
        var last = await this.handoverBusiness.SelectLastClosedHandoverInfoByPosId(shopId, posId);

        // The window begins as the whole bill day. If the last closed handover on this POS falls
        // strictly inside it, the start moves to that handover time. For example, with a bill day
        // from 06:00 to 06:00 the next day and a last close at 14:00, only data after 14:00 is
        // counted. A close exactly on a boundary, or outside the day, leaves the full day.
        var (start, end) = DateHelper.ConvertBillDateToDateRange(handover.BillDate);
        if (last != null)
        {
            if (last.HandoverTime > start && last.HandoverTime < end)
            {
                start = last.HandoverTime;
            }
        }
        var result = await this.handoverBusiness.SelectDayTakeoutOrderInfoList((DateTime)start, (DateTime)end, shopId, posId);

        foreach (var item in result)
        {
            // ActualAmount is computed as OriginAmount − UseAmount − IntegralAmount +
            // ChargeAmount. For example, 100 − 20 − 5 + 3 gives 78.
            item.ActualAmount = item.OriginAmount - item.UseAmount - item.IntegralAmount + item.ChargeAmount;
        }

        var thirdTypes = new[] { OrderSourceType.PDDMeituan, OrderSourceType.ElemeTakeout };
        // The filter runs after ActualAmount is set, so only the two listed third-party sources
        // are returned and all other takeout sources are dropped.
        result = result.Where(x => thirdTypes.Contains(x.TakeoutType)).ToList();
        return result;
    }

    /// <summary>
    /// 统计团购券数据
    /// </summary>
    /// <param name="handover"></param>
    /// <returns></returns>
    private async Task<List<HandoverGroupCouponDataViewModel>> CountGroupCouponDataAsync(PosHandoverInfo handover)
    {
        var posId = handover.PosId;
        var shopId = handover.ShopId;
        var last = await this.handoverBusiness.SelectLastClosedHandoverInfoByPosId(shopId, posId);

        // Uses the same window narrowing as GetThirdTakeoutOrderData, starting at the last close
        // when that falls inside the bill day.
        var (start, end) = DateHelper.ConvertBillDateToDateRange(handover.BillDate);
        if (last != null)
        {
            if (last.HandoverTime > start && last.HandoverTime < end)
            {
                start = last.HandoverTime;
            }
        }
        // The query result is returned as it comes, with no further filtering or arithmetic.
        var result = await this.handoverBusiness.SelectDayGroupCouponDataViewModelList((DateTime)start, (DateTime)end, shopId, posId);

        return result;
    }

    /// <summary>
    /// (当班优惠信息)当班统计优惠信息
    /// </summary>
    /// <param name="handover"></param>
    /// <returns></returns>
    private async Task<List<HandoverPayRecordViewModel>> CountPromoDataAsync(PosHandoverInfo handover)
    {
        var posId = handover.PosId;
        var shopId = handover.ShopId;
        var last = await this.handoverBusiness.SelectLastClosedHandoverInfoByPosId(shopId, posId);

        // Uses the same window narrowing as GetThirdTakeoutOrderData, starting at the last close
        // when that falls inside the bill day.
        var (start, end) = DateHelper.ConvertBillDateToDateRange(handover.BillDate);
        if (last != null)
        {
            if (last.HandoverTime > start && last.HandoverTime < end)
            {
                start = last.HandoverTime;
            }
        }
        var orderPromoList = await this.handoverBusiness.SelectOrderPromoPrim((DateTime)start, (DateTime)end, shopId, posId);
        var result = new List<HandoverPayRecordViewModel>();
        // Groups by promotion code. The display name is built from the code and the first
        // promotion name in each group, and the amount sums the group's promotion amounts.
        foreach (var ig in orderPromoList.GroupBy(x => x.PromotionCode))
        {
            // Rows with code P01 whose first name is Half produce PayName "P01=Half". Later rows
            // in the group may carry other names, but those names do not appear.
            var item = new HandoverPayRecordViewModel
            {
                PayCode = ig.Key,
                PayName = ig.Key + "=" + ig.First().PromotionName,
                Amount = ig.Sum(x => x.PromoAmount)
            };
          result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// 修改备用金
    /// </summary>
    /// <param name="handoverInfo"></param>
    /// <param name="reserveFee"></param>
    /// <returns></returns>
    public async Task ModifyReserveFeeAsync(PosHandoverInfo handoverInfo, decimal reserveFee)
    {
        // The caller's object is changed before the write, so it holds the new fee even if the
        // update fails.
        handoverInfo.ReserveFee = reserveFee;
        // SqlSugar's Updateable writes the whole entity back, matched on its primary key, not just
        // the fee column.
        await DbClient.Updateable(handoverInfo).ExecuteCommandAsync();
    }

    /// <summary>
    /// 获取当前未关账单
    /// </summary>
    /// <param name="isNetOk"></param>
    /// <returns></returns>
    public async Task<List<PosHandoverInfo>> GetAllNotCloseHandoverListAsync(bool isNetOk)
    {
        // The table is rebuilt when it is missing, so the queries below have something to read.
        if (!this.handoverBusiness.IsCreatedHadoverInfoTable())
        {
            ////防止数据库没有升级的报错情况
            this.handoverBusiness.RecreateTable();
        }

        var handoverNotOkList = new List<PosHandoverInfo>();
        if (isNetOk)
        {
            // In the online path the result comes from the remote not-closed list, not from the
            // local store.
            handoverNotOkList = await "/local/handover/getAllNotCloseHandoverList".SendAsync<List<PosHandoverInfo>>(new
            {
                shopId = this.ShopId,
                posId = this.PosId,
                version = VersionHelper.LocalVersionCode,
                url = VersionHelper.CurrentLocalToCloudRequestUrl,
            });
            var handoverClosedList = await "/handover/getClosedHandoverList".SendAsync<List<PosHandoverInfo>>(new
            {
                shopId = this.ShopId,
                posId = this.PosId,
                version = VersionHelper.LocalVersionCode
            }, 5, 1000, true);
            // Each handover the remote side reports as closed is marked closed (status 1) locally
            // if a local copy exists. It is also taken out of the returned list, so the result is
            // the remote not-closed list minus anything reported closed.
            foreach (var handover in handoverClosedList)
            {
                var handoverLocal = await this.handoverBusiness.SelectHandoverInfoById(handover.Id);
                if (handoverLocal != null)
                {
                    handoverLocal.HandoverStatus = 1;
                    await this.handoverBusiness.EditHandoverInfoById(handoverLocal);
                }
                if ( handoverNotOkList.Exists(x => x.Id == handover.Id))
                {
                    // Remove takes out only the first entry with a matching Id. If the same Id
                    // appears twice, one copy stays in the list.
                    handoverNotOkList.Remove(handoverNotOkList.Find(x => x.Id == handover.Id));
                }
                    
            }
        }
        else
        {        

            // In the offline path the local store is the only source.
            handoverNotOkList = await this.handoverBusiness.SelectAllNotCloseHandoverList();
        }

        return handoverNotOkList;
    }

    /// <summary>
    /// 关账
    /// </summary>
    /// <param name="handoverInfo"></param>
    /// <returns></returns>
    public async Task CloseHandoverAsync(PosHandoverInfo handoverInfo, HandoverResultViewModel result)
    {
        // All writes below go through DbClient inside this transaction. Nothing is committed until
        // both the closed handover and the next one have been written.
        using var transaction = DbClient.Ado.UseTran();
        try
        {
            // The POS info and business-hour config are read first because the next handover's Id,
            // hall and business hours come from them.
            var posInfo = await this.handoverBusiness.SelectPosInfo(handoverInfo.PosId);
            var businessHourConfig = await this.handoverBusiness.SelecBusinessHourConfigtList();

            ////写入统计数据
            await this.SaveHandoverPayList(result.OrderPayRecordModels, handoverInfo, DbClient);
            // Each save receives DbClient, so the statistics roll back together with the handover
            // update if a later step throws.
            await this.SaveHandoverPromoList(result.OrderPromoRecordModels, handoverInfo, DbClient);
            await this.SaveHandoverMemberChargeList(handoverInfo, result, DbClient);
            await this.SaveHandoverExceptionList(handoverInfo, result, DbClient);
            ////修改交班信息
            handoverInfo.HandoverStatus = 1;
            // An empty serial becomes "0", and "2" becomes "3". A non-numeric serial makes
            // Convert.ToInt32 throw, which sends control to the catch and rolls back.
            handoverInfo.HandoverSerialNum = string.IsNullOrWhiteSpace(handoverInfo.HandoverSerialNum)
                ? "0"
                : (Convert.ToInt32(handoverInfo.HandoverSerialNum) + 1).ToString();
            ////班次统计金额和人次

            handoverInfo.ValidOrderCount = result.OrderTypeList.Where(x =>
                x.OrderType is OrderType.HallShop or OrderType.Member)
                .Select(x => x.TableCount)
                .Sum();
            // ValidOrderCount, set just above, counts only the tables of HallShop and Member order
            // types. The averages below divide by it.
            handoverInfo.ChargeTotal = result.PosMemberChargeRecordModels.PosMemberChargeSummary.NumberAmount;
            handoverInfo.PushOrderPeopleCount = result.OrderInfoModels.PosPeopleNumberCount;
            // Table average is actual dish amount divided by valid orders, rounded to 2 places, so
            // 1000 over 3 tables gives 333.33. With no valid orders it is 0 instead of a division
            // by zero.
            handoverInfo.AverageTableAmount = handoverInfo.ValidOrderCount > 0
                ? Math.Round((result.DishSummaryViewModel.ActualDishAmount) / (decimal)handoverInfo.ValidOrderCount, 2)
                : 0.00m;
            // The per-person amount divides the detail subtotal by the people count and is guarded
            // by the people count, not by ValidOrderCount.
            handoverInfo.AverageTablePeopleAmount = result.OrderInfoModels.PosPeopleNumberCount > 0
                ? Math.Round(
                    result.PosIncomeStaticslModels.PosActualOrderSubDetail.PosActualOrderSubDetailSum.DetailSubtotal /
                    result.OrderInfoModels.PosPeopleNumberCount, 2)
                : 0.00m;
            // People per table: 10 people over 4 tables gives 2.50, and 0 when there are no valid
            // tables.
            handoverInfo.AverageTablePeopleCount = handoverInfo.ValidOrderCount > 0
                ? Math.Round(result.OrderInfoModels.PosPeopleNumberCount / (decimal)handoverInfo.ValidOrderCount, 2)
                : 0.00m;
            handoverInfo.RevenueTotal = result.PosPayDetialModels.ActualTotalAmount;
            handoverInfo.ChargeRefundTotal = Math.Round(result.PayRecordDataModel.ActualTotalAmount, 2);
            //app消费统计
            handoverInfo.AppShopTotal = result.AppSalesAmountViewModel.AppShoppingMallTotal;
            handoverInfo.TakeoutTotal = result.AppSalesAmountViewModel.AppTakeOutTotal;
            handoverInfo.BirthdayTotal = result.AppSalesAmountViewModel.AppBirthdayTotal;
            handoverInfo.AppTotal = result.AppSalesAmountViewModel.AppTotal;
            handoverInfo.AppOfflineTotal = result.AppSalesAmountViewModel.AppOfflineRefund;

            handoverInfo.Remark = result.Remarks;
            handoverInfo.CloseUserId = result.OperationUserId;
            // An existing HandoverUserId is kept. Only an empty one is filled with the operator.
            if (string.IsNullOrEmpty(handoverInfo.HandoverUserId))
            {
                handoverInfo.HandoverUserId = result.OperationUserId;
            }
            // This close time becomes the start of the window for the next shift's summaries,
            // because those methods read the last closed handover's HandoverTime.
            handoverInfo.HandoverTime = DateTime.Now;

            ////统计结构余额
            decimal stockBalance = 0;
            // The balance is the net change summed over the balance-pay rows. Rows of +50/−20 and
            // +10/−0 give 40. The same value is carried into the new handover.
            foreach (var item in result.PayRecordDataModel.BalancePayList)
            {
                stockBalance += item.NewAddCount - item.ReduceCount;
            }

            handoverInfo.StockBalance = stockBalance;


            await handoverBusiness.EditHandoverInfoById(handoverInfo, DbClient);

            ////生成一张新交班数据
            var nextBillDateD = DateTime.Now;
            // Both times are formatted as fixed-width digits, so comparing the strings orders them
            // by time of day. If the current time is at or before the business end time, the next
            // bill date is derived from the bill-date rule. Otherwise the current date is used.
            if (DateTime.Now.ToString("HHmmssss").CompareTo(businessHourConfig.BusinessEndTime.ToString("HHmmssss")) <= 0)
            {
                nextBillDateD = DALLALIN.RMS.Common.CommonHelper.Extend.DateTimeExtension.ConvertTimeToBillDateCalculate(DateTime.Now);
            }

            // The initializer is evaluated before the variable is reassigned, so every
            // handoverInfo on the right-hand side still refers to the handover just closed.
            // IsCheckAhead is true when the closed shift's opener is the current operator. The Id
            // concatenates the shifted bill date, hall and POS id. The new record starts in status
            // -1 with counters zeroed, and carries over the reserve fee, stock balance and print
            // settings.
            handoverInfo = new PosHandoverInfo
            {
                Id = DateUtil.ShiftDate(nextBillDateD) + posInfo.OwningHall + posInfo.PosId, //交班ID 当前账单日期+所属楼宇+POS机单号
                ShopId = handoverInfo.ShopId, //店铺ID
                PosId = handoverInfo.PosId, //POS机编号
                PosName = handoverInfo.PosName, //POS机名称
                OwningHall = posInfo.OwningHall, //所属楼宇
                OpenUserId = result.OperationUserId, //开班人ID
                OpenUserName = result.OperationUserName, //开班人名称
                OpenTime = DateTime.Now, //开班时间
                IsCheckAhead = handoverInfo.OpenUserId == result.OperationUserId,
                ////是否提前交班

                BusinessHourConfigId = businessHourConfig.Id, //营业时间
                BusinessStartTime = businessHourConfig.BusinessStartTime, //营业时间起始时间
                BusinessEndTime = businessHourConfig.BusinessEndTime, //营业时间结束时间

                HandoverTime = DateTime.Now ,           //交班时间
                BillDate = DALLALIN.RMS.Common.CommonHelper.Extend.DateTimeExtension.ConvertTimeToBillDateCalculate(DateTime.Now), //账单日期
                ReserveFee = handoverInfo.ReserveFee,              //备用金
                HandoverStatus = -1,                  //交班状态  ReadyOpen -1,
                RevenueTotal = 0,                    // 结账总金额
                ValidOrderCount = 0,                 // 有效单量
                PushOrderPeopleCount = 0,            // 下单人次
                AppShopTotal = 0,                    // 商城消费
                TakeoutTotal = 0,                    // 外卖消费
                BirthdayTotal = 0,                   // 生日特惠消费
                ChargeTotal = 0,                     // 会员储值充值
                ChargeRefundTotal = 0,               // 储值退款
                AverageTableAmount = 0,              // 桌均
                HandoverSerialNum = "",              // 当天班次序号
                HandoverUserId = handoverInfo.HandoverUserId,              // 交班人ID
                CloseUserId = handoverInfo.CloseUserId,                 // 关班人ID
                Remark = "",                      // 交班备注
                StockBalance = stockBalance,                   // 储值库存余额
                AverageTablePeopleAmount = 0,        // 人均
                AverageTablePeopleCount = 0,         // 均桌人数
                AppOfflineTotal = 0m,                // app线下消费金额
                AppTotal = 0,                        // app消费金额
                IsPaid2Print = handoverInfo.IsPaid2Print,
                IncomeTotalAndTotalDiff = handoverInfo.IncomeTotalAndTotalDiff,
                ReservePayList = handoverInfo.ReservePayList
            };

            // The insert uses the same transaction, so a failure here also undoes the close.
            await this.handoverBusiness.InsertHandoverInfo(handoverInfo, DbClient);

            transaction.CommitTran();
        }
        catch (Exception e)
        {
            // Only the message is logged. The stack trace survives through the rethrow.
            Log.Error("交班出错:" + e.Message);
            // Rolling back the transaction without a commit discards the partial writes. The
            // exception is then rethrown so the caller sees the failure.
            DbClient.Ado.RollbackTran();
            throw;
        }
    }

    /// <summary>
    /// 关账前预结账
    /// </summary>
    /// <param name="handoverInfo"></param>
    /// <returns></returns>
    public async Task Print(PosHandoverInfo handoverInfo, HandoverResultViewModel result, SqlSugarClient db = null)
    {
        ////交班单
        var loadConfig = new LoadConfig(LoadDataType.Template, TemplateTypeEnum.Handover);
        // The handover result is the data source for the Handover template. The template is
        // rendered by forwarding the request.
        loadConfig.WithProperty(result);
        var wordResult = await this.requestClient.ForwardRequestAsync(loadConfig);
        // When rendering fails, nothing is printed and no error is raised.
        if (wordResult.Status)
        {
            var printText = new PrintText
            {
                PrintContent = wordResult.Data,
            };

            // The rendered text is sent for printing under this service's ShopId and PosId, not
            // the handover's own ids.
            await requestClient.ForwardRequestAsync(this.ShopId, this.PosId, printText);
        }
    }
}
