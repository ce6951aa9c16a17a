/*
 * Holds one row of the bi_print_format_detail table as a plain object of settable properties. Each
 * row points to its template through PrintFormatMasterId and to a print item through
 * PrintFormatItemId, and describes how that item prints: its title and value, width, font,
 * alignment, colour, ordering, prefix and suffix, logo picture, line spacing and audit fields.
 * TableMapping attributes from Evt.Framework.DataAccess pair the class with the table and each
 * property with a column name. The nested Properties class gives each property's name as a string.
 * The constructor's initial SyncStatus is the only behaviour in the type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// The table name given here, and the FieldName on each property below, are the only links
    /// between this class and the database columns, so renaming a column means changing the string
    /// in its attribute and not the C# property name. Serializable allows the standard .NET
    /// serializers to write an instance, and all of its auto-properties are included. Most flag and
    /// code fields are sbyte, which limits them to the range -128 to 127. PicHeight is the only
    /// nullable value-typed property, so a missing logo height stays null instead of reading as 0.
    /// The nested Properties class returns strings that match the property names letter for letter,
    /// for example Properties.ItemSort returns "ItemSort". If a property is renamed, its string
    /// there must be changed to match, or any code that looks up a property by that string will no
    /// longer find it.
    /// </summary>
    [TableMapping(TableName = "bi_print_format_detail")]
    [Serializable]
    public class PrintFormatDetailModel : Model
    {
        /// <summary>
        /// 打印模板配置明细实体类构造方法
        /// </summary>
        public PrintFormatDetailModel()
        {
            // Every other property keeps its C# default on a new instance. The int, sbyte and
            // decimal fields start at 0. The string fields such as ItemCode, Title, Prefix and
            // PicPath start as null. CreatedOn and ModifiedOn start as DateTime.MinValue, and
            // PicHeight starts as null. Setting SyncStatus here gives it the value 0 in the
            // constructor itself, after any base Model constructor has run. Code that saves a
            // freshly built instance without filling in the audit and status fields will therefore
            // save these defaults.
            SyncStatus = 0;
            
        }

        #region 打印模板配置明细字段

        /// <summary>
        /// This is the only property whose mapping sets PrimaryKey = true, so it alone identifies a
        /// row. PrintFormatMasterId, BillAreaNo and PrintFormatItemId are plain columns that tie
        /// the row to its template, area and item. A new instance has an id of 0 until one is
        /// assigned. Two instances with the same id refer to the same table row.
        /// </summary>
        [TableMapping(FieldName = "print_format_detail_id", PrimaryKey = true)]
        public int PrintFormatDetailId { get; set; }
        /// <summary>  
        /// 
        /// 所属打印模板配置ID  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "print_format_master_id")]
        public int PrintFormatMasterId { get; set; }
        /// <summary>  
        /// 
        /// 打印区域编号,由组织ID+流水号
        /// 
        /// </summary>  
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo { get; set; }
        /// <summary>  
        /// 
        /// 打印项ID  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "print_format_item_id")]
        public int PrintFormatItemId { get; set; }
        /// <summary>  
        /// 
        /// 打印项编码  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "item_code")]
        public string ItemCode { get; set; }
        /// <summary>  
        /// 
        /// 打印项名称  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }
        /// <summary>  
        /// 
        /// 是否启用Title  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "enable_title")]
        public sbyte EnableTitle { get; set; }
        /// <summary>  
        /// 
        /// 打印项标题  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "title")]
        public string Title { get; set; }
        /// <summary>  
        /// 
        /// Title，Value的宽度  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "byte_width")]
        public int ByteWidth { get; set; }
        /// <summary>  
        /// 
        /// 字符大小  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize { get; set; }
        /// <summary>  
        /// 
        /// 格式  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "data_format")]
        public string DataFormat { get; set; }
        /// <summary>  
        /// 
        /// 构造表达式数据类型  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "data_type")]
        public sbyte DataType { get; set; }
        /// <summary>  
        /// 
        /// 对齐类型  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "item_align")]
        public sbyte ItemAlign { get; set; }
        /// <summary>  
        /// 
        /// 字符颜色  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "font_color")]
        public sbyte FontColor { get; set; }
        /// <summary>  
        /// 
        /// 控制超宽类型  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "over_cut_type")]
        public sbyte OverCutType { get; set; }
        /// <summary>  
        /// 
        /// 是否启用Value  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "enable_value")]
        public sbyte EnableValue { get; set; }
        /// <summary>  
        /// 
        /// 打印项Value  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "item_value")]
        public string ItemValue { get; set; }
        /// <summary>  
        /// 
        /// 默认内部格式化顺序  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort { get; set; }
        /// <summary>  
        /// 
        /// 动态控制输出顺序  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "item_sort")]
        public int ItemSort { get; set; }
        /// <summary>  
        /// 
        /// 是否允许换行  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "enable_line")]
        public sbyte EnableLine { get; set; }
        /// <summary>  
        /// 
        /// 前缀  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "prefix")]
        public string Prefix { get; set; }
        /// <summary>  
        /// 
        /// 后缀  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "suffix")]
        public string Suffix { get; set; }
        /// <summary>  
        /// 
        /// 是否允许为空时打印  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "print_empty")]
        public sbyte PrintEmpty { get; set; }
        /// <summary>  
        /// 
        /// LOGO路径  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "pic_path")]
        public string PicPath { get; set; }
        /// <summary>  
        /// 
        /// LOGO高度像素  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "pic_height")]
        public uint? PicHeight { get; set; }
        /// <summary>  
        /// 
        /// 测试值  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "test_value")]
        public string TestValue { get; set; }
        /// <summary>  
        /// 
        /// 行距  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "line_spacing")]
        public int LineSpacing { get; set; }
        /// <summary>  
        /// 
        /// 创建单位  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }
        /// <summary>  
        /// 
        /// 创建人  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>  
        /// 
        /// 创建时间  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>  
        /// 
        /// 最后修改人  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        /// <summary>  
        /// 
        /// 最后修改时间  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        /// <summary>  
        /// 
        /// 状态标识  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }
        /// <summary>  
        /// 
        /// 同步码  
        /// 
        /// </summary>  
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
        #endregion
        /// <summary>
        /// 字段
        /// </summary>
        public class Properties
        {
            #region 打印模板配置明细字段

            /// <summary>
            /// 打印模板配置明细ID
            /// </summary>
            public static string PrintFormatDetailId { get { return "PrintFormatDetailId"; } }
            /// <summary>
            /// 所属打印模板配置ID
            /// </summary>
            public static string PrintFormatMasterId { get { return "PrintFormatMasterId"; } }
            /// <summary>
            /// 打印区域编号,由组织ID+流水号
            /// </summary>
            public static string BillAreaNo { get { return "BillAreaNo"; } }
            /// <summary>
            /// 打印项ID
            /// </summary>
            public static string PrintFormatItemId { get { return "PrintFormatItemId"; } }
            /// <summary>
            /// 打印项编码
            /// </summary>
            public static string ItemCode { get { return "ItemCode"; } }
            /// <summary>
            /// 打印项名称
            /// </summary>
            public static string ItemName { get { return "ItemName"; } }
            /// <summary>
            /// 是否启用Title
            /// </summary>
            public static string EnableTitle { get { return "EnableTitle"; } }
            /// <summary>
            /// 打印项标题
            /// </summary>
            public static string Title { get { return "Title"; } }
            /// <summary>
            /// Title，Value的宽度
            /// </summary>
            public static string ByteWidth { get { return "ByteWidth"; } }
            /// <summary>
            /// 字符大小
            /// </summary>
            public static string FontSize { get { return "FontSize"; } }
            /// <summary>
            /// 格式
            /// </summary>
            public static string DataFormat { get { return "DataFormat"; } }
            /// <summary>
            /// 构造表达式数据类型
            /// </summary>
            public static string DataType { get { return "DataType"; } }
            /// <summary>
            /// 对齐类型
            /// </summary>
            public static string ItemAlign { get { return "ItemAlign"; } }
            /// <summary>
            /// 字符颜色
            /// </summary>
            public static string FontColor { get { return "FontColor"; } }
            /// <summary>
            /// 控制超宽类型
            /// </summary>
            public static string OverCutType { get { return "OverCutType"; } }
            /// <summary>
            /// 是否启用Value
            /// </summary>
            public static string EnableValue { get { return "EnableValue"; } }
            /// <summary>
            /// 打印项Value
            /// </summary>
            public static string ItemValue { get { return "ItemValue"; } }
            /// <summary>
            /// 默认内部格式化顺序
            /// </summary>
            public static string DefaultSort { get { return "DefaultSort"; } }
            /// <summary>
            /// 动态控制输出顺序
            /// </summary>
            public static string ItemSort { get { return "ItemSort"; } }
            /// <summary>
            /// 是否允许换行
            /// </summary>
            public static string EnableLine { get { return "EnableLine"; } }
            /// <summary>
            /// 前缀
            /// </summary>
            public static string Prefix { get { return "Prefix"; } }
            /// <summary>
            /// 后缀
            /// </summary>
            public static string Suffix { get { return "Suffix"; } }
            /// <summary>
            /// 是否允许为空时打印
            /// </summary>
            public static string PrintEmpty { get { return "PrintEmpty"; } }
            /// <summary>
            /// LOGO路径
            /// </summary>
            public static string PicPath { get { return "PicPath"; } }
            /// <summary>
            /// LOGO高度像素
            /// </summary>
            public static string PicHeight { get { return "PicHeight"; } }
            /// <summary>
            /// 测试值
            /// </summary>
            public static string TestValue { get { return "TestValue"; } }
            /// <summary>
            /// 行距
            /// </summary>
            public static string LineSpacing { get { return "LineSpacing"; } }
            /// <summary>
            /// 创建单位
            /// </summary>
            public static string CreatedOrg { get { return "CreatedOrg"; } }
            /// <summary>
            /// 创建人
            /// </summary>
            public static string CreatedBy { get { return "CreatedBy"; } }
            /// <summary>
            /// 创建时间
            /// </summary>
            public static string CreatedOn { get { return "CreatedOn"; } }
            /// <summary>
            /// 最后修改人
            /// </summary>
            public static string ModifiedBy { get { return "ModifiedBy"; } }
            /// <summary>
            /// 最后修改时间
            /// </summary>
            public static string ModifiedOn { get { return "ModifiedOn"; } }
            /// <summary>
            /// 状态标识
            /// </summary>
            public static string StatusCode { get { return "StatusCode"; } }
            /// <summary>
            /// 同步码
            /// </summary>
            public static string SyncStatus { get { return "SyncStatus"; } }
            #endregion
        }
    }
}
