using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	///POS打印格式-参数设定<br />
    /// </summary>
    [TableMappingAttribute(TableName = "pos_print_format_params")]
    public class PosPrintFormatParamsInfo : Model
    {
        /// <summary>
        /// 构造函数。 
        /// </summary>
        public PosPrintFormatParamsInfo() { }

        /// <summary>
        /// 主键自增。
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "print_format_params_id")]
        public long PrintFormatParamsId { get; set; }

        /// <summary>
        /// 参数设定。
        /// </summary>
        [TableMapping(FieldName = "config_content")]
        public string ConfigContent { get; set; }

        /// <summary>
        /// 状态编码。
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 创建人。
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间。
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人。
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间。
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 同步状态。
        /// </summary>
        [TableMapping(FieldName = "sync_status")]	
		public int SyncStatus { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public int OrgId { get; set; }

    }
}
