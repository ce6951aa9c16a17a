using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// pos_computer表的实体类：收银终端
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_computer")]
    public class PosComputerInfo : Model
    {
        /// <summary>
        /// 终端ID
        /// </summary>
        [TableMapping(FieldName = "pos_computer_id", PrimaryKey = true)]
        public int PosComputerId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        [TableMapping(FieldName = "pos_name")]
        public string PosName { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        [TableMapping(FieldName = "computer_name")]
        public string ComputerName { get; set; }

        /// <summary>
        /// 终端编码
        /// </summary>
        [TableMapping(FieldName = "computer_code")]
        public string ComputerCode { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        [TableMapping(FieldName = "computer_ip")]
        public string ComputerIp { get; set; }

        /// <summary>
        /// MAC地址
        /// </summary>
        [TableMapping(FieldName = "computer_mac")]
        public string ComputerMac { get; set; }

        /// <summary>
        /// 设备类型(TerminalsType)
        /// </summary>
        [TableMapping(FieldName = "device_type")]
        public int DeviceType { get; set; }

        /// <summary>
        /// 对应的bi_terminal终端ID
        /// </summary>
        [TableMapping(FieldName = "bi_terminal_id")]
        public int BiTerminalId { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态 1有效 0删除
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
