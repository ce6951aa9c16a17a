namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的支付账户基础配置实体类
    /// </summary>
    public class SyncPaymentAccountSettingDataModel
    {
        /// <summary>
        /// 设置ID
        /// </summary>
        public long SettingId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 支付模式类型
        /// </summary>
        public long PaymentPatternType { get; set; }

        /// <summary>
        /// 线上堂食账户ID
        /// </summary>
        public long OnlineRestaurantAccountId { get; set; }

        /// <summary>
        /// 线上外卖账户ID
        /// </summary>
        public long OnlineTakeoutAccountId { get; set; }

        /// <summary>
        /// 线上充值账户ID
        /// </summary>
        public long OnlineRechargeAccountId { get; set; }

        /// <summary>
        /// 线上其他账户ID
        /// </summary>
        public long OnlineOtherAccountId { get; set; }

        /// <summary>
        /// POS堂食账户ID
        /// </summary>
        public long PosRestaurantAccountId { get; set; }

        /// <summary>
        /// POS充值账户ID
        /// </summary>
        public long PosRechargeAccountId { get; set; }

        /// <summary>
        /// 设置类型
        /// </summary>
        public int SettingType { get; set; }

        /// <summary>
        /// 额外配置（JSON格式）
        /// </summary>
        public string ExtraConfigJson { get; set; }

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

    /// <summary>
    /// 同步的楼层级支付账户配置实体类
    /// </summary>
    public class SyncPaymentAccountSettingFloorDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 基础配置ID
        /// </summary>
        public long SettingId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 关联楼层ID
        /// </summary>
        public long FloorId { get; set; }

        /// <summary>
        /// 支付模式类型
        /// </summary>
        public long PaymentPatternType { get; set; }

        /// <summary>
        /// 线上堂食账户ID
        /// </summary>
        public long OnlineRestaurantAccountId { get; set; }

        /// <summary>
        /// POS堂食账户ID
        /// </summary>
        public long PosRestaurantAccountId { get; set; }

        /// <summary>
        /// 额外配置（JSON格式）
        /// </summary>
        public string ExtraConfigJson { get; set; }
    }

    /// <summary>
    /// 同步的终端设备支付账户配置实体类
    /// </summary>
    public class SyncPaymentAccountSettingDeviceDataModel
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
        /// 基础配置ID
        /// </summary>
        public long SettingId { get; set; }

        /// <summary>
        /// 关联终端设备ID
        /// </summary>
        public long TerminalId { get; set; }

        /// <summary>
        /// 支付模式类型
        /// </summary>
        public long PaymentPatternType { get; set; }

        /// <summary>
        /// POS堂食账户ID
        /// </summary>
        public long PosRestaurantAccountId { get; set; }

        /// <summary>
        /// POS充值账户ID
        /// </summary>
        public long PosRechargeAccountId { get; set; }

        /// <summary>
        /// 额外配置（JSON格式）
        /// </summary>
        public string ExtraConfigJson { get; set; }
    }
}
