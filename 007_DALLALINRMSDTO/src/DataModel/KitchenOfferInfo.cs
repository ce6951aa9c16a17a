/*
 * Maps one kitchen_offer row: the settings of a kitchen output point, meaning its printer, bill
 * type, template, which operation bills it prints, the floors it serves and a running bill number.
 * Each property binds to its column through TableMapping, with KitchenOfferId as the key. Detail
 * and extend rows in the other kitchen offer tables point back here through the kitchen_offer_id
 * column.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "kitchen_offer")]
    public class KitchenOfferInfo : Model
    {
        /// <summary>
        /// 出品id
        /// </summary>
        [TableMapping(FieldName = "kitchen_offer_id", PrimaryKey = true)]
        public int KitchenOfferId
        {
            get;
            set;
        }
        /// <summary>
        /// 出品名
        /// </summary>
        [TableMapping(FieldName = "offer_name")]
        public string OfferName
        {
            get;
            set;
        }
        /// <summary>
        /// 打印机id
        /// </summary>
        [TableMapping(FieldName = "printer_id")]
        public int PrinterId
        {
            // Shares the printer_id column name with the key of PrinterInfo.
            get;
            set;
        }
        /// <summary>
        /// 打印单类型(厨打,出品,传菜)
        /// </summary>
        [TableMapping(FieldName = "print_bill_type")]
        public int PrintBillType
        {
            get;
            set;
        }
        /// <summary>
        /// 打印模板Id
        /// </summary>
        [TableMapping(FieldName = "print_format_id")]
        public int PrintFormatId
        {
            get;
            set;
        }
        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark
        {
            get;
            set;
        }
        /// <summary>
        /// 换台(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_swap_table_bill")]
        public int PrintSwapTableBill
        {
            // Each bill switch from here down to PrintOrderDishBill stores 0 or 1 in its own int
            // column, so turning on one bill kind does not touch the others.
            get;
            set;
        }
        /// <summary>
        /// 赠菜
        /// </summary>
        [TableMapping(FieldName = "print_dish_swap_bill")]
        public int PrintDishSwapBill
        {
            get;
            set;
        }
        /// <summary>
        /// 退菜(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_return_dish_bill")]
        public int PrintReturnDishBill
        {
            get;
            set;
        }
        /// <summary>
        /// 上菜(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_quit_dish_bill")]
        public int PrintQuitDishBill
        {
            get;
            set;
        }
        /// <summary>
        /// 并台(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_merge_table_bill")]
        public int PrintMergeTableBill
        {
            get;
            set;
        }
        /// <summary>
        /// 划菜(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_take_dish_bill")]
        public int PrintTakeDishBill
        {
            get;
            set;
        }
        /// <summary>
        /// 追加(0,1)
        /// </summary>
        [TableMapping(FieldName = "print_order_dish_bill")]
        public int PrintOrderDishBill
        {
            get;
            set;
        }
        /// <summary>
        /// 楼层Ids
        /// </summary>
        [TableMapping(FieldName = "print_in_floor")]
        public string PrintInFloor
        {
            // Holds several floor ids packed into one string column; how they are separated is
            // decided wherever the value is written, not in this class.
            get;
            set;
        }
        /// <summary>
        /// 打印单序列号
        /// </summary>
        [TableMapping(FieldName = "bill_number")]
        public int BillNumber
        {
            // Int counter kept per offer; an unset instance starts at 0.
            get;
            set;
        }
        /// <summary>
        /// CreatedOn and ModifiedOn are non-nullable DateTime, so an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            get;
            set;
        }
        /// <summary>
        /// Ids of the creator and last editor, stored as int columns.
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy
        {
            get;
            set;
        }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            get;
            set;
        }
        /// <summary>
        /// 状态( 0:禁用	1:启用	-1:删除)
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode
        {
            // An unset instance holds 0, which the status scheme above reads as disabled, so a new
            // offer saved without setting this is stored as not in use.
            get;
            set;
        }
        /// <summary>
        /// 是那些Pos机可以作为出品打印机(pos端)
        /// </summary>
        [TableMapping(FieldName = "is_pos_local")]
        public int IsPosLocal
        {
            // Int flag rather than bool, like the other switches in this class.
            get;
            set;
        }
        /// <summary>
        /// 是否单菜拆分
        /// </summary>
        [TableMapping(FieldName = "is_split_dish")]
        public int IsSplitDish
        {
            // Int flag column; 0 is what an unset instance holds.
            get;
            set;
        }
    }
}
