/*
 * Handles session-scoped edits and after-sale changes to a dining consumption, and turns a booking
 * into an open table. Some methods run parameterized SQL straight against pos_dining_order,
 * pos_dining_order_item and pos_sale_lst, limited to the session user's store, brand and session.
 * Others load a ConsumptionLogic through ConsumptionLogicService, change its orders, items, fees
 * and pays in memory, and then persist them with Save, SaveChanges or a transaction. The refund
 * pre-print paths spread a refund across discount types or deposit fees before the logic is
 * recalculated and saved. OpenFromBook opens one consumption, reconciles member data, adds one
 * booking per reservation-kind group and records the resulting serial numbers; the conversion
 * helpers at the end map logic objects onto database entity types.
 */
using System.Text;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    
    /// <summary>
    /// 维护已点菜品的归属服务员
    /// </summary>
    /// <param name="staff">新的归属服务员</param>
    /// <param name="uniKeys">UniKeys参数为空，则表示更新当前会话下的所有已点菜品</param>
    /// <returns></returns>
    public async Task ChangeOrderedDishCommissionStaff(BiStaffInfo staff, List<string> uniKeys)
    {
        // A builder is used because a UniKey filter may be appended to the WHERE clause below.
        var sqlBuilder = new StringBuilder();
        // Scope values come from SessionUser and the new values come from staff; a null IsSp is
        // stored as 0 and true as 1.
        var sqlParam = new Dictionary<string, object>
        {
            ["storeId"] = SessionUser.StoreId,
            ["brandId"] = SessionUser.BrandId,
            ["sessionId"] = SessionUser.SessionId.ToString(),
            ["staffId"] = staff.Id,
            ["staffNo"] = staff.StaffNo,
            ["staffName"] = staff.StaffName,
            ["staffPlatformUserId"] = staff.PlatformUserId,
            ["staffType"] = staff.StaffType,
            ["departmentId"] = staff.DepartmentId,
            ["spRecordId"] = staff.SpRecordId,
            ["isSp"] = staff.IsSp.GetValueOrDefault() ? 1 : 0
        };

        // Only rows not yet attached to an order (OrderId IS NULL), with StatusCode below 5 and
        // not marked as promo children, are reassigned.
        sqlBuilder.Append(
            @"UPDATE pos_dining_order_item
SET CommissionStaffId = @staffId,
    CommissionStaffNo = @staffNo,
    CommissionStaffName = @staffName,
    CommissionStaffPlatformUserId = @staffPlatformUserId,
    CommissionStaffType = @staffType,
    CommissionStaffDepartmentId = @departmentId,
    CommissionStaffSpRecordId = @spRecordId,
    CommissionIsSp = @isSp
WHERE Isdel = 0 AND StoreId = @storeId AND BrandId = @brandId AND SessionId = @sessionId AND OrderId IS NULL AND StatusCode < 5 AND AsPromoChild = 0");

        // A null list and an empty list act the same: no filter is added and every matching item
        // in the session is updated.
        if (uniKeys != null && uniKeys.Count != 0)
        {
            // The whole list is bound as the single uniKeys parameter used by the IN clause.
            sqlBuilder.Append(" AND UniKey IN (@uniKeys)");
            sqlParam["uniKeys"] = uniKeys;
        }

        // Runs outside any transaction, and the affected row count is discarded.
        await SqlSugar.Ado.ExecuteCommandAsync(sqlBuilder.ToString(), sqlParam);
    }

    /// <summary>
    /// 维护购物车菜品的归属服务员（每个菜品都会有一行）
    /// </summary>
    /// <param name="staff">新的归属服务员</param>
    /// <returns></returns>
    public async Task ChangeShopCartCommissionStaff(BiStaffInfo staff)
    {
        // Every non-deleted cart row of the session is updated, with no per-item filter.
        var sqlBuilder = new StringBuilder();

        // The Ls* columns and the Pack* columns receive the same staff; the Pack* columns take
        // only id, number and name.
        sqlBuilder.Append(
                @"UPDATE pos_sale_lst
SET LsUserId = @staffId,
    LsUserNo = @staffNo,
    LsUserName = @staffName,
    LsPlatformUserId = @staffPlatformUserId,
    LsUserType = @staffType,
    LsSpRecordId = @spRecordId,
    LsIsSp = @isSp,
    LsDepartmentId = @departmentId,
    PackUserId = @staffId,
    PackUserNo = @staffNo,
    PackUserName = @staffName
WHERE Isdel = 0 AND StoreId = @storeId AND BrandId = @brandId AND SessionId = @sessionId");

        // Unlike ChangeOrderedDishCommissionStaff, isSp is passed as the nullable IsSp value
        // itself, with no 1/0 conversion.
        await SqlSugar.Ado.ExecuteCommandAsync(sqlBuilder.ToString(), new
            {
                storeId = SessionUser.StoreId,
                brandId = SessionUser.BrandId,
                sessionId = SessionUser.SessionId.ToString(),
                staffId = staff.Id,
                staffNo = staff.StaffNo,
                staffName = staff.StaffName,
                staffPlatformUserId = staff.PlatformUserId,
                staffType = staff.StaffType,
                departmentId = staff.DepartmentId,
                spRecordId = staff.SpRecordId,
                isSp = staff.IsSp
            });
    }

    /// <summary>
    /// 修改快餐取餐码
    /// </summary>
    /// <param name="brandNo">取餐码</param>
    /// <param name="brandNoType">取餐码类型</param>
    /// <returns></returns>
    public async Task ChangeSnackTakeNo(string brandNo, SnackBrandNoType brandNoType)
    {
        // Delegates entirely to the repository; no session scoping is added here.
        await ConsumptionRepository.ChangeSnackTakeNo(brandNo, brandNoType);
    }

    /// <summary>
    /// 修改快餐桌台
    /// </summary>
    /// <returns></returns>
    public async Task ChangeSnackTable(BiDiningTableInfo table)
    {
        // Delegates entirely to the repository with the chosen table.
        await ConsumptionRepository.ChangeSnackTable(table);
    }

    /// <summary>
    /// 修改快餐人数
    /// </summary>
    /// <param name="peopleNum"></param>
    /// <returns></returns>
    public async Task SnackChangePeopleNum(int peopleNum)
    {
        // Updates every non-deleted order of the session with StatusCode below 5. The interpolated
        // string has no placeholders, so all values travel as parameters.
        string sql =
            @$"
UPDATE pos_dining_order
SET PeopleNum = @peopleNum
WHERE Isdel = 0 AND StoreId = @storeId AND BrandId = @brandId AND SessionId = @sessionId AND StatusCode < 5";
        var sqlParam = new
        {
            peopleNum,
            storeId = SessionUser.StoreId,
            brandId = SessionUser.BrandId,
            sessionId = SessionUser.SessionId.ToString()
        };
        await SqlSugar.Ado.ExecuteCommandAsync(sql, sqlParam);
    }

    /// <summary>
    /// 叫号
    /// </summary>
    /// <param name="logic"></param>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    public async Task CallNumber(ConsumptionLogic logic)
    {
        // CallStatus 1 marks a number that has already been called, so a second call is rejected
        // before anything changes.
        if (logic.Consumption.CallStatus == 1) throw new MessageException("不可以重复叫号");

        // One timestamp is shared by the call time, the timeout-notice time and the console shown
        // time, so all of them match.
        var now = DateTime.Now;
        logic.Consumption.CallStatus = 1;
        logic.Consumption.CallTime = now;
        logic.Consumption.NoTimeoutNoticeTime = now;
        // Runs before SetModifyProps and the update, so whatever it changes on the consumption is
        // included in the row that gets written.
        logic.RefreshBizExtra();
        SetModifyProps(logic.Consumption);
        // The consumption update and the console update go through one transaction and commit
        // together at CommitTran.
        var tran = SqlSugar.CreateTran.BeginTran();
        await tran.Updateable(logic.Consumption).ExecuteCommandAsync();
        // If a current consumption record is found, it is marked as shown by this device at the
        // same instant as the call.
        var console = await GetCurrentConsumption();
        if (console != null)
        {
            console.IsShowed = 1;
            console.ShowedId = SessionUser.DeviceId;
            console.ShowedTime = now;
            SetModifyProps(console);
            await tran.Updateable(console).ExecuteCommandAsync();
        }

        // Commit happens only after both updates; if the console lookup returns null, only the
        // consumption row is written.
        tran.CommitTran();
    }

    /// <summary>
    /// 划菜
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task CrossItems(CrossItemParamVModel param)
    {
        // Loads the consumption identified by business date and serial number, using logic version
        // 2.
        var logic = await new ConsumptionLogicService().Load(param.BusinessDate, param.SerialNumber, ConsumptionLogicVersion.Version2);

        // True marks matching items as out of kitchen; false completes items by produce group and
        // refreshes the console counters.
        if (param.IsCross)
        {
            // Keeps only uncrossed items whose ProduceLsGroupId belongs to one of the console
            // settings; with settings for groups 7 and 9, items in groups 7, 8 and 9 leave only
            // those in 7 and 9.
            var items = logic.GetNotCrossItems().FindAll(o => param.ConsoleSettings.Any(o1 => o1.ProduceLsGroupId == o.Item.ProduceLsGroupId));
            // One CrossItemData is created per selected item, index-aligned with items, so
            // crossDatas[i] describes items[i].
            var crossDatas = BatchUtil.CreateUniData<CrossItemData>(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // The status is set first, so the state-watcher refresh and the time record that
                // follow see OutKitchen.
                item.Status = OrderItemStatus.OutKitchen;
                item.Item.FinishTime = DateTime.Now;
                item.RefreshStateWatcher();
                item.AppendTimes(new TimeRecordVModel(OrderItemStatus.OutKitchen));
                // Uses the same predicate as the filter above, so a matching setting always exists
                // here.
                var setting = param.ConsoleSettings.Find(o => o.ProduceLsGroupId == item.Item.ProduceLsGroupId);
                var crossData = crossDatas[i];
                crossData.SessionId = setting.SessionId;
                crossData.ConsoleId = param.ConsoleId;
                crossData.ConsoleNo = param.ConsoleNo;
                crossData.ConsoleName = param.ConsoleName;
                crossData.Item = item;
            }

            // Cross data is registered only after every item has been updated, then persisted in
            // one SaveChanges call.
            foreach (var crossData in crossDatas)
            {
                logic.CrossItems.AddCrossData(crossData);
            }

            await logic.CrossItems.SaveChanges(logic);
        }
        else
        {
            // Completes the items of the given produce groups, recalculates each listed console's
            // counter, and then saves the logic.
            logic.CompletedItems(param.ProduceLsGroupIds);
            foreach (var id in param.ConsoleIds)
            {
                var console = ConsoleStatusService.GetOrAdd(id);
                ConsoleStatusService.SetConsoleCounter(console);
            }

            await logic.Save();
        }
        // Messages collected by the logic are sent after persistence in both branches.
        MessageHelper.SendMessages(logic.Messages);
    }
    
    /// <summary>
    /// 退款预打印（标准）
    /// </summary>
    /// <returns></returns>
    public async Task StandartRefundPrepareAmount(decimal refundAmount)
    {
        // The local function changes the logic's discounts; amounts are then recalculated and the
        // logic saved, in that order.
        var logic = await new ConsumptionLogicService().Load();
        Consumption();
        logic.CalcConsumptionAmount();
        await logic.Save();
        return;

        void Consumption()
        {
            // Sums discount Amount per DiscountType for types 16, 32 and 33 across every item of
            // every order, one entry per type in first-seen order.
            var ds = (from order in logic.Orders
                from item in order.OrderItems
                from discount in item.ItemDiscounts
                where ObjectUtil.IsAny(discount.DiscountType, 16, 32, 33)
                group discount by discount.DiscountType
                into tmp
                select new { DiscountType = tmp.Key, TotalAmount = tmp.Sum(o => o.Amount) }).ToList();

            decimal amount = ds.Sum(o => o.TotalAmount);
            // The requested refund may not exceed the combined total of those discounts; when none
            // exist, any positive refund is rejected.
            if (refundAmount > amount)
            {
                throw new MessageException("退款的金额，大于退款顶部的金额");
            }
            // Allocates greedily in group order. With a refund of 50, type 16 totalling 30 and
            // type 32 totalling 40, type 16 takes 30 and type 32 takes the remaining 20.
            foreach (var refund in ds)
            {
                decimal curRefund;
                // When the remainder equals the group total, the else branch takes it all and
                // zeroes the remainder, which gives the same result.
                if (refundAmount > refund.TotalAmount)
                {
                    curRefund = refund.TotalAmount;
                    refundAmount -= curRefund;
                }
                else
                {
                    curRefund = refundAmount;
                    refundAmount = 0m;
                }

                //会员次卡退款
                if (refund.DiscountType == 32)
                {
                    MemberSaleOrderSubService.RefundPrepareAmount(logic, curRefund);
                }
                //会员折扣 次卡折现。优惠退款
                else
                {
                    DiscAdjustOrderSubService.RefundPrepareAmount(logic, curRefund, refund.DiscountType);
                }
                
                // Stops once the refund is fully allocated. A refund of 0 still sends a zero
                // refund for the first type and then stops.
                if (refundAmount == 0m) return;
            }
        }
    }

    /// <summary>
    /// 退款预打印（快餐）
    /// </summary>
    /// <param name="param"></param>
    public static async Task SnackRefundPrepareAmount(SnackRefundPrepareAmountParam param)
    {
        // Loads the current consumption. If the local function throws, Save is skipped and the
        // in-memory changes are never persisted.
        var logic = await new ConsumptionLogicService().Load();
        Consumption(param.Amount);
        await logic.Save();
        return;

        void Consumption(decimal amount)
        {
            // Maps each PayId to its refund amount; a duplicate PayId makes ToDictionary throw.
            var dic = param.Query.ToDictionary(o=>o.PayId, o=>o.Amount);
            // Refunds against the first deposit fee whose Amount covers the request, then stops.
            // If none qualifies, nothing is refunded, but the logic is still saved.
            foreach (var fee in logic.OrderFees)
            {
                //退押金，判断是否退完所有押金的金额，所有用了退款小于，如果超出则跳过，下一笔
                if (fee.FeeType == OrderFeeType.Deposit && fee.Amount >= amount)
                {
                    // RefundDeposit looks up its own deposit fee on the main order instead of
                    // taking the fee found here.
                    RefundDeposit(logic, amount, dic);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reduces the main order's first deposit fee, records a pre-refund entry, applies the per-pay
    /// refunds, then recalculates and checks that nothing is left owing.
    /// </summary>
    private static void RefundDeposit(ConsumptionLogic logic, decimal refundAmount, Dictionary<long, decimal> pays)
    {
        var fee = logic.MainOrder.OrderFees.FirstOrDefault(o => o.FeeType == OrderFeeType.Deposit);
        if (fee == null)
        {
            throw new MessageException("找不到押金");
        }
        // toAmount is the smaller of the request and the fee's OriginAmount: 80 against 100 gives
        // 80, and 120 against 100 gives 100.
        var amount = refundAmount;
        decimal toAmount = default;
        if (amount > fee.OriginAmount)
        {
            toAmount = fee.OriginAmount;
        }
        else
        {
            toAmount = amount;
        }
        amount -= toAmount;
            

        // Holds the fee's amount from before this deduction; every call overwrites it.
        fee.BizExtraVm.OriginPrepareAmount = fee.OriginAmount;
        // Creates the record list on first use, so each call appends one entry.
        fee.BizExtraVm.PrepareRefundRecords ??= [];
        fee.BizExtraVm.PrepareRefundRecords.Add(new PrepareRefundRecordVModel
        {
            RefundPrepareAmount = toAmount,
            Time = RMSDateTime.Now
        });
        // Writes the changed BizExtraVm back onto the fee before the amounts are adjusted.
        fee.RefreshBizExtra(fee.BizExtraVm);
        // ActualAmount follows OriginAmount; 100 minus 80 leaves 20 on both. Once a fee reaches 0
        // its StatusCode becomes 0.
        fee.OriginAmount -= toAmount;
        fee.ActualAmount = fee.OriginAmount;
        if (fee.OriginAmount == 0m)
        {
            fee.StatusCode = 0;
        }
        // Each pay listed in the request is reduced by its amount. Adding -amt lowers RefundAmount
        // by amt. Paid 100 with amt 30 leaves 70 and PortionRefunded; amt 100 leaves 0 and
        // Refunded.
        foreach (var (payId, amt) in pays)
        {
            var record = logic.Pays.FirstOrDefault(o => o.Pay.Id == payId);
            record.Pay.PaidAmount -= amt;
            record.Pay.RefundAmount += (-amt);
            if (record.Pay.PaidAmount > 0m)
            {
                record.Pay.PayStatus = PayStatus.PortionRefunded;
            }
            else
            {
                record.Pay.PayStatus = PayStatus.Refunded;
            }
        }
        // The consumption is set back to ToBePaid before amounts are recalculated.
        logic.Consumption.ConsumptionStatus = DiningOrderStatus.ToBePaid;
        // Recalculates without checks, updating the consumption and fee totals but not the pays,
        // which were adjusted by hand above.
        logic.CalcConsumptionAmount(isNeedCheck:false, isNeedUpdateConsumption:true, isNeedUpdateFees:true, isNeedUpdatePays:false);
        // Any remaining obligation, positive or negative, aborts the refund; the caller's Save is
        // then never reached.
        if (logic.TotalObligationAmount != 0m)
        {
            throw new MessageException("押金退款异常，请使用反结账退押金");
        }
    }

    /// <summary>
    /// 重新结算（快餐）
    /// </summary>
    /// <param name="param"></param>
    public static async Task ReSettleForSnack(ConsumptionReSettleParamVModel param)
    {
        // For every order, writes the given start and finish times and writes IsFinish back with
        // the order's own value, one statement each and no transaction.
        ConsumptionLogic logic = await new ConsumptionLogicService().Load();
        foreach (OrderModel order in logic.Orders)
        {
            await SqlSugar.Ado.ExecuteCommandAsync("UPDATE pos_dining_order o\r\nSET o.IsFinish = @isFinish, o.FinishTime = @finishTime, o.StartTime = @startTime\r\nWHERE o.Id=@orderId", new { isFinish = order.IsFinish, finishTime = param.FinishTime, startTime = param.StartTime, orderId = order.Id });
        }
    }

    /// <summary>
    /// 重新结算
    /// </summary>
    /// <param name="param"></param>
    public static async Task ReSettleForStandart(ConsumptionReSettleParamVModel param)
    {
        // Same order update as the snack path, followed by a second pass over items.
        var logic = await new ConsumptionLogicService().Load();
        foreach (var order in logic.Orders)
        {
            await SqlSugar.Ado.ExecuteCommandAsync(@$"
UPDATE pos_dining_order o
SET o.IsFinish = @isFinish, o.FinishTime = @finishTime, o.StartTime = @startTime
WHERE o.Id=@orderId",
                new{isFinish=order.IsFinish, finishTime=param.FinishTime, startTime=param.StartTime, orderId=order.Id});
        }

        // Only items that are not cancelled get the new order, produce and finish times.
        foreach (var item in logic.NotCancelItems)
        {
            await SqlSugar.Ado.ExecuteCommandAsync(@$"
UPDATE pos_dining_order_item oi
SET oi.OrderTime = @orderTime, oi.ProduceTime = @produceTime, oi.FinishTime = @finishTime
WHERE oi.Id=@itemId",
                new{orderTime=param.OrderTime, produceTime=param.ProduceTime, finishTime=param.FinishTime, itemId=item.Item.Id});
        }
    }
    
    /// <summary>
    /// 生成优惠菜品
    /// </summary>
    /// <param name="businessDate"></param>
    /// <param name="items"></param>
    /// <param name="promos"></param>
    /// <param name="db"></param>
    private static async Task GeneratePromoDishes(DateTime businessDate, List<OrderItemData> items, List<ConsumptionPromoData> promos, SqlSugarClient db)
    {
        // For each item marked as a promo child, makes sure its promotion data is available, then
        // builds one gift dish per child unit and persists the discounts and the item through db.
        foreach (var item in items)
        {
            if (item.Item.AsPromoChild == 1)
            {
                // A promotion matches on both the item's AsPromoChildBillNo and its FromPromoId.
                var promo = promos.FirstOrDefault(o => o.PosSaleItemUniKey == item.Item.AsPromoChildBillNo && o.PromotionId == item.Item.FromPromoId);
                if (promo == null)
                {
                    // FromPromoId and FromPromoType must be set here, because their Value is read
                    // directly.
                    var adapter = new PromoSaleItemAdapter(item.Item.FromPromoId!.Value.ToString(),
                        item.Item.AsPromoChildBillNo, item.Item.FromPromoType!.Value);
                    // Queries active promotions over a new list made of promos plus a candidate
                    // entry for this item; promos itself changes only if a match is found.
                    var promotions = await PromotionService.GetActivePromotions(adapter, [..promos, new ConsumptionPromoData{PosSaleItemUniKey = item.Item.AsPromoChildBillNo, PromoteCode = adapter.PromoId, PromotionId = item.Item.FromPromoId.Value}], businessDate);
                    var currentPromo = promotions.FirstOrDefault(o => o.PosSaleItemUniKey == item.Item.AsPromoChildBillNo && o.PromotionId == item.Item.FromPromoId);
                    if (currentPromo != null)
                    {
                        // Adding the match to promos lets later items of the same promotion reuse
                        // it without another lookup.
                        promos.Add(currentPromo);
                        promo = currentPromo;
                    }
                    else
                    {
                        throw new MessageException("优惠菜品配置异常");
                    }
                }
                // One dish per child unit: SaleQtyChild 3 yields three clones, each with SaleQty
                // 1. A count of 0 creates none, but the discount recalculation and the update
                // still run.
                for (   var i = 0; i < item.Item.SaleQtyChild; i++)
                {
                    // Each clone gets a fresh UniKey, so the clones remain separate rows from the
                    // parent and from each other.
                    var newItem = new OrderItemData { Item = item.Item.Clone() };
                    newItem.RefreshControlLabels();
                    newItem.Item.UniKey = Guid.NewGuid().ToString();
                    newItem.Item.FromPromoType = promo.PromoteSourceType;
                    newItem.Item.SaleQtyNetChild = 0;
                    newItem.Item.RitemId = promo.FoodId;
                    newItem.Item.RitemNo = promo.FoodNo;
                    newItem.Item.RitemName = promo.FoodName;
                    newItem.Item.RitemNameM = promo.FoodNameS;
                    newItem.Item.RitemPrice = promo.SalePrice;
                    newItem.Item.RitemMemberPrice = promo.SalePrice;
                    newItem.Item.BaseUnitId = promo.BaseUnitId;
                    newItem.Item.BaseUnitNo = promo.BaseUnitNo;
                    newItem.Item.BaseUnitName = promo.BaseUnitName;
                    newItem.Item.RitemDishNo = promo.DishNo;
                    // Links the clone to its parent through the parent's UniKey and BillNo.
                    newItem.Item.BillUpperId = item.Item.UniKey;
                    newItem.Item.BillUpperCode = item.Item.BillNo;
                    // The clone is not a promo child, and its combo, portion, queue and service
                    // fields are reset so that it inherits none of the parent's values.
                    newItem.Item.AsPromoChild = 0;
                    newItem.Item.IsDispatch = 0;
                    newItem.Item.IsCharge = 1;
                    newItem.Item.IsPrintKitchenCharge = 1;
                    newItem.Item.SaleQty = 1;
                    // Origin, sale and member prices all take the promotion's SalePrice.
                    newItem.Item.OriginSalePrice = newItem.Item.SalePrice = newItem.Item.MemberPrice = promo.SalePrice;
                    newItem.Item.RitemBaseRiceRate = promo.BaseRatio;
                    newItem.Item.ItemMainStatus = newItem.Item.DispType = 0;
                    newItem.Item.Status = OrderItemStatus.Success;
                    newItem.Item.IsSpecifications = 0;
                    newItem.Item.ComboId = default;
                    newItem.Item.ComboNo = default;
                    newItem.Item.ComboDetailId = default;
                    newItem.Item.ComboDetailNo = default;
                    newItem.Item.ComboName = default;
                    newItem.Item.ComboPrice = default;
                    newItem.Item.ComboQty = default;
                    newItem.Item.BigPortionMergeNo = default;
                    newItem.Item.BigPortionMasterQty = default;
                    newItem.Item.AsPromoChildBillNo = default;
                    newItem.Item.ComboItemType = default;
                    newItem.Item.MenuSpecies = default;
                    newItem.Item.Days = default;
                    newItem.Item.QueueAllocId = default;
                    newItem.Item.QueueNo =  default;
                    newItem.Item.QueueProduceSort = default;
                    newItem.Item.ProduceQueueWaitTime = default;
                    newItem.Item.RitemServiceTag = default;
                    
                    // Clones are only attached to the parent's OriginPromoDishes and are not
                    // inserted here.
                    item.Item.OriginPromoDishes ??= [];
                    item.Item.OriginPromoDishes.Add(newItem);
                    // Iterates over a copy so that removing from the parent's list is safe; each
                    // pass removes at most one entry named PromoRatioName.
                    foreach (var prop in item.Item.PropertySchemeItems?.ToList() ?? [])
                    {
                        if (prop.PropertyName == OrderItemData.PromoRatioName)
                        {
                            item.Item.PropertySchemeItems!.Remove(prop);
                            break;
                        }
                    }
                }
                // Discount rows from the recalculation are inserted and the parent item is updated
                // through db.
                foreach (var ofDiscount in item.RecalcDiscAmount(businessDate))
                {
                    DbHelper.Insert(ofDiscount, db);
                }
                DbHelper.UpdateTran(item, db);
            }
        }
    }

    
    /// <summary>
    /// 从预约转开台
    /// </summary>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    internal async Task OpenFromBook(BookOrderExtraVModel bookInfo, SqlSugarClient? dbTran)
    {
        // The same value is used as the context Pin and as TradeSubType for the consumption and
        // for every booking.
        string pin = "Dine-in";
        var staff = await StaffLogic.GetLoginUser();
        var now = DateTime.Now;
        // Loads the non-deleted booking details whose ids are joined into the IN condition.
        var itemDetails = await ItemDetailRepository.PageListWithRelations([("Isdel", "0"), ("BookDetailId", "in (" + string.Join(",", bookInfo.BookDetailIds) + ")")]
        );
        var out_come = await BookOrderRepository.LoadIncomeBook(bookInfo.BookDetailIds.ToArray());
        // ConfirmStatus 2 means the booking has already been opened, so opening is refused.
        if (out_come.ConfirmStatus == 2) throw new MessageException("已确认开台");
        // The customer name and id come from the last detail row.
        string customerId = itemDetails.LastOrDefault().CusName;
        long customerID = Convert.ToInt64(itemDetails.LastOrDefault().CustomerId);
        int peopleNum = 0;
        long tableId = 0;
        string tableNo = "";
        string tableName = "";
        // Each pass computes the same value. The result is the ResAmount sum converted with
        // Convert.ToInt32, which rounds, so 3.5 becomes 4.
        for (int i = 0; i < itemDetails.Count; i++)
        {

            peopleNum = Convert.ToInt32(itemDetails.Sum(n => n.ResAmount));
        }

        // These three loops each reassign the last detail's table fields; with no details, the
        // values stay 0 and empty.
        for (int i = 0; i < itemDetails.Count; i++)
        {

            tableId = Convert.ToInt64(itemDetails.LastOrDefault().TableId);
        }

        for (int i = 0; i < itemDetails.Count; i++)
        {

            tableNo = itemDetails.LastOrDefault().TableNo;
        }
        for (int i = 0; i < itemDetails.Count; i++)
        {

            tableName = itemDetails.LastOrDefault().TableName;
        }

        // Distinct reservation kinds; each kind becomes one AddBook call below.
        var group = from d in itemDetails
                    group d by
                    new
                    {
                        d.ResKindId,
                        d.ResKindNo,
                        d.ResKindName,
                    } into g
                    select new
                    {
                        g.Key.ResKindId,
                        g.Key.ResKindNo,
                        g.Key.ResKindName,
                    };
        // The opening model copies each booking area value into all three of its province, city
        // and district variants, and takes the member id and name from the last detail.
        var iconsumptionInfo = new LoadConsumptionModel
        {
            BookType = 2,
            PeopleNum = peopleNum,
            ProContactArea = out_come.ConCareArea,
            AreaProvince = out_come.ConProvince,
            AreaProvincex = out_come.ConProvince,
            AreaProvinceName = out_come.ConProvince,
            AreaCity = out_come.ConCity,
            AreaCityx = out_come.ConCity,
            AreaCityName = out_come.ConCity,
            AreaDistrict = out_come.ConDistrict,
            AreaDistrictx = out_come.ConDistrict,
            AreaDistrictName = out_come.ConDistrict,
            IsTableOrSeatOnly = 3,
            TableId = tableId,
            TableNo = tableNo,
            TableName = tableName,
            DataSource = 1,
            ConsumptionStatus = 1,
            StartTime = now,
            OrderBy = 1,
            TotalObligationAmount = 0,
            TotalPayAmount = 0,
            TotalHoldAmount = 0,
            UserId = staff.Id,
            UserNo = staff.StaffNo,
            UserName = staff.StaffName,
            UserType = staff.StaffType,
            DepartmentId = staff.Depid,
            DepartmentName = staff.Depname,
            MemberId = customerID,
            MemberName = customerId,
            ConsumptionType = 1,
            AreaName = out_come.ConCareArea,
            TradeSubType = pin
        };
        ConsumptionLogicService consumptionService = new ConsumptionLogicService();
        // The one context is shared by Open and every AddBook, so context.Consumption always
        // refers to the most recently created consumption.
        ConsumptionLogicContext context = new ConsumptionLogicContext();
        context.BusinessDate = now;
        context.Consumption.Pin = pin;
        // If a consumption already references this booking id, opening stops and the error names
        // its serial number.
        var doesConsumptionExist = SqlSugar.Ado.SqlQuerySingle<string>($"SELECT SerialNumber FROM pos_dining_order where bookid = @bookid", new { bookid = bookInfo.Id });
        if (!string.IsNullOrWhiteSpace(doesConsumptionExist))
            throw new MessageException($"开台失败：当前预约单已开台，消费单为【{doesConsumptionExist}】，请刷新预约单状态（左上角为指引）");

        await consumptionService.Open(iconsumptionInfo, context, dbTran);
        MemberService member = new MemberService();
        // ConType 0 updates the status of the member from the detail; ConType 1 looks the member
        // up by phone, or by MemberId when no phone is given. Other values skip this step.
        switch (out_come.ConType)
        {
            case 0:
                //新客预约
                {
                    var memberId = Convert.ToInt64(iconsumptionInfo.MemberId);

                    var updataResoult = await member.UpdateMemberStatus(memberId, 0, default(long));
                    if (!updataResoult)
                    {
                        throw new MessageException("相关会员信息已被封号无法开台，请取消本预约");
                    }
                }
                break;
            case 1:
                //老客预约
                {
                    var memberVm = await SqlSugar.Queryable<MbMemberInfo>().FirstAsync(o =>
                        o.Isdel == 0 && o.StoreId == SessionUser.StoreId && o.BrandId == SessionUser.BrandId &&
                        (string.IsNullOrWhiteSpace(out_come.ConPhone) ? o.MemberId == out_come.MemberId : o.Phone == out_come.ConPhone));
                    // A missing or cancelled member aborts opening; otherwise its MemberId
                    // replaces the id taken from the detail.
                    if (memberVm == null) throw new MessageException("预约转开台，选择老客进行订桌操作，该手机号没有对应会员信息,请改成新客处理");
                    if (memberVm.GetStatus() ==  MemberStatus.CancelledMemberShip)
                        throw new MessageException("预约转开台，选择老客进行订桌操作，该手机号对应的会员信息已注销");
                    iconsumptionInfo.MemberId = memberVm.MemberId;
                    
                    var updataResoult = await member.UpdateMemberStatus(memberVm.MemberId!.Value, 0, default(long));
                    if (!updataResoult)
                    {
                        throw new MessageException("相关会员信息已被封号无法开台，请取消本预约");
                    }
                }
                break;
        }
        // Member details are filled from this lookup when it succeeds; MemberClass is set only if
        // the member-info query also returns a record.
        var memberResult = await member.QueryMemberFromMany(iconsumptionInfo.MemberId, out_come.ConPhone);
        if (memberResult != null)
        {
            iconsumptionInfo.MemberId = memberResult.MemberId;
            iconsumptionInfo.MemberName = memberResult.MemberName;
            iconsumptionInfo.MemberPhone = memberResult.Phone;
            iconsumptionInfo.MemberCode = memberResult.MemberCode;
            iconsumptionInfo.MemberLevelId = memberResult.MmLevelId;
            iconsumptionInfo.MemberLevelName = memberResult.MemberLevelName;
            iconsumptionInfo.MemberBirthday = memberResult.Birthday;
            iconsumptionInfo.MemberSex = memberResult.Sex;
            iconsumptionInfo.MemberLieYouCode = memberResult.MemberId;
            var member1 = await member.QueryMemberInfo(memberResult.MemberId!.Value);
            if (member1 != null)
            {
                iconsumptionInfo.MemberClass = member1.MemberLevelName;
            }
        }
        else
        {
            // When no member is found, ConType 0 and BookSource 2 continue without member details;
            // any other case repeats the store lookup and throws if it finds nothing.
            if (out_come.ConType != 0 && bookInfo.BookSource != 2)
            {
                //老客预约
                var result = await SqlSugar.Queryable<MbMemberInfo>()
                    .Where(mmInfo => mmInfo.Isdel == 0 && mmInfo.StoreId == SessionUser.StoreId && mmInfo.BrandId == SessionUser.BrandId && (string.IsNullOrWhiteSpace(out_come.ConPhone) ? mmInfo.MemberId == out_come.MemberId : mmInfo.Phone == out_come.ConPhone))
                    .FirstAsync();
                if (result != null)
                {
                    iconsumptionInfo.MemberId = result.MemberId;
                    iconsumptionInfo.MemberName = result.MemberName;
                    iconsumptionInfo.MemberPhone = result.Phone;
                    iconsumptionInfo.MemberCode = result.MemberCode;
                    iconsumptionInfo.MemberLevelId = result.MmLevelId;
                    iconsumptionInfo.MemberLevelName = result.MmLevelName;
                    iconsumptionInfo.MemberBirthday = result.Birthday;
                    iconsumptionInfo.MemberSex = result.Sex;
                    iconsumptionInfo.MemberLieYouCode = result.MemberId;
                }
                else
                {
                    throw new MessageException("会员信息不存在");
                }
            }
        }
        // Collects the serial number of each booking added below; i1 counts the groups so that
        // only the first one triggers ProcessBookOpened.
        var dbSerialNumber = new List<String>();
        int i1=0;
        foreach (var i in group)
        {
            ConsumptionLogicService consumptionLogicService = new ConsumptionLogicService();
            var param = new ConsumptionAddBookParamVModel();
            var details = (itemDetails.Where(n => n.ResKindId == i.ResKindId)).ToList();
            // The people count of a group is the sum of its ResAmount values, converted with
            // rounding for PeopleNum.
            decimal peope = details.Sum(n => n.ResAmount);
            long? newTableId = null;
            string? newTableNo = null;
            string? newTableName = null;
            // ConType 3 never gets a table; a group with exactly one detail that has a TableId
            // gets that table; larger groups get none.
            if (out_come.ConType == 3)
            {
                newTableId = null;
                newTableNo = null;
                newTableName = null;
            }
            else if (details.Count == 1)
            {
                if (details.First().TableId != null)
                {
                    newTableId = details.First().TableId;
                    newTableNo = details.First().TableNo;
                    newTableName = details.First().TableName;
                }
            }
            param.DbTran = dbTran;
            param.BookType = 2;
            param.PeopleNum = Convert.ToInt32(peope);
            param.ProContactArea = out_come.ConCareArea;
            param.AreaProvince = out_come.ConProvince;
            param.AreaProvincex = out_come.ConProvince;
            param.AreaProvinceName = out_come.ConProvince;
            param.AreaCity = out_come.ConCity;
            param.AreaCityx = out_come.ConCity;
            param.AreaCityName = out_come.ConCity;
            param.AreaDistrict = out_come.ConDistrict;
            param.AreaDistrictx = out_come.ConDistrict;
            param.AreaDistrictName = out_come.ConDistrict;
            // 1 when both a table id and a table number were chosen, otherwise 3.
            param.IsTableOrSeatOnly = newTableId != null && newTableNo != null ? 1 : 3;
            param.TableId = newTableId;
            param.TableNo = newTableNo;
            param.TableName = newTableName;
            param.DataSource = 1;
            param.ConsumptionStatus = 1;
            param.StartTime = now;
            // Keeps any OrderBy the new parameter object already holds, otherwise 1.
            param.OrderBy = param.OrderBy ?? 1;
            param.TotalObligationAmount = 0;
            param.TotalPayAmount = 0;
            param.TotalHoldAmount = 0;
            param.DepartmentId = SessionUser.Depid;
            param.MemberId = iconsumptionInfo.MemberId;
            param.MemberName = iconsumptionInfo.MemberName;
            param.ConsumptionType = 1;
            param.AreaName = out_come.ConCareArea;
            param.TradeSubType = pin;
            param.MemberPhone = iconsumptionInfo.MemberPhone;
            param.MemberCode = iconsumptionInfo.MemberCode;
            param.MemberLevelId = iconsumptionInfo.MemberLevelId;
            param.MemberLevelName = iconsumptionInfo.MemberLevelName;
            param.MemberBirthday = iconsumptionInfo.MemberBirthday;
            param.MemberSex = iconsumptionInfo.MemberSex;
            param.MemberLieYouCode = iconsumptionInfo.MemberLieYouCode;
            param.ResKindId = i.ResKindId;
            param.ResKindNo = i.ResKindNo;
            param.ResKindName = i.ResKindName;
            param.ResAmount = peope;

            // After AddBook, context.Consumption holds the new booking's consumption, which the
            // next two steps read.
            await consumptionLogicService.AddBook(param, context);
            #region 更新pos_dining_order_prepay_for消费单号

            string updatePrepaySql = $"update pos_dining_order_prepay_for set ConsumptionId=@ConsumptionId where BookDetailId =@BookDetailId;";
            // Only the first detail of the group has its prepay rows linked to this consumption
            // id.
            await SqlSugar.Ado.ExecuteCommandAsync(updatePrepaySql, new { ConsumptionId = context.Consumption.Id, BookDetailId = details.First().BookDetailId });

            #endregion
            
            #region 查询消费单号
            string sql2 = $"Select SerialNumber from pos_dining_order where Isdel=0 and Id = @Id";
            // Read through dbTran so that it sees this transaction's writes. Although the
            // parameter is nullable, this line and the final update need a non-null dbTran.
            string serialNumber = dbTran!.Ado.SqlQuerySingle<String>(sql2, new { Id = context.Consumption.Id });
            dbSerialNumber.Add(serialNumber);
            #endregion
            
           // Only the first group sets the opening model's serial number and runs
           // ProcessBookOpened, once per call.
           if (i1 == 0)
            {
                iconsumptionInfo.SerialNumber=context.Consumption.SerialNumber;
                await ProcessBookOpened(iconsumptionInfo,context.BusinessDate,dbTran,context);
            }

           i1++;
        }
        
        #region 更新按服务预约转开台操作记录

        // Two statements in one command store the comma-joined serial numbers, such as
        // "A001,A002", on the type-3 note-food and note rows of this booking.
        string data = $"Update pos_book_note_food Set BookToOpenTableSerial = @BookToOpenTableSerial Where Isdel = 0 And NoteFoodType = 3 And BookOrderId = @BookId;" +
                      $"Update pos_book_note Set BookToOpenTableSerial = @BookToOpenTableSerial Where Isdel = 0 And NoteType = 3 And BookOrderId = @BookId;";
        await dbTran.Ado.ExecuteCommandAsync(data, new { BookToOpenTableSerial = string.Join(",",dbSerialNumber), BookId = bookInfo.Id });

        #endregion
        
    }

    /// <summary>
    /// 按人数重算押金
    /// </summary>
    /// <param name="logic"></param>
    /// <param name="peopleNum"></param>
    private static void RecalcDepositByPeopleNum(ConsumptionLogic logic, int peopleNum)
    {
        // Only deposit fees whose amount was not changed by hand are touched; their
        // IsPrepareAmountRefund is reset to 0.
        foreach (var fee in logic.OrderFees)
        {
            if (fee.IsChangedAmount != 1 && fee.FeeType == OrderFeeType.Deposit)
            {
                fee.IsPrepareAmountRefund = 0;
                var rule = JsonConvert.DeserializeObject<DepositRuleVModel>(fee.FeeRule);
                // DepositType 1 charges per person: DepositAmount 50 with 4 people sets both
                // amounts to 200. Other rule types keep their amount.
                if (rule != null && rule.DepositType == 1)
                {
                    fee.OriginAmount = fee.ActualAmount = rule.DepositAmount * peopleNum;
                }
            }
        }
    }

    #region 售卖




    public static PosConsumptionInfo ConvertToConsumption(ConsumptionLogic logic)
    {
        // Copies the consumption into the entity; a null OpenInvoiceStaffName is replaced with an
        // empty string.
        var dbConsumption = ObjectCopyUtil.CopyFrom<ConsumptionData, PosConsumptionInfo>(logic.Consumption);

        dbConsumption.OpenInvoiceStaffName ??= string.Empty;
        return dbConsumption;
    }

    public static List<PosOrderInfo> ConvertToOrders(ConsumptionLogic logic)
    {
        // Returns one entity per order in logic.Orders, in the same order.
        return [..logic.Orders.Select(o => o.ToPosOrderInfo())];
    }

    public static List<PosOrderFeeInfo> ConvertToOrderFees(ConsumptionLogic logic)
    {
        // Flattens the fees of all orders into one list.
        return [..logic.Orders.SelectMany(o => o.OrderFees)];
    }

    public static List<PosConsumptionPromoInfo>? ConvertToConsumptionPromos(ConsumptionLogic logic)
    {
        // A null promo list gives an empty list, so the result is never null; each copy is set to
        // status 1 and stamped with the consumption's business date and serial number.
        var dbConsumptionPromos = logic.ConsumptionPromos?.Select(o => ObjectCopyUtil.CopyFrom<ConsumptionPromoData, PosConsumptionPromoInfo>(o))!.ToList() ?? [];
        foreach (var cp in dbConsumptionPromos!)
        {
            cp.StatusCode = 1;
            cp.BusinessDate = logic.Consumption.BusinessDate;
            cp.ConsumptionSerialNumber = logic.Consumption.SerialNumber;
        }

        return dbConsumptionPromos;
    }
    #endregion
}
