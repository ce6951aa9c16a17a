/*
 * Handles staff sign-in by login name and password or by card, builds a LoginInfo for the
 * signed-in staff, and answers single-permission checks, reading everything from
 * DataCache.Instance. AccountLogin replaces a null password with an empty one and passes the call
 * to CheckAccountLogin, which checks credentials and the enabled flag. GenerateLoginInfo then
 * copies staff fields into the result. For staff whose IsSystem is not 1 it calls
 * FillLoginUserRoleInfo, which merges all of that staff's roles into one set of permissions and
 * limits. Roles are found by filtering StaffRoleMaps by StaffId and then matching RoleId in Roles.
 */
using DALLALIN.RMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DishOperationConfig = DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.RolePermissionVModel.DishOperationConfig;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// Declares no fields of its own, so each call reads the current staff, role and mapping data
    /// from DataCache.Instance.
    /// </summary>
    public class AccountService : BaseService
    {
        /// <summary>
        /// 登陆检测，检测账号、密码以及账号是否停用
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="passwordIsMd5"></param>
        /// <returns></returns>
        public BiStaffInfo CheckAccountLogin(string loginName, string password, bool passwordIsMd5 = false)
        {
            // Only an empty login name is rejected here; a whitespace-only name goes on to the
            // serial lookup and fails there as an unknown account.
            if (string.IsNullOrEmpty(loginName))
            {
                throw new MessageException("请输入账号和密码！");
            }

            // The login name is matched against the staff serial, which GenerateLoginInfo later
            // copies back into LoginName.
            var staff = DataCache.Instance.GetStaffBySerial(loginName);
            if (staff == null)
            {
                // This message is the same in all three credential failures, so a caller cannot
                // tell an unknown account from a wrong password.
                throw new MessageException("登录账号不存在或者密码错误！");
            }

            if (!passwordIsMd5)
            {
                // The plain password is hashed with MD5 and compared to the stored digest ignoring
                // case, so upper- and lower-case hex both match; a blank stored password rejects
                // every plain-text login.
                if (string.IsNullOrWhiteSpace(staff.LoginPassword)
                    || !SecurityUtil.ConvertToMD5(password).Equals(staff.LoginPassword, StringComparison.OrdinalIgnoreCase))
                {
                    throw new MessageException("登录账号不存在或者密码错误！");
                }
            }
            else
            {
                // When passwordIsMd5 is true, the caller's value is treated as a digest that was
                // already computed and is compared directly, ignoring case.
                if (!password.Equals(staff.LoginPassword, StringComparison.OrdinalIgnoreCase))
                {
                    throw new MessageException("登录账号不存在或者密码错误！");
                }
            }

            // The enabled flag is checked only after the credentials pass, so a disabled account
            // with a wrong password gets the generic error instead of the disabled message.
            if (staff.IsEnable == 0)
            {
                throw new MessageException("您的账号已被停用！");
            }
            return staff;
        }

        /// <summary>
        /// 账号登录
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="isMd5"></param>
        public LoginInfo AccountLogin(string loginName, string password, bool isMd5)
        {

            if (string.IsNullOrEmpty(loginName))
            {
                throw new MessageException("账号不能为空！");
            }
            // A null password is turned into an empty string before checking, so with isMd5 false
            // the MD5 of the empty string is what gets compared.
            password = password ?? string.Empty;

            //检测密码和账号是否正确
            var staff = CheckAccountLogin(loginName, password, isMd5);

            return GenerateLoginInfo(staff);
        }

        /// <summary>
        /// 生成账户登录信息
        /// </summary>
        /// <param name="staff"></param>
        /// <returns></returns>
        public LoginInfo GenerateLoginInfo(BiStaffInfo staff)
        {
            // IsSupperAdmin is true only when IsSystem equals 1; LastLoginTime is taken from
            // RMSDateTime.Now.
            var loginInfo = new LoginInfo
            {
                LastLoginTime = RMSDateTime.Now,
                LoginName = staff.StaffSerial,
                Phone = staff.Mobile,
                UserName = staff.StaffName,
                StaffId = staff.StaffId,
                IsSupperAdmin = staff.IsSystem == 1
            };

            // Super admins skip role merging, so their operations and limits keep LoginInfo's own
            // defaults, and the empty-array default for Operations set at the end of
            // FillLoginUserRoleInfo is not applied to them.
            if (!loginInfo.IsSupperAdmin)
            {
                FillLoginUserRoleInfo(loginInfo);
            }
            return loginInfo;
        }

        /// <summary>
        /// 填充登录结果中的角色信息
        /// </summary>
        /// <param name="loginInfo"></param>
        public void FillLoginUserRoleInfo(LoginInfo loginInfo)
        {
            // A StaffId of zero or less returns before the Operations default is applied, so
            // Operations keeps its previous value.
            if (loginInfo.StaffId <= 0)
            {
                return;
            }

            var staffRoles = this.GetStaffRoleListByStaffId(loginInfo.StaffId);
            // GetStaffRoleListByStaffId never returns null, so this only skips staff with no
            // roles. Operations becomes the union of every role's PosOperationIds without
            // duplicates, and a null list counts as empty.
            if (!staffRoles.IsNullOrEmpty())
            {
                //可操作权限：员工所有角色权限的合并
                loginInfo.Operations = staffRoles.SelectMany(h => h.PosOperationIds ?? new List<int>()).Distinct().ToArray();

                // A negative limit is read as unlimited and mapped to this cap before taking Max,
                // so one unlimited role makes the merged limit unlimited; for example, limits 200
                // and -1 merge to 9999999999, while 200 and 500 merge to 500. The two Min values
                // below take the strictest role, and they do not remap negative values.
                const decimal maxAmount = 9999999999M;
                //取消上菜时限：员工组的最低时限和员工个人的最低时限中的较小值
                loginInfo.ReturnDishMinutesLimit = staffRoles.Min(h =>
                                        h.RolePermission.ReturnDishMinutesLimit);
                //单品最低折扣：员工组和员工个人最低折扣这两项中的较小值
                loginInfo.MinDiscountLimit = staffRoles.Min(h => h.RolePermission.DiscountLimit);

                //折扣限额
                //单笔折扣限额：员工组和员工个人的最高限额的较大值
                loginInfo.OrderMaxDiscountAmount = staffRoles.Max(h => h.RolePermission.SingleDiscountLimit < 0 ? maxAmount : h.RolePermission.SingleDiscountLimit);
                //每日折扣限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxDiscountAmount = staffRoles.Max(h => h.RolePermission.DailyDiscountLimit < 0 ? maxAmount : h.RolePermission.DailyDiscountLimit);
                //每月折扣限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxDiscountAmount = staffRoles.Max(h => h.RolePermission.MonthlyDiscountLimit < 0 ? maxAmount : h.RolePermission.MonthlyDiscountLimit);

                //赠送限额
                //单笔赠送限额：员工组和员工个人的最高限额的较大值
                if (staffRoles.Any(h => h.RolePermission.SingleFreeLimitType == 0))
                {
                    // If any role limits free items by amount (type 0), the merged type is amount
                    // and only OrderMaxGiveAmount is set, not OrderGiveRate.
                    loginInfo.SingleFreeLimitType = 0;
                    loginInfo.OrderMaxGiveAmount = staffRoles.Max(h => h.RolePermission.SingleFreeLimit < 0 ? maxAmount : h.RolePermission.SingleFreeLimit);
                }
                else
                {
                    // This branch runs only when no role has type 0, so any other type value
                    // becomes rate type 1.
                    loginInfo.SingleFreeLimitType = 1;
                    // Rates below 0 or above 100 are treated as 100 before taking Max; for
                    // example, rates 30 and 120 merge to 100.
                    loginInfo.OrderGiveRate = staffRoles.Max(h =>
                        h.RolePermission.SingleFreeRate < 0 || h.RolePermission.SingleFreeRate > 100 ? 100 : h.RolePermission.SingleFreeRate);
                }

                //每日赠送限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxGiveAmount = staffRoles.Max(h => h.RolePermission.DailyFreeLimit < 0 ? maxAmount : h.RolePermission.DailyFreeLimit);
                //每月赠送限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxGiveAmount = staffRoles.Max(h => h.RolePermission.MonthlyFreeLimit < 0 ? maxAmount : h.RolePermission.MonthlyFreeLimit);
                //退单限额
                //单笔退单限额：员工组和员工个人的最高限额的较大值
                loginInfo.OrderMaxReturnAmount = staffRoles.Max(h => h.RolePermission.SingleReturnLimit < 0 ? maxAmount : h.RolePermission.SingleReturnLimit);
                //每日退单限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxReturnAmount = staffRoles.Max(h => h.RolePermission.DailyReturnLimit < 0 ? maxAmount : h.RolePermission.DailyReturnLimit);
                //每月退单限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxReturnAmount = staffRoles.Max(h => h.RolePermission.MonthlyReturnLimit < 0 ? maxAmount : h.RolePermission.MonthlyReturnLimit);
                //抹零
                //单笔抹零限额：员工组和员工个人的最高限额的较大值
                loginInfo.OrderMaxManualRoundOffAmount = staffRoles.Max(h => h.RolePermission.SingleRoundOffLimit < 0 ? maxAmount : h.RolePermission.SingleRoundOffLimit);
                //每日抹零限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxManualRoundOffAmount = staffRoles.Max(h => h.RolePermission.DailyRoundOffLimit < 0 ? maxAmount : h.RolePermission.DailyRoundOffLimit);
                //每月抹零限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxManualRoundOffAmount = staffRoles.Max(h => h.RolePermission.MonthlyRoundOffLimit < 0 ? maxAmount : h.RolePermission.MonthlyRoundOffLimit);

                //赠菜
                //单笔赠菜限额：员工组和员工个人的最高限额的较大值
                loginInfo.OrderMaxOrderFreeAmount = staffRoles.Max(h => h.RolePermission.SingleOrderFreeLimit < 0 ? maxAmount : h.RolePermission.SingleOrderFreeLimit);
                //每日赠菜限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxOrderFreeAmount = staffRoles.Max(h => h.RolePermission.DailyOrderFreeLimit < 0 ? maxAmount : h.RolePermission.DailyOrderFreeLimit);
                //每月赠菜限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxOrderFreeAmount = staffRoles.Max(h => h.RolePermission.MonthlyOrderFreeLimit < 0 ? maxAmount : h.RolePermission.MonthlyOrderFreeLimit);
                //茶位费
                //单笔茶位费限额：员工组和员工个人的最高限额的较大值
                loginInfo.OrderMaxCutAmount = staffRoles.Max(h => h.RolePermission.SingleCutLimit < 0 ? maxAmount : h.RolePermission.SingleCutLimit);
                //每日茶位费限额：员工组和员工个人的最高限额的较大值
                loginInfo.DayMaxCutAmount = staffRoles.Max(h => h.RolePermission.DailyCutLimit < 0 ? maxAmount : h.RolePermission.DailyCutLimit);
                //每月茶位费限额：员工组和员工个人的最高限额的较大值
                loginInfo.MonthMaxCutAmount = staffRoles.Max(h => h.RolePermission.MonthlyCutLimit < 0 ? maxAmount : h.RolePermission.MonthlyCutLimit);

                //读json配置项
                if (staffRoles.All(h => h.RolePermission.IsEnableBackPower == 1))
                {
                    // Runs only when every role has IsEnableBackPower set to 1; otherwise
                    // ReturnDishConfigs is left unchanged. The item lists of all roles are joined
                    // and grouped by (ItemType, ItemId), keeping one entry per pair that carries
                    // only those two fields. For example, [(1,5)] and [(1,5),(2,7)] give
                    // [(1,5),(2,7)]. Roles with empty lists add nothing.
                    loginInfo.ReturnDishConfigs = staffRoles.Where(h => !h.RolePermission.ReturnDishConfigs.IsNullOrEmpty())
                        .SelectMany(h => h.RolePermission.ReturnDishConfigs).GroupBy(h => new { h.ItemType, h.ItemId })
                        .Select(h => new DishOperationConfig
                        {
                            ItemId = h.Key.ItemId,
                            ItemType = h.Key.ItemType
                        })
                        .ToList();
                }

                //读json配置项
                if (staffRoles.All(h => h.RolePermission.IsEnableGivePower == 1))
                {
                    // Uses the same union and de-duplication as return-dish configs, but requires
                    // IsEnableGivePower to be 1 on every role.
                    loginInfo.GiveDishConfigs = staffRoles.Where(h => !h.RolePermission.GiveDishConfigs.IsNullOrEmpty())
                        .SelectMany(h => h.RolePermission.GiveDishConfigs).GroupBy(h => new { h.ItemType, h.ItemId })
                        .Select(h => new DishOperationConfig
                        {
                            ItemId = h.Key.ItemId,
                            ItemType = h.Key.ItemType
                        })
                        .ToList();
                }

                //读json配置项
                if (staffRoles.All(h => h.RolePermission.IsEnableOrderPower == 1))
                {
                    // Uses the same union and de-duplication, but requires IsEnableOrderPower to
                    // be 1 on every role.
                    loginInfo.OrderDishConfigs = staffRoles.Where(h => !h.RolePermission.OrderDishConfigs.IsNullOrEmpty())
                            .SelectMany(h => h.RolePermission.OrderDishConfigs).GroupBy(h => new { h.ItemType, h.ItemId })
                             .Select(h => new DishOperationConfig
                             {
                                 ItemId = h.Key.ItemId,
                                 ItemType = h.Key.ItemType
                             })
                             .ToList();
                }
            }

            // Reached with a null Operations only when the staff has a positive id but no roles,
            // since the role branch always assigns an array.
            if (loginInfo.Operations == null)
            {
                loginInfo.Operations = Array.Empty<int>();
            }
        }
        /// <summary>
        /// 指定员工查询员工的角色
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        public List<BiRoleInfo> GetStaffRoleListByStaffId(long staffId)
        {
            // If a role is mapped to the staff more than once, its id repeats here, but the
            // Contains filter below still returns each matching role once for each entry it has in
            // Roles.
            var staffRoleMaps = DataCache.Instance.StaffRoleMaps;
            var roleIds = staffRoleMaps.Where(e => e.StaffId == staffId).Select(e => e.RoleId).ToList();
            if (roleIds.Count == 0)
            {
                // Returns an empty list instead of null, which FillLoginUserRoleInfo relies on.
                return new List<BiRoleInfo>();
            }
            return DataCache.Instance.Roles.Where(e => roleIds.Contains(e.RoleId)).ToList();
        }

        /// <summary>
        /// 检测刷卡登录，检测卡号对应的账号以及账号是否停用
        /// </summary>
        /// <param name="userCardId"></param>
        /// <returns></returns>
        public BiStaffInfo SwipingCardLogin(string userCardId)
        {
            // An unknown card returns null instead of throwing, unlike password login, so callers
            // must check for null; a disabled account still throws.
            var staff = DataCache.Instance.GetStaffByCardId(userCardId);
            if (staff == null)
            {
                return null;
            }

            if (staff.IsEnable == 0)
            {
                throw new MessageException("您的账号已被停用！");
            }
            return staff;
        }

        /// <summary>
        /// 判断当前账户是否是超级管理员
        /// </summary>
        /// <param name="staff"></param>
        /// <returns></returns>
        public static bool IsSuperAdmin(BiStaffInfo staff)
        {
            // For a null staff, the null-conditional gives a null value that does not equal 1, so
            // the method returns false.
            if (staff?.IsSystem == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断账户是否有权限
        /// </summary>
        /// <param name="staff"></param>
        /// <param name="operation">权限功能</param>
        /// <returns></returns>
        public static bool CheckUserRight(BiStaffInfo staff, int operation)
        {
            // Disabled staff are rejected before the system check, so a disabled system account
            // gets no rights here.
            if (staff == null || staff.IsEnable == 0)
            {
                return false;
            }

            if (staff.IsSystem == 1)
            {
                return true;
            }
            // Looks up each mapped role with Find, one per map entry, and drops map entries whose
            // role is missing from Roles.
            var staffRoles = DataCache.Instance.StaffRoleMaps.Where(e => e.StaffId == staff.StaffId)
                .Select(t => DataCache.Instance.Roles.Find(e => e.RoleId == t.RoleId))
                .Where(e => e != null)
                .ToList();
            // Returns true at the first role whose PosOperationIds contains the operation, and
            // false when the staff has no roles or no role contains it.
            foreach (var popeDomainYyRole in staffRoles)
            {
                if (popeDomainYyRole.PosOperationIds != null && popeDomainYyRole.PosOperationIds.Contains(operation))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
