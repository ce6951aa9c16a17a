/*
 * Declares a catalogue of report functions as nested types of BMSystem's TransactionModule and
 * ReportModule. Each one implements IFunction by returning fixed data: a Chinese display label,
 * the fully qualified name of the form type behind the report, and arrays of Operation values for
 * the actions that report offers. Every property is expression-bodied, so each read builds a fresh
 * array or returns the same string literal. Nothing is cached, no state is shared between
 * instances, and no call order is needed. Wherever a class here declares both arrays,
 * OperationsDependence holds exactly the same values, in the same order, as Operations.
 */
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Infrastructure
{
    public partial class BMSystem
    {
        public partial class TransactionModule : IModule
        {
            #region 内置类集
            public partial class SettlementQueryFunction : IFunction
            {
                /// <summary>
                /// The form is named by a string holding its fully qualified type name. Renaming or
                /// moving that form class is therefore not checked by the compiler, and this string
                /// has to be edited by hand to stay in step.
                /// </summary>
                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.SettlementReportForm" };
                /// <summary>
                /// Only one operation, the settlement query, belongs to this function. Each read of
                /// the property allocates a new one-element array, so a caller that changes the
                /// returned array has no effect on later reads.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_Settlement_Query
               };

                /// <summary>
                /// Repeats the single value from Operations. The elements are boxed Operation
                /// values typed as Enum, so comparing two of them with == compares references and
                /// is false even for equal values. Match entries with Equals, or cast them back to
                /// Operation first.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_Settlement_Query
               };
            }
            /// <summary>
            /// Business-day summary report. Its operation set differs from the other reports here:
            /// it has four entries, and a ContentSet operation stands where the others have
            /// separate Filter and Set entries.
            /// </summary>
            public class DaySaleReportFunction : IFunction
            {
                /// <summary>
                /// Label meaning "business day summary". Because the property returns a string
                /// literal, every read yields the same interned instance.
                /// </summary>
                public string FunctionName => "营业日汇总";

                /// <summary>
                /// Like every ClassTypeName here, this is a one-element array rebuilt on each read.
                /// A caller that needs the form name takes element 0.
                /// </summary>
                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.DaySaleReport" };
                /// <summary>
                /// Grants query, export, print and content setting for the day summary, kept in
                /// that order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_DaySaleReport_Query,
                    Operation.Rpt_DaySaleReport_Export,
                    Operation.Rpt_DaySaleReport_Print,
                    Operation.Rpt_DaySaleReport_ContentSet
               };

                /// <summary>
                /// Identical to Operations, including order. Nothing in the code ties the two
                /// arrays together, so adding or removing an operation in one means editing the
                /// other by hand to keep them matching.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_DaySaleReport_Query,
                    Operation.Rpt_DaySaleReport_Export,
                    Operation.Rpt_DaySaleReport_Print,
                    Operation.Rpt_DaySaleReport_ContentSet
               };
            }
            /// <summary>
            /// Returned-goods report, labelled "returned item query". Its five operations follow
            /// the Query, Export, Filter, Print, Set order that most report functions in this code
            /// use.
            /// </summary>
            public class ReturnDishConditionFunction : IFunction
            {
                public string FunctionName => "退货情况查询";

                /// <summary>
                /// Points at the returned-goods report form by full type name. The name must match
                /// that type exactly, including namespace and case.
                /// </summary>
                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.ReturnDishConditionReportForm" };

                /// <summary>
                /// The final element ends with a trailing comma, which C# allows in array
                /// initializers. Appending a further operation needs no change to the line above
                /// it.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_ReturnDishConditionReport_Query,
                    Operation.Rpt_ReturnDishConditionReport_Export,
                    Operation.Rpt_ReturnDishConditionReport_Filter,
                    Operation.Rpt_ReturnDishConditionReport_Print,
                    Operation.Rpt_ReturnDishConditionReport_Set,
               };

                /// <summary>
                /// Same five values and order as Operations. Any permission added above should be
                /// mirrored here as well.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_ReturnDishConditionReport_Query,
                    Operation.Rpt_ReturnDishConditionReport_Export,
                    Operation.Rpt_ReturnDishConditionReport_Filter,
                    Operation.Rpt_ReturnDishConditionReport_Print,
                    Operation.Rpt_ReturnDishConditionReport_Set,
               };
            }
            /// <summary>
            /// Gift report, labelled "gift query", for items given away free. It uses the Query,
            /// Export, Filter, Print, Set layout.
            /// </summary>
            public class GaveAwayDishConditionFunction : IFunction
            {
                public string FunctionName => "赠送情况查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.GaveAwayDishConditionReportForm" };

                /// <summary>
                /// The five gift-report operations. Their enum names share the
                /// GaveAwayDishConditionReport prefix with the form type.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_GaveAwayDishConditionReport_Query,
                    Operation.Rpt_GaveAwayDishConditionReport_Export,
                    Operation.Rpt_GaveAwayDishConditionReport_Filter,
                    Operation.Rpt_GaveAwayDishConditionReport_Print,
                    Operation.Rpt_GaveAwayDishConditionReport_Set,
               };

                /// <summary>
                /// Mirrors the gift-report Operations array value for value.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_GaveAwayDishConditionReport_Query,
                    Operation.Rpt_GaveAwayDishConditionReport_Export,
                    Operation.Rpt_GaveAwayDishConditionReport_Filter,
                    Operation.Rpt_GaveAwayDishConditionReport_Print,
                    Operation.Rpt_GaveAwayDishConditionReport_Set,
               };
            }
            /// <summary>
            /// Waiter performance report, labelled "waiter performance query". Its operations use
            /// the PushMoneyReport prefix, not the class name, so a search on the class name will
            /// not find the enum members.
            /// </summary>
            public class WaiterPushMoneyFunction : IFunction
            {
                public string FunctionName => "服务员业绩查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.WaiterPushMoneyReport" };

                /// <summary>
                /// Five PushMoneyReport operations in Query, Export, Filter, Print, Set order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_PushMoneyReport_Query,
                    Operation.Rpt_PushMoneyReport_Export,
                    Operation.Rpt_PushMoneyReport_Filter,
                    Operation.Rpt_PushMoneyReport_Print,
                    Operation.Rpt_PushMoneyReport_Set,
               };

                /// <summary>
                /// Kept equal to Operations for the waiter performance report.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_PushMoneyReport_Query,
                    Operation.Rpt_PushMoneyReport_Export,
                    Operation.Rpt_PushMoneyReport_Filter,
                    Operation.Rpt_PushMoneyReport_Print,
                    Operation.Rpt_PushMoneyReport_Set,
               };
            }
            /// <summary>
            /// Operator performance report, labelled "operator performance query". It uses the
            /// ManagerOrder prefix for both its form and its operations.
            /// </summary>
            public class ManagerOrderFunction : IFunction
            {
                public string FunctionName => "操作员业绩查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.ManagerOrderReportForm" };

                /// <summary>
                /// Five ManagerOrder operations in the usual Query, Export, Filter, Print, Set
                /// order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_ManagerOrder_Query,
                    Operation.Rpt_ManagerOrder_Export,
                    Operation.Rpt_ManagerOrder_Filter,
                    Operation.Rpt_ManagerOrder_Print,
                    Operation.Rpt_ManagerOrder_Set,
               };

                /// <summary>
                /// Same entries as Operations, in the same order.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_ManagerOrder_Query,
                    Operation.Rpt_ManagerOrder_Export,
                    Operation.Rpt_ManagerOrder_Filter,
                    Operation.Rpt_ManagerOrder_Print,
                    Operation.Rpt_ManagerOrder_Set,
               };
            }
            /// <summary>
            /// Ticket usage report, labelled "ticket usage". Its operations carry a Ticket_Used
            /// prefix without the Rpt_ marker the other reports use, and Print comes before Filter.
            /// </summary>
            public class TicketUsedReportFunction : IFunction
            {
                public string FunctionName => "票券使用情况";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.TicketUsedSumReportForm" };

                /// <summary>
                /// Order here is Query, Export, Print, Filter, Set. OperationsDependence keeps this
                /// same order, so a change to the sequence should be made in both arrays.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Ticket_Used_Query,
                    Operation.Ticket_Used_Export,
                    Operation.Ticket_Used_Print,
                    Operation.Ticket_Used_Filter,
                    Operation.Ticket_Used_Set,
               };

                /// <summary>
                /// Mirrors the ticket usage Operations exactly.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Ticket_Used_Query,
                    Operation.Ticket_Used_Export,
                    Operation.Ticket_Used_Print,
                    Operation.Ticket_Used_Filter,
                    Operation.Ticket_Used_Set,
               };
            }
            /// <summary>
            /// Online ticket report, labelled "online ticket query". Like the usage report, its
            /// operations carry a Ticket_Online prefix and list Print before Filter.
            /// </summary>
            public class TicketOnlineReportFunction : IFunction
            {
                public string FunctionName => "线上票券查询";

                /// <summary>
                /// The form's type name is held as text, so it must be kept identical, character
                /// for character, to the form class it refers to.
                /// </summary>
                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.TicketOnlineQueryReportFormcs" };

                /// <summary>
                /// Five Ticket_Online operations in Query, Export, Print, Filter, Set order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Ticket_Online_Query,
                    Operation.Ticket_Online_Export,
                    Operation.Ticket_Online_Print,
                    Operation.Ticket_Online_Filter,
                    Operation.Ticket_Online_Set,
               };

                /// <summary>
                /// Same values and order as the online ticket Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Ticket_Online_Query,
                    Operation.Ticket_Online_Export,
                    Operation.Ticket_Online_Print,
                    Operation.Ticket_Online_Filter,
                    Operation.Ticket_Online_Set,
               };
            }
            /// <summary>
            /// Coupon report, labelled "coupon query". It lists Print before Filter, as the ticket
            /// and discount reports do.
            /// </summary>
            public class CouponUsedReportFunction : IFunction
            {
                public string FunctionName => "优惠券情况查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.CouponUsedReportForm" };

                /// <summary>
                /// Five CouponUsedReport operations, with Print placed before Filter.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_CouponUsedReport_Query,
                    Operation.Rpt_CouponUsedReport_Export,
                    Operation.Rpt_CouponUsedReport_Print,
                    Operation.Rpt_CouponUsedReport_Filter,
                    Operation.Rpt_CouponUsedReport_Set,
               };

                /// <summary>
                /// Matches the coupon Operations array entry for entry.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_CouponUsedReport_Query,
                    Operation.Rpt_CouponUsedReport_Export,
                    Operation.Rpt_CouponUsedReport_Print,
                    Operation.Rpt_CouponUsedReport_Filter,
                    Operation.Rpt_CouponUsedReport_Set,
               };
            }
            /// <summary>
            /// Discount report, labelled "discount query". It follows the Query, Export, Print,
            /// Filter, Set order.
            /// </summary>
            public class DiscountReportFunction : IFunction
            {
                public string FunctionName => "折扣情况查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.DiscountReportForm" };

                /// <summary>
                /// The five DiscountReport operations, in the same order as the coupon report.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_DiscountReport_Query,
                    Operation.Rpt_DiscountReport_Export,
                    Operation.Rpt_DiscountReport_Print,
                    Operation.Rpt_DiscountReport_Filter,
                    Operation.Rpt_DiscountReport_Set,
               };

                /// <summary>
                /// Identical to the discount Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_DiscountReport_Query,
                    Operation.Rpt_DiscountReport_Export,
                    Operation.Rpt_DiscountReport_Print,
                    Operation.Rpt_DiscountReport_Filter,
                    Operation.Rpt_DiscountReport_Set,
               };
            }
            /// <summary>
            /// Report of checkouts that were reversed, labelled "reversed checkout query". It uses
            /// the AntiPaymentReport prefix throughout.
            /// </summary>
            public class AntiPaymentReportFunction : IFunction
            {
                public string FunctionName => "反结账情况查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.AntiPaymentReportForm" };

                /// <summary>
                /// Five AntiPaymentReport operations, with Print before Filter.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_AntiPaymentReport_Query,
                    Operation.Rpt_AntiPaymentReport_Export,
                    Operation.Rpt_AntiPaymentReport_Print,
                    Operation.Rpt_AntiPaymentReport_Filter,
                    Operation.Rpt_AntiPaymentReport_Set,
               };

                /// <summary>
                /// Same list as Operations for reversed checkouts.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_AntiPaymentReport_Query,
                    Operation.Rpt_AntiPaymentReport_Export,
                    Operation.Rpt_AntiPaymentReport_Print,
                    Operation.Rpt_AntiPaymentReport_Filter,
                    Operation.Rpt_AntiPaymentReport_Set,
               };
            }
            /// <summary>
            /// Report of reasons given for reversing a day-end close, labelled "reversed day-end
            /// reason query".
            /// </summary>
            public class AntiDaySettlementReportFunction : IFunction
            {
                public string FunctionName => "反日结原因查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.AntiDaySettlementReportForm" };

                /// <summary>
                /// Five AntiDaySettlementReport operations in Query, Export, Print, Filter, Set
                /// order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_AntiDaySettlementReport_Query,
                    Operation.Rpt_AntiDaySettlementReport_Export,
                    Operation.Rpt_AntiDaySettlementReport_Print,
                    Operation.Rpt_AntiDaySettlementReport_Filter,
                    Operation.Rpt_AntiDaySettlementReport_Set,
               };

                /// <summary>
                /// Mirrors the Operations array for reversed day-end reasons.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_AntiDaySettlementReport_Query,
                    Operation.Rpt_AntiDaySettlementReport_Export,
                    Operation.Rpt_AntiDaySettlementReport_Print,
                    Operation.Rpt_AntiDaySettlementReport_Filter,
                    Operation.Rpt_AntiDaySettlementReport_Set,
               };
            }
            /// <summary>
            /// Time-based charge report, labelled "timed charge query". It returns to the Query,
            /// Export, Filter, Print, Set order.
            /// </summary>
            public class TimeChargeFunction : IFunction
            {
                public string FunctionName => "计时费用查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.TimeChargeReportForm" };

                /// <summary>
                /// Five TimeChargeReport operations, with Filter before Print.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_TimeChargeReport_Query,
                    Operation.Rpt_TimeChargeReport_Export,
                    Operation.Rpt_TimeChargeReport_Filter,
                    Operation.Rpt_TimeChargeReport_Print,
                    Operation.Rpt_TimeChargeReport_Set,
               };

                /// <summary>
                /// Same values and order as the timed charge Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_TimeChargeReport_Query,
                    Operation.Rpt_TimeChargeReport_Export,
                    Operation.Rpt_TimeChargeReport_Filter,
                    Operation.Rpt_TimeChargeReport_Print,
                    Operation.Rpt_TimeChargeReport_Set,
               };
            }
            #endregion
        }
        public partial class ReportModule : IModule
        {
            /// <summary>
            /// Module label meaning "business reports". Each read returns the same literal.
            /// </summary>
            public string ModuleName => "营业报表";
            #region 内置类集
            /// <summary>
            /// Product sales report, labelled "product sales query". Its operations are named
            /// SalesDishesReceptionHistoryReport, which has "History" in it while the class and
            /// form names do not.
            /// </summary>
            public class SalesDishesReceptionFunction : IFunction
            {
                public string FunctionName => "商品销售查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.SalesDishesReceptionReportForm" };

                /// <summary>
                /// Five operations in Query, Export, Filter, Print, Set order, drawn from the
                /// SalesDishesReceptionHistoryReport group.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Query,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Export,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Filter,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Print,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Set,
               };

                /// <summary>
                /// Mirrors the product sales Operations exactly.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Query,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Export,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Filter,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Print,
                    Operation.Rpt_SalesDishesReceptionHistoryReport_Set,
               };

            }
            /// <summary>
            /// Cashier checkout report, labelled "cashier checkout query". The form type name ends
            /// in Rpt rather than ReportForm, so it cannot be derived from the class name and must
            /// be kept as written.
            /// </summary>
            public class OperatorCashDetailFunction : IFunction
            {
                public string FunctionName => "收银员结账查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.OperatorCashDetailRpt" };
                /// <summary>
                /// Five OperatorCashReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_OperatorCashReport_Query,
                    Operation.Rpt_OperatorCashReport_Export,
                    Operation.Rpt_OperatorCashReport_Filter,
                    Operation.Rpt_OperatorCashReport_Print,
                    Operation.Rpt_OperatorCashReport_Set,
               };
                /// <summary>
                /// Same list as Operations for the cashier checkout report.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_OperatorCashReport_Query,
                    Operation.Rpt_OperatorCashReport_Export,
                    Operation.Rpt_OperatorCashReport_Filter,
                    Operation.Rpt_OperatorCashReport_Print,
                    Operation.Rpt_OperatorCashReport_Set,
               };
            }
            /// <summary>
            /// Transaction journal report, labelled "transaction flow query". Its form type name
            /// also ends in Rpt.
            /// </summary>
            public class TransactionDetailFunction : IFunction
            {
                public string FunctionName => "交易流水查询";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.TransactionDetailRpt" };

                /// <summary>
                /// Five TransactionDetailReport operations in Query, Export, Filter, Print, Set
                /// order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_TransactionDetailReport_Query,
                    Operation.Rpt_TransactionDetailReport_Export,
                    Operation.Rpt_TransactionDetailReport_Filter,
                    Operation.Rpt_TransactionDetailReport_Print,
                    Operation.Rpt_TransactionDetailReport_Set,
               };

                /// <summary>
                /// Identical to the transaction journal Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_TransactionDetailReport_Query,
                    Operation.Rpt_TransactionDetailReport_Export,
                    Operation.Rpt_TransactionDetailReport_Filter,
                    Operation.Rpt_TransactionDetailReport_Print,
                    Operation.Rpt_TransactionDetailReport_Set,
               };
            }
            /// <summary>
            /// Deposit statistics report, labelled "deposit statistics report".
            /// </summary>
            public class BookMoneyStatisticsFunction : IFunction
            {
                public string FunctionName => "订金统计报表";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.BookMoneyStatisticsReportForm" };

                /// <summary>
                /// Five BookMoneyStatisticsReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_BookMoneyStatisticsReport_Query,
                    Operation.Rpt_BookMoneyStatisticsReport_Export,
                    Operation.Rpt_BookMoneyStatisticsReport_Filter,
                    Operation.Rpt_BookMoneyStatisticsReport_Print,
                    Operation.Rpt_BookMoneyStatisticsReport_Set,
               };

                /// <summary>
                /// Mirrors the deposit statistics Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_BookMoneyStatisticsReport_Query,
                    Operation.Rpt_BookMoneyStatisticsReport_Export,
                    Operation.Rpt_BookMoneyStatisticsReport_Filter,
                    Operation.Rpt_BookMoneyStatisticsReport_Print,
                    Operation.Rpt_BookMoneyStatisticsReport_Set,
               };
            }
            /// <summary>
            /// Booking query report, labelled "booking query report".
            /// </summary>
            public class BookDetailReportFunction : IFunction
            {
                public string FunctionName => "预订查询报表";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.BookDetailReportForm" };

                /// <summary>
                /// Five BookDetailReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_BookDetailReport_Query,
                    Operation.Rpt_BookDetailReport_Export,
                    Operation.Rpt_BookDetailReport_Filter,
                    Operation.Rpt_BookDetailReport_Print,
                    Operation.Rpt_BookDetailReport_Set,
               };

                /// <summary>
                /// Same values as the booking Operations, in the same order.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_BookDetailReport_Query,
                    Operation.Rpt_BookDetailReport_Export,
                    Operation.Rpt_BookDetailReport_Filter,
                    Operation.Rpt_BookDetailReport_Print,
                    Operation.Rpt_BookDetailReport_Set,
               };
            }
            /// <summary>
            /// Product group statistics report, labelled "product grouping statistics".
            /// </summary>
            public class DishesGroupStatisticsFunction : IFunction
            {
                public string FunctionName => "商品分组统计";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.DishesGroupStatisticsReportForm" };

                /// <summary>
                /// Five DishesGroupStatisticsReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_DishesGroupStatisticsReport_Query,
                    Operation.Rpt_DishesGroupStatisticsReport_Export,
                    Operation.Rpt_DishesGroupStatisticsReport_Filter,
                    Operation.Rpt_DishesGroupStatisticsReport_Print,
                    Operation.Rpt_DishesGroupStatisticsReport_Set,
               };

                /// <summary>
                /// Kept equal to the group statistics Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_DishesGroupStatisticsReport_Query,
                    Operation.Rpt_DishesGroupStatisticsReport_Export,
                    Operation.Rpt_DishesGroupStatisticsReport_Filter,
                    Operation.Rpt_DishesGroupStatisticsReport_Print,
                    Operation.Rpt_DishesGroupStatisticsReport_Set,
               };
            }
            /// <summary>
            /// Set-meal sales report, labelled "set meal sales statistics".
            /// </summary>
            public class PackageSalesFunction : IFunction
            {
                public string FunctionName => "套餐销售统计";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.PackageSalesReportForm" };

                /// <summary>
                /// Five PackageSalesReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_PackageSalesReport_Query,
                    Operation.Rpt_PackageSalesReport_Export,
                    Operation.Rpt_PackageSalesReport_Filter,
                    Operation.Rpt_PackageSalesReport_Print,
                    Operation.Rpt_PackageSalesReport_Set,
               };

                /// <summary>
                /// Mirrors the set-meal Operations entry for entry.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_PackageSalesReport_Query,
                    Operation.Rpt_PackageSalesReport_Export,
                    Operation.Rpt_PackageSalesReport_Filter,
                    Operation.Rpt_PackageSalesReport_Print,
                    Operation.Rpt_PackageSalesReport_Set,
               };
            }
            /// <summary>
            /// Product sales ranking report, labelled "product sales ranking".
            /// </summary>
            public class DishSaleOrderByFunction : IFunction
            {
                public string FunctionName => "商品销售排行";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.DishSaleOrderByReportForm" };

                /// <summary>
                /// Five DishSaleOrderByReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_DishSaleOrderByReport_Query,
                    Operation.Rpt_DishSaleOrderByReport_Export,
                    Operation.Rpt_DishSaleOrderByReport_Filter,
                    Operation.Rpt_DishSaleOrderByReport_Print,
                    Operation.Rpt_DishSaleOrderByReport_Set,
               };

                /// <summary>
                /// Same list as the ranking Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_DishSaleOrderByReport_Query,
                    Operation.Rpt_DishSaleOrderByReport_Export,
                    Operation.Rpt_DishSaleOrderByReport_Filter,
                    Operation.Rpt_DishSaleOrderByReport_Print,
                    Operation.Rpt_DishSaleOrderByReport_Set,
               };
            }
            /// <summary>
            /// Preparation-method statistics report, labelled "preparation statistics". It uses the
            /// RequestSales prefix for its form and its operations.
            /// </summary>
            public class RequestSalesFunction : IFunction
            {
                public string FunctionName => "做法统计";


                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.RequestSalesReportForm" };

                /// <summary>
                /// Five RequestSalesReport operations in Query, Export, Filter, Print, Set order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_RequestSalesReport_Query,
                    Operation.Rpt_RequestSalesReport_Export,
                    Operation.Rpt_RequestSalesReport_Filter,
                    Operation.Rpt_RequestSalesReport_Print,
                    Operation.Rpt_RequestSalesReport_Set,
               };

                /// <summary>
                /// Identical to the preparation statistics Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_RequestSalesReport_Query,
                    Operation.Rpt_RequestSalesReport_Export,
                    Operation.Rpt_RequestSalesReport_Filter,
                    Operation.Rpt_RequestSalesReport_Print,
                    Operation.Rpt_RequestSalesReport_Set,
               };
            }
            /// <summary>
            /// Delivery courier statistics report, labelled "delivery person statistics".
            /// </summary>
            public class SendDishReportFunction : IFunction
            {
                public string FunctionName => "外卖送餐人统计";

                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.SendDishReportForm" };

                /// <summary>
                /// Five SendDishReport operations in the standard order.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_SendDishReport_Query,
                    Operation.Rpt_SendDishReport_Export,
                    Operation.Rpt_SendDishReport_Filter,
                    Operation.Rpt_SendDishReport_Print,
                    Operation.Rpt_SendDishReport_Set,
               };

                /// <summary>
                /// Mirrors the courier report Operations.
                /// </summary>
                public Enum[] OperationsDependence => new Enum[]
               {
                    Operation.Rpt_SendDishReport_Query,
                    Operation.Rpt_SendDishReport_Export,
                    Operation.Rpt_SendDishReport_Filter,
                    Operation.Rpt_SendDishReport_Print,
                    Operation.Rpt_SendDishReport_Set,
               };
            }
            public partial class BusinessConsumptionFunction : IFunction
            {
                /// <summary>
                /// Checkout statistics report, labelled "checkout statistics". This class is
                /// declared partial and lists ClassTypeName before FunctionName. Property order has
                /// no effect on how the members behave.
                /// </summary>
                public string[] ClassTypeName => new string[] { "DALLALIN.RMS.BM.UIForms.BusinessConsumptionRpt" };

                public string FunctionName => "结账统计";

                /// <summary>
                /// Five BusinessConsumption operations in Query, Export, Filter, Print, Set order.
                /// As with the other reports, a new array is built on every read.
                /// </summary>
                public Enum[] Operations => new Enum[]
               {
                    Operation.Rpt_BusinessConsumption_Query,
                    Operation.Rpt_BusinessConsumption_Export,
                    Operation.Rpt_BusinessConsumption_Filter,
                    Operation.Rpt_BusinessConsumption_Print,
                    Operation.Rpt_BusinessConsumption_Set,
               };
            }
            #endregion
        }
    }
}
