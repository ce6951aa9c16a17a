namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// POS
        /// </summary>
        POS = 1,

        /// <summary>
        /// 厨打
        /// </summary>
        KitPrt = 2,

        /// <summary>
        /// DCB
        /// </summary>
        DCB = 3,

        /// <summary>
        /// ROM打印服务
        /// </summary>
        ROMPrintService = 4,

        /// <summary>
        /// API
        /// </summary>
        API = 5,

        /// <summary>
        /// KDS
        /// </summary>
        KDS =6,

        /// <summary>
        /// 外部数据传输
        /// </summary>
        DataTransfer = 7,
        SelfService = 8,
    }
}
