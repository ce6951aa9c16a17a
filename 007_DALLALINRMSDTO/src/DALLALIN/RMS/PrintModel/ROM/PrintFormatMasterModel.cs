/*
 * Describes one row of bi_print_format_master, a print template header holding bill type, template
 * number, name and class name, paper width type, left offset, default cut, font and alignment
 * settings, title font size, and enable and system flags. TableMapping attributes tie each
 * property to its column, with PrintFormatMasterId as the primary key. LeftSpaceChar and
 * DefaultFontSize are nullable, so a missing value is null rather than 0. The nested Properties
 * class returns each property's C# name as a fixed literal that must change along with any rename.
 */
using System;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 打印模板主表
    /// </summary>
    [TableMapping(TableName = "bi_print_format_master")]
    [Serializable]
    public class PrintFormatMasterModel : Evt.Framework.DataAccess.Model
    {
        /// <summary>
        /// New instances start with SyncStatus 0, the ints, sbytes and TitleFontSize at 0, the
        /// strings and both nullable properties at null, and the dates at DateTime.MinValue.
        /// </summary>
        public PrintFormatMasterModel()
        {
            // Sets the sync status explicitly; later values must fit the sbyte range -128 to 127.
            this.SyncStatus = 0;
        }
        /// <summary>
        /// 主键ID
        /// </summary>
        [TableMapping(FieldName = "print_format_master_id", PrimaryKey = true)]
        public int PrintFormatMasterId { get; set; }

        /// <summary>
        /// 单据类型(订单、销售单)
        /// </summary>
        [TableMapping(FieldName = "bill_type_no")]
        public int BillTypeNo { get; set; }

        /// <summary>
        /// 模板编码
        /// </summary>
        [TableMapping(FieldName = "format_no")]
        public string FormatNo { get; set; }

        /// <summary>
        /// 模板名称
        /// </summary>
        [TableMapping(FieldName = "format_name")]
        public string FormatName { get; set; }

        /// <summary>
        /// 模板类名
        /// </summary>
        [TableMapping(FieldName = "format_class_name")]
        public string FormatClassName { get; set; }

        /// <summary>
        /// 纸张宽度类型（58MM、80MM）
        /// </summary>
        [TableMapping(FieldName = "page_width_type")]
        public sbyte PageWidthType { get; set; }

        /// <summary>
        /// 左侧偏移字符数（每个汉字为2个字符）
        /// </summary>
        [TableMapping(FieldName = "left_space_char")]
        public int? LeftSpaceChar { get; set; }

        /// <summary>
        /// 默认超长裁切类型
        /// </summary>
        [TableMapping(FieldName = "default_over_cut_type")]
        public sbyte DefaultOverCutType { get; set; }

        /// <summary>
        /// 默认字体大小
        /// </summary>
        [TableMapping(FieldName = "default_font_size")]
        public decimal? DefaultFontSize { get; set; }

        /// <summary>
        /// 默认对齐
        /// </summary>
        [TableMapping(FieldName = "default_align")]
        public sbyte DefaultAlign { get; set; }

        /// <summary>
        /// 标题字体大小
        /// </summary>
        [TableMapping(FieldName = "title_font_size")]
        public decimal TitleFontSize { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public sbyte IsEnable { get; set; }

        /// <summary>
        /// 系统
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public sbyte IsSystem { get; set; }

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
            /// 主键ID
            /// </summary>
            public static string PrintFormatMasterId
            {
                // Returns "PrintFormatMasterId", the key property's name; its column is
                // print_format_master_id.
                get { return "PrintFormatMasterId"; }
            }
            /// <summary>
            /// 单据类型(订单、销售单)
            /// </summary>
            public static string BillTypeNo
            {
                // Returns "BillTypeNo", the same literal PrintFormatItemModel returns for its own
                // BillTypeNo.
                get { return "BillTypeNo"; }
            }
            /// <summary>
            /// 模板编码
            /// </summary>
            public static string FormatNo
            {
                // Returns "FormatNo", naming the string mapped to format_no.
                get { return "FormatNo"; }
            }
            /// <summary>
            /// 模板名称
            /// </summary>
            public static string FormatName
            {
                // Returns "FormatName", naming the string mapped to format_name.
                get { return "FormatName"; }
            }
            /// <summary>
            /// 模板类名
            /// </summary>
            public static string FormatClassName
            {
                // Returns "FormatClassName", naming a string column; nothing in this class
                // resolves it to a type.
                get { return "FormatClassName"; }
            }
            /// <summary>
            /// 纸张宽度类型（58MM、80MM）
            /// </summary>
            public static string PageWidthType
            {
                // Returns "PageWidthType", naming an sbyte code rather than a width in
                // millimetres.
                get { return "PageWidthType"; }
            }
            /// <summary>
            /// 左侧偏移字符数（每个汉字为2个字符）
            /// </summary>
            public static string LeftSpaceChar
            {
                // Returns "LeftSpaceChar", naming an int? that is null when no offset has been
                // set.
                get { return "LeftSpaceChar"; }
            }
            /// <summary>
            /// 默认超长裁切类型
            /// </summary>
            public static string DefaultOverCutType
            {
                // Returns "DefaultOverCutType"; the item model's comparable property is named
                // DafaultCutType, so the strings differ.
                get { return "DefaultOverCutType"; }
            }
            /// <summary>
            /// 默认字体大小
            /// </summary>
            public static string DefaultFontSize
            {
                // Returns "DefaultFontSize", a decimal? here but a plain decimal on
                // PrintFormatItemModel.
                get { return "DefaultFontSize"; }
            }
            /// <summary>
            /// 默认对齐
            /// </summary>
            public static string DefaultAlign
            {
                // Returns "DefaultAlign", naming the sbyte mapped to default_align.
                get { return "DefaultAlign"; }
            }
            /// <summary>
            /// 标题字体大小
            /// </summary>
            public static string TitleFontSize
            {
                // Returns "TitleFontSize", a non-nullable decimal that is 0 until assigned.
                get { return "TitleFontSize"; }
            }
            /// <summary>
            /// 是否启用
            /// </summary>
            public static string IsEnable
            {
                // Returns "IsEnable", naming an sbyte flag, not a bool.
                get { return "IsEnable"; }
            }
            /// <summary>
            /// 系统
            /// </summary>
            public static string IsSystem
            {
                // Returns "IsSystem", naming the sbyte flag mapped to is_system.
                get { return "IsSystem"; }
            }
            /// <summary>
            /// 创建门店
            /// </summary>
            public static string CreatedOrg
            {
                // Returns "CreatedOrg"; the audit names from here on match those in the other two
                // table models.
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
                // Returns "CreatedOn", a DateTime that is DateTime.MinValue until assigned.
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
                // Returns "SyncStatus", the property the constructor sets to 0.
                get { return "SyncStatus"; }
            }
        }

    }
}
