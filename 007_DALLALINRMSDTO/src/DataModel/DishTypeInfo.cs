/*
 * Maps one dish_type row onto a serializable Model: id, parent id, print flags, serial and
 * mnemonic codes, name, audit fields, status and sort order. Clone gives an independent copy of
 * the row. CopyToDishTypeModel builds a smaller DishTypeModel from it for code that uses that
 * model type.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.DTO.DataModel
{
	///<summary>
	///DishTypeInfo
	///</summary>
	[TableMapping(TableName = "dish_type")]
	[Serializable]
	public class DishTypeInfo : Model
	{
        /// <summary>
        /// 代码
        /// </summary>
	    [TableMapping(FieldName = "dish_type_id",PrimaryKey = true)]
        public int DishTypeId { get; set; }

        /// <summary>
        /// 父代码
        /// </summary>
        [TableMapping(FieldName = "parent_id")]
        public int ParentId { get; set; }

        /// <summary>
        /// 是否打印
        /// </summary>
        [TableMapping(FieldName = "enabled_print_tag")]
        public int EnabledPrintTag { get; set; }

        /// <summary>
        /// 菜式编码
        /// </summary>
        [TableMapping(FieldName = "dish_type_serial")]
        public string DishTypeSerial { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 菜式名称
        /// </summary>
        [TableMapping(FieldName = "dish_type_name")]
        public string DishTypeName { get; set; }

        /// <summary>
        /// 是否点击机打印
        /// </summary>
        [TableMapping(FieldName = "is_ticket_pay")]
        public int IsTicketPay { get; set; }

        /// <summary>
        /// 创建者
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改者
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 数据状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        [TableMapping(FieldName = "sort_order")]
        public decimal SortOrder { get; set; }

        #region 复制对象

        /// <summary>
        /// 复制对象
        /// </summary>
        public DishTypeInfo Clone()
        {
            // MemberwiseClone makes a shallow copy. Every property here is a value type or an
            // immutable string, so changing a property on the copy never changes the original.
            return (DishTypeInfo)MemberwiseClone();
        }

        #endregion

        #region 转换

        /// <summary>
        /// Only six fields are carried over: id, name, serial, print tag, mnemonic code and parent
        /// id. IsTicketPay, sort order, status and the audit columns are dropped, so code that
        /// needs them must keep the DishTypeInfo.
        /// </summary>
        public DishTypeModel CopyToDishTypeModel()
        {
            // Each call builds a new DishTypeModel, so later edits to it do not flow back into
            // this row object.
            return new DishTypeModel
            {
                DishTypeId = DishTypeId,
                DishTypeName = DishTypeName,
                DishTypeSerial = DishTypeSerial,
                EnabledPrintTag = EnabledPrintTag,
                MnemonicCode = MnemonicCode,
                ParentId = ParentId,
            };
        }

        #endregion
	}
}
