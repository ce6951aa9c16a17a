/*
 * Turns one ConsumptionInfo into labelled amount lines for a bill display. The constructor builds
 * a fixed list of twelve AmountShowInfo items once. Each property first takes the nonzero, visible
 * items in AmountSort priority. It then tops the selection up from a fixed fallback sequence until
 * there are five, reorders by DisplaySort and returns DeepClone results, and adds label prefixes
 * only to those results. SettleAmountItems cuts the nonzero items to five, while
 * FindOrderAmountItems keeps all of them and also drops colons from prefixed labels.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费业务统一处理的实体
    /// </summary>
    public class ConsumptionAmountShow
    {
        /// <summary>
        /// Source consumption; it is read only while the constructor builds the items.
        /// </summary>
        private ConsumptionInfo _consumption;
        /// <summary>
        /// The twelve items built once in the constructor; both properties pick from it and apply
        /// their label edits only after DeepClone.
        /// </summary>
        private List<AmountShowInfo> listAmounts = new List<AmountShowInfo>();

        /// <summary>
        /// Items are built at once, so Amount and Visible are fixed at construction: decimals are
        /// copied, and later edits to the ConsumptionInfo do not show. A null consumption fails
        /// here with a NullReferenceException.
        /// </summary>
        public ConsumptionAmountShow(ConsumptionInfo consumption)
        {
            _consumption = consumption;
            CreateAmountItems();
        }

        /// <summary>
        /// AmountSort ranks an item when choosing which nonzero amounts to show, lower first, and
        /// DisplaySort gives on-screen order. Every AmountSort the fallback steps look for (3, 4,
        /// 9, 11, 12) is created here, so those Find calls always return an item.
        /// </summary>
        private void CreateAmountItems()
        {
            // The original amount is hidden when there is no preferential amount, even if it is
            // nonzero.
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.DishOrgSaleAmount, LabelName = "原金额:", AmountSort = 12, DisplaySort = 1, Visible = _consumption.PreferentialAmount == 0 ? false : true });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.SpecialPreferentialAmount, LabelName = "特价优惠金额:", AmountSort = 6, DisplaySort = 2, LabelPrefix = "(-)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.MemberPreferentialAmount, LabelName = "会员价优惠金额:", AmountSort = 7, DisplaySort = 3, LabelPrefix = "(-)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.OtherPreferentialAmount, LabelName = "其它优惠金额:", AmountSort = 8, DisplaySort = 4, LabelPrefix = "(-)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.DiscountAmount, LabelName = "折扣金额:", AmountSort = 3, DisplaySort = 5, LabelPrefix = "(-)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.PresentAmount, LabelName = "赠送金额:", AmountSort = 4, DisplaySort = 6, LabelPrefix = "(-)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.DishSaleAmount, LabelName = "商品金额:", AmountSort = 11, DisplaySort = 7 });
            // A waived fee still shows its source amount, marked by the suffix when
            // IsFreeServiceFee is 1; the minimum-charge line below follows the same rule.
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.SourceServiceFee, LabelName = "服务费:", DisplaySort = 8, AmountSort = 1, AmountSuffix = _consumption.IsFreeServiceFee == 1 ? "(免)" : string.Empty, LabelPrefix = "(+)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.SourceFillMinimumCharge, LabelName = "补最低消费:", DisplaySort = 9, AmountSort = 2, AmountSuffix = _consumption.IsFreeMinCharge == 1 ? "(免)" : string.Empty, LabelPrefix = "(+)" });
            // Shown only when a service fee or a minimum-charge fill is present.
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.ConsumptionAmount, LabelName = "订单金额:", AmountSort = 10, DisplaySort = 10, Visible = _consumption.SourceFillMinimumCharge == 0 && _consumption.SourceServiceFee == 0 ? false : true });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.SmallAmount, LabelName = "舍入金额:", AmountSort = 9, DisplaySort = 11, LabelPrefix = "(+)" });
            listAmounts.Add(new AmountShowInfo { Amount = _consumption.ManualCutMoney, LabelName = "减免金额:", AmountSort = 5, DisplaySort = 12, LabelPrefix = "(-)" });
        }

        public List<AmountShowInfo> SettleAmountItems
        {
            get
            {
                // Nonzero visible items in priority order, so service fee (AmountSort 1) and
                // minimum-charge fill (2) come first and the original amount (12) comes last.
                var items = listAmounts.FindAll(o => o.Amount != 0 && o.Visible).OrderBy(o => o.AmountSort).ToList();
                // Keeps the five highest-priority amounts and drops the rest.
                if (items.Count > 5)
                {
                    items = items.Take(5).ToList();
                }
                // Padding adds discount, present, rounding, original and dish amount in that
                // order, each only if absent, until there are five; these may be zero or hidden.
                // Example: with only service fee and dish amount nonzero, discount, present and
                // rounding are added, and display order becomes discount, present, dish amount,
                // service fee, rounding.
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 3))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 3));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 4))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 4));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 9))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 9));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 12))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 12));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 11))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 11));
                    }
                }

                // Reorders for display; Take(5) leaves the already capped list unchanged, and the
                // prefix step below works on the DeepClone results.
                items = items.OrderBy(o => o.DisplaySort).Take(5).Select(o => o.DeepClone()).ToList();
                items.ForEach(o =>
                {
                    // The prefix is prepended to the label of a copy of the shared item.
                    if (o.ShowLabelPrefix)
                    {
                        o.LabelName = o.LabelPrefix + o.LabelName;
                    }
                });
                return items;
            }
        }

        /// <summary>
        /// Same selection as SettleAmountItems, but the nonzero visible items are not cut to five,
        /// so the result can hold more than five entries; padding still applies only while there
        /// are fewer than five.
        /// </summary>
        public List<AmountShowInfo> FindOrderAmountItems
        {
            get
            {
                var items = listAmounts.FindAll(o => o.Amount != 0 && o.Visible).OrderBy(o => o.AmountSort).ToList();
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 3))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 3));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 4))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 4));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 9))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 9));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 12))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 12));
                    }
                }
                if (items.Count < 5)
                {
                    if (!items.Exists(o => o.AmountSort == 11))
                    {
                        items.Add(listAmounts.Find(o => o.AmountSort == 11));
                    }
                }

                // Display order with no cap on the count.
                items = items.OrderBy(o => o.DisplaySort).Select(o => o.DeepClone()).ToList();
                items.ForEach(o =>
                {
                    if (o.ShowLabelPrefix)
                    {
                        // Colon is stripped from the label here, unlike the settlement view; this
                        // changes only a copy of the shared item.
                        o.LabelName = o.LabelPrefix + o.LabelName.Replace(":", "");
                    }
                });
                return items;
            }
        }
    }

    public class AmountShowInfo
    {
        /// <summary>
        /// Defaults make an item visible with an empty prefix and suffix, so prepending the prefix
        /// leaves labels without a set prefix unchanged.
        /// </summary>
        public AmountShowInfo()
        {
            this.Visible = true;
            this.AmountSuffix = string.Empty;
            this.LabelPrefix = string.Empty;
            this.ShowLabelPrefix = true;
        }
        public string LabelName { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int DisplaySort { get; set; }
        /// <summary>
        /// 用于补充数据的排序
        /// </summary>
        public int AmountSort { get; set; }
        public bool Visible { get; set; }
        public string AmountSuffix { get; set; }
        public string LabelPrefix { get; set; }
        public bool ShowLabelPrefix { get; set; }
    }
}
