using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 拼单参数
    /// </summary>
    public class GroupOrdersParamVModel
    {
        /// <summary>
        /// 订单信息
        /// </summary>
        public List<GroupOrdersTableParamVModel> Tables { get; set; }
        /// <summary>
        /// 操作人 Id
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 授权人 Id
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 授权人姓名
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 是否正在补单
        /// </summary>
        public bool IsAddOrder { get; set; }
        /// <summary>
        /// 新订单的业务时段
        /// </summary>
        public long BusinessTimespanId { get; set; }
        /// <summary>
        /// 人数（仅补单拼并单传入）
        /// 如果大于0 将重置人数
        /// </summary>
        public int PeopleNum { get; set; }
        /// <summary>
        /// 拼单按照会员卡走
        /// </summary>
        public CardDetailVModel MemberCard { get; set; }
        /// <summary>
        /// 拼单订单备注
        /// </summary>
        public string OrderRemark { get; set; }
    }

    /// <summary>
    /// One entry in a grouping. Per its own comment, at least one of TableId and OrderId must be
    /// set, so either may be 0.
    /// </summary>
    public class GroupOrdersTableParamVModel
    {
        /// <summary>
        /// 餐台Id（至少有一个不为空）
        /// </summary>
        public long TableId { get; set; }
        /// <summary>
        /// 订单Id 
        /// </summary>
        public long OrderId { get; set; }
    }
}
