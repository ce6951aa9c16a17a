/*
 * Declares the functions of three modules of BMSystem as nested classes that implement IFunction:
 * report functions inside VIPModule, setup functions inside BaseModule and pricing-scheme
 * functions inside PosModule. Each function class answers with constant data only: a display
 * label, the fully qualified type names of the forms it owns, and two arrays of Operation enum
 * values. Each getter builds a new array on each call, so instances hold no state and the
 * properties can be read in any order. In every class here that declares both arrays,
 * OperationsDependence repeats Operations value for value and in the same order.
 */
using System;
using System.Windows.Forms;

using log4net;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Infrastructure
{
    public partial class BMSystem
    {
        public partial class VIPModule : IModule
        {
            /// <summary>
            /// Consumption-ranking report function in the VIP module; its only form sits in the
            /// MemberUI namespace, while the base-settings forms further down sit in BM.UIForms.
            /// </summary>
            public class ConsumerRankingReportFunction : IFunction
            {
                #region IFunction 成员

                /// <summary>
                /// Label for the function; the literal is returned unchanged on each read.
                /// </summary>
                public string FunctionName
                {
                    // Chinese label meaning consumption ranking report; it is independent of the
                    // class name, so editing the text does not affect the type.
                    get { return "消费排行报表"; }
                }
                /// <summary>
                /// Holds form type names as strings, not Type objects.
                /// </summary>
                public string[] ClassTypeName
                {
                    // Because the form is named by a string rather than typeof, the compiler does
                    // not link it to the form class: renaming or moving that form leaves this
                    // string unchanged.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ConsumerRankingReportForm" }; }
                }
                /// <summary>
                /// Each report function in this module declares five operations.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Query, Export, Print, Set and Filter, in that order. The same five
                        // suffixes follow the form-specific prefix in all three report functions
                        // of this module.
                        return new Enum[] {
             Operation.Rpt_ConsumerRankingReportForm_Query,
              Operation.Rpt_ConsumerRankingReportForm_Export,
               Operation.Rpt_ConsumerRankingReportForm_Print,
                Operation.Rpt_ConsumerRankingReportForm_Set,
                 Operation.Rpt_ConsumerRankingReportForm_Filter
			};
                    }
                }
                /// <summary>
                /// Second operation array; here it carries the same content as Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same five values in the same order as Operations. A fresh array is
                        // created per read, so a caller that modifies the result does not change
                        // what the next read returns.
                        return new Enum[]
						{	
							
				 Operation.Rpt_ConsumerRankingReportForm_Query,
              Operation.Rpt_ConsumerRankingReportForm_Export,
               Operation.Rpt_ConsumerRankingReportForm_Print,
                Operation.Rpt_ConsumerRankingReportForm_Set,
                 Operation.Rpt_ConsumerRankingReportForm_Filter
						};
                    }
                }
                #endregion
            }
            /// <summary>
            /// Recharge balance and points summary report; same shape as the consumption-ranking
            /// function, differing only in label, form type and Operation prefix.
            /// </summary>
            public class ChargeBalanceTotalReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning recharge balance and points summary.
                    get { return "充值余额积分汇总"; }
                }
                public string[] ClassTypeName
                {
                    // One form type in the MemberUI namespace, given as a full type name string.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ChargeBalanceTotalReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // The prefix here is Rpt_ChargeBalanceTotal_ without the Form suffix that
                        // the other two report functions carry, so Operation names cannot be
                        // derived from the form name by pattern.
                        return new Enum[] {
             Operation.Rpt_ChargeBalanceTotal_Query,
              Operation.Rpt_ChargeBalanceTotal_Export,
               Operation.Rpt_ChargeBalanceTotal_Print,
                Operation.Rpt_ChargeBalanceTotal_Set,
                 Operation.Rpt_ChargeBalanceTotal_Filter
			};
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Nothing derives this array from Operations, so an operation added to one
                        // array has to be added to the other by hand to keep them identical.
                        return new Enum[]
						{	
							
				 Operation.Rpt_ChargeBalanceTotal_Query,
              Operation.Rpt_ChargeBalanceTotal_Export,
               Operation.Rpt_ChargeBalanceTotal_Print,
                Operation.Rpt_ChargeBalanceTotal_Set,
                 Operation.Rpt_ChargeBalanceTotal_Filter
						};
                    }
                }
                #endregion
            }

            /// <summary>
            /// Salesperson commission report, the third report function of the VIP module.
            /// </summary>
            public class SalesmanRebatesReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning salesperson commission report.
                    get { return "业务员提成报表"; }
                }
                public string[] ClassTypeName
                {
                    // Single MemberUI form, named by full type name string.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.SalesmanRebatesReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Same five report suffixes as the other report functions, with the
                        // Rpt_SalesmanRebatesReportForm_ prefix.
                        return new Enum[] {
             Operation.Rpt_SalesmanRebatesReportForm_Query,
              Operation.Rpt_SalesmanRebatesReportForm_Export,
               Operation.Rpt_SalesmanRebatesReportForm_Print,
                Operation.Rpt_SalesmanRebatesReportForm_Set,
                 Operation.Rpt_SalesmanRebatesReportForm_Filter
			};
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Mirrors Operations entry for entry.
                        return new Enum[]
						{	
							
				 Operation.Rpt_SalesmanRebatesReportForm_Query,
              Operation.Rpt_SalesmanRebatesReportForm_Export,
               Operation.Rpt_SalesmanRebatesReportForm_Print,
                Operation.Rpt_SalesmanRebatesReportForm_Set,
                 Operation.Rpt_SalesmanRebatesReportForm_Filter
						};
                    }
                }
                #endregion
            }
        }


        /// <summary>
        /// Groups the base-settings functions as nested IFunction classes. The module itself
        /// supplies only a name, and each nested class carries its own forms and operations.
        /// </summary>
        public class BaseModule : IModule
        {
            #region IModule 成员

            public string ModuleName
            {
                // Chinese label meaning basic settings; none of the nested function classes reads
                // it.
                get { return "基础设置"; }
            }
            #endregion

            #region 消费区域设置
            /// <summary>
            /// Consumption-area setup: a manage form plus an edit dialog, with the four-operation
            /// maintenance set.
            /// </summary>
            public class FloorSettingFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning consumption area setup.
                    get { return "消费区域设置"; }
                }
                public string[] ClassTypeName
                {
                    // Two form types: the list form first, then its edit dialog.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.FloorSettingManageForm", "DALLALIN.RMS.BM.UIForms.FloorSettingEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Query, Add, Edit, Del, the four-entry set most functions in this module
                        // declare.
                        return new Enum[] { Operation.Base_Floor_Query, Operation.Base_Floor_Add, Operation.Base_Floor_Edit, Operation.Base_Floor_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Identical to Operations.
                        return new Enum[]
						{	Operation.Base_Floor_Query, Operation.Base_Floor_Add, Operation.Base_Floor_Edit, Operation.Base_Floor_Del
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region 餐台类型设置
            /// <summary>
            /// Dining-table type setup; same two-form, four-operation layout as the
            /// consumption-area function.
            /// </summary>
            public class DiningTableTypeFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning dining table type setup.
                    get { return "餐台类型设置"; }
                }
                public string[] ClassTypeName
                {
                    // Manage form and edit dialog, as full type name strings.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DiningTableTypeManageForm", "DALLALIN.RMS.BM.UIForms.DiningTableTypeEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_TableType_ prefix with Query, Add, Edit, Del.
                        return new Enum[] { Operation.Base_TableType_Query, Operation.Base_TableType_Add, Operation.Base_TableType_Edit, Operation.Base_TableType_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Repeats Operations unchanged.
                        return new Enum[]
						{	
							Operation.Base_TableType_Query, Operation.Base_TableType_Add, Operation.Base_TableType_Edit, Operation.Base_TableType_Del
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 餐台设置
            /// <summary>
            /// Dining-table setup. Unlike its neighbours it lists three forms: a manage form plus
            /// one form for adding several tables and one for adding a single table.
            /// </summary>
            public class DiningTableFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning dining table setup.
                    get { return "餐台设置"; }
                }
                public string[] ClassTypeName
                {
                    // Both add forms are listed beside the manage form. A further form type for
                    // this function needs a new entry in this array.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DiningTableManageForm", 
                                                "DALLALIN.RMS.BM.UIForms.MoreDiningTableAdd", 
                                                "DALLALIN.RMS.BM.UIForms.SingleDiningTableAdd"
                    }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Four maintenance operations with the Base_Table_ prefix; neither add
                        // form has an operation of its own.
                        return new Enum[] { Operation.Base_Table_Query, Operation.Base_Table_Add, Operation.Base_Table_Edit, Operation.Base_Table_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_Table_Query, Operation.Base_Table_Add, Operation.Base_Table_Edit, Operation.Base_Table_Del
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region 部门
            /// <summary>
            /// Department function, with the usual list form and dialog.
            /// </summary>
            public class ProduceDepartmentFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning department.
                    get { return "部门"; }
                }
                public string[] ClassTypeName
                {
                    // Department form and its dialog, named by strings.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.ProduceDepartmentForm", "DALLALIN.RMS.BM.UIForms.ProduceDepartmentMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_ProduceDepartment_ prefix with Query, Add, Edit, Del.
                        return new Enum[] { Operation.Base_ProduceDepartment_Query, Operation.Base_ProduceDepartment_Add, Operation.Base_ProduceDepartment_Edit, Operation.Base_ProduceDepartment_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_ProduceDepartment_Query, Operation.Base_ProduceDepartment_Add, Operation.Base_ProduceDepartment_Edit, Operation.Base_ProduceDepartment_Del
						};
                    }
                }
                #endregion
            }
             #endregion
            
            #region 类型设置
            /// <summary>
            /// Product type setup.
            /// </summary>
            public class DishTypeFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product type setup.
                    get { return "商品类型设置"; }
                }
                public string[] ClassTypeName
                {
                    // Besides the types form, only the big-type edit dialog is listed.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DishTypesForm", 
                                                "DALLALIN.RMS.BM.UIForms.DishBigTypeEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_DishType_ prefix with the four maintenance operations.
                        return new Enum[] { Operation.Base_DishType_Query, Operation.Base_DishType_Add, Operation.Base_DishType_Edit, Operation.Base_DishType_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_DishType_Query, Operation.Base_DishType_Add, Operation.Base_DishType_Edit, Operation.Base_DishType_Del
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 商品设置
            /// <summary>
            /// Product setup, the largest function in this module, with five forms and six
            /// operations.
            /// </summary>
            public class DishFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product setup.
                    get { return "商品设置"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // Besides the product list and editor it lists the unit manager and unit
                        // edit dialogs and PackageDishMsg. PackageDishMsg is also listed by
                        // PackageDishManagerFunction, so one form type name appears under two
                        // functions.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.DishManagerForm",
                                              "DALLALIN.RMS.BM.UIForms.DishEditMsg",
                                              "DALLALIN.RMS.BM.UIForms.DishUnitManagerMsg",
                                              "DALLALIN.RMS.BM.UIForms.DishUnitEditMsg",
                                              "DALLALIN.RMS.BM.UIForms.PackageDishMsg"
                        };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // The four maintenance operations plus BatchUpdate and Export, six entries
                        // in all.
                        return new Enum[] { Operation.Base_Dish_Query, 
                            Operation.Base_Dish_Add, 
                            Operation.Base_Dish_Edit, 
                            Operation.Base_Dish_Del,
                            Operation.Base_Dish_BatchUpdate,
                            Operation.Base_Dish_Export
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // All six entries repeated in the same order.
                        return new Enum[]
						{	
							Operation.Base_Dish_Query, 
                            Operation.Base_Dish_Add, 
                            Operation.Base_Dish_Edit, 
                            Operation.Base_Dish_Del,
                            Operation.Base_Dish_BatchUpdate,
                            Operation.Base_Dish_Export
						};
                    }
                }
                #endregion
            }   
            #endregion

            #region 套菜商品设置
            /// <summary>
            /// Set-meal setup.
            /// </summary>
            public class PackageDishManagerFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning set meal setup.
                    get { return "套餐设置"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // Manager form plus PackageDishMsg, the dialog shared with the product
                        // function.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.PackageDishManagerForm",
                                              "DALLALIN.RMS.BM.UIForms.PackageDishMsg"
                        };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Five operations: the maintenance four plus Export, with no batch update
                        // entry.
                        return new Enum[] { Operation.Base_PackageDish_Query, 
                            Operation.Base_PackageDish_Add, 
                            Operation.Base_PackageDish_Edit, 
                            Operation.Base_PackageDish_Del,
                            Operation.Base_PackageDish_Export
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_PackageDish_Query, 
                            Operation.Base_PackageDish_Add, 
                            Operation.Base_PackageDish_Edit, 
                            Operation.Base_PackageDish_Del,
                            Operation.Base_PackageDish_Export
						};
                    }
                }
                #endregion
            }   
            #endregion

            #region 一品多吃设置
            /// <summary>
            /// One-item-several-ways setup; a single form and three operations.
            /// </summary>
            public class DishMultiManagerFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label for serving one item in several ways.
                    get { return "一品多吃设置"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        // Only one form type, with no separate edit dialog.
                        return new string[] { "DALLALIN.RMS.BM.UIForms.DishMultiForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Query, Add and Del only: the array declares no Edit operation for this
                        // function.
                        return new Enum[] { Operation.Base_DishMulti_Query, 
                            Operation.Base_DishMulti_Add, 
                            Operation.Base_DishMulti_Del
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_DishMulti_Query, 
                            Operation.Base_DishMulti_Add, 
                            Operation.Base_DishMulti_Del
						};
                    }
                }
                #endregion
            }   
            #endregion

            #region 商品价格
            /// <summary>
            /// Product price setup; a single form with Query and Edit.
            /// </summary>
            public class DishPriceManagerFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product price setup.
                    get { return "商品价格设置"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        return new string[] { "DALLALIN.RMS.BM.UIForms.DishPriceManagerForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Two operations and no Add or Del entry, so prices are only queried and
                        // edited through this function.
                        return new Enum[] { Operation.Base_DishPrice_Query, 
                            Operation.Base_DishPrice_Edit 
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_DishPrice_Query, 
                            Operation.Base_DishPrice_Edit 
						};
                    }
                }
                #endregion
            }

            #endregion

            #region 商品提成设置
            /// <summary>
            /// Product commission setup, shaped like the price function: one form, Query and Edit.
            /// </summary>
            public class DishPushMoneyManagerFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product commission setup.
                    get { return "商品提成设置"; }
                }
                public string[] ClassTypeName
                {
                    get
                    {
                        return new string[] { "DALLALIN.RMS.BM.UIForms.DishPushMoneyManagerForm" };
                    }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_DishPushMoney_ prefix with only Query and Edit.
                        return new Enum[] { Operation.Base_DishPushMoney_Query, 
                            Operation.Base_DishPushMoney_Edit 
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_DishPushMoney_Query, 
                            Operation.Base_DishPushMoney_Edit 
						};
                    }
                }
                #endregion
            }

            #endregion

            #region 菜品做法类型
            /// <summary>
            /// Preparation-method type setup: a manager form and its dialog.
            /// </summary>
            public class DishRequestTypeFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product preparation method type setup.
                    get { return "商品做法类型设置"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DishRequestTypeManagerForm", "DALLALIN.RMS.BM.UIForms.DishRequestTypeMngMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_RequestType_ prefix with the four maintenance operations.
                        return new Enum[] { Operation.Base_RequestType_Query, Operation.Base_RequestType_Add, Operation.Base_RequestType_Edit, Operation.Base_RequestType_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_RequestType_Query, Operation.Base_RequestType_Add, Operation.Base_RequestType_Edit, Operation.Base_RequestType_Del
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 菜品做法设置
            /// <summary>
            /// Preparation-method setup. Same layout as the type function, plus an Export
            /// operation.
            /// </summary>
            public class DishRequestFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product preparation method setup.
                    get { return "商品做法设置"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DishRequestManagerForm", "DALLALIN.RMS.BM.UIForms.DishRequestManagerMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Five operations: the maintenance four followed by Export.
                        return new Enum[] { Operation.Base_Request_Query, Operation.Base_Request_Add, Operation.Base_Request_Edit, Operation.Base_Request_Del, Operation.Base_Request_Export };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_Request_Query, Operation.Base_Request_Add, Operation.Base_Request_Edit, Operation.Base_Request_Del, Operation.Base_Request_Export
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 菜品类型关联做法
            /// <summary>
            /// Links preparation methods with product types through a single form.
            /// </summary>
            public class DishTypecontactCookingFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning product preparation method association.
                    get { return "商品做法关联"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DishTypecontactCooking" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Like the one-item-several-ways function, links are only added and
                        // deleted here; no Edit entry is declared.
                        return new Enum[] { Operation.Base_ContactCooking_Query, 
                                            Operation.Base_ContactCooking_Add, 
                                            Operation.Base_ContactCooking_Del 
                        };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_ContactCooking_Query, Operation.Base_ContactCooking_Add, Operation.Base_ContactCooking_Del
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 份量
            /// <summary>
            /// Unit setup; the label says unit while the class and Operation names say Portion.
            /// </summary>
            public class PortionFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning unit setup.
                    get { return "单位设置"; }
                }
                public string[] ClassTypeName
                {
                    // Portions manager form and its edit dialog.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.DishPortionsManagerForm", "DALLALIN.RMS.BM.UIForms.DishPortionsEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Add, Edit and Del only. This is the one function in the file whose
                        // Operations array has no Query value.
                        return new Enum[] { Operation.Base_Portion_Add, Operation.Base_Portion_Edit, Operation.Base_Portion_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_Portion_Add, Operation.Base_Portion_Edit, Operation.Base_Portion_Del
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region 字典档案管理
            /// <summary>
            /// Dictionary records management; its forms and operations are named after reasons.
            /// </summary>
            public class DictionaryFunction : IFunction
            {
                #region IFunction 成员
                public string FunctionName
                {
                    // Chinese label meaning dictionary records management.
                    get { return "字典档案管理"; }
                }
                public string[] ClassTypeName
                {
                    // ReasonForm and its ReasonEditMsg dialog, named by full type name strings.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.ReasonForm", "DALLALIN.RMS.BM.UIForms.ReasonEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Base_ReasonDictionary_ prefix with the maintenance four and Export.
                        return new Enum[] { Operation.Base_ReasonDictionary_Query, Operation.Base_ReasonDictionary_Add, Operation.Base_ReasonDictionary_Edit, Operation.Base_ReasonDictionary_Del,Operation.Base_ReasonDictionary_Export };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_ReasonDictionary_Query, Operation.Base_ReasonDictionary_Add, Operation.Base_ReasonDictionary_Edit, Operation.Base_ReasonDictionary_Del,Operation.Base_ReasonDictionary_Export
						};
                    }
                }
                #endregion
            }
            #endregion

            #region 付款方式
            /// <summary>
            /// Payment method setup. Its class and forms are named CurrencyRate, and its operations
            /// carry the PosMg_ prefix although the class is nested in BaseModule.
            /// </summary>
            public class CurrencyRateFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning payment method setup.
                    get { return "付款方式设置"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.CurrencyRateForm", "DALLALIN.RMS.BM.UIForms.CurrencyRateMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Five operations: Query, Add, Edit, Del and Export.
                        return new Enum[] { Operation.PosMg_CurrencyRate_Query, 
				Operation.PosMg_CurrencyRate_Add, 
				Operation.PosMg_CurrencyRate_Edit, 
				Operation.PosMg_CurrencyRate_Del,
                Operation.PosMg_CurrencyRate_Export
			};
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.PosMg_CurrencyRate_Query, 
				Operation.PosMg_CurrencyRate_Add, 
				Operation.PosMg_CurrencyRate_Edit, 
				Operation.PosMg_CurrencyRate_Del,
                Operation.PosMg_CurrencyRate_Export
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 市别时段
            /// <summary>
            /// Business period setup, with PosMg_BusTmsp_ operations.
            /// </summary>
            public class BusinessTimespanFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label for the business period setup.
                    get { return "市别设置"; }
                }
                public string[] ClassTypeName
                {
                    // The second form is the dialog that creates a business time span.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.BusinessTimespanForm", "DALLALIN.RMS.BM.UIForms.CreateBusinessTimespanMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Four maintenance operations under the PosMg_BusTmsp_ prefix.
                        return new Enum[] { Operation.PosMg_BusTmsp_Query, Operation.PosMg_BusTmsp_Add, Operation.PosMg_BusTmsp_Edit, Operation.PosMg_BusTmsp_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.PosMg_BusTmsp_Query, Operation.PosMg_BusTmsp_Add, Operation.PosMg_BusTmsp_Edit, Operation.PosMg_BusTmsp_Del
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region 其他设置
            /// <summary>
            /// Front-desk business setup. It lists three forms but declares only two operations.
            /// </summary>
            public class OtherSettingManageFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning front-desk business settings.
                    get { return "前台营业设置"; }
                }
                public string[] ClassTypeName
                {
                    // Main settings form plus the holiday manager and display-index manager
                    // dialogs; all three come under the same two operations.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.OtherSettingManageForm", "DALLALIN.RMS.BM.UIForms.HolidaysManagerMsg", "DALLALIN.RMS.BM.UIForms.OtherFunDisplayIndexManagerMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Query and Edit only; the holiday and display-index dialogs have no Add
                        // or Del of their own.
                        return new Enum[] { Operation.PosMg_Other_Query, Operation.PosMg_Other_Edit };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.PosMg_Other_Query, Operation.PosMg_Other_Edit
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region Pad设置
            /// <summary>
            /// Pad setup, with one form and Query and Edit operations.
            /// </summary>
            public class IpadSettingManageFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "Pad设置"; }
                }
                public string[] ClassTypeName
                {
                    // The type name string begins with a lowercase i, unlike the class name. .NET
                    // type names are case-sensitive, so that casing matters to any lookup of the
                    // form by name.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.iPadSettingManageForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // PosMg_IpadSet_ prefix with Query and Edit.
                        return new Enum[] { Operation.PosMg_IpadSet_Query, Operation.PosMg_IpadSet_Edit };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.PosMg_IpadSet_Query,  Operation.PosMg_IpadSet_Edit
						};
                    }
                }
                #endregion
            }  
            #endregion
             
            #region 茶芥费管理
            /// <summary>
            /// Tea-and-condiment fee management, with a manage form and an item dialog.
            /// </summary>
            public class TeaFeeManageFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
					// Chinese label meaning tea and condiment fee management.
					get { return "茶芥费管理"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.TeaFeeManageForm", "DALLALIN.RMS.BM.UIForms.TeaFeeItemMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Uses Modify where the other maintenance functions use Edit, so code that
                        // expects an Edit value will not find one here.
                        return new Enum[] {Operation.PosMg_TeaFee_Query, Operation.PosMg_TeaFee_Add, Operation.PosMg_TeaFee_Modify, Operation.PosMg_TeaFee_Del };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.PosMg_TeaFee_Query, Operation.PosMg_TeaFee_Add, Operation.PosMg_TeaFee_Modify, Operation.PosMg_TeaFee_Del
						};
                    }
                }
                #endregion
            }  
            #endregion
        }


        public partial class PosModule : IModule
        {
            #region IModule 成员

            public string ModuleName
            {
                // Chinese label meaning marketing management. The functions nested here use
                // Base_-prefixed operations.
                get { return "营销管理"; }
            }
            #endregion

            #region 时价商品
            /// <summary>
            /// Market-price product setup, with a manager form and a price edit dialog.
            /// </summary>
            public class PriceDishFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning market-price product setup.
                    get { return "时价商品设置"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.CurrentDishManagerForm", "DALLALIN.RMS.BM.UIForms.CurrentDishPriceEditMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Query and Set, with no Add or Del entry.
                        return new Enum[] { Operation.Base_PriceDish_Query, Operation.Base_PriceDish_Set };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_PriceDish_Query, Operation.Base_PriceDish_Set
						};
                    }
                }
                #endregion
            } 
            #endregion

            #region 打折方案
            /// <summary>
            /// Discount scheme function, built around a single form.
            /// </summary>
            public class DiscountSchemesFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning discount scheme.
                    get { return "折扣方案"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] {"DALLALIN.RMS.BM.UIForms.DiscountSchemesNewForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Eight operations: the maintenance four, then Audit and UnAudit, then
                        // Print and Export.
                        return new Enum[] { Operation.Base_DiscountSchemes_Query, Operation.Base_DiscountSchemes_Add, Operation.Base_DiscountSchemes_Edit, Operation.Base_DiscountSchemes_Del, Operation.Base_DiscountSchemes_Audit, Operation.Base_DiscountSchemes_UnAudit, Operation.Base_DiscountSchemes_Print, Operation.Base_DiscountSchemes_Export };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // All eight repeated in the same order as Operations.
                        return new Enum[]
						{	
							Operation.Base_DiscountSchemes_Query, Operation.Base_DiscountSchemes_Add, Operation.Base_DiscountSchemes_Edit, Operation.Base_DiscountSchemes_Del, Operation.Base_DiscountSchemes_Audit, Operation.Base_DiscountSchemes_UnAudit, Operation.Base_DiscountSchemes_Print, Operation.Base_DiscountSchemes_Export
						};
                    }
                }
                #endregion
            }   
            #endregion

            #region 特价方案
            /// <summary>
            /// Special-price scheme function; same single-form, eight-operation layout as the
            /// discount scheme, with the Base_Special_ prefix.
            /// </summary>
            public class SpecialSchemesFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning special-price scheme.
                    get { return "特价方案"; }
                }
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.SpecialSchemesForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Same order as the discount scheme: maintenance four, Audit, UnAudit,
                        // Print, Export.
                        return new Enum[] { Operation.Base_Special_Query, Operation.Base_Special_Add, Operation.Base_Special_Edit, Operation.Base_Special_Del, Operation.Base_Special_Audit, Operation.Base_Special_UnAudit, Operation.Base_Special_Print, Operation.Base_Special_Export };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
						{	
							Operation.Base_Special_Query, Operation.Base_Special_Add, Operation.Base_Special_Edit, Operation.Base_Special_Del, Operation.Base_Special_Audit, Operation.Base_Special_UnAudit, Operation.Base_Special_Print, Operation.Base_Special_Export
						};
                    }
                }
                #endregion
            }  
            #endregion

            #region 销售方案
            public partial class SalesSchemesFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    // Chinese label meaning sales scheme.
                    get { return "销售方案"; }
                }
                public string[] ClassTypeName
                {
                    // A single form type, like the discount and special-price scheme functions.
                    get { return new string[] { "DALLALIN.RMS.BM.UIForms.SalesSchemesForm" }; }
                }
                #endregion
            } 
            #endregion
        }
    }
}
