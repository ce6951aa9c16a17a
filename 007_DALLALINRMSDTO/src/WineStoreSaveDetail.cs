using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 存酒单打印明细行
    /// </summary>
    [Serializable]
    public class WineStoreSaveDetail
    {
        /// <summary>
        /// 酒品名称
        /// </summary>
        public string WSSDishName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string WSSUnitName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal WSSAccessPrice { get; set; }

        /// <summary>
        /// 存酒数量
        /// </summary>
        public int WSSSaveNum { get; set; }

        /// <summary>
        /// 已取数量
        /// </summary>
        public decimal WSSFetchNum { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal WSSLeftNum { get; set; }

        /// <summary>
        /// 存放位置编码
        /// </summary>
        public string WSSPositionSerial { get; set; }

        /// <summary>
        /// 存放位置
        /// </summary>
        public string WSSPositionName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string WSSRemark { get; set; }
    }
}
