namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// Checks a client's licence key, tied to a client id and type.
    /// </summary>
    public class VerifyDongleQueryModel : BaseModel
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 客户端类型,1-业务端，2-餐厅PAD客户端,3-餐厅终端机，4-叫菜点单手机客户端，5-快餐厅终端机，6-点菜宝,7右翼服务,8-右翼终端机
        /// </summary>
        public int ClientType { get; set; }

        /// <summary>
        /// The client id held before, used when a client re-binds.
        /// </summary>
        public string OldClientId { get; set; }
        /// <summary>
        /// 业务类型  -1  不分外卖或非外卖（兼容老的 
        /// 1 非外卖（堂食  快餐） 
        /// 2 外卖
        /// 当业务类型为2 外卖是 以下都不起作用
        /// </summary>
        public int BusinessType { get; set; }

        /// <summary>
        /// 客户端IP
        /// </summary>
        public string ClientIP { get; set; }

        /// <summary>
        /// A new request defaults to -1, which covers both takeaway and eat-in, so older callers
        /// that never set BusinessType keep working.
        /// </summary>
        public VerifyDongleQueryModel()
        {
            this.BusinessType = -1;
        }
    }
}
