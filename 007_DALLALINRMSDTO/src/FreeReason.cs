namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 系统自动赠送时使用的赠送理由（非手工选择的理由记录）
    /// </summary>
    public enum FreeReason
    {
        /// <summary>
        /// 扫码点餐赠送茶位，不对应理由记录
        /// </summary>
        QRorder = 0,
    }
}
