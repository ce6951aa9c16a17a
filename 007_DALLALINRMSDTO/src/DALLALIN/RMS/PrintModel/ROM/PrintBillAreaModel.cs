/*
 * A row object for the bi_print_bill_area table named in its TableMapping attribute, extending the
 * framework Model class. Each property carries the column name it maps to, and PrintBillAreaNo is
 * flagged as the primary key. The constructor sets only SyncStatus, so every other field starts at
 * its type default (0, null or DateTime.MinValue) until it is loaded or assigned. The nested
 * Properties class returns, for every mapped property, a string equal to that property's name, so
 * other code can name a field without a hand-typed literal.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 实体类 PrintBillAreaModel 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_print_bill_area")]
    public class PrintBillAreaModel : Model
    {

        /// <summary>
        /// 功能描述：实体构造函数
        /// </summary>
        public PrintBillAreaModel()
        {
            #region 默认值
            // The constant 0 converts implicitly to the sbyte SyncStatus, and by the documented
            // codes it marks a new row as not yet synced. StatusCode is left at its default 0,
            // which the same codes list as deleted, unless the caller sets it.
            this.SyncStatus = 0;  //SyncStatus设置默认值为0
            #endregion 默认值


        }
        #region Model
        /// <summary>
        /// 获取或设置打印单部分编号
        /// </summary>
        [TableMapping(FieldName = "print_bill_area_no", PrimaryKey = true)]
        public int PrintBillAreaNo { set; get; }
        /// <summary>
        /// 获取或设置打印单类型编号，见业务单据类型
        /// </summary>
        [TableMapping(FieldName = "print_bill_type_no")]
        public int PrintBillTypeNo { set; get; }
        /// <summary>
        /// 获取或设置打印单部分的名称，如： 表头部分 表体部分
        /// </summary>
        [TableMapping(FieldName = "area_name")]
        public string AreaName { set; get; }
        /// <summary>
        /// 获取或设置排序号
        /// </summary>
        [TableMapping(FieldName = "sort")]
        public decimal Sort { set; get; }
        /// <summary>
        /// 获取或设置是否是循环部分，1表示是循环部分，0表示非循环部分
        /// </summary>
        [TableMapping(FieldName = "loop_type")]
        public sbyte LoopType { set; get; }
        /// <summary>
        /// 获取或设置创建者组织id
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { set; get; }
        /// <summary>
        /// 获取或设置创建gid
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { set; get; }
        /// <summary>
        /// 获取或设置创建日期（UTC）
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { set; get; }
        /// <summary>
        /// 获取或设置修改者gid
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { set; get; }
        /// <summary>
        /// 获取或设置修改日期（UTC）
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { set; get; }
        /// <summary>
        /// 获取或设置状态编码：0表示枚举值 DBRecordState.Delete，即已删除 1表示枚举值 DBRecordState.Normal，即正常 2表示枚举值 DBRecordState.Forbid，即禁用 3表示枚举值 DBRecordState.Unknown，即未知
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public SByte StatusCode { set; get; }
        /// <summary>
        /// 获取或设置数据同步标记0表示枚举值 CommonConstant.NotSyn，即未同步 1表示枚举值 CommonConstant.Syned，即已同步
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public SByte SyncStatus { set; get; }
        #endregion Model

        /// <summary>
        /// It has only static string getters and holds no state. Each returned value must stay
        /// identical to the matching property name above, because renaming a property without
        /// updating its string here leaves the two out of step with no compile error.
        /// </summary>
        public class Properties
        {
            /// <summary>
            /// 属性映射
            /// </summary>
            public static string PrintBillAreaNo
            {
                // This returns the property name, not the print_bill_area_no column given in
                // TableMapping; code that needs the column name has to take it from the attribute.
                get
                {
                    return "PrintBillAreaNo";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string PrintBillTypeNo
            {
                // This names the property; the mapped column is print_bill_type_no, which differs
                // in case and underscores.
                get
                {
                    return "PrintBillTypeNo";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string AreaName
            {
                get
                {
                    return "AreaName";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string Sort
            {
                // It matches Sort, whose decimal type lets a value such as 1.5 sit between 1 and
                // 2.
                get
                {
                    return "Sort";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string LoopType
            {
                // It matches LoopType, an sbyte that can hold -128 to 127, although its doc
                // comment only defines 1 and 0.
                get
                {
                    return "LoopType";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string CreatedOrg
            {
                get
                {
                    return "CreatedOrg";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string CreatedBy
            {
                get
                {
                    return "CreatedBy";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string CreatedOn
            {
                // The UTC noted on CreatedOn and ModifiedOn is not enforced by the DateTime type;
                // it holds only if whoever sets the value supplies UTC.
                get
                {
                    return "CreatedOn";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string ModifiedBy
            {
                get
                {
                    return "ModifiedBy";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string ModifiedOn
            {
                get
                {
                    return "ModifiedOn";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string StatusCode
            {
                // It matches StatusCode, whose sbyte values 0 to 3 are listed in that property's
                // doc comment.
                get
                {
                    return "StatusCode";
                }
            }

            /// <summary>
            /// 属性映射
            /// </summary>
            public static string SyncStatus
            {
                get
                {
                    // It matches SyncStatus, the only property the constructor sets.
                    return "SyncStatus";
                }
            }

        }
    }
}
