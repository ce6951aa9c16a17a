/*
 * Maps one print_format_item row: the definition of a field a print template can show, with its
 * template type, area, code and name plus default title, width, font, alignment, cut type, value,
 * prefix, suffix and empty-string handling. PrintFormatDetailInfo stores a per-template copy of
 * most of these settings under the same names without the default prefix, and
 * PrintFormatItemCustomDetailsInfo lists the parts of fields marked as custom. Properties bind to
 * columns through TableMapping, with PrintFormatItemId as the key. Yes/no settings are int
 * columns.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印模板栏位
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_format_item")]
    public class PrintFormatItemInfo : Model
    {
        /// <summary>
        /// 打印模板参数栏位id
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id", PrimaryKey = true)]
        public int PrintFormatItemId
        {
            get;
            set;
        }
        /// <summary>
        /// 模板类型id
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo
        {
            // Uses the same template type numbers as PrintFormatMasterInfo.BillTypeNo, so items
            // can be picked for one template type.
            get;
            set;
        }
        /// <summary>
        /// 模板区域编号
        /// </summary>
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo
        {
            // Together with BillTypeNo this places the field in one area of one template type.
            get;
            set;
        }
        /// <summary>
        /// 栏位代码
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public string ItemCode
        {
            // Same column name as ItemCode on PrintFormatDetailInfo, where the code is stored
            // again per template.
            get;
            set;
        }
        /// <summary>
        /// 栏位名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName
        {
            get;
            set;
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public int DataType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否启用标题
        /// </summary>
        [TableMapping(FieldName = "enable_title")]
        public int EnableTitle
        {
            get;
            set;
        }
        /// <summary>
        /// 默认打印标题
        /// </summary>
        [TableMapping(FieldName = "default_title")]
        public string DefaultTitle
        {
            get;
            set;
        }
        /// <summary>
        /// 排序编号
        /// </summary>
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort
        {
            // Int order value; PrintFormatDetailInfo keeps its own DefaultSort and ItemSort.
            get;
            set;
        }
        /// <summary>
        /// 宽度
        /// </summary>
        [TableMapping(FieldName = "default_byte_width")]
        public int DefaultByteWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal DefaultFontSize
        {
            get;
            set;
        }
        /// <summary>
        /// 排列位置(1左对齐,2居中,3右对齐)
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public int DefaultAlign
        {
            get;
            // An unset instance holds 0, which is none of the three listed positions.
            set;
        }
        /// <summary>
        /// 字体颜色
        /// </summary>
        [TableMapping(FieldName = "default_font_color")]
        public int DefaultFontColor
        {
            get;
            set;
        }
        /// <summary>
        /// 1.软切自动拼接打印 2.硬切自动拼接打印
        /// </summary>
        [TableMapping(FieldName = "dafault_cut_type")]
        public int DafaultCutType
        {
            get;
            // Property and column both use this spelling, so a query must name dafault_cut_type as
            // written.
            set;
        }
        /// <summary>
        /// 启用值
        /// </summary>
        [TableMapping(FieldName = "enable_value")]
        public int EnableValue
        {
            get;
            set;
        }
        /// <summary>
        /// 默认值
        /// </summary>
        [TableMapping(FieldName = "default_value")]
        public string DefaultValue
        {
            get;
            set;
        }
        /// <summary>
        /// 是否换行
        /// </summary>
        [TableMapping(FieldName = "default_enable_line")]
        public int DefaultEnableLine
        {
            get;
            set;
        }
        /// <summary>
        /// 固定值前缀
        /// </summary>
        [TableMapping(FieldName = "defaul_prefix")]
        public string DefaulPrefix
        {
            get;
            // DefaulPrefix and DefaulSuffix map to defaul_prefix and defaul_suffix as spelled,
            // while the detail table uses prefix and suffix.
            set;
        }
        /// <summary>
        /// 固定值后缀
        /// </summary>
        [TableMapping(FieldName = "defaul_suffix")]
        public string DefaulSuffix
        {
            get;
            set;
        }
        /// <summary>
        /// 打印空字串
        /// </summary>
        [TableMapping(FieldName = "default_print_empty")]
        public int DefaultPrintEmpty
        {
            get;
            set;
        }
        /// <summary>
        /// 启用替换
        /// </summary>
        [TableMapping(FieldName = "enable_replace")]
        public int EnableReplace
        {
            get;
            // Int switch; unlike PrintFormatItemCustomDetailsInfo.IsReplace, it has no replacement
            // text column in this table.
            set;
        }
        /// <summary>
        /// 是否是自定义文本
        /// </summary>
        [TableMapping(FieldName = "is_custom_text")]
        public int IsCustomText
        {
            get;
            set;
        }
        /// <summary>
        /// 是否为自定义栏位
        /// </summary>
        [TableMapping(FieldName = "is_custom_item")]
        public int IsCustomItem
        {
            get;
            // The combined-field parts in PrintFormatItemCustomDetailsInfo reach this table
            // through the same print_format_item_id column.
            set;
        }
        /// <summary>
        /// 自定义备注
        /// </summary>
        [TableMapping(FieldName = "custom_memo")]
        public string CustomMemo
        {
            get;
            set;
        }
        /// <summary>
        /// 自定义栏位拼接类型(-1:无效，0：系统默认，1：横向拼接，2：纵向拼接，3：表格，自定义栏位的值进行不同的拼接方式)
        /// </summary>
        [TableMapping(FieldName = "custom_join_type")]
        public int CustomJoinType
        {
            get;
            // An unset instance holds 0, the system default kind, not -1, so marking an item
            // invalid needs -1 set explicitly.
            set;
        }
    }
}
