using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 数据管理设置
    /// </summary>
    public class DataManageSetting
    {
        /// <summary>
        /// 启用数据管理
        /// </summary>
        public bool EnableDataManage { get; set; }
        /// <summary>
        /// 启用自动处理
        /// </summary>
        public bool EnableAutoProcessForDaySettle { get; set; }
        /// <summary>
        /// 订单折算方式
        /// </summary>
        public int OrderRateType { set; get; }
        /// <summary>
        /// 订单人数定义
        /// </summary>
        public int OrderRate { get; set; }
        /// <summary>
        /// 限制支付方式
        /// </summary>
        public bool EnableLimitPayment { get; set; }
        /// <summary>
        /// 数据管理组统计规则
        /// </summary>
        public int LimitPaymentRule { get; set; }
        /// <summary>
        /// 支付方式集合
        /// </summary>
        public List<int> LimitPaymnetIdList { get; set; }
        /// <summary>
        /// 数据管理组人数集
        /// </summary>
        public List<DataManageGroupRateSetting> GroupRateList { get; set; }

    }
    /// <summary>
    /// 数据管理组人数设置
    /// </summary>
    public class DataManageGroupRateSetting
    {
        /// <summary>
        /// 管理组人数
        /// </summary>
        public int GroupRate { get; set; }
        /// <summary>
        /// 支付方式集合
        /// </summary>
        public List<int> LimitPaymnetIdList { get; set; }

        /// <summary>
        /// 简易统计模式下 是否包含补台后结算订单
        /// </summary>
        public int LimitPaymentRule { get; set; }
    }
}
