/*
 * Declares the report and stock-management entries of BMSystem as nested classes, each a fixed
 * descriptor whose members only return literals and hold no logic. A function supplies its label
 * through FunctionName, the fully qualified names of its forms as strings through ClassTypeName,
 * and two arrays of Operation values through Operations and OperationsDependence; in each class
 * here that declares both, the two arrays hold the same members in the same order. Getters without
 * a backing field build a new array on every call, so a caller that edits a returned array does
 * not change later reads. The bill-style stock functions add private fields with setters:
 * assigning a non-null array replaces the built-in list, and assigning null brings it back.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 前后台菜单管理功能。
    /// </summary>
    public partial class BMSystem
    {
        /// <summary>
        /// 报表模块。
        /// </summary>
        public partial class ReportModule : IModule
        {
            /// <summary>
            /// 账务明细查询职能。
            /// </summary>
            public partial class BusinessConsumptionFunction : IFunction
            {
                /// <summary>
                /// Operations of the business-consumption detail query, in the order query, export,
                /// filter, print, set. Because the array is created inside the getter, two reads
                /// return distinct arrays with equal contents, and changing one has no effect on
                /// the other.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Each element is an Operation member boxed as System.Enum; the Enum[]
                        // type itself would accept members of any enum, so keeping these lists to
                        // Operation values is a convention of this code rather than something the
                        // compiler enforces.
                        return new Enum[] { 
                            Operation.Rpt_BusinessConsumption_Query, 
                            Operation.Rpt_BusinessConsumption_Export, 
                            Operation.Rpt_BusinessConsumption_Filter, 
                            Operation.Rpt_BusinessConsumption_Print, 
                            Operation.Rpt_BusinessConsumption_Set };
                    }
                }
            }

            /// <summary>
            /// 已开发票查询。
            /// </summary>
            public class InvoiceRptFunction : IFunction
            {
                #region IFunction 成员

                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    // Returned as a plain literal, so the displayed text changes only by editing
                    // this string.
                    get { return "已开发票查询"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    // Returns a one-element array built on each call, so no caller can alter the
                    // list seen by others.
                    get
                    {
                        // The form is given as its fully qualified type name in text, in the
                        // BM.UIForms namespace, rather than as a type reference; the compiler does
                        // not check it, so renaming or moving InvoiceRptForm leaves this string
                        // out of step unless it is edited too.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.InvoiceRptForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    // Five operations in the order query, export, filter, print and set, the same
                    // shape as the business-consumption query above.
                    get
                    {
                        // OperationsDependence below returns the same five members in the same
                        // order; adding an operation here without adding it there makes the two
                        // lists differ.
                        return new Enum[] { 
                            Operation.Rpt_InvoiceReport_Query, 
                            Operation.Rpt_InvoiceReport_Export, 
                            Operation.Rpt_InvoiceReport_Filter, 
                            Operation.Rpt_InvoiceReport_Print, 
                            Operation.Rpt_InvoiceReport_Set 
                        };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Written on one line but identical to Operations in content and order.
                        // Each property builds its own array, so the two results are equal element
                        // by element yet never the same reference.
                        return new Enum[] { Operation.Rpt_InvoiceReport_Query, Operation.Rpt_InvoiceReport_Export, Operation.Rpt_InvoiceReport_Filter, Operation.Rpt_InvoiceReport_Print, Operation.Rpt_InvoiceReport_Set };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 商品毛利参考报表。
            /// </summary>
            public class DishGrossProfitReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "商品毛利参考报表"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // Single form, DishGrossProfitReportForm, named as text in the BM.UIForms
                        // namespace; a rename of that class must be repeated here by hand.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.DishGrossProfitReportForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // The operation members for this report carry the longer
                        // Rpt_DishGrossProfitReportForm_ prefix, while the invoice report uses
                        // Rpt_InvoiceReport_; the five actions are the same: query, export,
                        // filter, print, set.
                        return new Enum[] 
                        {
                             Operation.Rpt_DishGrossProfitReportForm_Query
                            ,Operation.Rpt_DishGrossProfitReportForm_Export
                            ,Operation.Rpt_DishGrossProfitReportForm_Filter
                            ,Operation.Rpt_DishGrossProfitReportForm_Print
                            ,Operation.Rpt_DishGrossProfitReportForm_Set
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same five members as Operations in the same order; the leading commas
                        // are only layout.
                        return new Enum[] { 
                             Operation.Rpt_DishGrossProfitReportForm_Query
                            ,Operation.Rpt_DishGrossProfitReportForm_Export
                            ,Operation.Rpt_DishGrossProfitReportForm_Filter
                            ,Operation.Rpt_DishGrossProfitReportForm_Print
                            ,Operation.Rpt_DishGrossProfitReportForm_Set };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 翻台率报表。
            /// </summary>
            public class TurnTableRateReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "翻台率报表"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // Names TurnTableRateReportForm as text in the BM.UIForms namespace, so
                        // the compiler does not check it.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.TurnTableRateReportForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Only three operations are listed here: query, export and print. Unlike
                        // the other report functions in this file there is no filter or set entry,
                        // so those two actions do not appear among this report's operations.
                        return new Enum[] 
                        {
                             Operation.Rpt_TurnTableRate_Query
                            ,Operation.Rpt_TurnTableRate_Export
                            ,Operation.Rpt_TurnTableRate_Print
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Mirrors Operations with the same three members in the same order.
                        return new Enum[] { 
                             Operation.Rpt_TurnTableRate_Query
                            ,Operation.Rpt_TurnTableRate_Export
                            ,Operation.Rpt_TurnTableRate_Print
                        };
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 进销存模块。
        /// </summary>
        public partial class StockModule : IModule
        {
            /// <summary>
            /// 模块名称。
            /// </summary>
            public string ModuleName
            {
                // Module label returned as "库存管理". Every function class below belongs to this
                // module only by being nested in it; none of them has a member that refers back to
                // the module.
                get { return "库存管理"; }
            }

            /// <summary>
            /// 物料类型职能。
            /// </summary>
            public class MaterialTypeFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "物料类型"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Two type names in the StockUI namespace, MaterialTypeForm and
                        // MaterialTypeEditMsg, so both classes are tied to this one function; each
                        // is a string literal, so a rename of either must be copied here.
                        return new string[] { "DALLALIN.RMS.StockUI.MaterialTypeForm", "DALLALIN.RMS.StockUI.MaterialTypeEditMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four operations: query, add, edit and delete. Material types carry no
                        // export entry, while materials and suppliers below do.
                        return new Enum[] { Operation.Jxc_MaterialType_Query, Operation.Jxc_MaterialType_Add, Operation.Jxc_MaterialType_Edit, Operation.Jxc_MaterialType_Del };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same four members as Operations in the same order, built as a new array
                        // per read.
                        return new Enum[] { Operation.Jxc_MaterialType_Query, Operation.Jxc_MaterialType_Add, Operation.Jxc_MaterialType_Edit, Operation.Jxc_MaterialType_Del };
                    }
                }
            }

            /// <summary>
            /// 物料单位职能。
            /// </summary>
            public class MaterialUnitFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "物料单位"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Pairs UnitForm with JxcUnitEditMsg; the second name has a Jxc prefix the
                        // first lacks, and both must match the real class names exactly because
                        // nothing checks these strings at compile time.
                        return new string[] { "DALLALIN.RMS.StockUI.UnitForm", "DALLALIN.RMS.StockUI.JxcUnitEditMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Query, add, edit and delete from the Jxc_MaterialUnit_ members; no
                        // export, as with material types.
                        return new Enum[] { Operation.Jxc_MaterialUnit_Query, Operation.Jxc_MaterialUnit_Add, Operation.Jxc_MaterialUnit_Edit, Operation.Jxc_MaterialUnit_Del };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Identical to Operations in members and order.
                        return new Enum[] { Operation.Jxc_MaterialUnit_Query, Operation.Jxc_MaterialUnit_Add, Operation.Jxc_MaterialUnit_Edit, Operation.Jxc_MaterialUnit_Del };
                    }
                }
            }

            /// <summary>
            /// Descriptor for material records, labelled 物料信息, whose two forms live in the StockUI
            /// namespace and whose five operations add export to query, add, edit and delete.
            /// </summary>
            public class MaterialFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "物料信息"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // MaterialForm and CreateMaterialMsg, both given as fully qualified text.
                        return new string[] { "DALLALIN.RMS.StockUI.MaterialForm", "DALLALIN.RMS.StockUI.CreateMaterialMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Five entries ending with export; compared with material types and units,
                        // export is the only additional action.
                        return new Enum[] { 
                            Operation.Jxc_Material_Query, 
                            Operation.Jxc_Material_Add, 
                            Operation.Jxc_Material_Edit, 
                            Operation.Jxc_Material_Del, 
                            Operation.Jxc_Material_Export 
                        };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // One-line copy of the five Operations members in the same order.
                        return new Enum[] { Operation.Jxc_Material_Query, Operation.Jxc_Material_Add, Operation.Jxc_Material_Edit, Operation.Jxc_Material_Del, Operation.Jxc_Material_Export };
                    }
                }
            }

            /// <summary>
            /// 仓库信息职能。
            /// </summary>
            public class WarehouseFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "仓库信息"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // WarehouseForm with CreateWarehouseMsg, listed as strings in the StockUI
                        // namespace.
                        return new string[] { "DALLALIN.RMS.StockUI.WarehouseForm", "DALLALIN.RMS.StockUI.CreateWarehouseMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Query, add, edit and delete only; warehouses have no export entry.
                        return new Enum[] { Operation.Jxc_Warehouse_Query, Operation.Jxc_Warehouse_Add, Operation.Jxc_Warehouse_Edit, Operation.Jxc_Warehouse_Del };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same four members as Operations.
                        return new Enum[] { Operation.Jxc_Warehouse_Query, Operation.Jxc_Warehouse_Add, Operation.Jxc_Warehouse_Edit, Operation.Jxc_Warehouse_Del };
                    }
                }
            }

            /// <summary>
            /// 商品配方。
            /// </summary>
            public class DishFormulaFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "商品配方"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // A single form, FormulaManageForm, named as text.
                        return new string[] { "DALLALIN.RMS.StockUI.FormulaManageForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Only query and edit are listed. Formulas have no add or delete operation
                        // here, which sets this function apart from every other stock descriptor
                        // in the file that lists operations.
                        return new Enum[] { Operation.Jxc_DishFormula_Query, Operation.Jxc_DishFormula_Edit };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same two members in the same order.
                        return new Enum[] { Operation.Jxc_DishFormula_Query, Operation.Jxc_DishFormula_Edit };
                    }
                }
            }

            /// <summary>
            /// 供应商信息职能。
            /// </summary>
            public class SupplierFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "供应商信息"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // SuppliersManageForm with SuppliersInfoEditMsg; both type names use the
                        // plural Suppliers while the operation members use Jxc_Supplier_, so
                        // searches must use each spelling as written.
                        return new string[] { "DALLALIN.RMS.StockUI.SuppliersManageForm", "DALLALIN.RMS.StockUI.SuppliersInfoEditMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Five operations: query, add, edit, delete and export, the same shape as
                        // materials.
                        return new Enum[] { 
                            Operation.Jxc_Supplier_Query, 
                            Operation.Jxc_Supplier_Add, 
                            Operation.Jxc_Supplier_Edit, 
                            Operation.Jxc_Supplier_Del, 
                            Operation.Jxc_Supplier_Export 
                        };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Multi-line copy of Operations with identical order.
                        return new Enum[] { 
                            Operation.Jxc_Supplier_Query, 
                            Operation.Jxc_Supplier_Add, 
                            Operation.Jxc_Supplier_Edit, 
                            Operation.Jxc_Supplier_Del, 
                            Operation.Jxc_Supplier_Export 
                        };
                    }
                }
            }

            /// <summary>
            /// 采购订单。
            /// </summary>
            public class PurchaseFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "采购订单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Single form, PurchaseForm, named as text.
                        return new string[] { "DALLALIN.RMS.StockUI.PurchaseForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Seven operations: query, add, edit, delete, audit, print and export.
                        // There is an audit entry but no un-audit or re-audit entry, unlike the
                        // receipt and return bills that follow.
                        return new Enum[] { 
                            Operation.Jxc_Purchase_Query, 
                            Operation.Jxc_Purchase_Add, 
                            Operation.Jxc_Purchase_Edit, 
                            Operation.Jxc_Purchase_Del, 
                            Operation.Jxc_Purchase_Audit, 
                            Operation.Jxc_Purchase_Print, 
                            Operation.Jxc_Purchase_Export };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same seven members in the same order.
                        return new Enum[] { 
                            Operation.Jxc_Purchase_Query, 
                            Operation.Jxc_Purchase_Add, 
                            Operation.Jxc_Purchase_Edit, 
                            Operation.Jxc_Purchase_Del, 
                            Operation.Jxc_Purchase_Audit, 
                            Operation.Jxc_Purchase_Print, 
                            Operation.Jxc_Purchase_Export };
                    }
                }
            }

            /// <summary>
            /// 采购入库单。
            /// </summary>
            public class InWarehouseFunction : IFunction
            {
                /// <summary>
                /// Optional replacement for Operations. While it is null the getter returns the
                /// built-in list; once assigned, the getter returns exactly the stored array.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Optional replacement for OperationsDependence, with the same null-means-default
                /// rule as _operations.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "采购入库单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        return new string[] { "DALLALIN.RMS.StockUI.InWarehouseForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The default list is not written back into _operations, so the field
                        // stays null until a caller assigns it, and every read in that state gets
                        // a fresh copy that cannot disturb later reads.
                        if (_operations == null)
                        {
                            // Eight operations for purchase receipts; compared with the purchase
                            // order this bill adds UnAudit, which sits after Print rather than
                            // next to Audit.
                            return new Enum[] { 
                            Operation.Jxc_InWarehouse_Query, 
                            Operation.Jxc_InWarehouse_Add, 
                            Operation.Jxc_InWarehouse_Edit, 
                            Operation.Jxc_InWarehouse_Del,
                            Operation.Jxc_InWarehouse_Audit,
                            Operation.Jxc_InWarehouse_Print,
                            Operation.Jxc_InWarehouse_UnAudit,
                            Operation.Jxc_InWarehouse_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Stores the caller's array reference with no copy and no check. For example,
                    // after Operations = new Enum[] { Operation.Jxc_InWarehouse_Query } a read
                    // returns that one-element array, later edits to it show through, and after
                    // Operations = null a read returns a new eight-element default again.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same fallback as Operations: a null field yields a freshly built default
                        // list.
                        if (_operationsDependence == null)
                        {
                            // Identical default to Operations, eight members in the same order;
                            // the two fields are independent, so overriding one leaves the other
                            // on its default.
                            return new Enum[] { 
                            Operation.Jxc_InWarehouse_Query, 
                            Operation.Jxc_InWarehouse_Add, 
                            Operation.Jxc_InWarehouse_Edit, 
                            Operation.Jxc_InWarehouse_Del,
                            Operation.Jxc_InWarehouse_Audit,
                            Operation.Jxc_InWarehouse_Print,
                            Operation.Jxc_InWarehouse_UnAudit,
                            Operation.Jxc_InWarehouse_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Stores the reference as given; null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 采购退货单。
            /// </summary>
            public class ReturnFunction : IFunction
            {
                /// <summary>
                /// Override for Operations; while null, the built-in list below is returned.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, independent of _operations.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "采购退货单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // The form name PurchaseReturnBill has no Form suffix; it is still a fully
                        // qualified type name in text.
                        return new string[] { "DALLALIN.RMS.StockUI.PurchaseReturnBill" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight operations with ReAudit where the receipt bill has UnAudit,
                            // and here ReAudit comes before Print rather than after it, so the
                            // position of an action in these arrays differs between bills.
                            return new Enum[] { 
                            Operation.Jxc_Return_Query, 
                            Operation.Jxc_Return_Add, 
                            Operation.Jxc_Return_Edit,
                            Operation.Jxc_Return_Del,
                            Operation.Jxc_Return_Audit,
                            Operation.Jxc_Return_ReAudit,
                            Operation.Jxc_Return_Print,
                            Operation.Jxc_Return_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Keeps the given array by reference; assigning null reverts the getter to the
                    // default.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same eight members in the same order as the default Operations list.
                            return new Enum[] { 
                            Operation.Jxc_Return_Query, 
                            Operation.Jxc_Return_Add, 
                            Operation.Jxc_Return_Edit, 
                            Operation.Jxc_Return_Del,
                            Operation.Jxc_Return_Audit,
                            Operation.Jxc_Return_ReAudit,
                            Operation.Jxc_Return_Print,
                            Operation.Jxc_Return_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Stores the reference; null restores the built-in list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 直拨单。
            /// </summary>
            public class StockDirectFormFunction : IFunction
            {
                /// <summary>
                /// Override for Operations, returned as is when non-null.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, returned as is when non-null.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "直拨单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Single form, StockDirectForm, named as text.
                        return new string[] { "DALLALIN.RMS.StockUI.StockDirectForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The fresh default is returned without being cached, so each read while
                        // the field is null allocates a new array.
                        if (_operations == null)
                        {
                            // Same shape as the purchase return bill, with ReAudit before Print,
                            // drawn from the Jxc_StockDirectForm_ members.
                            return new Enum[] { 
                            Operation.Jxc_StockDirectForm_Query, 
                            Operation.Jxc_StockDirectForm_Add, 
                            Operation.Jxc_StockDirectForm_Edit,
                            Operation.Jxc_StockDirectForm_Del,
                            Operation.Jxc_StockDirectForm_Audit,
                            Operation.Jxc_StockDirectForm_ReAudit,
                            Operation.Jxc_StockDirectForm_Print,
                            Operation.Jxc_StockDirectForm_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // No copy is taken; a caller that later changes its array changes what this
                    // getter returns.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Matches the default Operations list member for member.
                            return new Enum[] { 
                            Operation.Jxc_StockDirectForm_Query, 
                            Operation.Jxc_StockDirectForm_Add, 
                            Operation.Jxc_StockDirectForm_Edit,
                            Operation.Jxc_StockDirectForm_Del,
                            Operation.Jxc_StockDirectForm_Audit,
                            Operation.Jxc_StockDirectForm_ReAudit,
                            Operation.Jxc_StockDirectForm_Print,
                            Operation.Jxc_StockDirectForm_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Assigning null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 供应商结算。
            /// </summary>
            public class SupplierPayoffFunction : IFunction
            {
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "供应商结算"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // SupplierPayoffForm with SupplierPayoffMsg, both as text.
                        return new string[] { "DALLALIN.RMS.StockUI.SupplierPayoffForm", "DALLALIN.RMS.StockUI.SupplierPayoffMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Seven operations on one line in the order query, add, edit, delete,
                        // audit, print, export; like the purchase order it has audit without any
                        // reverse-audit entry, and with no setter the list cannot be replaced by
                        // callers.
                        return new Enum[] { Operation.Jxc_SupplierPayoff_Query, Operation.Jxc_SupplierPayoff_Add, Operation.Jxc_SupplierPayoff_Edit, Operation.Jxc_SupplierPayoff_Del, Operation.Jxc_SupplierPayoff_Audit, Operation.Jxc_SupplierPayoff_Print, Operation.Jxc_SupplierPayoff_Export };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same seven members laid out one per line.
                        return new Enum[] { 
                            Operation.Jxc_SupplierPayoff_Query, 
                            Operation.Jxc_SupplierPayoff_Add, 
                            Operation.Jxc_SupplierPayoff_Edit, 
                            Operation.Jxc_SupplierPayoff_Del, 
                            Operation.Jxc_SupplierPayoff_Audit, 
                            Operation.Jxc_SupplierPayoff_Print, 
                            Operation.Jxc_SupplierPayoff_Export 
                        };
                    }
                }
            }

            /// <summary>
            /// 移仓单。
            /// </summary>
            public class TransferFunction : IFunction
            {
                /// <summary>
                /// Override for Operations; while null, the built-in list is returned.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, independent of the other field.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "移仓单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // The form is named StockTransferForm, while the class and its operation
                        // members use Transfer, so both spellings must be kept in step by hand.
                        return new string[] { "DALLALIN.RMS.StockUI.StockTransferForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight operations in the receipt-bill order, with UnAudit after
                            // Print, drawn from the Jxc_Transfer_ members.
                            return new Enum[] { 
                            Operation.Jxc_Transfer_Query, 
                            Operation.Jxc_Transfer_Add, 
                            Operation.Jxc_Transfer_Edit, 
                            Operation.Jxc_Transfer_Del,
                            Operation.Jxc_Transfer_Audit,
                            Operation.Jxc_Transfer_Print,
                            Operation.Jxc_Transfer_UnAudit,
                            Operation.Jxc_Transfer_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Stores the array by reference; null switches back to the default.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same default as Operations, same order.
                            return new Enum[] { 
                            Operation.Jxc_Transfer_Query, 
                            Operation.Jxc_Transfer_Add, 
                            Operation.Jxc_Transfer_Edit, 
                            Operation.Jxc_Transfer_Del,
                            Operation.Jxc_Transfer_Audit,
                            Operation.Jxc_Transfer_Print,
                            Operation.Jxc_Transfer_UnAudit,
                            Operation.Jxc_Transfer_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 领用单。
            /// </summary>
            public class OutWarehouseFunction : IFunction
            {
                /// <summary>
                /// Override for Operations, used only when non-null.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, used only when non-null.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "领用单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // OutWarehouseForm with OutWarehouseMsg, both named as text in the StockUI
                        // namespace.
                        return new string[] { "DALLALIN.RMS.StockUI.OutWarehouseForm", "DALLALIN.RMS.StockUI.OutWarehouseMsg" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight Jxc_OutWarehouse_ operations with UnAudit after Print.
                            return new Enum[] { 
                            Operation.Jxc_OutWarehouse_Query, 
                            Operation.Jxc_OutWarehouse_Add, 
                            Operation.Jxc_OutWarehouse_Edit,
                            Operation.Jxc_OutWarehouse_Del,
                            Operation.Jxc_OutWarehouse_Audit,
                            Operation.Jxc_OutWarehouse_Print,
                            Operation.Jxc_OutWarehouse_UnAudit,
                            Operation.Jxc_OutWarehouse_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Reference stored without a copy; null restores the default.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same members and order as the Operations default; the extra leading
                            // space is only layout.
                            return new Enum[] { 
                             Operation.Jxc_OutWarehouse_Query, 
                            Operation.Jxc_OutWarehouse_Add, 
                            Operation.Jxc_OutWarehouse_Edit,
                            Operation.Jxc_OutWarehouse_Del,
                            Operation.Jxc_OutWarehouse_Audit,
                            Operation.Jxc_OutWarehouse_Print,
                            Operation.Jxc_OutWarehouse_UnAudit,
                            Operation.Jxc_OutWarehouse_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 报损单。
            /// </summary>
            public class BreakageFunction : IFunction
            {
                /// <summary>
                /// Override for Operations; null means the default list is built on each read.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence with the same null rule.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "报损单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // The form LossOutWarehouse has no Form suffix and shares no word with the
                        // Jxc_Breakage_ operation members.
                        return new string[] { "DALLALIN.RMS.StockUI.LossOutWarehouse" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight operations following the receipt-bill order, with UnAudit
                            // after Print.
                            return new Enum[] { 
                            Operation.Jxc_Breakage_Query, 
                            Operation.Jxc_Breakage_Add, 
                            Operation.Jxc_Breakage_Edit,
                            Operation.Jxc_Breakage_Del,
                            Operation.Jxc_Breakage_Audit,
                            Operation.Jxc_Breakage_Print,
                            Operation.Jxc_Breakage_UnAudit,
                            Operation.Jxc_Breakage_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Keeps the reference; null returns to the default.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same default members and order as Operations.
                            return new Enum[] {
                            Operation.Jxc_Breakage_Query, 
                            Operation.Jxc_Breakage_Add, 
                            Operation.Jxc_Breakage_Edit,
                            Operation.Jxc_Breakage_Del,
                            Operation.Jxc_Breakage_Audit,
                            Operation.Jxc_Breakage_Print,
                            Operation.Jxc_Breakage_UnAudit,
                            Operation.Jxc_Breakage_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 退仓单。
            /// </summary>
            public class BackWasehouseFunction : IFunction
            {
                /// <summary>
                /// Override for Operations, returned as is when non-null.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, returned as is when non-null.
                /// </summary>
                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    get { return "退仓单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Form ReturnWarehouseForm; the operation members use the shorter
                        // Jxc_Back_ prefix instead.
                        return new string[] { "DALLALIN.RMS.StockUI.ReturnWarehouseForm" };
                    }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight Jxc_Back_ operations, with UnAudit after Print.
                            return new Enum[] { 
                            Operation.Jxc_Back_Query, 
                            Operation.Jxc_Back_Add, 
                            Operation.Jxc_Back_Edit,
                            Operation.Jxc_Back_Del,
                            Operation.Jxc_Back_Audit,
                            Operation.Jxc_Back_Print,
                            Operation.Jxc_Back_UnAudit,
                            Operation.Jxc_Back_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Stores the reference without copying; null restores the default.
                    set { _operations = value; }
                }
                /// <summary>
                /// 定义该菜单下的操作类型。
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same default as Operations, same order.
                            return new Enum[] {
                            Operation.Jxc_Back_Query, 
                            Operation.Jxc_Back_Add, 
                            Operation.Jxc_Back_Edit,
                            Operation.Jxc_Back_Del,
                            Operation.Jxc_Back_Audit,
                            Operation.Jxc_Back_Print,
                            Operation.Jxc_Back_UnAudit,
                            Operation.Jxc_Back_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 调整单。
            /// </summary>
            public class AdjustFunction : IFunction
            {
                /// <summary>
                /// Override for Operations; while null, the built-in list is returned.
                /// </summary>
                private Enum[] _operations;

                /// <summary>
                /// Override for OperationsDependence, independent of _operations.
                /// </summary>
                private Enum[] _operationsDependence;

                public string FunctionName
                {
                    // The label returned is "其他单", the form below is OtherWarehouseForm, and the
                    // operation members use the Jxc_Adjust_ prefix; all three must be kept in step
                    // by hand.
                    get { return "其他单"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // OtherWarehouseForm named as fully qualified text.
                        return new string[] { "DALLALIN.RMS.StockUI.OtherWarehouseForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        if (_operations == null)
                        {
                            // Eight Jxc_Adjust_ operations in the receipt-bill order, with UnAudit
                            // after Print.
                            return new Enum[] { 
                            Operation.Jxc_Adjust_Query, 
                            Operation.Jxc_Adjust_Add, 
                            Operation.Jxc_Adjust_Edit,
                            Operation.Jxc_Adjust_Del,
                            Operation.Jxc_Adjust_Audit,
                            Operation.Jxc_Adjust_Print,
                            Operation.Jxc_Adjust_UnAudit,
                            Operation.Jxc_Adjust_Export
                             };
                        }
                        else
                            return _operations;
                    }
                    // Stores the reference; null restores the default.
                    set { _operations = value; }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        if (_operationsDependence == null)
                        {
                            // Same default members and order as Operations.
                            return new Enum[] {
                            Operation.Jxc_Adjust_Query, 
                            Operation.Jxc_Adjust_Add, 
                            Operation.Jxc_Adjust_Edit,
                            Operation.Jxc_Adjust_Del,
                            Operation.Jxc_Adjust_Audit,
                            Operation.Jxc_Adjust_Print,
                            Operation.Jxc_Adjust_UnAudit,
                            Operation.Jxc_Adjust_Export
                             };
                        }
                        else
                            return _operationsDependence;
                    }
                    // Null restores the default list.
                    set { _operationsDependence = value; }
                }
            }

            /// <summary>
            /// 即时盘点单。
            /// </summary>
            public partial class TakeStockFunction : IFunction
            {
                private Enum[] _operations;

                private Enum[] _operationsDependence;
                /// <summary>
                /// 功能名称。
                /// </summary>
                public string FunctionName
                {
                    // The label returned is "快速盘点单", a literal that is edited here to change the
                    // displayed text.
                    get { return "快速盘点单"; }
                }
                /// <summary>
                /// 相关的窗体类。
                /// </summary>
                public string[] ClassTypeName
                {
                    get
                    {
                        // Single form, TakeStockQueryForm, named as text in the StockUI namespace
                        // and unchecked by the compiler.
                        return new string[] { "DALLALIN.RMS.StockUI.TakeStockQueryForm" };
                    }
                }
            }
        }
    }
}
