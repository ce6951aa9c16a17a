/*
 * Each private handler applies one cashier action to a ConsumptionLogic order instance held in
 * memory, such as a manual discount, chosen promo activities, a member equities card, or
 * member-price and member-day selection. Most handlers then save an operation log through the
 * given SqlSugarClient and rerun RunOrderConsumptionProcessNoTran so the order amounts are
 * recalculated. The required order is: change the logic, write the log, recalculate. The handlers
 * for combo-dish content and item remarks only change the logic; they neither log nor recalculate.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 结算服务功能
/// 1、根据桌台/厅房/桌台Uni 获取订单实例
/// 2、自动处理订单活动（促销）
/// 3、自动计算退菜（退掉折扣价不满足活动条件的）
/// 4、计算会员折扣/会员价
/// 5、计算优惠券抵扣
/// 6、计算抹零
/// 7、计算手工折扣（整单折扣、指定菜品折扣、指定菜品类型折扣）
/// 8、手工赠送金额  赠送菜品（整单/菜品/菜品类型）
/// 9、手工自由支付
/// 10、计算服务费自动调整
/// 11、计算支付金额
/// 12、订单结算，创建ConsumptionRecord、
/// 13、计算保存会员卡、积分、储值
/// </summary>
public partial class ConsumptionService
{
    /// <summary>
    /// 修改订单组合菜内容
    /// </summary>
    /// <returns></returns>
    private async Task ChangeShopCartCohereDishInfo(ConsumptionLogic logic, string uniKey,
        List<UpdateOrderAmountItemModel> newCohereItems)
    {
        logic.ChangeShopCartCohereDishInfo(uniKey, newCohereItems);

        // The work is synchronous; this await only keeps the async Task form that the other
        // handlers share.
        await Task.CompletedTask;
    }

    #region 订单菜品配置

    /// <summary>
    /// 修改配置
    /// </summary>
    /// <returns></returns>
    private async Task SetItemRemarks(ConsumptionLogic logic, List<string> groupUniFlags, List<string> remarks)
    {
        logic.SetItemRemarks(groupUniFlags, remarks);

        await Task.CompletedTask;
    }

    #endregion

    #region 手工折扣

    /// <summary>
    /// 订单手工折扣
    /// </summary>
    /// <returns></returns>
    private async Task SetOrderManualDiscount(ConsumptionLogic logic, ManualOrderDiscountParamVModel val, SqlSugarClient db)
    {
        // The log text reads DiscountOrAmount through a cast to ManualDiscountParamVModel. A
        // percent type writes it as, for example, "85%". Any other type writes it as an amount,
        // for example "￥20".
        logic.SetOrderManualDiscount(val, false);

        //日志
        if (val.Type == ManualOrderDiscountParamVModel.DiscountType.PercentDiscount)
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderDiscount, logic, $"{((ManualDiscountParamVModel)val).DiscountOrAmount}%");
        else
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderMoneyDiscount, logic, $"￥{((ManualDiscountParamVModel)val).DiscountOrAmount}");

        // Recalculation comes after logging, so the new discount is carried into the order totals
        // only at this point.
        await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
    }

    #endregion

    #region 促销活动

    /// <summary>
    /// 使用指定促销活动
    /// </summary>
    /// <returns></returns>
    private async Task UsePromoActivity(ConsumptionLogic logic, List<long> activityIds, SqlSugarClient db)
    {
        logic.ManualUsePromoActivity(activityIds, null, false);

        // Only activities from the requested ids that appear in TotalPromoActivites after the call
        // are logged, all joined into a single entry. If none match, no log is written, but the
        // order is still recalculated.
        var promos = logic.TotalPromoActivites.FindAll(c => activityIds.Contains(c.Id));
        if (!promos.IsNullOrEmpty())
        {
            //日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                $"促销：{string.Join(",", promos.Select(c => c.GetLogNames()))}");
        }

        await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
    }

    #endregion

    #region 会员卡权益

    /// <summary>
    /// 使用会员权益卡及其促销活动
    /// </summary>
    /// <returns></returns>
    private async Task UseManualEquitiesCard(ConsumptionLogic logic, MemberEquitiesCardVModel equitiesCard, List<long> activityIds, SqlSugarClient db)
    {
        // The card is set on the logic before activities are chosen, and the same card object is
        // passed along with the ids.
        logic.UseEquitiesCard(equitiesCard);

        logic.ManualUsePromoActivity(activityIds, equitiesCard, false);

        var promos = logic.TotalPromoActivites.FindAll(c => activityIds.Contains(c.Id));
        // This writes one log entry per matched activity. The entry has a card-name prefix only
        // when equitiesCard is not null.
        foreach (var p in promos)
        {
            //日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                $"{(equitiesCard != null ? $"会员权益卡活动({equitiesCard.EquitiesName})-" : "")}{p.Name}");
        }

        await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
    }

    #endregion

    #region 会员价活动

    /// <summary>
    /// 请除会员价活动（只保留非会员价活动）
    /// </summary>
    /// <returns></returns>
    private async Task RemoveMemberPrice(ConsumptionLogic logic, SqlSugarClient db)
    {
        // An empty id list is passed, and the log then lists every activity still left in
        // TotalPromoActivites after the call.
        logic.ManualUsePromoActivity([], null, false);

        var promos = logic.TotalPromoActivites;
        if (!promos.IsNullOrEmpty())
        {
            //日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                $"会员价促销：{string.Join(",", promos.Select(c => c.GetLogName()))}");
        }

        await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
    }

    /// <summary>
    /// 选择会员价活动
    /// </summary>
    /// <returns></returns>
    private async Task UseMemberPriceActivity(ConsumptionLogic logic, long activityId, SqlSugarClient db)
    {
        // An id of zero or below makes the whole call do nothing: no change, no log and no
        // recalculation.
        if (activityId > 0)
        {
            logic.ManualUsePromoActivity([activityId], null, false);

            var promos = logic.TotalPromoActivites.FindAll(c => activityId.Equals(c.Id));
            if (!promos.IsNullOrEmpty())
            {
                //日志
                await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                    $"会员价促销：{string.Join(",", promos.Select(c => c.GetLogName()))}");
            }

            await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
        }
    }

    #endregion

    #region 会员日活动

    /// <summary>
    /// 请除会员日活动（只保留非会员日活动）
    /// </summary>
    /// <returns></returns>
    private async Task RemoveMemberDayPromos(ConsumptionLogic logic, SqlSugarClient db)
    {
        // As in RemoveMemberPrice, an empty id list is passed and the remaining activities are
        // logged, here labelled as member-day promos.
        logic.ManualUsePromoActivity([], null, false);

        var promos = logic.TotalPromoActivites;
        if (!promos.IsNullOrEmpty())
        {
            //日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                $"会员日促销：{string.Join(",", promos.Select(c => c.GetLogName()))}");
        }

        await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
    }

    /// <summary>
    /// 选择会员日活动
    /// </summary>
    /// <returns></returns>
    private async Task UseMemberDayActivity(ConsumptionLogic logic, long activityId, SqlSugarClient db)
    {
        // An id of zero or below leaves the order untouched and unrecalculated.
        if (activityId > 0)
        {
            logic.ManualUsePromoActivity([activityId], null, false);

            var promos = logic.TotalPromoActivites.FindAll(c => activityId.Equals(c.Id));
            if (!promos.IsNullOrEmpty())
            {
                //日志
                await SaveOrderOperationLogByConsumption(db, LogOperationType.TransactionOrderPromo, logic,
                    $"会员日促销：{string.Join(",", promos.Select(c => c.GetLogShortName()))}");
            }

            await RunOrderConsumptionProcessNoTran(logic, _orderLogic, db);
        }
    }

    #endregion
}
