/*
 * Concrete print items for the receipt print engine, each a BasePrintItem subclass built from a
 * PosPrintFormatDetailInfo and identified by the string its ItemKey returns. Most classes supply
 * nothing but that key and leave value handling to BasePrintItem. A few compute their value in
 * GetOriginalValue by summing per-dish amounts across every list in
 * PrintPage.DataSource.DicOrderDish, some of them skipping package-child entries. Others react
 * when PrintPage is assigned: if the page's data source is a CashDataSource, they rewrite the
 * Suffix or Title of their format detail, so the page must be assigned before those texts are
 * read. Two items set Value in the constructor, and the title item reshapes Value on every read
 * based on the page's bill type.
 */
using System;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;

using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business.PrintEngine
{
    #region 下面是所有的打印项实现

    //营业销售
    #region 特价菜品总消费
    /// <summary>
    ///特价菜品总消费 
    /// </summary>
    public class SpecialDishSumConsumptionPrintItem : BasePrintItem
    {
        /// <summary>
        /// Hands the format detail straight to BasePrintItem; this item keeps no state of its own
        /// and does all its work in GetOriginalValue.
        /// </summary>
        public SpecialDishSumConsumptionPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Every class in this file returns a different key string, so this literal must
                // stay exactly as spelled to keep this item distinguishable from the others.
                return "SpecialDishSumConsumption";
            }
        }

        /// <summary>
        /// Walks every dish list in DicOrderDish and adds up SumMoney() for the entries whose
        /// PriceType is 2, skipping all other price types. Unlike some items further down, it does
        /// not filter out package-child entries.
        /// </summary>
        protected override object GetOriginalValue()
        {
            var allDish = PrintPage.DataSource.DicOrderDish;
            // With no dish dictionary there is nothing to add, so a boxed int 0 is returned
            // instead of a summed amount.
            if (allDish == null)
            { return 0; }
            // Example: one list holds a PriceType 2 dish with SumMoney 30 and a PriceType 1 dish
            // with SumMoney 50, and a second list holds a PriceType 2 dish with SumMoney 20. The
            // inner sums are 30 and 20, so the result is 50. An empty list contributes 0.
            return allDish.Values.Sum(listOrder =>
                listOrder.Where(x => x.PriceType == 2)
                .Sum(o => o.SumMoney()));
        }

    }
    #endregion
    #region 折扣后菜品总消费
    /// <summary>
    ///折扣后菜品总消费 
    /// </summary>
    public class DishSumConsumptionAfterDiscPrintItem : BasePrintItem
    {
        /// <summary>
        /// Passes the format detail to the base class unchanged; the only custom behaviour is the
        /// after-discount total below.
        /// </summary>
        public DishSumConsumptionAfterDiscPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
        public override string ItemKey
        {
            get
            {
                return "DishSumConsumptionAfterDisc";
            }
        }
        /// <summary>
        /// Totals SumAterDiscountMoney() over every entry of every dish list, with no filter on
        /// price type or package membership.
        /// </summary>
        protected override object GetOriginalValue()
        {
            var allDish = PrintPage.DataSource.DicOrderDish;
            // A missing dictionary yields a boxed int 0 rather than an exception.
            if (allDish == null)
            { return 0; }
            // Example: lists [40, 25] and [10] of after-discount amounts give 65 + 10 = 75.
            // Package children are counted like any other entry here.
            return allDish.Values.Sum(listOrder =>
                listOrder.Sum(o => o.SumAterDiscountMoney()));
        }
    }
    #endregion
    #region 菜品总赠送
    /// <summary>
    ///菜品总赠送 
    /// </summary>
    public class DishSumPresentAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail to BasePrintItem; the present total is computed on demand in
        /// GetOriginalValue.
        /// </summary>
        public DishSumPresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
        public override string ItemKey
        {
            get
            {
                return "DishSumPresentAmount";
            }
        }
        /// <summary>
        /// Adds up PresentAmount across all dish lists. Entries flagged IsPackageChild count as 0,
        /// so only entries without that flag contribute.
        /// </summary>
        protected override object GetOriginalValue()
        {
            var allDish = PrintPage.DataSource.DicOrderDish;
            // Returns a boxed int 0 when there is no dish dictionary.
            if (allDish == null)
            { return 0; }
            // Example: a list with a non-child entry presenting 10 and a package-child entry
            // presenting 5 gives 10, because the child is replaced by 0 before summing.
            return allDish.Values.Sum(listOrder =>
                listOrder.Sum(o => o.IsPackageChild ? 0 : o.PresentAmount));
        }
    }
    #endregion
    #region 服务费
    /// <summary>
    ///服务费 
    /// </summary>
    public class ServiceCostPrintItem : BasePrintItem
    {
        #region 构造函数与属性

        /// <summary>
        /// The format detail passed here is what SetSuffix later edits when the page is assigned.
        /// </summary>
        public ServiceCostPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // This key is overridden here, but the amount itself comes from BasePrintItem;
                // this class only changes how the suffix reads.
                return "ServiceCost";
            }
        }

        /// <summary>
        /// 打印页面
        /// </summary>
        public override PrintPage PrintPage
        {
            // A pass-through to the base property; the override exists only to hook the setter.
            get
            {
                return base.PrintPage;
            }
            set
            {
                // The base page must be stored first, because the checks below read it back
                // through base.PrintPage and this.PrintPage.
                base.PrintPage = value;
                // The suffix is touched only for a cash data source; a null page or any other data
                // source leaves the format detail untouched.
                if (base.PrintPage != null && base.PrintPage.DataSource is CashDataSource)
                {
                    CashDataSource print = this.PrintPage.DataSource as CashDataSource;
                    // IsFreeServiceCost decides whether the free marker is added.
                    SetSuffix(print.IsFreeServiceCost);
                }
            }
        }
        #endregion

        /// <summary>
        /// Edits PrintFormatDetailInfo.Suffix in place rather than at print time, so the marker is
        /// prepended on each assignment of a cash page whose flag is set.
        /// </summary>
        private void SetSuffix(bool free)
        {
            if (free)
            {
                // Example: Suffix "元" becomes "(免)元". A null Suffix becomes just "(免)", because
                // string concatenation treats null as empty.
                this.PrintFormatDetailInfo.Suffix = "(免)" + this.PrintFormatDetailInfo.Suffix;
            }
        }
    }
    #endregion
    #region 低消加价
    /// <summary>
    ///低消加价 
    /// </summary>
    public class FillMinimumChargeCostPrintItem : BasePrintItem
    {
        #region 构造函数与属性

        /// <summary>
        /// Keeps no fields; the constructor only forwards the format detail that the PrintPage
        /// setter may later edit.
        /// </summary>
        public FillMinimumChargeCostPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // The key reported for this item; the amount comes from the base class, and this
                // class only decorates the suffix.
                return "FillMinimumChargeCost";
            }
        }

        /// <summary>
        /// 打印页面
        /// </summary>
        public override PrintPage PrintPage
        {
            get
            {
                return base.PrintPage;
            }
            set
            {
                // It is stored in the base first so the following type check sees the new page.
                base.PrintPage = value;
                // This mirrors the service-cost item, but it is driven by
                // IsFreeFillMinimumChargeCost; non-cash sources and a null page skip the suffix
                // change.
                if (base.PrintPage != null && base.PrintPage.DataSource is CashDataSource)
                {
                    CashDataSource print = this.PrintPage.DataSource as CashDataSource;
                    SetSuffix(print.IsFreeFillMinimumChargeCost);
                }
            }
        }
        #endregion

        /// <summary>
        /// Prepends the free marker to the existing suffix whenever the flag is true; a false flag
        /// leaves the suffix as configured.
        /// </summary>
        private void SetSuffix(bool free)
        {
            if (free)
            {
                // Example: Suffix "" becomes "(免)". The change is made on the format detail object
                // itself, so it persists for later reads.
                this.PrintFormatDetailInfo.Suffix = "(免)" + this.PrintFormatDetailInfo.Suffix;
            }
        }
    }
    #endregion
    #region 超时加价
    /// <summary>
    ///超时加价 
    /// </summary>
    public class TimeOutCostPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail to BasePrintItem and overrides nothing except the key.
        /// </summary>
        public TimeOutCostPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Only the key is overridden; any value this item shows comes from BasePrintItem's
                // own handling.
                return "TimeOutCost";
            }
        }
    }
    #endregion
    #region 其他加价
    /// <summary>
    ///其他加价 
    /// </summary>
    public class OtherCostPrintItem : BasePrintItem
    {
        public OtherCostPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item: no value computation or page hook of its own.
                return "OtherCost";
            }
        }
    }
    #endregion
    #region 折扣
    /// <summary>
    ///折扣 
    /// </summary>
    public class TotalDiscountAmountPrintItem : BasePrintItem
    {
        public TotalDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the discount amount is left to the base class.
                return "TotalDiscountAmount";
            }
        }
    }
    #endregion
    #region 账单折扣
    /// <summary>
    ///账单折扣 
    /// </summary>
    public class BillDiscountPrintItem : BasePrintItem
    {
        public BillDiscountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; nothing here reads the data source.
                return "BillDiscount";
            }
        }
    }
    #endregion
    #region 可折消费
    /// <summary>
    ///可折消费 
    /// </summary>
    public class AllowDiscountAmountPrintItem : BasePrintItem
    {
        public AllowDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the discountable consumption line.
                return "AllowDiscountAmount";
            }
        }
    }
    #endregion
    #region 不可折消费
    /// <summary>
    ///不可折消费 
    /// </summary>
    public class NoDiscountAmountPrintItem : BasePrintItem
    {
        public NoDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the non-discountable consumption line.
                return "NoDiscountAmount";
            }
        }
    }
    #endregion
    #region 折扣信息
    /// <summary>
    ///折扣信息 ，比如'9折优惠'等
    /// </summary>
    public class DiscountDescPrintItem : BasePrintItem
    {
        public DiscountDescPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the descriptive discount text comes from the base class.
                return "DiscountDesc";
            }
        }
    }
    #endregion
    #region 优惠信息
    /// <summary>
    ///优惠信息 ，比如'9折优惠'等
    /// </summary>
    public class ConDiscountDescPrintItem : BasePrintItem
    {
        public ConDiscountDescPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item, kept separate from DiscountDesc by its distinct key.
                return "ConDiscountDesc";
            }
        }
    }
    #endregion
    #region 手动抹零
    /// <summary>
    ///手动抹零 
    /// </summary>
    public class ManualCutMoneyPrintItem : BasePrintItem
    {
        public ManualCutMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the manual rounding-off amount.
                return "ManualCutMoney";
            }
        }
    }
    #endregion
    #region 消费金额
    /// <summary>
    ///消费金额 
    /// </summary>
    public class ConsumptionAmountPrintItem : BasePrintItem
    {
        public ConsumptionAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the consumption amount.
                return "ConsumptionAmount";
            }
        }
    }
    #endregion
    #region 特价优惠金额
    /// <summary>
    ///特价优惠金额 
    /// </summary>
    public class SpecailPreferentialPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail; the special-price preferential total is computed in
        /// GetOriginalValue.
        /// </summary>
        public SpecailPreferentialPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
        public override string ItemKey
        {
            get
            {
                // The key is spelled "Specail", and it must stay that way because it is returned
                // verbatim.
                return "SpecailPreferential";
            }
        }

        /// <summary>
        /// Adds up SpecialPreferentialAmount over all dish lists, excluding package-child entries,
        /// and always returns a decimal, even when there is no data.
        /// </summary>
        protected override System.Object GetOriginalValue()
        {
            var dataSource = PrintPage.DataSource;
            if (dataSource == null)
            {
                // A missing data source returns decimal zero, so the result type stays decimal in
                // every branch.
                return 0m;
            }
            var allDish = dataSource.DicOrderDish;
            decimal sum = 0;
            // A null dictionary leaves sum at 0, so the method falls through to return 0m.
            if (allDish == null)
            { sum += 0; }
            else
            {
                // Example: entries with amounts 3.5 (non-child), 2 (package child) and 1.5
                // (non-child) give 3.5 + 0 + 1.5 = 5.0.
                sum += allDish.Values.Sum(listOrder =>
                    listOrder.Sum(o => o.IsPackageChild ? 0 : o.SpecialPreferentialAmount));
            }
            // The accumulated decimal is boxed as the item's original value.
            return sum; 
        }

    }
    #endregion
    #region 会员价优惠金额
    /// <summary>
    ///会员优惠金额
    /// </summary>
    public class MemberPreferentialPrintItem : BasePrintItem
    {
        /// <summary>
        /// Passes the format detail to BasePrintItem; the member-price savings are summed below.
        /// </summary>
        public MemberPreferentialPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                return "MemberPreferential";
            }
        }

        /// <summary>
        /// This has the same shape as the special-price item but reads MemberPreferentialAmount: a
        /// null data source or dictionary yields 0m, and package children count as 0.
        /// </summary>
        protected override System.Object GetOriginalValue()
        {
            var dataSource = PrintPage.DataSource;
            if (dataSource == null)
            {
                // Decimal zero keeps the return type consistent with the summed branch.
                return 0m;
            }
            var allDish = dataSource.DicOrderDish;
            decimal sum = 0;
            if (allDish == null)
            { sum += 0; }
            else
            {
                // Example: two lists with non-child member savings of 4 and 6 and a package child
                // of 2 give 4 + 6 = 10.
                sum += allDish.Values.Sum(listOrder =>
                    listOrder.Sum(o => o.IsPackageChild ? 0 : o.MemberPreferentialAmount));
            }
            return sum;
        }

    }
    #endregion
    #region 优惠金额
    /// <summary>
    ///优惠金额 
    /// </summary>
    public class PreferentialAmountPrintItem : BasePrintItem
    {
        public PreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the overall preferential amount is left to the base class.
                return "PreferentialAmount";
            }
        }
    }
    #endregion
    #region 其他优惠金额
    /// <summary>
    ///其他优惠金额 
    /// </summary>
    public class OtherPreferentialAmountPrintItem : BasePrintItem
    {
        public OtherPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for other preferential amounts.
                return "OtherPreferentialAmount";
            }
        }
    }
    #endregion
    #region 人均消费
    /// <summary>
    ///人均消费 
    /// </summary>
    public class PersonConsumptionPrintItem : BasePrintItem
    {
        public PersonConsumptionPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; no per-person division happens in this class.
                return "PersonConsumption";
            }
        }
    }
    #endregion
    #region 免服务费金额
    /// <summary>
    ///免服务费金额 
    /// </summary>
    public class FreeServiceAmountPrintItem : BasePrintItem
    {
        public FreeServiceAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the waived service amount.
                return "FreeServiceAmount";
            }
        }
    }
    #endregion
    #region 免低消金额
    /// <summary>
    ///免低消金额 
    /// </summary>
    public class FreeMinAmountPrintItem : BasePrintItem
    {
        public FreeMinAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the waived minimum-charge amount.
                return "FreeMinAmount";
            }
        }
    }
    #endregion
    #region 还差低消金额
    /// <summary>
    ///还差低消金额 
    /// </summary>
    public class SmallAmountPrintItem : BasePrintItem
    {
        public SmallAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the amount still short of the minimum charge.
                return "SmallAmount";
            }
        }
    }
    #endregion
    //收款结算
    #region 订金
    /// <summary>
    ///订金 
    /// </summary>
    public class BookMoneyPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail to BasePrintItem and adds only a key.
        /// </summary>
        public BookMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the deposit.
                return "BookMoney";
            }
        }
    }
    #endregion
    #region 订金退款
    /// <summary>
    ///订金退款 
    /// </summary>
    public class BookMoneyRefundPrintItem : BasePrintItem
    {
        public BookMoneyRefundPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the deposit refund.
                return "BookMoneyRefund";
            }
        }
    }
    #endregion
    #region 应付金额
    /// <summary>
    ///应付金额 
    /// </summary>
    public class ShowPayAmountPrintItem : BasePrintItem
    {
        public ShowPayAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the amount payable.
                return "ShowPayAmount";
            }
        }
    }
    #endregion
    #region 已收金额
    /// <summary>
    ///已收金额 
    /// </summary>
    public class ReceivedAmountPrintItem : BasePrintItem
    {
        public ReceivedAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the amount received.
                return "ReceivedAmount";
            }
        }
    }
    #endregion
    #region 总付款金额
    /// <summary>
    ///总付款金额 
    /// </summary>
    public class TotalObligationAmountPrintItem : BasePrintItem
    {
        public TotalObligationAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the total payment amount.
                return "TotalObligationAmount";
            }
        }
    }
    #endregion
    #region 菜品厨打总价
    /// <summary>
    ///菜品厨打总价 
    /// </summary>
    public class DishCookingTotPricePrintItem : BasePrintItem
    {
        public DishCookingTotPricePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the kitchen-print total price is not computed here.
                return "DishCookingTotPrice";
            }
        }
    }
    #endregion
    #region 套餐明细菜品原价总和
    /// <summary>
    ///套餐明细菜品原价总和 
    /// </summary>
    public class PackageSubDishReferencePriceSumAmountPrintItem : BasePrintItem
    {
        public PackageSubDishReferencePriceSumAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the sum of package sub-dish reference prices is not computed in
                // this class.
                return "PackageSubDishReferencePriceSumAmount";
            }
        }
    }
    #endregion
    #region 支付找零金额
    /// <summary>
    ///支付找零金额 
    /// </summary>
    public class PaymentChangeMoneyPrintItem : BasePrintItem
    {
        /// <summary>
        /// The format detail passed here has its Title rewritten when a cash page is assigned.
        /// </summary>
        public PaymentChangeMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                return "PaymentChangeMoney";
            }
        }
        /// <summary>
        /// 打印页面
        /// </summary>
        public override PrintPage PrintPage
        {
            get
            {
                // A pass-through getter; the override exists so the setter can adjust the title.
                return base.PrintPage;
            }
            set
            {
                // It is stored in the base first so the cash check below sees the new page.
                base.PrintPage = value;
                // The title is changed only when the data source is a CashDataSource; otherwise
                // the configured title is kept.
                if (base.PrintPage != null && base.PrintPage.DataSource is CashDataSource)
                {
                    CashDataSource print = this.PrintPage.DataSource as CashDataSource;
                    // Prepends PaymentChangePrefix to the existing Title in place, so each such
                    // assignment prefixes again. Example: prefix "现金" and title "找零" give "现金找零".
                    // A null prefix adds nothing.
                    this.PrintFormatDetailInfo.Title = print.PaymentChangePrefix + this.PrintFormatDetailInfo.Title;
                }
            }
        }
    }
    #endregion
    #region 会员姓名
    /// <summary>
    ///会员姓名 
    /// </summary>
    public class VipNamePrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail; the member name value is left to BasePrintItem.
        /// </summary>
        public VipNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the member name.
                return "VipName";
            }
        }
    }
    #endregion
    #region 会员卡号
    /// <summary>
    ///会员卡号 
    /// </summary>
    public class VipCardNoPrintItem : BasePrintItem
    {
        public VipCardNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the member card number.
                return "VipCardNo";
            }
        }
    }
    #endregion
    #region 会员卡类型
    /// <summary>
    ///会员卡类型 
    /// </summary>
    public class VipCardTypePrintItem : BasePrintItem
    {
        public VipCardTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card type.
                return "VipCardType";
            }
        }
    }
    #endregion
    #region 会员手机号码
    /// <summary>
    ///会员手机号码 
    /// </summary>
    public class VipPhonePrintItem : BasePrintItem
    {
        public VipPhonePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the member phone number.
                return "VipPhone";
            }
        }
    }
    #endregion
    #region 会员卡积分
    /// <summary>
    ///会员卡积分
    /// </summary>
    public class CardScroePrintItem : BasePrintItem
    {
        public CardScroePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // The key is spelled "CardScroe" and returned exactly as written.
                return "CardScroe";
            }
        }
    }
    #endregion
    #region 会员卡总积分
    /// <summary>
    ///会员卡总积分
    /// </summary>
    public class CardTotolScroePrintItem : BasePrintItem
    {
        public CardTotolScroePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // The key is spelled "CardTotolScroe"; it stays distinct from CardScroe.
                return "CardTotolScroe";
            }
        }
    }
    #endregion
    #region 会员卡余额
    /// <summary>
    ///会员卡余额
    /// </summary>
    public class CardLeftAmountPrintItem : BasePrintItem
    {
        public CardLeftAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card balance.
                return "CardLeftAmount";
            }
        }
    }
    #endregion

    #region 账单会员卡本次消费
    /// <summary>
    ///账单会员卡本次消费 
    /// </summary>
    public class ConsumeSelfMoneyPrintItem : BasePrintItem
    {
        public ConsumeSelfMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card's own-money part of this bill.
                return "ConsumeSelfMoney";
            }
        }
    }
    #endregion
    #region 账单会员卡赠送
    /// <summary>
    ///账单会员卡赠送
    /// </summary>
    public class ConsumeGiveMoneyPrintItem : BasePrintItem
    {
        public ConsumeGiveMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card's bonus-money part of this bill.
                return "ConsumeGiveMoney";
            }
        }
    }
    #endregion
    #region 销售收入合计
    /// <summary>
    ///销售收入合计
    /// </summary>
    public class SaleIncomeSumPrintItem : BasePrintItem
    {
        public SaleIncomeSumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the sales income total.
                return "SaleIncomeSum";
            }
        }
    }
    #endregion

    #region 会员卡优惠理由
    /// <summary>
    ///会员卡优惠理由
    /// </summary>
    public class CardPreferentialRemarkPrintItem : BasePrintItem
    {
        public CardPreferentialRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card preferential remark.
                return "CardPreferentialRemark";
            }
        }
    }
    #endregion
    #region 会员卡可用券
    /// <summary>
    ///会员卡可用券
    /// </summary>
    public class CardTicketCanUsedCountPrintItem : BasePrintItem
    {
        public CardTicketCanUsedCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the count of usable card coupons.
                return "CardTicketCanUsedCount";
            }
        }
    }
    #endregion
    #region 发票金额
    /// <summary>
    ///发票金额 
    /// </summary>
    public class InvoiceMoneyPrintItem : BasePrintItem
    {
        public InvoiceMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the invoice amount.
                return "InvoiceMoney";
            }
        }
    }
    #endregion
    #region 有效期至
    /// <summary>
    ///有效期至 
    /// </summary>
    public class ExpireDatePrintItem : BasePrintItem
    {
        public ExpireDatePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the expiry date.
                return "ExpireDate";
            }
        }
    }
    #endregion
    #region 已开票金额
    /// <summary>
    ///已开票金额 
    /// </summary>
    public class AlreadyInvoicingPrintItem : BasePrintItem
    {
        public AlreadyInvoicingPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the amount already invoiced.
                return "AlreadyInvoicing";
            }
        }
    }
    #endregion
    #region 预存金额备注
    /// <summary>
    ///预存金额备注 
    /// </summary>
    public class StoredRecordDescPrintItem : BasePrintItem
    {
        public StoredRecordDescPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the stored-value remark.
                return "StoredRecordDesc";
            }
        }
    }
    #endregion
    #region 预存金额
    /// <summary>
    ///预存金额 
    /// </summary>
    public class StoredValuesPrintItem : BasePrintItem
    {
        public StoredValuesPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the stored-value amount.
                return "StoredValues";
            }
        }
    }
    #endregion
    #region 微信支付二维码
    /// <summary>
    ///微信支付二维码 
    /// </summary>
    public class WxPayQRCodePrintItem : BasePrintItem
    {
        public WxPayQRCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; nothing here builds or encodes a QR code.
                return "WxPayQRCode";
            }
        }
    }
    #endregion
    #region 微信桌台二维码
    /// <summary>
    ///微信桌台二维码 
    /// </summary>
    public class WxTableQrCodePrintItem : BasePrintItem
    {
        public WxTableQrCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the table QR code, kept separate from the payment QR code by
                // its key.
                return "WxTableQrCode";
            }
        }
    }
    #endregion
    #region 积分
    /// <summary>
    ///积分 
    /// </summary>
    public class ScroePrintItem : BasePrintItem
    {
        public ScroePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // The key is spelled "Scroe" and is kept as written.
                return "Scroe";
            }
        }
    }
    #endregion
    #region 自身消费
    /// <summary>
    ///自身消费 
    /// </summary>
    public class SelfMoneyPrintItem : BasePrintItem
    {
        public SelfMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the self-paid money.
                return "SelfMoney";
            }
        }
    }
    #endregion
    #region 赠送金额
    /// <summary>
    ///赠送金额 
    /// </summary>
    public class GiveMoneyPrintItem : BasePrintItem
    {
        public GiveMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item, distinct from DPresentMoney and ConsumeGiveMoney by its key.
                return "GiveMoney";
            }
        }
    }
    #endregion
    #region 会员价预估优惠金额
    /// <summary>
    ///会员价预估优惠金额 
    /// </summary>
    public class MemberEstimatePreferentialAmountPrintItem : BasePrintItem
    {
        public MemberEstimatePreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the estimated member-price saving.
                return "MemberEstimatePreferentialAmount";
            }
        }
    }
    #endregion

    #region 卡面号
    /// <summary>
    ///卡面号
    /// </summary>
    public class CardFaceNumberPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail; the card face number is supplied by the base class.
        /// </summary>
        public CardFaceNumberPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card face number.
                return "CardFaceNumber";
            }
        }
    }
    #endregion
    #region 切纸打印
    /// <summary>
    ///切纸打印
    /// </summary>
    public class CutPaperPrintItem : BasePrintItem
    {
        /// <summary>
        /// Value is set once at construction, so this item carries the same fixed string no matter
        /// which page or data source it is attached to.
        /// </summary>
        public CutPaperPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
            // This is a fixed comma-separated list of numbers taken as the item's value; nothing
            // in this class changes it afterwards.
            Value = "29,86,66,0";
        }

        public override string ItemKey
        {
            get
            {
                return "CutPaper";
            }
        }
    }
    #endregion
    #region 税控码信息
    /// <summary>
    ///税控码信息
    /// </summary>
    public class TaxesPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail; the tax-control information comes from the base class.
        /// </summary>
        public TaxesPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for tax-control information.
                return "Taxes";
            }
        }
    }
    #endregion
    #region 会员地址
    /// <summary>
    ///会员地址
    /// </summary>
    public class MemberAddressPrintItem : BasePrintItem
    {
        public MemberAddressPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the member address.
                return "MemberAddress";
            }
        }
    }
    #endregion
    #region 操作时间
    /// <summary>
    ///操作时间
    /// </summary>
    public class OperatorTimePrintItem : BasePrintItem
    {
        public OperatorTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the operation time.
                return "OperatorTime";
            }
        }
    }
    #endregion


    #region 充值金额
    /// <summary>
    /// 充值金额T2
    /// </summary>
    public class DRechargeMoneyPrintItem : BasePrintItem
    {
        /// <summary>
        /// Forwards the format detail; the recharge amount is left to BasePrintItem.
        /// </summary>
        public DRechargeMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item; the leading "D" in this and the following keys is part of the
                // literal.
                return "DRechargeMoney";
            }
        }
    }
    #endregion
    #region 赠送金额T2
    /// <summary>
    ///赠送金额 
    /// </summary>
    public class DPresentMoneyPrintItem : BasePrintItem
    {
        public DPresentMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item, distinct from GiveMoney by its key.
                return "DPresentMoney";
            }
        }
    }
    #endregion
    #region 赠送积分T2
    /// <summary>
    ///赠送积分
    /// </summary>
    public class DPresentScorePrintItem : BasePrintItem
    {
        public DPresentScorePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for bonus points.
                return "DPresentScore";
            }
        }
    }
    #endregion
    #region 办卡T2
    /// <summary>
    ///办卡手续费
    /// </summary>
    public class DCostMoneyPrintItem : BasePrintItem
    {
        public DCostMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the card-issuing fee.
                return "DCostMoney";
            }
        }
    }
    #endregion
    #region 本次充值金额合计
    /// <summary>
    ///本次充值金额合计
    /// </summary>
    public class TotalRechargeMoneyPrintItem : BasePrintItem
    {
        public TotalRechargeMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Key-only item for the total recharged in this operation.
                return "TotalRechargeMoney";
            }
        }
    }
    #endregion

    #region 分隔栏打印项
    /// <summary>
    ///分隔栏打印项
    /// </summary>
    public class SplitLinePrintItem : BasePrintItem
    {
        /// <summary>
        /// Copies the format's DataFormat into Value when the item is built, so the separator text
        /// is whatever the format defines, fixed from that point.
        /// </summary>
        public SplitLinePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
            // A later change to DataFormat on the detail does not update Value, because the copy
            // is taken only here.
            Value = printFormatDetailInfo.DataFormat;
        }

        public override string ItemKey
        {
            get
            {
                return "SplitLine";
            }
        }
    }
    #endregion
     
    #region 标题栏
     
    /// <summary>
    /// 标题栏_特殊处理
    /// </summary>
    public class TitlePrintItem : BasePrintItem
    {
        public TitlePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        public override string ItemKey
        {
            get
            {
                // Unlike the other items, the key does not follow the class name: this class
                // returns "ExtendTitle", not "Title".
                return "ExtendTitle";
            }
        }

        /// <summary>
        /// 打印项值 
        /// </summary>
        public override object Value
        {
            // This reads PrintPage.PrintFormatMaster, so the page must be assigned before Value is
            // read.
            get
            {
                // When the bill type number is 920 and the stored value is non-blank, the stored
                // value is shown on its own, without the configured ItemValue in front.
                if (PrintPage.PrintFormatMaster.BillTypeNo == 920 && base.Value != null && !string.IsNullOrWhiteSpace(base.Value.ToString()))
                {
                    return base.Value;
                }
                else
                {
                    // In every other case, ItemValue is prefixed. Example: ItemValue "桌号:" and a
                    // stored value "A1" give "桌号:A1". A null stored value gives just ItemValue,
                    // and for bill type 920 a blank value also lands here.
                    return PrintFormatDetailInfo.ItemValue + (base.Value == null ? string.Empty : base.Value);
                }
            }
            // Writes go straight to the base, so the combination above happens only on read and is
            // not stored.
            set => base.Value = value;
        }
    }

    #endregion

    #endregion
}
