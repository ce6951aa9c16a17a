using DALLALIN.RMS.Common;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 充值单数据源
    /// </summary>
    public class RechargeDataSource : BaseDataSource
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public string TranFlowNo { get; set; }

        /// <summary>
        /// 储值卡卡余退款单号
        /// </summary>
        public string ReTranFlowNo { get; set; }

        /// <summary>
        /// 收银员编号
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 收银员姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 充值时间
        /// </summary>
        public DateTime OperatorTime { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal DRechargeMoney { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal DPresentMoney { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal DPresentScore { get; set; }
        /// <summary>
        /// 实付金额
        /// </summary>
        public decimal DCostMoney { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string VipName { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string VipCardNo { get; set; }
        /// <summary>
        /// 会员手机
        /// </summary>
        public string VipPhone { get; set; }
        /// <summary>
        /// 本次赠送积分
        /// </summary>
        public decimal CardScroe { get; set; }
        /// <summary>
        /// 累计积分
        /// </summary>
        public decimal CardTotolScroe { get; set; }
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal CardLeftAmount { get; set; }

        /// <summary>
        /// 扩展标题
        /// </summary>
        public string ExtendTitle { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        public decimal InvoiceMoney { get; set; }

        /// <summary>
        /// This is separate from DRechargeMoney, which is the amount of this single top-up. Nothing
        /// in this class sets or derives it from the other amounts.
        /// </summary>
        public decimal TotalRechargeMoney { get; set; }

        /// <summary>
        /// A parameterless constructor, so the object can be built first and filled property by
        /// property.
        /// </summary>
        public RechargeDataSource() { }
    }
}
