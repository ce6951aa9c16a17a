using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 存酒单打印数据
    /// </summary>
    [Serializable]
    public class WineStoreSaveDataSource : BaseDataSource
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
        /// 客户电话
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        public string ExpireDate { get; set; }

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
        /// 存酒数量
        /// </summary>
        public int SaveNum { get; set; }

        /// <summary>
        /// 已取数量
        /// </summary>
        public int FetchNum { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public int LeftNum { get; set; }

        /// <summary>
        /// 存酒明细
        /// </summary>
        public List<WineStoreSaveDetail> Details { get; set; }
    }
}
