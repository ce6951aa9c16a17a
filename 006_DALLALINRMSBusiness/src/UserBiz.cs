/*
 * Holds user-account logic for the shop: a cached list of active, enabled users mapped to the shop
 * organization or marked as system users, password and card login, password change and permission
 * checks. Users are tied to staff by StaffId, and a login name is a staff serial. Most lookups
 * therefore go through StaffBiz's cached staff list first and then search this class's user list.
 * The login paths, UpdateUser and the password change clear the "user" cache, so the next
 * FindUserList call reloads from the database.
 */
namespace DALLALIN.RMS.Business
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using DALLALIN.RMS.Business.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.DTO.Member;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.Infrastructure.ORM;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.Caching;

    public class UserBiz : BaseBiz
    {
        private static readonly object obj = new object();

        /// <summary>
        /// 服务器实例
        /// </summary>
        private static UserBiz _instance;
        /// <summary>
        /// Same double-checked lazy creation as StaffBiz: one instance shared by all callers.
        /// </summary>
        public static UserBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new UserBiz();
                        }
                    }
                }

                return _instance;
            }
        }
        private string _cacheKey = "user";
        private UserBiz() { }
        public override string CacheTableName => _cacheKey;
        /// <summary>
        /// Reads the repository directly with user_status = 1 rather than using the cache. With a
        /// null pager it builds page 1 with int.MaxValue rows, which returns everything. With a
        /// finite page size it first fills pager.RecordCount with a count query under the same
        /// condition. A pager whose size is already int.MaxValue skips the count.
        /// </summary>
        public List<UserInfo> FindUserList(PagerQueryModel pager)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("user_status", 1));
            if (pager == null)
            {
                pager = new PagerQueryModel { PageIndex = 1, PageSize = int.MaxValue };
            }
            else if (pager.PageSize != int.MaxValue)
            {
                pager.RecordCount = GetRepository<UserInfo>().Count(condition);
            }

            return GetRepository<UserInfo>().ListModel(pager.PageIndex, pager.PageSize, "", condition);
        }

        /// <summary>
        /// 账号登录验证
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public UserInfo AccountLogin(string loginName, string password)
        {
            // An empty login name is rejected with a code before any lookup is made.
            if (string.IsNullOrEmpty(loginName))
            {
                throw new ArgumentException("1010001");
            }
            UserInfo entity = UserBiz.Instance.GetUserInfoByLoginName(loginName);
            // An unknown or UnRegister account gets the same message as a wrong password.
            if (entity == null || entity.UserStatus == (int)UserStatusType.UnRegister)
            {
                throw new BusinessException("登录账号不存在或者密码错误！");
            }

            // The stored password must be non-blank. The MD5 of the supplied password is compared
            // after upper-casing both sides, so letter case in the stored string is ignored.
            if (string.IsNullOrWhiteSpace(entity.LoginPassword) ||
                !SecurityUtil.ConvertToMD5(password).ToUpper().Equals(entity.LoginPassword.ToUpper()))
            {
                throw new BusinessException("登录账号不存在或者密码错误！");

            }
            // This check comes after the password check. A stopped account with a wrong password
            // gets the generic message, while the right password gets code 1010002.
            if (entity.UserStatus == (int)UserStatusType.Stop)
            {
                throw new BusinessException("1010002");
            }
            // Only LastLoginTime and LoginTimes are written. The cache is then cleared so the next
            // read sees the new values.
            entity.LastLoginTime = RMSDateTime.Now;
            entity.LoginTimes++;
            UpdateUser(entity, "LastLoginTime,LoginTimes");
            RemoveCache();
            return entity;
        }

        /// <summary>
        /// 刷卡登录验证（包括实体卡与，虚拟卡）
        /// </summary>
        /// <param name="userCardId"></param>
        /// <returns></returns>
        public UserInfo SwipingCardLogin(string userCardId)
        {
            // No password is involved. An unmatched card returns null instead of throwing, but a
            // stopped account still throws.
            var entity = UserBiz.Instance.GetUserInfoByUserCardId(userCardId);

            if (entity == null)
            {
                return null;
            }
            if (entity.UserStatus == (int)UserStatusType.Stop)
            {
                throw new BusinessException("1010002");
            }
            entity.LastLoginTime = RMSDateTime.Now;
            entity.LoginTimes++;
            UpdateUser(entity, "LastLoginTime,LoginTimes");
            RemoveCache();
            return entity;
        }

        /// <summary>
        /// Returns the whole cached staff list with no further filtering.
        /// </summary>
        public List<StaffInfo> FindStaffListByAllowPushMoney()
        {
            return StaffBiz.Instance.FindStaffList();
        }

        /// <summary>
        /// The login name is matched against StaffSerial, and then the user with that staff's
        /// StaffId is returned. For example, serial "1001" maps to staff 7, which maps to the user
        /// with StaffId 7. Any miss along the way returns null.
        /// </summary>
        public UserInfo GetUserInfoByLoginName(string loginName)
        {
            var allUserList = FindUserList();
            if (allUserList == null || allUserList.Count == 0)
            {
                return null;
            }
            var staff = StaffBiz.Instance.GetStaffByStaffSerial(loginName);
            if (staff == null)
            {
                return null;
            }
            var loginUser = allUserList.Find(o => o.StaffId == staff.StaffId);
            if (loginUser == null)
            {
                return null;
            }
            return loginUser;
        }

        /// <summary>
        /// The id is looked up as a staff id; an empty string is returned when no staff matches.
        /// </summary>
        public string GetUserNameById(int userId)
        {
            var userInfo = StaffBiz.Instance.GetStaffById(userId);
            if (userInfo != null)
            {
                return userInfo.StaffName;
            }

            return string.Empty;
        }

        public UserInfo GetUserByStaffId(int staffId)
        {
            var allUserList = FindUserList();
            if (allUserList == null || allUserList.Count == 0)
            {
                return null;
            }

            return allUserList.Find(o => o.StaffId == staffId);
        }

        public string GetLoginNameById(int userId)
        {
            var staff = StaffBiz.Instance.GetStaffById(userId);
            if (staff != null)
            {
                return staff.StaffSerial;
            }

            return string.Empty;
        }

        /// <summary>
        /// The id is matched against StaffId. A value of zero or below returns null without loading
        /// the list.
        /// </summary>
        public UserInfo GetUserInfoByUserId(int userId)
        {
            if (userId <= 0)
            {
                return null;
            }
            var allUserList = FindUserList();
            if (allUserList == null || allUserList.Count == 0)
            {
                return null;
            }

            return allUserList.Find(o => o.StaffId == userId);
        }

        /// <summary>
        /// Returns the staff display name, or an empty string when no staff matches.
        /// </summary>
        public string GetLoginNameAndRealNameByUserId(int userId)
        {
            var staff = StaffBiz.Instance.GetStaffById(userId);
            if (staff != null)
            {
                return staff.StaffDisplayName;
            }

            return string.Empty;
        }


        /// <summary>
        /// Queries the staff table on every call for active staff holding this card, so several
        /// rows can come back. Rows are tried in order, and the first whose staff id has a user in
        /// the cached list wins. Rows with no matching user are skipped.
        /// </summary>
        public UserInfo GetUserInfoByUserCardId(string userCardId)
        {
            var allUserList = FindUserList();
            if (allUserList == null || allUserList.Count == 0)
            {
                return null;
            }
            var sql = "SELECT staff_id FROM staff WHERE status_code=1 AND staff_card=@staff_card";
            var param = new ParameterCollection();
            param.Add("@staff_card", userCardId);
            var userTable = DbUtil.DataManager.IData.ExecuteDataTable(sql, param, false);
            if (userTable != null && userTable.Rows.Count > 0)
            {
                foreach (DataRow row in userTable.Rows)
                {
                    var loginUser = allUserList.Find(o => o.StaffId == TryConvertUtil.ToInt(row["staff_id"]));
                    if (loginUser != null)
                    {
                        return loginUser;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The cache is cleared before the update so no later read returns the stale list.
        /// </summary>
        public int UpdateUser(UserInfo info, string strFields)
        {
            RemoveCache();
            return GetRepository<UserInfo>().Update(info, strFields);
        }

        /// <summary>
        /// Returns 0 when the user list is empty. Otherwise it returns the number of the role's map
        /// entries from RoleBiz, which is not filtered against the user list.
        /// </summary>
        public int GetUserCountByRoleId(int roleId)
        {
            var allUserList = FindUserList();
            if (allUserList == null || allUserList.Count == 0)
            {
                return 0;
            }
            return RoleBiz.Instance.GetUserRoleMapListByRoleId(roleId).Count();
        }

        /// <summary>
        /// Same pattern as StaffBiz.FindStaffList, but the map table is
        /// pl_stafflogin_organization_map and is_enable is checked on the user row. DISTINCT
        /// removes duplicates from multiple map rows.
        /// </summary>
        public List<UserInfo> FindUserList()
        {
            var temp = this.GetFromCache<List<UserInfo>>();
            if (temp == null)
            {
                string sql = @"
SELECT DISTINCT a.* FROM 
(SELECT s.* FROM `user` s LEFT JOIN `pl_stafflogin_organization_map` m ON s.`staff_id`=m.`staff_id` AND m.status_code=1
WHERE s.`status_code`=1 AND s.is_enable=1 AND (m.`organization_id`=@shopOrg OR s.is_system=1)) AS a";
                var param = new ParameterCollection();
                param.Add("@shopOrg", ShopConfig.Instance.ShopOrg);
                var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, param, false);
                temp = GetRepository<UserInfo>().ListModel(dt);

                SetCacheValue(temp);
            }

            return temp;
        }

        /// <summary>
        /// Keeps only the staff entries that have a user row with the same StaffId.
        /// </summary>
        public List<StaffInfo> FindStaffBelongUserList()
        {
            var userInfoList = FindUserList();
            return StaffBiz.Instance.FindStaffList().FindAll(s => userInfoList.Exists(u => u.StaffId == s.StaffId));
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        /// <returns></returns>
        public bool UpdateUserPerson(int staffId, string oldPwd, string newPwd)
        {
            // The old password is compared with the stored value case-insensitively. The remote
            // ChangePassword call must return an empty string for success. Any message it returns
            // becomes a BusinessException and leaves the local row unchanged. Only login_password
            // is then written, and the cache is cleared.
            var info = this.GetRepository<UserInfo>().GetModel(staffId);
            var staffInfo = this.GetRepository<StaffInfo>().GetModel(staffId);
            if (!info.LoginPassword.ToUpper().Equals(oldPwd.ToUpper()))
            {
                throw new BusinessException("1010003");
            }

            // 修改店内的密码
            var retMessage = ROMUserProxy.Instance.ChangePassword(oldPwd, newPwd, staffId);
            if (!string.IsNullOrEmpty(retMessage))
            {
                throw new BusinessException(retMessage);
            }
            info.LoginPassword = newPwd;
            int row = this.GetRepository<UserInfo>().Update(info, "login_password");
            RemoveCache();
            return row > 0;
        }

        /// <summary>
        /// 配置授权参数
        /// </summary>
        /// <param name="aType"></param>
        /// <param name="authorization"></param>
        /// <returns></returns>
        public bool CheckAuthorization(AuthorizationType aType, string authorization)
        {
            // The authorization string holds pipe-separated flags indexed by the enum's integer
            // value, and "1" means granted. For example, with "0|1|0", a value of 1 gives true, 0
            // gives false, and 3 is past the end, so it also gives false.
            if (string.IsNullOrWhiteSpace(authorization))
            {
                return false;
            }

            string[] authorizationArr = authorization.Split('|');
            if (authorizationArr.Length > (int)aType)
            {
                if (!authorizationArr[(int)aType].Equals("1"))
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the staff by id and delegates with its serial; a missing staff yields a denied
        /// result with a message.
        /// </summary>
        public CheckUserRightResultDTO CheckUserRight(int userId, DALLALIN.RMS.Infrastructure.POSSystem.Operation operation)
        {
            var staffInfo = StaffBiz.Instance.GetStaffById(userId);
            if (staffInfo == null)
            {
                return new CheckUserRightResultDTO { flag = false, Message = "授权用户不存在" };
            }

            return CheckUserRight(staffInfo.StaffSerial, operation);
        }


        public CheckUserRightResultDTO CheckUserRight(string userName, DALLALIN.RMS.Infrastructure.POSSystem.Operation operation)
        {
            // A system user passes every operation without the role check.
            if (IsSuperAdmin(userName))
            {
                return new CheckUserRightResultDTO { flag = true, Message = string.Empty };
            }
            else
            {
                if (!RoleBiz.Instance.CheckUserRight(userName, (int)operation))
                {
                    var result = new CheckUserRightResultDTO { Message = $@"该用户没有{EnumDescriptionAttribute.GetDescription(operation)}权限！", flag = false };
                    // When ForceVerificationPower is on, a ReturnDish denial uses the configured
                    // ReturnDishDescption text and names the second authorization.
                    if (ConfigUtil.ForceVerificationPower && operation == DALLALIN.RMS.Infrastructure.POSSystem.Operation.ReturnDish)
                    {
                        result.Message = $@"该用户没有{ROMConfig.ReturnDishDescption}二次授权权限！";
                    }
                    return result;
                }
                else
                {
                    return new CheckUserRightResultDTO { flag = true, Message = string.Empty };
                }
            }

        }

        /// <summary>
        /// Resolves the user by login name and treats IsSystem equal to 1 as super admin; an
        /// unknown name gives false.
        /// </summary>
        public bool IsSuperAdmin(string userName)
        {
            var userInfo = GetUserInfoByLoginName(userName);
            if (userInfo != null && userInfo.IsSystem == 1)
            {
                return true;
            }

            return false;
        }
    }
}
