/*
 * Applies a buy-X-get-Y promotion. CanApply needs enough non-returned units of the bought dish and
 * a giftable line, and Apply turns the first giftable line into one discount entry at its original
 * price. Apply rechecks only the gift line, so the buy threshold holds only if CanApply ran first.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Demos;

/// <summary>
/// Demo：买A送B - 组合活动（买满x份菜A，免y份菜B）
/// </summary>
public class BuyAGetBApplicator : IPromoApplicator
{
    private readonly long _promoId;
    private readonly long _buyDishId;      // 买的菜品ID
    private readonly int _buyThresholdNum; // 买的数量门槛
    private readonly long _giftDishId;     // 赠送的菜品ID
    private readonly int _giftNum;         // 赠送数量

    public BuyAGetBApplicator(long promoId, long buyDishId, int buyThresholdNum, long giftDishId, int giftNum)
    {
        _promoId = promoId;
        _buyDishId = buyDishId;
        _buyThresholdNum = buyThresholdNum;
        _giftDishId = giftDishId;
        _giftNum = giftNum;
    }

    public long Id => _promoId;
    public string Name => $"买满{_buyThresholdNum}份指定菜免{_giftNum}份赠菜";
    public OrderPromoType CurrentPromoType => OrderPromoType.PromoActivity;

    public bool CanApply(PromoContext context, PromoState state)
    {
        // 检查是否已售出足够数量（实物销售量）
        decimal buyDishQuantity = context.OrderItems
            .Where(d => d.ItemId == _buyDishId && d.IsReturn == 0)
            .Sum(d => d.ItemNum);

        // Non-returned lines of the bought dish are summed, so lines of 2 and 1 together meet a
        // threshold of 3.
        if (buyDishQuantity < _buyThresholdNum)
        {
            return false;
        }

        // 检查是否有可用的赠菜
        var giftableDish = this.GetGiftableDish(context);
        return giftableDish != null;
    }

    public PromoApplicatorResult Apply(PromoContext context, PromoState state)
    {
        var giftableDish = this.GetGiftableDish(context);
        if (giftableDish == null)
        {
            return new PromoApplicatorResult
            {
                Success = false,
                NotUseReason = "没有可赠送的菜品"
            };
        }

        // 计算实际赠送数量：原数量与允许的赠送数量取较小值
        int actualGiftNum = Math.Min(_giftNum, (int)giftableDish.ItemNum);
        
        // 计算赠送的优惠金额：赠菜按原价计费
        decimal giftDiscountAmount = Math.Truncate(giftableDish.ItemOriginPrice * actualGiftNum * 100) / 100;
        
        // The count above is the smaller of the gift count and the line quantity cut to an
        // integer, and the amount is truncated to cents. For example, 1.5 units at 3.335 with a
        // gift count of 2 give 1 unit and 3.33.
        return new PromoApplicatorResult
        {
            Success = true,
            
            // 赠送菜品：优惠金额等于菜品原价 * 赠送数量
            PromoItems = new List<ItemPromoVModel>
            {
                new ItemPromoVModel
                {
                    Id = giftableDish.Id,
                    ItemId = _giftDishId,
                    PromoAmount = giftDiscountAmount,
                    Num = actualGiftNum,
                    ItemType = OrderDishItemType.Dish
                }
            },
            AddedDishes = [],
        };
    }

    /// <summary>
    /// Only the first line that is the gift dish, is not returned and has a nonzero DishProperty is
    /// used, so quantity on later such lines is ignored.
    /// </summary>
    private bool IsGiftDish(OrderItemData dish)
    {
        return dish.ItemId == _giftDishId
               && dish.IsReturn == 0
               && dish.DishProperty != 0;
    }

    private OrderItemData GetGiftableDish(PromoContext context)
    {
        return context.OrderItems.FirstOrDefault(IsGiftDish);
    }

    
}
