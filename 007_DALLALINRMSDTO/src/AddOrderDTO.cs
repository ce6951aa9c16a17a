using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{

    /// <summary>
    /// Input for opening an order on one or more tables.
    /// </summary>
    public class AddOrderDTO
    {
        public AddOrderDTO()
        {
            // createTime defaults to true, so the creation time is allowed unless a caller clears
            // it.
            this.createTime = true;
        }
        /// <summary>
        /// 桌台ID
        /// </summary>
        public List<int> diningTableIds { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int peopleNum { get; set; }
        /// <summary>
        /// 就餐备注
        /// </summary>
        public string diningRemark { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public StaffInfo waiter { get; set; }
        /// <summary>
        /// 当前营业时段
        /// </summary>
        public int businessTimespanId { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int authorizer { get; set; }
        /// <summary>
        /// 台卡编号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        public int createBy { get; set; }
        /// <summary>
        /// 计时消费ID
        /// </summary>
        public int timerChargeId { get; set; }
        /// <summary>
        /// 宴会桌数
        /// </summary>
        public int tableBanquetNum { get; set; }
        /// <summary>
        /// 下单时间 true:允许创建
        /// </summary>
        public bool createTime { get; set; }
    }
}
