/*
 * Maps one print_bill_area row: a named region within a print template type, with a decimal sort
 * key and a loop kind saying whether the region repeats per dish or per flavour.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印小票区域
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_bill_area")]
    public class PrintBillAreaInfo : Model
    {
        /// <summary>
        /// 打印模板区域编号
        /// </summary>
        [TableMapping(FieldName = "print_bill_area_no", PrimaryKey = true)]
        public int PrintBillAreaNo
        {
            get;
            set;
        }
        /// <summary>
        /// 打印模板的类型(1点菜,2追加,3退菜,4结账,5换台,6并台,7赠菜,8划菜)
        /// </summary>
        [TableMapping(FieldName = "print_bill_type_no")]
        public int PrintBillTypeNo
        {
            // Uses the same 1 to 8 template type numbers as PrintFormatMasterInfo.BillTypeNo, so
            // areas can be grouped by template type.
            get;
            set;
        }
        /// <summary>
        /// 模板区域名称(菜品列表)
        /// </summary>
        [TableMapping(FieldName = "area_name")]
        public string AreaName
        {
            get;
            set;
        }
        /// <summary>
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "sort")]
        public decimal Sort
        {
            // Decimal rather than int, so an area can be placed between two others, e.g. 1.5
            // between 1 and 2, without renumbering.
            get;
            set;
        }
        /// <summary>
        /// 循环类型(1菜品循环,2口味循环)
        /// </summary>
        [TableMapping(FieldName = "loop_type")]
        public int LoopType
        {
            get;
            set;
        }
    }
}
