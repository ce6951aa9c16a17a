namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Changes to the details of an existing table order, identified by orderId.
    /// </summary>
    public class ModifyTableDTO
    {
        /// <summary>
        /// 点餐Id
        /// </summary>
        public long orderId { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public int peopleNum { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int businessTimeId { get; set; }

        /// <summary>
        /// 台卡号
        /// </summary>
        public string tableCardNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string diningRemark { get; set; }

        /// <summary>
        /// 是否主台
        /// </summary>
        public bool IsMainTable { get; set; }

        /// <summary>
        /// 计时消费ID
        /// </summary>
        public int timerChargeId { get; set; }

        /// <summary>
        /// 宴会桌数
        /// </summary>
        public int tableBanquetNum { get; set; }

    }
}
