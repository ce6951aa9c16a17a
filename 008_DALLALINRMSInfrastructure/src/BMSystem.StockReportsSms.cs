/*
 * Describes, inside nested classes of BMSystem, the stock module's report and stock-management
 * functions and the SMS module's functions. Each is an IFunction that returns a display name, one
 * or more fully qualified form type names as plain strings, and two arrays of Operation enum
 * values. Every getter builds its answer again on each read, so no state is shared between
 * instances or calls. TakeStockFunction is the one exception: its two operation lists can be
 * replaced through setters and fall back to built-in defaults while unset. In every class here,
 * Operations and OperationsDependence hold the same values in the same order; for
 * TakeStockFunction that holds only for its defaults.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    public partial class BMSystem
    {
        #region 进销存模块

        /// <summary>
        /// 进销存模块
        /// </summary>
        public partial class StockModule : IModule
        {

            #region 报表统计
            /// <summary>
            /// 采购订单报表
            /// </summary>
            public class PurchaseRptFunction : IFunction
            {
                /// <summary>
                /// Returns the fixed display name "采购订单报表" (purchase order report) on every read;
                /// no field or state is involved.
                /// </summary>
                public string FunctionName
                {
                    get { return "采购订单报表"; }
                }

                /// <summary>
                /// Holds one fully qualified type name for the StockUI purchase report form,
                /// written as text. A misspelling here is not caught by the compiler, because the
                /// name is only a string literal.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.PurchaseRptForm" }; }
                }

                /// <summary>
                /// The purchase order report carries three operations, in this order: query, export
                /// and print.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // A new array is allocated on every read, so a caller that edits the
                        // returned array does not change what the next read returns. Each enum
                        // value is boxed into an Enum reference to fit the Enum[] element type.
                        return new Enum[]{Operation.Jxc_PurchaseRpt_Query,
                    Operation.Jxc_PurchaseRpt_Export,
                    Operation.Jxc_PurchaseRpt_Print};
                    }
                }

                /// <summary>
                /// Lists exactly the same three Operation values as Operations. The two lists are
                /// written out separately, so editing one leaves the other unchanged unless it is
                /// edited too.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Like the getter above, this yields a fresh array. The two arrays are
                        // separate objects even though their contents match.
                        return new Enum[]{Operation.Jxc_PurchaseRpt_Query,
                    Operation.Jxc_PurchaseRpt_Export,
                    Operation.Jxc_PurchaseRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 采购入库报表
            /// </summary>
            public class InRptFunction : IFunction
            {
                /// <summary>
                /// Returns "采购入库报表", the purchase warehouse-in report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "采购入库报表"; }
                }

                /// <summary>
                /// Names the StockUI InWarehouseRptForm type as a string; the class name
                /// InRptFunction and this form name share no common stem.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.InWarehouseRptForm" }; }
                }

                /// <summary>
                /// Returns the InRpt query, export and print operations, in that order.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_InRpt_Query,
                    Operation.Jxc_InRpt_Export,
                    Operation.Jxc_InRpt_Print};
                    }
                }

                /// <summary>
                /// Mirrors Operations value for value and in the same order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_InRpt_Query,
                    Operation.Jxc_InRpt_Export,
                    Operation.Jxc_InRpt_Print};
                    }
                }
            }
            /// <summary>
            /// 退货报表
            /// </summary>
            public class PurchaseReturnBillReportFormFunction : IFunction
            {
                /// <summary>
                /// Returns "采购退货报表", the purchase return report name, which is more specific than
                /// the class summary.
                /// </summary>
                public string FunctionName
                {
                    get { return "采购退货报表"; }
                }

                /// <summary>
                /// The form type string uses the full PurchaseReturnBillReportForm name, the same
                /// stem as the Operation members below.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.PurchaseReturnBillReportForm" }; }
                }

                /// <summary>
                /// Query, export and print for the purchase return report, drawn from the
                /// PurchaseReturnBillReportForm members of Operation.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_PurchaseReturnBillReportForm_Query,
                    Operation.Jxc_PurchaseReturnBillReportForm_Export,
                    Operation.Jxc_PurchaseReturnBillReportForm_Print
                };
                    }
                }

                /// <summary>
                /// Holds the same three values as Operations. The blank line inside the initializer
                /// adds no element, so the array still has exactly three entries.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                     Operation.Jxc_PurchaseReturnBillReportForm_Query,
                    Operation.Jxc_PurchaseReturnBillReportForm_Export,
                    Operation.Jxc_PurchaseReturnBillReportForm_Print

                };
                    }
                }
            }
            /// <summary>
            /// 直拨报表
            /// </summary>
            public class StockDirectRptFormFunction : IFunction
            {
                /// <summary>
                /// Returns "直拨报表", the direct transfer report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "直拨报表"; }
                }

                /// <summary>
                /// Refers to a single StockUI form, StockDirectRptForm.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.StockDirectRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the direct transfer report, built as a new array on
                /// each read.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                     Operation.Jxc_StockDirectRptForm_Query,
                    Operation.Jxc_StockDirectRptForm_Export,
                    Operation.Jxc_StockDirectRptForm_Print
                };
                    }
                }

                /// <summary>
                /// Mirrors Operations with the same three values in the same order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                     Operation.Jxc_StockDirectRptForm_Query,
                    Operation.Jxc_StockDirectRptForm_Export,
                    Operation.Jxc_StockDirectRptForm_Print

                };
                    }
                }
            }

            /// <summary>
            /// 移仓报表
            /// </summary>
            public class TransferRptFunction : IFunction
            {
                /// <summary>
                /// Returns "移仓报表", the warehouse transfer report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "移仓报表"; }
                }

                /// <summary>
                /// The form is named StockTransferRptForm, while the Operation members use the
                /// shorter TransferRpt prefix. Only this class ties the two names together.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.StockTransferRptForm" }; }
                }

                /// <summary>
                /// Three operations here: query, export and print.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_TransferRpt_Query,
                    Operation.Jxc_TransferRpt_Export,
                    Operation.Jxc_TransferRpt_Print};
                    }
                }

                /// <summary>
                /// Returns the same three values; each getter returns its own independent array.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_TransferRpt_Query,
                    Operation.Jxc_TransferRpt_Export,
                    Operation.Jxc_TransferRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 领用报表
            /// </summary>
            public class OutWarehouseRptFunction : IFunction
            {
                /// <summary>
                /// Returns "领用报表", the requisition (stock issued for use) report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "领用报表"; }
                }

                /// <summary>
                /// Points at OutWarehouseRptForm in StockUI, the same stem as the OutWarehouseRpt
                /// Operation members.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.OutWarehouseRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the requisition report.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_OutWarehouseRpt_Query,
                    Operation.Jxc_OutWarehouseRpt_Export,
                    Operation.Jxc_OutWarehouseRpt_Print};
                    }
                }

                /// <summary>
                /// Identical in content and order to Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_OutWarehouseRpt_Query,
                    Operation.Jxc_OutWarehouseRpt_Export,
                    Operation.Jxc_OutWarehouseRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 报损报表
            /// </summary>
            public class LossOutRptFunction : IFunction
            {
                /// <summary>
                /// Returns "报损报表", the loss write-off report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "报损报表"; }
                }

                /// <summary>
                /// The form name is LossOutWarehouseRptForm, but the Operation prefix is the
                /// shorter LossOutRpt; keep both in mind when renaming either.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.LossOutWarehouseRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the loss report.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_LossOutRpt_Query,
                    Operation.Jxc_LossOutRpt_Export,
                    Operation.Jxc_LossOutRpt_Print};
                    }
                }

                /// <summary>
                /// Same three LossOutRpt values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_LossOutRpt_Query,
                    Operation.Jxc_LossOutRpt_Export,
                    Operation.Jxc_LossOutRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 退仓报表
            /// </summary>
            public class BackWarehouseRptFunction : IFunction
            {
                /// <summary>
                /// Returns "退仓报表", the return-to-warehouse report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "退仓报表"; }
                }

                /// <summary>
                /// Names BackWarehouseRptForm, while its Operation members use the BackRpt prefix.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.BackWarehouseRptForm" }; }
                }

                /// <summary>
                /// Query, export and print. The uneven indentation of the last line has no effect
                /// on the array.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_BackRpt_Query,
                    Operation.Jxc_BackRpt_Export,
                Operation.Jxc_BackRpt_Print};
                    }
                }

                /// <summary>
                /// Repeats the three BackRpt values from Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_BackRpt_Query,
                    Operation.Jxc_BackRpt_Export,
                Operation.Jxc_BackRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 其他报表
            /// </summary>
            public class OtherRptFunction : IFunction
            {
                /// <summary>
                /// Returns "其他报表", the name of the report for other warehouse movements.
                /// </summary>
                public string FunctionName
                {
                    get { return "其他报表"; }
                }

                /// <summary>
                /// Names OtherWarehouseRptForm in StockUI.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.OtherWarehouseRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the other-movements report.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_OtherRpt_Query,
                    Operation.Jxc_OtherRpt_Export,
                    Operation.Jxc_OtherRpt_Print};
                    }
                }

                /// <summary>
                /// Same three OtherRpt values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_OtherRpt_Query,
                    Operation.Jxc_OtherRpt_Export,
                    Operation.Jxc_OtherRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 盘点报表
            /// </summary>
            public partial class TakeStockFunction : IFunction
            {
                /// <summary>
                /// The getter returns the stored array once one has been set. Otherwise it returns
                /// a new array of eight default stock-take operations: query, add, edit, delete,
                /// audit, print, unaudit and export. Unlike the report classes, this covers editing
                /// and auditing, not only viewing.
                /// </summary>
                public Enum[] Operations
                {
                    // For example, before any assignment two reads give two distinct arrays with
                    // the same eight values. After an array is assigned, every read returns that
                    // same array object, so changes a caller makes to it are seen by later reads.
                    get { return _operations == null ? 
                        new Enum[] { Operation.Jxc_Takestock_Query,Operation.Jxc_Takestock_Add,
                        Operation.Jxc_Takestock_Edit,Operation.Jxc_Takestock_Del,
                        Operation.Jxc_Takestock_Audit,Operation.Jxc_Takestock_Print,
                        Operation.Jxc_Takestock_UnAudit,Operation.Jxc_Takestock_Export
                        } : _operations; }
                    // Stores the given reference with no copy and no check. Assigning null brings
                    // back the default list on the next read; assigning an empty array makes the
                    // function report no operations at all.
                    set { _operations = value; }
                }

                /// <summary>
                /// Works like Operations but uses its own backing field, so the two lists can be
                /// overridden independently. The default here holds the same eight values in the
                /// same order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    // If only Operations has been assigned, this still returns its defaults, so
                    // from then on the two lists can differ.
                    get { return _operationsDependence == null ? new Enum[] { Operation.Jxc_Takestock_Query,
                    Operation.Jxc_Takestock_Add,
                    Operation.Jxc_Takestock_Edit,Operation.Jxc_Takestock_Del,
                    Operation.Jxc_Takestock_Audit,Operation.Jxc_Takestock_Print,
                    Operation.Jxc_Takestock_UnAudit,Operation.Jxc_Takestock_Export} : _operationsDependence; }
                    // Follows the same rules as the Operations setter: null means the defaults,
                    // and any other array is kept by reference.
                    set { _operationsDependence = value; }
                }

              }

            /// <summary>
            /// 物料进销存
            /// </summary>
            public class MaterialBatchInvoicing : IFunction
            {
                /// <summary>
                /// Returns "物料进销存", the material purchase-sales-inventory report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "物料进销存"; }
                }
                /// <summary>
                /// The form name uses JXC, while the Operation members use MaterialBatchInvoicing;
                /// the link between them exists only in this class.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.MaterialJXCRptForm" }; }
                }

                /// <summary>
                /// Query, export and print from the MaterialBatchInvoicing members of Operation.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The initializer is spread over several lines with nested braces; it
                        // still produces a three-element array, rebuilt on every read.
                        return new Enum[]
                    {
                        Operation.Jxc_MaterialBatchInvoicing_Query,
                        Operation.Jxc_MaterialBatchInvoicing_Export,
                        Operation.Jxc_MaterialBatchInvoicing_Print
                    };
                    }
                }

                /// <summary>
                /// Same three values as Operations, in the same order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
                    {
                        Operation.Jxc_MaterialBatchInvoicing_Query,
                        Operation.Jxc_MaterialBatchInvoicing_Export,
                        Operation.Jxc_MaterialBatchInvoicing_Print
                    };
                    }
                }
            }

            /// <summary>
            /// 出入库明细
            /// </summary>
            public class WarehouseDetailRptFunction : IFunction
            {
                /// <summary>
                /// Returns "出入库明细", the warehouse in-and-out detail name.
                /// </summary>
                public string FunctionName
                {
                    get { return "出入库明细"; }
                }

                /// <summary>
                /// Names OutAndInWarehouseDetailRptForm in StockUI.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.OutAndInWarehouseDetailRptForm" }; }
                }

                /// <summary>
                /// Unlike the other stock classes in this file, its operations come from the
                /// Rpt_WarehouseDetailRptForm members of Operation rather than Jxc_ members. The
                /// actions are still query, export and print.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Rpt_WarehouseDetailRptForm_Query,
                    Operation.Rpt_WarehouseDetailRptForm_Export,
                    Operation.Rpt_WarehouseDetailRptForm_Print};
                    }
                }

                /// <summary>
                /// Holds the same Rpt_ values as Operations, so both lists use that prefix.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Rpt_WarehouseDetailRptForm_Query,
                    Operation.Rpt_WarehouseDetailRptForm_Export,
                    Operation.Rpt_WarehouseDetailRptForm_Print};
                    }
                }
            }


            /// <summary>
            /// 供应商供货报表
            /// </summary>
            public class SupplierMaterialRptFunction : IFunction
            {
                /// <summary>
                /// Returns "供应商供货报表", the supplier supply report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "供应商供货报表"; }
                }

                /// <summary>
                /// Names MaterialSupplierRptForm, whose word order is the reverse of the
                /// SupplierMaterialRpt Operation prefix.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.MaterialSupplierRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the supplier supply report.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_SupplierMaterialRpt_Query,
                    Operation.Jxc_SupplierMaterialRpt_Export,
                    Operation.Jxc_SupplierMaterialRpt_Print};
                    }
                }

                /// <summary>
                /// Mirrors Operations exactly.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_SupplierMaterialRpt_Query,
                    Operation.Jxc_SupplierMaterialRpt_Export,
                    Operation.Jxc_SupplierMaterialRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 供应商结算报表
            /// </summary>
            public class SupplierPayoffRptFunction : IFunction
            {
                /// <summary>
                /// Returns "供应商结算报表", the supplier settlement report name.
                /// </summary>
                public string FunctionName
                {
                    get { return "供应商结算报表"; }
                }

                /// <summary>
                /// The form is SupplierFinanceRptForm, while the Operation prefix is
                /// SupplierPayoffRpt.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.SupplierFinanceRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for supplier settlement.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_SupplierPayoffRpt_Query,
                    Operation.Jxc_SupplierPayoffRpt_Export,
                    Operation.Jxc_SupplierPayoffRpt_Print};
                    }
                }

                /// <summary>
                /// Same three SupplierPayoffRpt values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_SupplierPayoffRpt_Query,
                    Operation.Jxc_SupplierPayoffRpt_Export,
                    Operation.Jxc_SupplierPayoffRpt_Print};
                    }
                }
            }

            /// <summary>
            /// 商品毛利理论成本分析
            /// </summary>
            public class ProfitTheoryFunction : IFunction
            {
                /// <summary>
                /// Returns "商品毛利理论成本分析", the gross profit analysis of goods by theoretical cost.
                /// </summary>
                public string FunctionName
                {
                    get { return "商品毛利理论成本分析"; }
                }

                /// <summary>
                /// Names DishesProfitTheoryForm in StockUI.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.DishesProfitTheoryForm" }; }
                }

                /// <summary>
                /// Query, export and print from the ProfitTheory members of Operation.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_ProfitTheory_Query,
                    Operation.Jxc_ProfitTheory_Export,
                    Operation.Jxc_ProfitTheory_Print};
                    }
                }

                /// <summary>
                /// Identical to Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_ProfitTheory_Query,
                    Operation.Jxc_ProfitTheory_Export,
                    Operation.Jxc_ProfitTheory_Print};
                    }
                }
            }



            /// <summary>
            /// 部门毛利月汇总
            /// </summary>
            public class DepartmentMonthMaoriRptFormFunction : IFunction
            {
                /// <summary>
                /// Returns "部门毛利月汇总", the monthly gross profit summary by department.
                /// </summary>
                public string FunctionName
                {
                    get { return "部门毛利月汇总"; }
                }

                /// <summary>
                /// Names DepartmentMonthMaoriRptForm, the same stem as the DepartmentMonthMaori
                /// Operation members.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.DepartmentMonthMaoriRptForm" }; }
                }

                /// <summary>
                /// Query, export and print for the department monthly summary.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
                    {
                        Operation.Jxc_DepartmentMonthMaori_Query,
                        Operation.Jxc_DepartmentMonthMaori_Export,
                        Operation.Jxc_DepartmentMonthMaori_Print
                    };
                    }
                }

                /// <summary>
                /// Same three values and order as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
                    {
                        Operation.Jxc_DepartmentMonthMaori_Query,
                        Operation.Jxc_DepartmentMonthMaori_Export,
                        Operation.Jxc_DepartmentMonthMaori_Print
                    };
                    }
                }
            }

            /// <summary>
            /// 物料月度进销存
            /// </summary>
            public class MaterialsMonthlyInvoicingFunction : IFunction
            {
                /// <summary>
                /// Returns "物料月度进销存", the monthly material purchase-sales-inventory name.
                /// </summary>
                public string FunctionName
                {
                    get { return "物料月度进销存"; }
                }

                /// <summary>
                /// The type name is MaterialsMonthlyInvoicing with no Form suffix, the same text as
                /// this class's Operation prefix.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.MaterialsMonthlyInvoicing" }; }
                }

                /// <summary>
                /// Query, export and print for the monthly material report.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_MaterialsMonthlyInvoicing_Query,
                    Operation.Jxc_MaterialsMonthlyInvoicing_Export,
                    Operation.Jxc_MaterialsMonthlyInvoicing_Print};
                    }
                }

                /// <summary>
                /// Mirrors Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_MaterialsMonthlyInvoicing_Query,
                    Operation.Jxc_MaterialsMonthlyInvoicing_Export,
                    Operation.Jxc_MaterialsMonthlyInvoicing_Print};
                    }
                }
            }

            #endregion

            #region 库存管理
            /// <summary>
            /// 库存查询
            /// </summary>
            public class StockQueryFunction : IFunction
            {
                /// <summary>
                /// Returns "库存查询", the stock query name.
                /// </summary>
                public string FunctionName
                {
                    get { return "库存查询"; }
                }

                /// <summary>
                /// Names StockQueryForm in StockUI.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.StockUI.StockQueryForm" }; }
                }

                /// <summary>
                /// Uses the Jxc_Stock_ members for query, export and print. MonthSettlementFunction
                /// draws its values from the same Jxc_Stock_ prefix, so values that look alike can
                /// belong to different functions.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_Stock_Query,
                    Operation.Jxc_Stock_Export,
                    Operation.Jxc_Stock_Print};
                    }
                }

                /// <summary>
                /// Same three values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_Stock_Query,
                    Operation.Jxc_Stock_Export,
                    Operation.Jxc_Stock_Print};
                    }
                }
            }

            /// <summary>
            /// 库存月结
            /// </summary>
            public class MonthSettlementFunction : IFunction
            {
                /// <summary>
                /// Returns "库存月结", the monthly stock closing name.
                /// </summary>
                public string FunctionName
                {
                    get { return "库存月结"; }
                }

                /// <summary>
                /// A single form type name, written across two lines; the array still has one
                /// element.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[]{
                    "DALLALIN.RMS.StockUI.MonthSettlementForm"}; }
                }

                /// <summary>
                /// Holds only two operations and no query: performing the month settlement and
                /// reversing it.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_Stock_MonthSettlement,
                    Operation.Jxc_Stock_MonthUnSettlement
                        };
                    }
                }

                /// <summary>
                /// Holds the same two values as Operations, in the same order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{Operation.Jxc_Stock_MonthSettlement,
                    Operation.Jxc_Stock_MonthUnSettlement
                        };
                    }
                }
            }

            /// <summary>
            /// 物料批次库存查询
            /// </summary>
            public class MaterialBatchFunction : IFunction
            {
                /// <summary>
                /// Returns "物料批次库存查询", the material batch stock query name.
                /// </summary>
                public string FunctionName
                {
                    get { return "物料批次库存查询"; }
                }

                /// <summary>
                /// Names MaterialBatchRptForm. This differs from MaterialBatchInvoicing, which
                /// points at MaterialJXCRptForm even though the class names are alike.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[]{"DALLALIN.RMS.StockUI.MaterialBatchRptForm"}; }
                }

                /// <summary>
                /// Query, export and print from the MaterialBatchRptForm members of Operation.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_MaterialBatchRptForm_Query,
                    Operation.Jxc_MaterialBatchRptForm_Export,
                    Operation.Jxc_MaterialBatchRptForm_Print};
                    }
                }

                /// <summary>
                /// Mirrors Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_MaterialBatchRptForm_Query,
                    Operation.Jxc_MaterialBatchRptForm_Export,
                    Operation.Jxc_MaterialBatchRptForm_Print};
                    }
                }
            }

            /// <summary>
            /// 库存预警
            /// </summary>
            public class WarningFunction : IFunction
            {
                /// <summary>
                /// Returns "库存预警", the stock warning name.
                /// </summary>
                public string FunctionName
                {
                    get { return "库存预警"; }
                }

                /// <summary>
                /// Names WarnStockQueryForm; its word order differs from the Warning Operation
                /// prefix.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[]{"DALLALIN.RMS.StockUI.WarnStockQueryForm"}; }
                }

                /// <summary>
                /// Query, export and print for stock warnings.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_Warning_Query,
                    Operation.Jxc_Warning_Export,
                    Operation.Jxc_Warning_Print};
                    }
                }

                /// <summary>
                /// Same three Warning values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Jxc_Warning_Query,
                    Operation.Jxc_Warning_Export,
                    Operation.Jxc_Warning_Print};
                    }
                }
            }
            #endregion
        }

        #endregion
        #region 短信模块
        /// <summary>
        /// 短信模块
        /// </summary>
        public class SmsModule : IModule
        {
            /// <summary>
            /// 模块名称
            /// </summary>
            public string ModuleName
            {
                // Returns the fixed module name "短信" (SMS); it is the only ModuleName defined in
                // this file.
                get
                {
                    return "短信";
                }
            }
            /// <summary>
            /// 发送短信
            /// </summary>
            public class SendSmsFunction : IFunction
            {
                /// <summary>
                /// Returns "发送短信", the send SMS name.
                /// </summary>
                public string FunctionName
                {
                    get { return "发送短信"; }
                }

                /// <summary>
                /// Names SendSmsFrm in the SMS.BM namespace rather than StockUI, as does every SMS
                /// function in this file.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.SendSmsFrm" }; }
                }

                /// <summary>
                /// Holds a single operation, send; this function has no query, export or print
                /// value.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSend_Send
                        };
                    }
                }

                /// <summary>
                /// Holds the same single value, in a one-element array.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSend_Send
                        };
                    }
                }
            }
            /// <summary>
            /// 会员生日提醒
            /// </summary>
            public class MemberSmsRemindFunction : IFunction
            {
                /// <summary>
                /// Returns "会员提醒" (member reminder) as the display name.
                /// </summary>
                public string FunctionName
                {
                    get { return "会员提醒"; }
                }

                /// <summary>
                /// Names MemberSmsRemind, with no Frm suffix, unlike most other SMS form names
                /// here.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.MemberSmsRemind" }; }
                }

                /// <summary>
                /// Holds six operations, in this order: query, filter, set, export, print and send.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_MemberSmsRemind_Query,
                    Operation.Sms_MemberSmsRemind_Filter,
                    Operation.Sms_MemberSmsRemind_Set,
                    Operation.Sms_MemberSmsRemind_Export,
                    Operation.Sms_MemberSmsRemind_Print,
                    Operation.Sms_MemberSmsRemind_Send
                        };
                    }
                }

                /// <summary>
                /// Holds the same six values in the same order as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_MemberSmsRemind_Query,
                    Operation.Sms_MemberSmsRemind_Filter,
                    Operation.Sms_MemberSmsRemind_Set,
                    Operation.Sms_MemberSmsRemind_Export,
                    Operation.Sms_MemberSmsRemind_Print,
                    Operation.Sms_MemberSmsRemind_Send
                        };
                    }
                }
            }

           /// <summary>
            /// 常用短信类型
            /// </summary>
            public class UsefulSmsTypeFunction : IFunction
            {
                /// <summary>
                /// Returns "常用短信类型", the common SMS types name.
                /// </summary>
                public string FunctionName
                {
                    get { return "常用短信类型"; }
                }

                /// <summary>
                /// Holds two type names, the list form UsefulSmsTypeFrm and the edit form
                /// EditUsefulTypeMsg. Both belong to this one function and share the operations
                /// below.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.UsefulSmsTypeFrm", 
                                                "DALLALIN.RMS.SMS.BM.EditUsefulTypeMsg"}; }
                }

                /// <summary>
                /// Holds only add, modify and delete; there is no query value.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_UsefulType_Add,
                    Operation.Sms_UsefulType_Modify,
                     Operation.Sms_UsefulType_Delete
                   };
                    }
                }

                /// <summary>
                /// Holds the same three UsefulType values, laid out differently but in the same
                /// order.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
                        {
                                Operation.Sms_UsefulType_Add,
                                Operation.Sms_UsefulType_Modify,
                                Operation.Sms_UsefulType_Delete
                        };
                    }
                }
            }
            /// <summary>
            /// 常用短信
            /// </summary>
            public class UsefulSmsFunction : IFunction
            {
                /// <summary>
                /// Returns "常用短信", the common SMS messages name.
                /// </summary>
                public string FunctionName
                {
                    get { return "常用短信"; }
                }

                /// <summary>
                /// Holds two names again, UsefulSmsFrm and its editor EditUsefulSmsMsg, in one
                /// array.
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        return new string[] { "DALLALIN.RMS.SMS.BM.UsefulSmsFrm",
                                                "DALLALIN.RMS.SMS.BM.EditUsefulSmsMsg"};
                    }
                }

                /// <summary>
                /// Holds add, modify and delete for common messages, again with no query value.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_UsefulSms_Add,
                    Operation.Sms_UsefulSms_Modify,
                     Operation.Sms_UsefulSms_Delete
                   };
                    }
                }

                /// <summary>
                /// Mirrors Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
                        {
                                Operation.Sms_UsefulSms_Add,
                                Operation.Sms_UsefulSms_Modify,
                                Operation.Sms_UsefulSms_Delete
                        };
                    }
                }
            }

            /// <summary>
            /// 待发信息
            /// </summary>
            public class SmsNoSendFunction : IFunction
            {
                /// <summary>
                /// Returns "待发信息", the pending messages name.
                /// </summary>
                public string FunctionName
                {
                    get { return "待发信息"; }
                }

                /// <summary>
                /// Names SmsNoSendFrm in SMS.BM.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.SmsNoSendFrm" }; }
                }

                /// <summary>
                /// Holds five operations: query, filter, set, export and print. There is no send
                /// value here, unlike the member reminder function.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsNoSend_Query,
                    Operation.Sms_SmsNoSend_Filter,
                    Operation.Sms_SmsNoSend_Set,
                    Operation.Sms_SmsNoSend_Export,
                    Operation.Sms_SmsNoSend_Print
                        };
                    }
                }

                /// <summary>
                /// Holds the same five values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsNoSend_Query,
                    Operation.Sms_SmsNoSend_Filter,
                    Operation.Sms_SmsNoSend_Set,
                    Operation.Sms_SmsNoSend_Export,
                    Operation.Sms_SmsNoSend_Print
                        };
                    }
                }
            }

            /// <summary>
            /// 已发信息
            /// </summary>
            public class SmsSentFunction : IFunction
            {
                /// <summary>
                /// Returns "已发信息", the sent messages name.
                /// </summary>
                public string FunctionName
                {
                    get { return "已发信息"; }
                }

                /// <summary>
                /// Names SmsSentFrm in SMS.BM.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.SmsSentFrm" }; }
                }

                /// <summary>
                /// Holds the same five actions as the pending list, plus resend as a sixth.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSent_Query,
                    Operation.Sms_SmsSent_Filter,
                    Operation.Sms_SmsSent_Set,
                    Operation.Sms_SmsSent_Export,
                    Operation.Sms_SmsSent_Print,
                    Operation.Sms_SmsSent_Resend
                        };
                    }
                }

                /// <summary>
                /// Holds the same six values, resend included.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSent_Query,
                    Operation.Sms_SmsSent_Filter,
                    Operation.Sms_SmsSent_Set,
                    Operation.Sms_SmsSent_Export,
                    Operation.Sms_SmsSent_Print,
                    Operation.Sms_SmsSent_Resend
                        };
                    }
                }
            }
            
            /// <summary>
            /// 参数设置
            /// </summary>
            public class SmsSettingFunction : IFunction
            {
                /// <summary>
                /// Returns "参数设置", the parameter settings name.
                /// </summary>
                public string FunctionName
                {
                    get { return "参数设置"; }
                }

                /// <summary>
                /// Names SmsSettingFrm in SMS.BM.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.SmsSettingFrm" }; }
                }

                /// <summary>
                /// Holds only two operations, query and save.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSetting_Query,
                    Operation.Sms_SmsSetting_Save
                        };
                    }
                }

                /// <summary>
                /// Holds the same two values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsSetting_Query,
                    Operation.Sms_SmsSetting_Save
                        };
                    }
                }
            }

            /// <summary>
            /// 自动发送
            /// </summary>
            public class SmsAutoSendFunction : IFunction
            {
                /// <summary>
                /// Returns "自动发送", the automatic sending name.
                /// </summary>
                public string FunctionName
                {
                    get { return "自动发送"; }
                }

                /// <summary>
                /// Names SmsAutoSendFrm in SMS.BM.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.SMS.BM.SmsAutoSendFrm" }; }
                }

                /// <summary>
                /// Holds query and save, the same pair of actions as the settings function, but
                /// from the SmsAutoSend members of Operation.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsAutoSend_Query,
                    Operation.Sms_SmsAutoSend_Save
                        };
                    }
                }

                /// <summary>
                /// Holds the same two SmsAutoSend values as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]{
                    Operation.Sms_SmsAutoSend_Query,
                    Operation.Sms_SmsAutoSend_Save
                        };
                    }
                }
            }
        }

        #endregion
    }
}
