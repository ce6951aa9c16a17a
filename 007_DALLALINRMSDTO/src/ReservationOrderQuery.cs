namespace DALLALIN.RMS.DTO
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reservation query row; it adds table, deposit and cancel details to ReservationOrder.
    /// </summary>
    [Serializable]
    public class ReservationOrderQuery : ReservationOrder
    {
        /// <summary>
        /// 台位数量（订单列表需要）
        /// </summary>
        public int TableCount { get; set; }
        /// <summary>
        /// 台位类型名称
        /// </summary>
        public string TableTypeName { get; set; }
        /// <summary>
        /// 需付订金
        /// </summary>
        public decimal PayDeposit { get; set; }
        /// <summary>
        /// 已返订金
        /// </summary>
        public decimal ReturnedDeposit { get; set; }
        /// <summary>
        /// 预约状态
        /// </summary>
        public new BookStatusType OrderStatus { get; set; }
        /// <summary>
        /// 取消类型
        /// </summary>
        public CanceledType CanceledType { get; set; }
        /// <summary>
        /// 所属员工
        /// </summary>
        public string SaleMan { get; set; }
        /// <summary>
        /// 是否确认签到
        /// </summary>
        public bool IsConfirmedComing { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 客户类型
        /// </summary>
        public int UserType { get; set; }
        /// <summary>
        /// 台位信息
        /// </summary>
        public List<int> TableIds { get; set; }
        /// <summary>
        /// 备忘录
        /// </summary>
        public string Memo { get; set; }
    }
}
