/*
 * Defines the daily settlement ticket as a set of top-level properties that hold strings, nested
 * row models or lists of rows. Each property carries a TicketItemParam whose numeric id begins
 * with a digit that matches its group: 1 for basic and bottom info, 2 for collection
 * reconciliation, 3 for operating data and 4 for sales data. SetPrintModelData fills the instance
 * by reflection from the DailySettlementPrintModel held in PrintData, so PrintData must be set
 * before that call.
 */
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Reflection;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// Only the items typed as nested models or lists use TicketCellType.Custom. The plain string
    /// items use the title, title-value or centre-line cell types.
    /// </summary>
    public class DailySettlementPrintModel : BasePrintModel
    {
        /// <summary>
        /// 票据名称
        /// </summary>
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.TitleValue, "", "XX门店日结单")]
        [TicketItemStyle(0, 0, 3, 1, 0, 1)]
        public string TicketName { get; set; }

        /// <summary>
        /// Ids rise in steps of 100 inside a group, and 10300 is left out between this item and
        /// CustomText.
        /// </summary>
        [TicketItemParam(10200, "日结基本信息", "基础信息", TicketCellType.Custom, "", "")]
        public DailySettlementBasePrintModel BaseInfo { get; set; }

        [TicketItemParam(10400, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        [TicketItemParam(10500, "自定义标题", "底部信息", TicketCellType.CenterLineValue, "自定义标题", "")]
        public string CustomTitleText { get; set; }

        /// <summary>
        /// The collection group opens with one object of totals, and the rest of the 2xxxx group is
        /// lists of rows.
        /// </summary>
        [TicketItemParam(20100, "总收款金额", "收款对账", TicketCellType.Custom, "", "")]
        public TotalCollectionPrintModel TotalCollection { get; set; }

        [TicketItemParam(20200, "收款合计", "收款对账", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> TotalReceipts { get; set; }

        [TicketItemParam(20300, "未计入总收款的支付方式", "收款对账", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> NotInTotalReceipts { get; set; }

        [TicketItemParam(20400, "收款明细", "收款对账", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> PaymentDetails { get; set; }

        [TicketItemParam(20500, "跨天反结", "收款对账", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> CrossHeavenReversal { get; set; }

        /// <summary>
        /// Stored-value adjustments use this class's own nested row type instead of
        /// HandoverPaymentGridPrintModel rows.
        /// </summary>
        [TicketItemParam(20600, "储值调账", "收款对账", TicketCellType.Custom, "", "")]
        public List<StoredAdjustmentPrintModel> StoredAdjustment { get; set; }

        #region 经营数据

        /// <summary>
        /// The operating data group mixes single summary objects (overview, indicators, other
        /// revenue) with lists of grid rows.
        /// </summary>
        [TicketItemParam(30100, "营业收入概况", "经营数据", TicketCellType.Custom, "", "")]
        public OperatingOverviewPrintModel OperatingOverview { get; set; }

        [TicketItemParam(30200, "营业收入明细", "经营数据", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> OperatingDetails { get; set; }

        [TicketItemParam(30300, "营业指标", "经营数据", TicketCellType.Custom, "", "")]
        public OperatingIndicatorsPrintModel OperatingIndicators { get; set; }

        [TicketItemParam(30400, "优惠科目明细", "经营数据", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> DiscountDetails { get; set; }

        [TicketItemParam(30500, "营业指标明细", "经营数据", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> OperatingIndicatorsDetails { get; set; }

        [TicketItemParam(30600, "收入构成", "经营数据", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> RevenueComposition { get; set; }

        [TicketItemParam(30700, "敏感操作统计", "经营数据", TicketCellType.Custom, "", "")]
        public List<HandoverPaymentGridPrintModel> SensitiveOperationStatistics { get; set; }
        [TicketItemParam(30800, "其他业务收入概览", "经营数据", TicketCellType.Custom, "", "")]
        public OtherBusinessRevenueOverviewPrintModel OtherBusinessRevenueOverview { get; set; }

        #endregion

        #region 销售数据

        /// <summary>
        /// The sales group is one overview object followed by seven lists of
        /// DailySettlementDishGridPrintModel rows, ids 40200 to 40800. The lists group by sub-type,
        /// type, name, department and spec, then cover returns and gifts.
        /// </summary>
        [TicketItemParam(40100, "销售概览", "销售数据", TicketCellType.Custom, "", "")]
        public SalesOverviewPrintModel SalesOverview { get; set; }

        [TicketItemParam(40200, "按小类统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> SecondTypeStatistics { get; set; }

        [TicketItemParam(40300, "按大类统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> FirstTypeStatistics { get; set; }

        [TicketItemParam(40400, "按名称统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> DishNameStatistics { get; set; }

        [TicketItemParam(40500, "按部门统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> DepartmentStatistics { get; set; }

        [TicketItemParam(40600, "按规格统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> UnitStatistics { get; set; }

        [TicketItemParam(40700, "退菜统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> DishReturnStatistics { get; set; }

        [TicketItemParam(40800, "赠菜统计", "销售数据", TicketCellType.Custom, "", "")]
        public List<DailySettlementDishGridPrintModel> DishGiftStatistics { get; set; }
        #endregion

        /// <summary>
        /// Copies every writable public property, inherited ones included, from the model in
        /// PrintData onto this instance. The copy is shallow, so nested objects and lists end up
        /// shared between the two.
        /// </summary>
        public override void SetPrintModelData()
        {
            // PrintData must hold a DailySettlementPrintModel. With as, a null PrintData or one of
            // another type yields null, and GetValue on these instance properties then throws
            // TargetException.
            var source = PrintData as DailySettlementPrintModel;
            // GetType gives the runtime type, and GetProperties returns the public properties
            // declared on it and on its base classes.
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                // Read-only properties are skipped, because SetValue on a property without a set
                // accessor throws ArgumentException.
                if (property.CanWrite)
                {
                    // A null value on the source is copied too, so it overwrites whatever this
                    // instance held for that property.
                    object value = property.GetValue(source);
                    // For example, after this step TotalReceipts here is the same List object as
                    // source.TotalReceipts, so a row added through either one shows in both.
                    property.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Header fields of the settlement. Every value, times and periods included, is held as
        /// already formatted text.
        /// </summary>
        public class DailySettlementBasePrintModel
        {
            public string DailySettlementTime { get; set; }

            public string OperatorName { get; set; }

            public string DaySettlementMode { get; set; }

            public string StatPeriod { get; set; }
            public string BusinessDate { get; set; }

        }
        /// <summary>
        /// Holds the total collection and five collection sources as display strings. No sum is
        /// computed here, so the total is whatever the caller supplied.
        /// </summary>
        public class TotalCollectionPrintModel
        {
            public string TotalCollection { get; set; }
            public string BusinessCollection { get; set; }
            public string MemberRechargeCollection { get; set; }
            public string CreditRepaymentCollection { get; set; }
            public string DepositCollection { get; set; }
            public string GiftCardCollection { get; set; }
        }
        /// <summary>
        /// One row of the stored-value adjustment list: a type label, a count, and the actual and
        /// free stored amounts, all as text.
        /// </summary>
        public class StoredAdjustmentPrintModel
        {

            public string AdjustmentType { get; set; }

            public string AdjustmentQuantity { get; set; }

            public string ActualStoreAmount { get; set; }

            public string FreeStoreAmount { get; set; }
        }

        /// <summary>
        /// Four amount strings for the other-revenue overview. Like TotalCollectionPrintModel, it
        /// holds text only and does no arithmetic.
        /// </summary>
        public class OtherBusinessRevenueOverviewPrintModel
        {
            public string MemberRechargeAmount { get; set; }

            public string CreditRepaymentAmount { get; set; }

            public string DepositAmount { get; set; }

            public string GiftCardAmount { get; set; }
        }
        public class OtherBusinessRevenueDetailPrintModel
        {
            //储值调整
            public string ActualStoreAmount { get; set; }
            public string FreeStoreAmount { get; set; }
            //储值充值
            public string MemeberRechargePaymentDiscountAmount { get; set; }

            //企挂还款
            public string CreditRepaymentAmount { get; set; }
            public string CreditDiscountAmount { get; set; }
            public string CreditPaymentDiscountAmount { get; set; }

            //订金收款
            public string DepositReciveAmount { get; set; }
            public string DepositConsumeAmount { get; set; }
            public string DepositRefundAmount { get; set; }
            public string DepositTransferAmount { get; set; }

            //礼品卡
            public string GiftCardOrderAmount { get; set; }
            public string GiftCardOrderDiscountAmount { get; set; }
            public string GiftCardPaymentDiscountAmount { get; set; }
            public string GiftCardActualStoreAmount { get; set; }
            public string GiftCardFreeStoreAmount { get; set; }
        }
        /// <summary>
        /// Sales overview figures as text. Revenue, amount and discount are not checked against one
        /// another here.
        /// </summary>
        public class SalesOverviewPrintModel
        {
            public string SalesRevenue { get; set; }
            public string SalesAmount { get; set; }
            public string DiscountAmount { get; set; }
            public string FoodRevenue { get; set; }
            public string ServiceFeeRevenue { get; set; }
        }
        /// <summary>
        /// One row type serves all seven sales lists. It carries every grouping column (dish, type,
        /// department, spec) plus quantity, amount and revenue as strings.
        /// </summary>
        public class DailySettlementDishGridPrintModel
        {
            public string DishName { get; set; }
            public string DishTypeName { get; set; }
            public string DepartmentName { get; set; }
            public string SpecName { get; set; }
            public string SaleQuantity { get; set; }
            public string SaleAmount { get; set; }
            public string SaleRevenue { get; set; }
        }
        /// <summary>
        /// Holds a count string and an amount string for each sensitive operation kind: reverse
        /// settlement, free charge, void, dish return and dish gift.
        /// </summary>
        public class SensitiveOperationPrintModel
        {
            public string ReverseSettlementQuantity { get; set; }
            public string ReverseSettlementAmount { get; set; }
            public string FreeChargeQuantity { get; set; }
            public string FreeChargeAmount { get; set; }
            public string VoidQuantity { get; set; }
            public string VoidAmount { get; set; }
            public string DishReturnQuantity { get; set; }
            public string DishReturnAmount { get; set; }
            public string DishGiftQuantity { get; set; }
            public string DishGiftAmount { get; set; }
        }
    }
}
