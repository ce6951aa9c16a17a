/*
 * Records what settling a consumption produces. It works out per-staff amounts from promotions and
 * returned dishes, closes the open resettle record, queues an inventory BOM row, and writes
 * exception rows for voids, resettles, promotions, returns and zero-count items. The private
 * helpers do not open connections; they write through the SqlSugarClient the caller passes in.
 * Both UpdateResetPos and DoInsertConsumptionAbnormal branch on logic.Consumption.ResettleCount,
 * so that count has to describe the state before this settlement when they run.
 */
#nullable enable
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 消费包装
/// </summary>
public partial class ConsumptionService
{
    #region NEW

    /// <summary>
    /// 获取消费关联的用户
    /// </summary>
    public static List<StaffAmountVModel> GetStaffAmount(
        List<OrderItemData> dishes,
        List<ConsumptionPromoData> promos
    )
    {
        // Builds the list without any grouping, so one staff member can appear many times. Callers
        // that need totals per staff or per permission have to sum the entries themselves.
        List<StaffAmountVModel> staffs = new List<StaffAmountVModel>();
        // 修改人
        foreach (var promo in promos.Where(x => x.PackageFlag != OrderDishPackageFlag.TakeawayPackage))
        {
            // Each non-takeaway promo is added twice, once here as PromoRecordAdmin and again in
            // the next loop as PromoDeduction, both with the full TotalPromoAmount.
            staffs.Add(new()
            {
                Amount = promo.TotalPromoAmount,
                StaffId = promo.AuthId,
                PermissionType = RolePermissionLimitType.PromoRecordAdmin
            });
        }

        foreach (var promo in promos.Where(x => x.PackageFlag != OrderDishPackageFlag.TakeawayPackage))
        {
            staffs.Add(new()
            {
                Amount = promo.TotalPromoAmount,
                StaffId = promo.AuthId,
                PermissionType = RolePermissionLimitType.PromoDeduction
            });
        }

        // Takeaway-package promos skip both entries above and get only TakeawayPromoDeduction, so
        // every promo lands in exactly one of these first two groups.
        foreach (var promo in promos.Where(x => x.PackageFlag == OrderDishPackageFlag.TakeawayPackage))
        {
            staffs.Add(new()
            {
                Amount = promo.TotalPromoAmount,
                StaffId = promo.AuthId,
                PermissionType = RolePermissionLimitType.TakeawayPromoDeduction
            });
        }

        //营业统计-操作人-抹零
        foreach (var wipeZeroPromo in promos.Where(x =>
                     x.PromoEntry == ConsumptionSettleType.WipeZero && x.IsRetrospect == 1))
        {
            // These retrospect wipe-zero and discount entries are added on top of the
            // PromoRecordAdmin/PromoDeduction or TakeawayPromoDeduction entries above. A wipe-zero
            // promo with IsRetrospect 1 therefore yields three entries if it is not takeaway, or
            // two if it is.
            staffs.Add(new()
            {
                Amount = wipeZeroPromo.TotalPromoAmount,
                StaffId = wipeZeroPromo.AuthId,
                PermissionType = RolePermissionLimitType.HalfLoss
            });
        }

        //营业统计-操作人-折扣
        foreach (var discountPromo in promos.Where(x =>
                     x.PromoEntry == ConsumptionSettleType.Discount && x.IsRetrospect == 1))
        {
            staffs.Add(new()
            {
                Amount = discountPromo.TotalPromoAmount,
                StaffId = discountPromo.AuthId,
                PermissionType = RolePermissionLimitType.Discount
            });
        }

        foreach (var item in dishes)
        {
            if (item.ItemType == OrderDishItemType.Dish &&
                item.PackageFlag != OrderDishPackageFlag.TakeawayPackage && item.IsReturn != 0)
            {
                // Math.Abs is applied because the returned dish's TotalOriginAmount can be
                // negative; for example, -30 is recorded as 30 against ReturnAuthId.
                staffs.Add(new()
                {
                    Amount = Math.Abs(item.TotalOriginAmount),
                    StaffId = item.ReturnAuthId,
                    PermissionType = RolePermissionLimitType.RefundRecordAdmin
                });
            }
        }

        return staffs;
    }
    #endregion
    #region 0.1私有

    private static void UpdateResetPos(ConsumptionLogic logic, PosConsumptionInfo consumption, SqlSugarClient db)
    {
        // A consumption that has never been resettled has no resettle record to close, so the
        // query is skipped.
        if (logic.Consumption.ResettleCount == 0) return;
        // Takes the first row still marked unsettled for this consumption. At most that one row is
        // closed per call.
        var resetLogic = db.Queryable<PosResettleConsumptionInfo>()
            .Where(t => t.ConsumptionId == logic.Consumption.Id && t.IsSettled == 0)
            .First();
        if (resetLogic != null)
        {
            resetLogic.IsSettled = 1;
            resetLogic.SettleStaffName = consumption.LastCheckoutStaffName;
            resetLogic.SettleStaffId = consumption.LastCheckoutStaffId;
            resetLogic.SettleTime = RMSDateTime.Now;
            db.Updateable(resetLogic).ExecuteCommand();
        }
    }

    /// <summary>
    /// Inserts one new tracking row per call with fixed initial status values, keyed by
    /// consumptionId. Nothing here checks for an existing row, so calling it twice inserts two
    /// rows.
    /// </summary>
    private static void InsertConsumptionImsBom(long consumptionId, SqlSugarClient dbConnect)
    {
        PosConsumptionImsBomInfo pItem = new PosConsumptionImsBomInfo()
        {
            ConsumptionId = consumptionId,
            CreatedOn = RMSDateTime.Now,
            HandleType = 0,
            HandleStatus = 1,
            Id = SnowFlakeUtil.GetId(),
            StatusCode = 1,
            SyncStatus = 0,
        };
        dbConnect.Insertable(pItem).ExecuteCommand();
    }

    /// <summary>
    /// 作废汇总
    /// </summary>
    private static void InsertAbolish(ConsumptionLogic logic, PosConsumptionInfo pConsumption, long authId,
        string authName, string? authorizer, SqlSugarClient dbConnect
    )
    {
        // Builds a single Abolish exception whose amount is the consumption's full
        // TotalActualAmount. The zero filter below drops it when that amount is zero, so a void of
        // a zero-value order writes nothing.
        List<PosConsumptionExceptionInfo> pExceptionList = new List<PosConsumptionExceptionInfo>();

        pExceptionList.Add(new PosConsumptionExceptionInfo()
        {
            BrandId = logic.Consumption.BrandId,
            OrgId = logic.Consumption.OrgId,
            ShopCode = logic.Consumption.ShopCode,
            ShopName = logic.Consumption.ShopName,
            Authorizer = authorizer ?? "",
            ConsumptionId = pConsumption.Id,
            CreatedOn = DateTime.Now,
            ExceptionDesc = "订单作废",
            DishName = string.Empty,
            ExceptionAmount = pConsumption.TotalActualAmount,
            ConsumptionActualAmount = pConsumption.TotalActualAmount,
            ExceptionType = (int)OrderExceptionType.Abolish,
            LastSettleTime = DateTime.Now,
            Id = SnowFlakeUtil.GetId(),
            PreviousSettleTime = pConsumption.EndTime,
            Reason = pConsumption.CancelReason,
            StatusCode = 1,
            TableName = logic.Consumption.TableNames,
            OperationTime = RMSDateTime.Now,
            CreatedBy = authId,
            CreatedName = authName,
            SyncStatus = 0,
            BusinessDate = pConsumption.BusinessDate,
            ConsumptionSerialNumber = pConsumption.SerialNumber
        });

        pExceptionList.RemoveAll(x => x.ExceptionAmount == decimal.Zero);

        if (pExceptionList.Count > 0)
        {
            dbConnect.Insertable(pExceptionList).ExecuteCommand();
        }
    }

    /// <summary>
    /// 插入异常消费信息
    /// </summary>
    private static void DoInsertConsumptionAbnormal(ConsumptionLogic logic, PosConsumptionInfo pConsumption,
        SqlSugarClient dbConnect)
    {
        // Gathers all exception rows in memory and inserts them in one batch at the end. This
        // ordering matters: the UPDATE below runs first, so it cannot mark the rows created by
        // this call.
        List<PosConsumptionExceptionInfo> pExceptionList = new List<PosConsumptionExceptionInfo>();
        // ✅ 结账前的状态以“快照”为唯一来源：
        // 结账后会把优惠项留在 logic.ConsumptionPromos，用“消费是否已全部结算”反推快照会导致反结账后快照数量漂移。
        var preSnapshotCount = logic.Consumption.ResettleCount;

        if (preSnapshotCount > 0)
        {
            // Soft-deletes every earlier exception row for this consumption by setting status_code
            // 0 and recording a JSON remark. Repayment rows are excluded, so the repayment row
            // from each resettle stays active and they accumulate.
            dbConnect.Ado.ExecuteCommand(
                "UPDATE pos_consumption_exception SET status_code=0,extra_info=@extraInfo WHERE consumption_id=@consumptionId AND exception_type!=@exceptionType",
                new SugarParameter("@extraInfo", JsonConvert.SerializeObject(new
                {
                    DeleteRemark = "反结账删除原异常",
                    PayTime = DateTimeExtend.ToDateTimeString(DateTime.Now)
                })),
                new SugarParameter("@consumptionId", pConsumption.Id),
                new SugarParameter("@exceptionType", (int)OrderExceptionType.Repayment));
            // Takes the resettle record with the highest Id as the latest one. Its SnapshotId
            // points to the snapshot that holds the amounts from the previous checkout.
            var orderBusiness = new OrderBusiness(dbConnect);
            // ✅ 先找“反结账记录”，用它的 snapshot_id 精准回退到对应快照版本
            var lastRepayment = orderBusiness
                .Query<PosResettleConsumptionInfo>(t => t.ConsumptionId == logic.Consumption.Id)
                .OrderByDescending(t => t.Id)
                .FirstOrDefault();

            // If there is no resettle record or no snapshot, no Repayment row is written, but the
            // soft-delete above has already run.
            if (lastRepayment != null)
            {
                // ✅ 反结账会更新消费主表（实收金额回退为“上一次结账快照”的值）
                // 异常差额需要基于“反结账后消费主表”与“对应快照”的实收金额差异计算
                var snapshot = orderBusiness.QueryFirstOrDefault<PosConsumptionBizSnapshotInfo>(t =>
                    t.Id == lastRepayment.SnapshotId);
                if (snapshot != null)
                {
                    // Deserialises the snapshot's ConsumptionData into a separate logic object.
                    // The previous checkout's actual amount, end time and business date are read
                    // from that object, not from the current consumption.
                    var logicTemp = ConsumptionLogic.DeserializeAmountLogic(snapshot.ConsumptionData);
                    // ExceptionAmount is the new actual amount minus the snapshot's. For example,
                    // 80 now against 100 before gives -20. If both are equal, the row is later
                    // removed by the zero filter.
                    pExceptionList.Add(new PosConsumptionExceptionInfo
                    {
                        BrandId = logic.Consumption.BrandId,
                        OrgId = logic.Consumption.OrgId,
                        ShopCode = logic.Consumption.ShopCode,
                        ShopName = logic.Consumption.ShopName,
                        Authorizer = lastRepayment.AuthorizerName ,
                        ConsumptionId = lastRepayment.ConsumptionId,
                        CreatedOn = DateTime.Now,
                        ExceptionDesc = "反结账-单号" + lastRepayment.ConsumptionSerial,
                        DishName = string.Empty,
                        ExceptionAmount = logic.Consumption.TotalActualAmount - logicTemp.Consumption.TotalActualAmount,
                        ExceptionType = (int)OrderExceptionType.Repayment,
                        LastSettleTime = DateTime.Now,
                        ConsumptionActualAmount = logic.Consumption.TotalActualAmount,
                        Id = SnowFlakeUtil.GetId(),
                        PreviousSettleTime = logicTemp.Consumption.EndTime,
                        Reason = lastRepayment.Reason,
                        StatusCode = 1,
                        TableName = logic.Consumption.TableNames,
                        OperationTime = lastRepayment.OperationTime,
                        CreatedBy = lastRepayment.OperatorId,
                        CreatedName = lastRepayment.OperatorName,
                        SyncStatus = 0,
                        BusinessDate = logicTemp.Consumption.BusinessDate,
                        ConsumptionSerialNumber = pConsumption.SerialNumber
                    });
                }
            }
        }

        // Promos outside takeaway packages of these five entry types produce one Coupon row per
        // linked dish. Promo items that are gifts or not of Dish type are skipped.
        foreach (var promo in logic.ConsumptionPromos.Where(x => (x.PackageFlag != OrderDishPackageFlag.TakeawayPackage)).Where(t =>
                     t.PromoEntry is ConsumptionSettleType.Settle
                         or ConsumptionSettleType.Discount or ConsumptionSettleType.WipeZero or ConsumptionSettleType.Waiver
                         or ConsumptionSettleType.Exemption))
        {
            foreach (var pItem in promo.ExtraVm?.PromoItems ??
                                  new List<ItemPromoVModel>())
            {
                // 需求确认：赠菜不纳入「桌台变单」异常；变单类异常以优惠类直接关联菜品为主
                if (pItem.ItemProperty == OrderDishProperty.Gift)
                {
                    continue;
                }

                if (pItem.ItemType == OrderDishItemType.Dish)
                {
                    // The dish is matched on ItemEntryId, taking the first match. Promo items with
                    // no matching order item are silently skipped.
                    var item = logic.OrderItems.Find(x => x.ItemEntryId == pItem.ItemEntryId);
                    if (item != null)
                        pExceptionList.Add(BuildConsumptionPromoException(logic, pConsumption, item, promo,
                            OrderExceptionType.Coupon));
                }
            }
        }

        // Takeaway-package promos use the same matching but produce CustomDiscount rows instead.
        // Plain Settle promos are not included in this loop.
        foreach (var promo in logic.ConsumptionPromos.Where(x => x.PackageFlag ==  OrderDishPackageFlag.TakeawayPackage).Where(t =>
                     t.PromoEntry is ConsumptionSettleType.Discount or ConsumptionSettleType.WipeZero
                         or ConsumptionSettleType.Waiver or ConsumptionSettleType.Exemption))
        {
            foreach (var pItem in promo.ExtraVm?.PromoItems ??
                                  new List<ItemPromoVModel>())
            {
                // 需求确认：赠菜不纳入「桌台变单」异常；变单类异常以优惠类直接关联菜品为主
                if (pItem.ItemProperty == OrderDishProperty.Gift)
                {
                    continue;
                }

                if (pItem.ItemType == OrderDishItemType.Dish)
                {
                    var item = logic.OrderItems.Find(x => x.ItemEntryId == pItem.ItemEntryId);
                    if (item != null)
                        pExceptionList.Add(BuildConsumptionPromoException(logic, pConsumption, item, promo,
                            OrderExceptionType.CustomDiscount));
                }
            }
        }


        // This loop has no package filter. A Waiver or Exemption promo's dishes therefore also
        // appear here as Gift rows, in addition to the Coupon or CustomDiscount row written above.
        foreach (var promo in logic.ConsumptionPromos.Where(t =>
                     t.PromoEntry is ConsumptionSettleType.Waiver or ConsumptionSettleType.Exemption))
        {
            foreach (var pItem in promo.ExtraVm?.PromoItems ??
                                  new List<ItemPromoVModel>())
            {
                // 需求确认：赠菜不纳入「桌台变单」异常；变单类异常以优惠类直接关联菜品为主
                if (pItem.ItemProperty == OrderDishProperty.Gift)
                {
                    continue;
                }

                if (pItem.ItemType == OrderDishItemType.Dish)
                {
                    var item = logic.OrderItems.Find(x => x.ItemEntryId == pItem.ItemEntryId);
                    if (item != null)
                        pExceptionList.Add(BuildConsumptionPromoException(logic, pConsumption, item, promo,
                            OrderExceptionType.Gift));
                }
            }
        }

        // For the order-level Waiver, Discount and WipeZero rows, only the first promo of each
        // type is used. Any further promos of the same type add no order-level row.
        var wPromo = logic.ConsumptionPromos.FirstOrDefault(t => t.PromoEntry == ConsumptionSettleType.Waiver);
        if (wPromo != null)
        {
            pExceptionList.Add(BuildWaiverAllException(logic, pConsumption, wPromo,
                OrderExceptionType.WaiverAll));
        }

        var dPromo = logic.ConsumptionPromos.FirstOrDefault(t => t.PromoEntry == ConsumptionSettleType.Discount);
        if (dPromo != null)
        {
            pExceptionList.Add(BuildDiscountAllException(logic, pConsumption, dPromo,
                OrderExceptionType.DiscountAll));
        }

        var wozPromo = logic.ConsumptionPromos.FirstOrDefault(t => t.PromoEntry == ConsumptionSettleType.WipeZero);
        if (wozPromo != null)
        {
            pExceptionList.Add(BuildHalfLossException(logic, pConsumption, wozPromo,
                OrderExceptionType.HalfLoss));
        }

        // Every item with IsReturn 1 gets a Refund row. No dish-type or package filter applies
        // here, unlike GetStaffAmount.
        foreach (var item in logic.OrderItems.FindAll(t => t.IsReturn == 1))
        {
            pExceptionList.Add(BuildConsumptionPromoException(logic, pConsumption, item, null,
                OrderExceptionType.Refund));
        }

        // Items that are not returned and have a count of zero are recorded as Free.
        foreach (var item in logic.OrderItems.FindAll(t => t.IsReturn == 0 && t.Count == decimal.Zero))
        {
            pExceptionList.Add(BuildConsumptionPromoException(logic, pConsumption, item, null,
                OrderExceptionType.Free));
        }

        // This case is selected by PromoSubEntry, not PromoEntry, and only the first matching
        // promo produces a PrePayDiscount row.
        var customPrePromo =
            logic.ConsumptionPromos.FirstOrDefault(t => t.PromoSubEntry == ConsumptionCommonPromoEntry.CustomForward);
        if (customPrePromo != null)
        {
            pExceptionList.Add(
                BuildPrePayDiscountException(logic, pConsumption, customPrePromo,
                    OrderExceptionType.PrePayDiscount));
        }

        // Rows with a zero amount are dropped before insert. Any builder that returns a zero
        // amount therefore produces no stored exception.
        pExceptionList.RemoveAll(x => x.ExceptionAmount == decimal.Zero);

        if (pExceptionList.Count > 0)
        {
            dbConnect.Insertable(pExceptionList).ExecuteCommand();
        }
    }
    
    #endregion
}
