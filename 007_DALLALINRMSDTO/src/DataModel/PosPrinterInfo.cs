/*
 * Maps one row of pos_printer, the device that kitchen print configurations name through
 * PrinterId. It holds Int32 codes for connection, control type, paper state and driver use, plus
 * line counts and audit fields. BackupPrinterId uses the same Int64 type as the key, so a printer
 * can point at another printer row as its fallback. Font, TagPageSize and IsTagPrint carry no
 * TableMapping attribute, so they have no declared column and exist only on the object.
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
    /// 打印机信息表
    /// 2018.4.12
    /// </summary>
    [TableMapping(TableName = "pos_printer")]
    public class PosPrinterInfo : Model
    {
        /// <summary>
        /// Every new instance starts with a fixed font name here, while the other properties start
        /// at their type defaults. A caller can still overwrite it.
        /// </summary>
        public string Font { get; set; } = "黑体";

        #region 公共属性
        /// <summary>
        /// Sets nothing itself; only the Font initializer runs, so all mapped columns start at 0,
        /// null or DateTime.MinValue.
        /// </summary>
        public PosPrinterInfo() { }

        [TableMapping(PrimaryKey = true, FieldName = "printer_id")]
        /// <summary>
        /// 打印机主键ID
        /// </summary>
        public Int64 PrinterId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "printer_name")]
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName
        {
            get;
            set;
        }
        /// <summary>
        /// DateTime is a value type, so a printer that has never run out of paper still holds a
        /// date here, DateTime.MinValue by default. This field alone cannot show that no paper-out
        /// happened; IsPaperOut holds that flag.
        /// </summary>
        [TableMapping(FieldName = "paper_out_date")]
        /// <summary>
        /// 缺纸通知日期
        /// </summary>
        public DateTime PaperOutDate
        {
            get;
            set;
        }
        [TableMapping(FieldName = "is_paper_out")]
        /// <summary>
        /// 是否缺纸（1-是，0-否）
        /// </summary>
        public Int32 IsPaperOut
        {
            get;
            set;
        }
        /// <summary>
        /// Each printer holds one Int32 code here. Tag printing is not part of this code and is
        /// carried by IsTagPrint instead.
        /// </summary>
        [TableMapping(FieldName = "printer_type")]
        /// <summary>
        /// 打印机类型 0-整厨出品 1-厨单数码打印机 2-前台发票打印机.   每种打印机类型都可以配置标签打印功能
        /// </summary>
        public Int32 PrinterType
        {
            get;
            set;
        }
        [TableMapping(FieldName = "printer_type_name")]
        /// <summary>
        /// 打印机型号名称
        /// </summary>
        public string PrinterTypeName
        {
            get;
            set;
        }
        /// <summary>
        /// HeaderLine and FooterLine are both Int32 line counts, and the class does not reject
        /// negative values.
        /// </summary>
        [TableMapping(FieldName = "header_line")]
        /// <summary>
        /// 走纸行数（切纸距离）
        /// </summary>
        public Int32 HeaderLine
        {
            get;
            set;
        }
        [TableMapping(FieldName = "footer_line")]
        /// <summary>
        /// 切纸走纸行数
        /// </summary>
        public Int32 FooterLine
        {
            get;
            set;
        }
        /// <summary>
        /// This is Int32 despite the Enable prefix, so it can hold a level rather than just on or
        /// off.
        /// </summary>
        [TableMapping(FieldName = "enable_deepen")]
        /// <summary>
        /// 浓度
        /// </summary>
        public Int32 EnableDeepen
        {
            get;
            set;
        }
        [TableMapping(FieldName = "enable_buzzing")]
        /// <summary>
        /// 是否开启蜂鸣（1-是，0-否）
        /// </summary>
        public Int32 EnableBuzzing
        {
            get;
            set;
        }
        [TableMapping(FieldName = "cut_paper")]
        /// <summary>
        /// 是否支持切纸（1-是，0-否）
        /// </summary>
        public Int32 CutPaper
        {
            get;
            set;
        }
        [TableMapping(FieldName = "enable_backup")]
        /// <summary>
        /// 是否使用备用打印机（1-是，0-否）
        /// </summary>
        public Int32 EnableBackup
        {
            get;
            set;
        }
        /// <summary>
        /// This is a stored column, so the saved status is the last value written and can lag
        /// behind the device.
        /// </summary>
        [TableMapping(FieldName = "printer_statu")]
        /// <summary>
        /// 打印机状态（1-正常，2-异常）
        /// 由pos自动来更新打印机的状态
        /// </summary>
        public Int32 PrinterStatu
        {
            get;
            set;
        }

        /// <summary>
        /// Free-text brand kept beside the numeric PrintBrandId; the class does not keep the two in
        /// step.
        /// </summary>
        [TableMapping(FieldName = "printer_brand")]
        public string PrinterBrand
        {
            get;
            set;
        }


        [TableMapping(FieldName = "print_brand_id")]
        /// <summary>
        /// 打印机品牌
        /// </summary>
        public Int32 PrintBrandId
        {
            get;
            set;
        }


        [TableMapping(FieldName = "print_model_id")]
        /// <summary>
        /// 型号
        /// </summary>
        public Int32 PrintModelId
        {
            get;
            set;
        }
        /// <summary>
        /// PrinterWay and ControlType are independent Int32 codes, and the class allows any pairing
        /// of them.
        /// </summary>
        [TableMapping(FieldName = "printer_way")]
        /// <summary>
        /// 连接方式：1-网口打印机，2-USB打印机，3-并口打印机（连接方式）
        /// </summary>
        public Int32 PrinterWay
        {
            get;
            set;
        }
        [TableMapping(FieldName = "control_type")]
        /// <summary>
        /// 控制类型（1-票据打印机，2-针式打印机）
        /// </summary>
        public Int32 ControlType
        {
            get;
            set;
        }
        [TableMapping(FieldName = "check_print_start")]
        /// <summary>
        /// 作业检验开始程序（0-不检验，1-检验）
        /// </summary>
        public Int32 CheckPrintStart
        {
            get;
            set;
        }
        [TableMapping(FieldName = "check_print_end")]
        /// <summary>
        /// 作业检验结束程序（0-不检验，1-检验）
        /// </summary>
        public Int32 CheckPrintEnd
        {
            get;
            set;
        }
        /// <summary>
        /// An Int32 flag like CheckPrintStart and CheckPrintEnd. Its column's convention reads it
        /// as 0 or 1, but the class does not limit it to those values.
        /// </summary>
        [TableMapping(FieldName = "is_opos_driver")]
        /// <summary>
        /// 是否opos驱动（0-否，1-是）
        /// </summary>
        public Int32 IsOposDriver
        {
            get;
            set;
        }
        /// <summary>
        /// Same Int64 type as PrinterId, so it names another row of this same table.
        /// </summary>
        [TableMapping(FieldName = "backup_printer_id")]
        /// <summary>
        /// 备用打印机ID
        /// </summary>
        public Int64 BackupPrinterId
        {
            get;
            set;
        }

        /// <summary>
        /// A plain Int32, so any integer fits; the class does not limit it to the listed rates.
        /// </summary>
        [TableMapping(FieldName = "baud_rate")]
        /// <summary>
        /// 波特率 9600 14400 19200 28800 34800 57600
        /// </summary>
        public Int32 BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// Audit dates default to DateTime.MinValue and user ids to 0 until they are assigned.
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

        /// <summary>
        /// 打印机纸张的宽度
        /// </summary>
        public string TagPageSize { get; set; }

        /// <summary>
        /// 是否能打印标签
        /// </summary>
        public bool IsTagPrint { get; set; }

        #endregion
    }
}
