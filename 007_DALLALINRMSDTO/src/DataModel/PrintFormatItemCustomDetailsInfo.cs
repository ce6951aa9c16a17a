/*
 * Maps one print_format_item_custom_details row: one part of a custom combined field, naming a
 * source field, an operator, fixed text, prefix and suffix, optional replacement text, format,
 * font and a group order. Rows that share CustomItemId make up one combined field, and GroupSort
 * orders them within it. Properties bind to columns through TableMapping, with DetailsId as the
 * key.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 自定义栏位组合明细
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_format_item_custom_details")]
    public class PrintFormatItemCustomDetailsInfo : Model
    {
        /// <summary>
        /// 自定义栏位组合明细Id
        /// </summary>
        [TableMapping(FieldName = "details_id", PrimaryKey = true)]
        public int DetailsId
        {
            get;
            set;
        }
        /// <summary>
        /// 栏位组合Id
        /// </summary>
        [TableMapping(FieldName = "custom_item_id")]
        public int CustomItemId
        {
            // Every part of the same combined field carries the same value here.
            get;
            set;
        }
        /// <summary>
        /// 打印模板参数Id
        /// </summary>
        [TableMapping(FieldName = "print_format_item_id")]
        public int PrintFormatItemId
        {
            // Same column name as the key of PrintFormatItemInfo, so each part can point at a
            // template field.
            get;
            set;
        }
        /// <summary>
        /// 操作符号
        /// </summary>
        [TableMapping(FieldName = "operators")]
        public string Operators
        {
            get;
            // Kept as a string, so an operator can be longer than one character.
            set;
        }
        /// <summary>
        /// 参数名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName
        {
            get;
            set;
        }
        /// <summary>
        /// 自动文本
        /// </summary>
        [TableMapping(FieldName = "auto_text")]
        public string AutoText
        {
            get;
            set;
        }
        /// <summary>
        /// 前缀
        /// </summary>
        [TableMapping(FieldName = "prefix")]
        public string Prefix
        {
            get;
            set;
        }
        /// <summary>
        /// 后缀
        /// </summary>
        [TableMapping(FieldName = "suffix")]
        public string Suffix
        {
            get;
            set;
        }
        /// <summary>
        /// 是否替换
        /// </summary>
        [TableMapping(FieldName = "is_replace")]
        public int IsReplace
        {
            get;
            // Int switch; ReplaceText below is null on a new instance until set.
            set;
        }
        /// <summary>
        /// 替换文本
        /// </summary>
        [TableMapping(FieldName = "replace_text")]
        public string ReplaceText
        {
            get;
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
        /// 字体大小
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize
        {
            get;
            // Decimal, matching FontSize on PrintFormatDetailInfo.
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
        /// 组合组序
        /// </summary>
        [TableMapping(FieldName = "group_sort")]
        public int GroupSort
        {
            // An unset instance holds 0, so parts saved without an order all sort together.
            get;
            set;
        }
    }
}
