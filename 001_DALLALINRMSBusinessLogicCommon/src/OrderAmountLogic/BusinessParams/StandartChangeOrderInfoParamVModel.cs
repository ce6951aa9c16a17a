/*
 * Carries the editable details of the order named by OrderId: people count, table remarks, waiter,
 * business time span, table card, and banquet count and type.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class StandartChangeOrderInfoParamVModel
    {
        public int PeopleNum { get; set; }
        public string TableRemark { get; set; }
        public string TableRemarkExtra { get; set; }
        public long WaiterId { get; set; }
        public long BusinessTimespanId { get; set; }
        public string TableCardNo { get; set; }
        public int BanquetNum { get; set; }
        public long BanquetTypeId { get; set; }
        public string BanquetTypeName { get; set; }
        public long OrderId { get; set; }
        /// <summary>
        /// Set apart from BanquetNum and BanquetTypeId; nothing here keeps them consistent with it.
        /// </summary>
        public bool IsBanquet { get; set; }
    }
}
