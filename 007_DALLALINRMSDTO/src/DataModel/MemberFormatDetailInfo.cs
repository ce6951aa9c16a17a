using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员格式详细
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "member_format_details")]
    public class MemberFormatDetailInfo : Model
    {
        /// <summary>
        /// 会员格式详细标识
        /// </summary>
        [TableMapping(FieldName = "member_format_details_id", PrimaryKey = true)]
        public int MemberFormatDetailId { get; set; }

        /// <summary>
        /// 会员格式主表id
        /// </summary>
        [TableMapping(FieldName = "member_format_master_id")]
        public int MemberFormatMasterId { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [TableMapping(FieldName = "item_code")]
        public int ItemCode { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        [TableMapping(FieldName = "is_visible")]
        public int IsVisible { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        [TableMapping(FieldName = "font_size")]
        public decimal FontSize { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [TableMapping(FieldName = "title")]
        public String Title { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
