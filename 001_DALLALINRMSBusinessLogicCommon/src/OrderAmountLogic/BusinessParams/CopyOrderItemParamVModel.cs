using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 复制订单菜品
    /// </summary>
    public class CopyOrderItemParamVModel
    {
        /// <summary>
        /// 待复制的菜品Id集合
        /// </summary>
        public List<long> ItemIds { get; set; }
        /// <summary>
        /// 餐台关系映射
        /// </summary>
        public List<Tuple<long,long>> TableOrderIdMaps { get; set; }

        /// <summary>
        /// 复制类型
        /// 1、自动复制明细菜品
        /// 2、赠菜复制餐台菜品
        /// 3、手动复制合单菜品
        /// 4、手动复制拼台菜品
        /// </summary>
        public int CopyType { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 权限人
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 权限名称
        /// </summary>
        public string AuthName { get; set; }
    }
}
