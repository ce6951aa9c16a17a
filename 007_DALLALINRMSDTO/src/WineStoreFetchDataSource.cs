using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 取酒单打印数据
    /// </summary>
    [Serializable]
    public class WineStoreFetchDataSource : BaseDataSource
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 存酒单号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string WineStoreRemark { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatorTime { get; set; }

        /// <summary>
        /// 本次取酒数量
        /// </summary>
        public decimal FetchNum { get; set; }

        /// <summary>
        /// 取酒明细
        /// </summary>
        public List<WineStoreFetchDetail> Details { get; set; }
    }
}
