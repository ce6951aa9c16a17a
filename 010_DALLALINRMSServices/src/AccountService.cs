/*
 * Exposes account operations through one lazily created shared instance: password and card login,
 * user and staff lookups, password change, authorization checks and role operation queries. All of
 * these are passed straight to UserBiz or RoleBiz. VerifyRight is the one method with logic of its
 * own. It does not take a user as a parameter; it reads the user held in ServiceContext.Current.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using Operation = DALLALIN.RMS.Infrastructure.POSSystem.Operation;
using BMOperation = DALLALIN.RMS.Infrastructure.BMSystem.Operation;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 账户业务类
    /// </summary>

    public class AccountService : BaseService
    {
        /// <summary>
        /// Static lock object used by every caller of Instance, so it guards the one process-wide
        /// AccountService.
        /// </summary>
        private static object _syncObject = new object();

        private static AccountService _instance;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each building their own
        /// AccountService.
        /// </summary>
        public static AccountService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null) _instance = new AccountService();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 验证操作员是否拥有权限
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool VerifyRight(Enum operation)
        {
            // A super administrator passes every check before the operation list is consulted,
            // even for enum types that the code below would reject.
            if (ServiceContext.Current.User.IsSupperAdmin)
            {
                return true;
            }
            // Only the POS and BM operation enums are checked; any other enum type falls through
            // to false.
            if (operation is Operation || operation is BMOperation)
            {
                if (ServiceContext.Current.User.Operations != null)
                {
                    // The list holds plain integers shared by both enums, so a stored 5 grants
                    // whichever Operation or BMOperation member has the value 5.
                    foreach (int o in ServiceContext.Current.User.Operations)
                    {

                        if (operation is Operation && (int)(Operation)operation == o)
                        {
                            return true;
                        }
                        if (operation is BMOperation && (int)(BMOperation)operation == o)
                        {
                            return true;
                        }
                    }
                }
            }

            // Reached when the enum type is unsupported, the operation list is null or empty, or
            // no stored value matches.
            return false;
        }

        /// <summary>
        /// 账户方式登录
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public UserInfo AccountLogin(string loginName, string password)
        {
            return UserBiz.Instance.AccountLogin(loginName, password);
        }

        /// <summary>
        /// 刷卡登录
        /// </summary>
        /// <param name="userCardId"></param>
        /// <returns></returns>
        public UserInfo SwipingCardLogin(string userCardId)
        {
            return UserBiz.Instance.SwipingCardLogin(userCardId);
        }

        /// <summary>
        /// 根据员工帐号获取用户信息
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public UserInfo GetUserInfoByLoginName(string loginName)
        {
            return UserBiz.Instance.GetUserInfoByLoginName(loginName);
        }

        /// <summary>
        /// 根据用户ID获取用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserInfo GetUserInfoByUserId(int id)
        {
            return UserBiz.Instance.GetUserInfoByUserId(id);
        }

        /// <summary>
        /// 根据用户Card ID获取用户信息
        /// </summary>
        /// <param name="userCardId"></param>
        /// <returns></returns>
        public UserInfo GetUserInfoByUserCardId(string userCardId)
        {
            return UserBiz.Instance.GetUserInfoByUserCardId(userCardId);
        }

        /// <summary>
        /// 查询员工姓名及用户账号
        /// </summary>
        /// <returns></returns>
        public List<StaffInfo> FindStaffBelongUserList()
        {
            return UserBiz.Instance.FindStaffBelongUserList();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="staffId"></param>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        /// <returns></returns>
        public bool UpdateUserPerson(int staffId, string oldPwd, string newPwd)
        {
            return UserBiz.Instance.UpdateUserPerson(staffId, oldPwd, newPwd);
        }

        /// <summary>
        /// 确认授权
        /// </summary>
        /// <param name="aType"></param>
        /// <param name="authorization"></param>
        /// <returns></returns>
        public bool CheckAuthorization(AuthorizationType aType, string authorization)
        {
            return UserBiz.Instance.CheckAuthorization(aType, authorization);
        }

        public Tuple<List<int>, bool> FindRoleOperationByUserId(int userId)
        {
            return RoleBiz.Instance.FindRoleOperationByUserId(userId);
        }

        /// <summary>
        /// Takes a user name instead of reading ServiceContext.Current, so it can check a user
        /// other than the one logged in; only POS Operation values are accepted here.
        /// </summary>
        public CheckUserRightResultDTO CheckUserRight(string userName, Operation operation)
        {
            return UserBiz.Instance.CheckUserRight(userName, operation);
        }
    }
}
