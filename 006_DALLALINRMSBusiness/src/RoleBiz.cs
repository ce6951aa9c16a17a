/*
 * Answers role and permission questions for staff: which operations a user holds, whether the
 * current user may open a module or function, and which dishes a user may return or give. Role,
 * user-role map, role-operation, permission-limit and dish-operation rows are loaded from the
 * repository with a status filter on first use, stored in a shared cache under the constants
 * declared here, and then filtered in memory on every call. Module and function checks walk the
 * BMSystem or POSSystem catalog and match function operations against the operation ids of the
 * ServiceContext current user. A second group of methods builds SQL that sums the amounts a given
 * authorizer has already approved on one order, in the live tables, or across the current business
 * month. Callers reach all of this through the lazily created singleton Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using Garlavex.Framework.Common;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Data;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 角色相关
    /// </summary>
    public class RoleBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// Lock target for the double-checked creation in Instance. It is never used for anything
        /// else.
        /// </summary>
        private static readonly object obj = new object();
        private static RoleBiz _instance;
        /// <summary>
        /// The first null test skips the lock once the instance exists. The second test, inside the
        /// lock, stops two threads that both saw null from each creating their own RoleBiz.
        /// </summary>
        public static RoleBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new RoleBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain a RoleBiz.
        /// </summary>
        private RoleBiz()
        {

        }

        #endregion

        /// <summary>
        /// Cache key for the list of active roles. FindRoleList is the only method that fills it,
        /// and the role filter in FindUserRoleMapList reads through it.
        /// </summary>
        public const string RoleCacheTableName = "role";
        /// <summary>
        /// 获取所有可用角色列表
        /// </summary>
        /// <returns></returns>
        public List<RoleInfo> FindRoleList()
        {
            // A null result means the key has not been loaded yet. An empty list is not null, so
            // it stays cached and causes no reload.
            List<RoleInfo> roleList = GetFromCache<List<RoleInfo>>(RoleCacheTableName);

            if (roleList == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                //查询所有可用的角色
                conditions.Add(new Condition("status_code", 1));
                // Roles from every organization with status_code 1 are cached together. Callers
                // that need only the current shop must filter the list themselves, as
                // FindUserRoleMapList does.
                roleList = GetRepository<RoleInfo>().ListModel(conditions);
                SetCacheValue(RoleCacheTableName, roleList);
            }

            return roleList;
        }
        /// <summary>
        /// 获取单个角色信息
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public RoleInfo GetRole(int roleId)
        {
            // Goes through the cached list, so looking up a single role never queries the database
            // once the cache is warm.
            var list = FindRoleList();

            if (list == null)
                return null;

            // List.Find returns the first role whose RoleId matches, or null when no active role
            // has that id.
            return list.Find(o => o.RoleId == roleId);
        }

        /// <summary>
        /// Cache key for role-operation rows. FindRoleOperationByUserId loads this list lazily.
        /// </summary>
        public const string RoleOperationCacheKey = "role_operation";

        /// <summary>
        /// 获取角色用户对应关系表
        /// </summary>
        /// <returns></returns>
        public const string UserRoleMapCacheTableName = "user_role_map";
        /// <summary>
        /// 获取角色用户对应关系表
        /// </summary>
        public List<UserRoleMapInfo> FindUserRoleMapList()
        {
            // Same lazy cache pattern as FindRoleList. The cached list holds map rows for every
            // role with StatusCode 1, whatever their organization.
            List<UserRoleMapInfo> userRoleMapInfos = GetFromCache<List<UserRoleMapInfo>>(UserRoleMapCacheTableName);

            if (userRoleMapInfos == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                //查询可用的对应关系
                conditions.Add(new Condition("StatusCode", 1));
                userRoleMapInfos = GetRepository<UserRoleMapInfo>().ListModel(conditions);
                SetCacheValue(UserRoleMapCacheTableName, userRoleMapInfos);
            }

            // Narrows to roles of the current shop organization on each call, because the cache is
            // shop-independent. Example: map rows exist for roles 3 and 7, but only role 3 has
            // OrganizationId equal to ShopOrg, so only the role 3 rows survive the next filter.
            var roleInfoList = FindRoleList().FindAll(a => a.OrganizationId == ShopConfig.Instance.ShopOrg && a.StatusCode == 1);

            // FindAll builds a new list, so the cached list itself is left unfiltered for later
            // calls.
            userRoleMapInfos = userRoleMapInfos.FindAll(a => roleInfoList.Exists(b => b.RoleId == a.RoleId));

            return userRoleMapInfos;
        }

        /// <summary>
        /// 根据UserId获取角色用户对应关系表
        /// </summary>
        public List<UserRoleMapInfo> GetUserRoleMapListByUserId(int userId)
        {
            // Returns rows already restricted to active roles of the current shop. An empty list
            // means the user holds no such role.
            return FindUserRoleMapList().FindAll(o => o.UserId == userId);
        }
        /// <summary>
        /// 根据RoleId获取角色用户对应关系表
        /// </summary>
        public List<UserRoleMapInfo> GetUserRoleMapListByRoleId(int roleId)
        {
            // Same shop-restricted source as the user lookup, filtered on RoleId instead.
            return FindUserRoleMapList().FindAll(o => o.RoleId == roleId);
        }

        /// <summary>
        /// Cache key for permission-limit rows. ModifyRolePermissionLimit removes it so the next
        /// read reloads from the repository.
        /// </summary>
        public const string RolePermissionLimitCacheTableName = "role_permission_limit";

        /// <summary>
        /// 查询员工拥有权限的操作集合
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public Tuple<List<int>, bool> FindRoleOperationByUserId(int userId)
        {
            // A non-positive id returns no operations, with the assigned flag set to true.
            if (userId <= 0)
            {
                return Tuple.Create<List<int>, bool>(new List<int>(), true);
            }
            else
            {
                // Loads every active role-operation row once and caches it. The user's rows are
                // picked out below, not in the query.
                var roleOperationAll = GetFromCache<List<RoleOperationInfo>>(RoleOperationCacheKey);
                if (roleOperationAll == null)
                {
                    ConditionCollection conditions = new ConditionCollection();
                    //查询所有可用的关系
                    conditions.Add(new Condition("status_code", 1));
                    roleOperationAll = GetRepository<RoleOperationInfo>().ListModel(conditions);
                    SetCacheValue(RoleOperationCacheKey, roleOperationAll);
                }
                // Role ids come from the shop-filtered map, so roles in other organizations grant
                // nothing here.
                List<UserRoleMapInfo> listRoles = GetUserRoleMapListByUserId(userId);
                // Permission-limit rows for exactly the user's roles. Roles without a limit row
                // contribute nothing.
                var limitList = FindRolePermissionLimit().Where(t => listRoles.Exists(o => o.RoleId == t.RoleId)).ToList();
                bool isAssigned = true;
                // The flag stays true only when at least one of the user's limit rows has
                // NotAllowLoginPos equal to 0. Example: two roles with values 1 and 0 give true.
                // Values 1 and 1, or no limit rows at all, give false.
                if (!limitList.Exists(t => t.NotAllowLoginPos == 0))
                {
                    isAssigned = false;
                }
                // Item1 holds the distinct operation ids granted by any of the user's roles. Two
                // roles both granting operation 12 yield 12 once. Item2 is the flag computed
                // above.
                return Tuple.Create(roleOperationAll.FindAll(t => listRoles.Exists(o => o.RoleId == t.RoleId)).Select(t => t.OperationId).Distinct().ToList(), isAssigned);
            }
        }
        /// <summary>
        /// Returns true as soon as one function of the module passes VerifyFunctionRight. It
        /// returns false when no catalog module shares the name, or when none of the module's
        /// functions passes.
        /// </summary>
        public bool VerifyModuleRight(IModule module)
        {
            bool has = false;
            // The catalog is chosen from the runtime type name: a name containing ".BMSystem" uses
            // BMSystem, and any other name uses POSSystem.
            if (module.GetType().ToString().Contains(".BMSystem"))
            {
                foreach (IModule cmo in BMSystem.GetModules())
                {
                    // Module names are compared ignoring case under the current culture. The
                    // functions are then fetched for the module that was passed in.
                    if (cmo.ModuleName.Equals(module.ModuleName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foreach (IFunction function in BMSystem.GetFunctionByModule(module))
                        {
                            // has is overwritten on every function, so the break right after a
                            // true result is what keeps the true.
                            has = VerifyFunctionRight(function);
                            if (has)
                            {
                                break;
                            }
                        }
                        // Leaves the module loop too once a function has passed, so later
                        // same-named modules are not checked.
                        if (has)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Same search against the POS catalog for every module type name without
                // ".BMSystem".
                foreach (IModule cmo in POSSystem.GetModules())
                {
                    if (cmo.ModuleName.Equals(module.ModuleName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foreach (IFunction function in POSSystem.GetFunctionByModule(module))
                        {
                            has = VerifyFunctionRight(function);
                            if (has)
                            {
                                break;
                            }
                        }
                        if (has)
                        {
                            break;
                        }
                    }
                }
            }
            return has;
        }
        /// <summary>
        /// Super admins pass before the name is examined. A null or blank name fails. Any other
        /// name is resolved to a catalog function by its exact runtime type name.
        /// </summary>
        public bool VerifyFunctionRightByTypeName(string typeName)
        {
            if (ServiceContext.Current.User.IsSupperAdmin)
                return true;
            if (string.IsNullOrWhiteSpace(typeName))
                return false;
            var fun = GetFunctionByName(typeName);
            return VerifyFunctionRight(fun);
        }
        /// <summary>
        /// A function passes when at least one of its operations equals one of the current user's
        /// operation ids. Super admins always pass, and a null function, including an unresolved
        /// name, always fails.
        /// </summary>
        private bool VerifyFunctionRight(IFunction fun)
        {
            if (ServiceContext.Current.User.IsSupperAdmin)
                return true;
            if (fun == null)
                return false;

            // Each operation enum value is converted through its member name into the matching
            // catalog Operation enum, then to int. Example: user operations {10, 12} and function
            // operations that map to {12, 40} join on 12, giving a count of 1 and true. Enum.Parse
            // throws when a name is not a member of the target enum.
            if (fun.GetType().ToString().Contains(".BMSystem"))
            {
                var count = ServiceContext.Current.User.Operations.Join<int, Enum, int, Enum>(fun.Operations, r => r, f => (int)Enum.Parse(typeof(BMSystem.Operation), f.ToString()), (r, f) => f).Count();
                return count > 0;
            }
            var count1 = ServiceContext.Current.User.Operations.Join<int, Enum, int, Enum>(fun.Operations, r => r, f => (int)Enum.Parse(typeof(POSSystem.Operation), f.ToString()), (r, f) => f).Count();
            return count1 > 0;
        }
        private IFunction GetFunctionByForm(Type formType)
        {
            foreach (IModule module in BMSystem.GetModules())
            {
                foreach (IFunction function in BMSystem.GetFunctionByModule(module))
                {
                    if (function.ClassTypeName.ToList().Find(obj => obj == formType.FullName) != null)
                        return function;
                }
            }
            foreach (IModule module in POSSystem.GetModules())
            {
                foreach (IFunction function in POSSystem.GetFunctionByModule(module))
                {
                    if (function.ClassTypeName.ToList().Find(obj => obj == formType.FullName) != null)
                        return function;
                }
            }
            return null;
        }
        /// <summary>
        /// The catalog is picked by whether the name contains ".BMSystem", and a function matches
        /// only when its runtime type's full name equals typeName exactly. Null is returned when
        /// nothing matches.
        /// </summary>
        private IFunction GetFunctionByName(string typeName)
        {
            if (typeName.Contains(".BMSystem"))
            {
                foreach (IModule module in BMSystem.GetModules())
                {
                    foreach (IFunction function in BMSystem.GetFunctionByModule(module))
                    {
                        if (function.GetType().ToString() == typeName)
                            return function;
                    }
                }
            }
            else
            {
                foreach (IModule module in POSSystem.GetModules())
                {
                    foreach (IFunction function in POSSystem.GetFunctionByModule(module))
                    {
                        if (function.GetType().ToString() == typeName)
                            return function;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 验证权限
        /// </summary>
        /// <returns></returns>
        public bool VerifyRight(Enum operation)
        {
            /*如果是超级管理员，不需验证权限*/
            if (ServiceContext.Current.User.IsSupperAdmin)
            {
                return true;
            }
            // Only enum values of the two catalog Operation types are checked. Any other enum
            // falls through to false, except for super admins.
            if (operation is POSSystem.Operation || operation is BMSystem.Operation)
            {
                // A user with a null operation list is denied rather than failing.
                if (ServiceContext.Current.User.Operations != null)
                {
                    foreach (int o in ServiceContext.Current.User.Operations)
                    {
                        // Compares the enum's integer value with each granted id and returns at
                        // the first match.
                        if (operation is POSSystem.Operation && (int)(POSSystem.Operation)operation == o)
                            return true;
                        if (operation is BMSystem.Operation && (int)(BMSystem.Operation)operation == o)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses between insert and update by checking the cached list, which holds only rows
        /// with StatusCode 1.
        /// </summary>
        public void ModifyRolePermissionLimit(RolePermissionLimitInfo info)
        {
            if (!FindRolePermissionLimit().Exists(o => o.RoleId == info.RoleId))
            {
                GetRepository<RolePermissionLimitInfo>().Create(info);
            }
            else
            {
                GetRepository<RolePermissionLimitInfo>().Update(info);
            }
            // Drops the cached limit list after the write, so FindRolePermissionLimit and every
            // method built on it reload fresh rows.
            RemoveCache(RolePermissionLimitCacheTableName);
        }

        public RolePermissionLimitInfo FindRolePermissionLimitByRoleId(IEnumerable<int> roleIds)
        {
            var roleAll = FindRolePermissionLimit().FindAll(o => roleIds.Contains(o.RoleId));
            // Any requested role without a limit row triggers the default limit for role 0.
            // Example: roles {3, 5} with a row only for role 3 give 2 > 1, so the default is
            // returned. Duplicate ids in roleIds also count toward the left side.
            if (roleAll == null || roleIds.Count() > roleAll.Count())
            {
                return CreateDefaultRolePermissionLimit(0);
            }
            else
            {
                // Starts from RolePermissionLimitInfo.Empty and folds in every matching row with
                // the + operator. How two limits combine is therefore decided entirely by that
                // operator.
                RolePermissionLimitInfo rolePermisionEmpty = RolePermissionLimitInfo.Empty;
                roleAll.ForEach(o => { rolePermisionEmpty = rolePermisionEmpty + o; });
                return rolePermisionEmpty;
            }
        }

        /// <summary>
        /// An unknown login name and a system user (IsSystem equal to 1) both get the default
        /// role-0 limit. Other users get their roles' limits combined.
        /// </summary>
        public RolePermissionLimitInfo FindRolePermissionLimitByLoginName(string loginName)
        {
            var user = UserBiz.Instance.GetUserInfoByLoginName(loginName);
            if (user == null)
            {
                return CreateDefaultRolePermissionLimit(0);
            }
            if (user.IsSystem == 1)
            {
                return CreateDefaultRolePermissionLimit(0);
            }

            // The user's StaffId is used as the user id of the role map.
            var roleIds = GetUserRoleMapListByUserId(user.StaffId).Select(o => o.RoleId);

            return FindRolePermissionLimitByRoleId(roleIds);
        }

        /// <summary>
        /// Same resolution as the login-name overload, but keyed by user id. It also raises the
        /// free limits afterwards when SingleFreeLimitType is 1.
        /// </summary>
        public RolePermissionLimitInfo FindRolePermissionLimitByLoginName(int userId)
        {
            var user = UserBiz.Instance.GetUserInfoByUserId(userId);
            // This initial object is replaced in every branch below.
            RolePermissionLimitInfo role = new RolePermissionLimitInfo();
            if (user == null)
            {
                role = CreateDefaultRolePermissionLimit(0);
            }
            else if (user.IsSystem == 1)
            {
                role = CreateDefaultRolePermissionLimit(0);
            }
            else
            {
                var roleIds = GetUserRoleMapListByUserId(user.StaffId).Select(o => o.RoleId);
                role = FindRolePermissionLimitByRoleId(roleIds);
            }
            // When SingleFreeLimitType is 1, both DailyFreeLimit and MonthlyFreeLimit are set to
            // the same large constant, so checks against these two limits no longer restrict
            // giving.
            if (role != null && role.SingleFreeLimitType == 1)
            {
                //不限制赠送赠送金额
                role.DailyFreeLimit = 99999999;
                role.MonthlyFreeLimit = 99999999;
            }
            return role;
        }

        /// <summary>
        /// 判断员工当前操作和选择菜品是否有权限操作
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dishIds"></param> 
        /// <param name="operationType">1退菜2赠菜3操作</param>
        /// <returns></returns>
        public List<int> CheckReturnOrFreeDishPermission(int userId, List<int> dishIds, int operationType)
        {
            // Returns the requested dish ids the user may not operate on, so an empty list means
            // every dish is allowed. Null or empty input returns an empty list.
            if (dishIds == null || dishIds.Count == 0)
            {
                return new List<int>();
            }
            // A missing user and a system user both return an empty list, which allows every dish.
            var user = UserBiz.Instance.GetUserInfoByUserId(userId);
            List<int> listUserRoleIds;
            if (user == null)
            {
                //没有登录可以有全部权限
                return new List<int>();
            }
            else
            {
                if (user.IsSystem == 1)
                {
                    //超级管理员有全部权限
                    return new List<int>();
                }
                else
                {
                    listUserRoleIds = GetUserRoleMapListByUserId(user.StaffId).Select(o => o.RoleId).Distinct().ToList();
                    // A user with no shop role gets back every requested dish id, which denies all
                    // of them.
                    if (listUserRoleIds.Count == 0)
                    {
                        //没有角色的员工，相当于没有任何权限
                        return dishIds;
                    }
                }
            }

            // Only roles that have a limit row can grant dish access.
            var roles = FindRolePermissionLimit().FindAll(o => listUserRoleIds.Contains(o.RoleId));
            // Only the value 1 selects the return power. Any other operationType, including 3,
            // filters on the give power.
            if (operationType == 1)
            {
                //退菜
                roles = roles.FindAll(o => o.IsEnableBackPower == 1);
            }
            else
            {
                //赠送
                roles = roles.FindAll(o => o.IsEnableGivePower == 1);
            }
            // When none of the user's roles has the power enabled, the result is an empty list, so
            // every requested dish passes this check.
            if (roles.Count == 0)
            {
                //没有权限相当于无权限选择赠送或者干嘛操作
                return new List<int>();
            }
            else
            {
                // The role ids are narrowed to the roles that hold the selected power, before they
                // feed the SQL.
                listUserRoleIds = roles.Select(o => o.RoleId).ToList();
                // The ids are ints, so the joined text is digits and commas only, such as "3,5".
                string strRoleIds = string.Join(",", listUserRoleIds);
                // Collects the dishes a role configures directly (item_type 1) together with every
                // dish whose dish_type_id is configured (item_type 2), for the same operation_type
                // and active rows. DISTINCT removes dishes reached both ways.
                string sql = string.Format(@"
SELECT DISTINCT(dish_id) FROM (
    (
        SELECT item_id AS dish_id FROM pl_role_dish_operation po WHERE operation_type = {0} AND item_type = 1 AND status_code=1 AND role_id IN ({1})
    )
    UNION ALL
    (
        SELECT d.dish_id FROM pl_role_dish_operation po
        INNER JOIN `dish` d ON po.item_id = d.dish_type_id AND po.item_type = 2
        WHERE operation_type = {2} AND item_type = 2 AND role_id IN ({3}) AND po.status_code=1
    )
) AS t1", operationType, strRoleIds, operationType, strRoleIds);
                // Reads the first column of each row as an int dish id.
                var ids = DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Select(dr => TryConvertUtil.ToInt(dr[0])).ToList();
                // Example: requested {101, 102, 103}, configured {101, 103}, so {102} is returned
                // as not permitted.
                return dishIds.Where(d => !ids.Contains(d)).ToList();
            }
        }

        /// <summary>
        /// Cache key for role-dish-operation rows. FindRoleDishOperation loads this list lazily.
        /// </summary>
        public const string RoleDishOperationCacheTableName = "pl_role_dish_operation";

        /// <summary>
        /// 获取单个菜品权限
        /// </summary>
        /// <param name="userId">操作人</param>
        /// <param name="operationType">RoleDishOperationType</param>
        /// <param name="roleDishOperationViewModels"></param>
        /// <returns></returns>
        public bool GetRoleDishOperation(int userId, RoleDishOperationType operationType, out List<RoleDishOperationViewModel> roleDishOperationViewModels)
        {
            // The out list stays null on every path that returns false.
            roleDishOperationViewModels = null;
            var user = UserBiz.Instance.GetUserInfoByUserId(userId);

            List<int> listUserRoleIds;
            // A missing user, a system user and a user without shop roles all return false with a
            // null list. The return value alone does not tell these cases apart.
            if (user == null)
            {
                //没有登录可以有全部权限
                return false;
            }
            else
            {
                if (user.IsSystem == 1)
                {
                    //超级管理员有全部权限
                    return false;
                }
                else
                {
                    listUserRoleIds = GetUserRoleMapListByUserId(user.StaffId).Select(o => o.RoleId).Distinct().ToList();
                    if (listUserRoleIds.Count == 0)
                    {
                        //没有角色的员工，相当于没有任何权限
                        return false;
                    }
                }
            }

            List<RolePermissionLimitInfo> roles = FindRolePermissionLimit().FindAll(o => listUserRoleIds.Contains(o.RoleId));
            // Each of the three listed operation types filters on its own power flag. Any other
            // value leaves the roles unfiltered.
            switch (operationType)
            {
                case RoleDishOperationType.Return:
                    roles = roles.FindAll(o => o.IsEnableBackPower == 1);
                    break;
                case RoleDishOperationType.Give:
                    roles = roles.FindAll(o => o.IsEnableGivePower == 1);
                    break;
                case RoleDishOperationType.Order:
                    roles = roles.FindAll(o => o.IsEnableOrderPower == 1);
                    break;
            }
            // Also returns false when no role holds the selected power.
            if (roles.Count == 0)
            {
                //没有权限相当于无权限选择赠送或者干嘛操作
                return false;
            }
            else
            {
                listUserRoleIds = roles.Select(o => o.RoleId).ToList();

                // Keeps the active dish-operation rows of the powered roles whose OperationType
                // equals the enum's integer value.
                List<RoleDishOperationInfo> listRoleDishOperation = this.FindRoleDishOperation().FindAll(m => m.OperationType == (int)operationType && listUserRoleIds.Contains((int)m.RoleId));

                // Each row is copied field by field into a view model. A role set that configures
                // no items yields an empty list.
                roleDishOperationViewModels = listRoleDishOperation.Select(m => new RoleDishOperationViewModel()
                {
                    OperationType = (int)m.OperationType,
                    ItemType = (int)m.ItemType,
                    ItemId = m.ItemId,
                    UnitId = m.UnitId
                }).ToList();

                // True means the out list is filled, even when it is empty.
                return true;
            }
        }

        /// <summary>
        /// Builds a fresh limit object for the given role id. Every caller in this class passes 0.
        /// </summary>
        private RolePermissionLimitInfo CreateDefaultRolePermissionLimit(int roleId)
        {
            return new RolePermissionLimitInfo(roleId);
        }

        /// <summary>
        /// 获得角色权限限制列表
        /// </summary>
        /// <returns></returns>
        private List<RolePermissionLimitInfo> FindRolePermissionLimit()
        {
            // Same lazy cache pattern as the other lists, loading only rows with StatusCode 1.
            // Permission checks and ModifyRolePermissionLimit all read through this method.
            List<RolePermissionLimitInfo> dishOperationPermission = GetFromCache<List<RolePermissionLimitInfo>>(RolePermissionLimitCacheTableName);

            if (dishOperationPermission == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                //查询所有可用的权限限制
                conditions.Add(new Condition("StatusCode", 1));
                dishOperationPermission = GetRepository<RolePermissionLimitInfo>().ListModel(conditions);
                SetCacheValue(RolePermissionLimitCacheTableName, dishOperationPermission);
            }
            return dishOperationPermission;
        }

        /// <summary>
        /// Lazily caches the active dish-operation rows that GetRoleDishOperation filters.
        /// </summary>
        private List<RoleDishOperationInfo> FindRoleDishOperation()
        {
            List<RoleDishOperationInfo> dishOperationPermission = GetFromCache<List<RoleDishOperationInfo>>(RoleDishOperationCacheTableName);

            if (dishOperationPermission == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                //查询所有可用的权限限制
                conditions.Add(new Condition("StatusCode", 1));
                dishOperationPermission = GetRepository<RoleDishOperationInfo>().ListModel(conditions);
                SetCacheValue(RoleDishOperationCacheTableName, dishOperationPermission);
            }
            return dishOperationPermission;
        }

        /// <summary>
        /// Sums the amounts authorized by the given id across the month of the current business
        /// date, which can differ from the system clock. For a business date in a 30-day month the
        /// range runs from day 1 to day 30. AddMonths(1).AddDays(-1) adapts to any month length.
        /// </summary>
        public decimal GetMonthUsedMoney(int loginName, RolePermissionLimitType roleType)
        {
            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            var firstDayOfMonth = new DateTime(businessDate.Year, businessDate.Month, 1);
            var lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
            string sql = string.Empty;
            // Discount is handed to its own method. Return, Free and Cut build SQL where {0} and
            // {1} are the month bounds and {2} is the authorizer. Any other type leaves sql empty.
            switch (roleType)
            {
                case RolePermissionLimitType.Discount:
                    //菜品折扣
                    return this.GetMonthDishDiscountUsedMoney(loginName, null);
                case RolePermissionLimitType.Return:
                    //消费退单退菜
                    sql = @"

SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer_history  oa
INNER JOIN order_dish_history od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=2
INNER JOIN dining_order_history o ON od.dining_order_id=o.order_id	 
WHERE o.business_date >='{0}' AND o.business_date <= '{1}'
AND oa.authorizer='{2}'
AND oa.status_code=1
AND od.return_order_dish_id>0
AND od.dish_property<>2 #子商品排除
UNION ALL
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=2
WHERE 
oa.authorizer='{2}'
AND oa.status_code=1
AND  od.return_order_dish_id>0
AND od.dish_property<>2 #子商品排除
";
                    break;
                case RolePermissionLimitType.Free:
                    //消费赠菜
                    sql = @"
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer_history  oa
INNER JOIN order_dish_history od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=1	 
INNER JOIN dining_order_history o ON od.dining_order_id=o.order_id	
WHERE o.business_date >='{0}' AND  o.business_date <= '{1}'
AND oa.authorizer='{2}'
AND oa.status_code=1
AND od.is_free_dish = 1
AND od.dish_property<>2 #子商品排除
UNION ALL
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=1
WHERE
oa.authorizer='{2}'
AND oa.status_code=1
AND od.is_free_dish = 1
AND od.dish_property<>2 #子商品排除";
                    break;
                case RolePermissionLimitType.Cut:
                    //挂账抹零
                    sql = @"
SELECT manual_cut_money AS money
FROM `consumption_history` FORCE INDEX(idx_consumption_history_business_date)	 
WHERE business_date >='{0}' AND  business_date <= '{1}'
AND status_code=1
AND `cut_authorizer` = '{2}' 
UNION ALL
SELECT manual_cut_money AS money
FROM `consumption`
WHERE  status_code=1
AND `cut_authorizer` = '{2}' 
UNION ALL
SELECT cp.payment_money AS money
FROM `consumption_payment_history` cp
INNER JOIN consumption_history c ON cp.consumption_id=c.consumption_id
INNER JOIN payment_pattern pp ON cp.payment_type_id = pp.payment_pattern_id 
WHERE business_date >='{0}' AND  business_date <= '{1}' AND
pp.payment_pattern_type = 16 AND cp.`authorizer`='{2}'
UNION ALL
SELECT cp.payment_money  AS money
FROM `consumption_payment` cp
INNER JOIN payment_pattern pp ON cp.payment_type_id = pp.payment_pattern_id 
WHERE pp.payment_pattern_type = 16 AND cp.`authorizer`='{2}'
";
                    break;

            }

            // Dates are formatted as yyyy-MM-dd so they compare against business_date as text.
            sql = string.Format(sql, firstDayOfMonth.ToString("yyyy-MM-dd"), lastDayOfMonth.ToString("yyyy-MM-dd"), loginName);
            // The rows are summed in memory after each value passes through
            // TryConvertUtil.ToDecimal. No rows give 0.
            var obj = DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                // Returns the magnitude of the total. Example: rows of -30 and -20 sum to -50 and
                // come back as 50.
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }
        /// <summary>
        /// Reads only the live order and consumption tables, with no date filter, and {0} is the
        /// authorizer. Discount is handed to its own method, and an unlisted type leaves sql empty.
        /// </summary>
        public decimal GetTodayUsedMoney(int loginName, RolePermissionLimitType roleType)
        {
            string sql = string.Empty;
            switch (roleType)
            {
                case RolePermissionLimitType.Discount:
                    //菜品折扣
                    return this.GeTodaytDishDiscountUsedMoney(loginName, null);
                case RolePermissionLimitType.Return:
                    //消费退单退菜
                    sql = @"
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=2
WHERE 
oa.authorizer='{0}'
AND oa.status_code=1
AND  od.return_order_dish_id>0
AND od.dish_property<>2 #子商品排除
";
                    break;
                case RolePermissionLimitType.Free:
                    //消费赠菜
                    sql = @"
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=1
WHERE
oa.authorizer='{0}'
AND oa.status_code=1
AND od.is_free_dish = 1
AND od.dish_property<>2 #子商品排除
";
                    break;
                case RolePermissionLimitType.Cut:
                    //挂账抹零
                    sql = @"
SELECT manual_cut_money AS money
FROM `consumption`
WHERE  status_code=1
AND `cut_authorizer` = '{0}' 
UNION ALL
SELECT cp.payment_money  AS money
FROM `consumption_payment` cp
INNER JOIN payment_pattern pp ON cp.payment_type_id = pp.payment_pattern_id 
WHERE pp.payment_pattern_type = 16 AND cp.`authorizer`='{0}'";
                    break;

            }

            sql = string.Format(sql, loginName);
            var obj = DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }

        /// <summary>
        /// 获取今日的菜品折扣限额用量
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="excludeOrderDishIds">排除的订单菜品ID</param>
        /// <returns></returns>
        public decimal GeTodaytDishDiscountUsedMoney(int loginName, List<long> excludeOrderDishIds)
        {
            // Sums normal_discount_amount over live dish rows that the authorizer approved under
            // operation_type 3.
            string sql = @"
SELECT od.normal_discount_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=3
WHERE  oa.authorizer='{0}'
AND oa.status_code=1
AND od.is_free_dish = 0 #排除赠的
AND od.dish_property<>2 #子商品排除
AND od.normal_discount_amount <> 0
";

            // The exclusion is appended before string.Format runs. The ids are numbers, so they
            // add no braces that Format could misread. Example: ids {5, 9} append " AND
            // od.order_dish_id NOT IN(5,9)".
            if (excludeOrderDishIds != null && excludeOrderDishIds.Count > 0)
            {
                string strOrderDishIds = string.Join(",", excludeOrderDishIds);
                sql += " AND od.order_dish_id NOT IN(" + strOrderDishIds + ")";
            }

            sql = string.Format(sql, loginName);
            var obj = DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }

        /// <summary>
        /// 获取本月的菜品折扣限额用量
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="excludeOrderDishIds">排除的订单菜品ID</param>
        /// <returns></returns>
        public decimal GetMonthDishDiscountUsedMoney(int loginName, List<long> excludeOrderDishIds)
        {
            // The month range is computed as in GetMonthUsedMoney.
            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            var firstDayOfMonth = new DateTime(businessDate.Year, businessDate.Month, 1);
            var lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
            string sql = @"
SELECT od.normal_discount_amount AS money
FROM order_dish_operation_authorizer_history  oa
INNER JOIN order_dish_history od  ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=3
INNER JOIN dining_order_history o FORCE INDEX(business_date) ON od.dining_order_id=o.order_id	 
WHERE o.business_date >='{0}' AND  o.business_date <= '{1}' 
AND oa.authorizer='{2}'
AND oa.status_code=1
AND od.is_free_dish = 0 #排除赠的
AND od.dish_property<>2 #子商品排除
AND od.normal_discount_amount <> 0
{3}
UNION ALL
SELECT od.normal_discount_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=3
WHERE oa.authorizer='{2}'
AND oa.status_code=1
AND od.is_free_dish = 0 #排除赠的
AND od.dish_property<>2 #子商品排除
AND od.normal_discount_amount <> 0
{3}";


            // Placeholder {3} receives either an empty string or the exclusion clause, so the same
            // exclusion applies to both halves of the UNION.
            string strOrderDishIds = string.Empty;
            if (excludeOrderDishIds != null && excludeOrderDishIds.Count > 0)
            {
                strOrderDishIds = string.Join(",", excludeOrderDishIds);
                strOrderDishIds = " AND od.order_dish_id NOT IN(" + strOrderDishIds + ")";
            }

            sql = string.Format(sql, firstDayOfMonth.ToString("yyyy-MM-dd"), lastDayOfMonth.ToString("yyyy-MM-dd"), loginName, strOrderDishIds);
            var obj = DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }

        /// <summary>
        /// Limits the sums to one order: {0} is the user id and {1} the order id. Discount is
        /// handed to its own method, and any other type, including Cut, leaves sql empty.
        /// </summary>
        public decimal GetOrderUsedMoney(int userId, long orderId, RolePermissionLimitType roleType)
        {
            string sql = string.Empty;
            switch (roleType)
            {
                case RolePermissionLimitType.Discount:
                    return this.GetOrderDishDiscountUsedUsedMoney(userId, orderId, null);
                case RolePermissionLimitType.Return:
                    //消费退单退菜
                    sql = @"
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=2
WHERE  od.dining_order_id='{1}'
AND oa.authorizer='{0}'
AND oa.status_code=1
AND od.return_order_dish_id>0
AND od.dish_property<>2 #子商品排除
";
                    break;
                case RolePermissionLimitType.Free:
                    //消费赠菜
                    sql = @"
SELECT od.dish_org_sale_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=1
WHERE od.dining_order_id='{1}'
AND  oa.authorizer='{0}'
AND oa.status_code=1
AND od.is_free_dish = 1
AND od.dish_property<>2 #子商品排除
";
                    break;
            }

            sql = string.Format(sql, userId, orderId);
            var obj = DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }

        /// <summary>
        /// 获取本订单的菜品折扣限额用量
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="orderId"></param>
        /// <param name="excludeOrderDishIds">排除的订单菜品ID</param>
        /// <returns></returns>
        public decimal GetOrderDishDiscountUsedUsedMoney(int userId, long orderId, List<long> excludeOrderDishIds)
        {

            // Unlike the daily and monthly discount sums, this one totals discount_amount and
            // skips rows with discount_type 2.
            string sql = @"
SELECT od.discount_amount AS money
FROM order_dish_operation_authorizer  oa
INNER JOIN order_dish od ON oa.order_dish_id=od.order_dish_id AND oa.operation_type=3
WHERE  od.dining_order_id='{1}'
AND oa.authorizer='{0}'
AND oa.status_code=1
AND od.is_free_dish = 0 #排除赠的
AND od.discount_type <> 2 #非会员折扣
AND od.dish_property<>2 #子商品排除
";

            // Only the appended clause uses the joined ids. It is added to sql before Format, as
            // in the daily version.
            string strOrderDishIds = string.Empty;
            if (excludeOrderDishIds != null && excludeOrderDishIds.Count > 0)
            {
                strOrderDishIds = string.Join(",", excludeOrderDishIds);
                sql += " AND od.order_dish_id NOT IN(" + strOrderDishIds + ")";
            }

            sql = string.Format(sql, userId, orderId);
            var obj = DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0]));
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                return Math.Abs(Convert.ToDecimal(obj));
            }
            return 0;
        }
        /// <summary>
        /// 验证操作员
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool CheckUserRight(string userName, int operation)
        {
            // Counts the active role-operation rows reachable from the staff with this serial,
            // through active role maps to roles of the current shop organization. A system user
            // passes regardless of operation id, but still needs at least one such active row,
            // because the WHERE clause tests columns of the joined tables.
            string sql = @"SELECT COUNT(*) FROM `user` 
                           LEFT JOIN `staff` ON `user`.staff_id = `staff`.staff_id
                           LEFT JOIN `user_role_map` ON `user_role_map`.`user_id` = `user`.`staff_id`
                           LEFT JOIN `role_operation` ON `role_operation`.`role_id`= `user_role_map`.`role_id`
                           LEFT JOIN `role` ON `role`.`role_id` = `user_role_map`.`role_id`
                           WHERE `staff`.`staff_serial` = @login_name AND `role_operation`.status_code = 1 AND `user_role_map`.status_code = 1
                           AND (`role_operation`.`operation_id` = @operation_id OR `user`.`is_system` = 1)  AND `role`.`role_organization_id`=@role_organization_id";

            // All three values go in as named parameters, not as formatted text.
            var param = new ParameterCollection();
            param.Add("@login_name", userName);
            param.Add("@operation_id", operation);
            param.Add("@role_organization_id", ShopConfig.Instance.ShopOrg);
            object obj = DataManager.IData.ExecuteScalar(sql, param);

            // A null or DBNull scalar means no result, so access is denied. Otherwise any count
            // above zero grants it.
            if ((obj == null) || Convert.IsDBNull(obj))
                return false;
            else
                return TryConvertUtil.ToInt(obj) > 0;
        }
    }
}
