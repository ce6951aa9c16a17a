/*
 * Works out the member points a consumption earns and builds a readable explanation of the
 * calculation alongside it. CalculateScore first checks three things: the order has a card, the
 * card's level exists in DataCache with point earning turned on and nonzero rates, and at least
 * one payment uses a qualifying pay method. It then picks the dishes that may earn from the
 * level's dish configuration, sums their amounts with the fees, and caps that total at the
 * qualifying payments. The level's rate yields base points, a member-day promotion may multiply
 * them, and an equities card's own points are added last.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using System.Text;
using static DALLALIN.RMS.Business.Services.CardService;
using static DALLALIN.RMS.Business.Services.ConsumptionService;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 消费相关
/// </summary>
public partial class ConsumptionService
{

    /// <summary>
    /// 计算消费积分
    /// </summary>
    /// <param name="logic"></param>
    /// <param name="message">积分计算说明</param>
    /// <returns></returns>
    private static decimal CalculateScore(ConsumptionLogic logic, out string message)
    {
        // The message stays empty on every early return, so callers receive 0 points and no
        // explanation when a precondition fails.
        message = string.Empty;

        if (logic.CardInfo == null)
        {
            return 0;
        }
        // Levels flagged IsRemove are skipped, so a card pointing at a removed or unknown level
        // earns nothing.
        var cardLevel = DataCache.Instance.CardLevels.FirstOrDefault(c => c.IsRemove == false && c.Id == logic.CardInfo.LevelId);
        if (cardLevel == null)
        {
            LogUtil.Info($"消费单[{logic.Consumption.SerialNumber}]没有找到会员等级[{logic.CardInfo.LevelId}]信息,无法积分");
            return 0;
        }
        if (cardLevel.ScoreConfigVm?.CardLevelAddScoreConfig?.IsScore != true)
        {
            LogUtil.Info($"消费单[{logic.Consumption.SerialNumber}]会员等级[{logic.CardInfo.LevelId}]没有启用积分");
            return 0;
        }
        // Both rates must be nonzero. ConsumeAmount is the divisor in the final calculation, so
        // letting 0 through would throw a DivideByZeroException.
        if (cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.ConsumeAmount == 0 || cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.GiveScore == 0)
        {
            LogUtil.Info($"消费单[{logic.Consumption.SerialNumber}]不积分，原因:每消费{cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.ConsumeAmount}积{cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.GiveScore}分");
            return 0;
        }
        // Only payments whose PayMethod lies between PayMethodTag.Csh and PayMethodTag.Oth
        // inclusive count. A payment with no PaExt gives a null comparison and is dropped.
        var pays = logic.Pays.Where(p => p.PaExt?.PayMethod >= (int)PayMethodTag.Csh && p.PaExt?.PayMethod <= (int)PayMethodTag.Oth).ToList();
        if (pays.Count == 0)
        {
            LogUtil.Info("消费单[" + logic.Consumption.SerialNumber + "]没有结算方式可以积分");
            return 0;
        }
        var cardLevelModuleBuilder = new StringBuilder();
        var scoreItemsDataConfig = DataCache.Instance.CardLevelScoreDishes.Where(c => c.LevelId == cardLevel.Id);
        OrderItemData[] removeDishIdsData = [];
        // In all-dishes mode the array ends up holding the unremoved dishes that are not excluded,
        // or all unremoved dishes when no exclusions are configured. In specific-dishes mode it holds the
        // included dishes, and it stays empty when nothing is configured, so only fees can earn.
        if (cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.IsAllDish)
        {
            //全部商品
            if (scoreItemsDataConfig.IsNullOrEmpty())
            {
                //没有配置排除的商品
                removeDishIdsData = logic.OrderItems.Where(c => c.Item.IsRm == false).ToArray();
            }
            else
            {
                // An item is excluded when either its DishPkgSpecId matches a DishId or its TypeId
                // matches a TypeId from any entry with IsScore 0.
                var excludeDishIds = scoreItemsDataConfig.Where(c => c.IsScore == 0).Select(c => c.DishId).ToHashSet();
                var excludeTypeIds = scoreItemsDataConfig.Where(c => c.IsScore == 0).Select(c => c.TypeId).ToHashSet();
                removeDishIdsData = logic.OrderItems.Where(c => c.Item.IsRm == false)
                    .Where(c => !(excludeDishIds.Contains(c.Item.DishPkgSpecId) || excludeTypeIds.Contains(c.Item.TypeId)))
                    .ToArray();
            }
        }
        else if (scoreItemsDataConfig.IsNullOrEmpty() == false)
        {
            //特定商品
            var includeDishIds = scoreItemsDataConfig.Where(c => c.IsScore == 1).Select(c => c.DishId).ToHashSet();
            // Matching either set is enough to include an item, and only entries with IsScore 1
            // are read.
            var includeTypeIds = scoreItemsDataConfig.Where(c => c.IsScore == 1).Select(c => c.TypeId).ToHashSet();
            removeDishIdsData = logic.OrderItems.Where(c => c.Item.IsRm == false)
                .Where(c => includeDishIds.Contains(c.Item.DishPkgSpecId) || includeTypeIds.Contains(c.Item.TypeId))
                .ToArray();
        }
        cardLevelModuleBuilder.Append(@$"可积分的商品:[{string.Join(",", removeDishIdsData.Select(c => c.Item.Nm).Distinct())}],允许积分的结算方式:{string.Join(",", pays.Select(c => c.PayMethod.Nm))};");


        decimal consumptionScore = 0;
        decimal totalOrderItemAmount = 0;
        decimal totalOrderFeeAmount = 0;
        decimal totalPayAmount = 0;
        // The earning basis comes from the card's own ScoreConfig, not from the level.
        // FollowActual sums item ActAmt and every fee; otherwise item Amt is summed and only fees
        // with AddType 1 count. Qualifying payments are summed the same way in both branches.
        if (logic.CardInfo.ScoreConfig.GiveScoreType == ConsumeGiveScoreType.FollowActual)
        {
            totalOrderItemAmount += removeDishIdsData.Sum(c => c.Item.ActAmt);
            totalOrderFeeAmount = logic.OrderFees.Sum(p => p.Amt);
            totalPayAmount = pays.Sum(c => c.PayAmt);
        }
        else
        {
            totalOrderItemAmount += removeDishIdsData.Sum(c => c.Item.Amt);
            totalOrderFeeAmount = logic.OrderFees.Where(p => p.AddType == 1).Sum(p => p.Amt);
            totalPayAmount = pays.Sum(c => c.PayAmt);
        }

        cardLevelModuleBuilder.Append(@$"可积分的商品金额（{(logic.CardInfo.ScoreConfig.GiveScoreType == ConsumeGiveScoreType.FollowActual ? "实付" : "应收")}）:[{totalOrderItemAmount}],可积分的服务费金额:{totalOrderFeeAmount},允许积分的支付金额:{totalPayAmount}");
        // Points are earned on the smaller of eligible spend and qualifying payment. For example,
        // items of 80 plus a fee of 20 against payments of 90 gives 90, so spend paid by other
        // methods cannot earn.
        var totalAmount = Math.Min(totalOrderItemAmount + totalOrderFeeAmount, totalPayAmount);

        cardLevelModuleBuilder.Append(@$"最终可积分金额:{totalAmount},");
        cardLevelModuleBuilder.Append(@$"积分规则:每消费{cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.ConsumeAmount}积{cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.GiveScore}分,");

        #region 会员权益卡的积分
        int equitiesCardScore = 0;
        if (logic.Consumption.EquitiesCardId > 0)
        {
            var card = logic.CardInfo?.EquitiesCards?.FirstOrDefault(e => e.Id == logic.Consumption.EquitiesCardId);
            if (card != null && !card.ScoreConfig.IsNullOrWhiteSpace())
            {
                var config = JsonConvert.DeserializeObject<MemEquitiesCardScoreConfig>(card.ScoreConfig);
                // The card's bonus uses the same capped total but its own rate, truncated to an
                // integer. For example, 95 at 3 points per 20 gives 14.25, so 14.
                if (config.IsOpenScore && config.ConsumeAmount > 0 && config.GiveScore > 0)
                {
                    //计算权益卡的积分
                    equitiesCardScore = (int)(totalAmount / config.ConsumeAmount * config.GiveScore);
                    // The explanation mentions the equities card only when it actually adds
                    // points.
                    if (equitiesCardScore > 0)
                    {
                        cardLevelModuleBuilder.Append($"会员权益卡[{card.EquitiesName}]每消费{config.ConsumeAmount}积{config.GiveScore},");
                    }
                }
            }
        }
        #endregion

        // Division happens before multiplication and the cast truncates. For example, 95 at 1
        // point per 10 gives 9.5, so 9 points.
        var score = (int)(totalAmount / cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.ConsumeAmount * cardLevel.ScoreConfigVm.CardLevelAddScoreConfig.GiveScore);

        // Only the first promotion of type PromoTypeTag.Mbd is read. With none, the id is 0 and no
        // multiplier applies.
        var memberDayActivityId = logic.ConsumptionPromos.FirstOrDefault(c => c.Promo.PromoType == PromoTypeTag.Mbd)?.ExtraVm?.PromoInfoVm?.Id ?? 0;
        if (memberDayActivityId > 0)
        {
            var cfg = DataCache.Instance.MemberDayActivities.FirstOrDefault(c => c.IsRemove == false && c.Id == memberDayActivityId)?.RewardConfig;
            if (cfg != null)
            {
                MemberDayRewardConfig.MemberDayCardLevelRewardConfig rewardConfig = null;
                // With IsAllLevel, the first reward config is used whatever the member's level;
                // otherwise the config must match the level id.
                if (cfg.IsAllLevel)
                {
                    rewardConfig = cfg.CardLevelRewardConfigs.FirstOrDefault();
                }
                else
                {
                    rewardConfig = cfg.CardLevelRewardConfigs.FirstOrDefault(c => c.LevelId == cardLevel.Id);
                }
                if (rewardConfig != null)
                {
                    // A multiple of 0 or below leaves the base points as they are.
                    if (rewardConfig.ScoreMultiple > 0)
                    {
                        cardLevelModuleBuilder.Append($"会员日积分{rewardConfig.ScoreMultiple}倍奖励（{score}×{rewardConfig.ScoreMultiple} = {score * rewardConfig.ScoreMultiple}）");
                        score = score * rewardConfig.ScoreMultiple;
                    }
                }
            }
        }

        //加上权益卡上的积分
        score += equitiesCardScore;

        // The equities card points are added after the member-day step, which keeps them out of
        // the multiplier. For example, base 9 doubled to 18 plus 14 gives 32.
        cardLevelModuleBuilder.Append($"最终积分{score}");
        message = cardLevelModuleBuilder.ToString();
        return score;
    }
}
