/*
 * Supplies the point-of-sale module's menu functions for sales schemes, member schemes, coupon
 * settings, ticket setting, ticket management, automatic ticket grant plans and call-in customers.
 * The nested IFunction classes hold no state. Their getters return a constant caption, a freshly
 * built array of UI form type names, the permission operations the function offers, and a
 * dependence list. In every class here the dependence list repeats the Operations entries one for
 * one and in the same order, with the query operation first, so editing one list means editing its
 * twin. Because every array is rebuilt on each read, a caller may keep or change what it receives
 * without affecting anyone else.
 */
namespace DALLALIN.RMS.Infrastructure
{
    using System;

    public partial class BMSystem
    {
        /// <summary>POS终端模块</summary>
        public partial class PosModule : IModule
        {
            /// <summary>POS终端-销售方案</summary>
            public partial class SalesSchemesFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    // Each read allocates a new eight-element array, so a caller that sorts,
                    // filters or overwrites the result cannot change what later callers receive.
                    get
                    {
                        // The elements are typed as System.Enum, so code that compares them should
                        // use Equals: the == operator on two Enum references compares object
                        // identity, not the operation they carry.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Base_SalesSchemes_Query,
                            //增加：
                            Operation.Base_SalesSchemes_Add,
                            //编辑：
                            Operation.Base_SalesSchemes_Edit,
                            //删除：
                            Operation.Base_SalesSchemes_Del,
                            //审核：
                            Operation.Base_SalesSchemes_Audit,
                            //反审核：
                            Operation.Base_SalesSchemes_UnAudit,
                            //打印：
                            Operation.Base_SalesSchemes_Print,
                            //导出：
                            Operation.Base_SalesSchemes_Export,
                        };
                    }
                }
                #endregion

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    // Lists the same eight operations as Operations, in the same order. A new
                    // sales scheme operation has to be appended to both getters, or the two lists
                    // stop matching.
                    get
                    {
                        // Query sits at index 0 here, as it does in Operations, ahead of the seven
                        // operations that the note below names as depending on it.
                        return new Enum[]
                        {
                            //查询：增加、编辑、删除、审核、反审核、打印、导出依赖 查询权限
                            Operation.Base_SalesSchemes_Query,
                            Operation.Base_SalesSchemes_Add,
                            Operation.Base_SalesSchemes_Edit,
                            Operation.Base_SalesSchemes_Del,
                            Operation.Base_SalesSchemes_Audit,
                            Operation.Base_SalesSchemes_UnAudit,
                            Operation.Base_SalesSchemes_Print,
                            Operation.Base_SalesSchemes_Export,
                        };
                    }
                }
                #endregion
            }

            /// <summary>POS终端-会员方案</summary>
            public class MemberSchemesFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    // Returns a string literal, so every read gives back the same interned
                    // instance without allocating.
                    get
                    {
                        return "会员方案";
                    }
                }
                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // The form is named by a namespace-qualified string rather than a typeof
                        // reference. Renaming or moving the form class therefore still compiles,
                        // and this entry must be updated by hand to keep matching the class's full
                        // name.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.MemberSchemesForm",           //会员方案
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    // Follows the sales scheme layout entry for entry, with the
                    // Base_MemberSchemes_ prefix in place of Base_SalesSchemes_: eight operations
                    // from query through export.
                    get
                    {
                        return new Enum[]
                        {
                            //查询：
                            Operation.Base_MemberSchemes_Query,
                            //增加：
                            Operation.Base_MemberSchemes_Add,
                            //编辑：
                            Operation.Base_MemberSchemes_Edit,
                            //删除：
                            Operation.Base_MemberSchemes_Del,
                            //审核：
                            Operation.Base_MemberSchemes_Audit,
                            //反审核：
                            Operation.Base_MemberSchemes_UnAudit,
                            //打印：
                            Operation.Base_MemberSchemes_Print,
                            //导出：
                            Operation.Base_MemberSchemes_Export,
                        };
                    }
                }
                #endregion

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    // Rebuilt on each read, like Operations.
                    get
                    {
                        // Same eight member scheme operations in the same order as Operations,
                        // with query first.
                        return new Enum[]
                        {
                            //查询：增加、编辑、删除、审核、反审核、打印、导出依赖 查询权限
                            Operation.Base_MemberSchemes_Query,
                            Operation.Base_MemberSchemes_Add,
                            Operation.Base_MemberSchemes_Edit,
                            Operation.Base_MemberSchemes_Del,
                            Operation.Base_MemberSchemes_Audit,
                            Operation.Base_MemberSchemes_UnAudit,
                            Operation.Base_MemberSchemes_Print,
                            Operation.Base_MemberSchemes_Export,
                        };
                    }
                }
                #endregion
            }

            /// <summary>POS终端-优惠券方案</summary>
            public class CouponOffernFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption. The wording of this string, not the class name, is
                        // what FunctionName returns.
                        return "优惠券设置";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Two form type names for this one function, in this order: the coupon
                        // list form, then its edit-message form.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.CouponOfferForm",                //优惠券设置
                            "DALLALIN.RMS.BM.UIForms.CouponOfferEditMsg"              //优惠券设置编辑信息
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    // A fresh array on each read, like the other getters.
                    get
                    {
                        // Only four operations here. Unlike the sales and member schemes, coupons
                        // have no audit, unaudit, print or export entries.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Base_CouponOffer_Query,
                            //增加：
                            Operation.Base_CouponOffer_Add,
                            //编辑：
                            Operation.Base_CouponOffer_Edit,
                            //删除：
                            Operation.Base_CouponOffer_Del,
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
                        // Repeats the four coupon operations of Operations in the same order,
                        // query first.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除
                            Operation.Base_CouponOffer_Query,
                            Operation.Base_CouponOffer_Add,
                            Operation.Base_CouponOffer_Edit,
                            Operation.Base_CouponOffer_Del,
                        };
                    }
                }
                #endregion
            }
            /// <summary>POS终端-票卷</summary>
            public class TicketSettingFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the ticket setting function.
                        return "票券维护";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // One form type name, held as a plain string, so its spelling must follow
                        // the form class's full type name exactly.
                        return new string[]{
                         "DALLALIN.RMS.BM.UIForms.TicketSettingForm",           //票券设置 
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Ticket setting uses Modify and Delete operation names where the scheme
                        // functions use Edit and Del. The four entries still cover query, add,
                        // change and remove.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Ticket_Setting_Query,
                            //增加：
                            Operation.Ticket_Setting_Add,
                            // 修改：
                            Operation.Ticket_Setting_Modify,
                            //删除：
                            Operation.Ticket_Setting_Delete,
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
                        // Same four ticket setting operations in the same order as Operations, in
                        // a new array on every read.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除
                             //查询：
                            Operation.Ticket_Setting_Query,
                            //增加：
                            Operation.Ticket_Setting_Add,
                            // 修改：
                            Operation.Ticket_Setting_Modify,
                            //删除：
                            Operation.Ticket_Setting_Delete,
                        };
                    }
                }
                #endregion
            }
            /// <summary>POS终端-票卷管理</summary>
            public class TicketManageFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>功能菜单名</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption. Ticket management shares the Ticket_ operation prefix
                        // with ticket setting but has its own Ticket_Manage_ entries.
                        return "票券管理";
                    }
                }

                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Names the single window for ticket management as a namespace-qualified
                        // string.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.TicketManageForm",            //票券管理
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Five ticket lifecycle operations: query, then Ticket_Manage_Resgister,
                        // grant, re-enable and invalidate. There is no add, edit or delete entry
                        // for this function.
                        return new Enum[]{
							//查询：
                            Operation.Ticket_Manage_Query,
                            //注册：
							Operation.Ticket_Manage_Resgister,
                            //发放
                            Operation.Ticket_Manage_Grant,
                            // 重新启用
                            Operation.Ticket_Manage_AgainEnable,
                            //作废
                            Operation.Ticket_Manage_Invalid,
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
                        // Repeats all five lifecycle operations of Operations in the same order,
                        // query first, so both lists have five entries.
                        return new Enum[]{
							//查询：增加、编辑、删除
							 //查询：
                            Operation.Ticket_Manage_Query,
                            //注册：
							Operation.Ticket_Manage_Resgister,
                            //发放
                            Operation.Ticket_Manage_Grant,
                            // 重新启用
                            Operation.Ticket_Manage_AgainEnable,
                            //作废
                            Operation.Ticket_Manage_Invalid,
                        };
                    }
                }
                #endregion
            }

            /// <summary>POS终端-票券自动发放</summary>
            public class TicketAutoGrantFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>功能菜单名</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the automatic ticket grant plan function.
                        return "票券自动发放方案";
                    }
                }

                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // The single form type name is returned exactly as written here.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.TicketAutoGrantFrom",            //票券自动发放方案
					 };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four operations with the Ticket_AutoGrant_ prefix, using Modify and
                        // Delete naming as ticket setting does.
                        return new Enum[]{
							//查询：
                            Operation.Ticket_AutoGrant_Query,
                            //增加：
							Operation.Ticket_AutoGrant_Add,
                            //修改:
                            Operation.Ticket_AutoGrant_Modify,
                            //删除
                            Operation.Ticket_AutoGrant_Delete,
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
                        // Same four automatic grant operations as Operations, in the same order.
                        return new Enum[]{
							//查询：增加、编辑、删除
							//查询：
                            Operation.Ticket_AutoGrant_Query,
                            //增加：
							Operation.Ticket_AutoGrant_Add,
                            //修改:
                            Operation.Ticket_AutoGrant_Modify,
                            //删除
                            Operation.Ticket_AutoGrant_Delete,
                        };
                    }
                }
                #endregion
            }

            /// <summary>POS终端-来电客户管理</summary>
            public class CallCustomerFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the call-in customer function. Its operations use
                        // the Call_ prefix rather than Base_ or Ticket_.
                        return "来电客户";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // The only form listed for this function is CustomerManageForm.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.CustomerManageForm",        //客户资料
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Seven operations, behind only the two scheme functions' eight in this
                        // module: query, add, modify, delete, export, export template and import.
                        return new Enum[]{
							//查询：
                            Operation.Call_CallCustomer_Query,
                            //增加：
							Operation.Call_CallCustomer_Add,
                            //编辑：
							Operation.Call_CallCustomer_Modify,
                            //删除：
							Operation.Call_CallCustomer_Delete,
                            //导出:
                            Operation.Call_CallCustomer_Export,
                            //导出模板:
                            Operation.Call_CallCustomer_ExportTemplate,
                            //导入:
                            Operation.Call_CallCustomer_Import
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
                        // Repeats all seven call-in customer operations of Operations in the same
                        // order, query first, including the export template and import entries.
                        return new Enum[]{
							//查询：增加、编辑、删除、导出、导出模板、导入
							//查询：
                            Operation.Call_CallCustomer_Query,
                            //增加：
							Operation.Call_CallCustomer_Add,
                            //编辑：
							Operation.Call_CallCustomer_Modify,
                            //删除：
							Operation.Call_CallCustomer_Delete,
                            //导出:
                            Operation.Call_CallCustomer_Export,
                            //导出模板:
                            Operation.Call_CallCustomer_ExportTemplate,
                            //导入:
                            Operation.Call_CallCustomer_Import
                        };
                    }
                }
                #endregion
            }
        }
    }
}
