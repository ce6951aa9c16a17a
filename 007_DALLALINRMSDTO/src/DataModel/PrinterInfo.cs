/*
 * Maps one printer row: the printer's name, kind, brand and model, how it is driven, paper and
 * check-copy settings, blank lines above and below a print, buzzer, cutting and backup settings,
 * status and audit columns. Properties with TableMapping bind to columns, with PrinterId as the
 * key, and KitchenOfferInfo points here through its printer_id column. The last three properties
 * carry no TableMapping, so they name no column; Font starts with a fixed font name on each new
 * instance instead of null.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 打印机
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "printer")]
    public class PrinterInfo : Model
    {
        /// <summary>
        /// 打印机id
        /// </summary>
        [TableMapping(FieldName = "printer_id", PrimaryKey = true)]
        public int PrinterId
        {
            get;
            set;
        }
        /// <summary>
        /// 打印机名称
        /// </summary>
        [TableMapping(FieldName = "printer_name")]
        public string PrinterName
        {
            get;
            set;
        }
        /// <summary>
        /// 打印结账单份数(开始)
        /// </summary>
        [TableMapping(FieldName = "check_print_start")]
        public int CheckPrintStart
        {
            // CheckPrintStart and CheckPrintEnd are two separate int columns; nothing here keeps
            // Start at or below End.
            get;
            set;
        }
        /// <summary>
        /// 打印结账单份数(结束)
        /// </summary>
        [TableMapping(FieldName = "check_print_end")]
        public int CheckPrintEnd
        {
            get;
            set;
        }
        /// <summary>
        /// Pa表的字段有对应，可能会修改
        /// </summary>
        [TableMapping(FieldName = "paper_out_date")]
        public DateTime PaperOutDate
        {
            // Non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than
            // null.
            get;
            set;
        }
        /// <summary>
        /// 是否出纸(0缺纸1有纸)
        /// </summary>
        [TableMapping(FieldName = "is_paper_out")]
        public int IsPaperOut
        {
            // An unset instance holds 0, which the note above reads as out of paper, so the flag
            // must be set for a printer that has paper.
            get;
            set;
        }
        /// <summary>
        /// 打印机种类( -1:其他 1:针式 2:喷墨 3:热敏 9:标签)
        /// </summary>
        [TableMapping(FieldName = "printer_type")]
        public int PrinterType
        {
            get;
            // Int code kept beside PrinterTypeName, so the name column can drift from the code if
            // only one of them is updated.
            set;
        }
        /// <summary>
        /// 打印机种类名称
        /// </summary>
        [TableMapping(FieldName = "printer_type_name")]
        public string PrinterTypeName
        {
            get;
            set;
        }
        /// <summary>
        /// 打印头上空白行数量
        /// </summary>
        [TableMapping(FieldName = "header_line")]
        public int HeaderLine
        {
            get;
            // HeaderLine and FooterLine are counts; an unset instance holds 0 for both.
            set;
        }
        /// <summary>
        /// 打印脚下空白行数量
        /// </summary>
        [TableMapping(FieldName = "footer_line")]
        public int FooterLine
        {
            get;
            set;
        }
        /// <summary>
        /// 是否启用(品牌区域)加粗
        /// </summary>
        [TableMapping(FieldName = "enable_deepen")]
        public int EnableDeepen
        {
            get;
            set;
        }
        /// <summary>
        /// 是否启用打印机蜂鸣器（佳博的给一些型号有蜂鸣器功能）
        /// </summary>
        [TableMapping(FieldName = "enable_buzzing")]
        public int EnableBuzzing
        {
            get;
            set;
        }
        /// <summary>
        /// 打印纸张是否可以切割
        /// </summary>
        [TableMapping(FieldName = "cut_paper")]
        public int CutPaper
        {
            get;
            // Int flag, like EnableDeepen, EnableBuzzing and EnableBackup around it; 0 in an unset
            // instance.
            set;
        }
        /// <summary>
        /// 是否启用(备份)启用备份打印机
        /// </summary>
        [TableMapping(FieldName = "enable_backup")]
        public int EnableBackup
        {
            get;
            set;
        }
        /// <summary>
        /// 打印机状态( 0：待机;1:打印中)
        /// </summary>
        [TableMapping(FieldName = "printer_statu")]
        public int PrinterStatu
        {
            get;
            // Property and column are both spelled PrinterStatu / printer_statu, so queries must
            // use that spelling.
            set;
        }
        /// <summary>
        /// 打印机品牌
        /// </summary>
        [TableMapping(FieldName = "printer_brand")]
        public string PrinterBrand
        {
            get;
            set;
        }
        /// <summary>
        /// 打印机品牌id
        /// </summary>
        [TableMapping(FieldName = "print_brand_id")]
        public int PrinterBrandId
        {
            // The property name PrinterBrandId differs from its column print_brand_id, and
            // PrintModelId below uses print_model_id, so column lookups must use the print_
            // prefix.
            get;
            set;
        }
        /// <summary>
        /// 打印机型号id
        /// </summary>
        [TableMapping(FieldName = "print_model_id")]
        public int PrintModelId
        {
            get;
            set;
        }
        /// <summary>
        /// 驱动方式(网口/驱动)
        /// </summary>
        [TableMapping(FieldName = "printer_way")]
        public int PrinterWay
        {
            get;
            set;
        }
        /// <summary>
        /// 控制类型
        /// </summary>
        [TableMapping(FieldName = "control_type")]
        public int ControlType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是OposDriver驱动
        /// </summary>
        [TableMapping(FieldName = "is_opos_driver")]
        public int IsOposDriver
        {
            get;
            // Int flag alongside PrinterWay and ControlType, each a separate column.
            set;
        }
        /// <summary>
        /// 备份打印机id
        /// </summary>
        [TableMapping(FieldName = "backup_printer_id")]
        public int BackupPrinterId
        {
            get;
            // Holds the id of another printer in the same table; an unset instance holds 0.
            set;
        }
        /// <summary>
        /// Int baud rate value; an unset instance holds 0.
        /// </summary>
        [TableMapping(FieldName = "baud_rate")]
        public int BaudRate
        {
            get;
            set;
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            // CreatedOn and ModifiedOn below read as DateTime.MinValue when unset.
            get;
            set;
        }
        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy
        {
            get;
            set;
        }
        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            get;
            set;
        }
        /// <summary>
        /// 1 启用 0禁用 -1删除 无状态是待机
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode
        {
            get;
            // The note above lists 1, 0 and -1; an unset instance holds 0, which that note reads
            // as disabled.
            set;
        }
        /// <summary>
        /// 标签页大小
        /// </summary>
        public String TagPageSize { set; get; }
        /// <summary>
        /// 是否为标签打印机
        /// </summary>
        public bool IsTagPrint { set; get; }
        /// <summary>
        /// 打印的字体
        /// </summary>
        public string Font { get; set; } = "黑体";
    }
}
