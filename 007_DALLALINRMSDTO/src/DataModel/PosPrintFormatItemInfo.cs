using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS打印格式-项目明细<br />
    /// </summary>
    [TableMappingAttribute(TableName = "pos_print_format_item")]
    public class PosPrintFormatItemInfo : Model
    {
        /// <summary>
        /// 构造函数。 
        /// </summary>
        public PosPrintFormatItemInfo() { }

        /// <summary>
        /// 主键自增。
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "print_format_item_id")]
        public long PrintFormatItemId { get; set; }

        /// <summary>
        /// 打印单据类型。
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo { get; set; }

        /// <summary>
        /// 打印区域编号。
        /// </summary>
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo { get; set; }

        /// <summary>
        /// 类型编码。
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public string ItemCode { get; set; }

        /// <summary>
        /// 类型名称。
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 【0文本,1FormText文本 2图片 3二维码 4 数字】
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public int DataType { get; set; }

        /// <summary>
        /// 是否显示标题。
        /// </summary>
        [TableMapping(FieldName = "enable_title")]
        public int EnableTitle { get; set; }

        /// <summary>
        /// 默认标题。
        /// </summary>
        [TableMapping(FieldName = "default_title")]
        public string DefaultTitle { get; set; }

        /// <summary>
        /// 默认排序。
        /// </summary>
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort { get; set; }

        /// <summary>
        /// 默认字符宽度。
        /// </summary>
        [TableMapping(FieldName = "default_byte_width")]
        public int DefaultByteWidth { get; set; }

        /// <summary>
        /// 默认字体大小。
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal DefaultFontSize { get; set; }

        /// <summary>
        /// 默认对齐方式。
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public int DefaultAlign { get; set; }

        /// <summary>
        /// 默认颜色。
        /// </summary>
        [TableMapping(FieldName = "default_font_color")]
        public int DefaultFontColor { get; set; }

        /// <summary>
        /// 默认截断方式。
        /// </summary>
        [TableMapping(FieldName = "dafault_cut_type")]
        public int DafaultCutType { get; set; }

        /// <summary>
        /// 是否启用数值。
        /// </summary>
        [TableMapping(FieldName = "enable_value")]
        public int EnableValue { get; set; }

        /// <summary>
        /// 默认数值(可能会影响数值的排列）。
        /// </summary>
        [TableMapping(FieldName = "default_value")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// 是否启用上下划线。
        /// </summary>
        [TableMapping(FieldName = "default_enable_line")]
        public int DefaultEnableLine { get; set; }

        /// <summary>
        /// 默认前缀。
        /// </summary>
        [TableMapping(FieldName = "defaul_prefix")]
        public string DefaulPrefix { get; set; }

        /// <summary>
        /// 默认后缀
        /// </summary>
        [TableMapping(FieldName = "defaul_suffix")]
        public string DefaulSuffix { get; set; }

        /// <summary>
        /// 是否打印空数值。
        /// </summary>
        [TableMapping(FieldName = "default_print_empty")]
        public int DefaultPrintEmpty { get; set; }

        /// <summary>
        /// 是否允许前缀文本替换。
        /// </summary>
        [TableMapping(FieldName = "enable_replace")]
        public int EnableReplace { get; set; }

        /// <summary>
        /// 是否自定义文本。用户可以无限增加
        /// </summary>
        [TableMapping(FieldName = "is_custom_text")]
        public int IsCustomText { get; set; }

        /// <summary>
        /// 是否自定义项目。
        /// </summary>
        [TableMapping(FieldName = "is_custom_item")]
        public int IsCustomItem { get; set; }

        /// <summary>
        /// 自定义说明。
        /// </summary>
        [TableMapping(FieldName = "custom_memo")]
        public string CustomMemo { get; set; }

        /// <summary>
        /// 自定义数值方式 0 通过设置项计算 0- 典型求和 
        /// </summary>
        [TableMapping(FieldName = "custom_join_type")]
        public int CustomJoinType { get; set; }

    
        /// <summary>
        /// 项目状态[134]。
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
