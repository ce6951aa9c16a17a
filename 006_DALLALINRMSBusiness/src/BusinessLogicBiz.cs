/*
 * Builds dish price lists, manual discount scheme lists, single order lines, sellable-dish
 * filtering and member score totals for the ordering and checkout flow. FindDishPriceViewList
 * collects dishes, price schemes and holidays, either from the local data cache or from the live
 * business services, trims sale and discount schemes to the floor's strategy mappings, and hands
 * everything to DishPriceLogicBiz. RemoveNotSaleDishes calls FindDishPriceViewList to drop order
 * lines that are no longer offered, then uses one CheckSaleOut instance that consumes remaining
 * sold-out quantities line by line, so the list order decides which lines survive.
 * CalculateMemberScore turns a consumption, its payments and its dishes into points, or defers to
 * CalculateMemberScoreV2 when a config flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.Business.Infrastructure;
using static DALLALIN.RMS.Business.BusinessLogicBiz;


namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 业务逻辑功能封装
    /// </summary>
    public static class BusinessLogicBiz
    {
        #region 菜品价位
        /// <summary>
        /// 获取菜品在桌牌上的价位信息列表
        /// </summary>
        /// <param name="memberCard">会员卡</param>
        /// <param name="tableTypePrice">价格方案类型</param>
        /// <param name="fethchTime">计算时间</param>
        /// <param name="fromLocalCache">是否从本地数据缓存中获取数据</param>
        /// <param name="dishId">菜品编号</param>
        /// <param name="diningTableTypeId">餐桌类型</param>
        /// <param name="floorId">餐厅区域编号</param>
        /// <returns>菜品在桌牌上的价位信息列表</returns>
        public static List<DishPriceModel> FindDishPriceViewList(MemberCardViewModel memberCard, TableTypeDishPriceType tableTypePrice, DateTime fethchTime, bool fromLocalCache, int dishId, int diningTableTypeId = 0, int floorId = 0)
        {
            List<DishViewModel> dishes = new List<DishViewModel>();
            List<SalePriceSchemeModel> salePriceSchemes = new List<SalePriceSchemeModel>();
            List<SpecialPriceSchemeModel> specialPriceSchemes = new List<SpecialPriceSchemeModel>();
            // Stays empty when no member card is given, so no member prices are offered to an
            // anonymous customer in either branch.
            List<MemberPriceSchemeModel> memberPriceSchemes = new List<MemberPriceSchemeModel>();
            List<string> holidayList = new List<string>();

            // Scheme ids mapped to the floor: StrategyType 1 entries are paired below with
            // PriceSchemeType 1 schemes and StrategyType 4 entries with PriceSchemeType 4 schemes;
            // both lists stay empty unless floorId is positive and mappings exist.
            List<int> areaSalePriceSchemeIds = new List<int>();
            List<int> areaDiscountSchemeIds = new List<int>();
            if (floorId > 0)
            {
                var bmFloorStrategyMapInfos = BmFloorStrategyMapBiz.Instance.FindAll(true);
                if (bmFloorStrategyMapInfos != null && bmFloorStrategyMapInfos.Count > 0)
                {
                    areaSalePriceSchemeIds =
                        bmFloorStrategyMapInfos.Where(t => t.StrategyType == 1 && t.FloorSettingId == floorId).Select(t => t.StrategyId).ToList();
                    areaDiscountSchemeIds = bmFloorStrategyMapInfos.Where(t => t.StrategyType == 4 && t.FloorSettingId == floorId).Select(t => t.StrategyId)
                        .ToList();
                }
            }



            // The cache branch takes the cached lists as they stand, while the live branch keeps
            // only schemes whose ValidEndDate is today or later; in both branches holidays become
            // "yyyy-MM-dd" strings so that date-only string comparison works downstream.
            if (fromLocalCache)
            {
                dishes = POSLocalDataCache.Instance.DishViewList;
                salePriceSchemes = POSLocalDataCache.Instance.SalePriceSchemes;
                specialPriceSchemes = POSLocalDataCache.Instance.SpecialPriceSchemes;
                if (memberCard != null)
                {
                    memberPriceSchemes = POSLocalDataCache.Instance.MemberPriceSchemes;
                }
                holidayList = POSLocalDataCache.Instance.Holidays.Select(o=>o.HolidayDate.ToString("yyyy-MM-dd")).ToList();

            }
            else
            {
                dishes = DishBiz.Instance.FindDishViewList();
                salePriceSchemes = SpecialPriceSchemeBiz.Instance.SalePriceSchemes.FindAll(o => RMSDateTime.Now.Date <= o.PriceScheme.ValidEndDate);
                specialPriceSchemes = SpecialPriceSchemeBiz.Instance.SpecialPriceSchemes.FindAll(o => RMSDateTime.Now.Date <= o.PriceScheme.ValidEndDate);
                if (memberCard != null)
                {
                    memberPriceSchemes = SpecialPriceSchemeBiz.Instance.MemberPriceSchemes.FindAll(o => RMSDateTime.Now.Date <= o.PriceScheme.ValidEndDate);
                }

                holidayList =
                    HolidaysSettingBiz.Instance.FindHolidaysSettingList()
                        .Select(o => o.HolidayDate.Date.ToString("yyyy-MM-dd"))
                        .ToList();

            }

            // A type-1 or type-4 scheme is removed only when the floor has at least one mapping of
            // that kind and the scheme is not among them; e.g. floor maps sale scheme {3}, type-1
            // schemes 3 and 5 exist, so 5 is removed and 3 stays, while schemes of other types are
            // never touched.
            List<int> removeSchemeIds = new List<int>();

            if (areaSalePriceSchemeIds.Count > 0)
            {
                removeSchemeIds.AddRange(salePriceSchemes
                        .FindAll(t => t.PriceScheme.PriceSchemeType == 1 && !areaSalePriceSchemeIds.Contains(t.PriceScheme.PriceSchemeId))
                        .Select(x => x.PriceScheme.PriceSchemeId));
            }

            if (areaDiscountSchemeIds.Count > 0)
            {
                removeSchemeIds.AddRange(
                        salePriceSchemes.FindAll(t => t.PriceScheme.PriceSchemeType == 4 && !areaDiscountSchemeIds.Contains(t.PriceScheme.PriceSchemeId))
                        .Select(x => x.PriceScheme.PriceSchemeId));
            }
            // List.FindAll builds a new list, so this filter does not alter the list held by the
            // local data cache.
            if (removeSchemeIds .Count>0)
            {
                salePriceSchemes = salePriceSchemes.FindAll(x => !removeSchemeIds.Contains(x.PriceScheme.PriceSchemeId));
            }

            // floorId is not passed on; it only shapes the scheme list above, and the member card
            // is converted to the model type the pricing logic expects.
            return DishPriceLogicBiz.FindDishPriceViewList(ObjectCopyUtil.CopyFrom<MemberCardViewModel, MemberCardModel>(memberCard), tableTypePrice, fethchTime, dishId,
                                  dishes, salePriceSchemes, specialPriceSchemes, memberPriceSchemes, holidayList, diningTableTypeId);
        }
        #endregion

        #region 手工菜品组合方案、临时菜品组合方案
        /// <summary>
        /// 获取手动选择的优惠方案
        /// </summary>
        /// <param name="discountSchemes">POSLocalDataCache.Instance.BeautySchemes</param>
        /// <param name="time">时间</param>
        /// <returns>方案列表</returns>
        public static List<DiscountPriceSchemeViewModel> FindManualDiscountSchemes(List<DiscountPriceSchemeViewModel> discountSchemes, DateTime time, List<string> holidayList)
        {
            // Keeps a scheme only when the weekday matches (DayOfWeek as int, Sunday is 0), the
            // date lies inclusively between the valid begin and end dates, the time lies strictly
            // between that day's begin and end times, and the holiday rule passes; results are
            // ordered newest AuditTime first.
            DateTime timeDate = time.Date;

            return discountSchemes.Where(s =>
            {
                if (s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek))
                {
                    // The time bounds are built by appending the stored time text to the date
                    // string, so with begin "11:00" and end "14:00" a time of 12:30 is kept, while
                    // exactly 11:00 or 14:00 is rejected because both comparisons are strict.
                    if (s.PriceScheme.ValidBeginDate.Date <= timeDate
                        && timeDate <= s.PriceScheme.ValidEndDate.Date
                        && DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidBeginTime)) < time
                        && time < DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidEndTime)))
                    {
                        // IsHolidayEnable 1 allows any day, 0 allows only dates absent from
                        // holidayList, and any other value rejects the scheme.
                        return (s.PriceScheme.IsHolidayEnable == 1 ||
                                (s.PriceScheme.IsHolidayEnable == 0 && !holidayList.Contains(time.ToString("yyyy-MM-dd"))));
                    }
                }
                return false;
            }).OrderByDescending(s => s.PriceScheme.AuditTime).ToList();
        }
        #endregion

        #region 加入订单
        /// <summary>
        /// 加入订单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="p"></param>
        /// <param name="dishNum"></param>
        /// <param name="createdBy">用户编号</param>
        /// <returns></returns>
        public static OrderDishViewModel OrderOneDish(DishPriceModel model, DishUnitModel p, decimal dishNum, int createdBy)
        {
            // A fresh undone line created by the given user; weight-confirm state starts as
            // waiting when the dish requires weighing, otherwise as not needed, and pricing and
            // quantity are filled in by DishPriceLogicBiz afterwards.
            OrderDishViewModel dish = new OrderDishViewModel()
            {
                CreatedOn = DateTime.MinValue,
                DishRequestList = new List<OrderDishRequestMappingInfo>(),
                DishPortions = p.PortionsName,
                DishReminderDate = DateTime.MinValue,
                OrderDishStatus = (int)OrderDishStatusType.Undone,
                DishSerial = model.Dish.DishSerial,
                DishName2 = model.Dish.DishName2,
                CreatedBy = createdBy,
                IsDoneOrder = false,
                OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>(),
                IsTakeOut = 0,
                StatusCode = 1,
                DishTypeId = (int)model.Dish.DishTypeId,
                IsTemporary = model.Dish.IsTemporary == 1,
                IsConfirmWeight = model.Dish.IsConfirmWeight == (int)YesOrNo.Yes ? (int)BusinessLogicCommon.Enums.OrderDishConfirmWeightType.WaitConfirmWeigh : (int)BusinessLogicCommon.Enums.OrderDishConfirmWeightType.NotNeedConfirmWeight
            };
            // The callee takes the line by ref as IOrderDishData, which needs a variable of that
            // interface type; the weight rounding rule is looked up for this line with a null
            // second argument, and rate-discount permissions come from order and dining settings.
            IOrderDishData orderDish = dish;
            DishPriceLogicBiz.OrderOneDish(ref orderDish, model, p, dishNum,
                                        OrderBiz.Instance.GetOrderDishWeightRoundRule(dish, null), OrderBiz.Instance.IsAllowRateDiscount,
                                        BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount);
            return dish;
        }
        /// <summary>
        /// 加入订单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="p"></param>
        /// <param name="dishNum"></param>
        /// <returns></returns>
        public static OrderDishViewModel OrderOneDish(DishPriceModel model, DishUnitModel p, decimal dishNum)
        {
            // Same as the overload above, with the creator taken from the current service
            // context's staff id.
            return OrderOneDish(model, p, dishNum, (int)ServiceContext.Current.User.StaffId);
        }
        /// <summary>
        /// 去除暂停销售菜品
        /// </summary>
        /// <param name="listDishes">菜品订单列表</param>
        /// <param name="removeSubPackageDish">是否移除子菜，默认为true</param>
        public static void RemoveNotSaleDishes(List<OrderDishViewModel> listDishes, bool removeSubPackageDish = true)
        {
            //移除已经暂停销售的菜品
            List<DishPriceModel> dishesView = FindDishPriceViewList(null, TableTypeDishPriceType.Price1, RMSDateTime.Now, false, 0, 0);
            // Lines to drop are collected first and removed after each loop, because removing from
            // listDishes inside its own foreach would throw.
            List<OrderDishViewModel> removeDishes = new List<OrderDishViewModel>();
            // Portion records used to let temporary dishes pass when their portion exists here
            // even if no price unit matches it.
            List<DishPortionsInfo> dishPortions = DishDealBiz.Instance.FindDishPortionsList();
            // First pass: package child lines are skipped here and judged through their main
            // package line.
            foreach (var dish in listDishes)
            {
                if (dish.IsPackageDishChild)
                {
                    continue;
                }

                //主菜已经暂停销售（移除）
                var findDish = DishBiz.Instance.GetDish(dish.DishId);
                // A line survives only if its dish id appears among the current price views with a
                // unit matching its portion, or, for a temporary dish, a known portion; otherwise
                // it goes, and a main package line takes all its child lines with it.
                if (!dishesView.Exists(o => o.Dish.DishId == dish.DishId && o.Units.Exists(u => u.PortionsId == dish.DishPortionsId || (dish.IsTemporary && dishPortions.Exists(m => m.DishPortionsId == dish.DishPortionsId)))))
                {
                    removeDishes.Add(dish);
                    if (dish.IsMainPackage)
                    {
                        removeDishes.AddRange(listDishes.GetPackageChildDishes(dish.OrderDishId));
                    }
                    continue;
                }

                //套菜套餐
                if (dish.IsMainPackage)
                {
                    // For a package whose main dish still sells, the first failing child marks the
                    // whole package (main plus children) for removal.
                    var packageDishes = listDishes.GetPackageChildDishes(dish.OrderDishId);
                    bool isSaleOut = false;
                    foreach (var sub in packageDishes)
                    {
                        // Fixed packages check each child against the price views; other package
                        // categories check the child against the package definition, and only when
                        // removeSubPackageDish is true, so with false those children are never
                        // checked in this pass.
                        if (findDish.PackageCategory == (int)PackageCategoryType.Normal) //固定套餐
                        {
                            if (!dishesView.Exists(o => o.Dish.DishId == sub.DishId && (o.Units.Exists(u => u.PortionsId == sub.DishPortionsId) || (sub.IsTemporary && dishPortions.Exists(m => m.DishPortionsId == sub.DishPortionsId)))))
                            {
                                //子菜已经暂停销售
                                isSaleOut = true;
                                break;
                            }
                        }
                        else if (removeSubPackageDish) //商品和套餐
                        {
                            if (!DishPackageBiz.Instance.IsExistsPageDish(sub.DishId, sub.DishPortionsId, sub.PackageDishId, sub.ReplacePackageDishId))
                            {
                                //子菜已经暂停销售
                                isSaleOut = true;
                                break;
                            }
                        }
                    }

                    if (isSaleOut)
                    {
                        removeDishes.Add(dish);
                        removeDishes.AddRange(packageDishes);
                    }
                }
            }

            foreach (var dish in removeDishes)
            {
                listDishes.Remove(dish);
            }

            // The list is reused for the second pass, which checks sold-out stock instead of price
            // availability.
            removeDishes.Clear();

            //移除已经图形估清的菜品
            CheckSaleOut check = new CheckSaleOut();
            foreach (var dish in listDishes)
            {
                if (dish.IsPackageDishChild)
                {
                    continue;
                }

                // The main line is checked and consumes stock even when it is a package; its
                // children are then checked as well.
                bool isSaleOut = check.IsSaleOut(dish);
                if (isSaleOut)
                {
                    removeDishes.Add(dish);
                    if (dish.IsMainPackage)
                    {
                        removeDishes.AddRange(listDishes.GetPackageChildDishes(dish.OrderDishId));
                    }
                }

                //套菜套餐
                if (dish.IsMainPackage)
                {
                    // Children are checked in order and the loop stops at the first sold-out
                    // child, so later children consume no stock.
                    var packageDishes = listDishes.GetPackageChildDishes(dish.OrderDishId);
                    isSaleOut = false;
                    foreach (var sub in packageDishes)
                    {
                        isSaleOut = check.IsSaleOut(sub);
                        if (isSaleOut)
                        {
                            break;
                        }
                    }

                    if (isSaleOut)
                    {
                        removeDishes.Add(dish);
                        removeDishes.AddRange(packageDishes);
                    }
                }
            }

            // A line can be listed twice when both the main package and a child fail; List.Remove
            // returns false for an item already gone, so repeats have no further effect.
            foreach (var dish in removeDishes)
            {
                listDishes.Remove(dish);
            }
        }

        #region 内部类
        /// <summary>
        /// 估清检测
        /// </summary>
        internal class CheckSaleOut
        {
            List<DishSaleOutModel> _saleOutDishes = new List<DishSaleOutModel>();
            /// <summary>
            /// Sold-out records loaded once per instance in the constructor; IsSaleOut lowers their
            /// Num as it accepts lines, so one instance should be used for one pass over an order.
            /// </summary>
            List<DishSaleOutInfo> _listSaleOutDishes = new List<DishSaleOutInfo>();
            List<DishSaleOutPortionsInfo> _listSaleOutPortionsDishes = new List<DishSaleOutPortionsInfo>();

            public CheckSaleOut()
            {
                _listSaleOutDishes = DishSaleOutBiz.Instance.FindSaleOutAllList();
                _listSaleOutPortionsDishes = DishSaleOutBiz.Instance.FindAllDishSaleOutPortions();
            }

            /// <summary>
            /// 是否图形估清
            /// </summary>
            /// <param name="dish"></param>
            /// <returns></returns>
            public bool IsSaleOut(OrderDishViewModel dish)
            {
                // Dishes with no sold-out record are always sellable and consume nothing.
                var findSaleOut = _listSaleOutDishes.Find(o => o.DishId == dish.DishId);
                if (findSaleOut == null)
                {
                    return false; //没有找到
                }

                // SaleOutType 1 rejects the dish regardless of quantity.
                if (findSaleOut.SaleOutType == 1)
                {
                    return true; //全部估清
                }

                // Works out the quantity the line needs: 1 for a weighed dish still waiting for
                // weight confirmation, the real quantity when portions are not tracked or no
                // portion record matches, and real quantity times the portion factor otherwise.
                decimal dishNum = dish.RealDishNum;
                if (findSaleOut.IsWeight == 1 && dish.IsConfirmWeight > (int)BusinessLogicCommon.Enums.OrderDishConfirmWeightType.NotNeedConfirmWeight)
                {
                    dishNum = decimal.One;
                }
                else if (findSaleOut.IsPortions == 0)
                {
                    dishNum = dish.RealDishNum;
                }
                else
                {
                    var portion = _listSaleOutPortionsDishes.Find(o => o.DishId == dish.DishId && o.DishPortionsId == dish.DishPortionsId);
                    if (portion != null)
                    {
                        // E.g. RealDishNum 2 and portion Num 1.5 need 3; under PortionsMode 2 an
                        // AvailableNum of 2.5 rejects the line at once, and AvailableNum itself is
                        // never lowered here.
                        dishNum = dish.RealDishNum * portion.Num;

                        if (findSaleOut.PortionsMode == 2) //分量模式
                        {
                            if (dishNum > portion.AvailableNum)
                            {
                                return true; //分量不足
                            }
                        }
                    }
                    else
                    {
                        dishNum = dish.RealDishNum;
                    }
                }

                // Remaining Num 10 against a need of 3 accepts the line and leaves 7 for later
                // lines; a need larger than what remains rejects it without changing Num.
                if (findSaleOut.Num < dishNum)
                {
                    return true; //检测到估清
                }
                else
                {
                    findSaleOut.Num -= dishNum;
                }

                return false;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Alternative score path: points come from the permitted payment money reduced by the
        /// payable amount that did not come from eligible dishes, with no per-dish rules, no
        /// flooring, no payment scaling and no birthday multiplier.
        /// </summary>
        private static decimal CalculateMemberScoreV2(MemScoreStrategyDTO scoreStrategy, ConsumptionInfo consumption,
            List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes, List<DishViewModel> baseDishes,
            List<PaymentPatternInfo> basePaymentPatterns, MemberCardViewModel card)
        {
            decimal score = default(decimal);
            try
            {
                // Any missing strategy, consumption, dish, base-dish or payment list, or a
                // non-positive member card id, yields zero.
                if (scoreStrategy == null || scoreStrategy.MemScoreStrategy == null || consumption == null ||
                    consumption.MemberCardId <= 0 || dishes == null || baseDishes == null || payments == null)
                {
                    return score;
                }

                //计算可积分的支付金额
                decimal scorePaymentMoney = default(decimal);
                //排除使用会员赠送金支付
                if (scoreStrategy.MemScoreStrategy.IsExcludeMemberGiveMoney == (int)YesOrNo.Yes)
                {
                    // Payments whose type is listed in MemStrategyPaymentPatterns never count;
                    // when gift money is excluded, member-card payments count only their
                    // PrincipalAmount, otherwise every counted payment adds its full PaymentMoney.
                    scorePaymentMoney = payments.FindAll(o => !scoreStrategy.MemStrategyPaymentPatterns.Exists(t => t.PaymentPatternId == o.PaymentTypeId)).Sum(o => o.PaymentTypeId == (int)PaymentPatternType.MemberCard ? o.PrincipalAmount : o.PaymentMoney);
                }
                else
                {
                    scorePaymentMoney = payments.FindAll(o => !scoreStrategy.MemStrategyPaymentPatterns.Exists(t => t.PaymentPatternId == o.PaymentTypeId)).Sum(o => o.PaymentMoney);
                }
                LogUtil.Debug("计算订单会员积分V2，允许积分的结算方式金额:" + scorePaymentMoney.ToString());

                //过滤特价菜和赠菜
                dishes = dishes.FindAll(o => o.DishProperty != (int)DishProperty.SpecialDish && o.IsFreeDish != (int)YesOrNo.Yes);

                // Joining to base dishes drops order lines with no matching dish record and
                // supplies the dish type id; special-price and free lines were already removed
                // just above.
                var allowDishes = (from d in dishes
                                   from b in baseDishes
                                   where d.DishId == b.Dish.DishId
                                   select new ScoreCalculateDishModel
                                   {
                                       DishId = d.DishId,
                                       UnitId = d.DishPortionsId,
                                       DishTypeId = (int)b.Dish.DishTypeId,
                                       DishAmount = d.DishSaleAmount,
                                       PriceType = d.PriceType
                                   }).ToList();

                decimal allowTotalDishAmount = allowDishes.Sum(o=>o.DishAmount);

                LogUtil.Debug("计算订单会员积分V2，允许积分的商品金额:" + allowTotalDishAmount.ToString());

                // E.g. counted payments 100, NeedPayAmount 120 and eligible dishes 90 give 100 -
                // (120 - 90) = 70; zero or less returns zero.
                decimal denominator = scorePaymentMoney - (consumption.NeedPayAmount - allowTotalDishAmount);
                if (denominator <= decimal.Zero)
                {
                    return decimal.Zero;
                }

                //按消费金额范围取规则
                var scoreDetail = scoreStrategy.MemScoreStrategyDetails.OrderByDescending(o => o.ScoreMoney).ToList().Find(o => consumption.ConsumptionAmount >= o.ScoreMoney);
                if (scoreDetail != null && scoreDetail.ScoreRate > decimal.Zero)
                {

                    #region 计算基础积分
                    // With 70 and a rule of 1 point per 10 spent this gives 7, kept fractional; a
                    // zero ExpendMoney throws, and the catch below logs it and returns zero.
                    score = (denominator / scoreDetail.ExpendMoney) * scoreDetail.AwardScore;
                    LogUtil.Debug("计算订单会员积分V2，最终积分:" + score.ToString());
                    return score;


                    #endregion
                }

                return score;
            }
            catch (Exception ex)
            {
                LogUtil.Error("计算订单积分V2异常", ex);
            }
            return score;
        }

        /// <summary>
        /// 计算消费的出可获得积分
        /// </summary>
        /// <param name="scoreStrategy">积分规则</param>
        /// <param name="consumption">订单记录</param>
        /// <param name="payments">订单的结算方式</param>
        /// <param name="dishes">订单的菜品列表</param>
        /// <param name="baseDishes">全部的菜品资料</param>
        /// <param name="basePaymentPatterns">全部的结算方式资料</param>
        /// <param name="card">会员卡资料</param>
        /// <returns></returns>
        public static decimal CalculateMemberScore(MemScoreStrategyDTO scoreStrategy, ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes, List<DishViewModel> baseDishes, List<PaymentPatternInfo> basePaymentPatterns, MemberCardViewModel card)
        {
            // Cards that are missing or not allowed to score get zero before any strategy is read,
            // on both paths.
            if (card == null || !card.AllowScore)
            {
                return 0.00m;
            }
            // When the config flag is on, the V2 path is used.
            if(ConfigUtil.IsCalcScoreCeiling)
                return CalculateMemberScoreV2(scoreStrategy, consumption, payments, dishes, baseDishes, basePaymentPatterns, card);

            // Collects a readable trace of each step, written to the debug log at the end together
            // with the consumption id.
            StringBuilder sb = new StringBuilder();
            decimal score = 0.00m;
            if (scoreStrategy == null || scoreStrategy.MemScoreStrategy == null || consumption == null || consumption.MemberCardId <= 0)
            {
                return score;
            }

            //先过滤出没有赠菜的菜品列表
            dishes = dishes.FindAll(o => o.DishProperty != (int)DishProperty.SpecialDish && o.IsFreeDish != (int)YesOrNo.Yes);

            #region 计算消费的出可获得积分
            //1.计算除去不计算积分的商品总金额外的消费金额	
            var dishList = (from d in dishes
                            from b in baseDishes
                            where d.DishId == b.Dish.DishId
                            select new ScoreCalculateDishModel
                            {
                                DishId = d.DishId,
                                UnitId = d.DishPortionsId,
                                DishTypeId = (int)b.Dish.DishTypeId,
                                DishAmount = d.DishSaleAmount,
                                PriceType = d.PriceType
                            }).ToList();

            // Taken before the strategy's exclusions, so special-price, temporary and non-scoring
            // dishes still count in this total but earn nothing below; the difference stays out of
            // scoreDishAmount.
            decimal allowTotalDishAmount = dishList.Sum(o => o.DishAmount);
            if (scoreStrategy.MemScoreStrategy.IsExcludeSpecialdish == (int)YesOrNo.Yes)
            {
                dishList = dishList.FindAll(o => o.PriceType != (int)BusinessLogicCommon.Enums.OrderDishPriceType.Special);
            }

            if (scoreStrategy.MemScoreStrategy.IsExcludeTempdish == (int)YesOrNo.Yes)
            {
                dishList = (from d in dishList
                            from b in baseDishes
                            where d.DishId == b.Dish.DishId && b.Dish.IsTemporary != (int)YesOrNo.Yes
                            select d).ToList();
            }

            dishList = (from d in dishList
                        from b in baseDishes
                        where d.DishId == b.Dish.DishId && b.Dish.AllowScore == (int)YesOrNo.Yes
                        select d).ToList();

            decimal scoreDishAmount = 0.0m;
            decimal allScore = 0.0000m;
            // Each dish amount starts in the base-rule pool and leaves it when a dish rule or
            // dish-type rule awards points; in the combined mode a matching dish rule wins and
            // skips the type rule.
            foreach (ScoreCalculateDishModel dish in dishList)
            {
                scoreDishAmount += dish.DishAmount;
                //按菜品积分兑换
                if (scoreStrategy.MemScoreStrategy.ScoreDetailType == (int)ScoreDetailType.DishScoreRate ||
                    scoreStrategy.MemScoreStrategy.ScoreDetailType == (int)ScoreDetailType.DishAndDishTypeScore)
                {

                    //按菜品决定积分比例

                    var scoreDetail =
                        scoreStrategy.MemScoreStrategyDishes.OrderByDescending(o => o.ScoreMoney).ToList().Find(
                            o => consumption.ConsumptionAmount >= o.ScoreMoney && o.ItemType == (int)ScoreDetailType.DishScoreRate &&
                                 o.ItemId == dish.DishId && o.UnitId == dish.UnitId);
                    if (scoreDetail != null && scoreDetail.ScoreRate > decimal.Zero)
                    {
                        // Per-dish points use the matching rule with the highest threshold not
                        // above ConsumptionAmount; e.g. amount 30 with 2 points per 10 gives 6.
                        decimal dishScore = dish.DishAmount * scoreDetail.AwardScore / scoreDetail.ExpendMoney;
                        allScore += dishScore;
                        sb.Append("商品[ID:" + dish.DishId + ",amt:" + dish.DishAmount + "]积分:" +dishScore.ToString()+";");
                        scoreDishAmount -= dish.DishAmount;
                        continue;
                    }
                }


                //按菜品组兑换
                if (scoreStrategy.MemScoreStrategy.ScoreDetailType == (int)ScoreDetailType.GoodsTypeScoreRate ||
                    scoreStrategy.MemScoreStrategy.ScoreDetailType == (int)ScoreDetailType.DishAndDishTypeScore)
                {

                    //按菜品组决定积分比例
                    var scoreDetail =
                        scoreStrategy.MemScoreStrategyDishes.OrderByDescending(o => o.ScoreMoney).ToList().Find(
                            o => consumption.ConsumptionAmount >= o.ScoreMoney && o.ItemType == (int)ScoreDetailType.GoodsTypeScoreRate &&
                                 o.ItemId == dish.DishTypeId);
                    if (scoreDetail != null && scoreDetail.ScoreRate > decimal.Zero)
                    {
                        decimal dishScore = dish.DishAmount * scoreDetail.AwardScore / scoreDetail.ExpendMoney;
                        allScore += dishScore;
                        sb.Append("商品[ID:" + dish.DishId + ",amt:" + dish.DishAmount + "]积分:" + dishScore.ToString() + ";");
                        scoreDishAmount -= dish.DishAmount;

                    }
                }
            }


            // Dish and type points are summed and floored once, before the base rule adds its own
            // floored points.
            score = Math.Floor(allScore);
            sb.Append("取最小整数;目前总积分:"+score.ToString()+";");

            //加上剩下的不需要计算积分的菜品金额
            scoreDishAmount += consumption.NeedPayAmount - allowTotalDishAmount;

            //2.计算基础积分
            //按消费金额范围取规则
            var scoreDetail2 = scoreStrategy.MemScoreStrategyDetails.OrderByDescending(o => o.ScoreMoney).ToList().Find(o => consumption.ConsumptionAmount >= o.ScoreMoney);
            if (scoreDetail2 != null && scoreDetail2.ScoreRate > decimal.Zero)
            {
                if (scoreDishAmount < 0)
                {
                    // E.g. eligible dishes 100, a 30 dish scored 6, so 70 remains; NeedPayAmount
                    // 90 makes it 70 + (90 - 100) = 60, and 1 point per 10 adds 6 for 12; a
                    // remainder of -20 would subtract 2 instead.
                    score -= Math.Floor(Math.Abs(scoreDishAmount) * scoreDetail2.AwardScore / scoreDetail2.ExpendMoney);
                }
                else
                {
                    score += Math.Floor(Math.Abs(scoreDishAmount) * scoreDetail2.AwardScore / scoreDetail2.ExpendMoney);
                }
            }
            sb.Append("减去不允许积分的商品金额;目前总积分:" + score.ToString() + ";");


            //计算最终的结算方式积分
            if (scoreStrategy.MemScoreStrategy.IsExcludeMemberGiveMoney == (int)YesOrNo.Yes)
            {
                //会员储值金+会员赠送金
                if (scoreStrategy.MemScoreStrategy.IsLimitPayway == (int)YesOrNo.Yes)
                {
                    //只限指定结算方式
                    //当消费单结算方式中不包含储值金，或者全额支付结算方式时：会员消费计算积分会员所消费的金额中减去会员储值金所支 付的现金金额，其中所剩余的金额积分。
                    //当消费单结算方式中只包含储值金，或者全额支付结算方式时：会员消费计算积分会员所消费的金额中减去会员储值金所支 付的现金金额及会员赠送金金额，其中所剩余的金额积分。									
                    decimal scorePaymentMoney = payments.FindAll(o => !scoreStrategy.MemStrategyPaymentPatterns.Exists(t => t.PaymentPatternId == o.PaymentTypeId)).Sum(o => o.PaymentTypeId == (int)PaymentPatternType.MemberCard ? o.PrincipalAmount : o.PaymentMoney);
                    if (consumption.NeedPayAmount > decimal.Zero)
                    {
                        // E.g. 12 points, card payment 70 of which 50 is principal, cash 20,
                        // NeedPayAmount 90: 12 × 70 / 90 ≈ 9.33, and the result is not floored
                        // again; a NeedPayAmount of zero or less leaves points unchanged.
                        score = scorePaymentMoney * score / consumption.NeedPayAmount;
                    }
                }
                else
                {
                    //计算所有结算方式，排出会员赠送金
                    decimal scorePaymentMoney = payments.Sum(o => o.PaymentTypeId == (int)PaymentPatternType.MemberCard ? o.PrincipalAmount : o.PaymentMoney);
                    if (consumption.NeedPayAmount > decimal.Zero)
                    {

                        score = scorePaymentMoney * score / consumption.NeedPayAmount;
                    }
                }
            }
            else
            {
                //会员余额
                if (scoreStrategy.MemScoreStrategy.IsLimitPayway == (int)YesOrNo.Yes)
                {
                    //仅除指定结算方式	
                    decimal scorePaymentMoney = payments.FindAll(o => !scoreStrategy.MemStrategyPaymentPatterns.Exists(t => t.PaymentPatternId == o.PaymentTypeId)).Sum(o => o.PaymentMoney);
                    if (consumption.NeedPayAmount > decimal.Zero)
                    {
                        score = scorePaymentMoney * score / consumption.NeedPayAmount;
                    }
                }
            }
            sb.Append("计算限结算方式;目前总积分:" + score.ToString() + ";");


            #region 生日积分倍数
            if (scoreStrategy.MemScoreStrategy.IsEnableBirthday == (int)YesOrNo.Yes)
            {
                if (card.Birthday != null)
                {
                    DateTime birthDate = card.Birthday.Value;
                    // Birthdays on or before 1920-01-01 are ignored, so no multiplier is applied.
                    if (birthDate.Date > new DateTime(1920, 1, 1))
                    {
                        DateTime now = RMSDateTime.Now;
                        bool isDoubleScore = false;
                        if (scoreStrategy.MemScoreStrategy.BirthdayRange == 1)
                        {
                            //当天生日
                            if (now.Month == birthDate.Month && now.Day == birthDate.Day)
                            {
                                isDoubleScore = true;
                            }
                        }
                        else if (scoreStrategy.MemScoreStrategy.BirthdayRange == 2)
                        {
                            //当周生日

                            int todayWeek = (int)now.DayOfWeek;
                            if (todayWeek == 0)
                            {
                                todayWeek = 7;
                            }
                            DateTime startDate = now.AddDays(1 - todayWeek).Date;
                            DateTime endDate = startDate.AddDays(6).Date;

                            try
                            {
                                // The birthday is placed in the current year; 29 February in a
                                // non-leap year throws, is logged, and no multiplier is applied.
                                DateTime birthDayDate = new DateTime(now.Year, birthDate.Month, birthDate.Day);
                                if (startDate <= birthDayDate && birthDayDate <= endDate)
                                {
                                    isDoubleScore = true;
                                }
                            }
                            catch
                            {
                                LogUtil.Error("生日日期错误，本年可能没有润月");
                            }
                        }
                        else if (scoreStrategy.MemScoreStrategy.BirthdayRange == 3)
                        {
                            //当月生日
                            if (now.Month == birthDate.Month)
                            {
                                isDoubleScore = true;
                            }
                        }

                        // Range 1 needs the same month and day, 2 the same Monday-to-Sunday week,
                        // 3 the same month; any other range value never applies the multiplier.
                        if (isDoubleScore)
                        {
                            //双倍积分
                            score = score * (decimal)scoreStrategy.MemScoreStrategy.BirthdayMultiple;
                        }
                    }

                }
            }
            sb.Append("计算生日积分倍数;目前总积分:" + score.ToString() + ";");

            #endregion


            LogUtil.Debug($"消费单ID:{consumption.ConsumptionId}计算最终积分:{score},计算逻辑:[{sb.ToString()}]");
            // Negative totals, possible after the base rule subtracts, are returned as zero;
            // positive totals may be fractional after payment scaling and the birthday multiplier.
            return score < decimal.Zero ? decimal.Zero : score;
            #endregion
        }

        /// <summary>
        /// 商品信息
        /// </summary>
        internal class ScoreCalculateDishModel
        {
            /// <summary>
            /// 商品编号
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 规格编号
            /// </summary>
            public int UnitId { get; set; }

            /// <summary>
            /// 商品类型编号
            /// </summary>
            public int DishTypeId { get; set; }

            /// <summary>
            /// 商品金额
            /// </summary>
            public decimal DishAmount { get; set; }

            /// <summary>
            /// 商品价格类型
            /// </summary>
            public int PriceType { get; set; }
        }
    }
}
