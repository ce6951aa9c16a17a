using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// ol_book_table表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "ol_book_table")]
	public class OlBookTableInfo:Model
	{
		#region Model

        /// <summary>
		/// 预订记录与门店餐桌对应关系ID
        /// BookTableId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="book_table_id",PrimaryKey=true)]
        public int BookTableId{get;set;}

        /// <summary>
		/// 微信端订单记录ID
        /// OlOrderId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ol_order_id")]
        public int OlOrderId{get;set;}

        /// <summary>
		/// 门店餐桌记录ID
        /// DiningTableId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="dining_table_id")]
        public int DiningTableId{get;set;}

        /// <summary>
		/// 创建的组织
        /// CreatedOrg(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_org")]
        public int CreatedOrg{get;set;}

        /// <summary>
		/// 创建人
        /// CreatedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_by")]
        public int CreatedBy{get;set;}

        /// <summary>
		/// 创建时间
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public DateTime CreatedOn{get;set;}

        /// <summary>
		/// 更新人
        /// ModifiedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="modified_by")]
        public int ModifiedBy{get;set;}

        /// <summary>
		/// 更新时间
        /// ModifiedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="modified_on")]
        public DateTime ModifiedOn{get;set;}

        /// <summary>
		/// 数据状态
        /// StatusCode(int,3,0)
        ///</summary>
        [TableMapping(FieldName="status_code")]
        public int StatusCode{get;set;}

        /// <summary>
		/// 同步状态
        /// SyncStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sync_status")]
        public int SyncStatus{get;set;}
		
		#endregion
	}
}
