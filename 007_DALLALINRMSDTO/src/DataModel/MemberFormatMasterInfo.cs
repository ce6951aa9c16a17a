using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员格式
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "member_format_master")]
    public class MemberFormatMasterInfo : Model
    {
        /// <summary>
        /// 会员格式标识
        /// </summary>
        [TableMapping(FieldName = "member_format_master_id", PrimaryKey = true)]
        public int MemberFormatMasterId { get; set; }

        /// <summary>
        /// 格式类型(0:零售小票;1.电子发票)
        /// </summary>
        [TableMapping(FieldName = "format_type")]
        public int FormatType { get; set; }

        /// <summary>
        /// 是否系统内置数据(0:否;1:是)
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }

        /// <summary>
        /// 状态(1:可用;0:禁用)
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public decimal StatusCode { get; set; }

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
        /// 是否启用(0:关闭；1：开启)
        /// </summary>
        [TableMapping(FieldName = "is_enabled")]
        public int IsEnabled { get; set; }
    }
}
