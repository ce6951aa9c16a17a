namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 扫码支付记录核对状态（consumption_online_pay.check_status）。0、1 待查询，2 超时不再查询，
    /// 3 支付成功待导入账单，4 已导入账单
    /// </summary>
    public enum ConsumptionOnlinePayCheckStatus
    {
        /// <summary>
        /// 手工补单：已为该支付记录补建账单，既不再查询也不再导入
        /// </summary>
        ManualTrade = 5,
    }
}
