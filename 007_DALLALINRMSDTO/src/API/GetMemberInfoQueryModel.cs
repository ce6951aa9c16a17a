namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 获取会员信息的请求模型
    /// </summary>
    public class GetMemberInfoQueryModel : BaseModel {
        /// <summary>
        /// 会员手机号码
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }
    }
}
