/*
 * Recomputes the money totals and summary statuses of an order made of one order record, its fee
 * rows and its dish rows. The constructor wraps the three parts, and the Key attributes fix their
 * MessagePack field order. CalcAllAmount runs two phases in order. CalcOrderItemsAmount rebuilds
 * origin amounts from quantity and price, folds feeding, cooking and box rows into their dish and
 * folds child rows into their set meal. RecalculateOrderAmount then sums the rows into order-level
 * fields. CalcOrderFeesAmount and CalcItemsAmount derive per-row actual, income and profit figures
 * from promo amounts already on the rows, and every method changes the rows and the order in
 * place.
 */
using Mapster;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    [GenerateMapper]
    public partial class OrderModel
    {
        /// <summary>
        /// MessagePack builds instances through this constructor and passes keys 0, 1 and 2 in
        /// parameter order.
        /// </summary>
        [SerializationConstructor]
        public OrderModel(OrderData order
            , List<OrderFeeData> orderFees
            , List<OrderItemData> orderItems)
        {
            Order = order;
            // Null lists become empty lists, so the loops and LINQ queries over OrderFees and
            // OrderItems run over nothing instead of throwing.
            OrderFees = orderFees ?? [];
            OrderItems = orderItems ?? [];
        }

        #region 订单

        /// <summary>
        /// Each Key index must keep matching its constructor parameter position, or MessagePack
        /// cannot read back data written with the old layout.
        /// </summary>
        [Key(0)]
        public OrderData Order { get; private set; }

        #endregion

        #region 收费项目

        [Key(1)]
        public List<OrderFeeData> OrderFees { get; private set; }

        #endregion 收费项目

        #region 菜品项目

        [Key(2)]
        public List<OrderItemData> OrderItems { get; private set; }

        #endregion 菜品项目

        #region 属性

        /// <summary>
        /// 是否外卖
        /// </summary>
        public bool IsTakeout
        {
            get
            {
                // Only this property guards against a null Order; the calculation methods read and
                // write Order directly.
                if (Order == null)
                {
                    return false; // 或者根据实际需求决定默认值
                }

                // Only these two order properties count as takeout, and any other value yields
                // false.
                if (Order.OrderProperty == OrderPropertyType.ThirdTakeout ||
                    Order.OrderProperty == OrderPropertyType.PDWakeout)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// 用Emit方式快速复制整个订单
        /// </summary>
        /// <returns></returns>
        public OrderModel DeepClone()
        {
            // The new model is built from whatever ObjectCopyUtil.DeepCloneByEmit returns for each
            // part, so the constructor's null-to-empty rule applies to the result too.
            return new OrderModel(
                ObjectCopyUtil.DeepCloneByEmit(Order),
                ObjectCopyUtil.DeepCloneByEmit(OrderFees),
                ObjectCopyUtil.DeepCloneByEmit(OrderItems));
        }

        /// <summary>
        /// 重算所有金额
        /// </summary>
        internal void CalcAllAmount()
        {
            //计算菜品项目金额
            CalcOrderItemsAmount();
            //计算订单金额字段
            RecalculateOrderAmount();
        }

        /// <summary>
        /// 刷新计算订单金额字段
        /// </summary>
        internal void RecalculateOrderAmount()
        {
            //菜品金额集计
            var summaryProfitItems = OrderItems.Where(z => z.IsSummaryProfit);

            // Every total is reset before summing, so running this twice gives the same result.
            Order.PrepareAmount = decimal.Zero;
            Order.FinalTaxAmount = decimal.Zero;
            Order.ItemActualAmount = decimal.Zero;
            Order.ItemIncomeAmount = decimal.Zero;
            Order.ItemOriginSaleAmount = decimal.Zero;
            Order.ItemPromoAmount = decimal.Zero;
            Order.ItemTotalPromoAmount = decimal.Zero;
            Order.OriginalTaxAmount = decimal.Zero;
            Order.PresentAmount = decimal.Zero;
            Order.ReturnDishAmount = decimal.Zero;
            Order.ItemPayPromoAmount = decimal.Zero;
            Order.PaidAmount = decimal.Zero;
            Order.OverflowIncomeAmount = decimal.Zero;
            Order.ServiceIncomeAmount = decimal.Zero;
            // The service-fee detail passed to RefreshExtra is rebuilt from the current ServiceFee
            // rows on every call, holding only each row's FeeTypeName and OriginAmount.
            Order.RefreshExtra(new ServiceFeeExtraVModel()
            {
                FeeList = OrderFees.Where(z => z.FeeType == OrderFeeType.ServiceFee)
                    .Select(z => new ServiceFeeExtraVModelDetail()
                    { FeeName = z.FeeTypeName, OriginAmount = z.OriginAmount }).ToList()
            });

            // Only IsSummaryProfit rows enter these totals. Tax is rounded per row before summing:
            // two rows with rate 0.06 and income 10.25 each give 0.615, rounded to 0.62, so the
            // total is 1.24 rather than 1.23. summaryProfitItems is a deferred query, so it is
            // evaluated again at the order-type check below.
            foreach (var item in summaryProfitItems)
            {
                //税额(营收额汇总)
                Order.FinalTaxAmount +=
                    Math.Round(item.TaxRate * item.TotalIncomeAmount, 2, MidpointRounding.AwayFromZero);

                Order.ItemActualAmount += item.TotalActualAmount; //菜品实收汇总
                // The row's own service income and its sub-items' service income are taken out of
                // item income and added to ServiceIncomeAmount below, so TotalIncomeAmount counts
                // them once.
                Order.ItemIncomeAmount += item.TotalIncomeAmount - item.ServiceIncomeAmount - item.SubitemServiceIncomeAmount; //income菜品
                Order.ItemOriginSaleAmount += item.TotalOriginAmount; //菜品原价汇总
                Order.ItemPromoAmount += item.TotalPromoAmount; //菜品优惠汇总
                Order.ItemTotalPromoAmount += item.TotalSumPromoAmount; //菜品合计优惠汇总

                //税额(原税价基准)
                Order.OriginalTaxAmount += Math.Round(item.TaxRate * item.TotalOriginAmount, 2, MidpointRounding.AwayFromZero);
                Order.PresentAmount += item.PresentAmount;
                Order.ServiceIncomeAmount += (item.ServiceIncomeAmount + item.SubitemServiceIncomeAmount);
            }

            // Pay promo is summed over every row, not just summary rows, but skips returned rows
            // and set-meal main rows, so a set meal contributes only through its other rows.
            foreach (var item in OrderItems)
            {
                if (item.IsReturn != 1 && item.PackageFlag != OrderDishPackageFlag.Main)
                {
                    Order.ItemPayPromoAmount += item.ItemPayPromoAmount;
                }
            }

            // These service totals are zeroed just before the fee loop. ServiceIncomeAmount is not
            // reset here because it already holds the item service income from the loop above, and
            // fee income is added on top.
            Order.ServiceActualAmount = decimal.Zero; //服务实收汇总
            Order.ServiceOriginAmount = decimal.Zero; //服务原价汇总
            Order.ServicePromoAmount = decimal.Zero; //服务优惠汇总
            Order.ServicePayPromoAmount = decimal.Zero; //服务支付优惠汇总
            Order.ServiceTotalPromoAmount = decimal.Zero; //服务合计优惠汇总

            if (OrderFees != null)
            {
                foreach (var item in OrderFees)
                {
                    Order.ServiceActualAmount += item.ActualAmount; //服务实收汇总
                    Order.ServiceIncomeAmount += item.IncomeAmount; //收入(服务费)
                    Order.ServiceOriginAmount += item.OriginAmount;
                    Order.ServicePromoAmount += item.PromoAmount; //服务优惠汇总
                    Order.ServicePayPromoAmount += item.PayPromoAmount;
                    Order.ServiceTotalPromoAmount += item.TotalPromoAmount; //合计(服务费)
                    // Deposit fees feed PrepareAmount with their origin amount and are still
                    // counted in every service total above.
                    if (item.FeeType == OrderFeeType.DepositFee)
                    {
                        Order.PrepareAmount += item.OriginAmount;
                    }
                }
            }

            // Worked example: item origin 100, item promo 10, service origin 20, service promo 0
            // give TotalOriginAmount 120, TotalPromoAmountExcludeOther 10 and TotalActualAmount
            // 110.
            Order.TotalIncomeAmount = Order.ItemIncomeAmount + Order.ServiceIncomeAmount; //收入
            Order.TotalOriginAmount = Order.ItemOriginSaleAmount + Order.ServiceOriginAmount; //原价金额
            Order.TotalPromoAmountExcludeOther = Order.ServicePromoAmount + Order.ItemPromoAmount; //优惠金额
            // Pay promos raise TotalPromoAmount but are left out of TotalPromoAmountExcludeOther,
            // so they never lower TotalActualAmount.
            Order.TotalPromoAmount = Order.TotalPromoAmountExcludeOther + Order.ItemPayPromoAmount + Order.ServicePayPromoAmount; //优惠金额
            Order.TotalActualAmount = Order.TotalOriginAmount - Order.TotalPromoAmountExcludeOther; //实收金额

            // OverflowIncomeAmount stays at the zero set above unless income exceeds actual;
            // income 115 against actual 110 gives 5.
            if (Order.TotalIncomeAmount > Order.TotalActualAmount)
            {
                Order.OverflowIncomeAmount = Order.TotalIncomeAmount - Order.TotalActualAmount;
            }

            //计算确认称重状态
            Order.DishConfirmWeightStatus = OrderDishConfirmWeightStatus.None;
            // If any row still waits for its weight, one confirmed row makes the order
            // PartConfirmWeight. With no waiting rows, any confirmed row makes it AllConfirmWeight.
            // Otherwise the status stays None.
            if (OrderItems.Any(z => z.ConfirmWeightStatus is OrderDishConfirmWeightType.WaitConfirmWeigh or OrderDishConfirmWeightType.NeedManualConfirmWeight))
            {
                if (OrderItems.Any(z => z.ConfirmWeightStatus == OrderDishConfirmWeightType.HasConfirmWeigh))
                {
                    Order.DishConfirmWeightStatus = OrderDishConfirmWeightStatus.PartConfirmWeight;
                }
                else
                {
                    Order.DishConfirmWeightStatus = OrderDishConfirmWeightStatus.ConfirmWeight;
                }
            }
            else if (OrderItems.Any(z => z.ConfirmWeightStatus == OrderDishConfirmWeightType.HasConfirmWeigh))
            {
                Order.DishConfirmWeightStatus = OrderDishConfirmWeightStatus.AllConfirmWeight;
            }

            //计算待叫号
            Order.DishWaitCallStatus = OrderDishWaitCallStatus.None;
            // IsCallUp 1 marks a row held for calling and 2 a row already called. With held rows,
            // one called row makes the order PartCalled, otherwise it is WaitCall. With no held
            // rows, any called row makes it AllCalled, and otherwise it stays None.
            if (OrderItems.Any(z => z.IsCallUp == 1))
            {
                if (OrderItems.Any(z => z.IsCallUp == 2))
                {
                    Order.DishWaitCallStatus = OrderDishWaitCallStatus.PartCalled;
                }
                else
                {
                    Order.DishWaitCallStatus = OrderDishWaitCallStatus.WaitCall;
                }
            }
            else if (OrderItems.Any(z => z.IsCallUp == 2))
            {
                Order.DishWaitCallStatus = OrderDishWaitCallStatus.AllCalled;
            }

            // Returned rows keep TotalOriginAmount equal to their ItemOriginAmount in
            // CalcItemSelfAmount while their income and promo are zeroed, so this sums the price
            // of returned dishes.
            Order.ReturnDishAmount = OrderItems.Where(z => z.IsReturn == 1).Sum(z => z.TotalOriginAmount);

            // OrderType is reassigned only for orders that are not ThirdTakeout and have at least
            // one summary row, and otherwise keeps its value. Among summary rows, all set-meal
            // mains gives AllPackage, some gives PartPackage and none leaves DineIn.
            if (Order.OrderProperty != OrderPropertyType.ThirdTakeout && summaryProfitItems.Any())
            {
                Order.OrderType = OrderType.DineIn;
                if (summaryProfitItems.All(z => z.PackageFlag == OrderDishPackageFlag.Main))
                {
                    Order.OrderType = OrderType.AllPackage;
                }
                else if (summaryProfitItems.Any(z => z.PackageFlag == OrderDishPackageFlag.Main))
                {
                    Order.OrderType = OrderType.PartPackage;
                }
            }
        }

        /// <summary>
        /// 重算菜品项目金额
        /// </summary>
        public void CalcOrderItemsAmount()
        {
            // Origin amounts are rebuilt first, so BuildItemExtends runs on rows whose origin
            // amounts, MainItemId and MainItemName have just been set.
            CalcOrderItemOriginAmount(OrderItems);
            BuildItemExtends();
        }

        /// <summary>
        /// 清空收费项目和菜品项目的其他收入优惠金额
        /// </summary>
        internal void ClearOtherIncomePromoAmount()
        {
            // Only rows held directly in OrderFees and OrderItems are cleared; lists such as
            // FeedItems are not walked here.
            foreach (var fee in OrderFees)
            {
                fee.OtherIncomePromoAmount = decimal.Zero;
            }

            foreach (var item in OrderItems)
            {
                item.OtherIncomePromoAmount = decimal.Zero;
            }
        }

        /// <summary>
        /// 计算收费项目金额
        /// </summary>
        internal void CalcOrderFeesAmount()
        {
            foreach (var fee in OrderFees)
            {
                // Actual subtracts only PromoAmount, while income subtracts the total from
                // GetItemTotalPromoAmount. Origin 20, promo 2 and total promo 5 give actual 18 and
                // income 15.
                fee.TotalPromoAmount = fee.GetItemTotalPromoAmount();
                fee.ActualAmount = fee.OriginAmount - fee.PromoAmount;
                fee.IncomeAmount = fee.OriginAmount - fee.TotalPromoAmount;
            }
        }

        /// <summary>
        /// 计算菜品项目金额（加工项目、普通菜品、套餐及其子菜）
        /// </summary>
        internal void CalcItemsAmount()
        {
            //加工项目
            foreach (var item in OrderItems)
            {
                // Feeding, cooking and box rows get only their own amounts, and they get them
                // before any dish is processed. Where the same objects also sit in a dish's
                // FeedItems, CookItems or BoxItems, CalcItemExtendAmount then reads their fresh
                // actual and income figures.
                if (item.ItemType == OrderDishItemType.Feeding ||
                    item.ItemType == OrderDishItemType.Cooking ||
                    item.ItemType == OrderDishItemType.PackingBox)
                {
                    CalcItemSelfAmount(item);
                }
            }

            //普通菜品
            var normalItems = OrderItems.Where(z => z.ItemType != OrderDishItemType.Feeding &&
                z.ItemType != OrderDishItemType.Cooking &&
                z.ItemType != OrderDishItemType.PackingBox &&
                z.PackageFlag != OrderDishPackageFlag.Main &&
                z.PackageFlag != OrderDishPackageFlag.Child);
            // Normal dishes are neither process rows nor part of a set meal, and each gets its own
            // amounts before the totals of its attached rows.
            foreach (var item in normalItems)
            {
                CalcItemSelfAmount(item);
                CalcItemExtendAmount(item);
            }

            //套餐
            foreach (var packageItem in OrderItems.Where(z => z.PackageFlag == OrderDishPackageFlag.Main))
            {
                // The main row gets only its own amounts. Its children are reached through
                // PackageChildItems rather than OrderItems, and RefreshSubPackages runs once every
                // child is computed.
                CalcItemSelfAmount(packageItem);
                foreach (var childItem in packageItem.PackageChildItems)
                {
                    CalcItemSelfAmount(childItem);
                    CalcItemExtendAmount(childItem);
                }

                RefreshSubPackages(packageItem);
            }
        }

        /// <summary>
        /// 计算菜品自身的金额
        /// </summary>
        private static void CalcItemSelfAmount(OrderItemData item)
        {
            // A returned row has its income, promo, profit, service income and other-income promo
            // zeroed, and the matching Total fields copy those zeros. TotalOriginAmount still
            // takes ItemOriginAmount, and the method returns before the normal formulas.
            if (item.IsReturn == 1)
            {
                item.TotalSumPromoAmount = item.ItemActualAmount = item.ItemTotalPromoAmount = item.ItemPromoAmount
                    = item.ItemIncomeAmount = item.ProfitAmount = item.ServiceIncomeAmount = item.OtherIncomePromoAmount = decimal.Zero;
                item.TotalIncomeAmount = item.ItemIncomeAmount;
                item.TotalSumPromoAmount = item.ItemTotalPromoAmount;
                item.TotalActualAmount = item.ItemActualAmount;
                item.TotalOriginAmount = item.ItemOriginAmount;
                item.TotalOtherIncomePromoAmount = item.OtherIncomePromoAmount;
                item.TotalPromoAmount = item.ItemPromoAmount;
                return;
            }

            // Origin 30, ItemPromoAmount 3, total promo 5, service income 1 and estimated cost 12
            // give actual 27, income 25, TotalIncomeAmount 26 and profit 13, because profit uses
            // item income without service income.
            item.ItemTotalPromoAmount = item.GetItemTotalPromoAmount();
            item.ItemActualAmount = item.ItemOriginAmount - item.ItemPromoAmount;
            item.ItemIncomeAmount = item.ItemOriginAmount - item.ItemTotalPromoAmount;
            item.TotalIncomeAmount = item.ItemIncomeAmount + item.ServiceIncomeAmount;
            item.ProfitAmount = item.ItemIncomeAmount - item.EstimatedCosts;
        }

        /// <summary>
        /// 计算菜品上的加料、烹饪、打包费并汇总到菜品
        /// </summary>
        private static void CalcItemExtendAmount(OrderItemData item)
        {
            // These accumulators run across the feeding, cooking and box rows of one dish: service
            // income, pay plus other-income promo, other-income promo alone and plain promo.
            decimal serviceAmount = decimal.Zero;
            decimal otherPromoAmount = decimal.Zero;
            decimal otherIncomePromoAmount = decimal.Zero;
            decimal promoAmount = decimal.Zero;

            //加料
            if (item.FeedItems != null && item.FeedItems.Count > 0)
            {
                var feedingVm = new ItemOtherAmountVModel();
                item.FeedingOriginAmount = decimal.Zero;
                // Attached rows have no sub-rows of their own, so their Total fields are set
                // straight from their Item fields. The cooking and box blocks below repeat these
                // steps, so a change to one block usually belongs in all three.
                foreach (var feedItem in item.FeedItems)
                {
                    feedingVm.ActualAmount += feedItem.ItemActualAmount;
                    feedingVm.IncomeAmount += feedItem.ItemIncomeAmount;
                    item.FeedingOriginAmount += feedItem.ItemOriginAmount;
                    feedingVm.PromoAmount += feedItem.ItemPromoAmount;
                    feedingVm.OtherPromoAmount += feedItem.ItemPayPromoAmount + feedItem.OtherIncomePromoAmount;

                    serviceAmount += feedItem.ServiceIncomeAmount;
                    feedItem.TotalActualAmount = feedItem.ItemActualAmount;
                    feedItem.TotalPromoAmount = feedItem.ItemPromoAmount;
                    otherIncomePromoAmount += feedItem.OtherIncomePromoAmount;
                    promoAmount += feedItem.ItemPromoAmount;
                    feedItem.ItemTotalPromoAmount = feedItem.GetItemTotalPromoAmount();
                    feedItem.TotalIncomeAmount = feedItem.ItemIncomeAmount + feedItem.ServiceIncomeAmount;
                    feedItem.TotalSumPromoAmount = feedItem.ItemTotalPromoAmount;
                    feedItem.TotalOriginAmount = feedItem.ItemOriginAmount;
                    feedItem.TotalOtherIncomePromoAmount = feedItem.OtherIncomePromoAmount;
                }
                otherPromoAmount += feedingVm.OtherPromoAmount;

                // The summed actual, income, promo and other promo go to RefreshFeedingAmount,
                // while FeedingOriginAmount is written on the dish directly above.
                item.RefreshFeedingAmount(feedingVm);
            }

            //烹饪
            if (item.CookItems != null && item.CookItems.Count > 0)
            {
                var cookVm = new ItemOtherAmountVModel();
                item.CookOriginAmount = decimal.Zero;
                // Same steps as the feeding loop, applied to cooking rows and CookOriginAmount.
                foreach (var cookItem in item.CookItems)
                {
                    cookVm.ActualAmount += cookItem.ItemActualAmount;
                    cookVm.IncomeAmount += cookItem.ItemIncomeAmount;
                    item.CookOriginAmount += cookItem.ItemOriginAmount;
                    cookVm.PromoAmount += cookItem.ItemPromoAmount;
                    cookVm.OtherPromoAmount += cookItem.ItemPayPromoAmount + cookItem.OtherIncomePromoAmount;

                    serviceAmount += cookItem.ServiceIncomeAmount;
                    cookItem.TotalActualAmount = cookItem.ItemActualAmount;
                    cookItem.TotalPromoAmount = cookItem.ItemPromoAmount;
                    otherIncomePromoAmount += cookItem.OtherIncomePromoAmount;
                    promoAmount += cookItem.ItemPromoAmount;
                    cookItem.ItemTotalPromoAmount = cookItem.GetItemTotalPromoAmount();
                    cookItem.TotalIncomeAmount = cookItem.ItemIncomeAmount + cookItem.ServiceIncomeAmount;
                    cookItem.TotalSumPromoAmount = cookItem.ItemTotalPromoAmount;
                    cookItem.TotalOriginAmount = cookItem.ItemOriginAmount;
                    cookItem.TotalOtherIncomePromoAmount = cookItem.OtherIncomePromoAmount;
                }
                otherPromoAmount += cookVm.OtherPromoAmount;

                item.RefreshCookAmount(cookVm);
            }

            //打包
            if (item.BoxItems != null && item.BoxItems.Count > 0)
            {
                var boxVm = new ItemOtherAmountVModel();
                item.BoxOriginAmount = decimal.Zero;
                // Same steps as the feeding loop, applied to box rows and BoxOriginAmount.
                foreach (var boxItem in item.BoxItems)
                {
                    boxVm.ActualAmount += boxItem.ItemActualAmount;
                    boxVm.IncomeAmount += boxItem.ItemIncomeAmount;
                    item.BoxOriginAmount += boxItem.ItemOriginAmount;
                    boxVm.PromoAmount += boxItem.ItemPromoAmount;
                    boxVm.OtherPromoAmount += boxItem.ItemPayPromoAmount + boxItem.OtherIncomePromoAmount;

                    serviceAmount += boxItem.ServiceIncomeAmount;
                    boxItem.TotalActualAmount = boxItem.ItemActualAmount;
                    boxItem.TotalPromoAmount = boxItem.ItemPromoAmount;
                    otherIncomePromoAmount += boxItem.OtherIncomePromoAmount;
                    promoAmount += boxItem.ItemPromoAmount;
                    boxItem.ItemTotalPromoAmount = boxItem.GetItemTotalPromoAmount();
                    boxItem.TotalIncomeAmount = boxItem.ItemIncomeAmount + boxItem.ServiceIncomeAmount;
                    boxItem.TotalSumPromoAmount = boxItem.ItemTotalPromoAmount;
                    boxItem.TotalOriginAmount = boxItem.ItemOriginAmount;
                    boxItem.TotalOtherIncomePromoAmount = boxItem.OtherIncomePromoAmount;
                }
                otherPromoAmount += boxVm.OtherPromoAmount;

                item.RefreshBoxAmount(boxVm);
            }

            //汇总到菜品
            item.TotalOtherIncomePromoAmount = otherIncomePromoAmount;
            // Actual and income are read back through FeedingAmountVm, CookAmountVm and
            // BoxAmountVm. When a list is empty its refresh call was skipped, so the view model
            // the dish already holds is used, and zero is used only when it is null.
            item.TotalActualAmount = item.ItemActualAmount + (item.FeedingAmountVm?.ActualAmount ?? decimal.Zero)
                + (item.CookAmountVm?.ActualAmount ?? decimal.Zero) + (item.BoxAmountVm?.ActualAmount ?? decimal.Zero);
            item.TotalPromoAmount = item.ItemPromoAmount + promoAmount;
            item.TotalIncomeAmount = item.ServiceIncomeAmount + item.ItemIncomeAmount
                + (item.FeedingAmountVm?.IncomeAmount ?? decimal.Zero) + (item.CookAmountVm?.IncomeAmount ?? decimal.Zero)
                + (item.BoxAmountVm?.IncomeAmount ?? decimal.Zero);
            // Other promo combines the dish's own pay promo and other-income promo with the pay
            // and other-income promo of its attached rows.
            item.TotalOtherPromoAmount = item.ItemPayPromoAmount + item.OtherIncomePromoAmount + otherPromoAmount;
            item.ItemTotalPromoAmount = item.GetItemTotalPromoAmount();
            // Dish ItemTotalPromoAmount 5, attached promo 1, attached other promo 0.5 and attached
            // other-income promo 0.2 give TotalSumPromoAmount 6.7.
            item.TotalSumPromoAmount = item.ItemTotalPromoAmount + promoAmount + otherPromoAmount + otherIncomePromoAmount;
            // Attached rows' service income is kept in SubitemServiceIncomeAmount and then added
            // once to TotalIncomeAmount. Profit here therefore includes it, while
            // RecalculateOrderAmount moves it out of item income and into service income.
            item.SubitemServiceIncomeAmount = serviceAmount;
            item.TotalIncomeAmount += item.SubitemServiceIncomeAmount;
            item.ProfitAmount = item.TotalIncomeAmount - item.EstimatedCosts;
        }

        /// <summary>
        /// 计算菜品应计算金额（优惠前的金额）
        /// 
        /// 计算原则是：
        /// 先计算所有菜的原始金额（ItemOriginAmount）和基础数据
        /// 计算套餐子菜的套餐占比
        /// 计算配菜、加工费、打包费的明细数据
        /// 最后计算套餐子菜的汇总数据
        /// </summary>
        /// <param name="orderItems">菜品列表</param>
        public static void CalcOrderItemOriginAmount(List<OrderItemData> orderItems)
        {
            //第一步：先计算所有菜的原始金额和基础数据
            foreach (var item in orderItems)
            {
                // Promo fields are cleared on every row before origin amounts are rebuilt, so any
                // promo must be applied again after this method runs.
                item.ItemPromoAmount = decimal.Zero;
                item.ItemTotalPromoAmount = decimal.Zero;
                //加工项目
                if (item.ItemType == OrderDishItemType.Feeding ||
                    item.ItemType == OrderDishItemType.Cooking)
                {
                    // 计算加工费或烹饪费的原始金额
                    CalcFeedingOrCookingAmount(item);
                }
                else if(item.BuffetFlag == OrderDishBuffetFlag.Child)
                {
                    // Buffet child rows are priced at zero and are also left out of the grouping
                    // in step three.
                    item.ItemOriginAmount = decimal.Zero;
                }
                else
                {
                    // ItemNum 1.5 at price 12.35 gives 18.525, rounded away from zero to 18.53.
                    item.ItemOriginAmount = Math.Round(item.ItemNum * item.ItemOriginPrice, 2, MidpointRounding.AwayFromZero);
                }
            }
            
            //第二步：计算套餐子菜的套餐占比
            var packageMainItems = orderItems.Where(z => z.PackageFlag == OrderDishPackageFlag.Main);
            foreach (var packageItem in packageMainItems)
            {
                // Children are matched by ParentItemId equal to the main row's Id, and returned
                // children are included here, while step four skips any row whose IsReturn is not
                // 0.
                SetPackageAmountApportionment(packageItem, orderItems.Where(z => z.PackageFlag == OrderDishPackageFlag.Child && z.ParentItemId == packageItem.Id).ToList());
            }

            //第三步：按主菜ID分组计算配菜、加工费、打包费
            var mainItems = orderItems.Where(x => x.ItemType != OrderDishItemType.Feeding &&
                x.ItemType != OrderDishItemType.Cooking &&
                x.ItemType != OrderDishItemType.PackingBox);
            // Every non-buffet-child row, dishes included, is grouped by MainItemId, and a dish
            // collects the group whose key equals its Id. The loop then sets each grouped row's
            // MainItemId to the dish's ItemId.
            var itemsGroupedByMain = orderItems.Where(x => x.BuffetFlag != OrderDishBuffetFlag.Child).
             GroupBy(x => x.MainItemId).ToDictionary(g => g.Key, g => g.ToList().AsEnumerable());
            foreach (var item in mainItems)
            {
                item.FeedingOriginAmount = decimal.Zero;
                item.BoxOriginAmount = decimal.Zero;
                item.CookOriginAmount = decimal.Zero;
                var feedingAmountVm = new ItemOtherAmountVModel();
                var boxAmountVm = new ItemOtherAmountVModel();
                var cookAmountVm = new ItemOtherAmountVModel();
                var value = itemsGroupedByMain.GetValueOrDefault(item.Id) ?? [];
                // TotalOriginAmount starts from the dish's own origin and gains every grouped
                // row's origin. Dish 30, feeding 2 and box 1 give TotalOriginAmount 33,
                // FeedingOriginAmount 2 and BoxOriginAmount 1.
                item.TotalOriginAmount = item.ItemOriginAmount;

                foreach (var extendItem in value)
                {
                    extendItem.MainItemId = item.ItemId;
                    extendItem.MainItemName = item.ItemName;
                    if (extendItem.ItemType == OrderDishItemType.Feeding)
                    {
                        item.FeedingOriginAmount += extendItem.ItemOriginAmount;
                    }
                    if (extendItem.ItemType == OrderDishItemType.PackingBox)
                    {
                        item.BoxOriginAmount += extendItem.ItemOriginAmount;
                    }
                    if (extendItem.ItemType == OrderDishItemType.Cooking)
                    {
                        item.CookOriginAmount += extendItem.ItemOriginAmount;
                    }
                    item.TotalOriginAmount += extendItem.ItemOriginAmount;
                }

                // The three view models passed here are new, with only default values set by this
                // method. Actual, income and promo sums are passed later, when
                // CalcItemExtendAmount calls the same refresh methods.
                item.RefreshFeedingAmount(feedingAmountVm);
                item.RefreshBoxAmount(boxAmountVm);
                item.RefreshCookAmount(cookAmountVm);
            }

            //第四步：汇总套餐子菜
            if (packageMainItems.Any())
            {
                foreach (var packageItem in packageMainItems)
                {
                    var packageChildItems = orderItems.Where(item => item.IsReturn == 0 &&
                        item.PackageFlag == OrderDishPackageFlag.Child &&
                        item.ParentItemId == packageItem.Id).ToList();
                    // Sub-item and extra sums are reset before summing, so repeated calls do not
                    // add up over each other.
                    packageItem.SubItemAmountVm.OriginAmount = 0.00M;
                    packageItem.SubItemAmountVm.CompOriginAmount = 0.00M;
                    packageItem.FeedingOriginAmount = decimal.Zero;
                    packageItem.BoxOriginAmount = decimal.Zero;
                    packageItem.CookOriginAmount = decimal.Zero;

                    foreach (var subItem in packageChildItems)
                    {
                        subItem.MainItemId = packageItem.ItemId;
                        subItem.MainItemName = packageItem.ItemName;
                        packageItem.SubItemAmountVm.OriginAmount += subItem.ItemOriginAmount;
                        packageItem.SubItemAmountVm.CompOriginAmount += (subItem.FeedingOriginAmount + subItem.BoxOriginAmount + subItem.CookOriginAmount);
                        packageItem.FeedingOriginAmount += subItem.FeedingOriginAmount;
                        packageItem.BoxOriginAmount += subItem.BoxOriginAmount;
                        packageItem.CookOriginAmount += subItem.CookOriginAmount;
                    }

                    // Children with origin 20 and 15 and extras of 3 give OriginAmount 35,
                    // CompOriginAmount 3 and TotalOriginAmount 38. The main row's
                    // TotalOriginAmount gains only the 3 of extras, not the children's own origin.
                    packageItem.SubItemAmountVm.TotalOriginAmount = packageItem.SubItemAmountVm.OriginAmount + (packageItem.SubItemAmountVm?.CompOriginAmount ?? 0.00M);
                    packageItem.RefreshSubItemAmount(packageItem.SubItemAmountVm);
                    packageItem.TotalOriginAmount += packageItem.SubItemAmountVm.CompOriginAmount;
                    // The main row's own view model objects are passed back now that its feeding,
                    // box and cooking origin sums have changed.
                    packageItem.RefreshFeedingAmount(packageItem.FeedingAmountVm);
                    packageItem.RefreshBoxAmount(packageItem.BoxAmountVm);
                    packageItem.RefreshCookAmount(packageItem.CookAmountVm);
                }
            }
        }

        /// <summary>
        /// Sets a feeding or cooking row's origin amount by pricing type. None gives 0, and
        /// FixedPrice charges the price once whatever the quantity. Any other type gives quantity
        /// times price, rounded to 2 places, so price 2 with ItemNum 3 gives 2 under FixedPrice and
        /// 6 otherwise.
        /// </summary>
        public static void CalcFeedingOrCookingAmount(OrderItemData item)
        {
            if (item.RequestPriceType == RomRequestPriceType.None)
            {
                item.ItemOriginAmount = decimal.Zero;
            }
            else if(item.RequestPriceType == RomRequestPriceType.FixedPrice)
            {
                item.ItemOriginAmount = item.ItemOriginPrice;
            }
            else
            {
                item.ItemOriginAmount = Math.Round(item.ItemNum * item.ItemOriginPrice, 2, MidpointRounding.AwayFromZero);
            }

            item.TotalOriginAmount = item.ItemOriginAmount;
        }
    }
}
