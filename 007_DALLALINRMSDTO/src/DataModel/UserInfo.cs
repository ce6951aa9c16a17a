using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 用户表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "user")]
    public class UserInfo : Model
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        [TableMapping(FieldName = "staff_id", PrimaryKey = true)]
        public int StaffId { get; set; }


        /// <summary>
        /// 登录密码
        /// </summary>
        [TableMapping(FieldName = "login_password")]
        public string LoginPassword { get; set; }

        /// <summary>
        /// 是否系统用户
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }

        /// <summary>
        /// 最后登入时间
        /// </summary>
        [TableMapping(FieldName = "last_login_time")]
        public DateTime LastLoginTime { get; set; }

        /// <summary>
        /// 最后结算
        /// </summary>
        [TableMapping(FieldName = "last_settle_datetime")]
        public DateTime LastSettleDatetime { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        [TableMapping(FieldName = "phone")]
        public string Phone { get; set; }

        /// <summary>
        /// 用户状态
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int UserStatus { get; set; }

        /// <summary>
        /// 是否允许修改已发送厨打
        /// </summary>
        [TableMapping(FieldName = "allow_hms")]
        public int AllowHms { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        [TableMapping(FieldName = "login_times")]
        public int LoginTimes { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 操作权限CODE集合
        /// </summary>
        [TableMapping(FieldName = "authorization")]
        public string Authorization { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }


        /// <summary>
        /// 初始化实体类
        /// </summary>
        public UserInfo()
        {
        }
    }
}
