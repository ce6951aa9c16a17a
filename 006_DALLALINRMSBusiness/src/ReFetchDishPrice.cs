/*
 * Recomputes the prices and discounts of order dishes from the current price list for a member
 * card and a dining table type. A constructor resolves the table's price type and loads the price
 * list once. The list-wide ReFetch then walks the order, groups each top-level dish with its
 * package children, and reprices the groups one by one. Each group is passed the dishes already
 * processed, so a dish can be denied its special price because of what was ordered before it. For
 * each group the main dish's prices and discounts are reset first, then its package children are
 * priced from it, and then all amounts are recalculated.
 */
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class ReFetchDishPrice
    {
        private MemberCardViewModel _card;

        private int _diningTableTypeId;

        /// <summary>
        /// Starts at Price, but every constructor overwrites it with the table type's own price
        /// type.
        /// </summary>
        private BusinessLogicCommon.Enums.TableTypeDishPriceType _priceType = BusinessLogicCommon.Enums.TableTypeDishPriceType.Price;

        /// <summary>
        /// Only the three-argument constructor can set this to false. Repricing then uses the
        /// normal price and price type 0 instead of the unit's current special price.
        /// </summary>
        private bool _useSpecialPrice = true;

        /// <summary>
        /// The price list as of construction time. ReFetch uses it unless the dish falls under a
        /// fixed price scheme.
        /// </summary>
        private List<DishPriceModel> priceDishes = new List<DishPriceModel>();

        /// <summary>
        /// Stays 0 unless the floor constructor is used. It is passed to both price lookups.
        /// </summary>
        private int _floorId;

        /// <summary>
        /// Loads prices as of now with floor 0.
        /// </summary>
        public ReFetchDishPrice(MemberCardViewModel card, int diningTableTypeId)
        {
            _card = card;
            _diningTableTypeId = diningTableTypeId;
            _priceType = OrderBiz.Instance.GetTableTypeDishPriceType(diningTableTypeId);
            priceDishes = BusinessLogicBiz.FindDishPriceViewList(card, _priceType, DALLALIN.RMS.Infrastructure.RMSDateTime.Now, false, 0, _diningTableTypeId, 0);
        }

        public ReFetchDishPrice(MemberCardViewModel card, int diningTableTypeId, int floorId)
        {
            _card = card;
            _diningTableTypeId = diningTableTypeId;
            _floorId = floorId;
            _priceType = OrderBiz.Instance.GetTableTypeDishPriceType(diningTableTypeId);
            priceDishes = BusinessLogicBiz.FindDishPriceViewList(card, _priceType, DALLALIN.RMS.Infrastructure.RMSDateTime.Now, false, 0, _diningTableTypeId, floorId);
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the floor stays 0.
        /// </summary>
        public ReFetchDishPrice(MemberCardViewModel card, int diningTableTypeId, bool useSpecialPrice) : this(card, diningTableTypeId)
        {
            _useSpecialPrice = useSpecialPrice;
        }

        /// <summary>
        /// The list itself is not replaced; its dishes are changed in place. Package children are
        /// skipped at the top level because they are repriced together with their main package.
        /// </summary>
        public void ReFetch(ref List<OrderDishViewModel> listDishes)
        {
            List<OrderDishViewModel> fetchedDishList = new List<OrderDishViewModel>();
            foreach (var orderDish in listDishes)
            {
                if (!orderDish.IsPackageDishChild)
                {
                    List<OrderDishViewModel> tempDishes = new List<OrderDishViewModel>();
                    tempDishes.Add(orderDish);
                    if (orderDish.IsMainPackage)
                    {
                        tempDishes.AddRange(OrderDishExtend.GetPackageChildDishes(listDishes, orderDish.OrderDishId));
                    }
                    // fetchedDishList grows one group at a time, so each group sees only the
                    // groups before it as allDishes.
                    ReFetch(tempDishes, fetchedDishList);
                    fetchedDishList.AddRange(tempDishes);
                }
            }
        }

        /// <summary>
        /// listDishes[0] is taken as the main dish and the rest as its package children.
        /// resetNormalDiscount copies the freshly computed normal discount. refetchBySettleTime
        /// skips the fixed price scheme check, so the preloaded list is always used.
        /// </summary>
        public void ReFetch(List<OrderDishViewModel> listDishes, List<OrderDishViewModel> allDishes, bool resetNormalDiscount = false, bool refetchBySettleTime = false)
        {
            if (listDishes == null || listDishes.Count == 0)
            {
                return;
            }
            OrderDishViewModel mainDish = listDishes[0];
            // Dishes with TeaType 3 are left untouched. They are also left out of the price-add
            // sum below.
            if (mainDish.TeaType == 3)
            {
                return;
            }
            List<DishPriceModel> dishPriceModels = new List<DishPriceModel>();
            bool exitFixedPriceScheme = false;
            if (!refetchBySettleTime)
            {
                exitFixedPriceScheme = FixedPriceSchemeBiz.Instance.ExistsDish(mainDish.DishId, mainDish.DishPortionsId, mainDish.DishTypeId);
            }
            // Fixed price scheme dishes are looked up again at the dish's OrderDate instead of
            // construction time.
            if (exitFixedPriceScheme)
            {
                dishPriceModels = BusinessLogicBiz.FindDishPriceViewList(_card, _priceType, mainDish.OrderDate, false, 0, _diningTableTypeId, _floorId).FindAll((DishPriceModel o) => o.Dish.DishId == mainDish.DishId);
            }
            else
            {
                dishPriceModels = priceDishes.FindAll((DishPriceModel o) => o.Dish.DishId == mainDish.DishId);
            }
            // Exactly one price entry for the dish is required. No match or duplicates leave the
            // dish unchanged.
            if (dishPriceModels == null || dishPriceModels.Count != 1)
            {
                return;
            }
            // The unit is matched on portion id. An unknown portion leaves the dish unchanged.
            var dishUnitModel = dishPriceModels[0].Units.Find((DishUnitModel o) => o.PortionsId == mainDish.DishPortionsId);
            if (dishUnitModel == null)
            {
                return;
            }
            // A fresh order line built from the price entry serves only as the source of the new
            // values.
            OrderDishViewModel orderDish = BusinessLogicBiz.OrderOneDish(dishPriceModels[0], dishUnitModel, mainDish.DishNum);
            if (resetNormalDiscount)
            {
                mainDish.NormalDiscount = orderDish.NormalDiscount;
            }
            // Temporary dishes and bargained or modified prices keep their existing prices.
            if (dishPriceModels[0].Dish.IsTemporary != 1 && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.Bargained && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.ModifyPrice)
            {
                mainDish.MemberPrice = orderDish.MemberPrice;
                mainDish.SpecialPrice = orderDish.SpecialPrice;
                mainDish.DishPriceOrg = orderDish.DishPriceOrg;
                mainDish.PriceOfferId = orderDish.PriceOfferId;
            }
            // Discounts are percentages where 100 means none. The member discount is cleared
            // before it is worked out again.
            mainDish.MemberDiscount = 100;
            mainDish.MemberCouponOfferId = 0;
            // When a normal discount already applies, the member discount stacks only if the unit
            // allows double discount.
            if (mainDish.NormalDiscount<100)
            {
                if(dishUnitModel.IsDoubleDiscount && dishUnitModel.MemberDiscount < 100 && OrderBiz.Instance.CanDishRateDiscount(mainDish))
                {
                    mainDish.MemberDiscount = dishUnitModel.MemberDiscount;
                    mainDish.MemberCouponOfferId = dishUnitModel.MemberDiscountSchemeId;
                }
            }
            else
            {
                if (dishUnitModel.MemberDiscount < 100 && OrderBiz.Instance.CanDishRateDiscount(mainDish))
                {
                    mainDish.MemberDiscount = dishUnitModel.MemberDiscount;
                    mainDish.MemberCouponOfferId = dishUnitModel.MemberDiscountSchemeId;
                }
            }
            // Free dishes get their original price as sale price, and every discount is cleared.
            if (mainDish.IsFreeDish != 0)
            {
                mainDish.SalePrice = mainDish.DishPriceOrg;
                mainDish.MemberDiscount = 100;
                mainDish.NormalDiscount = 100;
                mainDish.MemberCouponOfferId = 0;
            }
            // For example, member 90 and normal 80 give 90 * 80 / 100 = 72.
            mainDish.Discount = mainDish.MemberDiscount * mainDish.NormalDiscount / 100;
            // Without a card the coupon offer id is dropped, but a member discount taken from the
            // unit is kept.
            if (_card == null)
            {
                mainDish.MemberCouponOfferId = 0;
            }
            
            
            // Registers every dish outside this group, matched by id and done state, so the check
            // below can refuse the main dish its special price.
            SpecialOrderDishConfig specialConfig = new SpecialOrderDishConfig();
            allDishes.FindAll(o => !listDishes.Exists(t => t.OrderDishId == o.OrderDishId && t.IsDoneOrder == o.IsDoneOrder)).ForEach(o => 
            {
                specialConfig.AddSpecialDish(o);
            
            });
            if (mainDish.IsFreeDish == 0 && dishPriceModels[0].Dish.IsTemporary != 1 && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.Bargained && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.ModifyPrice)
            {
                // The special price is used only when enabled; otherwise the normal price applies
                // and the price type becomes 0.
                mainDish.SalePrice = _useSpecialPrice ? dishUnitModel.CurrentPrice.CurrentPrice : dishUnitModel.NormalPrice.CurrentPrice;
                mainDish.PriceType = _useSpecialPrice ? (int)dishUnitModel.PriceType : 0;
                mainDish.PriceOfferId = dishUnitModel.CurrentPrice.SchemeId;
                // If the special price is refused, the dish falls back to the normal price. The
                // member discount is then re-applied under the same stacking rule, and Discount is
                // recomputed only in that case.
                if (!specialConfig.AddSpecialDish(mainDish))
                {
                    mainDish.PriceType = 0;
                    mainDish.SalePrice = dishUnitModel.NormalPrice.CurrentPrice;
                    if(dishUnitModel.MemberDiscount < 100 && (mainDish.NormalDiscount >= 100 || dishUnitModel.IsDoubleDiscount) && OrderBiz.Instance.CanDishRateDiscount(mainDish))
                    {
                        mainDish.MemberDiscount = dishUnitModel.MemberDiscount;
                        mainDish.Discount = mainDish.MemberDiscount * mainDish.NormalDiscount / 100;
                    }
                }
            }
            // For property 5, the DishPriceAdd of children belonging to this main dish is added to
            // every price field. For example, children adding 3 and 2 raise each field by 5.
            if (mainDish.DishProperty == 5)
            {
                decimal dishPriceAdd = listDishes.Sum((OrderDishViewModel o) => o.BelongOrderDishId == mainDish.OrderDishId && o.TeaType != 3 ? o.DishPriceAdd : decimal.Zero);
                if (dishPriceModels[0].Dish.IsTemporary != 1 && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.Bargained && mainDish.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.ModifyPrice)
                {
                    mainDish.SalePrice += dishPriceAdd;
                    mainDish.MemberPrice += dishPriceAdd;
                    mainDish.SpecialPrice += dishPriceAdd;
                    mainDish.DishPriceOrg += dishPriceAdd;
                }
            }
            // The main dish's amounts are computed before its package children are priced from it.
            OrderBiz.Instance.CalculateDishInfoAmount(mainDish);
            if (listDishes.Count > 1)
            {
                List<OrderDishViewModel> childDishes = OrderDishExtend.GetPackageChildDishes(listDishes, mainDish.OrderDishId);
                OrderBiz.Instance.CalculatePackageSubDishPrice(mainDish, childDishes);
            }
            // For undone dishes with no normal discount, type 3 operation authorizations are
            // removed. Amounts are then recomputed for every dish in the group, including the main
            // dish a second time.
            listDishes.ForEach(o =>
            {
                if (o.NormalDiscount == 100 && !o.IsDoneOrder && o.OperationAuthorizers != null)
                {
                    o.OperationAuthorizers.RemoveAll(t => t.OperationType == 3);
                }
                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

        }
    }
}
