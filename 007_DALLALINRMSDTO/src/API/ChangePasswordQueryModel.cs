namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 修改登录密码的实体
    /// </summary>
    public class ChangePasswordQueryModel : BaseModel {
        /// <summary>
        /// 旧密码
        /// </summary>
        public string OldPassword { get; set; }
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword { get; set; }
    }
}
