using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    ///<summary>
    ///KitLocalPrtQueueInfo
    ///</summary>
    [TableMapping(TableName = "kit_local_prt_queue")]
    [Serializable]
    public class KitLocalPrtQueueInfo : Model
    {
        /// <summary>
        /// 
        /// 全局唯一,默认递增
        /// </summary>
        [TableMapping(FieldName = "kit_prt_queue_id", PrimaryKey = true)]
        public int KitPrtQueueId { get; set; }

        /// <summary>
        /// 
        /// 新单:0,新加菜:1,菜肴分单:10000
        /// </summary>
        [TableMapping(FieldName = "kit_type")]
        public int KitType { get; set; }

        /// <summary>
        /// 
        /// 分单:1,加菜:2,拆单:3,消单:4,扎账单:5
        /// </summary>
        [TableMapping(FieldName = "bill_type")]
        public int BillType { get; set; }

        /// <summary>
        /// 
        /// 本地序列
        /// </summary>
        [TableMapping(FieldName = "order_time")]
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 
        /// 账单菜肴数量
        /// </summary>
        [TableMapping(FieldName = "bill_dish_count")]
        public decimal BillDishCount { get; set; }

        /// <summary>
        /// 
        /// 账单菜肴单位:kg,盘,碟...
        /// </summary>
        [TableMapping(FieldName = "bill_dish_unit")]
        public int BillDishUnit { get; set; }

        /// <summary>
        /// 
        /// 菜色名称:菜1(2盘),菜2(3盘),...
        /// </summary>
        [TableMapping(FieldName = "bill_dish_names")]
        public string BillDishNames { get; set; }

        /// <summary>
        /// 
        /// 最终确定
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }

        /// <summary>
        /// 
        /// 出单还是补单:1补单其他表示出单
        /// </summary>
        [TableMapping(FieldName = "is_print_again")]
        public int IsPrintAgain { get; set; }

        /// <summary>
        /// 
        /// 订单ID
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }

        /// <summary>
        /// 
        /// 1.分单,2.加菜,3.拆单,4.消单,5.账单
        /// </summary>
        [TableMapping(FieldName = "kit_offer_id")]
        public long KitOfferId { get; set; }

        /// <summary>
        /// 
        /// 桌台名称
        /// </summary>
        [TableMapping(FieldName = "dining_table_name")]
        public string DiningTableName { get; set; }

        /// <summary>
        /// 
        /// Order的XML对象
        /// </summary>
        [TableMapping(FieldName = "print_content")]
        public string PrintContent { get; set; }

        /// <summary>
        /// 
        /// 创建者
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "prt_sort")]
        public int PrtSort { get; set; }

        /// <summary>
        /// 
        /// 数据状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
