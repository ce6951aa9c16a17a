/*
 * Persists a consumption's promotion changes and writes order operation logs. UpdatePromos
 * rewrites the stored promo rows from the new logic and then has the shop-item promo amounts
 * recalculated. When either logic has shop-cart items, that work runs on deep clones with the cart
 * cleared, and the coupon promo is re-inserted from the cloned result. UpdateStaffAmount subtracts
 * each staff member's promo amount from that business day's limit row, never going below zero.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    private static async Task UpdateStaffAmount(List<OrderItemData> items, List<ConsumptionPromoData> promos, SqlSugarClient db, DateTime businessDate)
    {
        // Per-staff promo amounts come from the items and promos; when there are none, nothing is
        // read or written.
        var amounts = GetStaffAmount(items, promos);
        //核算员工限额
        if (!amounts.IsNullOrEmpty())
        {
            var dbBus = new OrderBusiness(db);
            var staffIds = amounts.Select(m => m.StaffId).Distinct().ToList();
            // Turns the business date into an eight-digit yyyyMMdd integer so it can match the
            // Date column.
            var date = businessDate.ToString("yyyyMMdd").ToInt(0);
            var data = await dbBus.QueryAsync<PosStaffAuthorizerAmountMapInfo>(t => t.Date == date && staffIds.Contains(t.StaffId));
            foreach (var amount in amounts)
            {
                // A staff member with no row for that date is skipped; no new row is created for
                // them.
                var row = data.Find(m => m.StaffId == amount.StaffId);
                if (row != null)
                {
                    row.Amount -= amount.Amount;
                    // Clamps at zero. A remaining limit of 50 with 80 used ends at 0, not -30.
                    if (row.Amount < 0) row.Amount = 0;
                }
            }
            if (!data.IsNullOrEmpty())
            {
                // Writes all loaded rows back as an upsert, including any whose staff had nothing
                // deducted.
                db.Storageable(data).ExecuteCommand();
            }
        }
    }

    public async Task UpdatePromos(ConsumptionLogic newLogic, ConsumptionLogic oldLogic, SqlSugarClient db)
    {
        var dbBus = new OrderBusiness(db);
        // Existing rows are deleted whenever either side has promos, so a consumption whose promos
        // were all removed ends with no stored rows.
        if (oldLogic.ConsumptionPromos?.Count > 0 || newLogic.ConsumptionPromos?.Count > 0)
        {
            await dbBus.DeleteAsync<PosConsumptionPromoInfo>(t => t.ConsumptionId == newLogic.Consumption.Id);
        }
        if (newLogic.ConsumptionPromos?.Count > 0)
        {
            var data = newLogic.ConsumptionPromos?.Select(t => t.MapTo<PosConsumptionPromoInfo>()).ToList();
            if(data == null) data = [];
            if (!data.IsNullOrEmpty())
            {
                //防止插入数据库时报错
                foreach (var item in data)
                {
                    // Every row gets a fresh id and active status because the set is fully
                    // re-created after the delete.
                    item.Id = SnowFlakeUtil.GetId();
                    item.StatusCode = 1;
                    item.SpecName ??= string.Empty;
                }
                await dbBus.CreateAsync<PosConsumptionPromoInfo>(data).ConfigureAwait(false);
            }

        }

        //更新商品优惠金额
        if(newLogic.HasShopCartItem || oldLogic.HasShopCartItem)
        {
            //price分摊到其它菜品
            var newLogic2 = newLogic.DeepClone();
            // The work runs on clones so that clearing the cart leaves the caller's logic objects
            // intact; the original newLogic is still passed as the third argument.
            var oldLogic2 = oldLogic.DeepClone();
            newLogic2.ClearShopCart();
            oldLogic2.ClearShopCart();
            await UpdateShopItemPromoAmount(newLogic2, oldLogic2, newLogic, db);

            //优惠券优惠
            await dbBus.DeleteAsync<PosConsumptionPromoInfo>(t => t.ConsumptionId == newLogic.Consumption.Id && t.PromoCode == 1000101);
            // The coupon promo is read from the cart-cleared clone after recalculation, so the
            // inserted row reflects amounts without the shop cart.
            var couponPromo = newLogic2.ConsumptionPromos.FirstOrDefault(m => m.PromoCode == PromotionCode.Coupon);
            if(couponPromo != null)
            {
                var couponRow = ObjectCopyUtil.CopyFrom<ConsumptionPromoData, PosConsumptionPromoInfo>(couponPromo);
                couponRow.Id = SnowFlakeUtil.GetId();
                couponRow.StatusCode = 1;
                couponRow.SpecName ??= string.Empty;
                await dbBus.CreateAsync<PosConsumptionPromoInfo>(couponRow).ConfigureAwait(false);
            }
        }
        else
        {
            // Without shop-cart items on either side, the original logics are used directly.
            await UpdateShopItemPromoAmount(newLogic, oldLogic, newLogic, db);
        }
    }

    /// <summary>
    /// Applies the coupons through the shared amount logic, passing true to ExecuteAmountLogic.
    /// </summary>
    private async Task ExecuteCouponLogic(List<BaseCouponVModel> coupons, SqlSugarClient db) => await ExecuteAmountLogic((logic, _) => logic.AddCouponPromos(coupons), true, db);

    private async Task AddConsumptionOperationLog(ConsumptionLogic logic, LogOperationType operationType, string content, SqlSugarClient db)
    {
        // Consumptions without a serial number get no operation log.
        if(logic.Consumption.SerialNumber.IsNullOrWhiteSpace()) return;
        
        await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam()
        {
            LogLevel = PosOperationLogLevel.Info,
            OperationType = operationType,
            ConsumptionId = logic.Consumption.Id,
            ConsumptionSerialNumber = logic.Consumption.SerialNumber,
            OrderId = logic.MainOrder.Order.Id,
            OrderSerialNumber = logic.MainOrder.Order.SerialNumber,
            Content = EnumDescription.GetDescription(operationType) + " " + content
        });
    }

    private async Task AddConsumptionOperationLog(ConsumptionData consumption, LogOperationType operationType, string content, SqlSugarClient db)
    {
        if(consumption.SerialNumber.IsNullOrWhiteSpace()) return;
        
        await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam()
        {
            LogLevel = PosOperationLogLevel.Info,
            OperationType = operationType,
            ConsumptionId = consumption.Id,
            ConsumptionSerialNumber = consumption.SerialNumber,
            OrderId = consumption.Id,
            OrderSerialNumber = consumption.SerialNumber,
            Content = EnumDescription.GetDescription(operationType) + " " + content
        });
    }
}
