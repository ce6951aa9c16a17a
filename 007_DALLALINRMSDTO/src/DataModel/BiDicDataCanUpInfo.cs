using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel{
    /// <summary>
    /// Maps bi_dic_data_can_up, a smaller lookup table whose type codes 1 to 7 differ from those
    /// used by DictionaryDataInfo.
    /// </summary>
    [TableMappingAttribute(TableName = "bi_dic_data_can_up")]
    [Serializable]
    public class BiDicDataCanUpInfo : Model
    {
		/// <summary>
		/// Key property is named BiDicDataCanUpID, with a capital D, unlike the Id suffix used
		/// elsewhere.
		/// </summary>
		[TableMappingAttribute(FieldName="dic_data_can_up_id", PrimaryKey = true)]
		public int BiDicDataCanUpID { get; set; }

		/// <summary>
		/// 数据类型：1菜品制法 
        /// 2厨打单名称 
        /// 3菜品特性 
        /// 4菜品味型 
        /// 5推荐菜类型
        /// 6退菜原因 
        /// 7赠送原因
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
		/// Integer companions to DataValue, read according to DataType.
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
		/// 数据描述
		/// </summary>
		[TableMappingAttribute(FieldName="data_description")]
		public string DataDescription { get; set; }

		/// <summary>
		/// 排序索引
		/// </summary>
		[TableMappingAttribute(FieldName="sort_index")]
		public int SortIndex { get; set; }

		/// <summary>
		/// 状态:（0停用，1启用）
		/// </summary>
		[TableMappingAttribute(FieldName="status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMappingAttribute(FieldName="created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 创建人
		/// </summary>
		[TableMappingAttribute(FieldName="created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 修改人
		/// </summary>
		[TableMappingAttribute(FieldName="modified_by")]
		public int ModifiedBy { get; set; }

		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMappingAttribute(FieldName="modified_on")]
		public DateTime ModifiedOn { get; set; }

    }
}
