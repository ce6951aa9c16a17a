using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS打印格式-项目明细-自定义字段文本明细<br />
    /// </summary>
    [TableMappingAttribute(TableName = "pos_print_format_item_custom_details")]
    public class PosPrintFormatItemCustomDetailsInfo : Model
    {
        /// <summary>
        /// 构造函数。 
        /// </summary>
        public PosPrintFormatItemCustomDetailsInfo() { }

        /// <summary>
        /// 主键自增。
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "details_id")]
        public long DetailsId { get; set; }

        /// <summary>
        /// 自定义字段文本主表ID。
        /// </summary>
        [TableMapping(FieldName = "custom_item_id")]
        public long CustomItemId { get; set; }

        /// <summary>
        /// 打印格式项目表ID。
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id")]
        public long PrintFormatItemId { get; set; }

        /// <summary>
        /// 操作符 SUM - + {zero} 
        /// </summary>
        [TableMapping(FieldName = "operators")]
        public string Operators { get; set; }

        /// <summary>
        /// 项目名
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 预设文本
        /// </summary>
        [TableMapping(FieldName = "auto_text")]
        public string AutoText { get; set; }

        /// <summary>
        /// 前缀。
        /// </summary>
        [TableMapping(FieldName = "prefix")]
        public string Prefix { get; set; }

        /// <summary>
        /// 后缀
        /// </summary>
        [TableMapping(FieldName = "suffix")]
        public string Suffix { get; set; }

        /// <summary>
        /// 是否替换
        /// </summary>
        [TableMapping(FieldName = "is_replace")]
        public int IsReplace { get; set; }

        /// <summary>
        /// 替换文本
        /// </summary>
        [TableMapping(FieldName = "replace_text")]
        public string ReplaceText { get; set; }

        /// <summary>
        /// 数值格式。
        /// </summary>
        [TableMapping(FieldName = "data_format")]
        public string DataFormat { get; set; }

        /// <summary>
        /// 字体大小。
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize { get; set; }

        /// <summary>
        /// 字颜色。
        /// </summary>
        [TableMapping(FieldName = "font_color")]
        public int FontColor { get; set; }

        /// <summary>
        /// 排序组序号。
        /// </summary>
        [TableMapping(FieldName = "group_sort")]
        public int GroupSort { get; set; }

        /// <summary>
        /// 状态编码。
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态。
        /// </summary>
        [TableMapping(FieldName = "sync_status")]	
		public int SyncStatus { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public int OrgId { get; set; }
        /// <summary>
        /// 是否系统内置
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }
    }
}
