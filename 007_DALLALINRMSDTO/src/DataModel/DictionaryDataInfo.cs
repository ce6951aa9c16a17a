using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel{
    /// <summary>
    /// Maps dictionary_data, one table holding many lookup lists; a row belongs to the list named
    /// by DataType, so queries need to filter on it.
    /// </summary>
    [TableMappingAttribute(TableName = "dictionary_data")]
    [Serializable]
    public class DictionaryDataInfo : Model
    {
		/// <summary>
		/// Primary key of one entry; DataKey, not this id, is the key inside a list.
		/// </summary>
		[TableMappingAttribute(FieldName="dictionary_data_id", PrimaryKey = true)]
		public int DictionaryDataId { get; set; }

		/// <summary>
		/// 数据类型：1菜品制法 
        /// 2厨打单名称 
        /// 3菜品特性 
        /// 4菜品味型 
        /// 5推荐菜类型 
        ///  
        /// （财务权限设置，Terminal需要） 
        /// 101厨房打印设置 
        /// 102收银打印设置 
        /// 103反结账原因 
        /// 105重打单设置 
        /// 
        ///（其他） 
        /// 201预订类型 
        /// 202预订营业点时段 
        /// 203修改菜价原因 
        /// 204 
        /// 
        /// 1101市别 
        /// 1102支付方式 
        /// 1103会员卡类型 
        /// 1104赠送原因 
        /// 1105退菜原因
        /// 1106等菜原因  1-催菜、2-口渴、3-饥饿、4-无聊、5-其它(唯一)
        /// 1107等菜节点  1-培菜、2-涨菜、3-反菜、4-未上菜(唯一)
        /// 1108不满意原因  1-上热菜太慢、2-菜的份量太小、3-情绪化因为亲人、朋友等不满意、4-其它(唯一)
        /// 1109 
        /// 1110免单（折后）原因
        /// 1123 拒收原因
        /// 1124异常核销原因
        /// 1125线上支付审核原因
        /// 1126线下优惠审核原因
        /// 1127优惠折扣方案分类
        /// </summary>
		[TableMappingAttribute(FieldName="data_type")]
		public int DataType { get; set; }

		/// <summary>
		/// 数据键
		/// </summary>
		[TableMappingAttribute(FieldName="data_key")]
		public string DataKey { get; set; }

		/// <summary>
		/// 数据中文
		/// </summary>
		[TableMappingAttribute(FieldName="data_value")]
		public string DataValue { get; set; }

		/// <summary>
		/// Integer companions to DataValue; their meaning depends on DataType.
		/// </summary>
		[TableMappingAttribute(FieldName="data_value1")]
		public int DataValue1 { get; set; }

		[TableMappingAttribute(FieldName="data_value2")]
		public int DataValue2 { get; set; }

		/// <summary>
		/// 数据日文
		/// </summary>
		[TableMappingAttribute(FieldName="data_value3")]
		public string DataValue3 { get; set; }

		/// <summary>
		/// 数据英文
		/// </summary>
		[TableMappingAttribute(FieldName="data_value4")]
		public string DataValue4 { get; set; }

		/// <summary>
		/// Free-text description; unlike the string values it carries no language label.
		/// </summary>
		[TableMappingAttribute(FieldName="data_description")]
		public string DataDescription { get; set; }

		/// <summary>
		/// Ordering within one DataType list.
		/// </summary>
		[TableMappingAttribute(FieldName="sort_index")]
		public int SortIndex { get; set; }

		/// <summary>
		/// 状态编码
        /// （0停用，1启用，2未保存）
		/// </summary>
		[TableMappingAttribute(FieldName="status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// CreatedOn comes before CreatedBy here, unlike CustomerCallInfo; the names, not the
		/// order, drive the mapping.
		/// </summary>
		[TableMappingAttribute(FieldName="created_on")]
		public DateTime CreatedOn { get; set; }

		[TableMappingAttribute(FieldName="created_by")]
		public int CreatedBy { get; set; }

		[TableMappingAttribute(FieldName="modified_by")]
		public int ModifiedBy { get; set; }

		[TableMappingAttribute(FieldName="modified_on")]
		public DateTime ModifiedOn { get; set; }

		/// <summary>
		/// 创建经营点id
		/// </summary>
		[TableMappingAttribute(FieldName="created_org")]
		public int CreatedOrg { get; set; }

    }
}
