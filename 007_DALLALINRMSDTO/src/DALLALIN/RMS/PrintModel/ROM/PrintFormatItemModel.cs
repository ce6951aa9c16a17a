/*
 * Describes one row of bi_print_format_item, a base print item tied to a bill type and bill area,
 * with defaults for title, width, sort, font, alignment, cut type, value, separator line, prefix,
 * suffix, empty printing, replacement and custom-item settings. Each property's TableMapping
 * attribute names its column, and PrintFormatItemId is the primary key;
 * PrintFormatItemCustomDetailsModel holds a property of the same name and type. Switches are
 * stored as sbyte values rather than bools. The nested Properties class returns each property's C#
 * name as a fixed literal, so a rename needs a matching edit there.
 */
using System;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 打印模板项目
    /// </summary>
    [TableMapping(TableName = "bi_print_format_item")]
    [Serializable]
    public class PrintFormatItemModel : Evt.Framework.DataAccess.Model
    {
        /// <summary>
        /// A new instance has SyncStatus 0, every other number at 0, every string null and both
        /// dates at DateTime.MinValue; unlike the other two table models, no property here is
        /// nullable.
        /// </summary>
        public PrintFormatItemModel()
        {
            // Keeps new instances at sync status 0; any value given later must fit the sbyte range
            // -128 to 127.
            this.SyncStatus = 0;
        }
        /// <summary>
        /// 模板项目 
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id", PrimaryKey = true)]
        public int PrintFormatItemId { get; set; }

        /// <summary>
        /// 单据类型(订单、销售单)
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo { get; set; }

        /// <summary>
        /// 模板区域
        /// </summary>
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public string ItemCode { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public sbyte DataType { get; set; }

        /// <summary>
        /// 启用标题
        /// </summary>
        [TableMapping(FieldName = "enable_title")]
        public sbyte EnableTitle { get; set; }

        /// <summary>
        /// 默认标题
        /// </summary>
        [TableMapping(FieldName = "default_title")]
        public string DefaultTitle { get; set; }

        /// <summary>
        /// 默认排序
        /// </summary>
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort { get; set; }

        /// <summary>
        /// 默认长度
        /// </summary>
        [TableMapping(FieldName = "default_byte_width")]
        public int DefaultByteWidth { get; set; }

        /// <summary>
        /// 默认字体大小
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal DefaultFontSize { get; set; }

        /// <summary>
        /// 默认对齐
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public sbyte DefaultAlign { get; set; }

        /// <summary>
        /// 默认字体颜色
        /// </summary>
        [TableMapping(FieldName = "default_font_color")]
        public sbyte DefaultFontColor { get; set; }

        /// <summary>
        /// 默认超长裁切类型
        /// </summary>
        [TableMapping(FieldName = "dafault_cut_type")]
        public sbyte DafaultCutType { get; set; }

        /// <summary>
        /// 启用值
        /// </summary>
        [TableMapping(FieldName = "enable_value")]
        public sbyte EnableValue { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        [TableMapping(FieldName = "default_value")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// 默认启用行分割线
        /// </summary>
        [TableMapping(FieldName = "default_enable_line")]
        public sbyte DefaultEnableLine { get; set; }

        /// <summary>
        /// 默认前缀
        /// </summary>
        [TableMapping(FieldName = "defaul_prefix")]
        public string DefaulPrefix { get; set; }

        /// <summary>
        /// 默认后缀
        /// </summary>
        [TableMapping(FieldName = "defaul_suffix")]
        public string DefaulSuffix { get; set; }

        /// <summary>
        /// 默认值为空时打印
        /// </summary>
        [TableMapping(FieldName = "default_print_empty")]
        public sbyte DefaultPrintEmpty { get; set; }

        /// <summary>
        /// 默认支持替换值
        /// </summary>
        [TableMapping(FieldName = "enable_replace")]
        public sbyte EnableReplace { get; set; }

        /// <summary>
        /// 是否自定义文本
        /// </summary>
        [TableMapping(FieldName = "is_custom_text")]
        public sbyte IsCustomText { get; set; }

        /// <summary>
        /// 是否自定义项目
        /// </summary>
        [TableMapping(FieldName = "is_custom_item")]
        public sbyte IsCustomItem { get; set; }

        /// <summary>
        /// 自定义注释
        /// </summary>
        [TableMapping(FieldName = "custom_memo")]
        public string CustomMemo { get; set; }

        /// <summary>
        /// 连接类型
        /// </summary>
        [TableMapping(FieldName = "custom_join_type")]
        public sbyte CustomJoinType { get; set; }

        /// <summary>
        /// 测试值
        /// </summary>
        [TableMapping(FieldName = "test_value")]
        public string TestValue { get; set; }

        /// <summary>
        /// 创建门店
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建用户
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 最后操作用户
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 最后操作时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }

        /// <summary>
        /// 实体属性
        /// </summary>
        public class Properties
        {
            /// <summary>
            /// 模板项目 
            /// </summary>
            public static string PrintFormatItemId
            {
                // Returns "PrintFormatItemId", the key property's C# name; its column is
                // print_format_item_id, so the two are not interchangeable.
                get { return "PrintFormatItemId"; }
            }
            /// <summary>
            /// 单据类型(订单、销售单)
            /// </summary>
            public static string BillTypeNo
            {
                // Returns "BillTypeNo"; PrintFormatMasterModel has a property of the same name and
                // type, mapped to a column of the same name.
                get { return "BillTypeNo"; }
            }
            /// <summary>
            /// 模板区域
            /// </summary>
            public static string BillAreaNo
            {
                // Returns "BillAreaNo"; PrtItemViewModel also has an int BillAreaNo, alongside a
                // separate BillAreaName string.
                get { return "BillAreaNo"; }
            }
            /// <summary>
            /// 项目编码
            /// </summary>
            public static string ItemCode
            {
                // Returns "ItemCode", naming the string mapped to item_code.
                get { return "ItemCode"; }
            }
            /// <summary>
            /// 项目名称
            /// </summary>
            public static string ItemName
            {
                // Returns "ItemName", the same literal the custom-details model returns, although
                // the two properties map to different tables.
                get { return "ItemName"; }
            }
            /// <summary>
            /// 数据类型
            /// </summary>
            public static string DataType
            {
                // Returns "DataType"; here it names an sbyte, while the view model property of the
                // same name is a DataFormatType.
                get { return "DataType"; }
            }
            /// <summary>
            /// 启用标题
            /// </summary>
            public static string EnableTitle
            {
                // Returns "EnableTitle", naming an sbyte flag that sits beside DefaultTitle.
                get { return "EnableTitle"; }
            }
            /// <summary>
            /// 默认标题
            /// </summary>
            public static string DefaultTitle
            {
                // Returns "DefaultTitle", naming a string that is null on a new instance.
                get { return "DefaultTitle"; }
            }
            /// <summary>
            /// 默认排序
            /// </summary>
            public static string DefaultSort
            {
                // Returns "DefaultSort"; the view model's Sort is a separate int property with a
                // different name.
                get { return "DefaultSort"; }
            }
            /// <summary>
            /// 默认长度
            /// </summary>
            public static string DefaultByteWidth
            {
                // Returns "DefaultByteWidth", naming the int mapped to default_byte_width.
                get { return "DefaultByteWidth"; }
            }
            /// <summary>
            /// 默认字体大小
            /// </summary>
            public static string DefaultFontSize
            {
                // Returns "DefaultFontSize"; in this model the property is a plain decimal,
                // whereas PrintFormatMasterModel declares its DefaultFontSize as decimal?.
                get { return "DefaultFontSize"; }
            }
            /// <summary>
            /// 默认对齐
            /// </summary>
            public static string DefaultAlign
            {
                // Returns "DefaultAlign", naming an sbyte, as the master model's DefaultAlign also
                // is.
                get { return "DefaultAlign"; }
            }
            /// <summary>
            /// 默认字体颜色
            /// </summary>
            public static string DefaultFontColor
            {
                // Returns "DefaultFontColor", an sbyte here, while the custom-details FontColor is
                // an int?.
                get { return "DefaultFontColor"; }
            }
            /// <summary>
            /// 默认超长裁切类型
            /// </summary>
            public static string DafaultCutType
            {
                // Returns "DafaultCutType", spelled exactly as the property and its column
                // dafault_cut_type are, so lookups by this string must use that spelling.
                get { return "DafaultCutType"; }
            }
            /// <summary>
            /// 启用值
            /// </summary>
            public static string EnableValue
            {
                // Returns "EnableValue", naming an sbyte flag stored next to DefaultValue.
                get { return "EnableValue"; }
            }
            /// <summary>
            /// 默认值
            /// </summary>
            public static string DefaultValue
            {
                // Returns "DefaultValue", naming the string mapped to default_value.
                get { return "DefaultValue"; }
            }
            /// <summary>
            /// 默认启用行分割线
            /// </summary>
            public static string DefaultEnableLine
            {
                // Returns "DefaultEnableLine", naming an sbyte flag mapped to default_enable_line.
                get { return "DefaultEnableLine"; }
            }
            /// <summary>
            /// 默认前缀
            /// </summary>
            public static string DefaulPrefix
            {
                // Returns "DefaulPrefix", matching the property spelling; its column defaul_prefix
                // is spelled the same way.
                get { return "DefaulPrefix"; }
            }
            /// <summary>
            /// 默认后缀
            /// </summary>
            public static string DefaulSuffix
            {
                // Returns "DefaulSuffix", spelled like DefaulPrefix and mapped to defaul_suffix.
                get { return "DefaulSuffix"; }
            }
            /// <summary>
            /// 默认值为空时打印
            /// </summary>
            public static string DefaultPrintEmpty
            {
                // Returns "DefaultPrintEmpty", naming the sbyte mapped to default_print_empty.
                get { return "DefaultPrintEmpty"; }
            }
            /// <summary>
            /// 默认支持替换值
            /// </summary>
            public static string EnableReplace
            {
                // Returns "EnableReplace"; its column is enable_replace, with no default_ prefix
                // even though neighbouring defaults carry one.
                get { return "EnableReplace"; }
            }
            /// <summary>
            /// 是否自定义文本
            /// </summary>
            public static string IsCustomText
            {
                // Returns "IsCustomText", naming an sbyte flag mapped to is_custom_text.
                get { return "IsCustomText"; }
            }
            /// <summary>
            /// 是否自定义项目
            /// </summary>
            public static string IsCustomItem
            {
                // Returns "IsCustomItem", an sbyte flag; PrtItemViewModel exposes a bool IsCustom
                // instead.
                get { return "IsCustomItem"; }
            }
            /// <summary>
            /// 自定义注释
            /// </summary>
            public static string CustomMemo
            {
                // Returns "CustomMemo", naming the string mapped to custom_memo.
                get { return "CustomMemo"; }
            }
            /// <summary>
            /// 连接类型
            /// </summary>
            public static string CustomJoinType
            {
                // Returns "CustomJoinType"; the property is an sbyte, while PrtCustomItemViewModel
                // has a Type property of type CustomJoinType.
                get { return "CustomJoinType"; }
            }
            /// <summary>
            /// 测试值
            /// </summary>
            public static string TestValue
            {
                // Returns "TestValue", naming the string mapped to test_value.
                get { return "TestValue"; }
            }
            /// <summary>
            /// 创建门店
            /// </summary>
            public static string CreatedOrg
            {
                // Returns "CreatedOrg"; this and the audit names after it are spelled the same in
                // the other two table models.
                get { return "CreatedOrg"; }
            }
            /// <summary>
            /// 创建用户
            /// </summary>
            public static string CreatedBy
            {
                // Returns "CreatedBy", naming the int mapped to created_by.
                get { return "CreatedBy"; }
            }
            /// <summary>
            /// 创建时间
            /// </summary>
            public static string CreatedOn
            {
                // Returns "CreatedOn", a DateTime that stays DateTime.MinValue until assigned.
                get { return "CreatedOn"; }
            }
            /// <summary>
            /// 最后操作用户
            /// </summary>
            public static string ModifiedBy
            {
                // Returns "ModifiedBy", naming the int mapped to modified_by.
                get { return "ModifiedBy"; }
            }
            /// <summary>
            /// 最后操作时间
            /// </summary>
            public static string ModifiedOn
            {
                // Returns "ModifiedOn", also DateTime.MinValue on a new instance.
                get { return "ModifiedOn"; }
            }
            /// <summary>
            /// 状态
            /// </summary>
            public static string StatusCode
            {
                // Returns "StatusCode", naming the sbyte mapped to status_code.
                get { return "StatusCode"; }
            }
            /// <summary>
            /// 同步状态
            /// </summary>
            public static string SyncStatus
            {
                // Returns "SyncStatus", the one property the constructor sets.
                get { return "SyncStatus"; }
            }
        }

    }
}
