/*
 * Describes the permission structure of the member-management screens as nested classes and finds
 * it by reflection. Public nested classes of BMSystem that implement IModule are modules. A
 * module's public nested classes are its functions, and each function gives a display name, the UI
 * form type names it covers, and two arrays of Operation enum values. GetModules creates each
 * module once and caches the list, while GetFunctionByModule creates a module type's functions
 * once, under a lock, and caches them per type. CheckOperation stands apart and only tests the
 * Operation enum for repeated numeric values; neither cache needs a call order, since each is
 * built on first use.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>

    /// 权限模块ID

    /// 对应系统中具体的模块界面

    /// </summary>

    public partial class BMSystem
    {
        /// <summary>
        /// Cache from module type to its function instances. It is filled only inside
        /// GetFunctionByModule while holding locker, and entries are never removed. The stored
        /// lists are handed out directly, so a caller that adds to or clears a returned list
        /// changes what every later caller gets for that module type.
        /// </summary>
        static Dictionary<Type, List<IFunction>> ModuleFunctions = new Dictionary<Type, List<IFunction>>();
        /// <summary>
        /// Convenience overload keyed on the runtime type of the instance, so a module object and
        /// typeof of its class share one cache entry. A null module throws NullReferenceException
        /// at GetType, before any cache access.
        /// </summary>
        public static List<IFunction> GetFunctionByModule(IModule module)
        {
            return GetFunctionByModule(module.GetType());
        }
        /// <summary>
        /// Returns the functions of a module type, building them by reflection on the first
        /// request. It accepts any type: one with no public nested types gets an empty list, and
        /// that empty list is cached too. Example: the first call with typeof(VIPModule) creates
        /// one instance of each public nested class of VIPModule and stores the list; later calls
        /// return that same list object with no reflection.
        /// </summary>
        public static List<IFunction> GetFunctionByModule(Type moduleType)
        {
            // Fast path: an existing entry is read without taking the lock.
            if (!ModuleFunctions.ContainsKey(moduleType))
            {
                // Only the building of a new entry is serialized, and building for any module type
                // waits on the one shared locker object, so two different modules are never built
                // at the same time.
                lock (locker)
                {
                    // Checked again inside the lock because another thread may have added this
                    // type while this one waited; without this check a second Dictionary.Add for
                    // the same key would throw ArgumentException.
                    if (!ModuleFunctions.ContainsKey(moduleType))
                    {
                        // GetMembers() with no arguments returns public members only, so only
                        // public nested classes become functions and non-public ones are skipped.
                        // Reflection does not promise any member order, so the function list need
                        // not follow the order the classes are declared in.
                        MemberInfo[] nestedClasses = moduleType.GetMembers();
                        // Instances are created from the module's own assembly by full name, so a
                        // function class has to be declared in the same assembly as the module
                        // that nests it.
                        Assembly asm = Assembly.GetAssembly(moduleType);
                        // A fresh list per module type; it becomes the cached value below, so it
                        // is the very object every later caller for this type receives.
                        List<IFunction> functions = new List<IFunction>();
                        foreach (MemberInfo nestedClass in nestedClasses)
                        {
                            // Constructors, methods, properties, fields and events of the module
                            // are ignored; only nested types are candidates for functions.
                            if (nestedClass.MemberType == MemberTypes.NestedType)
                            {
                                // For a nested type, ToString() gives the full name with '+'
                                // between the outer and inner class, for example
                                // "DALLALIN.RMS.Infrastructure.BMSystem+VIPModule+MemberTypeFunction".
                                // CreateInstance accepts that form. The type needs a public
                                // parameterless constructor, and it must live in the same assembly
                                // as the module.
                                IFunction function = asm.CreateInstance(nestedClass.ToString()) as IFunction;
                                functions.Add(function);
                            }
                        }
                        // Added while still holding locker, so a thread that was waiting on the
                        // lock finds the entry at the inner check and returns it instead of
                        // building a second list.
                        ModuleFunctions.Add(moduleType, functions);
                        // The first caller receives the same list instance that was just cached,
                        // not a copy.
                        return functions;
                    }
                    else
                    {
                        // Reached when another thread finished building this entry while this one
                        // waited for the lock.
                        return ModuleFunctions[moduleType];
                    }
                }
            }
            else
            {
                // Usual path after the first request for this type: no reflection and no locking.
                return ModuleFunctions[moduleType];
            }
        }
        /// <summary>
        /// Lazily built list of module instances returned by GetModules; null means it has not been
        /// built yet.
        /// </summary>
        private static List<IModule> ListModules = null;
        /// <summary>
        /// Lock object for GetFunctionByModule's cache building; GetModules does not take it.
        /// </summary>
        private static Object locker = new Object();
        /// <summary>
        /// Returns one instance of each public nested class of BMSystem that can be created and
        /// implements IModule, built on the first call and returned as the same list afterwards.
        /// Because BMSystem is partial, a module class declared in any part of BMSystem within this
        /// assembly is found the same way, with no registration step; adding a module means adding
        /// a public nested class with a public parameterless constructor.
        /// </summary>
        public static List<IModule> GetModules()
           {
               if (ListModules == null)
               {
                   // The field is assigned before it is filled, so the null check above passes
                   // only once per process; after that the list is returned as it stands, even
                   // when some nested classes failed to produce a module.
                   ListModules = new List<IModule>();
                   // Modules are looked up among the nested classes of BMSystem itself and created
                   // from the assembly that defines BMSystem.
                   Type moduleType = typeof(BMSystem);
                   Assembly asm = Assembly.GetAssembly(moduleType);
                   // DeclaredOnly keeps members inherited from object out of the scan, and Public
                   // leaves out non-public members, so a module class has to be public to be
                   // listed.
                   MemberInfo[] nestedClasses = moduleType.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);

                   // Each member that passes the filters below adds at most one module instance.
                   foreach (MemberInfo nestedClass in nestedClasses)
                   {

                       if (nestedClass.GetType().IsClass)
                       {
                           // Any exception while creating a member's instance is swallowed, so a
                           // nested class that cannot be built, for example one without a public
                           // parameterless constructor, is simply left out of the list instead of
                           // failing the whole call.
                           try
                           {
                               // Nested types of BMSystem print as the namespace, BMSystem, a plus
                               // sign and the class name, so they match this text, while the
                               // methods declared here print their return type first and do not.
                               // Example: VIPModule prints as
                               // DALLALIN.RMS.Infrastructure.BMSystem+VIPModule and passes.
                               if (nestedClass.ToString().IndexOf("DALLALIN.RMS.Infrastructure.BMSystem+") != -1)
                               {
                                   // Assembly.CreateInstance returns null when the name does not
                                   // resolve in this assembly; the type test below then rejects
                                   // that null.
                                   object m = asm.CreateInstance(nestedClass.ToString());
                                   // A nested class that is not a module, such as a helper type,
                                   // is created here and then discarded.
                                   if (m is IModule)
                                   {
                            
                                       // The list order follows the order GetMembers returned,
                                       // which reflection does not guarantee, so callers should
                                       // not rely on position.
                                       ListModules.Add((IModule)m);

                                   }
                               }
                           }
                           catch
                           {
                           }
                       }
                   }
               }
               // Every caller shares this list; changes a caller makes to it are seen by all later
               // calls.
               return ListModules;
           }
        /// <summary>
        /// 校验操作URI的合理性
        /// </summary>
        public static void CheckOperation()
           {
               // Keyed by the numeric value of each Operation member. Dictionary.Add throws
               // ArgumentException on a repeated key, so two Operation members sharing one value
               // make this method throw. That exception is the check's only outcome, because the
               // dictionary is discarded when the method returns.
               Dictionary<int, String> ops = new Dictionary<int, string>();

               // Enum.GetValues yields one element per named member, so two names with the same
               // value appear as two elements and reach the duplicate test below.
               Array opAry = Enum.GetValues(typeof(Operation));
               for (int i = 0; i < opAry.Length; i++)
               {
                   // Unboxing the enum value straight to int works only when Operation's
                   // underlying type is int; any other underlying type would throw
                   // InvalidCastException here.
                   int k = (int)opAry.GetValue(i);
                   // The string value only fills the entry; the key alone is what the check
                   // depends on.
                   ops.Add(k, k.ToString());
               }

           }
        /// <summary>
           /// 会员管理
           /// </summary>
           public partial class VIPModule : IModule
           {
            #region IModule 成员
           /// <summary>
           /// The module's permission entries are its public nested IFunction classes, which
           /// GetFunctionByModule(typeof(VIPModule)) finds by reflection. Adding a public nested
           /// class with a public parameterless constructor here adds a function without any other
           /// registration.
           /// </summary>
           public String ModuleName
            {
               // Fixed display text for the module; nothing in this class uses it as a lookup key,
               // since modules are found by type.
               get { return "会员管理"; }
            }
            /// <summary>
            /// 会员类型
            /// </summary>
            public class MemberTypeFunction : IFunction
            { 
                #region IFunction 成员
                public string FunctionName
                {
                    get { return "会员类型"; }
                }
                /// <summary>
                /// Full type names of the forms this function covers, held as strings. Because they
                /// are strings, a renamed or moved form class is not caught by the compiler and has
                /// to be updated here by hand.
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberTypeForm" }; }
                }
                /// <summary>
                /// Each get builds a new array, so a caller may change the returned array without
                /// affecting other callers or later reads.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
                        {
                           Operation.Vip_MemberType_Add,
                            Operation.Vip_MemberType_Edit,
                            Operation.Vip_MemberType_Del
                        };
                    }
                }
                /// <summary>
                /// Empty here, while several other functions repeat their Operations list in this
                /// property; the two arrays are kept separately for each function.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
                        {
                    
                        };
                    }
                }
                #endregion
             }
            /// <summary>
            /// 充值规则
            /// </summary>
            public class RechargeRuleFunction : IFunction
            {
                #region IFunction 成员

                /// <summary>
                /// The display text need not match the class name, since GetFunctionByModule
                /// identifies functions by nested type and not by this string.
                /// </summary>
                public string FunctionName
                {
                    get { return "充值规则设置"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.RechargeRuleForm" }; }
                }
                /// <summary>
                /// Add, edit and delete values, the same trio used by the member type and score
                /// scheme functions, each with its own Operation members.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                Operation.Vip_RechargeRule_Add,
                        Operation.Vip_RechargeRule_Edit,
                        Operation.Vip_RechargeRule_Del

	                };
                    }
                }
                /// <summary>
                /// An empty array rather than null, so callers can iterate it without a null check.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {

		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 积分设置
            /// </summary>
            public class ScoreSchemeFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "积分设置"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ScoreSchemeForm" }; }
                }
                /// <summary>
                /// Same add, edit and delete pattern as the two functions above, drawn from this
                /// function's own Operation group.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_ScoreScheme_Add,
                            Operation.Vip_ScoreScheme_Edit,
                            Operation.Vip_ScoreScheme_Del
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {

		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 导入会员
            /// </summary>
            public class ImportMemberFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "批量导入会员"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ImportMemberForm" }; }
                }
                /// <summary>
                /// A single value; this function covers one action.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
                        Operation.Vip_ImportMember_Import
	                };
                    }
                }
                /// <summary>
                /// Unlike the functions above, this property repeats the value from Operations, so
                /// both arrays hold the same one element.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                            Operation.Vip_ImportMember_Import
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 会员参数设置
            /// </summary>
            public class MemberSettingFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "参数设置"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberSettingForm" }; }
                }
                /// <summary>
                /// A single query value, with an empty OperationsDependence below.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
                        Operation.Vip_MemberSetting_Query
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                         
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 读卡会员参数设置
            /// </summary>
            public class ReadCardSettingFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "读卡设置"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ReadCardSettingForm" }; }
                }
                /// <summary>
                /// Same shape as the settings function above: one query value and an empty
                /// dependence list.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
                        Operation.Vip_ReadCardSetting_Query
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                         
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 兑换礼品设置
            /// </summary>
            public class ExchangeScoreFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "兑换礼品"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ExchangeScoreForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
                        Operation.Vip_ExchangeScore_Add,
                        Operation.Vip_ExchangeScore_Edit,
                        Operation.Vip_ExchangeScore_Del
	                };
                    }
                }
                /// <summary>
                /// Repeats all three values of Operations in the same order; changing one array
                /// without the other leaves them out of step.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                         Operation.Vip_ExchangeScore_Add,
                        Operation.Vip_ExchangeScore_Edit,
                        Operation.Vip_ExchangeScore_Del
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 可视卡格式设置
            /// </summary>
            public class MemberFormatFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "可视卡格式设置"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberFormatForm" }; }
                }
                /// <summary>
                /// Two values, save and reset, with no add or delete pair.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_MemberFormat_Save,
                        Operation.Vip_MemberFormat_Reset
	                };
                    }
                }
                /// <summary>
                /// Mirrors Operations entry for entry.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                           Operation.Vip_MemberFormat_Save,
                        Operation.Vip_MemberFormat_Reset
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 可视卡制卡
            /// </summary>
            public class GiveCardFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "制卡"; }
                }

                public string[] ClassTypeName
                {
                    // Holds two type names, so code reading this property has to handle more than
                    // one form per function.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.BuildMemberCardForm", "DALLALIN.RMS.MemberUI.BatchCreateMemberCardMsg" }; }
                }
                /// <summary>
                /// Four values, each repeated in OperationsDependence below.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_BuildCard_Qyery,
                            Operation.Vip_BuildCard_Build,
                            Operation.Vip_BuildCard_BatchBuild,
                            Operation.Vip_BuildCard_WriteCard
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                           Operation.Vip_BuildCard_Qyery,
                            Operation.Vip_BuildCard_Build,
                            Operation.Vip_BuildCard_BatchBuild,
                            Operation.Vip_BuildCard_WriteCard
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 发卡
            /// </summary>
            public class AddMemberFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "发卡"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.CreateMemberForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // The trailing comma is allowed by C# array initializers and adds no
                        // element, so this array has one value.
                        return new Enum[]
	                    {
                            Operation.Vip_Add_AddMember,
	                    };
                    }
                }
                /// <summary>
                /// Empty, like the other functions that list only their own actions.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 充值扣款
            /// </summary>
            public class AdjustmentFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "充值扣款"; }
                }

                public string[] ClassTypeName
                {
                    // Two form type names, so this single function entry covers both forms.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.AdjustmentForm", "DALLALIN.RMS.MemberUI.CreateAdjustmentForm" }; }
                }
                /// <summary>
                /// Five values, repeated unchanged in OperationsDependence below.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_AdjustmentMangage_Query,
                            Operation.Vip_AdjustmentMangage_Recharge,
                            Operation.Vip_AdjustmentMangage_DeductMoney,
                            Operation.Vip_AdjustmentMangage_Print,
                            Operation.Vip_AdjustmentMangage_InputPresentMoney
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Vip_AdjustmentMangage_Query,
                            Operation.Vip_AdjustmentMangage_Recharge,
                            Operation.Vip_AdjustmentMangage_DeductMoney,
                            Operation.Vip_AdjustmentMangage_Print,
                            Operation.Vip_AdjustmentMangage_InputPresentMoney
		
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 资料维护
            /// </summary>
            public class MemberMaintenanceFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "资料维护"; }
                }

                public string[] ClassTypeName
                {
                    // Another function covering two type names.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberMaintenanceForm", "DALLALIN.RMS.MemberUI.MemberInfoModifyMsg" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // Nine values covering query, edit, delete, detail query, three
                        // field-specific edits, score clearing and export; the dependence list
                        // below repeats all nine.
                        return new Enum[]
	                {
		                 Operation.Vip_Info_Query,
                            Operation.Vip_Info_Edit,
                            Operation.Vip_Info_Del,
                            Operation.Vip_DetailInfo_Query,
                            Operation.Vip_Info_MemberMobile_Edit,
                            Operation.Vip_Info_MemberType_Edit,
                            Operation.Vip_Info_MemberValidaDate_Edit,
                            Operation.Vip_Info_MemberScore_Clear,
                            Operation.Vip_Info_Export
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
             Operation.Vip_Info_Query,
                            Operation.Vip_Info_Edit,
                            Operation.Vip_Info_Del,
                            Operation.Vip_DetailInfo_Query,
                            Operation.Vip_Info_MemberMobile_Edit,
                            Operation.Vip_Info_MemberType_Edit,
                            Operation.Vip_Info_MemberValidaDate_Edit,
                            Operation.Vip_Info_MemberScore_Clear,
                            Operation.Vip_Info_Export
		
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 卡状态操作
            /// </summary>
            public class CardStateChangeFounction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "卡状态操作"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.CardStateChangeForm" }; }
                }
                /// <summary>
                /// Five card-state values, with an empty dependence list, as for the member type,
                /// recharge rule, score scheme, settings, card issue and password functions.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_Operate_Lock,
                            Operation.Vip_Operate_Loss,
                            Operation.Vip_Operate_ChangeCard,
                            Operation.Vip_Operate_ReturnCard,
                            Operation.Vip_Operate_Clear
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                           
		                };
                    }
                }
                #endregion
            }
            /// <summary>
            /// 修改密码
            /// </summary>
            public class ChangePasswordFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "修改会员密码"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ChangePasswordForm" }; }
                }
                /// <summary>
                /// Two values; the dependence list below is empty.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		               Operation.Vip_ChangePassword_Reset,
                        Operation.Vip_ChangePassword_Submit
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                          
		                };
                    }
                }
                #endregion
            }
            
            /// <summary>
            /// 积分调损
            /// </summary>
            public class ScoreManagerFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "积分管理"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.ScoreManagerForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Vip_Adjust_Submit
	                };
                    }
                }
                /// <summary>
                /// Repeats the single value from Operations.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
                           Operation.Vip_Adjust_Submit
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员充值查询
            /// </summary>
            public class MemberRechargeReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "充值查询"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberRechargeReportForm" }; }
                }
                /// <summary>
                /// The report functions from here on share one shape: the Query, Export, Print, Set
                /// and Filter values of one Rpt_ group, repeated unchanged in OperationsDependence.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberRecharge_Query, Operation.Rpt_MemberRecharge_Export, Operation.Rpt_MemberRecharge_Print, Operation.Rpt_MemberRecharge_Set, Operation.Rpt_MemberRecharge_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
        Operation.Rpt_MemberRecharge_Query, Operation.Rpt_MemberRecharge_Export, Operation.Rpt_MemberRecharge_Print, Operation.Rpt_MemberRecharge_Set, Operation.Rpt_MemberRecharge_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员消费查询
            /// </summary>
            public class MemberConsumptionRptFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "消费查询"; }
                }

                public string[] ClassTypeName
                {
                    // The form type name keeps the same Rpt suffix as the function class; the
                    // match depends only on this string, not on the class name.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberConsumptionRptForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberConsumption_Query, Operation.Rpt_MemberConsumption_Export, Operation.Rpt_MemberConsumption_Print, Operation.Rpt_MemberConsumption_Set, Operation.Rpt_MemberConsumption_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
          Operation.Rpt_MemberConsumption_Query, Operation.Rpt_MemberConsumption_Export, Operation.Rpt_MemberConsumption_Print, Operation.Rpt_MemberConsumption_Set, Operation.Rpt_MemberConsumption_Filter
		                };
                    }
                }
                #endregion
            }


            /// <summary>
            /// 会员积分详情
            /// </summary>
            public class MemberScoreDetailReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "积分明细查询"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberScoreDetailReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberScoreDetail_Query, Operation.Rpt_MemberScoreDetail_Export, Operation.Rpt_MemberScoreDetail_Print, Operation.Rpt_MemberScoreDetail_Set, Operation.Rpt_MemberScoreDetail_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberScoreDetail_Query, Operation.Rpt_MemberScoreDetail_Export, Operation.Rpt_MemberScoreDetail_Print, Operation.Rpt_MemberScoreDetail_Set, Operation.Rpt_MemberScoreDetail_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员优惠详情
            /// </summary>
            public class MemberPrivilegeDetailFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "优惠明细查询"; }
                }

                public string[] ClassTypeName
                {
                    // The form name carries a Report segment that the function class name lacks;
                    // what counts is this string, not the class name.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberPrivilegeDetailReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberPrivilegeDetail_Query, Operation.Rpt_MemberPrivilegeDetail_Export, Operation.Rpt_MemberPrivilegeDetail_Print, Operation.Rpt_MemberPrivilegeDetail_Set, Operation.Rpt_MemberPrivilegeDetail_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberPrivilegeDetail_Query, Operation.Rpt_MemberPrivilegeDetail_Export, Operation.Rpt_MemberPrivilegeDetail_Print, Operation.Rpt_MemberPrivilegeDetail_Set, Operation.Rpt_MemberPrivilegeDetail_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员余额变动详情
            /// </summary>
            public class MemberBalanceDetailReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "余额变动明细查询"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberBalanceDetailReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberBalanceDetail_Query, Operation.Rpt_MemberBalanceDetail_Export, Operation.Rpt_MemberBalanceDetail_Print, Operation.Rpt_MemberBalanceDetail_Set, Operation.Rpt_MemberBalanceDetail_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberBalanceDetail_Query, Operation.Rpt_MemberBalanceDetail_Export, Operation.Rpt_MemberBalanceDetail_Print, Operation.Rpt_MemberBalanceDetail_Set, Operation.Rpt_MemberBalanceDetail_Filter
		                };
                    }
                }
                #endregion
            }


            /// <summary>
            /// 对会员发生的操作记录
            /// </summary>
            public class MermberOperationLogReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "操作日志查询"; }
                }

                public string[] ClassTypeName
                {
                    // The form type name has to match the form's declared name letter for letter,
                    // spelling included, since nothing here checks it against a real type.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MermberOperationLogReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MermberOperationLog_Query, Operation.Rpt_MermberOperationLog_Export, Operation.Rpt_MermberOperationLog_Print, Operation.Rpt_MermberOperationLog_Set, Operation.Rpt_MermberOperationLog_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MermberOperationLog_Query, Operation.Rpt_MermberOperationLog_Export, Operation.Rpt_MermberOperationLog_Print, Operation.Rpt_MermberOperationLog_Set, Operation.Rpt_MermberOperationLog_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员生日
            /// </summary>
            public class MemberBirthdayReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "生日查询"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberBirthdayReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        // These Operation members carry the form name, ReportForm included, in
                        // their own names, unlike the earlier report groups.
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberBirthdayReportForm_Query, Operation.Rpt_MemberBirthdayReportForm_Export, Operation.Rpt_MemberBirthdayReportForm_Print, Operation.Rpt_MemberBirthdayReportForm_Set, Operation.Rpt_MemberBirthdayReportForm_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberBirthdayReportForm_Query, Operation.Rpt_MemberBirthdayReportForm_Export, Operation.Rpt_MemberBirthdayReportForm_Print, Operation.Rpt_MemberBirthdayReportForm_Set, Operation.Rpt_MemberBirthdayReportForm_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 会员消费喜好
            /// </summary>
            public class MemberConsumptionPreferencesRptFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "会员消费喜好"; }
                }

                public string[] ClassTypeName
                {
                    // Follows the same one-form pattern as the other reports.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberConsumptionPreferencesRptForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberConsumptionPreferencesRptForm_Query, Operation.Rpt_MemberConsumptionPreferencesRptForm_Export, Operation.Rpt_MemberConsumptionPreferencesRptForm_Print, Operation.Rpt_MemberConsumptionPreferencesRptForm_Set, Operation.Rpt_MemberConsumptionPreferencesRptForm_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberConsumptionPreferencesRptForm_Query, Operation.Rpt_MemberConsumptionPreferencesRptForm_Export, Operation.Rpt_MemberConsumptionPreferencesRptForm_Print, Operation.Rpt_MemberConsumptionPreferencesRptForm_Set, Operation.Rpt_MemberConsumptionPreferencesRptForm_Filter
		                };
                    }
                }
                #endregion
           
            }

            /// <summary>
            /// 过期卡
            /// </summary>
            public class MemberCardExpiredReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "过期卡查询"; }
                }

                public string[] ClassTypeName
                {
                    // A single report form; its five values below follow the shared report
                    // pattern.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.MemberCardExpiredReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_MemberCardExpiredReportForm_Query, Operation.Rpt_MemberCardExpiredReportForm_Export, Operation.Rpt_MemberCardExpiredReportForm_Print, Operation.Rpt_MemberCardExpiredReportForm_Set, Operation.Rpt_MemberCardExpiredReportForm_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_MemberCardExpiredReportForm_Query, Operation.Rpt_MemberCardExpiredReportForm_Export, Operation.Rpt_MemberCardExpiredReportForm_Print, Operation.Rpt_MemberCardExpiredReportForm_Set, Operation.Rpt_MemberCardExpiredReportForm_Filter
		                };
                    }
                }
                #endregion
            }

            /// <summary>
            /// 退卡查询
            /// </summary>
            public class BackCardReportFunction : IFunction
            {
                #region IFunction 成员

                public string FunctionName
                {
                    get { return "退卡查询"; }
                }

                public string[] ClassTypeName
                {
                    // Same pattern: one form type name and five values repeated in both arrays.
                    get { return new string[] { "DALLALIN.RMS.MemberUI.BackCardReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_BackCardReportForm_Query, Operation.Rpt_BackCardReportForm_Export, Operation.Rpt_BackCardReportForm_Print, Operation.Rpt_BackCardReportForm_Set, Operation.Rpt_BackCardReportForm_Filter
	                };
                    }
                }
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_BackCardReportForm_Query, Operation.Rpt_BackCardReportForm_Export, Operation.Rpt_BackCardReportForm_Print, Operation.Rpt_BackCardReportForm_Set, Operation.Rpt_BackCardReportForm_Filter
		                };
                    }
                }
                #endregion
            }

            
            /// <summary>
            /// 会员流失分析
            /// </summary>
            public class LostCardReportFunction : IFunction
            {
                #region IFunction 成员

                /// <summary>
                /// The display name and the form name are unrelated to each other here; only the
                /// form string is used to tie the function to a screen.
                /// </summary>
                public string FunctionName
                {
                    get { return "会员流失分析"; }
                }

                public string[] ClassTypeName
                {
                    get { return new string[] { "DALLALIN.RMS.MemberUI.LostCardReportForm" }; }
                }
                public Enum[] Operations
                {
                    get
                    {
                        return new Enum[]
	                {
		                 Operation.Rpt_LostCardReportForm_Query, Operation.Rpt_LostCardReportForm_Export, Operation.Rpt_LostCardReportForm_Print, Operation.Rpt_LostCardReportForm_Set, Operation.Rpt_LostCardReportForm_Filter
	                };
                    }
                }
                /// <summary>
                /// Same five values as Operations. When adding a report function, change both
                /// arrays together so they stay identical, as they are in every other report
                /// function.
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        return new Enum[]
		                {
           Operation.Rpt_LostCardReportForm_Query, Operation.Rpt_LostCardReportForm_Export, Operation.Rpt_LostCardReportForm_Print, Operation.Rpt_LostCardReportForm_Set, Operation.Rpt_LostCardReportForm_Filter
		                };
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
