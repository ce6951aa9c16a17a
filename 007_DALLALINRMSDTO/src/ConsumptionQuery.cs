using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Query filter for bill lookups. Zero ids and amounts are left for the query builder to
    /// interpret.
    /// </summary>
    public class ConsumptionQuery
    {
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 订单属性 0堂食，1快餐，2外卖
        /// </summary>
        public int OrderPropery { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public int Casher { get; set; }
        /// <summary>
        /// 关键字:账单号、会员号、订单号
        /// </summary>
        public string KeyWord { get; set; }
        /// <summary>
        /// 餐台Id
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 是否会员消费，true是会员消费，false本门店消费
        /// </summary>
        public bool IsMemberConsumption { get; set; }

        /// <summary>
        /// 支付方式ID
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 起始金额
        /// </summary>
        public decimal StartAmount { get; set; }
        /// <summary>
        /// 结束金额
        /// </summary>
        public decimal EndAmount { get; set; }

        /// <summary>
        /// 楼面
        /// </summary>
        public int FloorSettingId { get; set; }

        /// <summary>
        /// 是否是数据管理跳转过来的
        /// </summary>
        public bool IsDataManage { get; set; }

        /// <summary>
        /// 数据管理的账单号
        /// </summary>
        public List<long> DataManageConsumptionIds { get; set; }
    }
}
