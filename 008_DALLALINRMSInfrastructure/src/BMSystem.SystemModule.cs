/*
 * Defines the system settings module of BMSystem. ModuleName gives its caption, and eight nested
 * IFunction classes cover the operation log, staff, users and roles, role rights, POS terminals,
 * data maintenance, auxiliary properties and the organization. Every getter is stateless and
 * returns either a constant caption or a freshly built array of form type names or permission
 * operations. Six of the classes repeat their Operations entries in the dependence list in the
 * same order. The log and data maintenance classes return a zero-length dependence array instead.
 */
namespace DALLALIN.RMS.Infrastructure
{
    using System;

    public partial class BMSystem
    {
        /// <summary>系统设置模块-授权模块</summary>
        public class SystemModule : IModule
        {
            /// <summary>授权模块菜单名称</summary>
            public String ModuleName
            {
                get
                {
                    // Constant module caption. Each of the eight nested function classes carries
                    // its own FunctionName.
                    return "系统设置";
                }
            }

            /// <summary>操作报表-系统日志</summary>
            public class LogFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the operation log.
                        return "操作日志";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // The operation log function opens a single form.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.OperationLogForm",           //系统日志
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Only one operation, Sys_Log_System, which the inline comment labels as
                        // query. There is no add, edit or export entry.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Sys_Log_System,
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
                        // Returns a zero-length array rather than null, so a caller can loop over
                        // it without a null check. No dependence is listed for the log.
                        return new Enum[0];
                    }
                }
                #endregion
            }

            /// <summary>基础资料-员工管理</summary>
            public class StaffFunction : IFunction
            {
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for staff management.
                        return "员工管理";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // Two forms: the staff management list, then the staff edit-message form.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.StaffManage",             //员工管理
                            "DALLALIN.RMS.BM.UIForms.StaffManageEditMsg"       //编辑员工资料
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Five Sys_Staff_ operations, query through export, in a new array on each
                        // read.
                        return new Enum[]
                        {
                            //查询：
                            Operation.Sys_Staff_Query,
                            //增加：
                            Operation.Sys_Staff_Add,
                            //编辑：
                            Operation.Sys_Staff_Edit,
                            //删除：
                            Operation.Sys_Staff_Del,
                            //导出：
                            Operation.Sys_Staff_Export,
                        };
                    }
                }
                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Repeats the five staff operations in the order of Operations, query
                        // first.
                        return new Enum[]
                        {   
                            //查询：增加、编辑、删除、导出
                            Operation.Sys_Staff_Query,
                            Operation.Sys_Staff_Add,
                            Operation.Sys_Staff_Edit,
                            Operation.Sys_Staff_Del,
                            Operation.Sys_Staff_Export,
                        };
                    }
                }
                #endregion
            }
            /// <summary>基础资料-用户管理</summary>
            public class UserManageFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Caption for user management. Judging by its operations, this function
                        // covers both roles and users.
                        return "用户管理";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single form type name for user management.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.UserManagerForm",             //用户管理
						};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Seven operations: query, followed by two groups of three. The role
                        // operations (add, update, delete) come first, then the user operations in
                        // the same order.
                        return new Enum[]{
							//查询：
                            Operation.Sys_User_Query,
                            //新增角色：
							Operation.Sys_User_Role_Add,
                            //编辑角色：
                            Operation.Sys_User_Role_Update,
                            //删除角色：
							Operation.Sys_User_Role_Delete,
                            //增加用户：
                            Operation.Sys_User_Add,
                            //编辑用户：
							Operation.Sys_User_Update,
                            //删除用户：
							Operation.Sys_User_Delete,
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
                        // Repeats all seven entries of Operations in the same order, query first,
                        // with the role and user groups in the same positions.
                        return new Enum[]{
							//查询：增加、编辑、删除
                            Operation.Sys_User_Query,
							Operation.Sys_User_Role_Add,
                            Operation.Sys_User_Role_Update,
							Operation.Sys_User_Role_Delete,
                            Operation.Sys_User_Add,
							Operation.Sys_User_Update,
							Operation.Sys_User_Delete,
						};
                    }
                }
                #endregion
            }

            /// <summary>基础资料-用户权限管理</summary>
            public class UserRoleRightFunction : IFunction
            {
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for role rights management.
                        return "权限管理";
                    }
                }
                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // The one form listed is RoleManagerForm.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.RoleManagerForm",          //用户权限管理
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Three operations with no per-line labels: query, update and export of
                        // role rights.
                        return new Enum[]{
							Operation.Sys_RoleRight_Query,
                            Operation.Sys_RoleRight_Update,
                            Operation.Sys_RoleRight_Export,
						};
                    }
                }
                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Same three role right operations as Operations, in the same order.
                        return new Enum[]
                        {
                            Operation.Sys_RoleRight_Query,
                            Operation.Sys_RoleRight_Update,
                            Operation.Sys_RoleRight_Export
						};
                    }
                }
                #endregion
            }

            /// <summary>注册POS终端</summary>
            public class ComputerFunction : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for POS terminal management.
                        return "终端管理";
                    }
                }

                /// <summary>窗口列表</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single form type name for POS terminals.
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.PosComputerForm",           //POS终端
							};
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Three operations: query, edit and delete. No add operation is listed for
                        // terminals.
                        return new Enum[]{
							//查询：
                            Operation.Sys_POS_Query,
                            //编辑：
							Operation.Sys_POS_Edit,
                            //删除：
							Operation.Sys_POS_Del,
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
                        // Repeats the three terminal operations of Operations in order, query
                        // first.
                        return new Enum[]{   
                            //查询：编辑、删除
							Operation.Sys_POS_Query,
							Operation.Sys_POS_Edit,
							Operation.Sys_POS_Del,
						};
                    }
                }
                #endregion
            }

            /// <summary>基础资料-数据维护</summary>
            public class DataManage : IFunction
            {
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for data maintenance.
                        return "数据维护";
                    }
                }

                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // One form, the database backup form, serves this function.
                        return new string[]{
                            "DALLALIN.RMS.BM.UIForms.DatabaseBackupForm",           //备份数据
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four operations and no query. Backup and clearing of data use the
                        // Sys_Data_ prefix, and Base_Dish_BatchExport and Base_Dish_BatchImport
                        // cover batch dish export and import.
                        return new Enum[]
                        {
                            //备份数据：
                            Operation.Sys_Data_Save,
                            //清除数据：
                            Operation.Sys_Data_Delete,
                            //菜品导出：
                            Operation.Base_Dish_BatchExport,
                            //菜品导入：
                            Operation.Base_Dish_BatchImport,
                        };
                    }
                }

                #region IFunction 成员
                /// <summary>操作的使用依赖</summary>
                public Enum[] OperationsDependence
                {
                    get
                    {
                        // Returns a zero-length array. Having no query operation in Operations,
                        // this class, like the log, lists no dependence, unlike the other six
                        // functions in this module.
                        return new Enum[0];
                    }
                }
                #endregion
            }

            /// <summary>辅助属性</summary>
            public class AuxiliaryProperty : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Caption for auxiliary information. The class is named AuxiliaryProperty.
                        return "辅助信息";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        // A single form type name for auxiliary properties.
                        return new string[]{
							//辅助属性
                            "DALLALIN.RMS.BM.UIForms.AuxiliaryPropertyForm",
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // Four operations, using Update rather than Edit for changes and Del for
                        // removal.
                        return new Enum[]
                        {
							//查询：
                            Operation.Sys_AuxiliaryProperty_Query,
							//增加：
							Operation.Sys_AuxiliaryProperty_Add,
							//编辑：
							Operation.Sys_AuxiliaryProperty_Update,
							//删除：
							Operation.Sys_AuxiliaryProperty_Del,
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
                        // Repeats the four auxiliary property operations in the same order as
                        // Operations.
                        return new Enum[]{
							//查询：增加、编辑、删除
							Operation.Sys_AuxiliaryProperty_Query,
                            Operation.Sys_AuxiliaryProperty_Add,
                            Operation.Sys_AuxiliaryProperty_Update,
                            Operation.Sys_AuxiliaryProperty_Del,
						};
                    }
                }
                #endregion
            }

            /// <summary>组织机构</summary>
            public class Organization : IFunction
            {
                #region IFunction 成员
                /// <summary>菜单名称</summary>
                public String FunctionName
                {
                    get
                    {
                        // Constant caption for the organization function.
                        return "组织机构";
                    }
                }
                /// <summary>支持的类型</summary>
                public String[] ClassTypeName
                {
                    get
                    {
                        return new string[]{
							"DALLALIN.RMS.BM.UIForms.OrganizationForm",
                        };
                    }
                }

                /// <summary>功能权限</summary>
                public Enum[] Operations
                {
                    get
                    {
                        // The organization function offers only a query operation.
                        return new Enum[]
                        {
							//查询：
							Operation.Sys_Organization_Query,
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
                        // Lists that single query operation, so the dependence list and Operations
                        // still match one for one with just one entry.
                        return new Enum[]{
							//查询：
                            Operation.Sys_Organization_Query
						};
                    }
                }
                #endregion
            }
        }
    }

}
