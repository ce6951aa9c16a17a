namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 包含登录名称的实体
    /// </summary>
    public class LoginNameModel : BaseModel {
        /// <summary>
        /// 登录用户ID
        /// </summary>
        public int LoginUserId { get; set; }
    }
}
