/*
 * Maps one print_format_master row, the header of a print template: its type, number, name, paper
 * kind, default cut type, default body and title font sizes, default alignment, system and enable
 * flags, status and audit columns. The detail rows of a template point here through the
 * print_format_master_id column of PrintFormatDetailInfo. Properties bind to columns through
 * TableMapping, with PrintFormatMasterId as the key.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印模板主表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_format_master")]
    public class PrintFormatMasterInfo : Model
    {
        /// <summary>
        /// 打印模板id
        /// </summary>
        [TableMapping(FieldName = "print_format_master_id", PrimaryKey = true)]
        public int PrintFormatMasterId
        {
            get;
            set;
        }
        /// <summary>
        /// 打印模板的类型(1点菜,2追加,3退菜,4结账,5换台,6并台,7赠菜,8划菜)
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo
        {
            get;
            // Same numbering as PrintBillAreaInfo.PrintBillTypeNo.
            set;
        }
        /// <summary>
        /// 模板编号
        /// </summary>
        [TableMapping(FieldName = "format_no")]
        public string FormatNo
        {
            get;
            set;
        }
        /// <summary>
        /// 模板名称
        /// </summary>
        [TableMapping(FieldName = "format_name")]
        public string FormatName
        {
            get;
            set;
        }
        /// <summary>
        /// 纸张类型（软切和硬切）
        /// </summary>
        [TableMapping(FieldName = "page_width_type")]
        public int PageWidthType
        {
            get;
            set;
        }
        /// <summary>
        /// 栏位自动拼接打印类型
        /// </summary>
        [TableMapping(FieldName = "default_over_cut_type")]
        public int DefaultOverCutType
        {
            get;
            set;
        }
        /// <summary>
        /// 默认正文字号( 0:拼接,1:常规,2:放大1倍 (宽+高一倍),3:放大2倍 (宽高均二倍))
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal DefaultFontSize
        {
            get;
            // Decimal column whose listed sizes are whole numbers; the scale differs from
            // TitleFontSize below, e.g. 1 is the normal size here but double size for the title,
            // so the two cannot share one value mapping.
            set;
        }
        /// <summary>
        /// 栏位默认对齐
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public int DefaultAlign
        {
            get;
            set;
        }
        /// <summary>
        /// 标题栏位字体大小(0:常规,1:放大1倍 (宽+高一倍),2:放大2倍 (宽高均二倍))
        /// </summary>
        [TableMapping(FieldName = "title_font_size")]
        public decimal TitleFontSize
        {
            get;
            // An unset instance holds 0, the normal title size.
            set;
        }
        /// <summary>
        /// 系统默认启用
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable
        {
            get;
            set;
        }
        /// <summary>
        /// 是否为系统默认小票
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem
        {
            get;
            // Int flag kept apart from IsEnable above, so a template can be a system one without
            // being enabled by default.
            set;
        }
        /// <summary>
        /// 状态( 0:禁用	1:启用	-1:删除)
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode
        {
            get;
            // An unset instance holds 0, which the scheme above reads as disabled.
            set;
        }
        /// <summary>
        /// CreatedBy and ModifiedBy are int ids; the DateTime audit columns are non-nullable, so an
        /// unset time reads as DateTime.MinValue.
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy
        {
            get;
            set;
        }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            get;
            set;
        }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            get;
            set;
        }
    }
}
