using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	///POS打印配置明细<br />
    /// </summary>
    [TableMappingAttribute(TableName = "pos_print_format_detail")]
    public class PosPrintFormatDetailInfo : Model
    {
        /// <summary>
        /// 构造函数。 
        /// </summary>
        public PosPrintFormatDetailInfo() { }

        /// <summary>
        /// 主键自增。
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "print_format_detail_id")]
        public long PrintFormatDetailId { get; set; }

        /// <summary>
        /// 打印格式-主表ID。
        /// </summary>
        [TableMapping(FieldName = "print_format_master_id")]
        public long PrintFormatMasterId { get; set; }

        /// <summary>
        /// 打印区间编号。
        /// </summary>
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo { get; set; }

        /// <summary>
        /// 打印配置明细。
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id")]
        public long PrintFormatItemId { get; set; }


        /// <summary>
        /// 字段或自定义文本编码
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public string ItemCode { get; set; }

        /// <summary>
        /// 字段或自定义文本名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }


        /// <summary>
        /// 是否启用标题。
        /// </summary>
        [TableMapping(FieldName = "enable_title")]
        public int EnableTitle { get; set; }

        /// <summary>
        /// 【 标题】。
        /// </summary>
        [TableMapping(FieldName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 字符宽度。
        /// </summary>
        [TableMapping(FieldName = "byte_width")]
        public int ByteWidth { get; set; }

        /// <summary>
        /// 打印后剩余宽度。
        /// </summary>
        [TableMapping(FieldName = "item_width")]
        public int ItemWidth { get; set; }

        /// <summary>
        /// 字体大小。
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize { get; set; }

        /// <summary>
        /// 数值格式。
        /// </summary>
        [TableMapping(FieldName = "data_format")]
        public string DataFormat { get; set; }

        /// <summary>
        /// 0文本,1FormText文本 2图片 3二维码。
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public int DataType { get; set; }

        /// <summary>
        /// 对齐方式。
        /// </summary>
        [TableMapping(FieldName = "item_align")]
        public int ItemAlign { get; set; }

        /// <summary>
        /// 字颜色。
        /// </summary>
        [TableMapping(FieldName = "font_color")]
        public int FontColor { get; set; }

        /// <summary>
        /// 1:不换行 2:换行 3:四舍五入。
        /// </summary>
        [TableMapping(FieldName = "over_cut_type")]
        public int OverCutType { get; set; }

        /// <summary>
        /// 是否启用数值。
        /// </summary>
        [TableMapping(FieldName = "enable_value")]
        public int EnableValue { get; set; }

        /// <summary>
        /// 数值。
        /// </summary>
        [TableMapping(FieldName = "item_value")]
        public string ItemValue { get; set; }

        /// <summary>
        /// 默认排序。
        /// </summary>
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort { get; set; }

        /// <summary>
        /// 打印排序。
        /// </summary>
        [TableMapping(FieldName = "item_sort")]
        public int ItemSort { get; set; }

        /// <summary>
        /// 上划线下划线。
        /// </summary>
        [TableMapping(FieldName = "enable_line")]
        public int EnableLine { get; set; }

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
        /// 是否打印空数值。
        /// </summary>
        [TableMapping(FieldName = "print_empty")]
        public int PrintEmpty { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        [TableMapping(FieldName = "pic_path")]
        public string PicPath { get; set; }

        /// <summary>
        /// 图片显示高度
        /// </summary>
        [TableMapping(FieldName = "pic_height")]
        public int PicHeight { get; set; }

        /// <summary>
        /// 行距
        /// </summary>
        [TableMapping(FieldName = "line_spacing")]
        public int LineSpacing { get; set; }
        /// <summary>
        /// 组织Id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public int OrgId { get; set; }
    }
}
