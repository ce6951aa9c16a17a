/*
 * Describes one row of the bi_print_format_item_custom_details table as a serializable object.
 * Each public property carries a TableMapping attribute naming its column, and DetailsId is
 * flagged as the primary key. A row ties a custom item (CustomItemId) to a base print format item
 * (PrintFormatItemId) and holds the operator, text, replacement, format, font and ordering
 * settings for that link. The nested Properties class gives each property's C# name as a fixed
 * string literal, so renaming a property leaves its string unchanged unless it is edited by hand.
 */
using System;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 打印模板设置详情
    /// </summary>
    [TableMapping(TableName = "bi_print_format_item_custom_details")]
    [Serializable]
    public class PrintFormatItemCustomDetailsModel : Evt.Framework.DataAccess.Model
    {
        /// <summary>
        /// A new instance has SyncStatus at 0 and every other property at its type default: 0 for
        /// the ints, sbytes and FontSize, null for the strings and FontColor, and DateTime.MinValue
        /// for CreatedOn and ModifiedOn.
        /// </summary>
        public PrintFormatItemCustomDetailsModel()
        {
            // Sets the sync status explicitly; any value assigned later must fit the sbyte range
            // -128 to 127.
            this.SyncStatus = 0;
        }
        /// <summary>
        /// 打印自定义项目详情主键ID
        /// </summary>
        [TableMapping(FieldName = "details_id", PrimaryKey = true)]
        public int DetailsId { get; set; }

        /// <summary>
        /// 打印模板自定义项目主键ID
        /// </summary>
        [TableMapping(FieldName = "custom_item_id")]
        public int CustomItemId { get; set; }

        /// <summary>
        /// 打印模板基础项目主键ID
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id")]
        public int PrintFormatItemId { get; set; }

        /// <summary>
        /// 运算符：/ * - +
        /// </summary>
        [TableMapping(FieldName = "operators")]
        public string Operators { get; set; }

        /// <summary>
        /// 输出项目名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 自动生成文本
        /// </summary>
        [TableMapping(FieldName = "auto_text")]
        public string AutoText { get; set; }

        /// <summary>
        /// 前缀文本
        /// </summary>
        [TableMapping(FieldName = "prefix")]
        public string Prefix { get; set; }

        /// <summary>
        /// 后缀文本
        /// </summary>
        [TableMapping(FieldName = "suffix")]
        public string Suffix { get; set; }

        /// <summary>
        /// 启用文本替换
        /// </summary>
        [TableMapping(FieldName = "is_replace")]
        public sbyte IsReplace { get; set; }

        /// <summary>
        /// 替换文本
        /// </summary>
        [TableMapping(FieldName = "replace_text")]
        public string ReplaceText { get; set; }

        /// <summary>
        /// 数据格式
        /// </summary>
        [TableMapping(FieldName = "data_format")]
        public string DataFormat { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize { get; set; }

        /// <summary>
        /// 字体颜色
        /// </summary>
        [TableMapping(FieldName = "font_color")]
        public int? FontColor { get; set; }

        /// <summary>
        /// 组排序号
        /// </summary>
        [TableMapping(FieldName = "group_sort")]
        public int GroupSort { get; set; }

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
            /// 打印自定义项目详情主键ID
            /// </summary>
            public static string DetailsId
            {
                // Returns "DetailsId", the C# name of the primary-key property; its column is
                // details_id, so this string is a property name, not a column name.
                get { return "DetailsId"; }
            }
            /// <summary>
            /// 打印模板自定义项目主键ID
            /// </summary>
            public static string CustomItemId
            {
                // Returns "CustomItemId", naming the int mapped to custom_item_id; an unset
                // instance holds 0 there.
                get { return "CustomItemId"; }
            }
            /// <summary>
            /// 打印模板基础项目主键ID
            /// </summary>
            public static string PrintFormatItemId
            {
                // Returns "PrintFormatItemId", the same spelling PrintFormatItemModel uses for its
                // own primary-key property.
                get { return "PrintFormatItemId"; }
            }
            /// <summary>
            /// 运算符：/ * - +
            /// </summary>
            public static string Operators
            {
                // Returns "Operators"; the property it names is a string, whereas
                // PrtCustomItemDetailViewModel holds its Operators as a single char.
                get { return "Operators"; }
            }
            /// <summary>
            /// 输出项目名称
            /// </summary>
            public static string ItemName
            {
                // Returns "ItemName", the same literal PrintFormatItemModel.Properties returns, so
                // the string alone does not say which table is meant.
                get { return "ItemName"; }
            }
            /// <summary>
            /// 自动生成文本
            /// </summary>
            public static string AutoText
            {
                // Returns "AutoText", naming the string mapped to auto_text, which is null on a
                // new instance.
                get { return "AutoText"; }
            }
            /// <summary>
            /// 前缀文本
            /// </summary>
            public static string Prefix
            {
                // Returns "Prefix"; PrintFormatItemModel spells its matching default DefaulPrefix,
                // so the two strings differ.
                get { return "Prefix"; }
            }
            /// <summary>
            /// 后缀文本
            /// </summary>
            public static string Suffix
            {
                // Returns "Suffix"; the counterpart on PrintFormatItemModel is spelled
                // DefaulSuffix.
                get { return "Suffix"; }
            }
            /// <summary>
            /// 启用文本替换
            /// </summary>
            public static string IsReplace
            {
                // Returns "IsReplace", naming an sbyte flag rather than a bool, so it is compared
                // against numbers.
                get { return "IsReplace"; }
            }
            /// <summary>
            /// 替换文本
            /// </summary>
            public static string ReplaceText
            {
                // Returns "ReplaceText", the string mapped to replace_text and kept alongside the
                // IsReplace flag.
                get { return "ReplaceText"; }
            }
            /// <summary>
            /// 数据格式
            /// </summary>
            public static string DataFormat
            {
                // Returns "DataFormat"; this property is free text, while the view models carry a
                // DataFormatType value instead.
                get { return "DataFormat"; }
            }
            /// <summary>
            /// 字体大小
            /// </summary>
            public static string FontSize
            {
                // Returns "FontSize", naming a non-nullable decimal, so an unset instance holds 0
                // rather than null.
                get { return "FontSize"; }
            }
            /// <summary>
            /// 字体颜色
            /// </summary>
            public static string FontColor
            {
                // Returns "FontColor", the only nullable property in this model; it stays null
                // until a value is assigned.
                get { return "FontColor"; }
            }
            /// <summary>
            /// 组排序号
            /// </summary>
            public static string GroupSort
            {
                // Returns "GroupSort", naming the int mapped to group_sort.
                get { return "GroupSort"; }
            }
            /// <summary>
            /// 创建门店
            /// </summary>
            public static string CreatedOrg
            {
                // Returns "CreatedOrg"; this and the audit names after it are spelled identically
                // in the other two table models of this namespace.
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
                // Returns "CreatedOn", naming a non-nullable DateTime that is DateTime.MinValue
                // until assigned.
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
                // Returns "ModifiedOn", a DateTime that, like CreatedOn, defaults to
                // DateTime.MinValue.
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
                // Returns "SyncStatus", naming the only property the constructor assigns.
                get { return "SyncStatus"; }
            }
        }

    }
}
