using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
  

namespace DALLALIN.RMS.DTO.DataModel
{	
	/// <summary>
    /// 数据字典表（可更新）
	/// </summary>
	[Serializable]
	[TableMapping(TableName  =  "bi_dic_data_can_up")]
	public class DicDataCanUpInfo : Model
	{		
	
		/// <summary>
		///数据字典ID
		/// </summary>
        [TableMapping(FieldName = "dic_data_can_up_id", PrimaryKey = true)]
        public Int32 DicDataCanUpId
		{
			// This table is the editable copy of the data dictionary. Its rows are told apart by
			// DataType together with DataKey.
			get;
			set;
		}	
		
			
		/// <summary>
		///数据类型
		/// </summary>
		[TableMapping(FieldName = "data_type")]
        public Int32 DataType
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///代码
		/// </summary>
		[TableMapping(FieldName = "data_key")]
        public String DataKey
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///名称
		/// </summary>
		[TableMapping(FieldName = "data_value")]
        public String DataValue
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///扩展值1
		/// </summary>
		[TableMapping(FieldName = "data_value1")]
        public Int32 DataValue1
		{
			// DataValue1 and DataValue2 are ints, while DataValue3 and DataValue4 are strings.
			// Pick the slot by the type of value to be stored.
			get;
			set;
		}	
		
			
		/// <summary>
		///扩展值2
		/// </summary>
		[TableMapping(FieldName = "data_value2")]
        public Int32 DataValue2
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///扩展值3
		/// </summary>
		[TableMapping(FieldName = "data_value3")]
        public String DataValue3
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///扩展值4
		/// </summary>
		[TableMapping(FieldName = "data_value4")]
        public String DataValue4
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///描述
		/// </summary>
		[TableMapping(FieldName = "data_description")]
        public String DataDescription
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///排序码
		/// </summary>
		[TableMapping(FieldName = "sort_index")]
        public Int32 SortIndex
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
        public Int32 StatusCode
		{
			get;
			set;
		}	
		
		/// <summary>
		///创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn
		{
			get;
			set;
		}

        /// <summary>
		///创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
        public Int32 CreatedBy
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
        public Int32 ModifiedBy
		{
			get;
			set;
		}	
		
		/// <summary>
		///修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn
		{
			get;
			set;
		}


		/// <summary>
		///同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public SByte SyncStatus
		{
			// SByte here, where the other tables use int for the same column name. The matching
			// column type must fit within sbyte range.
			get;
			set;
		}

	}	
}
