using System;
using System.Collections.Generic;
using static DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.RolePermissionVModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models
{
    /// <summary>
    /// 登录后用户返回的信息
    /// </summary>
    [Serializable]
    public class LoginInfo
    {
        /// <summary>
        /// 登录人Id
        /// </summary>
        public long StaffId { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// 登录人电话号
        /// </summary>
        public string Phone { get; set; }

        ///<summary>
        ///姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用于显示的员工名称
        /// </summary>
        public string DisplayName { get { return LoginName + "[" + UserName + "]"; } }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        public string AuthCode { get; set; }
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }
        /// <summary>
        /// 上次结账时间
        /// </summary>
        public DateTime LastSettleTime { get; set; }
        /// <summary>
        /// 操作权限码
        /// </summary>
        public int[] Operations { get; set; }
        /// <summary>
        /// 是否超级管理员
        /// </summary>
        public bool IsSupperAdmin { get; set; }

        /// <summary>
        /// The session id is created lazily. A null, empty or whitespace value gets a new GUID on
        /// first read, and that GUID is then kept.
        /// </summary>
        string _loginUserSessionId = string.Empty;
        /// <summary>
        /// 登录会话Id
        /// </summary>
        public string LoginUserSessionId { get { if (string.IsNullOrWhiteSpace(_loginUserSessionId)) { _loginUserSessionId = Guid.NewGuid().ToString(); } return _loginUserSessionId; } set { _loginUserSessionId = value; } }

        /// <summary>
        /// 商家真实域名
        /// </summary>
        public string MerchantRealHost { get; set; }

        /// <summary>
        /// 退菜返回的菜品分钟内操作限制
        /// </summary>
        public int ReturnDishMinutesLimit { get; set; }

        /// <summary>
        /// 允许折扣低消
        /// </summary>
        public int MinDiscountLimit { get; set; }

        /// <summary>
        /// 折扣单笔限额
        /// </summary>
        public decimal OrderMaxDiscountAmount { get; set; }
        /// <summary>
        /// 折扣日限额
        /// </summary>
        public decimal DayMaxDiscountAmount { get; set; }
        /// <summary>
        /// 折扣月限额
        /// </summary>
        public decimal MonthMaxDiscountAmount { get; set; }

        /// <summary>
        /// 赠送单笔限额
        /// </summary>
        public decimal OrderMaxGiveAmount { get; set; }
        /// <summary>
        /// 赠送日限额
        /// </summary>
        public decimal DayMaxGiveAmount { get; set; }
        /// <summary>
        /// 赠送月限额
        /// </summary>
        public decimal MonthMaxGiveAmount { get; set; }
        /// <summary>
        /// 退菜单笔限额
        /// </summary>
        public decimal OrderMaxReturnAmount { get; set; }
        /// <summary>
        /// 退菜日限额
        /// </summary>
        public decimal DayMaxReturnAmount { get; set; }
        /// <summary>
        /// 退菜月限额
        /// </summary>
        public decimal MonthMaxReturnAmount { get; set; }
        /// <summary>
        /// 抹零单笔限额
        /// </summary>
        public decimal OrderMaxManualRoundOffAmount { get; set; }
        /// <summary>
        /// 抹零日限额
        /// </summary>
        public decimal DayMaxManualRoundOffAmount { get; set; }
        /// <summary>
        /// 抹零月限额
        /// </summary>
        public decimal MonthMaxManualRoundOffAmount { get; set; }
        /// <summary>
        /// 免单单笔限额
        /// </summary>
        public decimal OrderMaxOrderFreeAmount { get; set; }
        /// <summary>
        /// 免单日限额
        /// </summary>
        public decimal DayMaxOrderFreeAmount { get; set; }
        /// <summary>
        /// 免单月限额
        /// </summary>
        public decimal MonthMaxOrderFreeAmount { get; set; }
        /// <summary>
        /// 取消(账单抹除)单笔限额
        /// </summary>
        public decimal OrderMaxCutAmount { get; set; }
        /// <summary>
        /// 取消(账单抹除)日限额
        /// </summary>
        public decimal DayMaxCutAmount { get; set; }
        /// <summary>
        /// 取消(账单抹除)月限额
        /// </summary>
        public decimal MonthMaxCutAmount { get; set; }

        /// <summary>
        /// Per-dish operation rules for returning, giving and ordering dishes, which sit alongside
        /// the amount limits above.
        /// </summary>
        public List<DishOperationConfig> ReturnDishConfigs { get; set; }
        public List<DishOperationConfig> GiveDishConfigs { get; set; }
        public List<DishOperationConfig> OrderDishConfigs { get; set; }
        public int SingleFreeLimitType { get; set; }
        public decimal OrderGiveRate { get; set; }
    }
}
