namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的支付账户实体类
    /// </summary>
    public class SyncPaymentAccountVModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 支付账户ID
        /// </summary>
        public long PaymentAccountId { get; set; }
        
        /// <summary>
        /// 账户名称
        /// </summary>
        public string AccountName { get; set; }
        
        /// <summary>
        /// 通道编号
        /// </summary>
        public int ChannelNo { get; set; }
        
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName { get; set; }
        
        /// <summary>
        /// 几何支付商户号
        /// </summary>
        public string JhfMerchantCode { get; set; }
        
        /// <summary>
        /// 几何支付AES密钥
        /// </summary>
        public string JhfAesKey { get; set; }
        
        /// <summary>
        /// 几何支付RSA私钥
        /// </summary>
        public string JhfPrivateKey { get; set; }
        
        /// <summary>
        /// 支付通道商户编号
        /// </summary>
        public string ChannelMerchantCode { get; set; }
        
        /// <summary>
        /// 支付通道账户设置（JSON格式）
        /// </summary>
        public string ChannelPaySetting { get; set; }
        
        /// <summary>
        /// 额外配置（JSON格式，包含设置等）
        /// </summary>
        public string ExtraConfigJson { get; set; }
        
        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }
        
        /// <summary>
        /// 创建机构Id
        /// </summary>
        public long CreatedOrg { get; set; }
        
        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreatedBy { get; set; }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        
        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifiedBy { get; set; }
        
        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }
        
        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }
        
        /// <summary>
        /// 时间戳
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
    }
}
