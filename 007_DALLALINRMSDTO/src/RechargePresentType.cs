namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 赠送方式
    /// </summary>
    public enum RechargePresentType
    {
        /// <summary>
        /// 无赠送方式（空）
        /// </summary>
        None = 0,

        /// <summary>
        /// 金额
        /// </summary>
        Amount = 1,

        /// <summary>
        /// 单张票券
        /// </summary>
        Ticket = 2,

        /// <summary>
        /// 票券组赠送
        /// </summary>
        TicketPackage = 3,

        /// <summary>
        /// Values four to seven name combinations of Amount, Ticket and TicketPackage; they are
        /// plain codes, not bit flags.
        /// </summary>
        AmountTicket = 4,

        AmountTicketPackage = 5,

        TicketTicketPackage = 6,

        AmountTicketTicketPackage =7
    }
}
