/*
 * Turns a consumption (bill) into display models. Order rows that share a GroupUniFlag are merged
 * into one line, with nested child lines, and promotions are prepared on that line. Group-order
 * cart rows are collected, and service fees from every order are summed by fee-type pair.
 * Successful payments are appended to the paid channel list, whole-bill promotions are totalled
 * per activity name, and the header model is filled from the orders. Each helper reads
 * ConsumptionRootVModel on its own; ApplyPayDiscountPromos is the one that appends into it.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 全局算账逻辑
    /// </summary>
    public partial class ConsumptionLogic
    {
  /// <summary>
  /// Merges rows by GroupUniFlag in first-appearance order. For example, rows with flags A, B, A
  /// become two lines, and line A keeps both of its rows in OriginItems. The first row of each
  /// group stands for the whole group, so its flags decide which child kinds are expanded. Children
  /// are expanded one level only, each with the same clone, group and prepare pattern.
  /// </summary>
  private List<ShowOrderItemVModel> ApplyPackage(List<OrderItemData> orderItems)
        {
            var result = orderItems.GroupBy(by => by.GroupUniFlag).Select(by =>
            {
                // Deep clone, so that ApplyPromoPre and later changes to the merged line do not
                // alter the first original row, which also stays in OriginItems.
                var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                var originItems = by.ToList();
                // ApplyPromoPre receives the clone together with every row of the group, so the
                // merged line can be prepared from all of them.
                ApplyPromoPre(item, originItems);

                var conItem = new ShowOrderItemVModel()
                {
                    Id = by.Key,
                    Item = item,
                    OriginItems = originItems
                };
                //处理套餐
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    // Children are gathered from every original main row, not just the first, and
                    // merged again by their own GroupUniFlag. For example, two merged package
                    // mains that each carry child X yield one child line with two OriginItems.
                    var packageChild = originItems.SelectMany(by => by.PackageChildItems).GroupBy(by => by.GroupUniFlag)
                        .Select(by =>
                        {
                            var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                            var originItems = by.ToList();
                            ApplyPromoPre(item, originItems);
                            return new ShowOrderItemVModel()
                            {
                                Id = by.Key,
                                Item = item,
                                OriginItems = originItems
                            };
                        });
                    // The Select is deferred; AddRange runs it, so the child clones and their
                    // ApplyPromoPre calls happen here.
                    conItem.PackageChildItems.AddRange(packageChild);
                }
                //处理多单位菜品
                if (item.MultiFlag == OrderDishMultiFlag.Main)
                {
                    // Same flattening for multi-unit children, gated by the first row's MultiFlag.
                    var mutilChild = originItems.SelectMany(by => by.MutilChildItems).GroupBy(by => by.GroupUniFlag)
                        .Select(by =>
                        {
                            var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                            var originItems = by.ToList();
                            ApplyPromoPre(item, originItems);
                            return new ShowOrderItemVModel()
                            {
                                Id = by.Key,
                                Item = item,
                                OriginItems = originItems
                            };
                        });
                    conItem.MutilChildItems.AddRange(mutilChild);
                }
                //处理加价菜
                if (item.CohereFlag == OrderDishCohereFlag.Main)
                {
                    // Same flattening for add-on-price children, gated by the first row's
                    // CohereFlag.
                    var cohereChild = originItems.SelectMany(by => by.CohereChildItems).GroupBy(by => by.GroupUniFlag)
                       .Select(by =>
                       {
                           var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                           var originItems = by.ToList();
                           ApplyPromoPre(item, originItems);
                           return new ShowOrderItemVModel()
                           {
                               Id = by.Key,
                               Item = item,
                               OriginItems = originItems
                           };
                       });
                    conItem.CohereChildItems.AddRange(cohereChild);
                }
                //处理快餐菜
                if (item.FeedItems != null && item.FeedItems.Count > 0)
                {
                    var feedChild = originItems.SelectMany(by => by.FeedItems).GroupBy(by => by.GroupUniFlag)
                       .Select(by =>
                       {
                           var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                           var originItems = by.ToList();
                           ApplyPromoPre(item, originItems);
                           return new ShowOrderItemVModel()
                           {
                               Id = by.Key,
                               Item = item,
                               OriginItems = originItems
                           };
                       });
                    conItem.FeedItems.AddRange(feedChild);
                }
                //处理包厢菜
                if (item.BoxItems != null && item.BoxItems.Count > 0)
                {
                    var boxChild = originItems.SelectMany(by => by.BoxItems).GroupBy(by => by.GroupUniFlag)
                       .Select(by =>
                       {
                           var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                           var originItems = by.ToList();
                           ApplyPromoPre(item, originItems);
                           return new ShowOrderItemVModel()
                           {
                               Id = by.Key,
                               Item = item,
                               OriginItems = originItems
                           };
                       });
                    conItem.BoxItems.AddRange(boxChild);
                }
                //处理烹饪做法
                if (item.CookItems != null && item.CookItems.Count > 0)
                {
                    var cookChild = originItems.SelectMany(by => by.CookItems).GroupBy(by => by.GroupUniFlag)
                       .Select(by =>
                       {
                           var item = ObjectCopyUtil.DeepCloneByEmit(by.First());
                           var originItems = by.ToList();
                           ApplyPromoPre(item, originItems);
                           return new ShowOrderItemVModel()
                           {
                               Id = by.Key,
                               Item = item,
                               OriginItems = originItems
                           };
                       });
                    conItem.CookItems.AddRange(cookChild);
                }
                // The merged line is returned even when no child kind applied; its child
                // collections are then left untouched.
                return conItem;
            }).ToList();
            return result;
        }
        /// <summary>
        /// Keeps only rows that are both IsOrderByGroupOrder and IsShopCart, grouped by
        /// GroupUniFlag. Unlike ApplyPackage, Item is the first original row itself, not a clone,
        /// and no promotion preparation or child expansion is done.
        /// </summary>
        private List<ShowOrderItemVModel> ApplyGroupOrderOrder(ConsumptionRootVModel consumptionRootVModel)
        {
            // This empty list is replaced by the query result on the next line.
            var result = new List<ShowOrderItemVModel>();
            result = consumptionRootVModel.Items.Where(by => by.IsOrderByGroupOrder && by.IsShopCart).GroupBy(by => by.GroupUniFlag).Select(by =>
            {
                ShowOrderItemVModel showOrderItemVModel = new ShowOrderItemVModel();
                showOrderItemVModel.Id = by.Key;
                showOrderItemVModel.Item = by.First();
                showOrderItemVModel.OriginItems = by.ToList();
                return showOrderItemVModel;
            }).ToList();
            return result;
        }

        /// <summary>
        /// Sums fee details from all orders under the key (FeeType, ServiceFeeType), taking FeeName
        /// from the first fee in each group. For example, fees of one type with ActualAmount 10 and
        /// 5 give one detail with 15. Every order's ServiceFeeExtraVm.FeeList is read.
        /// </summary>
        private List<ServiceFeeExtraVModelDetail> ApplyServiceFee(ConsumptionRootVModel consumptionRootVModel)
        {
            // Grouping on an anonymous type compares both members by value, so fees that share a
            // FeeType but differ in ServiceFeeType stay separate.
            var feeGroup = consumptionRootVModel.Orders.SelectMany(by => by.Order.ServiceFeeExtraVm.FeeList).GroupBy(by => new { by.FeeType, by.ServiceFeeType });
            var result = feeGroup.Select(fee => new ServiceFeeExtraVModelDetail()
            {
                FeeName = fee.FirstOrDefault().FeeName,
                FeeType = fee.Key.FeeType,
                ServiceFeeType = fee.Key.ServiceFeeType,
                ActualAmount = fee.Sum(by => by.ActualAmount),
                IncomeAmount = fee.Sum(by => by.IncomeAmount),
                OriginAmount = fee.Sum(by => by.OriginAmount),
                PayPromoAmount = fee.Sum(by => by.PayPromoAmount),
                PromoAmount = fee.Sum(by => by.PromoAmount)
            }).ToList();
            return result;
        }

        #region 第三方支付渠道价差处理

        /// <summary>
        /// Copies each successful payment into PaidConfigsJsonObject.ChannelConfigs. A null or
        /// empty Pays list adds nothing.
        /// </summary>
        private void ApplyPayDiscountPromos(ConsumptionRootVModel consumptionRootVModel)
        {
            var payVms = consumptionRootVModel.Pays;
            if (payVms != null && payVms.Count > 0)
            {
                // Failed payments are filtered out before projection. BusinessDate is stored as a
                // yyyy-MM-dd string.
                var channelConfigs = payVms.Where(by => by.Pay.IsSuccessPay).Select(by => new BizJosnConfig.ConsumptionPaidDescVModel()
                {
                    Name = by.Pay.PaymentName,
                    Amount = by.Pay.PaidAmount,
                    SaleIncome = by.Pay.PaidIncomeAmount,
                    PayTime = by.Pay.SuccessTime,
                    BusinessDate = by.Pay.BusinessDate.ToString("yyyy-MM-dd"),
                    StaffName = by.Pay.CreatedName
                }).ToList();
                // Entries are appended, not replaced, so a second call adds the same payments
                // again.
                consumptionRootVModel.PaidConfigsJsonObject.ChannelConfigs.AddRange(channelConfigs);
            }
        }

        /// <summary>
        /// Selects the five whole-bill manual and activity promotion codes and drops package-child
        /// rows. It then returns one promotion per ActivityName. Rows with different codes but the
        /// same ActivityName fall into the same group.
        /// </summary>
        private List<ConsumptionPromoData> GetWholeMathPromos(ConsumptionRootVModel consumptionRootVModel)
        {
            return consumptionRootVModel.Promos.Where(by => by.PromoCode == PromotionCode.POS_WHOLE_MANUAL_DISCOUNT
                    || by.PromoCode == PromotionCode.POS_WHOLE_MANUAL_REDUCE
                    || by.PromoCode == PromotionCode.ACTIVITE_CATEGORY_DISCOUNT
                    || by.PromoCode == PromotionCode.ACTIVITE_WHOLE_DISCOUNT
                    || by.PromoCode == PromotionCode.ACTIVITE_FULL_REDUCE)
                .Where(by => by.ItemProperty != OrderDishProperty.PackageDishChild)
                .GroupBy(by => by.ActivityName).Select(by =>
                {
                    // The clone keeps the source rows' TotalPromoAmount unchanged while the group
                    // total is written.
                    var promo = ObjectCopyUtil.DeepCloneByEmit(by.First());
                    // For example, rows in one activity with ItemPromoAmount 3 and 2 give a
                    // TotalPromoAmount of 5.
                    promo.TotalPromoAmount = by.Sum(o => o.ItemPromoAmount);
                    return promo;
                }).ToList();
        }

        #endregion

        #region 创建相关逻辑

        /// <summary>
        /// Builds the header from the orders. Orders must be non-empty, because First() throws
        /// otherwise.
        /// </summary>
        private ShowOrderModel GenerateOrderModel(ConsumptionRootVModel consumptionRootVModel)
        {
            // Name joins every order's DisplayTableName with commas. Id prefers the order flagged
            // IsGroupMain == 1 and falls back to the first order. PeopleNum and the table and
            // floor fields always come from the first order, even when another order is the group
            // main.
            var showOrdeModel = new ShowOrderModel()
            {
                IdMd5 = CommonLogic.CreateOrderIdMd5(consumptionRootVModel.Orders),
                ShopCode = consumptionRootVModel.ShopCode,
                StoreCode = consumptionRootVModel.McCode,
                Name = consumptionRootVModel.Orders.Select(by => by.Order.DisplayTableName).Join(","),
                BusinessDate = consumptionRootVModel.BusinessDate,
                CloseTime = consumptionRootVModel.CloseTime,
                IsRepairAccount = consumptionRootVModel.IsRepairAccount,
                Id = consumptionRootVModel.Orders.FirstOrDefault(by => by.Order.IsGroupMain == 1)?.Order.Id ?? consumptionRootVModel.Orders.First().Order.Id,
                PeopleNum = consumptionRootVModel.Orders.First().Order.PeopleNum,
                TableId = consumptionRootVModel.Orders.First().Order.TableId,
                TableCardNo = consumptionRootVModel.Orders.First().Order.TableCardNo,
                TableName = consumptionRootVModel.Orders.First().Order.TableName,
                FloorId = consumptionRootVModel.Orders.First().Order.FloorId,
                FloorName = consumptionRootVModel.Orders.First().Order.FloorName,
            };
            // Remarks from all orders are flattened into one list and joined with semicolons.
            showOrdeModel.OrderRemark = consumptionRootVModel.Orders.SelectMany(by => by.Order.RemakList).Join(";");
            return showOrdeModel;

        }

        #endregion

    }
}
