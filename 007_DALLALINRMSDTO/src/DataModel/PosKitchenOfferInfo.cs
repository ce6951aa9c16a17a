/*
 * Maps one row of pos_kitchen_offer, a single kitchen print configuration that sits between a
 * group and a printer. KitchenOfferGroupId has the name and Int64 type of the
 * PosKitchenOfferGroupInfo key, and PrinterId matches the PosPrinterInfo key. Detail and extend
 * rows refer back to it through their kitchen_offer_id column. The other columns are Int32
 * switches for which bill kinds to print, plus a bill type code, a copy count, a floor list, an
 * output order and the usual audit, delete and sync fields. No member computes or checks anything,
 * so the class enforces none of the documented ranges.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.DTO.Common;
using Newtonsoft.Json;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 厨打配置表
    /// 2018.4.12
    /// </summary>
    [TableMapping(TableName = "pos_kitchen_offer")]
    public class PosKitchenOfferInfo : Model
    {
        /// <summary>
        /// Leaves every property at its type default: 0 for numeric fields, null for strings and
        /// DateTime.MinValue for dates.
        /// </summary>
        public PosKitchenOfferInfo() { }

        #region

        [TableMapping(PrimaryKey = true, FieldName = "kitchen_offer_id")]
        /// <summary>
        /// 厨打配置主键ID
        /// </summary>
        public Int64 KitchenOfferId
        {
            get;
            set;
        }

        /// <summary>
        /// This holds a single key, so one configuration row belongs to at most one group.
        /// </summary>
        [TableMapping(FieldName = "kitchen_offer_group_id")]
        /// <summary>
        /// 厨打配置组主键ID
        /// </summary>
        public Int64 KitchenOfferGroupId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "offer_name")]
        /// <summary>
        /// 厨打名称（如：厨房1打印商单，备货区1打印菜单）
        /// </summary>
        public string OfferName
        {
            get;
            set;
        }
        /// <summary>
        /// Same Int64 type and column name as the PosPrinterInfo key, which lets a configuration
        /// name its main printer directly.
        /// </summary>
        [TableMapping(FieldName = "printer_id")]
        /// <summary>
        /// 厨打主打打印机ID
        /// </summary>
        public Int64 PrinterId
        {
            get;
            set;
        }
        /// <summary>
        /// This is a single Int32 code, so each configuration row carries only one bill type.
        /// </summary>
        [TableMapping(FieldName = "print_bill_type")]
        /// <summary>
        /// 打印单据类型（1-商单A，2-商单B，3-菜单，4-更换单，5-退菜单，6-变更单)
        /// </summary>
        public Int32 PrintBillType
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_format_id")]
        /// <summary>
        /// 打印格式ID
        /// </summary>
        public Int64 PrintFormatId
        {
            get;
            set;
        }
        /// <summary>
        /// An Int32 count of copies per print; the class does not reject 0 or negative values.
        /// </summary>
        [TableMapping(FieldName = "print_num")]
        /// <summary>
        /// 每次打印次数
        /// </summary>
        public Int32 PrintNum
        {
            get;
            set;
        }
        [TableMapping(FieldName = "remark")]
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
        /// <summary>
        /// The eight Print...Bill switches from here on are independent Int32 values, and the class
        /// does not limit them to 0 or 1.
        /// </summary>
        [TableMapping(FieldName = "print_swap_table_bill")]
        /// <summary>
        /// 是否打印转台单（1-是，0-否）
        /// </summary>
        public Int32 PrintSwapTableBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_dish_swap_bill")]
        /// <summary>
        /// 是否打印换菜单（1-是，0-否)
        /// </summary>
        public Int32 PrintDishSwapBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_return_dish_bill")]
        /// <summary>
        /// 是否打印退菜单（1-是，0-否）
        /// </summary>
        public Int32 PrintReturnDishBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_quit_dish_bill")]
        /// <summary>
        /// 是否打印划菜单（1-是，0-否）
        /// </summary>
        public Int32 PrintQuitDishBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_merge_table_bill")]
        /// <summary>
        /// 是否打印并台单（1-是，0-否）
        /// </summary>
        public Int32 PrintMergeTableBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_take_dish_bill")]
        /// <summary>
        /// 是否打印点菜/点菜造价单（1-是，0-否）
        /// </summary>
        public Int32 PrintTakeDishBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_order_dish_bill")]
        /// <summary>
        /// 是否打印赠菜单（1-是，0-否）
        /// </summary>
        public Int32 PrintOrderDishBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "print_modify_dish_num_bill")]
        /// <summary>
        /// 是否打印修改菜量单（1-是，0-否）
        /// </summary>
        public Int32 PrintModifyDishNumBill
        {
            get;
            set;
        }

        /// <summary>
        /// The floors are kept as one string rather than a list. For floors 1 and 3 a writer stores
        /// "1,3", and a reader has to split on commas to get both. A new instance starts with null
        /// here.
        /// </summary>
        [TableMapping(FieldName = "print_in_floor")]
        /// <summary>
        /// 打印楼层（按楼层打印厨单使用）如果是多个楼层以逗号分割
        /// </summary>
        public string PrintInFloor
        {
            get;
            set;
        }

        /// <summary>
        /// An Int32 position among configurations. The class does not keep it unique, so two rows
        /// can share the same position.
        /// </summary>
        [TableMapping(FieldName = "bill_number")]
        /// <summary>
        /// 出单序号（厨打配置出单次序）
        /// </summary>
        public Int32 BillNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Unset DateTime audit fields hold DateTime.MinValue rather than null, because DateTime is
        /// a value type.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn
        {
            get;
            set;
        }

        [TableMapping(FieldName = "created_by")]
        /// <summary>
        /// 创建人
        /// </summary>
        public Int32 CreatedBy
        {
            get;
            set;
        }

        [TableMapping(FieldName = "modified_by")]
        /// <summary>
        /// 最后修改人
        /// </summary>
        public Int32 ModifiedBy
        {
            get;
            set;
        }

        [TableMapping(FieldName = "modified_on")]
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime ModifiedOn
        {
            get;
            set;
        }

        [TableMapping(FieldName = "status_code")]
        /// <summary>
        /// 数据状态标志（1-有效，-1-删除）
        /// </summary>
        public Int32 StatusCode
        {
            get;
            set;
        }

        [TableMapping(FieldName = "is_pos_local")]
        /// <summary>
        /// 是否是pos本地打印（1-是，0-否)
        /// </summary>
        public Int32 IsPosLocal
        {
            get;
            set;
        }

        /// <summary>
        /// An Int32 like the other switches; the class does not state its accepted values.
        /// </summary>
        [TableMapping(FieldName = "is_split_dish")]
        /// <summary>
        /// 是否拆分菜式
        /// </summary>
        public Int32 IsSplitDish
        {
            get;
            set;
        }

        /// <summary>
        /// This code and StatusCode use the same column names as the group, printer and extend
        /// rows.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        /// <summary>
        /// 同步状态（1-已同步，0-未同步）
        /// </summary>
        public Int32 SyncStatus
        {
            get;
            set;
        }

        [TableMapping(FieldName = "org_id")]
        /// <summary>
        /// 创建机构主键
        /// </summary>
        public Int32 OrgId
        {
            get;
            set;
        }
        #endregion
    }
}
