using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 餐桌信息
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_table")]
    public class DiningTableInfo : Model
    {
        /// <summary>
        /// 餐桌编码
        /// </summary>
        [TableMapping(FieldName = "dining_table_id", PrimaryKey = true)]
        public int DiningTableId { get; set; }

        /// <summary>
        /// 餐桌类别编码
        /// </summary>
        [TableMapping(FieldName = "dining_table_type_id")]
        public int DiningTableTypeId { get; set; }

        /// <summary>
        /// 餐桌序号
        /// </summary>
        [TableMapping(FieldName = "table_serial")]
        public string TableSerial { get; set; }

        /// <summary>
        /// 餐桌名称
        /// </summary>
        [TableMapping(FieldName = "table_name")]
        public string TableName { get; set; }

        /// <summary>
        /// 餐桌速记码
        /// </summary>
        [TableMapping(FieldName = "memory_code")]
        public string MemoryCode { get; set; }

        /// <summary>
        /// 是否窗边
        /// </summary>
        [TableMapping(FieldName = "is_beside_the_window")]
        public int IsBesideTheWindow { get; set; }

        /// <summary>
        /// 是否允许预订
        /// </summary>
        [TableMapping(FieldName = "is_allow_book")]
        public int IsAllowBook { get; set; }

        /// <summary>
        /// 是否统计翻台
        /// </summary>
        [TableMapping(FieldName = "is_statistics_turn_table")]
        public int IsStatisticsTurnTable { get; set; }

        /// <summary>
        /// 楼面编码
        /// </summary>
        [TableMapping(FieldName = "floor_id")]
        public int FloorId { get; set; }

        /// <summary>
        /// 推荐用餐人数
        /// </summary>
        [TableMapping(FieldName = "table_people_num")]
        public int TablePeopleNum { get; set; }

        /// <summary>
        /// 餐桌状态
        /// </summary>
        [TableMapping(FieldName = "table_status")]
        public int TableStatus { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        [TableMapping(FieldName = "category")]
        public int Category { get; set; }

        /// <summary>
        /// 餐桌排序(数字排序,用于excel导入时排序)
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public decimal SortIndex { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 餐厅编号
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }
    }
}
