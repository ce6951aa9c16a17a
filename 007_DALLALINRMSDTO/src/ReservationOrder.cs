namespace DALLALIN.RMS.DTO
{
    using System;

    /// <summary>
    /// Reservation data shown in lists; ReservationOrderQuery extends it for queries.
    /// </summary>
    [Serializable]
    public class ReservationOrder
    {
        /// <summary>
        /// Every field keeps its default value, so DateTime fields start at DateTime.MinValue until
        /// they are set.
        /// </summary>
        public ReservationOrder()
        {
           
        }

        /// <summary>
        /// 预约人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OnlineOrderSourceType BookOrderType { get; set; }

        /// <summary>
        /// 订单id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 台位名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 台位Id
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 预约号
        /// </summary>
        public string BookSerial { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 是否确认到店
        /// </summary>
        public int ConfirmedComing { get; set; }

        /// <summary>
        /// 预约时间
        /// </summary>
        public DateTime ArriveTime { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 订金
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// 所属员工
        /// </summary>
        public string SalesmanName { get; set; }
        /// <summary>
        /// 预约时间（订单创建时间）
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 预约状态 
        /// </summary>
        public int OrderStatus { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark { get; set; }
        /// <summary>
        /// 台位数量
        /// </summary>
        public int OrderTableNum { get; set; }
        /// <summary>
        ///台位类型
        /// </summary>
        public string BusinessTimespanName { get; set; }
    }
}
