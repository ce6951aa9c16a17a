using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Tables taken up on one floor. TableList has no initializer and is null until assigned, so
    /// callers must check it before enumerating. Sorting by SortIndex puts smaller values first.
    /// </summary>
    public class DiningTableOrderTakeupViewModel
    {
        /// <summary>
        /// 餐桌地点ID
        /// </summary>
        public int FloorId { get; set; }

        /// <summary>
        /// 地点名称
        /// </summary>
        public string FloorName { get; set; }

        /// <summary>
        /// 就餐比率
        /// </summary>
        public int HeightRate { get; set; }

        /// <summary>
        /// 平面图排序（越小越靠前）
        /// </summary>
        public int SortIndex { get; set; }

        /// <summary>
        /// 该营业厅可用的餐桌列表
        /// </summary>
        public List<Table> TableList { get; set; }

        /// <summary>
        /// 占用餐桌列表
        /// </summary>
        public class Table
        {
            /// <summary>
            /// 餐桌名称
            /// </summary>
            public string TableName { get; set; }

            /// <summary>
            /// 桌子容纳人数
            /// </summary>
            public int BanquetNum { get; set; }
        }
    }
}
