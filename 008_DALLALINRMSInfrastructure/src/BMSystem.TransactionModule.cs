/*
 * Declares the finance module of BMSystem. ModuleName supplies its caption, and nested IFunction
 * classes cover charge account customers, charge account processing, three customer credit
 * reports, the trade income checkout query and a shift handover query. Each getter is stateless
 * and returns a constant caption or a freshly built array of form type names or permission
 * operations. The dependence lists fall into two groups. Charge account customers, charge account
 * processing and trade income repeat their Operations entries in order, while the three credit
 * reports return empty arrays.
 */
namespace DALLALIN.RMS.Infrastructure
{
    using System;

    public partial class BMSystem
    {
        /// <summary>财务管理模块</summary>
        public partial class TransactionModule : IModule
        {
            /// <summary>财务管理模块菜单名称</summary>
            public string ModuleName
            {
                get
                {
                    // Constant caption for the finance module.
                    return "财务管理";
                }
            }

            /// <summary>挂账客户管理</summary>
            public class ChargeAccountCustomerFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for charge account customers.
                        return "挂账客户管理";
                    }
                }
                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // One form type name, CreditCustomerManagerForm.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.CreditCustomerManagerForm",
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four ChargeAccount_Customer_ operations, using Modify and Delete naming.
                        return new Enum[]
                        {
                            //查询：
                            Operation.ChargeAccount_Customer_Query,
                            //增加：
                            Operation.ChargeAccount_Customer_Add,
                            //修改:
                            Operation.ChargeAccount_Customer_Modify,
                            //删除：
                            Operation.ChargeAccount_Customer_Delete,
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
                        // Repeats the four customer operations in the same order as Operations,
                        // query first.
                        return new Enum[]{
                            //查询：增加、编辑、删除
                            //查询：
                            Operation.ChargeAccount_Customer_Query,
                            //增加：
                            Operation.ChargeAccount_Customer_Add,
                            //修改:
                            Operation.ChargeAccount_Customer_Modify,
                            //删除：
                            Operation.ChargeAccount_Customer_Delete,
						};
                    }
                }
                #endregion
            }

            /// <summary>挂账处理</summary>
            public class ChargeAccountDisposeFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for charge account processing.
                        return "挂账处理";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single form type name for charge account processing.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.ChargeAccountDisposeForm",     //挂账处理
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Seven operations: query and four account actions (RepayMent,
                        // HedgeAccount, Transfer and ReturnPay), then print and export.
                        return new Enum[]{
							//查询、还款、冲账、转账、退款：
                            Operation.ChargeAccount_Dispose_Query,
							Operation.ChargeAccount_Dispose_RepayMent,
                            Operation.ChargeAccount_Dispose_HedgeAccount,
                            Operation.ChargeAccount_Dispose_Transfer,
                            Operation.ChargeAccount_Dispose_ReturnPay,
                            //打印：
                            Operation.ChargeAccount_Dispose_Print,
                            //导出：
                            Operation.ChargeAccount_Dispose_Export,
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
                        // Repeats all seven entries of Operations in order, query first.
                        return new Enum[]{
							//查询、还款、冲账、转账、退款：
                            Operation.ChargeAccount_Dispose_Query,
                            Operation.ChargeAccount_Dispose_RepayMent,
                            Operation.ChargeAccount_Dispose_HedgeAccount,
							Operation.ChargeAccount_Dispose_Transfer,
                            Operation.ChargeAccount_Dispose_ReturnPay,
                            //打印：
                            Operation.ChargeAccount_Dispose_Print,
                            //导出：
                            Operation.ChargeAccount_Dispose_Export,
						};
                    }
                }
                #endregion
            }

            /// <summary>报表-客户挂账查询</summary>
            public class CustomerCreditFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the credit detail report.
                        return "挂账明细表";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single report form type name.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.CustomerCreditConditionDetailReportForm",     //客户挂账查询
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Five report operations: query, export, filter, print and table setup.
                        // The same pattern is shared by the three credit reports and the trade
                        // income report in this module.
                        return new Enum[]{
							//查询：
                            Operation.Rpt_Customer_Credit_Detail_Query,
                            //导出：
							Operation.Rpt_Customer_Credit_Detail_Export,
							//筛选：
                            Operation.Rpt_Customer_Credit_Detail_Filter,
                            //打印：
							Operation.Rpt_Customer_Credit_Detail_Print,
                            //设置表格：
                            Operation.Rpt_Customer_Credit_Detail_Set,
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
                        // An empty initializer gives a zero-length array, not null. Unlike trade
                        // income, this report lists none of its five operations as a dependence.
                        return new Enum[]
                        {
                        };
                    }
                }
                #endregion
            }

            /// <summary>报表-客户还款查询</summary>
            public class CustomerCreditRepaymentFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the repayment detail report.
                        return "还款明细表";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single report form type name.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.CustomerCreditRepaymentDetailReportForm",     //客户还款查询
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The same five-operation report pattern, with the
                        // Rpt_Customer_Credit_Repayment_ prefix.
                        return new Enum[]{
							//查询：
                            Operation.Rpt_Customer_Credit_Repayment_Query,
                            //导出：
							Operation.Rpt_Customer_Credit_Repayment_Export,
							//筛选：
                            Operation.Rpt_Customer_Credit_Repayment_Filter,
                            //打印：
							Operation.Rpt_Customer_Credit_Repayment_Print,
                            //设置表格：
                            Operation.Rpt_Customer_Credit_Repayment_Set,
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
                        // Zero-length array, as for the credit detail report, so no repayment
                        // operation is listed as a dependence.
                        return new Enum[]
                        {
                        };
                    }
                }
                #endregion
            }

            /// <summary>报表-客户挂账统计表</summary>
            public class CustomerCreditConditionFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the credit condition summary report.
                        return "挂账情况统计表";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single report form type name.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.CustomerCreditConditionReportForm",     //挂账情况统计表
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The same five report operations, with the Rpt_Customer_Credit_Condition_
                        // prefix.
                        return new Enum[]{
							//查询：
                            Operation.Rpt_Customer_Credit_Condition_Query,
                            //导出：
							Operation.Rpt_Customer_Credit_Condition_Export,
							//筛选：
                            Operation.Rpt_Customer_Credit_Condition_Filter,
                            //打印：
							Operation.Rpt_Customer_Credit_Condition_Print,
                            //设置表格：
                            Operation.Rpt_Customer_Credit_Condition_Set,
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
                        // Zero-length array again, matching the other two credit reports.
                        return new Enum[]
                        {
                        };
                    }
                }
                #endregion
            }

            /// <summary>营业结账查询</summary>
            public class TradeIncomeFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the trade income checkout query.
                        return "营业结账查询";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single report form type name.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.TradeIncomeReportForm",     //营业结账查询
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The five report operations with the Rpt_TradeIncome_ prefix, built into
                        // a new array on each read.
                        return new Enum[]{
							//查询：
                            Operation.Rpt_TradeIncome_Query,
                            //导出：
							Operation.Rpt_TradeIncome_Export,
							//筛选：
                            Operation.Rpt_TradeIncome_Filter,
                            //打印：
							Operation.Rpt_TradeIncome_Print,
                            //设置表格：
                            Operation.Rpt_TradeIncome_Set,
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
                        // Unlike the three credit reports, trade income repeats all five report
                        // operations here, in the same order as Operations, query first.
                        return new Enum[]
                        {
							//查询：
                            Operation.Rpt_TradeIncome_Query,
                            //导出：
							Operation.Rpt_TradeIncome_Export,
							//筛选：
                            Operation.Rpt_TradeIncome_Filter,
                            //打印：
							Operation.Rpt_TradeIncome_Print,
                            //设置表格：
                            Operation.Rpt_TradeIncome_Set,
						};
                    }
                }
                #endregion
            }
   
            /// <summary>交班查询</summary>
            public partial class SettlementQueryFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the shift handover query.
                        return "交班查询";
                    }
                }
                #endregion
            }
        }
    }
}
