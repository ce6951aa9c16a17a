/*
 * Turns order data into display and payment-summary forms. Order items become display view models
 * keyed by their GroupUniFlag, with child, cooking, feeding and box items nested inside. Fee
 * records become rows of a four-column payment table. GetPaidAmount sums that table's Amount
 * column, so the paid total counts exactly the rows the table builds. AddToList folds payment
 * values into a list that holds one entry per pay way.
 */
using System.Data;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 计算订单消费函数，包含购物车阶段和整个订单的费用计算
    /// </summary>
    public partial class ConsumptionLogic : IOrderConsumptionBase
    {
        /// <summary>
        /// Merges a payment value into data by PayWay.Id. A pay way not yet present is added as the
        /// same object; a repeat adds its Value and RetuanValue onto the first matching entry and
        /// replaces that entry's DeskCard with the newer one.
        /// </summary>
        private void AddToList(PayValueVModel leaked, List<PayValueVModel> data)
        {
            var sg = data.FirstOrDefault(by => by.PayWay.Id == leaked.PayWay.Id);
            if (sg == null)
            {
                data.Add(leaked);
            }
            else
            {
                // For example, values of 30 and then 20 on the same pay way leave one entry with
                // Value 50.
                sg.Value += leaked.Value;
                sg.RetuanValue += leaked.RetuanValue;
                sg.DeskCard = leaked.DeskCard;
            }
        }

        /// <summary>
        /// 获取实际支付金额
        /// </summary>
        /// <returns></returns>
        public decimal GetPaidAmount(List<OrderFeeData> fees)
        {
            // Sums Amount over every row GetData4_Pay builds, then rounds the total to
            // DecimalLength places. Non-deposit fees count at their original amount, and deposits
            // count only when they are done and not marked for refund. For example, fees of 100
            // and 20.5 plus a done deposit of 50 give 170.5.
            return Math.Round(GetData4_Pay(fees).Rows.Cast<DataRow>().Sum(by => GetDecimal(by, "Amount")), DecimalLength);
        }

        #region 页面展示

        //将ShopItems转换为展示的VModel，注意GroupUniFlag是标识了一个实体，例如一个订单项里的的子菜品
        public List<ShowOrderItemVModel> GetShowOrderItemVModels(List<OrderItemData> shopItems)
        {
            // Copies each item into a view model two levels deep. Package, cohere and multi
            // children each get their own cooking, feeding and box lists, while top-level box,
            // cooking and feeding items are wrapped with no further children. A null source
            // collection at any level becomes an empty list, so every list assigned here is
            // non-null.
            var shopItemVModels = shopItems.Select(by => new ShowOrderItemVModel
            {
                Item = by,
                Id = by.GroupUniFlag,
                PackageChildItems = (by.PackageChildItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag,
                    CookItems = (by1.CookItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    FeedItems = (by1.FeedItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    BoxItems = (by1.BoxItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                BoxItems = (by.BoxItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                CohereChildItems = (by.CohereChildItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag,
                    CookItems = (by1.CookItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    FeedItems = (by1.FeedItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    BoxItems = (by1.BoxItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                CookItems = (by.CookItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                FeedItems = (by.FeedItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                MutilChildItems = (by.MutilChildItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag,
                    CookItems = (by1.CookItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    FeedItems = (by1.FeedItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                    BoxItems = (by1.BoxItems?.Select(by2 => new ShowOrderItemVModel
                    {
                        Item = by2,
                        Id = by2.GroupUniFlag
                    }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
            }).ToList();

            return shopItemVModels;
        }

        //将ShopScoreItems转换为展示的VModel，注意GroupUniFlag是标识了一个实体，例如一个订单项里的的子菜品
        public List<ShowOrderItemVModel> GetShowShopScoreItemVModels(List<OrderItemData> ShopScoreItems)
        {
            // Here each cohere child takes its Id from its own GroupUniFlag.
            var shopItemVModels = ShopScoreItems.Select(by => new ShowOrderItemVModel
            {
                Item = by,
                Id = by.GroupUniFlag,
                CohereChildItems = (by.CohereChildItems?.Select(by1 => new ShowOrderItemVModel
                {
                    Item = by1,
                    Id = by1.GroupUniFlag
                }) ?? Array.Empty<ShowOrderItemVModel>()).ToList(),
            }).ToList();

            return shopItemVModels;
        }

        #endregion

        #region

        //得到口口清单的支付数据集
        public DataTable GetData4_Pay(List<OrderFeeData> fees)
        {
            // The columns are added by name only, so each defaults to the string type and the
            // values below are stored as text; readers of Amount and Value have to convert them
            // back to numbers.
            var dt = new DataTable();
            dt.Columns.Add("PayWay");
            dt.Columns.Add("Passage");
            dt.Columns.Add("Value");
            dt.Columns.Add("Amount");

            // Every fee other than a deposit becomes one row, whatever its status, with the fee
            // name as PayWay, the original amount as Amount and the fee type as Passage.
            fees.Where(by => by.FeeType != OrderFeeType.DepositFee)
                .ForEach(by =>
                {
                    var dr = dt.NewRow();
                    dr["PayWay"] = by.FeeName;
                    dr["Amount"] = by.OriginAmount;
                    dr["Passage"] = by.FeeType;

                    dr["Value"] = by.Value;

                    if (by.StatusCode > OrderFeeStatus.UnDone && by.IsPrepareAmountRefund > 0 &&
                        by.FeeType == OrderFeeType.DepositFee)
                    {
                        dr["Amount"] = -by.OriginAmount;
                        dr["Value"] = -by.Value;
                    }

                    dt.Rows.Add(dr);
                });

            // Deposits are listed after all other fees, and only when they are done and not marked
            // for refund. Each becomes a row with the fixed label 定金, its original amount in both
            // Amount and Value, and the deposit type as Passage. So a done deposit of 50 adds 50
            // to the paid total.
            fees.Where(by => by.FeeType == OrderFeeType.DepositFee && by.IsPrepareAmountRefund == 0 &&
                             by.StatusCode == OrderFeeStatus.Done)
                .Select(by => by.OriginAmount)
                .ForEach(by =>
                {
                    var dr = dt.NewRow();
                    dr["PayWay"] = "定金";
                    dr["Amount"] = by;
                    dr["Passage"] = OrderFeeType.DepositFee;
                    dr["Value"] = by;
                    dt.Rows.Add(dr);
                });

            return dt;
        }

        #endregion
    }
}
