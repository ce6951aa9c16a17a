using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS打印配置（一种类型だけ打印一行）
	/// </summary>
	[TableMapping(TableName = "pos_print_format_master")]
    public class PosPrintFormatMasterInfo : Model
    {
        /// <summary>
        /// 構造函数
        /// </summary>
        public PosPrintFormatMasterInfo() { }

        /// <summary>
        /// 打印配置主键
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "print_format_master_id")]
        public long PrintFormatMasterId { get; set; }

        /// <summary>
        /// 打印单据类型."
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo { get; set; }

        /// <summary>
        /// "打印方案编场"
        /// </summary>
        [TableMapping(FieldName = "format_no")]
        public string FormatNo { get; set; }

        /// <summary>
        /// 打印方案名
        /// </summary>
        [TableMapping(FieldName = "format_name")]
        public string FormatName { get; set; }

        /// <summary>
        /// 纸张宽度类型
        /// </summary>
        [TableMapping(FieldName = "page_width_type")]
        public int PageWidthType { get; set; }

        /// <summary>
        /// 1不换行 2换行 3四舍五入
        /// </summary>
        [TableMapping(FieldName = "default_over_cut_type")]
        public int DefaultOverCutType { get; set; }

        /// <summary>
        /// "字体大小"
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal DefaultFontSize { get; set; }

        /// <summary>
        /// 内容对齐"
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public int DefaultAlign { get; set; }

        /// <summary>
        /// 标题字体大小
        /// </summary>
        [TableMapping(FieldName = "title_font_size")]
        public decimal TitleFontSize { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }

        /// <summary>
        /// 是否系统内置
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }

        /// <summary>
        /// 状态编码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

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
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]	
		public int SyncStatus { get; set; }

		/// <summary>
		/// 组織ID
		/// </summary>
		[TableMapping(FieldName = "org_id")]
		public int OrgId { get; set; }

	}
}
