using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 取酒单打印明细行
    /// </summary>
    [Serializable]
    public class WineStoreFetchDetail
    {
        /// <summary>
        /// 酒品名称
        /// </summary>
        public string WSFDishName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string WSFUnitName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal WSFAccessPrice { get; set; }

        /// <summary>
        /// 存酒数量
        /// </summary>
        public int WSFSaveNum { get; set; }

        /// <summary>
        /// 已取数量
        /// </summary>
        public decimal WSFHasFetchNum { get; set; }

        /// <summary>
        /// 本次取酒数量
        /// </summary>
        public decimal WSFFetchNum { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal WSFLeftNum { get; set; }

        /// <summary>
        /// 存放位置编码
        /// </summary>
        public string WSFPositionSerial { get; set; }

        /// <summary>
        /// 存放位置
        /// </summary>
        public string WSFPositionName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string WSFRemark { get; set; }
    }
}
