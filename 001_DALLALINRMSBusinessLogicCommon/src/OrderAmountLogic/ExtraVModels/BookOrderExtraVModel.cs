using Newtonsoft.Json;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 预定订单附属信息ViewModel(不提供给前端)
    /// </summary>
    public class BookOrderExtraVModel
    {
        /// <summary>
        /// 预定信息
        /// </summary>
        public long BookId { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderRemark { get; set; }

        /// <summary>
        /// 营业时段
        /// </summary>
        public long BusinessTimespanId { get; set; }

        /// <summary>
        /// 订单人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 会员卡ID
        /// </summary>
        public long MemberCardId { get; set; }

        /// <summary>
        /// 顾客信息
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// 订单姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 订单手机
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 客户经理
        /// </summary>
        public long AccountManagerId { get; set; }

        /// <summary>
        /// 预定时间
        /// </summary>
        public DateTime BookingTime { get; set; }

        /// <summary>
        /// 预计到店时间
        /// </summary>
        public DateTime ExpectedArriveTime { get; set; }

        /// <summary>
        /// 预定点菜
        /// </summary>
        [JsonIgnore]     
         [System.Text.Json.Serialization.JsonIgnore]
        public List<OrderItemData> OrderItems { get; set; }
    }
}
