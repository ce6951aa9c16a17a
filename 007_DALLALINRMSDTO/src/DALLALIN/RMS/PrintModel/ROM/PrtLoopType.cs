namespace DALLALIN.RMS.PrintModel.ROM
{
    public enum PrtLoopType
    {
        /// <summary>
        /// Zero means the template has no repeating section.
        /// </summary>
        None = 0,
        /// <summary>
        /// 循环打印菜品
        /// </summary>
        ExchangeDishLoop = 1,
        /// <summary>
        /// 循环打印挂账信息
        /// </summary>
        CreditDetailLoop = 2,
        /// <summary>
        /// 循环打印支付方式
        /// </summary>
        PaymentPatternLoop = 3,
    }
}
