/*
 * Maps one print_format_detail row: the settings one template gives one field, such as its title,
 * widths, font, alignment, prefix and suffix, image and line spacing. A row points to its template
 * through PrintFormatMasterId, to the field definition through PrintFormatItemId and to an area
 * number through BillAreaNo. Many of its columns match the default_ columns of PrintFormatItemInfo
 * with that prefix dropped, so the two can be compared field by field. Switches such as
 * EnableTitle, EnableLine and PrintEmpty are int columns.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印模板详情
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_format_detail")]
    public class PrintFormatDetailInfo : Model
    {
        /// <summary>
        /// 打印模板详情id
        /// </summary>
        [TableMapping(FieldName = "print_format_detail_id", PrimaryKey = true)]
        public int PrintFormatDetailId
        {
            get;
            set;
        }
        /// <summary>
        /// 打印模板主表id
        /// </summary>
        [TableMapping(FieldName = "print_format_master_id")]
        public int PrintFormatMasterId
        {
            // Same column name as the key of PrintFormatMasterInfo, so all detail rows of one
            // template share this value.
            get;
            set;
        }
        /// <summary>
        /// 区域编号
        /// </summary>
        [TableMapping(FieldName = "bill_area_no")]
        public int BillAreaNo
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_format_item_id")]
        public int PrintFormatItemId
        {
            // Same column name as the key of PrintFormatItemInfo, and also used by
            // PrintFormatItemCustomDetailsInfo.
            get;
            set;
        }
        /// <summary>
        /// 参数详情代码
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public string ItemCode
        {
            // Stored here as well as on PrintFormatItemInfo, so a detail row can be read without a
            // join on the item table.
            get;
            set;
        }
        /// <summary>
        /// 模板栏位
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName
        {
            get;
            set;
        }
        /// <summary>
        /// 打印标题开启
        /// </summary>
        [TableMapping(FieldName = "enable_title")]
        public int EnableTitle
        {
            get;
            set;
        }
        /// <summary>
        /// 自定义标题
        /// </summary>
        [TableMapping(FieldName = "title")]
        public string Title
        {
            get;
            set;
        }
        /// <summary>
        /// 字节宽度
        /// </summary>
        [TableMapping(FieldName = "byte_width")]
        public int ByteWidth
        {
            get;
            // ByteWidth and ItemWidth below are separate int columns; neither is derived from the
            // other in this class.
            set;
        }
        /// <summary>
        /// 栏位宽度
        /// </summary>
        [TableMapping(FieldName = "item_width")]
        public int ItemWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize
        {
            get;
            // Decimal, like the master's DefaultFontSize, whose note lists whole-number sizes.
            set;
        }
        /// <summary>
        /// 数据格式
        /// </summary>
        [TableMapping(FieldName = "data_format")]
        public string DataFormat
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
        /// 对齐
        /// </summary>
        [TableMapping(FieldName = "item_align")]
        public int ItemAlign
        {
            get;
            set;
        }
        /// <summary>
        /// 字体颜色
        /// </summary>
        [TableMapping(FieldName = "font_color")]
        public int FontColor
        {
            get;
            set;
        }
        /// <summary>
        /// 1.软切自动拼接打印 2.硬切自动拼接打印
        /// </summary>
        [TableMapping(FieldName = "over_cut_type")]
        public int OverCutType
        {
            get;
            // Takes the same values as PrintFormatItemInfo.DafaultCutType; an unset instance holds
            // 0, which is outside the two listed kinds.
            set;
        }
        /// <summary>
        /// 是否启用值
        /// </summary>
        [TableMapping(FieldName = "enable_value")]
        public int EnableValue
        {
            get;
            set;
        }
        /// <summary>
        /// 栏位值
        /// </summary>
        [TableMapping(FieldName = "item_value")]
        public string ItemValue
        {
            get;
            set;
        }
        /// <summary>
        /// 默认排序
        /// </summary>
        [TableMapping(FieldName = "default_sort")]
        public int DefaultSort
        {
            get;
            // DefaultSort and ItemSort below are both kept, so setting a custom order does not
            // overwrite the default one.
            set;
        }
        /// <summary>
        /// 自定义排序
        /// </summary>
        [TableMapping(FieldName = "item_sort")]
        public int ItemSort
        {
            get;
            set;
        }
        /// <summary>
        /// 换行处理
        /// </summary>
        [TableMapping(FieldName = "enable_line")]
        public int EnableLine
        {
            get;
            set;
        }
        /// <summary>
        /// 固定值前缀
        /// </summary>
        [TableMapping(FieldName = "prefix")]
        public string Prefix
        {
            get;
            set;
        }
        /// <summary>
        /// 固定值后缀
        /// </summary>
        [TableMapping(FieldName = "suffix")]
        public string Suffix
        {
            get;
            // Prefix and Suffix are plain strings and are null on a new instance until set.
            set;
        }
        /// <summary>
        /// 打印空字串
        /// </summary>
        [TableMapping(FieldName = "print_empty")]
        public int PrintEmpty
        {
            get;
            set;
        }
        /// <summary>
        /// 图片路径
        /// </summary>
        [TableMapping(FieldName = "pic_path")]
        public string PicPath
        {
            get;
            set;
        }
        /// <summary>
        /// 图片高度
        /// </summary>
        [TableMapping(FieldName = "pic_height")]
        public int PicHeight
        {
            get;
            set;
        }
        /// <summary>
        /// 行间距(1~255)
        /// </summary>
        [TableMapping(FieldName = "line_spacing")]
        public int LineSpacing
        {
            get;
            // Int column; nothing in this class holds it to the 1 to 255 range in the note, and an
            // unset instance holds 0.
            set;
        }
    }
}
