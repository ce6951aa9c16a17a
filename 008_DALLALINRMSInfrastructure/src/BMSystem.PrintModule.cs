/*
 * Defines the print settings module of BMSystem. ModuleName gives its caption, and five nested
 * IFunction classes cover printer management, kitchen print plans, abnormal-item kitchen printing,
 * receipt format setup and custom print items. Each class supplies a constant caption, the form
 * type names it opens, its permission operations and a dependence list, all through stateless
 * getters that build a fresh array on each read. In every class the dependence list carries the
 * same operations as Operations, in the same order, with query first.
 */
namespace DALLALIN.RMS.Infrastructure
{
    using System;

    partial class BMSystem
    {
        /// <summary>配置打印模块</summary>
        public class PrintModule : IModule
        {
            /// <summary>配置打印项菜单名称</summary>
            public string ModuleName
            {
                get
                {
                    // Constant module caption. Each nested function class supplies its own caption
                    // through FunctionName.
                    return "打印设置";
                }
            }

            /// <summary>打印机管理</summary>
            public class PrinterFunction : IFunction
            {
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for printer management.
                        return "打印机管理";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Two form type names in this order: the printer management list form,
                        // then the printer edit-message form.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.PrinterManageForm",       //打印机管理
                            "DALLALIN.RMS.BM.UIForms.PrinterMsg"               //打印机编辑信息
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four Prt_Printer_ operations (query, add, edit and delete) in a new
                        // array built on each read.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Prt_Printer_Query,
                            //增加：
                            Operation.Prt_Printer_Add,
                            //编辑：
                            Operation.Prt_Printer_Edit,
                            //删除：
                            Operation.Prt_Printer_Del,
                        };
                    }
                }

                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Repeats the four printer operations in the order of Operations, query
                        // first.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除
                            Operation.Prt_Printer_Query,
                            Operation.Prt_Printer_Add,
                            Operation.Prt_Printer_Edit,
                            Operation.Prt_Printer_Del,
                        };
                    }
                }
            }

            /// <summary>厨房打印方案</summary>
            public class KitchenOfferFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for kitchen print plans.
                        return "厨房打印方案";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Three forms belong to the kitchen print plan function, in this order:
                        // the plan list, the detail editor, and the editor for several plans at
                        // once.
                        return new string[]{
							//厨房打印方案管理
                            "DALLALIN.RMS.BM.UIForms.KitchenOfferForm",           
                            //厨房打印方案设置
                            "DALLALIN.RMS.BM.UIForms.KitchenOfferDetailForm", 
                            //编辑多种厨房打印方案
                            "DALLALIN.RMS.BM.UIForms.KitchenOfferDetailMulForm", 
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four Prt_KitOffer_ operations: query, add, edit and delete.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Prt_KitOffer_Query,
                            //增加：
                            Operation.Prt_KitOffer_Add,
                            //编辑：
                            Operation.Prt_KitOffer_Edit,
                            //删除：
                            Operation.Prt_KitOffer_Del,
                        };
                    }
                }
                #endregion

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same four kitchen plan operations in the same order as Operations, query
                        // first.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除
                            Operation.Prt_KitOffer_Query,
                            Operation.Prt_KitOffer_Add,
                            Operation.Prt_KitOffer_Edit,
                            Operation.Prt_KitOffer_Del
                        };
                    }
                }
                #endregion
            }

            /// <summary>厨房异常商品打印设置</summary>
            public class KitchenOfferExtendFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Caption for abnormal-item kitchen printing. Its operations use the
                        // longer Prt_KitchenOfferExtend_ prefix rather than Prt_KitOffer_.
                        return "异常商品打印设置";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.KitchenOfferExtendForm",        //异常商品打印设置
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four operations, ending in Delete rather than the Del used by the
                        // printer and kitchen plan functions.
                        return new Enum[]{
							//查询：
                            Operation.Prt_KitchenOfferExtend_Query,
                            //增加：
							Operation.Prt_KitchenOfferExtend_Add,
                            //编辑：
							Operation.Prt_KitchenOfferExtend_Edit,
                            //删除：
							Operation.Prt_KitchenOfferExtend_Delete,
                        };
                    }
                }
                #endregion

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Repeats the four operations of Operations in the same order.
                        return new Enum[]{
							//查询：
                            Operation.Prt_KitchenOfferExtend_Query,
                            //增加：
							Operation.Prt_KitchenOfferExtend_Add,
                            //编辑：
							Operation.Prt_KitchenOfferExtend_Edit,
                            //删除：
							Operation.Prt_KitchenOfferExtend_Delete,
                        };
                    }
                }
                #endregion
            }

            /// <summary>配置小票格式</summary>
            public class FormatSetFunction : IFunction
            {
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for receipt format setup.
                        return "小票格式设置";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Three form type names: the format list form, the master record editor,
                        // and the custom layout editor for format items.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.PrtFormatSetForm",            //打印格式管理
                            "DALLALIN.RMS.BM.UIForms.PrtFormatMasterMsg",          //打印格式主信息编辑
                            "DALLALIN.RMS.BM.UIForms.PrtFormatItemMsg",            //自定义打印格式
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Nine operations, the largest set in this module. Beyond query, add, edit
                        // and delete, it adds copy, parameter setting, item layout, import and
                        // export.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Prt_FormatSet_Query,
                            //增加：
                            Operation.Prt_FormatSet_Add,
                            //编辑：
                            Operation.Prt_FormatSet_Edit,
                            //删除：
                            Operation.Prt_FormatSet_Del,
                            //复制新增票据：
                            Operation.Prt_FormatSet_Copy,
                            //参数设置：
                            Operation.Prt_FormatSet_ParaSet,
                            //票据排版：
                            Operation.Prt_FormatSet_EditItem,
                            //导入票据：
                            Operation.Prt_FormatSet_Import,
                            //导出票据：
                            Operation.Prt_FormatSet_Export,
                        };
                    }
                }

                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Repeats all nine format operations of Operations in the same order.
                        // Keeping both lists at nine matching entries avoids one naming an
                        // operation the other lacks.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除、复制、参数设置、排版、导入、导出
                            Operation.Prt_FormatSet_Query,
                            Operation.Prt_FormatSet_Add,
                            Operation.Prt_FormatSet_Edit,
                            Operation.Prt_FormatSet_Del,
                            Operation.Prt_FormatSet_Copy,
                            Operation.Prt_FormatSet_ParaSet,
                            Operation.Prt_FormatSet_EditItem,
                            Operation.Prt_FormatSet_Import,
                            Operation.Prt_FormatSet_Export,
                        };
                    }
                }
            }

            /// <summary>自定义打印项</summary>
            public class CustItemFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for custom print items.
                        return "自定义打印项";
                    }
                }
                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Two form names: the custom print item list form and its edit-message
                        // form.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.PrtCustomizeItemForm",            //打印基础设置
							"DALLALIN.RMS.BM.UIForms.PrtCustomizeItemMsg"              //编辑列表
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four Prt_CustItem_ operations: query, add, edit and delete.
                        return new Enum[]{
							//查询：
                            Operation.Prt_CustItem_Query,
                            //增加：
							Operation.Prt_CustItem_Add,
                            //编辑：
							Operation.Prt_CustItem_Edit,
                            //删除：
							Operation.Prt_CustItem_Del,
                        };
                    }
                }
                #endregion

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same four custom item operations in the same order as Operations, query
                        // first.
                        return new Enum[]{
							//查询：增加、编辑、删除
							Operation.Prt_CustItem_Query,
                            Operation.Prt_CustItem_Add,
                            Operation.Prt_CustItem_Edit,
                            Operation.Prt_CustItem_Del,
						};
                    }
                }
                #endregion
            }
        }
    }
}
