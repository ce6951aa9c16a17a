using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 押金单打印数据
    /// </summary>
    [Serializable]
    public class DepositDataSource : BaseDataSource
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string MerchantName { get; set; }

        /// <summary>
        /// 台位名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public int PersonNum { get; set; }

        /// <summary>
        /// 开台时间
        /// </summary>
        public DateTime OpenTableTime { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// 押金说明
        /// </summary>
        public string DepositRemark { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string OperatorPersonNo { get; set; }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string OperatorPersonName { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatorTime { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintCount { get; set; }

        /// <summary>
        /// 押金支付明细
        /// </summary>
        public List<DepositPaymentData> Payments { get; set; }

        /// <summary>
        /// 支付合计
        /// </summary>
        public decimal PayAmountSum { get; set; }

        /// <summary>
        /// 退款合计
        /// </summary>
        public decimal RefundAmountSum { get; set; }

        /// <summary>
        /// 剩余合计
        /// </summary>
        public decimal RemainAmountSum { get; set; }
    }
}
